/*
 * The app's analytics facade: each event goes out to the analytics plug-ins. App events go to
 * Firebase Analytics, Facebook app events and AppsFlyer; the error reports once sent to Fabric go
 * to Firebase Analytics; a payment goes to AppsFlyer as its purchase event and to Firebase. (Adjust
 * takes only events with their dashboard tokens and FTD only numbered BI events, which GDLog sends;
 * neither gets these.)
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Facebook.Unity;
using Firebase.Analytics;

public static class GameAnalytics
{
    public static void LogEvent(string eventName)
    {
        LogEventWithParameters(eventName, new Dictionary<string, string>());
    }

    public static void LogEventWithParameters(string eventName, Dictionary<string, string> parameters)
    {
        LogToFirebase(eventName, parameters);
        FB.LogAppEvent(eventName, null, parameters.ToDictionary(p => p.Key, p => (object)p.Value));
        AppsFlyer.trackRichEvent(eventName, parameters);
    }

    public static void fabridLogEvent(string eventName)
    {
        LogToFirebase(eventName, new Dictionary<string, string>());
    }

    public static void fabricLogEventWithParameters(string eventName, Dictionary<string, string> parameters)
    {
        LogToFirebase(eventName, parameters);
    }

    public static void FlurryLogPayment(string productName, string productId, int quantity, double price, string currency,
        string transactionId, Dictionary<string, string> parameters)
    {
        var purchase = new Dictionary<string, string>(parameters)
        {
            { "af_content_id", productId },
            { "af_content_type", productName },
            { "af_quantity", quantity.ToString(CultureInfo.InvariantCulture) },
            { "af_revenue", price.ToString(CultureInfo.InvariantCulture) },
            { "af_currency", currency },
            { "af_order_id", transactionId },
        };
        AppsFlyer.trackRichEvent("af_purchase", purchase);
        LogToFirebase("purchase", purchase);
    }

    private static void LogToFirebase(string eventName, Dictionary<string, string> parameters)
    {
        FirebaseAnalytics.LogEvent(eventName, parameters.Select(p => new Parameter(p.Key, p.Value ?? string.Empty)).ToArray());
    }
}
