/*
 * Drives the level HUD: the move counter and the caught count against the target. Init links the
 * game and clears the finish flag. InitTarget sets the target and resets the count to 0.
 * CollectItem raises the count, animates the label and calls GameComplete when the target is
 * reached. RebirthAnimation counts the move label up, and CollectButterfly counts the caught label
 * down without changing collectNum. These animations start from the number shown on the label, so
 * ParseCount strips rich-text tags first.
 */
using System;
using System.Text.RegularExpressions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StatusPanel : MonoBehaviour
{
	public Text moveText;

	public Transform movesPack;

	public CanvasGroup movesBG;

	public Animator movesAni;

	public ParticleSystem moveCollectPar;

	[Space(10f)]
	public Text targetText;

	public Text collectText;

	public Transform collectNumTrans;

	public Transform butterflyIcon;

	public int target { get; private set; }

	public int collectNum { get; private set; }

	private bool alreadyFinish;

	private Tweener collectTween;

	private ButterFlyGame butterflyGame;

	public void Init(ButterFlyGame butterflyGame)
	{
		this.butterflyGame = butterflyGame;
		alreadyFinish = false;
	}

	public void InitTarget(int target)
	{
		this.target = target;
		targetText.text = "/" + target.ToString();
		collectNum = 0;
		collectText.text = collectNum.ToString();
		// Two-digit targets get a smaller font. A target of 10 uses size 40, and a target of 9
		// uses size 50.
		if (target > 9)
		{
			targetText.fontSize = 40;
			collectText.fontSize = 40;
		}
		else
		{
			targetText.fontSize = 50;
			collectText.fontSize = 50;
		}
	}

	public void UpdateMove(int move)
	{
		moveText.text = move.ToString();
	}

	public void RebirthAnimation(Action finishCallback)
	{
		// Counts up from 0 to the "add_move" value, after a one-second delay. The full sequence
		// takes about 2.7 seconds before finishCallback runs.
		int move = 0;
		movesBG.transform.localScale = Vector3.one * 0.1f;
		movesBG.transform.DOScale(1f, 0.3f).SetDelay(1f);
		movesBG.DOFade(1f, 0.3f).SetDelay(1f);
		movesPack.DOScale(1.2f, 0.3f).SetDelay(1f).OnComplete(delegate
		{
			movesAni.SetTrigger("Show");
			DOTween.To(() => move, delegate(int x)
			{
				move = x;
			}, GD.Config("add_move"), 0.8f).OnUpdate(delegate
			{
				moveText.text = "<color=#fbdb30>" + move + "</color>";
			}).OnComplete(delegate
			{
				moveText.text = move.ToString();
				movesBG.transform.DOScale(1.2f, 0.3f);
				movesPack.DOScale(1.4f, 0.3f).OnComplete(delegate
				{
					movesBG.DOFade(0f, 0.3f);
					movesPack.DOScale(1f, 0.3f).OnComplete(delegate
					{
						if (finishCallback != null)
						{
							finishCallback();
						}
					});
				});
			})
				.OnStart(delegate
				{
					moveText.text = "<color=#fbdb30>" + move + "</color>";
				});
		});
	}

	public void CollectItem()
	{
		collectNum++;
		CollectItemAni(collectNum);
		// Completion is reported once when the count reaches the target; alreadyFinish is only
		// cleared in Init.
		if (CheckFinish())
		{
			alreadyFinish = true;
			butterflyGame.GameComplete();
		}
	}

	private bool CheckFinish()
	{
		if (alreadyFinish)
		{
			return false;
		}
		if (collectNum >= target)
		{
			return true;
		}
		return false;
	}

	public void CollectItemAni(int endValue)
	{
		// The label never goes past the target. With a target of 10 and collectNum 12, it stops at
		// 10.
		if (endValue > target)
		{
			endValue = target;
		}
		// The starting value is parsed from the label, ignoring any rich-text markup it holds.
		int oldCatchedCount = ParseCount(collectText.text);
		// Kills an unfinished scale tween so quick collects don't overlap; the new count-up starts
		// from whatever the label shows.
		if (collectTween != null)
		{
			collectTween.Kill();
			collectTween = null;
		}
		collectTween = collectText.transform.DOScale(1.5f, 0.1f).SetUpdate(false).OnComplete(delegate
		{
			DOTween.To(() => oldCatchedCount, delegate(int x)
			{
				oldCatchedCount = x;
			}, endValue, 0.2f).SetUpdate(false).OnUpdate(delegate
			{
				collectText.text = oldCatchedCount.ToString();
			})
				.OnComplete(delegate
				{
					collectText.DOColor(Color.white, 0f);
					collectText.text = endValue.ToString();
					collectText.transform.DOScale(1f, 0.3f);
				})
				.OnStart(delegate
				{
					collectText.DOColor(Color.red, 0.1f);
				});
		});
	}

	public void CollectButterfly(int count, Action finishCallback)
	{
		// Rich-text markup left by an unfinished animation is ignored when parsing the label.
		int oldCatchedCount = ParseCount(collectText.text);
		// For example, a label of "8" with count 3 counts down to 5. collectNum and the finish
		// flag are left as they were.
		int catchedCount = oldCatchedCount - count;
		Debug.LogError("catchedCount is " + catchedCount);
		collectNumTrans.DOScale(1.5f, 0.1f).OnComplete(delegate
		{
			DOTween.To(() => oldCatchedCount, delegate(int x)
			{
				oldCatchedCount = x;
			}, catchedCount, 0.4f).OnUpdate(delegate
			{
				collectText.text = "<size=45><color=#fbdb30>" + oldCatchedCount + "</color></size>";
			}).OnComplete(delegate
			{
				collectText.text = oldCatchedCount.ToString();
				collectNumTrans.DOScale(1f, 0.3f);
				if (finishCallback != null)
				{
					finishCallback();
				}
			})
				.OnStart(delegate
				{
					collectText.text = "<size=45><color=#fbdb30>" + oldCatchedCount + "</color></size>";
				});
		});
	}

	private static int ParseCount(string text)
	{
		// For example, "<size=45><color=#fbdb30>6</color></size>" becomes "6" and then 6. Text
		// that is not a whole number throws.
		return int.Parse(Regex.Replace(text, "<[^>]*>", string.Empty));
	}
}
