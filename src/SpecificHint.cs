/*
 * Implements the specific hint, which lets the player pick one cell and reveal it. A click on the
 * hint button opens selection mode when the player has enough coins, a free turn or a stored
 * count. Selection mode dims the board with a fading overlay, blocks line drawing and marks every
 * unshown cell as selectable. Without coins, a free turn or a count, the click opens a promote or
 * shop dialog instead. Picking a cell through SpecificHintSelect marks it with a pooled effect and
 * at once pays through YesButtonClick, which reveals the cell and leaves the mode. A second click,
 * an overlay click, the back key, and No outside free time all leave through CancelSpecificStatus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class SpecificHint : HintBase
{

    /// <summary>
    /// Cell picked in selection mode; either cancel path clears it to null after recycling its
    /// effect.
    /// </summary>
    private Cell selectedCell;

    private List<Cell> cellsHad = new List<Cell>();

    public LevelMaster _levelMaster;

    public Transform specificHintPack;

    public Transform wordRegion;

    public GameObject _confirmBox;

    public Image HintImage;

    public Sprite NormalStatus;

    public Sprite CloseStatus;

    public RawImage _rawImage;

    public RawImage _rawImageslice;

    public Text _chooseALetter;

    public Material HighLightMaterial;

    public GameObject SpecificHintEffect;

    /// <summary>
    /// When set, a click opens selection without coins or a count, nothing is charged, and No does
    /// not cancel; both cancel paths clear it, but only on absolute level 4.
    /// </summary>
    public bool freeTime;

    /// <summary>
    /// Current fade of the slice overlay. Each new fade kills this one first, so two fades never
    /// run on the image at once.
    /// </summary>
    private Tweener rawImageFadeTween;

    /// <summary>
    /// True while selection mode is open; a further click on the hint button then cancels instead
    /// of opening.
    /// </summary>
    public bool isActive;

    private GameObject specificSelectEffect;

    private int _hintCount;

    private BaseGame _baseGame;

    private void Awake()
    {
        SetScriptReference(SpecificHintClick);
    }

    public override void InitStatus(BaseGame _baseGame)
    {
        base.InitStatus(_baseGame);
        _baseGame._userguid.specificHintTrans = referenceObj.transform;
        // HintId must be set before the price lookup below, since every price in this class comes
        // from the item config for this id.
        HintId = 30301;
        int _hintCost = GD.ItemConfig(HintId).item_price;
        _hintHalfComp.coinCost.text = _hintCost.ToString();
        _hintHalfComp.hintCost = _hintCost;
        RemainCountFunc();
        this._baseGame = _baseGame;
    }

    public void RemainCountFunc()
    {
        // While locked, the count badge and price are left untouched.
        if (isLock)
        {
            return;
        }
        int remainCount = AppFacade.Instance.GetDataManager().SkillData.SpecificHintRemainCount;
        // With no stored hints, the coin price shows and the half-price state is checked; with
        // any, the count badge is shown.
        if (remainCount < 1)
        {
            WithoutRemainCountStatus();
        }
        else
        {
            CheckRemainCount();
        }
    }


    private void WithoutRemainCountStatus()
    {
        _coinsObject.SetActive(true);
        _skillCountObject.SetActive(false);
        CheckHintHalfStatus();
    }

    /// <summary>
    /// Shows either the count badge or the coin price, then copies the config price into the label
    /// and into the half-price component.
    /// </summary>
    public void CheckRemainCount()
    {
        int remainCount = AppFacade.Instance.GetDataManager().SkillData.SpecificHintRemainCount;
        if (remainCount > 0)
        {
            _remainCount.text = remainCount.ToString();
            _skillCountObject.SetActive(true);
            _coinsObject.SetActive(false);
        }
        else
        {
            _skillCountObject.SetActive(false);
            _coinsObject.SetActive(true);
        }

        int _hintCost = GD.ItemConfig(HintId).item_price;
        _hintHalfComp.hintCost = _hintCost;
        _hint_Cost.text = _hintCost.ToString();
    }

    public void CheckHintHalfStatus()
    {
        int remainCount = AppFacade.Instance.GetDataManager().SkillData.SpecificHintRemainCount;
        // The half-price banner applies only to coin payment, so it stays off while any stored
        // hint remains, even during sale time.
        if (AppFacade.Instance.GetDataManager().SkillData.IsSpecificHintHalfTime() && remainCount < 1)
        {
            _hintHalfComp.enabled = true;
            _hintHalfComp.ShowHintHalf();
        }
        else
        {
            _hintHalfComp.enabled = false;
        }

        int _hintCost = GD.ItemConfig(HintId).item_price;
        _hint_Cost.text = _hintCost.ToString();
        _hintHalfComp.hintCost = _hintCost;
    }

    public void YesButtonClick()
    {
        // The button stays disabled until the reveal in NormalHintOperation re-enables it.
        hintButton.interactable = false;

        // Pay type starts as coins, becomes SALE during half-price time and FREE when a stored
        // hint is spent; in free time it stays COSTCOINS or SALE but nothing is charged.
        HintPayType payType = HintPayType.COSTCOINS;
        StatusHighLight(false);
        Sound.instance.PlayButton(Sound.Button.Default);

        int _hintCost = GD.ItemConfig(HintId).item_price;

        if (AppFacade.Instance.GetDataManager().SkillData.IsSpecificHintHalfTime())
        {
            payType = HintPayType.SALE;
        }
        if (!freeTime)
        {
            if (AppFacade.Instance.GetDataManager().SkillData.SpecificHintRemainCount > 0)
            {

                payType = HintPayType.FREE;
                // The pre-decrement writes the new count back to SkillData. Example: 1 stored hint
                // becomes 0, which switches the button to the coin display.
                int remainCount = --AppFacade.Instance.GetDataManager().SkillData.SpecificHintRemainCount;
                AppFacade.Instance.GetDataManager().PropStatisticsData.AddConsume(PropStatisticsData.ConsumeLocation.hint2, 0, 1, 0, 0, true, AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel);
                if (remainCount < 1)
                {
                    WithoutRemainCountStatus();
                }
                _remainCount.text = remainCount.ToString();
                BQAnalyReport.HintConsumeNew(_baseGame.GetCheckoutSchedule(), AppFacade.Instance.GetDataManager().SkillData.SpecificUseCountHintCostValue, "hint12", _baseGame.GetButterflySchedule(), 100);
            }
            else
            {
                AppFacade.Instance.GetDataManager().CurrencyData.DebitBalance(_hintCost);
                AppFacade.Instance.GetDataManager().PropStatisticsData.AddConsume(PropStatisticsData.ConsumeLocation.hint2, 0, 1, 0, _hintCost, true, AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel);
                if (CUtils.IsHalloweenGame())
                {
                    AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.spengCoin += _hintCost;
                }
                // The last argument is the paid price as a whole percentage of the original, with
                // integer division: a price of 45 against an original of 90 reports 50, while the
                // stored-hint branch reports a fixed 100.
                BQAnalyReport.HintConsumeNew(_baseGame.GetCheckoutSchedule(), AppFacade.Instance.GetDataManager().SkillData.SpecificHintCost, "hint2", _baseGame.GetButterflySchedule(), _hintCost * 100 / AppFacade.Instance.GetDataManager().SkillData.SpecificHintOriginalCost);
            }
        }
        _baseGame.OnUseHint(HintId, payType);
        // Using this hint resets the player's wrong-word counter.
        AppFacade.Instance.GetDataManager().PlayerData.WordWrongTimes = 0;
        Sound.instance.Play(Sound.Others.Usehint);
        // The reveal relies on selectedCell, which SpecificHintSelect sets just before calling
        // YesButtonClick.
        NormalHintOperation();
    }

    private void NormalHintOperation()
    {
        selectedCell.ShowHint(_hintTrans, HintType.SpecificHint);
        // The cell is revealed and marked shown before the game's find-cell step runs on it.
        selectedCell.SetHintShown();
        _levelMaster.gamePtr._pan.lineDrawer.canControl = true;
        LevelMaster.instance.gamePtr.NewFindCellOperation(selectedCell);
        hintButton.interactable = true;
        // Cancelling last clears selectedCell, recycles the select effect and restores the overlay
        // and displays.
        CancelSpecificStatus();
    }

    /// <summary>
    /// Coroutine variant of the reveal. It fades the overlay and releases the cells at once, waits
    /// 0.5 seconds before the find-cell step, then clears state through ButterflyCancel.
    /// </summary>
    private IEnumerator ButterflyHintOperation()
    {
        selectedCell.ShowHint(_hintTrans, HintType.SpecificHint);
        selectedCell.SetHintShown();
        _levelMaster.gamePtr._pan.lineDrawer.canControl = true;

        if (rawImageFadeTween != null)
        {
            // A running fade is killed and the overlay reset to 0.588 alpha, so the fade-out
            // always starts from the full dimmed level.
            rawImageFadeTween.Kill(false);
            _rawImageslice.SetColorAlpha(0.588f);
            _rawImageslice.enabled = true;
        }
        rawImageFadeTween = _rawImageslice.DOFade(0f, 0.8f).OnComplete(delegate
        {
            _rawImageslice.enabled = false;
        });
        _confirmBox.SetActive(false);
        foreach (Cell item in cellsHad)
        {
            item.ExitSpecificHintStatus();
        }
        yield return new WaitForSeconds(0.5f);
        LevelMaster.instance.gamePtr.NewFindCellOperation(selectedCell);
        ButterflyCancel();
        hintButton.interactable = true;
    }

    public void NoButtonClick()
    {
        StatusHighLight(false);
        Sound.instance.PlayButton(Sound.Button.Default);
        // In free time, No only drops the highlight and keeps selection mode open.
        if (freeTime)
        {
            return;
        }
        _levelMaster.gamePtr._pan.lineDrawer.canControl = true;
        CancelSpecificStatus();
    }

    public void OnSliceRawImageClick()
    {
        // Clicks on the overlay cancel only while selection mode is open.
        if (isActive)
        {
            CancelSpecificStatus();
        }
    }

    private void CancelSpecificStatus()
    {
        isActive = false;
        _levelMaster.gamePtr._pan.lineDrawer.canControl = true;
        StatusHighLight(false);
        _coinsObject.SetActive(true);
        // Both displays are turned on, and CheckRemainCount then hides the one that does not
        // apply.
        _skillCountObject.SetActive(true);
        CheckRemainCount();
        // Leaving the mode ends free time only on absolute level 4.
        if (AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel == 4)
        {
            freeTime = false;
        }
        if (selectedCell != null)
        {
            if (specificSelectEffect != null)
            {
                ObjectPool.instance.SpecificSelectEffectPool.Recycle(specificSelectEffect);
                specificSelectEffect = null;
            }
            selectedCell = null;
        }
        isActive = false;
        _chooseALetter.enabled = false;
        _rawImage.enabled = false;
        if (rawImageFadeTween != null)
        {
            rawImageFadeTween.Kill(false);
            _rawImageslice.SetColorAlpha(0.588f);
            _rawImageslice.enabled = true;
        }
        // The overlay ignores raycasts while it fades out and takes them again once the fade
        // completes or is killed, so clicks during the fade pass through it.
        _rawImageslice.raycastTarget = false;
        rawImageFadeTween = _rawImageslice.DOFade(0f, 0.8f).OnComplete(delegate
        {
            _rawImageslice.enabled = false;
            _rawImageslice.raycastTarget = true;
        }).OnKill(delegate ()
            {
                _rawImageslice.enabled = false;
                _rawImageslice.raycastTarget = true;
            });
        _confirmBox.SetActive(false);
        foreach (Cell item in cellsHad)
        {
            item.ExitSpecificHintStatus();
        }
        StaticUI.Instance.isSpecialHintShowing = false;
    }

    /// <summary>
    /// A lighter cancel used after the coroutine reveal. It skips the overlay fade, which
    /// ButterflyHintOperation already started, and it leaves the coin and count displays as they
    /// are.
    /// </summary>
    private void ButterflyCancel()
    {
        StatusHighLight(false);
        if (AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel == 4)
        {
            freeTime = false;
        }
        if (selectedCell != null)
        {
            if (specificSelectEffect != null)
            {
                ObjectPool.instance.SpecificSelectEffectPool.Recycle(specificSelectEffect);
                specificSelectEffect = null;
            }
            selectedCell = null;
        }
        isActive = false;
        _chooseALetter.enabled = false;
        _rawImage.enabled = false;

        foreach (Cell item in cellsHad)
        {
            item.ExitSpecificHintStatus();
        }
        StaticUI.Instance.isSpecialHintShowing = false;
    }

    public void SpecificHintClick()
    {
        Debug.LogError("hint2Click");
        // Every click highlights first; when the click cancels, CancelSpecificStatus drops the
        // highlight again.
        StatusHighLight(true);
        if (isActive)
        {
            CancelSpecificStatus();
        }
        else
        {
            Debug.LogError("hint2SuccessClick");
            int currentCoins = AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance;
            int _hintCost = GD.ItemConfig(HintId).item_price;
            // Example: with 40 coins, a price of 60, no stored hint and no free time, selection
            // stays closed and a dialog opens instead.
            if (currentCoins >= _hintCost || freeTime || AppFacade.Instance.GetDataManager().SkillData.SpecificHintRemainCount > 0)
            {
                isActive = true;
                _chooseALetter.enabled = true;
                _levelMaster.gamePtr._pan.lineDrawer.canControl = false;
                _rawImage.enabled = true;

                if (rawImageFadeTween != null)
                {
                    // Killing a fade-in midway clears the alpha to 0, so the new fade-in always
                    // rises from transparent to 0.588 over 0.3 seconds.
                    rawImageFadeTween.Kill(false);
                    _rawImageslice.SetColorAlpha(0f);
                    _rawImageslice.enabled = false;
                }
                _rawImageslice.enabled = true;
                rawImageFadeTween = _rawImageslice.DOFade(0.588f, 0.3f);
                // cellsHad is set here and later read by cancel and select. Before the first
                // selection it is an empty list.
                cellsHad = _levelMaster.gamePtr.GetAllCells();
                foreach (Cell item in cellsHad)
                {
                    // Only cells not yet shown become selectable.
                    if (!item.isShown)
                    {
                        item.EnterSpecificStatus();
                    }
                }
                _coinsObject.SetActive(false);
                _skillCountObject.SetActive(false);
                Sound.instance.Play(Sound.Others.SpecificHint);
                BQAnalyse.PostUseHint_new(AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel.ToString(), "hint2");
            }
            else
            {
                CPlayerPrefs.SetBool("shop_open_hint", true);
                var dialogShown = false;
                // Players tagged as free users first get a promote dialog; the shop opens only if
                // no promote dialog was shown.
                var userFree = AppFacade.Instance.GetDataManager().BusinessData.PlayerTag.Equals(PlayerTagEnum.user_free.ToString());
                if (userFree)
                {
                    dialogShown = PromoteController.Instance.ShowPromoteDialog();
                }
                if (!dialogShown)
                {
                    StoreDialog.Source = StoreDialog.OpenSource.SpecificHint;
                    DialogController.instance.ShowDialog(DialogType.Shop);
                }
                Sound.instance.PlayButton(Sound.Button.Default);
            }
            // The flag is set on both branches, including when a dialog opens, and the back-key
            // handler checks it.
            StaticUI.Instance.isSpecialHintShowing = true;
        }


    }

    private void StatusHighLight(bool isHighLight)
    {
        if (isHighLight)
        {
            // Highlighting moves the word region and the button into the level master's prior UI
            // group. Un-highlighting returns both to their parents and puts the word region first
            // among its siblings.
            _levelMaster.JoinPriorUIGroup(wordRegion);
            if (referenceObj != null)
            {
                _levelMaster.JoinPriorUIGroup(referenceObj.transform);
            }
        }
        else
        {
            _levelMaster.ResetToParentNode(wordRegion);
            wordRegion.SetAsFirstSibling();
            _levelMaster.ResetToParentNode(referenceObj.transform);
        }
    }
    public void SpecificHintSelect(Cell cell)
    {
        // Switching cells returns the previous cell to selectable status and recycles its effect.
        if (selectedCell != null)
        {
            selectedCell.EnterSpecificStatus();
            if (specificSelectEffect != null)
            {
                specificSelectEffect.SetActive(false);
                ObjectPool.instance.SpecificSelectEffectPool.Recycle(specificSelectEffect);
                specificSelectEffect = null;
            }
        }
        // All cells' specific effects are turned off before the new cell is marked.
        foreach (Cell item in cellsHad)
        {
            item.ActiveSpecificEffect(false);
        }
        _chooseALetter.enabled = false;
        selectedCell = cell;
        cell.ExitSpecificHintStatus();
        specificSelectEffect = ObjectPool.instance.SpecificSelectEffectPool.Allocate();
        specificSelectEffect.transform.SetParent(cell.transform);
        specificSelectEffect.transform.localPosition = Vector3.zero;
        // The effect is scaled relative to an 80-unit cell: a cell size of 40 gives a scale of
        // 0.5.
        specificSelectEffect.transform.localScale = Vector3.one * (cell._cellSize / 80f);
        specificSelectEffect.SetActive(true);
        // A selection pays and reveals at once; this path never shows the confirm box.
        YesButtonClick();
        Sound.instance.Play(Sound.Others.SpecificChangeCell);
    }

    /// <summary>
    /// Returns the time left until the sale ends, which is negative once the sale is over, and
    /// shows the half-price banner only while that time is positive.
    /// </summary>
    public override TimeSpan CheckHintHalf()
    {
        DateTime now = DateTime.Now;
        DateTime hintHalfTime = AppFacade.Instance.GetDataManager().SkillData.GetSpecificHintSaleEndTime();
        TimeSpan ts = hintHalfTime.Subtract(now);

        int _hintCost = GD.ItemConfig(HintId).item_price;
        _hintHalfComp.hintCost = _hintCost;
        _hint_Cost.text = _hintCost.ToString();

        if (ts.TotalSeconds > 0)
        {
            _hintHalfComp.ShowHintHalf();
        }
        else
        {
            _hintHalfComp.HideHintHalf();
        }
        return ts;
    }

    void Start()
    {
        // The back-press listener is registered at higher priority and removed in OnDestroy.
        AppFacade.Instance.GetKeyEventManager().AddBackPressListener(KeyEventManager.Priority.higher, onBackPressed);
    }

    void OnDestroy()
    {
        AppFacade.Instance.GetKeyEventManager().RemoveBackPressListener(KeyEventManager.Priority.higher, onBackPressed);
    }

    bool onBackPressed()
    {
        // The back key cancels selection only while the specific hint is showing and no user guide
        // is up; it returns true only in that case.
        if (StaticUI.Instance.isSpecialHintShowing && !StaticUI.Instance.isUserGuideShowing)
        {
            _levelMaster.gamePtr._pan.lineDrawer.canControl = true;
            CancelSpecificStatus();
            return true;
        }
        return false;
    }
}
