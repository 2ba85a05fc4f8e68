/*
 * Shows a time-limited subscription offer with a countdown clock and opens the subscription
 * dialog, marked as opened from an activity, when its child button is clicked. Initialize computes
 * the remaining time from the item's end time. A repeating one-second timer then ticks it down and
 * destroys the entry when it reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ShopSubscriptionActivityItem : ShopSubscriptionOpenDialog
{
    public Text textClock;
    private System.TimeSpan span;
    protected override void Start()
    {
        Initialize();
        GetComponentInChildren<Button>().onClick.AddListener(ShowDialog);
    }
    protected override void OnDestroy()
    {
        GetComponentInChildren<Button>().onClick.RemoveListener(ShowDialog);
    }
    protected override void Initialize()
    {
        base.Initialize();
        textClock.text = string.Empty;
        System.DateTime time = Convert.ToDateTime(iapItem.endTime);
        // UtcNow is subtracted from the parsed endTime, so endTime is read as UTC. A past end time
        // gives a negative span, and the entry is removed on the first tick.
        span = time - System.DateTime.UtcNow;
        TimersManager.SetLoopableTimer(this, 1f, () => {
            OnClockText();
        });
    }
    protected override void InitilizeSource()
    {
        iapItem.payType = PayType.activitysubscription;
    }
    private void OnClockText()
    {
        // The span is decremented by one second per tick instead of being recomputed from the
        // clock, so it counts timer ticks rather than wall-clock time.
        span = span.Subtract(new System.TimeSpan(0, 0, 1));
        textClock.text = CUtils.GetFormatTime(span);
        if (span.TotalSeconds <= 0)
        {
            Destroy(gameObject);
        }
    }
    protected override void ShowDialog()
    {
        int guide = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel;
        string tags = AppFacade.Instance.GetDataManager().BusinessData.PlayerTag;
        string groupName = AppFacade.Instance.GetDataManager().ShopData.GroupId;
        AppFacade.Instance.GetDataManager().ShopData.SubDialogOpenStyle = PurchaseData.SubscriptionDialogOpenStype.e_activity;

        DialogController.instance.ShowDialog(DialogType.SubscriptionDialog, DialogShow.REPLACE_CURRENT, new DialogData(int.Parse(iapItem.productCoins), iapItem));
    }
}
