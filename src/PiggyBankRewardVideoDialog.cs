/*
 * Offers a rewarded video that shortens the piggy bank claim wait. Show reads the seconds from the
 * dialog parameters. The ad's reward callback moves ClaimTime earlier by that many seconds and
 * fires PiggyBankClaimTimeChanged.
 */
using System;

public class PiggyBankRewardVideoDialog : Dialog
{
	private int reduceSeconds;

	public override void Show()
	{
		reduceSeconds = dialogParams.getExtraInt("seconds");
		base.Show();
	}

	public override void CloseButton()
	{
		base.CloseButton();
	}

	public void PlayAdClick()
	{
		AppFacade.Instance.GetAdManager().ShowPiggyBankVideo(delegate
		{
			AppFacade.Instance.GetDataManager().PiggyBankData.ClaimTime -= new TimeSpan(0, 0, reduceSeconds);
			EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.PiggyBankClaimTimeChanged);
			BetaLog.Log.Info("奖励减少cd时间" + reduceSeconds);
		});
		Close();
	}
}
