/*
 * Shows a coin gift. On claim it flies five coin sprites to the balance icon, then credits the
 * coins and closes. RefreshData reads the amount from the dialog data, and Claim starts
 * ClaimCoroutine, which sets haveClaim once the coins are credited. Close is ignored until then,
 * so the dialog can't be dismissed without taking the gift.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RateGiftDialog : Dialog {

	public GameObject coinsFly;
	public Transform coinsStartTrans;
	public Text description;
	public GameObject claimButton; 
	public GameObject rubyFly;
	private int giftCoins;
	private bool haveClaim;

	protected override void Start() {

		base.Start();
	}

	public override void RefreshData() {
		base.RefreshData();
		giftCoins = Const.RATE_REWARD;
		giftCoins = dialogData.coin;

		description.text = string.Format("<size=40>X</size>{0}", giftCoins);

        var iapItemCount = CPlayerPrefs.GetInt("IapItemCount", 0);

	}
	
	public override void Close() {
		if (haveClaim) {
			base.Close();
		}
	}

	public void Claim() {
		// Hiding the button first stops a second tap from starting another claim.
		claimButton.SetActive(false);
		AdsOnSaleIconCtrl.instance.TriggerRubyAni();
		StartCoroutine(ClaimCoroutine());
	}

	IEnumerator ClaimCoroutine() {

		Transform rubyBalance = AdsOnSaleIconCtrl.instance.GetCoinTransform();
		// The middle point bends the path into an arc between the start point and the balance
		// icon.
		var middlePoint = XUtils.GetMiddlePoint(coinsStartTrans.position, rubyBalance.position, -0.4f);
		Vector3[] waypoints = new Vector3[3] { coinsStartTrans.position, middlePoint, rubyBalance.position };




		for(int i = 0; i <5; i++) {
			GameObject gameObj = Instantiate(rubyFly);
			Sound.instance.Play(Sound.Others.GetCoin);
			gameObj.transform.position = waypoints[0];
			gameObj.transform.localScale = 0.5f * Vector3.one;
			// Each sprite follows the three waypoints over 1 s and is destroyed when it arrives,
			// while it shrinks from 0.5 to 0.2 over its first 0.3 s.
			gameObj.transform.DOPath(waypoints, 1f, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(AdsOnSaleIconCtrl.instance.CoinAnimCurve).OnComplete(() =>
			{
				Destroy(gameObj);
			});
			gameObj.transform.DOScale(0.2f, 0.3f);
			// Gaps grow from 0.06 s to 0.10 s, so the five coins launch over 0.40 s in total
			// before the credit.
			yield return new WaitForSeconds(0.06f + 0.01f*i);

		}


		AppFacade.Instance.GetDataManager().CurrencyData.CreditBalance(giftCoins);
		AppFacade.Instance.GetDataManager().PropStatisticsData.AddReward(PropStatisticsData.RewardLocation.rate, 0, 0, 0, giftCoins, false, 0, 0, string.Empty, string.Empty, string.Empty);
		haveClaim = true;
		Close();
	}
	
}
