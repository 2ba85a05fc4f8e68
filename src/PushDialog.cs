/*
 * Asks the player to allow push notifications and records how the prompt ended. A stored flag
 * tells whether settings opened the dialog: when it is set, closing clears it; otherwise
 * sliderData.PushDialogClose records the dismissal. Declining first swaps in a follow-up dialog,
 * whose continue button requests system permission anyway.
 */
using BetaLog;
using EventUtil;
using UnityEngine;
using UnityEngine.UI;

public class PushDialog : Dialog
{
    public override void CloseButton()
    {
        // Listeners hear that the notification toggle is off before the dialog closes.
        EventDispatcher.TriggerEvent(GlobalEvents.NotiToggleChanged, false); //关闭状态
        base.CloseButton();
        if (AppFacade.Instance.GetDataManager().sliderData.PushDialogFromSetting == true)
        {
            AppFacade.Instance.GetDataManager().sliderData.PushDialogFromSetting = false;

        }
        else
        {
            AppFacade.Instance.GetDataManager().sliderData.PushDialogClose();
        }
        
    }

    public void OnSureClick()
    {
        Log.Info("原生通知申请权限");
        AdManager adMrg = AppFacade.Instance.GetAdManager();
        int state = adMrg.GetPushState();
        // Only a state other than 1 triggers the system permission prompt; with state 1 the stored
        // opt-out key is cleared instead.
        if (state != 1) //还没有打开推送才弹原生权限
        {
            AppFacade.Instance.GetAdManager().RequestPushAuthentication();
        }
        else
        {
            CPlayerPrefs.SetBool("disableNotiKey", false);
        }
       
        Close();
        // This exit always records the dismissal, even when settings opened the dialog, and it
        // leaves the settings flag as it is.
        AppFacade.Instance.GetDataManager().sliderData.PushDialogClose();
    }
    public void OnDisableSureClick()
    {
        // Replaces this dialog rather than stacking over it, so the follow-up becomes the current
        // dialog.
        DialogController.instance.ShowDialog(DialogType.PushContinueDialog, DialogShow.REPLACE_CURRENT);
    }

    public void OnContinueClick()
    {
        EventDispatcher.TriggerEvent(GlobalEvents.OnSettingSlideShow, false);
        Log.Info("continue原生通知申请权限");
        // Requests permission without checking the current push state.
        AppFacade.Instance.GetAdManager().RequestPushAuthentication();
        Close();
        if (AppFacade.Instance.GetDataManager().sliderData.PushDialogFromSetting == true)
        {
            AppFacade.Instance.GetDataManager().sliderData.PushDialogFromSetting = false;
        }
        else
        {
            AppFacade.Instance.GetDataManager().sliderData.PushDialogClose();
        }

    }
}
