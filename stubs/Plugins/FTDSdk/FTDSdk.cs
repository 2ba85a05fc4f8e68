// Stand-in for the FT/FTD analytics and attribution SDK (its Unity component FTDSdk): no back end, so init creates the
// SDK's persistent object and every call is written to the log; it reports no attribution of its own (organic).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FTDSdk : MonoBehaviour
{
    static FTDSdk instance;

    /// <summary>The SDK's object, or null before init.</summary>
    public static FTDSdk getInstance() => instance;

    public static void init(string appId, string appSecret, string channel)
    {
        Debug.Log("FTDSdk.init " + appId + " channel " + channel);
        if (instance != null) return;
        var go = new GameObject("FTDSdk");
        DontDestroyOnLoad(go);
        instance = go.AddComponent<FTDSdk>();
    }

    static string Format(Dictionary<string, string> values) =>
        values == null ? "" : " {" + string.Join(", ", values.Select(p => p.Key + "=" + p.Value)) + "}";

    public void setOnlineTimeParams(Dictionary<string, string> values) { Debug.Log("FTDSdk.setOnlineTimeParams" + Format(values)); }
    public void OnFTStart() { Debug.Log("FTDSdk.OnFTStart"); }
    public void OnFTApplicationPause(bool pause) { Debug.Log("FTDSdk.OnFTApplicationPause " + pause); }
    public void sendAttributeData(string source, string data) { Debug.Log("FTDSdk.sendAttributeData " + source + " " + data); }
    public void logCustomEvent(string name, string id, Dictionary<string, string> values) { Debug.Log("FTDSdk.logCustomEvent " + name + " " + id + Format(values)); }

    public void logEventPurchase(string channel, string goodsId, string goodsName, int cent, int localCent, string localCurrency, Dictionary<string, string> values)
    {
        Debug.Log("FTDSdk.logEventPurchase " + channel + " " + goodsId + " " + goodsName + " " + cent + " " + localCent + " " + localCurrency + Format(values));
    }
}
