/*
 * The shop's promotions. Special offers pop in the store's iapPopupOrder (the items' store ids),
 * one step further each time the offered item is bought, from SpecialOfferPopupBeginLevel on and at
 * most SpecialOfferPopupMaxTime times. The limited-time sale (for a store that has a limit-sale item)
 * opens on a scene load once LimitedOfferGapTime hours have passed since the last one ended, runs
 * LimitedOfferExistTime hours, and ticks its remaining seconds to onClockProgress every second.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PromoteController : MonoSingleton<PromoteController>
{
    public event Action<int> onClockProgress;

    public int limitSaleRemainingTime;

    private Coroutine clock;

    private static PurchaseData ShopData
    {
        get { return AppFacade.Instance.GetDataManager().ShopData; }
    }

    /// <summary>
    /// The offer that pops next: the item at the popup progress in the store's popup order, or
    /// null when the order is used up or names no item of the store.
    /// </summary>
    public IapItem GetNextPromoteItemType(IapStore store)
    {
        if (store == null || string.IsNullOrEmpty(store.iapPopupOrder))
        {
            return null;
        }
        string[] order = store.iapPopupOrder.Split(new[] { ',', '|', ';' }, StringSplitOptions.RemoveEmptyEntries);
        int progress = ShopData.PromotePopupProgress;
        bool isSubscription = AppFacade.Instance.GetDataManager().PlayerData.IsSubscription;
        return progress < order.Length ? store.GetPromoteItems(order[progress].Trim(), isSubscription) : null;
    }

    public void AddPopupProgress()
    {
        ShopData.PromotePopupProgress++;
    }

    /// <summary>
    /// True while an offer may pop: there is a next offer, the player has reached the begin level
    /// and the popups have not reached their maximum.
    /// </summary>
    public bool IsPopupPromote(IapStore store)
    {
        if (GetNextPromoteItemType(store) == null)
        {
            return false;
        }
        int beginLevel, maxTimes;
        if (int.TryParse(store.SpecialOfferPopupBeginLevel, out beginLevel)
            && AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel < beginLevel)
        {
            return false;
        }
        return !int.TryParse(store.SpecialOfferPopupMaxTime, out maxTimes) || ShopData.PromotePopupTimes < maxTimes;
    }

    /// <summary>
    /// Shows the next offer when one may pop; false when none was shown.
    /// </summary>
    public bool ShowPromoteDialog()
    {
        UserConfigData config = AppFacade.Instance.GetDataManager().BusinessData.ConfigData;
        if (config == null || config.GetCurrentUserConfig() == null || !IsPopupPromote(config.IapStore))
        {
            return false;
        }
        var data = new DialogData { iapitem = GetNextPromoteItemType(config.IapStore) };
        DialogController.instance.ShowDialog(DialogType.PromotionNormal, DialogShow.STACK, data);
        ShopData.PromotePopupTimes++;
        ShopData.PromotePopupTimesPerDay++;
        return true;
    }

    /// <summary>
    /// On each scene load: ends a limited sale whose time is up, opens one when its gap has passed,
    /// and keeps the clock of a running one ticking.
    /// </summary>
    public void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        UserConfigData config = AppFacade.Instance.GetDataManager().BusinessData.ConfigData;
        IapStore store = config == null || config.GetCurrentUserConfig() == null ? null : config.IapStore;
        int existHours, gapHours;
        if (store == null || !int.TryParse(store.LimitedOfferExistTime, out existHours)
            || store.GetPromoteNoAttatchItemsByIapType(IapType.e_LimitSale) == null)
        {
            return;
        }
        if (!ShopData.LimitSaleIsActive && int.TryParse(store.LimitedOfferGapTime, out gapHours)
            && (DateTime.Now - ShopData.LimitSaleActiveTime).TotalHours >= existHours + gapHours)
        {
            ShopData.LimitSaleActiveTime = DateTime.Now;
            ShopData.LimitSaleIsActive = true;
            EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.LimitSaleStart);
        }
        if (ShopData.LimitSaleIsActive && clock == null)
        {
            clock = StartCoroutine(LimitSaleClock(ShopData.LimitSaleActiveTime.AddHours(existHours)));
        }
    }

    private IEnumerator LimitSaleClock(DateTime end)
    {
        while (true)
        {
            limitSaleRemainingTime = Math.Max(0, (int)(end - DateTime.Now).TotalSeconds);
            if (onClockProgress != null)
            {
                onClockProgress(limitSaleRemainingTime);
            }
            if (limitSaleRemainingTime == 0)
            {
                ShopData.LimitSaleIsActive = false;
                clock = null;
                EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.LimitSaleEnd);
                yield break;
            }
            yield return new WaitForSecondsRealtime(1f);
        }
    }
}
