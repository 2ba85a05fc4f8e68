/*
 * Base of the layouts that show the banner ad: while a banner shows, the objects that sit at the
 * bottom of the screen are raised by the banner's height, and lowered again when it goes. Raising
 * and lowering are remembered per object, so repeated calls do not stack. The ShowBanner and
 * HideBanner events show and hide the banner (where the player's level allows it) with ShowAd and
 * RemoveAd.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class AdjustUI : MonoBehaviour
{
    public float bannerHeight = 150f;

    private readonly HashSet<Transform> raised = new HashSet<Transform>();

    protected virtual void Start()
    {
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.ShowBanner, OnShowBanner);
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.HideBanner, OnHideBanner);
        OnShowBanner();
    }

    protected virtual void OnDestroy()
    {
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.ShowBanner, OnShowBanner);
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.HideBanner, OnHideBanner);
    }

    private void OnShowBanner()
    {
        if (canShowBanner())
        {
            AppFacade.Instance.GetAdManager().ShowBanner();
            ShowAd();
        }
    }

    private void OnHideBanner()
    {
        AppFacade.Instance.GetAdManager().HideBanner();
        RemoveAd();
    }

    /// <summary>
    /// Makes room for the banner; true when something was moved.
    /// </summary>
    public abstract bool ShowAd();

    public abstract void RemoveAd();

    /// <summary>
    /// Lays the screen out again for the banner.
    /// </summary>
    public virtual void AdjustMaplocation()
    {
        ShowAd();
    }

    protected bool canShowBanner()
    {
        return AppFacade.Instance.GetAdManager().IsBannerAvailable();
    }

    /// <summary>
    /// Raises or lowers obj by the banner height; answers the distance it moved (0 when it was
    /// already there).
    /// </summary>
    protected float adjustBottom(GameObject obj, bool showAd)
    {
        return adjustTransform(obj.transform, showAd);
    }

    protected float adjustTransform(Transform target, bool showAd)
    {
        if (showAd == raised.Contains(target))
        {
            return 0;
        }
        float delta = showAd ? bannerHeight : -bannerHeight;
        if (showAd)
        {
            raised.Add(target);
        }
        else
        {
            raised.Remove(target);
        }
        target.localPosition += new Vector3(0, delta, 0);
        return delta;
    }
}
