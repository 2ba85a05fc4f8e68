/*
 * Subscription offer popup built on PromoteDialog. Start hides the activity panel and the banner.
 * Init fills the privilege and hint texts from the dialog's IAP item and hides the purchase
 * controls once the purchase has succeeded. CloseButton restores the banner and the panel at once
 * but closes the dialog only after 0.4 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SubscriptionDialog : PromoteDialog
{
    public Text TextPrivilege;
    public Text TextSpecificHint;
    public Text TextMutiHint;
    public GameObject[] HideObjects;

    protected override void Start()
    {
        base.Start();
        if (CUtils.IsIphoneX())
            GetComponent<CanvasScaler>().matchWidthOrHeight = 0f;
        EventUtil.EventDispatcher.TriggerEvent<bool>(GlobalEvents.ActivityPanelShow, false);
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.HideBanner);
    }

    protected override void Init()
    {
        base.Init();
        // The label's own text is the format string, so a second Init call finds the placeholder
        // already replaced.
        TextPrivilege.text = string.Format(TextPrivilege.text, dialogData.iapitem.SubscriptionPeriod);
        TextSpecificHint.text = dialogData.iapitem.curHintProduct.productSpecificHint;
        TextMutiHint.text = dialogData.iapitem.curHintProduct.productMultiHint;
        if (dialogData.iapitem.isPurchaserSucceed)
        {
            for (int i = 0; i < HideObjects.Length; i++)
            {
                HideObjects[i].SetActive(false);
            }
        }
        int level = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel;
        string playerTag = AppFacade.Instance.GetDataManager().BusinessData.PlayerTag;
        string groupId = AppFacade.Instance.GetDataManager().ShopData.GroupId;
    }

    public void ShowSubscriptionPrivilegeDialog()
    {
        DialogController.instance.ShowDialog(DialogType.SubscriptionPrivilegeDialog, DialogShow.STACK, null);
    }


    public override void CloseButton()
    {
        // The base close and the ActivitysRewardDialogClose event wait 0.4 seconds, while the
        // banner and the panel come back immediately.
        Timer.Schedule(this, 0.4f, () =>
        {
            ExtraCoroutine();
            EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.ActivitysRewardDialogClose);
        });

        //Ads 1.1.0
        BetaLog.Log.Info(">>>> subscrip close");
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.ShowBanner);
        EventUtil.EventDispatcher.TriggerEvent<bool>(GlobalEvents.ActivityPanelShow, true);
    }

    private void ExtraCoroutine()
    {
        base.CloseButton();
    }
}
