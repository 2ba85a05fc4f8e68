/*
 * Countdown panel for the active in-app gift package. Start reads the package's end time, and
 * Update refreshes the label every 30 frames. The panel destroys itself once the time has passed,
 * or after a purchase that leaves no package unpurchased. ClickGo opens the gift dialog in place
 * of the current one and hides the sidebar.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Com.BDFramework.BeatyEliminate;

#pragma warning disable

public class GiftPackagePanelItem : MonoBehaviour {
    private DateTime activityEndtime;
    public Text packageTime;
    /// <summary>
    /// Starting at 30 makes the first Update refresh at once. After that the timer refreshes once
    /// every 30 frames.
    /// </summary>
    private int framecount = 30;

    private void Start() {

        IapItem item = GetActiveItem();
        if (item != null) {
            // With no active package, activityEndtime stays DateTime.MinValue. The first refresh
            // then finds a negative difference and destroys the panel.
            activityEndtime = Convert.ToDateTime(item.endTime);
        }

        EventUtil.EventDispatcher.AddEventListener<IapItem>(GlobalEvents.PurchaseSuccessful, this.OnPurchaseSucceed);
    }

    private void OnPurchaseSucceed(IapItem item) {
        UserConfigData config = AppFacade.Instance.GetDataManager().BusinessData.ConfigData;
        if (config != null && config.IapStore != null) {
            var HasPackageUnpurchased = config.IapStore.HasPackageUnpurchased();
            if (!HasPackageUnpurchased) {
                Destroy(gameObject);
            }
        }
    }

    private void OnDestroy() {
        EventUtil.EventDispatcher.RemoveEventListener<IapItem>(GlobalEvents.PurchaseSuccessful, this.OnPurchaseSucceed);
    }

    IapItem GetActiveItem() {
        UserConfigData config = AppFacade.Instance.GetDataManager().BusinessData.ConfigData;
        if (config != null && config.IapStore != null) {
            return config.IapStore.GetActivePackage();
        }

        return null;
    }


    public void ClickGo() {
        Sound.instance.PlayButton(Sound.Button.Default);
        IapItem item = GetActiveItem();
        if (item != null) {
            DialogController.instance.ShowDialog(DialogType.GiftPackageActivityDialog, DialogShow.REPLACE_CURRENT,
                new DialogData(int.Parse(item.productCoins), item));

            string playerTag = AppFacade.Instance.GetDataManager().BusinessData.PlayerTag;
            String pricePoint = AppFacade.Instance.GetDataManager().ShopData.GroupId;
        }

        var menu = FindObjectOfType<MapSidebar>();
        if (menu) {
            menu.HidePanel();
        }
    }

    void Update() {
        if (framecount >= 30) {
            framecount = 0;
            RefreshTimer();
        }
        framecount += 1;
    }

    void RefreshTimer() {
        // The end time is compared with UtcNow, so item.endTime is treated as UTC. The panel is
        // destroyed once the difference drops below zero.
        TimeSpan timediff = activityEndtime.Subtract(System.DateTime.UtcNow);
        if (timediff.TotalSeconds >= 0) {
            packageTime.text = CUtils.GetFormatTime(timediff);
        } else {
            Destroy(gameObject);
        }
    }
}
