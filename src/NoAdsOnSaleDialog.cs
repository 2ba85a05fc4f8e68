/*
 * Offer dialog that shows a loading overlay while a purchase runs. OnBuyProduct turns the overlay
 * on and starts a 15-second timeout that hides it. The success and failure listeners, added in
 * Start and removed in OnDestroy, also hide it. On success, five ruby icons fly along a
 * three-point path to the balance icon, and a success dialog then replaces this one when the
 * reward value is non-zero.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NoAdsOnSaleDialog : Dialog
{
	public int iapIndex;

	public Text textPrice;

	public GameObject loading;

	public GameObject rubyFly;

	public Transform coinsStartTrans;

	protected override void Start()
	{
		base.Start();
		EventUtil.EventDispatcher.AddEventListener<BaseFramework.EventInfo>("OnPurchaseSuccessful", OnPurchaseSuccessful);
		EventUtil.EventDispatcher.AddEventListener<BaseFramework.EventInfo>(GlobalEvents.PurchaseFailed, OnPurchaseFailed);
	}

	private void OnDestroy()
	{
		EventUtil.EventDispatcher.RemoveEventListener<BaseFramework.EventInfo>("OnPurchaseSuccessful", OnPurchaseSuccessful);
		EventUtil.EventDispatcher.RemoveEventListener<BaseFramework.EventInfo>(GlobalEvents.PurchaseFailed, OnPurchaseFailed);
	}

	private Coroutine clearLoadingRoutine;

	public void OnBuyProduct()
	{
		Sound.instance.PlayButton();
		loading.SetActive(value: true);
		// Stopping the previous timeout means repeated taps restart the 15-second window, so an
		// earlier timer cannot hide the overlay too soon.
		if (clearLoadingRoutine != null)
		{
			StopCoroutine(clearLoadingRoutine);
		}
		clearLoadingRoutine = StartCoroutine(ClearLoading());
	}

	private IEnumerator ClearLoading()
	{
		yield return new WaitForSeconds(15f);
		DeleteLoading();
	}

	private void OnPurchaseSuccessful(BaseFramework.EventInfo info)
	{
		int num = info.eventInteger["itemIndex"];
		int value = info.eventInteger["itemValue"];
		// An itemIndex of -1 hides the overlay and closes the dialog before the fly animation
		// starts.
		if (num == -1)
		{
			DeleteLoading();
			Close();
		}
		StartCoroutine(ShopGetCoinAni(coinsStartTrans, 1, value));
	}

	private IEnumerator ShopGetCoinAni(Transform coinsStartTrans, int index, int itemValue)
	{
		Transform rubyBalance = AdsOnSaleIconCtrl.instance.GetCoinTransform();
		// The middle waypoint comes from XUtils.GetMiddlePoint with an offset of -0.4. It gives
		// DOPath a route through three points, from the start to the balance icon.
		Vector3 middlePoint = XUtils.GetMiddlePoint(coinsStartTrans.position, rubyBalance.position, -0.4f);
		Vector3[] waypoints = new Vector3[3]
		{
			coinsStartTrans.position,
			middlePoint,
			rubyBalance.position
		};
		// Five icons spawn 0.1 s apart. SetSpeedBased makes 30 a speed in units per second rather
		// than a duration, so each icon moves at the same pace whatever the distance.
		for (int i = 0; i < 5; i++)
		{
			GameObject gameObj = UnityEngine.Object.Instantiate(rubyFly);
			gameObj.transform.position = waypoints[0];
			gameObj.transform.localScale = 0.5f * Vector3.one;
			Sound.instance.Play(Sound.Others.GetCoin);
			gameObj.transform.DOPath(waypoints, 30f).SetSpeedBased();
			gameObj.transform.DOScale(0.7f, 0.3f);
			yield return new WaitForSeconds(0.1f);
		}
		DeleteLoading();
		// An item value of 0 skips the success dialog, and the dialog only hides its overlay.
		if (itemValue != 0)
		{
			DialogController.instance.ShowDialog(DialogType.ShopSuccessDialog, DialogShow.REPLACE_CURRENT, new DialogData(itemValue));
		}
	}

	private void OnPurchaseFailed(BaseFramework.EventInfo info)
	{
		DeleteLoading();
	}

	private void DeleteLoading()
	{
		loading.SetActive(value: false);
	}
}
