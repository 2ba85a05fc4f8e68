/*
 * Button for the hint that reveals letters across many words. A click spends a free charge if any
 * remain, otherwise coins; it reveals one hidden cell in each unfound word, tops up to six, and
 * hands all revealed cells to the game at once. Between clicks the button shows either the charge
 * count or the coin price, and the sale timer runs only when no charges are left and a sale is on.
 * When there are neither charges nor enough coins, a click opens a promotion or the shop instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MultiHint : HintBase
{
    public LevelMaster _levelMaster;
    public GameObject _hintClickEffect;

    List<Word> wordList;
    int _hintCount;

    public Color unlockColor;
    public Image unlockImage;
    public Image hintImage;
    BaseGame _baseGame;

    private List<Cell> tempCellList = new List<Cell>();
    /// <summary>
    /// Registers the click handler with the skin loader. referenceObj and the UI fields are filled
    /// only after skins have loaded.
    /// </summary>
    private void Awake()
    {
        SetScriptReference(MultiHintClick);
    }

    /// <summary>
    /// Needs referenceObj already set by the skin callback, since _baseGame._userguid gets its
    /// transform. Reads item_price for HintId, stores it for the label and the sale widget, then
    /// picks count or coin mode.
    /// </summary>
    public override void InitStatus(BaseGame _baseGame)
    {
        base.InitStatus(_baseGame);
        _baseGame._userguid.MultiHinTransform = referenceObj.transform;
        HintId = 30401;
        int itemPrice = GD.ItemConfig(HintId).item_price;
        _hint_Cost.text = itemPrice.ToString();
        _hintHalfComp.hintCost = itemPrice;
        RemainCountFunc();
        this._baseGame = _baseGame;
    }

    /// <summary>
    /// A locked button keeps its lock look. Otherwise zero charges selects coin mode with a
    /// possible sale, and one or more selects count mode.
    /// </summary>
    public void RemainCountFunc()
    {
        if (isLock)
            return;
        int count = AppFacade.Instance.GetDataManager().SkillData.MultiHintRemainCount;
        if (count < 1)
        {
            WithoutRemainCountStatus();
        }
        else
        {
            CheckRemainCount();
        }
    }

    public void ResetState()
    {
       if(AppFacade.Instance.GetDataManager().SkillData.MultiHintUnlock)
       {
         
       }
        RemainCountFunc();
    }
    private void InitRemainCount()
    {
        _coinsObject.SetActive(false);
        if (AppFacade.Instance.GetDataManager().SkillData.MultiHintUnlock)
        {
            _remainCount.text = AppFacade.Instance.GetDataManager().SkillData.MultiHintRemainCount.ToString();
        }
        else
        {
            _skillCountObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the coin price instead of the count, then lets the sale timer run if a sale is on.
    /// </summary>
    void WithoutRemainCountStatus()
    {
        _coinsObject.SetActive(true);
        _skillCountObject.SetActive(false);
        CheckHintHalfStatus();
    }

    /// <summary>
    /// Changes visibility only when charges remain. The price text and sale cost are refreshed
    /// either way.
    /// </summary>
    public void CheckRemainCount()
    {
        int count = AppFacade.Instance.GetDataManager().SkillData.MultiHintRemainCount;
        if (count > 0)
        {
            _skillCountObject.SetActive(true);
            _remainCount.text = count.ToString();
            _coinsObject.SetActive(false);
        }
        int itemPrice = GD.ItemConfig(HintId).item_price;
        _hintHalfComp.hintCost = itemPrice;
        _hint_Cost.text = itemPrice.ToString();
    }

    /// <summary>
    /// Enables HintHalfComp only during a sale with no charges left. It is never disabled here;
    /// that happens in HideHintHalf once the sale has ended.
    /// </summary>
    public void CheckHintHalfStatus()
    {
        int count = AppFacade.Instance.GetDataManager().SkillData.MultiHintRemainCount;
        if (AppFacade.Instance.GetDataManager().SkillData.IsMultiHintHalfTime() && count < 1)
        {
            _hintHalfComp.enabled = true;
        }
        int itemPrice = GD.ItemConfig(HintId).item_price;
        _hint_Cost.text = itemPrice.ToString();
        _hintHalfComp.hintCost = itemPrice;
    }

    /// <summary>
    /// payType starts as COSTCOINS, becomes SALE while a sale runs, and is overridden to FREE when
    /// a charge is used. A free use during a sale therefore reports FREE.
    /// </summary>
    public void MultiHintClick()
    {
      HintPayType payType = HintPayType.COSTCOINS;

      int currCoins = AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance;
      int costCoins = GD.ItemConfig(HintId).item_price;
        
        if (AppFacade.Instance.GetDataManager().SkillData.IsMultiHintHalfTime())
        {
            payType = HintPayType.SALE;
        }
        _hint_Cost.text = costCoins.ToString();
        tempCellList.Clear();
        // A click proceeds when the balance covers the price or a charge remains. A charge is
        // always used first, even when there are enough coins.
        if (currCoins >= costCoins || AppFacade.Instance.GetDataManager().SkillData.MultiHintRemainCount > 0)
        {
            if (AppFacade.Instance.GetDataManager().SkillData.MultiHintRemainCount > 0)
            {
                payType = HintPayType.FREE;
                AppFacade.Instance.GetDataManager().SkillData.RemoveMultiHintCount(1);
                int remain = AppFacade.Instance.GetDataManager().SkillData.MultiHintRemainCount;

                AppFacade.Instance.GetDataManager().PropStatisticsData.AddConsume(PropStatisticsData.ConsumeLocation.hint3, 0, 0, 1, 0, true,AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel);

                // After the last charge the button switches to coin mode. The count text is still
                // set to the new remaining value.
                if (remain < 1)
                {
                    WithoutRemainCountStatus();
                }
                _remainCount.text = remain.ToString();

                BQAnalyReport.HintConsumeNew(_baseGame.GetCheckoutSchedule(),AppFacade.Instance.GetDataManager().SkillData.MultiHintUseCountCostValue, "hint13", _baseGame.GetButterflySchedule(), 100);
            }
            else
            {
                AppFacade.Instance.GetDataManager().CurrencyData.DebitBalance(costCoins);

                AppFacade.Instance.GetDataManager().PropStatisticsData.AddConsume(PropStatisticsData.ConsumeLocation.hint3, 0, 0, 1, costCoins, true, AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel);

                if (CUtils.IsHalloweenGame())
                {
                    AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.spengCoin += costCoins;
                }

                // The last argument is the paid price as a percentage of the original price, in
                // integer math: 25 coins against an original 50 gives 50. Free uses report 100.
                BQAnalyReport.HintConsumeNew(_baseGame.GetCheckoutSchedule(), AppFacade.Instance.GetDataManager().SkillData.MultiHintCost, "hint3", _baseGame.GetButterflySchedule(), 100 * costCoins / AppFacade.Instance.GetDataManager().SkillData.MultiHintOriginalCost);
            }

            _baseGame.OnUseHint(HintId, payType);
            NormalHintOperation();
            // tempCellList was cleared before the branch and filled by NormalHintOperation, so the
            // game gets only this click's cells. Nothing is passed when no hidden cells were left.
            if (tempCellList.Count > 0)
            {
                _levelMaster.gamePtr.NewFindCellOperation(tempCellList);
            }
            BQAnalyse.PostUseHint_new(AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel.ToString(), "hint3");
            AppFacade.Instance.GetDataManager().PlayerData.WordWrongTimes = 0;
        } else
        {
            // Not affordable: records the shop_open_hint flag and lets free-tag players see a
            // promotion first. If no promotion was shown, the shop opens tagged MultiHint.
            CPlayerPrefs.SetBool("shop_open_hint", true);
            bool resultStatus = false;

            bool freePlayer = AppFacade.Instance.GetDataManager().BusinessData.PlayerTag.Equals(PlayerTagEnum.user_free.ToString());
            if (freePlayer)
            {
                resultStatus = PromoteController.Instance.ShowPromoteDialog();
            }
            if (!resultStatus)
            {
                StoreDialog.Source = StoreDialog.OpenSource.MultiHint;
                DialogController.instance.ShowDialog(DialogType.Shop, null);
            }
        }

        // Plays in both branches, including when the shop opens.
        Sound.instance.Play(Sound.Others.MultiHint);

    }

    /// <summary>
    /// The first pass reveals the first hidden cell of each unfound word, one per word; a word
    /// whose cells are all shown adds nothing. If fewer than six were revealed, CompensatMHint
    /// takes the shortfall from the remaining hidden cells. Example: three unfound words give three
    /// cells, and the next three come from the earliest words that still have hidden cells.
    /// </summary>
    void NormalHintOperation()
    {
      
        wordList = _levelMaster.gamePtr.GetWordList();
        _hintCount++;
        int showCount = 0;
        for (int i = 0; i < wordList.Count; i++)
        {
            if (!wordList[i].hasFind)
            {
                foreach (Cell item in wordList[i].cellList)
                {
                    if (!item.isShown)
                    {
                        item.ShowHint(_hintTrans, HintType.MultiHint);
                        item.SetHintShown();
                        tempCellList.Add(item);
                        showCount++;
                        break;
                    }
                }
            }
        }
            if(showCount < 6)
            {
            int tiplCount = 6 - showCount;
            CompensatMHint(tiplCount);
            }
        
  
    }

    /// <summary>
    /// Unlike the first pass, this walks every hidden cell of each unfound word in order and can
    /// take several from one word. It stops revealing once tipCount cells are shown or none remain;
    /// the loops keep running after the limit but change nothing.
    /// </summary>
    void CompensatMHint(int tipCount)
    {
        int compensatCount = 0;
        for (int i = 0; i < wordList.Count; i++)
        {
            if (!wordList[i].hasFind)
            {
                foreach (Cell item in wordList[i].cellList)
                {
                    if (!item.isShown && compensatCount < tipCount)
                    {
                        item.ShowHint(_hintTrans, HintType.MultiHint);
                        item.SetHintShown();
                        tempCellList.Add(item);
                        compensatCount++;
                    }
                }
            }
        }
    }
    IEnumerator ButterflyHintOperation()
    {

        AppFacade.Instance.GetDataManager().LevelData.gameLevelData.ButterflyRate = int.MaxValue;
        wordList = _levelMaster.gamePtr.GetWordList();
        _hintCount++;
        _hintClickEffect.SetActive(true);
        Timer.Schedule(this, 2f, () =>
        {
            _hintClickEffect.SetActive(false);
        });
        Cell findCell = null;
        for (int i = 0; i < wordList.Count; i++)
        {
            if (!wordList[i].hasFind)
            {
                foreach (Cell item in wordList[i].cellList)
                {
                    if (!item.isShown && item.butterFly != null)
                    {
                        findCell = item;
                        break;
                    }
                }
            }
            if (findCell != null)
            {
                findCell.ShowHint(_hintTrans, HintType.MultiHint);
                findCell.SetHintShown();
                yield return new WaitForSeconds(0.5F);

                _levelMaster.gamePtr.NewFindCellOperation(findCell);
                break;
            }
        }
    }

    /// <summary>
    /// Polled by HintHalfComp. Returns the time left until the sale end, measured from
    /// DateTime.Now, and refreshes the price. Shows the sale panel while time remains; once the end
    /// has passed it hides the panel, which also disables HintHalfComp.
    /// </summary>
    public override System.TimeSpan CheckHintHalf()
    {
        System.DateTime timeStamp = System.DateTime.Now;

        System.DateTime endTime = AppFacade.Instance.GetDataManager().SkillData.GetMultiHintSaleEndTime();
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
