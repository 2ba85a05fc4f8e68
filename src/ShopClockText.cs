/*
 * Shows the limited-sale countdown as hours:minutes:seconds, redrawing whenever PromoteController
 * reports progress and unsubscribing on destroy.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShopClockText : MonoBehaviour
{
    public Text textClock;

    void Start()
    {
        PromoteController.Instance.onClockProgress += OnClockProgress;
        int seconds = PromoteController.Instance.limitSaleRemainingTime;
        // A remaining time of zero or less leaves the label untouched until the first progress
        // tick.
        if(seconds > 0)
        {
            OnClockProgress(seconds);    
        }
    }

    void OnDestroy()
    {
        PromoteController.Instance.onClockProgress -= OnClockProgress;
    }

    void OnClockProgress(int remainSeconds)
    {
        TimeSpan span = TimeSpan.FromSeconds(remainSeconds);
        // Hours come from TotalHours, so they can pass 24: 90061 seconds shows "25:01:01".
        string result = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)span.TotalHours, span.Minutes, span.Seconds);
        textClock.SetText(result);
    }
}
