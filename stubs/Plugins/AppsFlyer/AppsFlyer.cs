// Stand-in for the AppsFlyer Unity SDK, legacy v4 static API: no attribution service, so calls are written to the
// log and the install answers as organic with no attribution. As the SDK does, the conversion data goes by
// SendMessage("didReceiveConversionData", json) to the GameObject named in init/loadConversionData, on the next frame;
// a receipt validation answers through the failure method named in createValidateInAppListener (nothing validates here).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppsFlyer
{
    const string OrganicConversionData = "{\"af_status\":\"Organic\"}";

    static string validateObject, validateFailureMethod;

    public static void setAppsFlyerKey(string key) { Debug.Log("AppsFlyer.setAppsFlyerKey " + key); }
    public static void setAppID(string appleAppId) { Debug.Log("AppsFlyer.setAppID " + appleAppId); }
    public static void setIsDebug(bool isDebug) { Debug.Log("AppsFlyer.setIsDebug " + isDebug); }
    public static void setIsSandbox(bool isSandbox) { Debug.Log("AppsFlyer.setIsSandbox " + isSandbox); }
    public static void setImeiData(string imeiData) { Debug.Log("AppsFlyer.setImeiData " + imeiData); }
    public static void setAndroidIdData(string androidIdData) { Debug.Log("AppsFlyer.setAndroidIdData " + androidIdData); }

    public static void init(string devKey) { Debug.Log("AppsFlyer.init " + devKey); }

    public static void init(string devKey, string callbackObject)
    {
        init(devKey);
        loadConversionData(callbackObject);
    }

    public static void loadConversionData(string callbackObject)
    {
        Debug.Log("AppsFlyer.loadConversionData -> " + callbackObject + ": organic");
        Send(callbackObject, "didReceiveConversionData", OrganicConversionData);
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        Debug.Log("AppsFlyer.trackRichEvent " + eventName + (eventValues == null ? "" : " {" + string.Join(", ", eventValues.Select(p => p.Key + "=" + p.Value)) + "}"));
    }

    public static void createValidateInAppListener(string aObject, string callbackMethod, string callbackFailedMethod)
    {
        validateObject = aObject;
        validateFailureMethod = callbackFailedMethod;
    }

    public static void validateReceipt(string publicKey, string purchaseData, string signature, string price, string currency, Dictionary<string, string> extraParams)
    {
        Debug.Log("AppsFlyer.validateReceipt " + price + " " + currency + ": no validation service");
        if (validateObject != null) Send(validateObject, validateFailureMethod, "receipt validation is not available");
    }

    static void Send(string objectName, string method, string value)
    {
        Engine.QueueOnMainThread(() => GameObject.Find(objectName)?.SendMessage(method, value, SendMessageOptions.DontRequireReceiver));
    }
}
