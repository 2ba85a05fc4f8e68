/*
 * Button for the single-letter hint. A click spends a free charge or coins, reveals the first
 * hidden cell of the first unfound word, and reports that cell to the game as found. It also
 * answers a global event that reveals a cell without any charge or coins. Between clicks the
 * button shows a charge count, or the coin price with a sale timer when a sale runs and no charges
 * are left.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NormalHint : HintBase {

    public LevelMaster _levelMaster;
    List<Word> wordList;
    int _hintCount;
    BaseGame _baseGame;

    private void Awake()
    {
        SetScriptReference(HintClick);
    }

    /// <summary>
    /// Subscribes in Start and removes the listener in OnDestroy, so a destroyed button stops
    /// receiving the auto-use event.
    /// </summary>
    void Start()
    {
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.AutoUseRewardNormalHint , onAutoUseHint);
    }
    void OnDestroy()
    {
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.AutoUseRewardNormalHint , onAutoUseHint);
    }

    /// <summary>
    /// Reward path: reveals one cell as a click would, but takes no charge or coins and skips
    /// OnUseHint. The analytics call runs only when a cell was found, while the sound always plays.
    /// </summary>
    void onAutoUseHint()
    {
        wordList = _levelMaster.gamePtr.GetWordList();
			_hintCount++;
			Cell _cell = null;
			for (int i = 0; i < wordList.Count; i++)
			{
				if (!wordList[i].hasFind)
				{
					foreach (Cell item in wordList[i].cellList)
					{
						if (!item.isShown)
						{
							_cell = item;
							break;
						}
					}
				}
				// A word whose cells are all shown leaves _cell null and the loop moves on. The
				// first hit ends the search.
				if (_cell != null)
				{
					_cell.ShowHint(_hintTrans, HintType.NormalHint);
					_cell.SetHintShown();
					_levelMaster.gamePtr.NewFindCellOperation(_cell);
                        BQAnalyReport.HintConsumeNew(_baseGame.GetCheckoutSchedule(), AppFacade.Instance.GetDataManager().SkillData.NormalHintUseCountCostValue, "hint11", _baseGame.GetButterflySchedule(), 100);
                    break;
				}
			}

			 Sound.instance.Play(Sound.Others.Usehint,1);
    }

    /// <summary>
    /// Needs referenceObj from the skin callback, whose transform goes to _baseGame._userguid
    /// before item_price for HintId is read and shown.
    /// </summary>
    public override void InitStatus(BaseGame _baseGame)
    {
        base.InitStatus(_baseGame);
        _baseGame._userguid.normalHintTransform = referenceObj.transform;
        HintId = 30201;
        int itemPrice = GD.ItemConfig(HintId).item_price;
        _hint_Cost.text = itemPrice.ToString();
        _hintHalfComp.hintCost = itemPrice;
        RemainCountFunc();
        this._baseGame = _baseGame;
    }

    private void InitRemainCount()
    {
        _remainCount.text = AppFacade.Instance.GetDataManager().SkillData.NormalHintRemainCount.ToString();
        _coinsObject.SetActive(false);
    }
    /// <summary>
    /// A locked button is left as it is. Zero charges selects coin mode; otherwise the count is
    /// shown.
    /// </summary>
    public void RemainCountFunc()
    {
        if (isLock)
            return;
        int count = AppFacade.Instance.GetDataManager().SkillData.NormalHintRemainCount;
        if (count < 1)
        {
            WithoutRemainCountStatus();
        }
        else
        {
            CheckRemainCount();
        }
    }

    /// <summary>
    /// CheckHintHalf runs first; it shows the sale panel, or hides it and disables HintHalfComp.
    /// CheckHintHalfStatus then re-enables the component only while a sale runs with no charges, so
    /// the timer ends up polling only during a sale.
    /// </summary>
    void WithoutRemainCountStatus()
    {
        _coinsObject.SetActive(true);
        _skillCountObject.SetActive(false);
        CheckHintHalf();
        CheckHintHalfStatus();
    }

    public void CheckRemainCount()
    {
        int count = AppFacade.Instance.GetDataManager().SkillData.NormalHintRemainCount;
        if (count > 0)
        {
            _remainCount.text = count.ToString();
            _skillCountObject.SetActive(true);
            _coinsObject.SetActive(false);
        }
        int itemPrice = GD.ItemConfig(HintId).item_price;
        _hintHalfComp.hintCost = itemPrice;
        _hint_Cost.text = itemPrice.ToString();
    }

    /// <summary>
    /// Enables the sale widget only during a sale with no charges. Disabling is left to
    /// HideHintHalf.
    /// </summary>
    public void CheckHintHalfStatus()
    {
        int count = AppFacade.Instance.GetDataManager().SkillData.NormalHintRemainCount;
        if (AppFacade.Instance.GetDataManager().SkillData.IsHintHalfTime() && count < 1)
        {
            _hintHalfComp.enabled = true;
        }
        int itemPrice = GD.ItemConfig(HintId).item_price;
        _hint_Cost.text = itemPrice.ToString();
        _hintHalfComp.hintCost = itemPrice;
    }

    /// <summary>
    /// payType is COSTCOINS by default, SALE during a sale, and FREE when a charge is taken.
    /// Charges are used before coins.
    /// </summary>
    public void HintClick()
    {
        HintPayType payType = HintPayType.COSTCOINS;

        int currCoins = AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance;
        int costCoins = GD.ItemConfig(HintId).item_price;

        if (AppFacade.Instance.GetDataManager().SkillData.IsHintHalfTime())
        {
            payType = HintPayType.SALE;
        }

        if (currCoins >= costCoins || AppFacade.Instance.GetDataManager().SkillData.NormalHintRemainCount > 0)
        {
            // In butterfly mode the candidate words come from GetWordsWithItem, so gamePtr must be
            // a ButterFlyGame there.
            if (AppFacade.Instance.GetDataManager().LevelData.gameMode == LevelData.GameMode.ButterFly)
            {
                wordList = (_levelMaster.gamePtr as ButterFlyGame).GetWordsWithItem();
            }
            else
            {
                wordList = _levelMaster.gamePtr.GetWordList();
 
            }
            _hintCount++;
            Cell _cell = null;
            if (AppFacade.Instance.GetDataManager().SkillData.NormalHintRemainCount > 0)
            {
                payType = HintPayType.FREE;
                // Decrements the charge through the property directly, then rereads it for the
                // display and the switch to coin mode.
                AppFacade.Instance.GetDataManager().SkillData.NormalHintRemainCount -= 1;
                int remain = AppFacade.Instance.GetDataManager().SkillData.NormalHintRemainCount;

                AppFacade.Instance.GetDataManager().PropStatisticsData.AddConsume(PropStatisticsData.ConsumeLocation.hint1, 1, 0, 0, 0, true, AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel);

                if (remain < 1)
                {
                    WithoutRemainCountStatus();
                }
                _remainCount.text = remain.ToString();

                BQAnalyReport.HintConsumeNew(_baseGame.GetCheckoutSchedule(), AppFacade.Instance.GetDataManager().SkillData.NormalHintUseCountCostValue, "hint11", _baseGame.GetButterflySchedule(), 100);
            }
            else
            {
                AppFacade.Instance.GetDataManager().CurrencyData.DebitBalance(costCoins);

                AppFacade.Instance.GetDataManager().PropStatisticsData.AddConsume(PropStatisticsData.ConsumeLocation.hint1, 1, 0, 0, costCoins, true, AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel);

                if (CUtils.IsHalloweenGame())
                {
                    AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.spengCoin += costCoins;
                }
                // Reports the paid price as an integer percentage of the original price, as in the
                // multi-letter hint. Free uses report 100.
                BQAnalyReport.HintConsumeNew(_baseGame.GetCheckoutSchedule(), AppFacade.Instance.GetDataManager().SkillData.NormalHintCost, "hint1", _baseGame.GetButterflySchedule(), 100 * costCoins / AppFacade.Instance.GetDataManager().SkillData.NormalHintOriginalCost);
            }

            _baseGame.OnUseHint(HintId, payType);

            // Reveals only one cell: the first hidden cell of the first unfound word that has one,
            // then tells the game it is found. The charge or coins were taken before this search
            // runs, so when every cell is shown nothing is revealed.
            for (int i = 0; i < wordList.Count; i++)
            {
                if (!wordList[i].hasFind)
                {
                    foreach (Cell item in wordList[i].cellList)
                    {
                        if (!item.isShown)
                        {
                            _cell = item;
                            break;
                        }
                    }
                }
                if (_cell != null)
                {
                    _cell.ShowHint(_hintTrans,  HintType.NormalHint);
                    _cell.SetHintShown();
                    _levelMaster.gamePtr.NewFindCellOperation(_cell);
                    break;
                }
            }
        

            // currCoins was read before the debit, so this logs the balance before paying, along
            // with the price, even when a free charge paid.
            AuditAnalys.PlayerConsume(currCoins.ToString(), costCoins.ToString());
            int level = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel;
			BQAnalyse.PostUseHint_new(level.ToString(), "hint1");

            Sound.instance.Play(Sound.Others.Usehint);
            PlayerInfoUtils.usehint_All++;

            AppFacade.Instance.GetDataManager().PlayerData.WordWrongTimes = 0;
        }
        else
        {
            // Not affordable: sets the shop_open_hint flag and gives free-tag players a promotion
            // first. If none was shown, the shop opens tagged NormalHint, and only the button
            // sound plays.
            CPlayerPrefs.SetBool("shop_open_hint", true);
            bool resultStatus = false;

            bool freePlayer = AppFacade.Instance.GetDataManager().BusinessData.PlayerTag.Equals(PlayerTagEnum.user_free.ToString());
            if (freePlayer)
            {
                resultStatus = PromoteController.Instance.ShowPromoteDialog();
            }
            if (!resultStatus)
            {
                StoreDialog.Source = StoreDialog.OpenSource.NormalHint;
                DialogController.instance.ShowDialog(DialogType.Shop, null);
            }

            Sound.instance.PlayButton();
        }
    }

    /// <summary>
    /// Polled by HintHalfComp and also called from WithoutRemainCountStatus. Returns the time left
    /// until the sale end, measured from DateTime.Now, and refreshes the price. Shows the sale
    /// panel while time remains; otherwise it hides the panel and disables HintHalfComp.
    /// </summary>
    public override System.TimeSpan CheckHintHalf()
    {
        System.DateTime timeStamp = System.DateTime.Now;

        System.DateTime endTime = AppFacade.Instance.GetDataManager().SkillData.GetNormalHintSaleEndTime();
        System.TimeSpan span = endTime.Subtract(timeStamp);
        int itemPrice = GD.ItemConfig(HintId).item_price;
        _hintHalfComp.hintCost = itemPrice;
        _hint_Cost.text = itemPrice.ToString();
        if (span.TotalSeconds > 0)
        {
            _hintHalfComp.ShowHintHalf();
        }
        else
        {
            _hintHalfComp.HideHintHalf();
        }
        return span;
    }
}
