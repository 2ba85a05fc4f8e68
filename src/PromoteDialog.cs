/*
 * Shows one in-app purchase offer taken from the dialog data. When it closes while the player is
 * short of coins, it counts the close and may open a coin reward video offer. Init hands the
 * purchase item, its ads flag and the dialog itself to the item view. The loading methods toggle a
 * spinner for the shop base, and Close updates a close counter kept in player data.
 */
using BetaLog;
using EventUtil;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 促销
/// </summary>
public class PromoteDialog : ShopBaseDialog
{
	public ShopBaseItem promotionItem;
	public GameObject loadingObj;

	protected override void Init() {

		var isRemoveAds = AppFacade.Instance.GetDataManager().PlayerData.IsRemoveAd;
		promotionItem.iapItem = dialogData.iapitem;

		// isRemoveAds ends up true when the player has already removed ads or the item's no-ads
		// value converts to zero; an item flagged no-ads offered to a player still seeing ads
		// gives false.
		int nonoads = System.Convert.ToInt32(promotionItem.iapItem.isNoAds);
		promotionItem.isRemoveAds = isRemoveAds || !System.Convert.ToBoolean(nonoads);
		
		promotionItem.dialog = this;
	}

	public override void StartLoading()
	{
		if (loadingObj != null)
		{
			loadingObj.SetActive(true);
		}
	}


	public override void StopLoading()
	{
		if (loadingObj != null)
		{
			loadingObj.SetActive(false);
		}
	}

	
	public override void Close() {
		base.Close();

		//视频入口
		if (AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance <
		    AppFacade.Instance.GetDataManager().BusinessData.ConfigData.ADsConfig.LackCoinRewardVideoConfig.LackCoins) {
			// Both logs run before the increment, so they print the stored count, not the new one.
			Log.Error("closeTimes " + AppFacade.Instance.GetDataManager().PlayerData.LackCoinsClose);
			Log.Error("closeTimestarget" +
			          AppFacade.Instance.GetDataManager().BusinessData.ConfigData.ADsConfig.LackCoinRewardVideoConfig
				          .CloseTimes);
			// The counter is never reset here, so once it reaches CloseTimes every later close
			// made while short of coins tries again; with CloseTimes 3 and a stored 2, this close
			// makes 3 and triggers.
			var curr = ++AppFacade.Instance.GetDataManager().PlayerData.LackCoinsClose;
			if (curr >=
			    AppFacade.Instance.GetDataManager().BusinessData.ConfigData.ADsConfig.LackCoinRewardVideoConfig
				    .CloseTimes) {
				if (AppFacade.Instance.GetAdManager().LackCoinVideoIsAvailable()) {
					DialogController.instance.ShowDialog(DialogType.PromoteVideoDialog);
				}
				else {
					// With no video ready, this only starts loading one, and nothing is shown on
					// this close.
					AppFacade.Instance.GetAdManager().LoadRewardVideo();
				}
			}
		}
	}
}
