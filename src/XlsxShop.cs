/*
 * One shop table row. GDData wraps each row in an IAPData keyed by goods_id.
 */
using UnityEngine;
using Newtonsoft.Json;

public class XlsxShop {
    public int goods_id;
    public int type;
    public int cent;
    public int gold;
    public int addition_percent;
    public int show_no_ads;
    public string reward_item;
    public string displayName;
    public string play_id;
    public string iap_id;
    public int time;
}
