/*
 * Offers to refill Halloween lives with coins or with a rewarded video, and counts down to the
 * next life. Start and Update refresh the countdown from the player's recovery start time plus
 * thirty minutes. Show picks the coin part or the video part depending on ad availability. It also
 * picks the video reward from how many times the video has been shown. UpdateRewardBtnContent
 * writes HalloweenGiftLifeDialog.TimeLessToAddLife, which HalloweenGiftLifeDialog.Show reads.
 * BuyLife either pays and fills the lives or opens the shop when coins are short; both paths close
 * this dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HalloweenBuyLifeDialog : Dialog
{
    public Text NextLifeTime;
    private TimeSpan timeSpanDisplay;
    private TimeSpan addLifeSpan = new TimeSpan(0, 30, 0);
    /// <summary>
    /// Starting at 30 makes the first Update refresh at once, then every 30th frame after that.
    /// </summary>
    private int framecount = 30;

    public GameObject partNoRewardVideo;
    public GameObject partRewardVideo;

    public GameObject rewardLife;
    public GameObject rewardTime;

    public Text rewardTimeText;

    public Text coinNumWithAds;
    public Text coinNumSingle;

    protected override void Start()
    {
        base.Start();
        SetTimeDisplay();

        // Both price labels show the same configured Halloween life price.
        coinNumSingle.text = AppFacade.Instance.GetDataManager().BigActivitysdata.bActivitysData.data.halloweenlife.ToString();
        coinNumWithAds.text = AppFacade.Instance.GetDataManager().BigActivitysdata.bActivitysData.data.halloweenlife.ToString(); ;
    }

    protected override void Update()
    {
        base.Update();
        if (framecount >= 30)
        {
            framecount = 0;
            SetTimeDisplay();
        }
        framecount++;
    }

    private void SetTimeDisplay()
    {
        // Example: recovery started at 10:00 and it is now 10:12:30, so 10:30:00 minus now leaves
        // 17:30 on display.
        timeSpanDisplay = AppFacade.Instance.GetDataManager().PlayerData.RecoveryHalloweenLifeStartTime + addLifeSpan - DateTime.Now;
        if (timeSpanDisplay < TimeSpan.Zero)
            timeSpanDisplay = TimeSpan.Zero;
        // Only the Minutes and Seconds parts are shown, so any hours are dropped; a span already
        // past shows 00:00.
        NextLifeTime.text = string.Format("{0:D2}:{1:D2}", timeSpanDisplay.Minutes, timeSpanDisplay.Seconds);
    }

    /// <summary>
    /// Charges the configured price and sets the life count to the full value, not one more. If the
    /// balance is short, it opens the shop with this dialog recorded as the source.
    /// </summary>
    public void BuyLife()
    {
        Sound.instance.PlayButton(Sound.Button.Default);

        int needMoney = AppFacade.Instance.GetDataManager().BigActivitysdata.bActivitysData.data.halloweenlife;

        if (AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance >= needMoney)
        {
            AppFacade.Instance.GetDataManager().CurrencyData.DebitBalance(needMoney);
            AppFacade.Instance.GetDataManager().PlayerData.HalloweenLifeCount = GD.Config("heart_full");
            BQAnalyReport.HintConsumeNew(-1, needMoney, "Holiday_BuyLife", -1, 100);

            BQAnalyReport.Output(GD.Config("heart_full"), 0, 0, 0, 0, 0, PropStatisticsData.RewardLocation.holiday_coinRecovery.ToString());
            AppFacade.Instance.GetDataManager().PropStatisticsData.AddConsume(PropStatisticsData.ConsumeLocation.butterfly_life, 0, 0, 0, needMoney);
            if (CUtils.IsHalloweenGame())
            {
                // Spent coins are added to the event's running total only while the Halloween game
                // check passes.
                AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.spengCoin += needMoney;
            }
        }
        else
        {
            StoreDialog.Source = StoreDialog.OpenSource.HalloweenBuyLife;
            DialogController.instance.ShowDialog(DialogType.Shop);
        }

        Close();
    }

    public override void Show()
    {
        // Refreshed first so that timeSpanDisplay is current when UpdateRewardBtnContent compares
        // against it.
        SetTimeDisplay();
        bool isShowReward = AppFacade.Instance.GetAdManager().HalloweenLifeVideoIsAvailable();
        if (isShowReward)
        {
            partRewardVideo.SetActive(true);
            partNoRewardVideo.SetActive(false);
            int showTimes = AppFacade.Instance.GetDataManager().PlayerData.HalloweenLifeVideoShowTimes;
            // The first video always offers a life; later ones offer a time cut, unless the cut
            // would cover the remaining wait.
            if (showTimes == 0)
            {
                rewardLife.SetActive(true);
                rewardTime.SetActive(false);
            }
            else
            {
                UpdateRewardBtnContent(showTimes);
            }
        }
        else
        {
            partRewardVideo.SetActive(false);
            partNoRewardVideo.SetActive(true);
        }

        base.Show();
    }

    public void ShowAd()
    {
        Sound.instance.PlayButton(Sound.Button.Default);
        AppFacade.Instance.GetAdManager().ShowHalloweenLifeRewardVideo();
        Close();
    }

    /// <summary>
    /// The reward time is read for index showTimes - 1. Example: with a reward of 20 minutes, 15
    /// minutes left shows the life option, and 25 minutes left shows "-20m".
    /// </summary>
    private void UpdateRewardBtnContent(int showTimes)
    {
        int rewardTime = AppFacade.Instance.GetAdManager().GetHalloweenRewardTime(showTimes - 1);
        if (timeSpanDisplay.TotalMinutes <= rewardTime)
        {
            this.rewardLife.SetActive(true);
            this.rewardTime.SetActive(false);
            HalloweenGiftLifeDialog.TimeLessToAddLife = true;
        }
        else
        {
            this.rewardLife.SetActive(false);
            this.rewardTime.SetActive(true);
            this.rewardTimeText.text = string.Format("-{0}m", rewardTime);
            HalloweenGiftLifeDialog.TimeLessToAddLife = false;
        }
    }

    public override void CloseButton()
    {
        base.CloseButton();
    }

    protected override void CloseByBackPress()
    {
        base.CloseByBackPress();
    }
}
