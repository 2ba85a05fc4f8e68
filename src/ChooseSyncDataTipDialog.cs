/*
 * Second, confirming step of the save choice. Show reads the flag and both SyncData objects; Data
 * picks the chosen one for the level, butterfly, coin and score texts. Closing by button or back
 * press reopens ChooseSyncDataDialog with both snapshots, so the player can pick again. OnConfirm
 * commits the choice.
 */
using BetaLog;
using UnityEngine;
using UnityEngine.UI;

public class ChooseSyncDataTipDialog : Dialog
{

    public Text titleText;
    public Text desText;

    public Text levelText;
    public Text butterflyText;
    public Text scoreText;
    public Text coinText;
    private bool useOnlineData;
    private SyncData onlineData;
    private SyncData localData;

    private SyncData Data
    {
        get { return useOnlineData ? onlineData : localData; }
    }

    public override void Show()
    {
        // Read first, because the title and every value below go through Data, which depends on
        // this flag.
        useOnlineData = dialogParams.getExtraBool("useOnlineData");
        onlineData = (SyncData)dialogParams.getExtraObject("onlineData");
        localData = (SyncData)dialogParams.getExtraObject("localData");

        SetText(titleText, useOnlineData ? Language.Get("Use_Cloud_Title") : Language.Get("Use_Local_Title"));
        SetText(desText, Language.Get("Use_Cloud_Des"));

        SetText(levelText, Data.ClassicAbsUnlockedLevel().ToString());
        SetText(butterflyText, Data.ButterflyAllUnlockLevelCount().ToString());
        SetText(coinText, Data.Coin.ToString());
        SetText(scoreText, Data.UserScore.ToString());

        base.Show();
    }

    public override void CloseButton()
    {
        base.CloseButton();
        // Only the two snapshots are passed back, not the flag; the first dialog reads only those.
        DialogController.instance.ShowDialog(DialogType.ChooseSyncDataDialog,
            new DialogParams().putExtraObject("onlineData", onlineData).putExtraObject("localData", localData));
    }

    protected override void CloseByBackPress()
    {
        base.CloseByBackPress();
        DialogController.instance.ShowDialog(DialogType.ChooseSyncDataDialog, new DialogParams().putExtraObject("onlineData", onlineData).putExtraObject("localData", localData));
    }

    public void OnConfirm()
    {
        // On the cloud path, the cloud save is applied and the two completion flags are set. On
        // the local path, local data is uploaded and the FbLoginDialogShowQueue async task is
        // reported done instead.
        if (useOnlineData)
        {
            //先重置level_progress，防止本地的level_progress影响到APIResetClassicLevelState的执行
            CPlayerPrefs.DeleteKey("level_progress");
            AppFacade.Instance.GetDataSyncManager().ApplyOnlineSyncData(onlineData);
            AppFacade.Instance.GetDataSyncManager().UserDevSyncChooseOver = true;
            AppFacade.Instance.GetDataManager().ProcessData.DoFbLoginDialogShowQueueFinish = true;
            //开始数据协同阶段，主要是一些算上次登录领取奖励什么的，要在上报数据之前执行
            AppFacade.Instance.GetAppResetDataManager().ResetData();

            Close();
        }
        else
        {
            AppFacade.Instance.GetDataSyncManager().UploadLocal(false, null);
            Close();
            Log.Info("登录奖励 use local");  
            AppFacade.Instance.GetAsyncTaskManager().OnAsyncTaskDone("FbLoginDialogShowQueue");
        }
    }
    private void SetText(Text text, string content)
    {
        // Appending string.Empty turns a null content into an empty string; an unassigned Text is
        // skipped.
        if (text != null) text.text = content + string.Empty;
    }
}
