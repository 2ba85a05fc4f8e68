/*
 * Tracks the rewarded videos AdManager shows: which location (event name) the playing video was
 * shown for, handed back with the plug-in's rewarded and show-failed events (a video that AdManager did
 * not show, such as GDAd's, is rewarded by the one who showed it), and per location when
 * its last video closed, so a location is available again only after its wait time in seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RewardVideoStateManager
{
    public event Action<string, IronSourcePlacement> OnRewardedVideoAdRewardedEvent;
    public event Action<string, IronSourceError> OnRewardedVideoAdShowFailEvent;

    private string currentEventName;
    private bool showing;
    private readonly Dictionary<string, float> closedAt = new Dictionary<string, float>();

    public void OnStart()
    {
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewarded;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailed;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosed;
    }

    public void OnDestroy()
    {
        IronSourceEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewarded;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent -= RewardedVideoAdShowFailed;
        IronSourceEvents.onRewardedVideoAdClosedEvent -= RewardedVideoAdClosed;
    }

    /// <summary>
    /// Records the location the next video is shown for.
    /// </summary>
    public void ShowRewardVideo(string eventName)
    {
        currentEventName = eventName;
        showing = true;
    }

    /// <summary>
    /// False while the location's last video closed less than waitSeconds ago.
    /// </summary>
    public bool IsLocationAvalible(string location, int waitSeconds)
    {
        float closedTime;
        return !closedAt.TryGetValue(location, out closedTime) || Time.realtimeSinceStartup - closedTime >= waitSeconds;
    }

    private void RewardedVideoAdRewarded(IronSourcePlacement placement)
    {
        if (!showing)
            return;
        showing = false;
        string eventName = currentEventName;
        MarkClosed(eventName);
        currentEventName = null;
        if (OnRewardedVideoAdRewardedEvent != null)
        {
            OnRewardedVideoAdRewardedEvent(eventName, placement);
        }
    }

    private void RewardedVideoAdShowFailed(IronSourceError error)
    {
        if (!showing)
            return;
        showing = false;
        string eventName = currentEventName;
        currentEventName = null;
        if (OnRewardedVideoAdShowFailEvent != null)
        {
            OnRewardedVideoAdShowFailEvent(eventName, error);
        }
    }

    private void RewardedVideoAdClosed()
    {
        MarkClosed(currentEventName);
        showing = false;
    }

    private void MarkClosed(string eventName)
    {
        if (eventName != null)
        {
            closedAt[eventName] = Time.realtimeSinceStartup;
        }
    }
}
