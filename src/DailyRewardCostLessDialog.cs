/*
 * Plays the "get" animation numbered by DailyGiftButton.index and fades the canvas group in; Claim
 * sets the HintHalf flag and saves the claim time.
 */
using System.Collections;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public class DailyRewardCostLessDialog : Dialog
{
	public SkeletonGraphic SkeletonGraphic;
	public CanvasGroup CgCanvasGroup;
	private bool geted = false;
	
	private void Start()
	{
		base.Start();
		SkeletonGraphic.AnimationState.SetAnimation(1, "get"+DailyGiftButton.index, false);
		StartCoroutine(DofadeOut());
		

	}

	private IEnumerator DofadeOut()
	{
		yield return new WaitForSeconds(0);
		CgCanvasGroup.DOFade(1, 0.3f);
	}
	
	public void Claim()
	{
		// geted makes Claim act only once; later taps return before closing again or rewriting the
		// time.
		if (!geted)
			geted = true;
		else return;
		PlayButton();
		Close();
		CPlayerPrefs.SetBool("HintHalf", true);
		var curtime = System.DateTime.Now;
		CPlayerPrefs.SetString("GetHintHalfTime", curtime.ToString());
	}
}
