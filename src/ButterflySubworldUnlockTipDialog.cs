/*
 * A dialog announcing a newly unlocked butterfly subworld: Show scales the gift background in over
 * 0.2 s, and Close is ignored until one second after Show.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButterflySubworldUnlockTipDialog : Dialog
{
	public GameObject giftBgOne;
	bool isAniFinished = false;

	public override void Show()
	{
		isAniFinished = false;
		base.Show();
		StartCoroutine (ShowGiftAni ());
	}

	IEnumerator ShowGiftAni()
	{
		if (giftBgOne != null) {
			giftBgOne.transform.localScale = Vector3.zero;
			giftBgOne.SetActive(true);
			giftBgOne.transform.DOScale (Vector3.one, 0.2f);
		}
		yield return new WaitForSeconds (1f);
		isAniFinished = true;
	}

	public override void Close ()
	{
		// Calls made before the coroutine sets the flag are dropped rather than queued.
		if (!isAniFinished) {
			return;
		}
		base.Close ();
	}

	public void EnterButterfly()
	{
		PlayButton ();
		// The new-unlock flag is cleared before the map opens.
		AppFacade.Instance.GetDataManager().PlayerData.IsButterflyHasNewUnlock = false;
		ButterflyMapNewController.EnterMap();
	}
}
