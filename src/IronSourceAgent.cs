/*
 * The app's native bridge: ads through the ironSource plug-in, plus device information and the
 * push permission, which the native side answers. On this machine there is no native side, so the
 * bridge answers as a device without it would: ids and version from Unity's SystemInfo and
 * Application, the country from the system's region, no IMEI, carrier, build code or banner
 * height, and no spelling service to flag a word; the host tells which notification's tap opened
 * the app. The push permission is granted (1) until the app (or the host, for a device whose
 * notifications are off) removes it (0). Ad calls are handed on to IronSource.Agent
 * with the limits the app sets: no ads but rewarded videos once disabled, interstitials at most
 * maxCount times and no sooner than waitTime seconds apart. How each rewarded video ends goes to
 * GDAd's native hooks, as the native side reports it.
 */
using System.Globalization;
using UnityEngine;

public static class IronSourceAgent
{
    private const string AppKey = "YOUR_IRONSOURCE_APP_KEY";

    private static bool adDisabled;
    private static float interstitialWaitTime;
    private static int interstitialMaxCount = int.MaxValue;
    private static int interstitialShownCount;
    private static float lastInterstitialTime = float.MinValue;
    private static bool bannerShown;
    private static int notificationState = 1;

    static IronSourceAgent()
    {
        IronSourceEvents.onRewardedVideoAdRewardedEvent += placement => GDAd.NativeOnRewardAdSuccess("{\"placement_name\":\"" + placement.getPlatform() + "\"}");
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += error => GDAd.NativeOnRewardAdFailed("{}");
        IronSourceEvents.onRewardedVideoAdClosedEvent += GDAd.NativeOnRewardAdClosed;
    }

    public static void InitAdlib()
    {
        IronSource.Agent.init(AppKey, IronSourceAdUnits.INTERSTITIAL, IronSourceAdUnits.BANNER);
        IronSource.Agent.loadInterstitial();
    }

    public static void InitRewardVideo()
    {
        IronSource.Agent.init(AppKey, IronSourceAdUnits.REWARDED_VIDEO);
    }

    /// <summary>
    /// Turns interstitials and banners off (ad removal bought); rewarded videos stay.
    /// </summary>
    public static void DisableAD(bool disable)
    {
        adDisabled = disable;
        if (disable)
        {
            HideBanner();
        }
    }

    public static void SetUserTag(string tag)
    {
        Debug.Log("IronSourceAgent.SetUserTag " + tag);
    }

    public static void SetGameLevel(int level)
    {
        Debug.Log("IronSourceAgent.SetGameLevel " + level);
    }

    /// <summary>
    /// Interstitials show no sooner than waitTime seconds after the last one and at most maxCount
    /// times; a new config starts the count again.
    /// </summary>
    public static void SetInterstitialConfig(int waitTime, int maxCount)
    {
        interstitialWaitTime = waitTime;
        interstitialMaxCount = maxCount;
        interstitialShownCount = 0;
    }

    public static void loadInterstitial(string location)
    {
        IronSource.Agent.loadInterstitial();
    }

    public static bool IsInterstitialReady(string location)
    {
        return !adDisabled && IronSource.Agent.isInterstitialReady();
    }

    public static void ShowInterstitial(string location)
    {
        if (adDisabled || interstitialShownCount >= interstitialMaxCount
            || Time.realtimeSinceStartup - lastInterstitialTime < interstitialWaitTime
            || !IronSource.Agent.isInterstitialReady())
        {
            return;
        }
        interstitialShownCount++;
        lastInterstitialTime = Time.realtimeSinceStartup;
        IronSource.Agent.showInterstitial(location);
        IronSource.Agent.loadInterstitial();
    }

    public static bool GetRewardedVideoAvailabilityState()
    {
        return IronSource.Agent.isRewardedVideoAvailable();
    }

    public static bool RewardedVideoIsReady()
    {
        return IronSource.Agent.isRewardedVideoAvailable();
    }

    public static bool IsRewardedVideoAvailable()
    {
        return IronSource.Agent.isRewardedVideoAvailable();
    }

    public static void ShowRewardBasedVideo()
    {
        IronSource.Agent.showRewardedVideo();
    }

    /// <summary>
    /// The plug-in loads rewarded videos itself and reports them through its availability event.
    /// </summary>
    public static void loadRewardedVideo()
    {
        Debug.Log("IronSourceAgent.loadRewardedVideo: available " + IronSource.Agent.isRewardedVideoAvailable());
    }

    public static void ShowBanner()
    {
        if (adDisabled || bannerShown)
        {
            return;
        }
        IronSource.Agent.loadBanner(IronSourceBannerSize.BANNER, IronSourceBannerPosition.BOTTOM);
        IronSource.Agent.displayBanner();
        bannerShown = true;
    }

    public static void HideBanner()
    {
        if (bannerShown)
        {
            IronSource.Agent.hideBanner();
            bannerShown = false;
        }
    }

    /// <summary>
    /// The banner's height in pixels as the native view reports it; no native view here.
    /// </summary>
    public static int GetBannerHeight()
    {
        return 0;
    }

    public static bool GetNetReachAble()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    /// <summary>
    /// 0: notifications are off; 1: they are on.
    /// </summary>
    public static int GetNotificationState()
    {
        return notificationState;
    }

    public static void RequestPushAuthentication()
    {
        notificationState = 1;
    }

    public static void RemovePushAuthentication()
    {
        notificationState = 0;
    }

    public static void GoToPushSetting()
    {
        Debug.Log("IronSourceAgent.GoToPushSetting: no system settings on this machine");
    }

    /// <summary>
    /// The id of the notification whose tap opened the app, as the host hands it in; 0 when none did.
    /// </summary>
    public static int NotificationBackId { get; set; }

    public static int GetNotificationBackId()
    {
        return NotificationBackId;
    }

    public static string GetIDFA()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    public static string GetGAID()
    {
        return GetIDFA();
    }

    public static string GetDeviceId()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    public static string GetImeiData()
    {
        return string.Empty;
    }

    public static string GetVersionId()
    {
        return Application.version;
    }

    public static string GetBuildId()
    {
        return string.Empty;
    }

    public static string GetNativeCountry()
    {
        return RegionInfo.CurrentRegion.TwoLetterISORegionName;
    }

    public static string GetAppCar()
    {
        return string.Empty;
    }

    public static bool GetAppIsRelease()
    {
        return !Application.isEditor;
    }

    /// <summary>
    /// True when the device's spelling service flags the word; no such service here.
    /// </summary>
    public static bool WordCheck(string word)
    {
        return false;
    }
}
