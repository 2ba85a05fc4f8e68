/*
 * One item table row, stored by GDData under item_id.
 */
using UnityEngine;
using Newtonsoft.Json;

public class XlsxItem {
    public int item_id;
    public string item_name;
    public string item_des;
    public int item_price;
}
