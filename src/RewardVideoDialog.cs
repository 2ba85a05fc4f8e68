/*
 * Shows how many coins watching a reward video will give, for either the short-of-coins video
 * offer or the shop video. Both branches take the configured reward and, when the double key is
 * held, multiply it by HintDouble. Otherwise they scale it by EcnomicRewardVideoRatio, round it to
 * an integer and put it into the localized text. Any other dialog type leaves the text untouched.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardVideoDialog : Dialog
{
	public GameObject claimButton;
	public Text DescriptionText;


	void Start()
	{
		base.Start();
		
		if(dialogType == DialogType.PromoteVideoDialog)
		{
            //如果是视频
			int rewardCount = AppFacade.Instance.GetDataManager().BusinessData.ConfigData.ADsConfig.LackCoinRewardVideoConfig.RewardCoin;

            var hasDouble = AppFacade.Instance.GetDataManager().BusinessData.IsHasHintDoubleKey;
            if (hasDouble)
            {
                rewardCount = AppFacade.Instance.GetDataManager().BusinessData.HintDouble * rewardCount;
            }
            else {
                var normalShare = AppFacade.Instance.GetDataManager().BusinessData.EcnomicRewardVideoRatio;
                // RoundToInt rounds halves to the even integer: 20 coins at ratio 1.5 show 30,
                // while 25 at 0.5 gives 12.5 and shows 12.
                rewardCount = Mathf.RoundToInt(normalShare * rewardCount);
            }

            
			DescriptionText.text = string.Format(Language.Get("WatchVideo_Des_Coin_part2"), rewardCount);
		}
		else if(dialogType == DialogType.RewardVideoDialog)
		{
			//如果是视频
			int rewardCount = AppFacade.Instance.GetDataManager().BusinessData.ConfigData.ADsConfig.ShopRewardVideoConfig.RewardCoin;

			// Same scaling as above, applied to the shop video's base reward.
			var hasDouble = AppFacade.Instance.GetDataManager().BusinessData.IsHasHintDoubleKey;
            if (hasDouble)
            {
                rewardCount = AppFacade.Instance.GetDataManager().BusinessData.HintDouble * rewardCount;
            }
            else {
                var normalShare = AppFacade.Instance.GetDataManager().BusinessData.EcnomicRewardVideoRatio;
                rewardCount = Mathf.RoundToInt(normalShare * rewardCount);
            }
			
			DescriptionText.text = string.Format(Language.Get("WatchVideo_Des_Coin_part2"), rewardCount);
		}
	}

	/// <summary>
	/// The play button: shows the video of this offer, short-of-coins or shop, whose reward comes
	/// when it is watched.
	/// </summary>
	public void PlayBtnClick()
	{
		if (dialogType == DialogType.PromoteVideoDialog)
		{
			AppFacade.Instance.GetAdManager().ShowLackCoinRewardVideo();
		}
		else
		{
			AppFacade.Instance.GetAdManager().ShowShopRewardVideo();
		}
		Close();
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
