/*
 * Pays out coins after a reward video. Start computes the amount from the configured base coins,
 * scaled either by the hint double factor or by the economic ratio. Claiming flies ten coin
 * sprites to the balance icon and credits the coins midway. It then syncs level completion, closes
 * the dialog and loads the Map scene.
 */
using DG.Tweening;
using EventUtil;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class WinVideoRewardDialog : Dialog
{
	public Text DescriptionText;

	public GameObject rubyFly;

	public Transform coins;

	public Button ClaimButton;

	private int reward;

	private void Start()
	{
		base.Start();
		reward = AppFacade.Instance.GetDataManager().BusinessData.ConfigData.ADsConfig.SubworldRewardVideoConfig.RewardCoin;
		bool isHasHintDoubleKey = AppFacade.Instance.GetDataManager().BusinessData.IsHasHintDoubleKey;
		if (isHasHintDoubleKey)
		{
			// Example: base 50 with HintDouble 2 gives 100. Without the key, a ratio of 1.25 gives
			// 62.5, which the int cast truncates to 62.
			reward = AppFacade.Instance.GetDataManager().BusinessData.HintDouble * reward;
		}
		else
		{
			float ecnomicRewardVideoRatio = AppFacade.Instance.GetDataManager().BusinessData.EcnomicRewardVideoRatio;
			reward = (int)(ecnomicRewardVideoRatio * reward);
		}
		DescriptionText.text = string.Format(Language.Get("GiftDialog_des_getcoin"), reward.ToString());
	}

	public void ClaimButtonClick()
	{
		// Disabling the button first means a second click cannot start a second payout.
		ClaimButton.interactable = false;
		EventDispatcher.TriggerEvent(GlobalEvents.ReadyAddCoin);
		StartCoroutine(CoinsFly());
	}

	private IEnumerator CoinsFly()
	{
		EventDispatcher.TriggerEvent(GlobalEvents.RubyBalanceSet, true, true);
		Transform rubyBalance = AdsOnSaleIconCtrl.instance.GetCoinTransform();
		Vector3 middlePoint = XUtils.GetMiddlePoint(coins.position, rubyBalance.position, -0.4f);
		Vector3[] waypoints = new Vector3[3]
		{
			coins.position,
			middlePoint,
			rubyBalance.position
		};
		for (int i = 0; i < 10; i++)
		{
			GameObject gameObj = Object.Instantiate(rubyFly);
			gameObj.GetComponent<RubyFly>().DelayDestroy();
			gameObj.transform.position = waypoints[0];
			gameObj.transform.localScale = 0.2f * Vector3.one;
			Sound.instance.Play(Sound.Others.GetCoin);
			gameObj.transform.DOScale(0.2f, 0.3f);
			gameObj.transform.DOPath(waypoints, 1f, PathType.Linear);
			// Waits grow from 0.06 to 0.15 seconds, so the ten coins launch over about 1.05
			// seconds.
			yield return new WaitForSeconds(0.06f + 0.01f * i);
			// The balance is credited once, after the sixth coin's wait.
			if (i == 5)
			{
				AppFacade.Instance.GetDataManager().CurrencyData.CreditBalance(reward);
			}
		}
		AppFacade.Instance.GetDataSyncManager().OnCompleteLevel();
		EventDispatcher.TriggerEvent(GlobalEvents.AddCoinFinished);
		Close();
		EventDispatcher.TriggerEvent(GlobalEvents.RubyBalanceSet, false, false);
		AppFacade.Instance.GetDataManager().ProcessData.Show13UserGuid = true;
		AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync("Map", LoadSceneMode.Single);
	}
}
