/*
 * Counts completed sign-ins, saved under a prefs key, and on chosen counts picks a
 * notification-permission dialog from the ad manager's push state. Start loads the saved count and
 * subscribes to the sign-finished event. Each event increments the count, saves it and may call
 * OpenPush. The static helpers also serve the settings toggle and the removal of push
 * authorization.
 */
using UnityEngine;

public class PushLogic : MonoBehaviour
{
    //签到次数
    private int signedCount;

    void Start()
    {
        //签到次数
        signedCount = CPlayerPrefs.GetInt("signCountKey");

        BetaLog.Log.Info("签到次数 >>>> " + signedCount);

        //监听签到事件
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.SignFinished, HandlePush);
    }

    private void OnDestroy()
    {
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.SignFinished, HandlePush);
    }

    public void HandlePush()
    {
        signedCount += 1;

        BetaLog.Log.Info("finish sign " + signedCount);

        //保存数据
        CPlayerPrefs.SetInt("signCountKey", signedCount);

        // Prompts on the 1st and 2nd sign-in, then on every multiple of 7 (7, 14, 21…); counts 3–6
        // stay silent.
        if (signedCount == 1 || signedCount == 2 || (signedCount > 2 && signedCount % 7 == 0))
        {
            OpenPush();
        }
    }

    /// <summary>
    /// 授权页
    /// </summary>
    public static void OpenPush()
    {
        AdManager adManager = AppFacade.Instance.GetAdManager();

        int pushState = adManager.GetPushState();

        //任何时候，只要发现是关的，就一定要弹出关的提示
        if (pushState == 0)
        {
            DialogController.instance.ShowDialog(DialogType.PushDisAbleDialog);
        }
        else if (pushState == 1) //只有在必须的时机才会弹开的提示
        {
            // When nothing is stored, this defaults to false and no dialog appears.
            bool disableoff = CPlayerPrefs.GetBool("disableNotiKey", false);

            if (disableoff == true)
            {
                DialogController.instance.ShowDialog(DialogType.PushDialog);
            }
        }
        else if (pushState == 2)
        {
            // Any push state other than 0, 1 or 2 shows nothing.
            DialogController.instance.ShowDialog(DialogType.PushDialog);
        }
    }

    /// <summary> 关卡设置按钮 </summary>
    public static void LocalNotificationToggleOpenPush()
    {
        AdManager adManager = AppFacade.Instance.GetAdManager();

        int pushState = adManager.GetPushState();

        //任何时候，只要发现是关的，就一定要弹出关的提示
        if (pushState == 0)
        {
            //关掉三方，从设置栏那里打开弹窗
            AppFacade.Instance.GetDataManager().sliderData.PushDialogFromSetting = true;
            // States 0 and 2 take the same steps: set the settings flag, show the continue dialog,
            // then open the settings panel.
            DialogController.instance.ShowDialog(DialogType.PushContinueDialog);
            MonoSingleton<StaticUI>.Instance.ShowSetting(true);
        }
        else if (pushState == 1)
        {
            //什么都不做
        }
        else if (pushState == 2)
        {
            //关掉本地关，从设置栏那里打开弹窗
            AppFacade.Instance.GetDataManager().sliderData.PushDialogFromSetting = true;
            DialogController.instance.ShowDialog(DialogType.PushContinueDialog);
            MonoSingleton<StaticUI>.Instance.ShowSetting(true);
        }
    }

    /// <summary>
    /// 关闭授权
    /// </summary>
    public static void RemovePush()
    {
        IronSourceAgent.RemovePushAuthentication();
    }
}
