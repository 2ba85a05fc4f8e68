/*
 * Piggy bank tally dialog that turns the collected flower score into coins and adds them to the
 * bank's balance, up to its limit. It animates the count, the coin sounds, the fill bar and the
 * pig skeleton. Init loads or caches the IAP item list, computes the planned reward and sets the
 * starting fill, and InitUi picks the opening skeleton animation. After waiting on
 * hidingAnimation, PlayUiAnimation commits the balance and starts the tweens. RubyFlyCoroutine
 * finishes the bar and calls RefreshUi, which opens the purchase dialog or fires PiggyBankFinish
 * and closes; OnSkipAnimation jumps straight to RefreshUi.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class PiggyBankAccountDialog : ShopBaseDialog
{
	public IapType iapType;

	public GameObject loadingObj;

	public GameObject RubyFly;

	public GameObject RubyFlyEffect;

	public GameObject Coin;

	public Transform AddCoinsTrans;

	public Transform TextFlowerTrans;

	public Transform FillAmountEffect;

	public Image ImageSlider;

	public Text TextFlowers;

	public Text TextAddCoins;

	public Text TextTotalCoins;

	public SkeletonGraphic SkeletonGraphic;

	public AnimationClip BubbleShowAnimationClip;

	public Button MaskButton;

	public List<GameObject> ListRuby;

	public DOTweenPath TweenPath;

	/// <summary>
	/// Counter tweened from 0 to _planRewardCoins; it drives the on-screen add text.
	/// </summary>
	private int _rewardCoins;

	/// <summary>
	/// Part of the planned reward that fits under piggybanklimitcoins and is actually added to the
	/// balance.
	/// </summary>
	private int _finallyRewardedCoins;

	/// <summary>
	/// Coins earned from flowers, capped at the item's accumulationlimit. It can still be more than
	/// the room left in the bank.
	/// </summary>
	private int _planRewardCoins;

	private int _currentCoins;

	/// <summary>
	/// Set when this tally takes the bank from below its limit to at or above it.
	/// </summary>
	private bool _bFirstCollectFull;

	/// <summary>
	/// Guards RefreshUi so its state handling runs only once, even if more than one path reaches
	/// it.
	/// </summary>
	private bool _bFirstRefreshUi;

	public float FillDuration = 0.3f;

	private List<Tweener> _listTweener = new List<Tweener>();

	private List<IapItem> _listItem;

	private IapItem _item;

	/// <summary>
	/// Rows are indexed by PiggyBankData.Level. Columns are idle, fill within the limit, fill
	/// crossing the limit, already full, and full idle. Rows 2 to 4 reuse the third pig's
	/// animations.
	/// </summary>
	private readonly string[,] _skeletonAnimationArray = new string[5, 5]
	{
		{
			"piggerpank1_idle",
			"piggerpank1_A",
			"piggerpank1_B",
			"piggerpank1_C",
			"piggerpank1_idleB"
		},
		{
			"piggerpank2_idle",
			"piggerpank2_A",
			"piggerpank2_B",
			"piggerpank2_C",
			"piggerpank2_idleB"
		},
		{
			"piggerpank3_idle",
			"piggerpank3_A",
			"piggerpank3_B",
			"piggerpank3_C",
			"piggerpank3_idleB"
		},
		{
			"piggerpank3_idle",
			"piggerpank3_A",
			"piggerpank3_B",
			"piggerpank3_C",
			"piggerpank3_idleB"
		},
		{
			"piggerpank3_idle",
			"piggerpank3_A",
			"piggerpank3_B",
			"piggerpank3_C",
			"piggerpank3_idleB"
		}
	};

	protected override void Init()
	{
		MaskButton.interactable = false;
		bool isRemoveAd = AppFacade.Instance.GetDataManager().PlayerData.IsRemoveAd;
		IapStore iapStore = AppFacade.Instance.GetDataManager().BusinessData.ConfigData.IapStore;
		int level = AppFacade.Instance.GetDataManager().PiggyBankData.Level;
		int flowerScore = AppFacade.Instance.GetDataManager().PiggyBankData.FlowerScore;
		_listItem = AppFacade.Instance.GetDataManager().PiggyBankData.ShowingIapList;
		// The list is stored back into PiggyBankData, so later openings reuse the same item set.
		if (_listItem == null || _listItem.Count == 0)
		{
			_listItem = iapStore.GetPiggyBankIapItem(level);
			AppFacade.Instance.GetDataManager().PiggyBankData.ShowingIapList = _listItem;
		}
		// With no items for this level there is nothing to tally, so the finish event fires and
		// the dialog closes.
		if (_listItem.Count == 0)
		{
			EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.PiggyBankFinish);
			Close();
			return;
		}
		_item = _listItem[0];
		_rewardCoins = 0;
		_finallyRewardedCoins = 0;
		// Example: 120 flowers with a coinaccumulation of 0.5 plan 60 coins, and an
		// accumulationlimit of 50 then caps that at 50.
		_planRewardCoins = Mathf.FloorToInt((float)flowerScore * float.Parse(_item.coinaccumulation));
		_currentCoins = AppFacade.Instance.GetDataManager().PiggyBankData.CurrencyBalance;
		_planRewardCoins = ((_planRewardCoins > int.Parse(_item.accumulationlimit)) ? int.Parse(_item.accumulationlimit) : _planRewardCoins);
		int num = int.Parse(_item.piggybanklimitcoins);
		float num2 = (float)_currentCoins / (float)num;
		// A non-empty bank shows at least a tenth of the bar, so a small balance stays visible.
		// For example, 30 of 1000 coins gives 0.03, which is raised to 0.1.
		if (num2 != 0f && num2 < 0.1f)
		{
			num2 = 0.1f;
		}
		ImageSlider.fillAmount = num2;
		RectTransform component = ImageSlider.GetComponent<RectTransform>();
		// The glow sits at the fill edge: a fill of 0.5 puts it at local x 0, the slider's centre,
		// and a fill of 0.1 puts it 0.4 widths left of centre.
		FillAmountEffect.transform.SetLocalX((num2 - 0.5f) * component.rect.width);
		// A full bar hides the edge glow, and RubyFlyCoroutine checks this before moving it.
		if (num2 == 1f)
		{
			FillAmountEffect.gameObject.SetActive(value: false);
		}
		InitUi();
		StartCoroutine(PlayDlay());
	}

	public override void CloseButton()
	{
		Close();
		EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.PiggyBankFinish);
	}

	private void InitUi()
	{
		int level = AppFacade.Instance.GetDataManager().PiggyBankData.Level;
		int value = int.Parse(_item.piggybankadjustcoins);
		int value2 = int.Parse(_item.piggybanklimitcoins);
		int flowerScore = AppFacade.Instance.GetDataManager().PiggyBankData.FlowerScore;
		// Popuptimes counts every showing; FullPopuptimes counts only the showings that open full.
		switch (AppFacade.Instance.GetDataManager().PiggyBankData.GetCurrentState(value, value2))
		{
		case PiggyBankData.State.Empty:
		case PiggyBankData.State.Little:
		case PiggyBankData.State.AboveLimit:
			SkeletonGraphic.AnimationState.SetAnimation(0, _skeletonAnimationArray[level, 0], loop: false);
			AppFacade.Instance.GetDataManager().PiggyBankData.Popuptimes++;
			break;
		case PiggyBankData.State.Full:
			SkeletonGraphic.AnimationState.SetAnimation(0, _skeletonAnimationArray[level, 4], loop: false);
			AppFacade.Instance.GetDataManager().PiggyBankData.Popuptimes++;
			AppFacade.Instance.GetDataManager().PiggyBankData.FullPopuptimes++;
			break;
		}
		TextFlowers.text = flowerScore.ToString();
	}

	private IEnumerator PlayDlay()
	{
		yield return new WaitForSeconds(hidingAnimation.length);
		StartCoroutine(PlayUiAnimation());
	}

	private IEnumerator RubyFlyCoroutine()
	{
		yield return new WaitForSeconds(0.9f);
		// Eight coin sounds, with gaps growing from 0.06 s to 0.13 s.
		for (int j = 0; j < 8; j++)
		{
			Sound.instance.Play(Sound.Others.GetCoin);
			yield return new WaitForSeconds(0.06f + 0.01f * (float)j);
		}
		yield return new WaitForSeconds(0.5f);
		anim.SetTrigger("showTip");
		Coin.gameObject.SetActive(value: true);
		TextTotalCoins.text = AppFacade.Instance.GetDataManager().PiggyBankData.CurrencyBalance.ToString();
		// The target fill is the starting balance plus the coins that fit, with the same 0.1
		// minimum as Init.
		float num = (float)(_currentCoins + _finallyRewardedCoins) / float.Parse(_item.piggybanklimitcoins);
		if (num != 0f && num < 0.1f)
		{
			num = 0.1f;
		}
		ImageSlider.DOFillAmount(num, FillDuration);
		RectTransform parentRect = ImageSlider.GetComponent<RectTransform>();
		if (FillAmountEffect.gameObject.activeInHierarchy)
		{
			FillAmountEffect.transform.DOLocalMoveX((num - 0.5f) * parentRect.rect.width, FillDuration);
		}
		yield return new WaitForSeconds(2f);
		RefreshUi();
	}

	private IEnumerator PlayUiAnimation()
	{
		int level = AppFacade.Instance.GetDataManager().PiggyBankData.Level;
		int limitCoins = int.Parse(_item.piggybanklimitcoins);
		int flowers = AppFacade.Instance.GetDataManager().PiggyBankData.FlowerScore;
		string skeletonAnimation = string.Empty;
		// With a limit of 1000: 900 + 60 fits and adds 60 (column 1). 980 + 60 overflows and adds
		// 20 (column 2). A bank already at 1000 adds 0 (column 3).
		if (_currentCoins + _planRewardCoins <= limitCoins)
		{
			_finallyRewardedCoins = _planRewardCoins;
			skeletonAnimation = _skeletonAnimationArray[level, 1];
		}
		else if (_currentCoins < limitCoins && _currentCoins + _planRewardCoins > limitCoins)
		{
			_finallyRewardedCoins = limitCoins - _currentCoins;
			skeletonAnimation = _skeletonAnimationArray[level, 2];
		}
		else if (_currentCoins >= limitCoins)
		{
			skeletonAnimation = _skeletonAnimationArray[level, 3];
		}
		// This check uses >=, so a reward that lands exactly on the limit also counts as the first
		// fill, while the branches above treat that case as a plain fit.
		if (_currentCoins < limitCoins && _currentCoins + _planRewardCoins >= limitCoins)
		{
			_bFirstCollectFull = true;
		}
		// The balance is committed before any animation plays, so skipping still keeps the reward.
		AppFacade.Instance.GetDataManager().PiggyBankData.CurrencyBalance += _finallyRewardedCoins;
		MaskButton.interactable = true;
		// The flowers count down to 0 while the add text counts up to the planned reward, not to
		// the amount that fit. Both tweens go into _listTweener so OnSkipAnimation can kill them.
		Tweener t1 = DOTween.To(() => flowers, (int x) => flowers = x, 0, 1f).SetDelay(0.5f).OnUpdate(delegate
		{
			TextFlowers.text = $"{flowers}";
		});
		_listTweener.Add(t1);
		AddCoinsTrans.DOScale(1.2f, 0.2f).SetDelay(0.3f);
		TextAddCoins.DOColor(new Color(0.61f, 0.992f, 0.027f, 1f), 0.2f).SetDelay(0.3f);
		Tweener t2 = DOTween.To(() => _rewardCoins, (int x) => _rewardCoins = x, _planRewardCoins, 1f).SetDelay(0.5f).OnStart(delegate
		{
			Sound.instance.Play(Sound.Others.GetCoin);
		})
			.OnUpdate(delegate
			{
				TextAddCoins.text = $"{_rewardCoins}";
			})
			.OnComplete(delegate
			{
				AddCoinsTrans.DOScale(1f, 0.3f);
				TextAddCoins.DOColor(new Color(1f, 1f, 1f, 1f), 0.2f);
				// The ruby coroutine starts only when the count-up completes, so killing this
				// tween on skip also keeps it from starting.
				StartCoroutine(RubyFlyCoroutine());
			});
		_listTweener.Add(t2);
		yield return new WaitForSeconds(0.33f);
		anim.SetTrigger("showArrow");
		yield return new WaitForSeconds(1.2f);
		SkeletonGraphic.AnimationState.SetAnimation(0, skeletonAnimation, loop: false);
		Sound.instance.Play(Sound.Others.WinAddScore);
	}

	private void RefreshUi()
	{
		// Turning off the mask button ends skipping once the result is being handled.
		MaskButton.interactable = false;
		if (_bFirstRefreshUi)
		{
			return;
		}
		_bFirstRefreshUi = true;
		int value = int.Parse(_item.piggybankadjustcoins);
		int value2 = int.Parse(_item.piggybanklimitcoins);
		int value3 = int.Parse(_item.piggybankinterval);
		int currentAbsLevel = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel;
		int accountLevel = AppFacade.Instance.GetDataManager().PiggyBankData.AccountLevel;
		switch (AppFacade.Instance.GetDataManager().PiggyBankData.GetCurrentState(value, value2))
		{
		case PiggyBankData.State.Empty:
		case PiggyBankData.State.Little:
			EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.PiggyBankFinish);
			Close();
			break;
		case PiggyBankData.State.AboveLimit:
		case PiggyBankData.State.Full:
			// The purchase dialog opens when the bank first reaches its limit, or once at least
			// piggybankinterval levels have passed since AccountLevel was stored. For example, an
			// interval of 5 with AccountLevel 20 opens at level 25.
			if (_bFirstCollectFull || currentAbsLevel - accountLevel >= value3)
			{
				DialogController.instance.ShowDialog(DialogType.ShopPiggyBankDialog, DialogShow.REPLACE_CURRENT);
				// Recording the current level restarts the interval count.
				AppFacade.Instance.GetDataManager().PiggyBankData.AccountLevel = currentAbsLevel;
			}
			else
			{
				EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.PiggyBankFinish);
				Close();
			}
			break;
		}
	}

	public void OnSkipAnimation()
	{
		// Killing the tweens before StopAllCoroutines stops the count-up's OnComplete from
		// starting the ruby coroutine again.
		for (int i = 0; i < _listTweener.Count; i++)
		{
			if (_listTweener[i] != null)
			{
				_listTweener[i].Kill();
			}
		}
		_listTweener.Clear();
		StopAllCoroutines();
		for (int j = 0; j < ListRuby.Count; j++)
		{
			UnityEngine.Object.Destroy(ListRuby[j]);
		}
		RefreshUi();
	}

	public override void StartLoading()
	{
		if (loadingObj != null)
		{
			loadingObj.SetActive(value: true);
		}
	}

	public override void StopLoading()
	{
		if (loadingObj != null)
		{
			loadingObj.SetActive(value: false);
		}
	}

	/// <summary>
	/// Overridden as empty, so base.Update is not called for this dialog.
	/// </summary>
	protected override void Update()
	{
	}
}
