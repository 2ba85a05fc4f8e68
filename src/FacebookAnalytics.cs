using System.Globalization;
using Facebook.Unity;

/// <summary>
/// Purchases reported to Facebook app events; the amount comes as text in invariant form.
/// </summary>
public static class FacebookAnalytics
{
    public static void LogPurchase(string amount, string currency)
    {
        float value;
        if (float.TryParse(amount, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
        {
            FB.LogPurchase(value, currency);
        }
        else
        {
            UnityEngine.Debug.LogWarning("FacebookAnalytics.LogPurchase: not an amount: " + amount);
        }
    }
}
