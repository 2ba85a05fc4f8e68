/*
 * Lets the player refill lives with coins or by watching a rewarded ad. Start shows the coin price
 * from config. It wires the ad button only when an ad reward is available and hides the button
 * otherwise. Both paths add lives by firing the AddLifeCount event with a coin cost and a life
 * count, then close the dialog.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class BuyLifeDialog : Dialog {
    public Text coinNumSingle;
    public Button adButton;
    public Text adCountText;

    protected override void Start()
    {
        base.Start();

        coinNumSingle.text = GD.Config("buy_heart").ToString();

        if (GDAd.CanReward(RewardAdScene.Heart))
        {
            adButton.onClick.AddListener(ShowAd);
            adCountText.text = "+" + GD.Config("ad_heart");
            GDLog.RewardAdPoped(RewardAdScene.Heart);
        }
        else
        {
            adButton.gameObject.SetActive(false);
        }
    }

    public void BuyLife()
    {
        Sound.instance.PlayButton(Sound.Button.Default);
        int coinNum = GD.Config("buy_heart");
        if (AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance >= coinNum)
        {
            // Buys just enough to reach full: with heart_full at 5 and 2 current lives, lifeCount
            // is 3.
            int lifeCount = GD.Config("heart_full") - AppFacade.Instance.GetDataManager().PlayerData.LifeCount;
            EventUtil.EventDispatcher.TriggerEvent<int, int>(GlobalEvents.AddLifeCount, coinNum, lifeCount);
            GDLog.MoreHeartPurchased();
            // The remaining balance that is logged is computed here as GD.Coin minus the price.
            GDLog.BQUseCoinForHeart(GDBQ_ItemType.buyhearts, coinNum, GD.Coin - coinNum);
            GDLog.BQConsumeCoinForHeart(GDBQ_ItemType.buyhearts, GD.Coin - coinNum);
            GDLog.BQRewardHeart(GDBQ_RewardType.coinRecovery, lifeCount);
            CloseButton();
        }
        else
        {
            // With too few coins, the shop opens with BuyLife as its source; this dialog closes in
            // both branches.
            StoreDialog.Source = StoreDialog.OpenSource.BuyLife;
            DialogController.instance.ShowDialog(DialogType.Shop, null);
        }
        this.Close();
    }

    public void ShowAd()
    {
        // The button is disabled before the ad call, so repeated taps do not request more ads.
        adButton.interactable = false;
        Sound.instance.PlayButton(Sound.Button.Default);
        GDAd.Reward(RewardAdScene.Heart, (bool result, bool error) =>
        {
            // On an error, the dialog stays open with the button disabled. A finished ad without a
            // reward adds no lives but still closes the dialog.
            if (error)
            {
                GDLog.BQADFailure(GDBQ_AdType.butterfly_buylife_ad);
                return;
            }
            if (result)
            {
                int count = GD.Config("ad_heart");
                // The ad reward is passed with a coin cost of 0.
                EventUtil.EventDispatcher.TriggerEvent<int, int>(GlobalEvents.AddLifeCount, 0, count);
                GDLog.BQRewardHeart(GDBQ_RewardType.butterfly_buylife_ad, count);
            }
            GDLog.BQADFinish(GDBQ_AdType.butterfly_buylife_ad);
            this.Close();
        });
    }

    public override void CloseButton()
    {
        base.CloseButton();
        // Closing through the button also fires the map guide event.
        EventUtil.EventDispatcher.TriggerEvent("ButterflyToMapGuide");
    }

    protected override void CloseByBackPress()
    {
        base.CloseByBackPress();
    }
}
