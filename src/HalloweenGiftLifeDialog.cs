/*
 * Grants the reward for a watched Halloween video. The first showing gives a life. Later showings
 * give a recovery time cut read from GetHalloweenRewardTime(showTimes - 1). When TimeLessToAddLife
 * is set, the life panel is shown, but claiming still applies the time cut, because isRewardLife
 * stays false. Each Show raises the show count, so the next showing reads the next index.
 * ClickClaim applies the reward and closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class HalloweenGiftLifeDialog : Dialog
{
    public GameObject partLife;
    public GameObject partTime;

    public Text timeText;

    public static bool TimeLessToAddLife = false;

    private bool isRewardLife;
    private int rewardTime;
    public override void Show()
    {
        int showTimes = AppFacade.Instance.GetDataManager().PlayerData.HalloweenLifeVideoShowTimes;
        if (showTimes == 0)
        {
            isRewardLife = true;
            partLife.SetActive(true);
            partTime.SetActive(false);
        }
        else
        {
            if (TimeLessToAddLife)
            {
                isRewardLife = false;
                rewardTime = AppFacade.Instance.GetAdManager().GetHalloweenRewardTime(showTimes - 1);
                partLife.SetActive(true);
                partTime.SetActive(false);
            }
            else
            {
                isRewardLife = false;
                rewardTime = AppFacade.Instance.GetAdManager().GetHalloweenRewardTime(showTimes - 1);
                partLife.SetActive(false);
                partTime.SetActive(true);
                timeText.SetText(string.Format("-{0} minutes", rewardTime));
            }
        }

        // Raised after the branch, so the first showing reads 0 and picks the life.
        AppFacade.Instance.GetDataManager().PlayerData.HalloweenLifeVideoShowTimes++;
        base.Show();
    }

    public void ClickClaim()
    {
        if (isRewardLife)
        {
            AppFacade.Instance.GetDataManager().PlayerData.HalloweenLifeCount++;
            BQAnalyReport.Output(1, 0, 0, 0, 0, 0, PropStatisticsData.RewardLocation.halloween_buylife_ad.ToString());
        }
        else
        {
            AppFacade.Instance.GetDataManager().PlayerData.ReduceRecoveryHalloweenLifeTime(rewardTime);
        }

        Close();
    }
}
