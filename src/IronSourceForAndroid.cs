using UnityEngine;

/// <summary>
/// The app's Android-only native calls. Without the native side, the Android id is the device id
/// Unity reports and there is no IMEI.
/// </summary>
public static class IronSourceForAndroid
{
    public static string GetAndroidId()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    public static string GetImeiData()
    {
        return string.Empty;
    }
}
