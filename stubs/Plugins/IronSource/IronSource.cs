// Stand-in for the ironSource mediation SDK for Unity (IronSource.Agent, IronSourceEvents and their types): no ad
// network on this machine. A rewarded video is always available, and showing one completes at once: at the start of
// the next frame, on the frame loop's thread, it raises the rewarded and then the closed event. Interstitials load and
// show (and close at once); banners do nothing. Calls are written to the log.
using System;
using UnityEngine;

public static class IronSourceAdUnits
{
    public const string REWARDED_VIDEO = "rewardedvideo";
    public const string INTERSTITIAL = "interstitial";
    public const string BANNER = "banner";
}

public enum IronSourceBannerPosition { BOTTOM = 2 }

public sealed class IronSourceBannerSize
{
    public static readonly IronSourceBannerSize BANNER = new IronSourceBannerSize("BANNER");
    readonly string description;
    IronSourceBannerSize(string description) { this.description = description; }
    public override string ToString() => description;
}

public sealed class IronSourcePlacement
{
    /// <summary>The network that served the ad: here always the stand-in's own.</summary>
    public string getPlatform() => "ironSource";
}

public sealed class IronSourceError
{
    public string getPlatform() => "ironSource";
}

public static class IronSourceEvents
{
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    /// <summary>Never raised: a rewarded video always shows.</summary>
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;

    internal static void RewardedVideoAvailabilityChanged(bool available) { onRewardedVideoAvailabilityChangedEvent?.Invoke(available); }

    internal static void RewardedVideoShown(IronSourcePlacement placement)
    {
        onRewardedVideoAdRewardedEvent?.Invoke(placement);
        onRewardedVideoAdClosedEvent?.Invoke();
    }
}

public sealed class IronSource
{
    public static IronSource Agent { get; } = new IronSource();

    bool interstitialReady;

    IronSource() { }

    public void init(string appKey, params string[] adUnits)
    {
        Debug.Log("IronSource.init " + appKey + " [" + string.Join(", ", adUnits) + "]");
        if (Array.IndexOf(adUnits, IronSourceAdUnits.REWARDED_VIDEO) >= 0)
            Engine.QueueOnMainThread(() => IronSourceEvents.RewardedVideoAvailabilityChanged(true));
    }

    public bool isRewardedVideoAvailable() => true;

    public void showRewardedVideo()
    {
        Debug.Log("IronSource.showRewardedVideo");
        var placement = new IronSourcePlacement();
        Engine.QueueOnMainThread(() => IronSourceEvents.RewardedVideoShown(placement));
    }

    public void loadInterstitial()
    {
        Debug.Log("IronSource.loadInterstitial");
        Engine.QueueOnMainThread(() => interstitialReady = true);
    }

    public bool isInterstitialReady() => interstitialReady;

    public void showInterstitial(string placementName)
    {
        Debug.Log("IronSource.showInterstitial " + placementName + (interstitialReady ? ": shown and closed" : ": no ad to show"));
        interstitialReady = false;
    }

    public void loadBanner(IronSourceBannerSize size, IronSourceBannerPosition position) { Debug.Log("IronSource.loadBanner " + size + " " + position + ": banners do nothing"); }
    public void displayBanner() { }
    public void hideBanner() { }
}
