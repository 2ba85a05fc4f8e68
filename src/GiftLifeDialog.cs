/*
 * Butterfly-mode reward dialog that gives either one life or a cut in life recovery time. Show
 * picks the reward from how many times the dialog has been shown, then increases that count before
 * displaying. ClickClaim applies the chosen reward and closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using BaseFramework;

public class GiftLifeDialog : Dialog
{
    /// <summary>
    /// When set, repeat showings display the life panel, but isRewardLife stays false, so claiming
    /// still reduces recovery time.
    /// </summary>
    public static bool TimeLessToAddLife = false;
    
    public GameObject partLife;
    public GameObject partTime;
    public Text timeText;//文案

    private bool isRewardLife=false; //false的话就是发奖励时间
    private int rewardTime;
    
    public override void Show()
    {
        var times = AppFacade.Instance.GetDataManager().PlayerData.ButterflyVideoShowTimes;
        // The first showing (count 0) gives a life. Showing n+1 asks the ad manager for the reward
        // time at index n, e.g. count 2 uses GetButterFlyRewardTime(1).
        if (times == 0)
        {
            isRewardLife = true;
            partLife.SetActive(true);
            partTime.SetActive(false);
        }
        else
        {
            if (!TimeLessToAddLife)
            {
                isRewardLife = false;
                rewardTime = AppFacade.Instance.GetAdManager().GetButterFlyRewardTime(times - 1);
                partLife.SetActive(false);
                partTime.SetActive(true);
                timeText.SetText(string.Format("-{0} minutes", rewardTime));
            }
            else
            {
                isRewardLife = false;
                rewardTime = AppFacade.Instance.GetAdManager().GetButterFlyRewardTime(times - 1);
                partLife.SetActive(true);
                partTime.SetActive(false);
            }
        }

        AppFacade.Instance.GetDataManager().PlayerData.ButterflyVideoShowTimes++;
        base.Show();
    }

    public void ClickClaim()
    {
        if (isRewardLife == false)
        {
            AppFacade.Instance.GetDataManager().PlayerData.ReduceRecoveryLifeTime(rewardTime);
        }
        else
        {
            AppFacade.Instance.GetDataManager().PlayerData.LifeCount++;

            // Reaching exactly heart_full restarts the recovery clock from now.
            if (AppFacade.Instance.GetDataManager().PlayerData.LifeCount == GD.Config("heart_full"))
            {
                AppFacade.Instance.GetDataManager().PlayerData.RecoveryLifeStartTime = DateTime.Now;
    
            }
            BQAnalyReport.Output(1, 0, 0, 0, 0, 0, PropStatisticsData.RewardLocation.butterfly_buylife_ad.ToString(), string.Empty,string.Empty,string.Empty, false);
        }
   
        Close();
    }
}
