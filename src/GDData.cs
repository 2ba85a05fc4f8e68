/*
 * Loads every JSON game table from the Data resources folder into dictionaries when constructed,
 * along with the saved set of bought shop goods. Each table is read by GetDataFromText, which
 * hands every array element to a delegate that stores it under its key. SetItemBought is the only
 * mutator, and it saves the bought set back to UPlayerPrefs at once.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class GDData {

    /// <summary>
    /// Each table is loaded independently. A missing asset or a duplicate key throws here and stops
    /// the constructor.
    /// </summary>
    public GDData () {
        InitConfig ();
        InitButterfly ();
        InitItem ();
        InitMap ();
        InitIap ();
        InitIapBought ();
        InitIapMessage ();
        InitTheme ();
        InitDailyReward ();
    }

    #region XLSX Data

    #region XlsxConfig

    /// <summary>
    /// The key column is not stored. Rows are looked up by key_name.
    /// </summary>
    public Dictionary<string, int> Config { get; private set; }

    private void InitConfig () {
        Config = new Dictionary<string, int> ();

        GetDataFromText<XlsxConfig> ("config", delegate (XlsxConfig dt) {
            Config.Add (dt.key_name, dt.value);
        });
    }

    #endregion

    #region XlsxButterfly

    public Dictionary<string, XlsxButterfly> Butterfly { get; private set; }

    private void InitButterfly () {
        Butterfly = new Dictionary<string, XlsxButterfly> ();

        GetDataFromText<XlsxButterfly> ("Butterfly", delegate (XlsxButterfly dt) {
            // Keys are zero-padded to two digits. For example, id 7 becomes "07", while 12 stays
            // "12".
            Butterfly.Add (string.Format ("{0:D2}", dt.Butterfly_Id), dt);
        });
    }

    #endregion

    #region XlsxItem

    public Dictionary<int, XlsxItem> Item { get; private set; }

    private void InitItem () {
        Item = new Dictionary<int, XlsxItem> ();

        GetDataFromText<XlsxItem> ("item", delegate (XlsxItem dt) {
            Item.Add (dt.item_id, dt);
        });
    }

    #endregion

    #region XlsxMap

    public Dictionary<int, XlsxMap> Map { get; private set; }

    private void InitMap () {
        Map = new Dictionary<int, XlsxMap> ();

        // Keyed by chapter, so each chapter may appear only once in the table.
        GetDataFromText<XlsxMap> ("map", delegate (XlsxMap dt) {
            Map.Add (dt.chapter, dt);
        });
    }

    #endregion

    #region XlsxIap

    public Dictionary<int, IAPData> Iap { get; private set; }

    private void InitIap () {
        Iap = new Dictionary<int, IAPData> ();

        GetDataFromText<XlsxShop> ("shop", delegate (XlsxShop dt) {
            Iap.Add (dt.goods_id, new IAPData (dt));
        });
    }

    public Dictionary<int, bool> IapBought { get; private set; }

    /// <summary>
    /// Restores the bought-goods map saved by SetItemBought, falling back to an empty dictionary
    /// when deserializing yields null.
    /// </summary>
    private void InitIapBought () {
        string temp = UPlayerPrefs.GetString ("SYLARIO_Shop_ItemBought", string.Empty);
        IapBought = JsonConvert.DeserializeObject<Dictionary<int, bool>> (temp);

        if (IapBought == null) {
            IapBought = new Dictionary<int, bool> ();
        }
    }

    #endregion

    #region XlsxIapMessage

    public Dictionary<int, string> IapMessage { get; private set; }

    private void InitIapMessage () {
        IapMessage = new Dictionary<int, string> ();

        GetDataFromText<XlsxMessage> ("message", delegate (XlsxMessage dt) {
            IapMessage.Add (dt.message_id, dt.message_text);
        });
    }

    #endregion

    #region XlsxDaily

    public Dictionary<int, DailyData> Daily { get; private set; }

    private void InitDailyReward () {
        Daily = new Dictionary<int, DailyData> ();

        GetDataFromText<XlsxDaily> ("dailyreward", delegate (XlsxDaily dt) {
            Daily.Add (dt.id, new DailyData (dt));
        });
    }

    #endregion

    #region XlsxTheme

    public Dictionary<int, XlsxTheme> Theme { get; private set; }

    private void InitTheme () {
        Theme = new Dictionary<int, XlsxTheme> ();

        GetDataFromText<XlsxTheme> ("theme", delegate (XlsxTheme dt) {
            // Rows with unityId 0 are left out, so lookups for those ids find nothing.
            if (dt.unityId != 0) {
                Theme.Add (dt.id, dt);
            }
        });
    }

    #endregion

    /// <summary>
    /// Marks the goods as bought, overwriting any earlier entry, and rewrites the whole map to
    /// UPlayerPrefs right away.
    /// </summary>
    public void SetItemBought (int goodId) {
        IapBought[goodId] = true;
        UPlayerPrefs.SetString ("SYLARIO_Shop_ItemBought", JsonConvert.SerializeObject (IapBought));
    }

    #endregion

    /// <summary>
    /// Expects the asset's text to be a JSON array of T, and calls the callback once per element in
    /// file order.
    /// </summary>
    void GetDataFromText<T> (string name, System.Action<T> callback) {
        TextAsset ta = GD.Load<TextAsset> ("Data/" + name);

        var data = JsonConvert.DeserializeObject<T[]> (ta.text);

        for (int i = 0; i < data.Length; i++) {
            callback (data[i]);
        }
    }
}
