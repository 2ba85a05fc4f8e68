/*
 * Shop entry built from an XlsxShop row. The scalar columns are copied and reward_item is parsed
 * into an item-to-count map.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class IAPData {

    public int goods_id;
    public int type;
    public int cent;
    public int gold;
    public int addition_percent;
    public int show_no_ads;
    public string displayName;
    public string play_id;
    public string iap_id;
    public int time;
    public Dictionary<int, int> items;

    public IAPData (XlsxShop data) {
        this.goods_id = data.goods_id;
        this.type = data.type;
        this.cent = data.cent;
        this.gold = data.gold;
        this.addition_percent = data.addition_percent;
        this.show_no_ads = data.show_no_ads;
        this.displayName = data.displayName;
        this.play_id = data.play_id;
        this.iap_id = data.iap_id;
        this.time = data.time;

        this.items = new Dictionary<int, int> ();
        // reward_item is a JSON array of pairs. For example, [[1,5],[2,3]] gives {1:5, 2:3}. Pairs
        // of any other length are skipped, and a repeated item id makes Add throw.
        var rew = JsonConvert.DeserializeObject<int[][]> (data.reward_item);
        foreach (var r in rew) {
            if (r.Length == 2) {
                this.items.Add (r[0], r[1]);
            }

        }
    }
}
