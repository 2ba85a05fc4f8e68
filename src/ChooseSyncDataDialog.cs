/*
 * First step in resolving a conflict between a cloud save and this device's data. Show reads both
 * SyncData objects from the dialog params, fills the two columns, and clears canClose. Either
 * button opens ChooseSyncDataTipDialog in place of this dialog, handing over both snapshots plus
 * which side was picked.
 */
using System;
using UnityEngine.UI;

public class ChooseSyncDataDialog : Dialog
{
    public Text WebSyncDateTime;
    public Text WebLevel;
    public Text WebScore;
    public Text WebCoin;
    public Text WebButterflyLevel;

    public Text LocalSyncDateTime;
    public Text LocalLevel;
    public Text LocalScore;
    public Text LocalCoin;
    public Text LocalButterflyLevel;

    private SyncData onlineData;
    private SyncData localData;

    public override void Show()
    {
        // Cleared before base.Show runs, so the base dialog already sees it when it opens.
        canClose = false;
        onlineData = (SyncData)dialogParams.getExtraObject("onlineData");
        localData = (SyncData)dialogParams.getExtraObject("localData");

        // Must run after both snapshots are read, because every text below dereferences them.
        initViewData();
        base.Show();
    }


    private void initViewData()
    {
        // The cloud date comes from the stored timestamp. The local column shows today's date from
        // DateTime.Now rather than a stored sync time.
        WebSyncDateTime.text = XUtils.TimeStampToDateTime(onlineData.SyncDateTime).ToShortDateString();
        WebLevel.text = onlineData.ClassicAbsUnlockedLevel().ToString();
        WebScore.text = onlineData.UserScore.ToString();
        WebCoin.text = onlineData.Coin.ToString();
        WebButterflyLevel.text = onlineData.ButterflyAllUnlockLevelCount().ToString();


        LocalSyncDateTime.text = DateTime.Now.ToShortDateString();
        LocalLevel.text = localData.ClassicAbsUnlockedLevel().ToString();
        LocalScore.text = localData.UserScore.ToString();
        LocalCoin.text = localData.Coin.ToString();
        LocalButterflyLevel.text = localData.ButterflyAllUnlockLevelCount().ToString();
    }

    public void OnChooseOnlineData() {
        useOnlineData(true);
    }


    public void OnChooseLocalData() {
        useOnlineData(false);
    }


    private void useOnlineData(bool useOnlineData)
    {
        // Both snapshots travel on, so the tip dialog can hand them back if the player returns
        // here.
        DialogController.instance.ShowDialog(DialogType.ChooseSyncDataTipDialog, DialogShow.REPLACE_CURRENT, new DialogParams().putExtraBool("useOnlineData", useOnlineData).putExtraObject("onlineData", onlineData).putExtraObject("localData", localData));
    }
}
