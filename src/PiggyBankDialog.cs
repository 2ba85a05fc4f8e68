/*
 * Piggy bank shop dialog that shows the current balance against the adjust and limit thresholds.
 * It binds the cached IAP items to the promotion entries and the claim entry, and turns on the
 * object group for the bank's current state. OnClaim handles the PiggyBankClaim event, which is
 * added in Start and removed in OnDestroy. It zeroes the shown balance, disables the entry buttons
 * and runs Init again a second later.
 */
using System;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class PiggyBankDialog : ShopBaseDialog
{
	public IapType iapType;

	public List<ShopBaseItem> promotionItemList;

	public ShopBaseItem claimItem;

	public GameObject loadingObj;

	public Text TextCurrency;

	public Text TextAdjustcoins;

	public Text TextLimitcoins;

	public GameObject[] EmptyObjects;

	public GameObject[] LittleObjects;

	public GameObject[] AboveLimitObjects;

	public GameObject[] FullObjects;

	public Image ImageSlider;

	public Image ImageLine;

	public SkeletonGraphic SkeletonGraphic;

	private IapItem _item;

	private List<IapItem> _listItem = new List<IapItem>();

	/// <summary>
	/// Pig idle animation for each PiggyBankData.Level; levels 2 to 4 share the third pig.
	/// </summary>
	private readonly string[] _skeletonAnimationArray = new string[5] { "piggerpank1_idle", "piggerpank2_idle", "piggerpank3_idle", "piggerpank3_idle", "piggerpank3_idle" };

	protected override void Start()
	{
		EventUtil.EventDispatcher.AddEventListener(GlobalEvents.PiggyBankClaim, OnClaim);
		base.Start();
	}

	protected override void OnDestroy()
	{
		EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.PiggyBankClaim, OnClaim);
		base.OnDestroy();
	}

	protected override void Init()
	{
		bool isRemoveAd = AppFacade.Instance.GetDataManager().PlayerData.IsRemoveAd;
		IapStore iapStore = AppFacade.Instance.GetDataManager().BusinessData.ConfigData.IapStore;
		int level = AppFacade.Instance.GetDataManager().PiggyBankData.Level;
		_listItem = AppFacade.Instance.GetDataManager().PiggyBankData.ShowingIapList;
		if (_listItem == null || _listItem.Count == 0)
		{
			_listItem = iapStore.GetPiggyBankIapItem(level);
			AppFacade.Instance.GetDataManager().PiggyBankData.ShowingIapList = _listItem;
		}
		// With no items, the method returns before binding anything, so the UI is left as it was.
		if (_listItem.Count == 0)
		{
			return;
		}
		_item = _listItem[0];
		claimItem.iapItem = _item;
		// promotionItemList needs at least as many entries as the item list.
		for (int i = 0; i < _listItem.Count; i++)
		{
			promotionItemList[i].iapItem = _listItem[i];
			// isNoAds is converted to an int and then to a bool, so any non-zero value marks a
			// no-ads item. An entry gets isRemoveAds when the player has already removed ads or
			// when the item is not a no-ads item.
			int num = Convert.ToInt32(_listItem[i].isNoAds);
			promotionItemList[i].isRemoveAds = (isRemoveAd || !Convert.ToBoolean(num));
			promotionItemList[i].dialog = this;
		}
		SetUi();
		if ((bool)SkeletonGraphic)
		{
			SkeletonGraphic.AnimationState.SetAnimation(0, _skeletonAnimationArray[level], loop: false);
		}
	}

	private void SetUi()
	{
		int currencyBalance = AppFacade.Instance.GetDataManager().PiggyBankData.CurrencyBalance;
		int num = int.Parse(_item.piggybankadjustcoins);
		int num2 = int.Parse(_item.piggybanklimitcoins);
		// num3 is the adjust threshold as a fraction of the limit, and it places the marker line.
		// For example, adjust 300, limit 1000 and a slider width of 500 put the line at x 150.
		float num3 = (float)num / (float)num2;
		float width = ImageSlider.GetComponent<RectTransform>().rect.width;
		TextCurrency.text = currencyBalance.ToString();
		TextAdjustcoins.text = _item.piggybankadjustcoins;
		TextLimitcoins.text = _item.piggybanklimitcoins;
		// This fill has no 0.1 minimum, unlike the tally dialog's.
		ImageSlider.fillAmount = (float)currencyBalance / (float)num2;
		ImageLine.rectTransform.SetRectTransformLocalX(num3 * width);
		// Only the group for the current state is turned on; none are turned off here, which is
		// why OnClaim hides the groups before running Init again.
		switch (AppFacade.Instance.GetDataManager().PiggyBankData.GetCurrentState(num, num2))
		{
		case PiggyBankData.State.Empty:
			SetGameObjectsActive(EmptyObjects, active: true);
			break;
		case PiggyBankData.State.Little:
			SetGameObjectsActive(LittleObjects, active: true);
			break;
		case PiggyBankData.State.AboveLimit:
			SetGameObjectsActive(AboveLimitObjects, active: true);
			AppFacade.Instance.GetDataManager().PiggyBankData.Popuptimes++;
			break;
		case PiggyBankData.State.Full:
			SetGameObjectsActive(FullObjects, active: true);
			AppFacade.Instance.GetDataManager().PiggyBankData.Popuptimes++;
			AppFacade.Instance.GetDataManager().PiggyBankData.FullPopuptimes++;
			break;
		}
	}

	private void SetGameObjectsActive(GameObject[] objects, bool active)
	{
		for (int i = 0; i < objects.Length; i++)
		{
			objects[i].SetActive(active);
		}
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

	public void OnPiggyBankFinish()
	{
		EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.PiggyBankFinish);
	}

	private void OnClaim()
	{
		TextCurrency.text = "0";
		for (int i = 0; i < promotionItemList.Count; i++)
		{
			// Each entry's first Button found among its children is disabled.
			promotionItemList[i].GetComponentInChildren<Button>().interactable = false;
			// Only entries that are ShopPiggyBankItem instances are reset.
			if ((bool)(promotionItemList[i] as ShopPiggyBankItem))
			{
				(promotionItemList[i] as ShopPiggyBankItem).Reset();
			}
		}
		// The one-second delay lets the claim visuals play before the previous state objects are
		// hidden and the dialog rebuilds.
		Timer.Schedule(this, 1f, delegate
		{
			// The Empty group is not hidden here, and Init then turns on the group for the new
			// state.
			SetGameObjectsActive(FullObjects, active: false);
			SetGameObjectsActive(AboveLimitObjects, active: false);
			SetGameObjectsActive(LittleObjects, active: false);
			Init();
		});
	}
}
