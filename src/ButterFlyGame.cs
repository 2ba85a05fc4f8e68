/*
 * Runs one level of a word game in which finding words reveals grid cells, and items in those
 * cells, such as butterflies and pre-cells, are triggered and counted toward a target. Init
 * registers the level's periods on gamePeriodFSM. When the pan letters finish animating, the
 * mission splash moves the FSM to ItemInitPeriod, which spawns the items, flies the butterflies in
 * and then enters PlayPeriod. Each found word goes through NewFindCellOperation, which reveals the
 * cells, triggers their items, and then moves to either BalancePeriod or CheckResultPeriod and
 * back to PlayPeriod. Correct words cost moves; CheckResult ends the level as failed at zero
 * moves, or as complete when the board is full. The GD region keeps a GameRecord and a dictionary
 * of found words.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class ButterFlyGame : BaseGame
{
    [Header("玩法特有")]
    public Text missionSplashText;
    public Text missionSplashButterflyCount;
    public RectTransform missionSplashButterflyNumbg;
    public ParticleSystem butterflyCollectPar;
    public GameObject winDialog;
    public ButterFlyFailDialog failDialog;
    public StatusPanel statusPanel;
    public GameObject MissionSplash;
    public Image SplashMask;
    public AnimationClip SplashAnimation;
    public ExtraWordComponent _extraWord;
    public Image balanceStageMask;
    public Image FailCover;
    /// <summary>
    /// Compared with statusPanel.target in CheckSuccessBecauseOfFull; reset to 0 by
    /// InitOtherStatus.
    /// </summary>
    public int catchedCount = 0;
    [HideInInspector]
    public int wordRegionCol;
    /// <summary>
    /// Set by GameComplete and cleared by InitOtherStatus.
    /// </summary>
    protected bool alreadyFinish;
    private int completeComboNum;
    /// <summary>
    /// Sum of triggered butterflies counted in ItemBalanceStage. CatchedButterflyStage uses it to
    /// decide whether to return to PlayPeriod. Only ReInit resets it, not InitOtherStatus.
    /// </summary>
    private int totalCollectNum = 0;
    /// <summary>
    /// Raised by CheckSuccessBecauseOfFull. Whichever of OptIfFullSuccess or
    /// OptIfFullSuccessCorTime sees it first calls GameComplete; OptIfFullSuccess clears it.
    /// </summary>
    private bool isSuccessFull;
    /// <summary>
    /// Nesting counter for NewFindCellOperation. It goes back to 0 only in CheckResult and
    /// ClearCacheData.
    /// </summary>
    protected int depthCount = 0;
    public ItemSpawnContainer itemSpawnContainer;
    /// <summary>
    /// Holds int.MinValue until InitOtherStatus loads the level's move count.
    /// </summary>
    public int moves = int.MinValue;
    /// <summary>
    /// Butterflies caught since the last catch stage. CatchedButterflyStageCor drains it into
    /// butterflyCatchedListStackTemp.
    /// </summary>
    public List<ButterflyEntity> butterflyCatchedList = new List<ButterflyEntity>();
    public List<ButterflyEntity> butterflyCatchedListStackTemp = new List<ButterflyEntity>();
    /// <summary>
    /// Filled by InitItem and emptied in ClearCacheData, which recycles each pre-cell first.
    /// </summary>
    protected List<PreCell> initPreCellList = new List<PreCell>();
    protected List<ButterflyEntity> initButterflyList = new List<ButterflyEntity>();
    public LittleFsm<ButterflyGamePeriod> gamePeriodFSM = new LittleFsm<ButterflyGamePeriod>();


    #region GD

    /// <summary>
    /// Created in Awake, so every record call below assumes Awake has already run.
    /// </summary>
    private GameRecord record;
    [Header("GD")]
    public UnityEngine.UI.Button dictionaryButton;
    /// <summary>
    /// Found words, newest on top. ToArray returns them newest first, which is the order given to
    /// the dictionary dialog.
    /// </summary>
    private Stack<string> dictionaryStack;
    /// <summary>
    /// These two flags make OnLevelSuccess and OnLevelFailed report at most once per level;
    /// OnLevelStart clears them.
    /// </summary>
    bool isLevelSuccess;
    bool isLevelFailed;
    /// <summary>
    /// The level's answer words, captured in OnLevelStart so ShowDictionaryOnSuccess can add any
    /// the player did not find.
    /// </summary>
    List<string> tempAnswerWords;
    #endregion

    public void ChangePeriod(ButterflyGamePeriod period)
    {
        gamePeriodFSM.SetState(period);
    }

    /// <summary>
    /// Periods and the RightAnswer handler are registered here only. ReInit calls base.Init
    /// directly, so a new level does not register them a second time.
    /// </summary>
    public override void Init()
    {
        _pan.SetFixedAnswer(string.Empty);
        base.Init();
        InitFSM();
        InitOtherStatus();
        RightAnswer += OnRightAnswer;
        // Removed again in OnDestroy. The splash it opens is what starts item spawning.
        EventUtil.EventDispatcher.AddEventListener("PanLetterShowAnimationFinish", ShowMissionSplash);
    }

    /// <summary>
    /// Restarts the level in place. LoadGameLevel has to run before base.Init and InitOtherStatus,
    /// because both read gameLevelData for the level just loaded.
    /// </summary>
    private void ReInit()
    {
        isLevelFinish = false;
        FailCover.enabled = false;
        isSuccessFull = false;
        SetForbidenImage(true);
        _pan.SetFixedAnswer(string.Empty);
        _comboManager.BreakCombo();
        balanceStageMask.DOFade(0, 0.5f);
        AppFacade.Instance.GetDataManager().LevelData.LoadGameLevel();
        base.Init();
        InitOtherStatus();
        _skillManager.ResetLockStatus();
        _skillManager.CheckRemainCount();
        _pan.lineDrawer.Clear();
        totalCollectNum = 0;
        MidItemJudgment.instance.ReadyFlyButterfly.Clear();
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.InitNewLevel);
    }

    void OnDestroy()
    {
        EventUtil.EventDispatcher.RemoveEventListener("PanLetterShowAnimationFinish", ShowMissionSplash);
    }

    protected void InitFSM()
    {
        gamePeriodFSM.RegistState(ButterflyGamePeriod.ItemInitPeriod, InitItem);
        gamePeriodFSM.RegistState(ButterflyGamePeriod.PreviewPeriod);
        gamePeriodFSM.RegistState(ButterflyGamePeriod.InitialButterflyEnterPeriod);
        gamePeriodFSM.RegistState(ButterflyGamePeriod.PlayPeriod, ReleaseAllUserCtrl);
        gamePeriodFSM.RegistState(ButterflyGamePeriod.TriggerPeriod);
        gamePeriodFSM.RegistState(ButterflyGamePeriod.BalancePeriod, ItemBalanceStage);
        gamePeriodFSM.RegistState(ButterflyGamePeriod.ButterflyToIconPeriod, CatchedButterflyStage);
        gamePeriodFSM.RegistState(ButterflyGamePeriod.CheckResultPeriod, CheckResult);
        gamePeriodFSM.RegistState(ButterflyGamePeriod.PassLevelPeriod);
        gamePeriodFSM.RegistState(ButterflyGamePeriod.InitNewLevelPeriod, InitNewLevel);
        // Nothing happens until ShowMissionSplash moves the FSM on to ItemInitPeriod.
        gamePeriodFSM.SetState(ButterflyGamePeriod.None);
    }

    private void InitNewLevel()
    {
        ReInit();
    }

    public void InitOtherStatus()
    {
        catchedCount = 0;
        isLevelFinish = false;
        alreadyFinish = false;
        // The stored index is zero-based, so index 0 is shown as level 1.
        levelName.text = Language.Get("Butterfly_Level") + " " + (AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex + 1);
        statusPanel.Init(this);
        statusPanel.InitTarget(AppFacade.Instance.GetDataManager().LevelData.gameLevelData.butterflyLevel.butterflyLevelProp.target);
        // One move is spent in OnRightAnswer for each correct word.
        moves = AppFacade.Instance.GetDataManager().LevelData.gameLevelData.butterflyLevel.butterflyLevelProp.move;
        statusPanel.UpdateMove(moves);
        itemSpawnContainer.Init(this);
        wordRegionCol = AppFacade.Instance.GetDataManager().LevelData.gameLevelData.answerLayout.col;
        missionSplashText.text = string.Format(Language.Get("Butterfly_Collect_Num_Butterfly"), statusPanel.target.ToString());
        missionSplashButterflyCount.text = "x" + statusPanel.target.ToString();
        ShowExtraWordComp();
        EventUtil.EventDispatcher.TriggerEvent<string, Action>(GlobalEvents.BackgroundChanged, "butterfly_1_1", null);
        // Runs after base.Init, so OnLevelStart sees the current level's wordList.
        OnLevelStart();
        PlayThemeMusic();
        // A target of two or more digits (10 and above) widens the count background from 103 to
        // 123.6 units.
        if (statusPanel.target > 9)
            missionSplashButterflyNumbg.sizeDelta = new Vector2(123.6f, 100);
        else
            missionSplashButterflyNumbg.sizeDelta = new Vector2(103, 100);
    }

    public void ShowMissionSplash()
    {
        StartCoroutine(ShowMissionSplashCor());
    }

    IEnumerator ShowMissionSplashCor()
    {
        Sound.instance.Play(Sound.Others.Butterfly_Target_Splash);
        SplashMask.DOFade(0.5f, 0.3f);
        MissionSplash.SetActive(true);
        // Waits for 80% of the splash clip, then fades the mask out while the clip is still
        // playing.
        yield return new WaitForSeconds(SplashAnimation.length * 0.8f);
        SplashMask.DOFade(0, 0.3f).OnComplete(() =>
        {
            if (AppFacade.Instance.GetDataManager().LevelData.UserFinishedButterflyGuide)
            {
                PromoteController.Instance.ShowPromoteDialog();
            }
        });
        // Items spawn only in butterfly mode; in any other mode the FSM stays where it is.
        if (AppFacade.Instance.GetDataManager().LevelData.gameMode == LevelData.GameMode.ButterFly)
        {
            ChangePeriod(ButterflyGamePeriod.ItemInitPeriod);
        }
    }

    /// <summary>
    /// Items whose row and column have no entry in CellPositionDictionary are skipped. An entity is
    /// added to each list whose type it matches.
    /// </summary>
    public virtual void InitItem()
    {
        var itemDataList = AppFacade.Instance.GetDataManager().LevelData.gameLevelData.butterflyLevel.items;
        foreach (GameItem item in itemDataList.ItemList)
        {
            ItemEntity ItemEnt = null;
            if (CellPositionDictionary.ContainsKey(new Pos(item.row, item.col)))
            {
                ItemEnt = itemSpawnContainer.GetSpawnByID(item.typeID).GenerateItemAtCell(CellPositionDictionary[new Pos(item.row, item.col)]);
                if (ItemEnt is ButterflyEntity)
                {
                    initButterflyList.Add(ItemEnt as ButterflyEntity);
                }
                if (ItemEnt is PreCell)
                {
                    initPreCellList.Add(ItemEnt as PreCell);
                }
            }
        }
        StartCoroutine(BufferListButterflyOpt());
    }

    /// <summary>
    /// Butterflies fly in 0.2 s apart, then there is a 0.3 s pause. For example, three butterflies
    /// mean about 0.9 s before play starts and the guide check runs.
    /// </summary>
    protected IEnumerator BufferListButterflyOpt()
    {
        foreach (ButterflyEntity butterfly in initButterflyList)
        {
            butterfly.ButterflyFlyIn();
            yield return new WaitForSeconds(0.2f);
        }
        yield return new WaitForSeconds(0.3f);
        ChangePeriod(ButterflyGamePeriod.PlayPeriod);
        CheckUserGuide();
    }

    /// <summary>
    /// Each guide belongs to one butterfly level index. The checks for indices 0 and 2 only read
    /// their flag here; every other check sets its flag first, so that guide is shown once.
    /// </summary>
    private void CheckUserGuide()
    {
        if (AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex == 0 && !UPlayerPrefs.GetBool("noviceguidance_catchbutterfly", false))
        {
            LevelMaster.instance.userGuide.InitUserGuide(UserGuide.GuideType.CatchGuide);
        }
        if (AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex == 2 && !UPlayerPrefs.GetBool("noviceguidance_flyinbutterfly", false))
        {
            LevelMaster.instance.userGuide.InitUserGuide(UserGuide.GuideType.FlyInGuide);
        }
        if (AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex == 3 && !UPlayerPrefs.GetBool("noviceguidance_shuffleandhint", false))
        {
            UPlayerPrefs.SetBool("noviceguidance_shuffleandhint", true);
            LevelMaster.instance.userGuide.InitUserGuide(UserGuide.GuideType.HintAndShuffleGuide);
            GDLog.Tutorial(3);
        }
        if (AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex == 10 && !UPlayerPrefs.GetBool("noviceguidance_hint2", false))
        {
            UPlayerPrefs.SetBool("noviceguidance_hint2", true);
            LevelMaster.instance.userGuide.InitUserGuide(UserGuide.GuideType.Hint2Guide);
            GDLog.Tutorial(4);
        }
        if (AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex == 30 && !UPlayerPrefs.GetBool("noviceguidance_superhint", false))
        {
            UPlayerPrefs.SetBool("noviceguidance_superhint", true);
            LevelMaster.instance.userGuide.InitUserGuide(UserGuide.GuideType.SuperHintGuide);
            GDLog.Tutorial(5);
        }
        if (AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex == 14 && !UPlayerPrefs.GetBool("noviceguidance_hintbutterfly", false))
        {
            UPlayerPrefs.SetBool("noviceguidance_hintbutterfly", true);
            LevelMaster.instance.userGuide.InitUserGuide(UserGuide.GuideType.HintButterflyGuide);
            GDLog.Tutorial(7);
        }
        if (AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex == 49 && !UPlayerPrefs.GetBool("noviceguidance_coinbutterfly", false))
        {
            UPlayerPrefs.SetBool("noviceguidance_coinbutterfly", true);
            LevelMaster.instance.userGuide.InitUserGuide(UserGuide.GuideType.CoinButterflyGuide);
            GDLog.Tutorial(8);
        }
        if (AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex == 34 && !UPlayerPrefs.GetBool("noviceguidance_movebutterfly", false))
        {
            UPlayerPrefs.SetBool("noviceguidance_movebutterfly", true);
            LevelMaster.instance.userGuide.InitUserGuide(UserGuide.GuideType.MoveButterflyGuide);
            GDLog.Tutorial(9);
        }
    }

    private void ShowExtraWordComp()
    {
        _extraWord.ShowExtraWord(CPlayerPrefs.GetBool("Unlock_ExtraWord", false));
        _extraWord.Init();
    }

    /// <summary>
    /// A word is tried as an answer first and as a bonus word second. It counts as wrong, and goes
    /// to the record, only when both checks fail.
    /// </summary>
    public override void AnswerCheckQueue(string word)
    {
        if (!CheckAnswer(word))
        {
            if (!CheckExtraWordAnswer(word))
            {
                WrongAnswerOperation();
                record.OnWrongWord();
            }
        }
    }

    /// <summary>
    /// Returns true for every bonus word, whether new or repeated. A repeat plays the Repeat sound
    /// and raises ExistAnswer; a new one is pushed to the dictionary through OnNewWord.
    /// </summary>
    public bool CheckExtraWordAnswer(string word)
    {
        bool isExist = AppFacade.Instance.GetDataManager().BonusData.IsExitInBonusWords(word);
        if (isExist)
        {
            if (_extraWord.CheckIfWordHasFind(word))
            {
                Sound.instance.Play(Sound.Others.Repeat);
                if (ExistAnswer != null)
                    ExistAnswer();
            }
            else
            {
                Sound.instance.Play(Sound.Others.Match);
                PerGameInitial.FindExtraWord();
                OnNewWord(word, true);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// The combo count is read before CompleteCor starts, while the combo manager still holds this
    /// level's value.
    /// </summary>
    public override void GameComplete()
    {
        OnLevelSuccess();
        alreadyFinish = true;
        isLevelFinish = true;
        ForbidenAllUserCtrl();
        completeComboNum = _comboManager.GetComboNum();
        StartCoroutine(CompleteCor());
    }

    public override void ClearCacheData()
    {
        base.ClearCacheData();
        // An unfinished level gets a last full-board check here. If the board is full,
        // CheckSuccessBecauseOfFull raises isSuccessFull and OptIfFullSuccess completes the level
        // at once. The 1 s coroutine it started then finds the flag cleared and does nothing.
        if (!isLevelFinish)
        {
            CheckSuccessBecauseOfFull();
            OptIfFullSuccess();
        }
        depthCount = 0;
        foreach (PreCell cell in initPreCellList)
        {
            cell.SelfRecycle();
        }
        initPreCellList.Clear();
        initButterflyList.Clear();
        itemSpawnContainer.ResetData();
        MissionSplash.SetActive(false);
        ObjectPool.instance.ButterflyTouchEffectPool_Normal.RecycleAll();
        ObjectPool.instance.ButterflyTouchEffectPool_Hint.RecycleAll();
        ObjectPool.instance.ButterflyTouchEffectPool_Move.RecycleAll();
        ObjectPool.instance.ButterflyTouchEffectPool_Coin.RecycleAll();
        ObjectPool.instance.NormalButterflyPool.RecycleAll();
        Debug.LogError("recycle all");
        ObjectPool.instance.HintButterFlyPool.RecycleAll();
        ObjectPool.instance.MoveButterflyPool.RecycleAll();
        ObjectPool.instance.CoinButterflyPool.RecycleAll();
        ObjectPool.instance.PreCellPool.RecycleAll();
    }

    /// <summary>
    /// When hidden cells without items remain, the answers are revealed and the slider animation
    /// shows the win dialog afterward. Otherwise the cache is cleared and the win dialog opens at
    /// once.
    /// </summary>
    IEnumerator CompleteCor()
    {
        if (GetUnShowedCellsWithoutItem().Count > 0)
        {
            yield return new WaitForSeconds(0.5f);
            FinishSetPriorCells();
            yield return new WaitForSeconds(0.5f);
            yield return StartCoroutine(BalanceCellProgressCor(0.05f));
            yield return new WaitForSeconds(1f);
            StartCoroutine(ShowAllSliderAnimation());
        }
        else
        {
            ClearCacheData();
            winDialog.SetActive(true);
        }
        // In the first branch this runs once the reveal has finished, but before the slider
        // animation it starts without waiting.
        AppFacade.Instance.GetDataManager().LevelData.ButterflyLevelFailedTimes = 0;
    }

    /// <summary>
    /// Reveals the letters of every unfound word. The pause after word i is maxTime - 0.1*i, with a
    /// floor of 0.05 s. With the default 0.3 the pauses are about 0.3, 0.2, 0.1, then 0.05 from i =
    /// 3 on, and i counts found words too. CompleteCor passes 0.05, so every pause there is 0.05 s.
    /// </summary>
    public IEnumerator BalanceCellProgressCor(float maxTime = 0.3f)
    {
        List<Word> wordList = GetWordList();
        for (int i = 0; i < wordList.Count; i++)
        {
            if (!wordList[i].hasFind)
            {
                Sound.instance.Play(Sound.Others.Butterfly_Automove);
                foreach (Cell cell in wordList[i].cellList)
                {
                    cell.AnswerImageAni.SetTrigger("GameFinishShow");
                    // The 0.03 s step is taken only for cells that visibly change: hidden letters,
                    // or shown cells whose item is "00".
                    if (!cell.isShown)
                    {
                        cell.letterText.text = cell.letter;
                        cell.letterText.color = Color.white;
                        yield return new WaitForSeconds(0.03f);
                    }
                    else if (cell.itemEntity != null && cell.itemEntity.itemID == "00")
                    {
                        cell.ShowColor();
                        yield return new WaitForSeconds(0.03f);
                    }
                }
                yield return new WaitForSeconds(maxTime - 0.1f * i > 0.05f ? maxTime - 0.1f * i : 0.05f);
            }
        }
    }

    /// <summary>
    /// Recolours shown cells that have a pre-cell, then plays the slider row by row in ascending
    /// yIndex order, 0.06 s per row. The clear and the win dialog follow 1 s later.
    /// </summary>
    IEnumerator ShowAllSliderAnimation()
    {
        foreach (Cell cell in allCells)
        {
            if (cell.isShown && cell.preCell != null)
            {
                cell.ShowColor();
            }
        }
        List<int> tempIntList = new List<int>();
        foreach (int yIndex in cellsYIndexDictionary.Keys)
        {
            tempIntList.Add(yIndex);
        }
        tempIntList.Sort();
        foreach (int yIndex in tempIntList)
        {
            for (int i = 0; i < cellsYIndexDictionary[yIndex].Count; i++)
            {
                // The cell animator is turned off before the AnswerImageAni trigger fires.
                cellsYIndexDictionary[yIndex][i].ani.enabled = false;
                cellsYIndexDictionary[yIndex][i].AnswerImageAni.SetTrigger("ShowSlider");
            }
            yield return new WaitForSeconds(0.06f);
        }
        yield return new WaitForSeconds(1f);
        ClearCacheData();
        winDialog.SetActive(true);
    }

    void balanceStageMaskFadeIn()
    {
        balanceStageMask.DOFade(0.5f, 0.3f).OnComplete(() =>
        {
        });
    }

    void FinishSetPriorCells()
    {
        List<Word> unFinishList = GetUnFinishWord();
        foreach (Word word in unFinishList)
        {
            foreach (Cell cell in word.cellList)
            {
            }
        }
    }

    /// <summary>
    /// Collects words not yet marked found whose CheckHasFind now returns true. ItemBalanceStage
    /// runs it before balancing.
    /// </summary>
    void BalanceCheckNewFindWord()
    {
        newFindWordList.Clear();
        foreach (Word word in wordList)
        {
            if (!word.hasFind && word.CheckHasFind())
            {
                newFindWordList.Add(word);
            }
        }
    }

    public void ForbidenAllUserCtrl()
    {
        _pan.lineDrawer.canControl = false;
        SetForbidenImage(true);
    }

    /// <summary>
    /// Does nothing once the level is finished, so entering PlayPeriod late cannot give control
    /// back.
    /// </summary>
    public void ReleaseAllUserCtrl()
    {
        if (!isLevelFinish)
        {
            _pan.lineDrawer.canControl = true;
            SetForbidenImage(false);
            _pan.SetLineDrawer(true);
        }
    }

    public override void NewFindCellOperation(List<Cell> cells)
    {
        // callDepth is the nesting depth of this call: 0 for a word the player found, higher when a
        // triggered item reveals cells and re-enters here. Only depth 0 starts the balance stage
        // below.
        int callDepth = depthCount;
        depthCount++;
        // Cells are marked shown before any item triggers, so nested calls and later lookups see
        // them as revealed.
        foreach (Cell cell in cells)
        {
            cell.isShown = true;
            cell.transform.SetParent(cellShowTrans);
        }
        ForbidenAllUserCtrl();
        foreach (Cell cell in cells)
        {
            // Only items whose ID is not "00" are triggered. Each records the depth it was
            // triggered at, which ItemBalanceStage reads later.
            if (cell.itemEntity != null && cell.itemEntity.itemID != "00")
            {
                cell.itemEntity.triggeredDepth = callDepth;
                cell.itemEntity.Triggered();
            }
        }
        // With no triggered items pending, the turn resolves here. Score rises by one for each
        // newly found word, for example +2 for two words. The combo is updated, and ResetStatus
        // runs the result check before PlayPeriod is set again.
        if (itemSpawnContainer.GetTriggeredItemCount() <= 0)
        {
            CheckNewFindWord();
            if (newFindWordList.Count > 0)
            {
                AppFacade.Instance.GetDataManager().ScoreData.PlayerScore += newFindWordList.Count;
                foreach (Word word in newFindWordList)
                {
                    word.ShowPreCells();
                }
            }
            _comboManager.Combo(newFindWordList.Count);
            Debug.LogError("call reset status");
            ResetStatus();
            ChangePeriod(ButterflyGamePeriod.PlayPeriod);
            // The butterfly rate grows by the level's comboRateIncrement on every turn that
            // resolves this way.
            AppFacade.Instance.GetDataManager().LevelData.gameLevelData.ButterflyRate += AppFacade.Instance.GetDataManager().LevelData.gameLevelData.butterflyLevel.butterflyLevelProp.comboRateIncrement;
        }
        // Only the outermost call moves to the balance stage; nested calls leave that to it.
        if (callDepth == 0 && itemSpawnContainer.GetTriggeredItemCount() > 0)
            ChangePeriod(ButterflyGamePeriod.BalancePeriod);
    }

    /// <summary>
    /// Every triggered butterfly counts toward totalCollectNum and the record, but only those
    /// triggered at depth 0 call Balance.
    /// </summary>
    public void ItemBalanceStage()
    {
        BalanceCheckNewFindWord();
        List<ItemEntity> initTriggerItems = itemSpawnContainer.GetTriggerButterfly();
        totalCollectNum += initTriggerItems.Count;
        record.OnCatchButterFly(initTriggerItems.Count);
        foreach (ItemEntity item in initTriggerItems)
        {
            if (item.triggeredDepth == 0)
                item.Balance();
        }
    }

    /// <summary>
    /// The catch animation coroutine starts first. If CheckGenerate spawned any items, ResetStatus
    /// runs now and PlayPeriod follows 0.2 s later.
    /// </summary>
    public void CatchedButterflyStage()
    {
        Debug.LogError("catch stage");
        StartCoroutine(CatchedButterflyStageCor());
        int genCount = itemSpawnContainer.CheckGenerate();
        if (genCount > 0)
        {
            StartCoroutine(DelayPlayPeriod(0.2f));
            Debug.LogError("call reset status");
            ResetStatus();
        }
        else
        {
            Debug.LogError("why not call" + isLevelFinish + (totalCollectNum < statusPanel.target));
            // Otherwise play resumes only while the level is unfinished and the target has not
            // been reached. For example, with a target of 5 and totalCollectNum of 5, the FSM
            // stays in this period.
            if (!isLevelFinish && totalCollectNum < statusPanel.target)
            {
                Debug.LogError("call reset status");
                ResetStatus();
                ChangePeriod(ButterflyGamePeriod.PlayPeriod);
            }
            if (AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex == 0 && !CPlayerPrefs.GetBool("noviceguidance_catchbutterfly", false))
            {
                LevelMaster.instance.userGuide.InitUserGuide(UserGuide.GuideType.CatchGuide);
            }
        }
    }

    /// <summary>
    /// Butterflies caught while this coroutine yields are added to butterflyCatchedList, not to the
    /// list being iterated. They are picked up by the recursive call at the end. The foreach walks a
    /// copy, since a second run of this coroutine clears butterflyCatchedListStackTemp.
    /// </summary>
    public IEnumerator CatchedButterflyStageCor()
    {
        // A non-empty temp list means the previous run already refilled it before restarting, so
        // it is used as it is.
        if (butterflyCatchedListStackTemp.Count <= 0)
        {
            butterflyCatchedListStackTemp.AddRange(butterflyCatchedList);
            butterflyCatchedList.Clear();
        }
        foreach (ButterflyEntity butterfly in new List<ButterflyEntity>(butterflyCatchedListStackTemp))
        {
            // hasCalledCatched keeps a butterfly from being sent to the icon twice across runs.
            if (!butterfly.hasCalledCatched)
            {
                butterfly.hasCalledCatched = true;
                butterfly.ButterflyToIcon();
                yield return new WaitForSeconds(0.2f);
            }
        }
        butterflyCatchedListStackTemp.Clear();
        if (butterflyCatchedList.Count > 0)
        {
            butterflyCatchedListStackTemp.AddRange(butterflyCatchedList);
            butterflyCatchedList.Clear();
            StartCoroutine(CatchedButterflyStageCor());
        }
    }

    /// <summary>
    /// Every collected item advances the status panel by the same amount, whatever its itemID.
    /// </summary>
    public void CollectItemCallBack(string itemID)
    {
        statusPanel.CollectItem();
    }

    IEnumerator DelayPlayPeriod(float time)
    {
        yield return new WaitForSeconds(time);
        ChangePeriod(ButterflyGamePeriod.PlayPeriod);
        if (AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex == 2 && !CPlayerPrefs.GetBool("noviceguidance_flyinbutterfly", false))
        {
            LevelMaster.instance.userGuide.InitUserGuide(UserGuide.GuideType.FlyInGuide);
        }
    }

    /// <summary>
    /// Has no effect after the level finishes, so a finished level never goes back to the result
    /// check.
    /// </summary>
    public void ResetStatus()
    {
        Debug.LogError("reset status");
        if (!isLevelFinish)
        {
            ChangePeriod(ButterflyGamePeriod.CheckResultPeriod);
            Debug.LogError("set status resultperiod");
        }
    }

    void CheckResult()
    {
        Debug.LogError("check result");
        CheckGameFailed();
        // Cleared after the check, so the next found word is handled at depth 0.
        depthCount = 0;
    }

    /// <summary>
    /// Each word that holds at least one cell with this item is added once, however many such cells
    /// it has.
    /// </summary>
    public List<Word> GetWordsWithItem(string itemID)
    {
        List<Word> wordList = new List<Word>();
        foreach (Word word in this.wordList)
        {
            Cell c = word.cellList.Find(x => x.itemEntity != null && x.itemEntity.itemID == itemID);
            if (c != null)
            {
                wordList.Add(word);
            }
        }
        return wordList;
    }

    public List<Word> GetWordsWithItem()
    {
        List<Word> wordList = new List<Word>();
        foreach (Word word in this.wordList)
        {
            Cell c = word.cellList.Find(x => x.itemEntity != null && x.itemEntity.itemID != "00");
            if (c != null)
            {
                wordList.Add(word);
            }
        }
        return wordList;
    }

    public List<Cell> GetUnShowedCellsWithoutItem()
    {
        List<Cell> _cells = new List<Cell>();
        foreach (Cell cell in GetUnShowedCells())
        {
            if (cell.itemEntity == null)
            {
                _cells.Add(cell);
            }
        }
        return _cells;
    }

    public List<Cell> GetCellsWithoutItem()
    {
        List<Cell> _cells = new List<Cell>();
        foreach (Cell cell in GetAllCells())
        {
            if (cell.itemEntity == null)
            {
                _cells.Add(cell);
            }
        }
        return _cells;
    }

    /// <summary>
    /// Picks up to count distinct cells at random, without replacement. Five free cells and count 3
    /// give three different cells; if fewer cells are free, all of them are returned in random
    /// order.
    /// </summary>
    public List<Cell> GetCellsWithoutItem(int count)
    {
        List<Cell> _cells = new List<Cell>();
        List<Cell> _cells1 = GetCellsWithoutItem();
        for (; count > 0; count--)
        {
            if (_cells1.Count > 0)
            {
                Cell c = _cells1[UnityEngine.Random.Range(0, _cells1.Count)];
                _cells.Add(c);
                _cells1.Remove(c);
            }
        }
        return _cells;
    }

    /// <summary>
    /// Returns the first free cell rather than a random one; returns null when no cell is free.
    /// </summary>
    public Cell GetCellWithoutItem()
    {
        Cell _cell = null;
        List<Cell> _cells = GetCellsWithoutItem();
        if (_cells.Count > 0)
        {
            _cell = _cells[0];
        }
        return _cell;
    }

    /// <summary>
    /// Only hidden cells whose item ID is not "00".
    /// </summary>
    public List<Cell> GetCellsWithItem()
    {
        List<Cell> _cells = new List<Cell>();
        foreach (Cell cell in GetAllCells())
        {
            if (cell.itemEntity != null && cell.itemEntity.itemID != "00" && !cell.isShown)
            {
                _cells.Add(cell);
            }
        }
        return _cells;
    }

    public Cell GetCellWithItem()
    {
        Cell _cell = null;
        List<Cell> _cells = GetCellsWithItem();
        if (_cells.Count > 0)
        {
            _cell = _cells[UnityEngine.Random.Range(0, _cells.Count)];
        }
        return _cell;
    }

    public List<Cell> GetCellsWithItem(string itemID)
    {
        List<Cell> _cells = new List<Cell>();
        foreach (Cell cell in GetAllCells())
        {
            // Also skips items already in the matching spawner's triggeredItem list, so an item
            // that is being triggered is not picked again.
            if (cell.itemEntity != null && cell.itemEntity.itemID == itemID
                && !itemSpawnContainer.GetSpawnByID(itemID).triggeredItem.Contains(cell.itemEntity)
                && !cell.isShown)
            {
                _cells.Add(cell);
            }
        }
        return _cells;
    }

    /// <summary>
    /// GetCellsWithItem already leaves out "00" items, so this count equals that list's length.
    /// </summary>
    public int GetCountOfButterfly() {
        int count = 0;
        List<Cell> cells = GetCellsWithItem();
        foreach (Cell cell in cells) {
            if (cell.itemEntity.itemID != "00") {
                count++;
            }
        }
        return count;
    }

    public Cell GetCellWithItem(string itemID)
    {
        List<Cell> cells = GetCellsWithItem(itemID);
        if (cells.Count > 0)
        {
            return cells[UnityEngine.Random.Range(0, cells.Count)];
        }
        return null;
    }

    /// <summary>
    /// Counts shown and hidden cells alike, unlike GetCellsWithItem(itemID). FindAll returns an
    /// empty list when nothing matches, so the result is 0.
    /// </summary>
    public int GetCountOfItem(string itemID)
    {
        List<Cell> cells = GetAllCells().FindAll(x => x.itemEntity != null && x.itemEntity.itemID == itemID);
        return cells == null ? 0 : cells.Count;
    }

    void OnRightAnswer()
    {
        // Moves may reach zero here; the failure itself is decided later, in CheckResult.
        moves--;
        statusPanel.UpdateMove(moves);
        record.OnCorrectWord();
    }

    void CheckGameFailed()
    {
        // CheckIfFailed runs the full-board check first, and that check can set isLevelFinish. On
        // the last move a full board with catchedCount below target therefore completes the level
        // instead of failing it.
        if (CheckIfFailed())
        {
            SetForbidenImage(true);
            FailCover.enabled = true;
            isLevelFinish = true;
            _pan.lineDrawer.canControl = false;
            StartCoroutine(FailCor());
        }
    }

    IEnumerator FailCor()
    {
        // The fail dialog opens 1.5 s after input is locked.
        yield return new WaitForSeconds(1.5f);
        Sound.instance.Play(Sound.Others.Butterfly_Fail);
        failDialog.gameObject.SetActive(true);
        record.OnPopMoreMove();
    }

    bool CheckIfFailed()
    {
        CheckSuccessBecauseOfFull();
        if (moves <= 0 && !isLevelFinish)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Requires a full board, catchedCount below target and an unfinished level. It locks input and
    /// marks the level finished right away, then leaves GameComplete to OptIfFullSuccessCorTime or
    /// OptIfFullSuccess.
    /// </summary>
    void CheckSuccessBecauseOfFull()
    {
        if (CheckIsFull() && catchedCount < statusPanel.target && !isLevelFinish)
        {
            isSuccessFull = true;
            StartCoroutine(OptIfFullSuccessCorTime());
            ForbidenAllUserCtrl();
            isLevelFinish = true;
        }
    }

    IEnumerator OptIfFullSuccessCorTime()
    {
        // After 1 s, completes only if the flag is still set, so it does nothing when
        // OptIfFullSuccess got there first.
        yield return new WaitForSeconds(1f);
        if (isLevelFinish && isSuccessFull)
        {
            GameComplete();
        }
    }

    public void OptIfFullSuccess()
    {
        if (isSuccessFull)
        {
            isSuccessFull = false;
            GameComplete(); 
        }
    }

    public void ResetLevel()
    {
        ReInit();
    }

    public void GameRebirth()
    {
        GDAudio.PlaySound("Word Garden_buymoves");
        // The move count is replaced with the configured value, not added to the remaining moves.
        moves = GD.Config("add_move");
        isLevelFinish = false;
        statusPanel.RebirthAnimation(() =>
        {
            FailCover.enabled = false;
            // If the FSM already reports PlayPeriod, input is re-enabled directly; otherwise the
            // FSM is moved to PlayPeriod.
            if (gamePeriodFSM.GetCurState == ButterflyGamePeriod.PlayPeriod)
                ReleaseAllUserCtrl();
            else
                ChangePeriod(ButterflyGamePeriod.PlayPeriod);
            LevelMaster.instance.ResetToParentNode(failDialog.collectPar.transform);
            failDialog.collectPar.SetActive(false);
        });
        record.OnPurchaseMoreMove();
    }

    public void ForbidenCtrlCoverClick()
    {
        // The fail dialog reopens only when IsGameFinish reports the game as finished.
        if(IsGameFinish())
            failDialog.gameObject.SetActive(true);
    }

    #region GD和Unity周期
    void Awake()
    {
        // Builds the record and the containers before any level starts, and restores failed-level
        // info saved on an earlier pause.
        record = new GameRecord(this);
        dictionaryStack = new Stack<string>();
        tempAnswerWords = new List<string>();
        record.RecoverLocalFailedInfo();
    }

    void Update()
    {
        record.OnUpdate();
    }

    void OnApplicationPause(bool pause)
    {
        // Failed-level info is saved on pause only while the level is neither won nor lost; both
        // outcomes clear it.
        if (pause && !isLevelSuccess && !isLevelFailed)
        {
            record.SaveLocalFailedInfo();
        }
    }

    void OnApplicationQuit()
    {
        OnExitGame();
    }

    /// <summary>
    /// Seeds the dictionary with the extra words the extra-word component already holds. The answer
    /// words are kept aside for the success dictionary.
    /// </summary>
    void OnLevelStart()
    {
        record.OnLevelStart();

        dictionaryStack.Clear();
        dictionaryButton.gameObject.SetActive(false);
        isLevelSuccess = false;
        isLevelFailed = false;
        tempAnswerWords.Clear();
        for (int i = 0; i < wordList.Count; i++)
        {
            tempAnswerWords.Add(wordList[i].answer);
        }

        List<string> extraWords = _extraWord.extraWords;
        for (int i = 0; i < extraWords.Count; i++)
        {
            dictionaryStack.Push(extraWords[i]);
        }
    }

    /// <summary>
    /// Adds one to a stored win counter; OnLevelFailed resets the same counter to 0.
    /// </summary>
    void OnLevelSuccess()
    {
        if (!isLevelSuccess)
        {
            isLevelSuccess = true;
            record.OnLevelSuccess();
            record.ClearLocalFailedInfo();

            int winNum = UPlayerPrefs.GetInt("SYLARIO_Rate_WinNum", 0) + 1;
            UPlayerPrefs.SetInt("SYLARIO_Rate_WinNum", winNum);

            _extraWord.ClearExtrawords();
        }
    }

    void OnLevelFailed()
    {
        if (!isLevelFailed)
        {
            isLevelFailed = true;
            record.OnLevelFailed();
            record.ClearLocalFailedInfo();

            UPlayerPrefs.SetInt("SYLARIO_Rate_WinNum", 0);
        }
    }





    void PlayThemeMusic()
    {
        string theme = AppFacade.Instance.GetDataManager().SkinData.CurrentSkinName;
        int themeInt = 1;
        // The skin name is read as an integer theme id for the theme config lookup.
        int.TryParse(theme, out themeInt);
        XlsxTheme xlsxTheme = GD.ThemeConfig(themeInt);
        GDAudio.PlayMusic(xlsxTheme.music);
    }

    /// <summary>
    /// The sale is tried first and the rate prompt only if no sale was shown. The callback is
    /// called here only when neither one took it. Sale data is cleared in every case.
    /// </summary>
    public void ReadyToNextGame(Action callback)
    {
        bool freeCheck = GD.TryShowSale(callback);
        freeCheck = freeCheck || GD.TryShowRate(0, callback);
        GD.UserLayer.ClearSaleData();
        if (!freeCheck)
        {
            callback();
        }
    }

    public override void OnUseHint(int itemId, HintPayType payType)
    {
        // Only hints paid with coins count as bought and update the sale data.
        bool isBuy = payType == HintPayType.COSTCOINS;
        record.OnUseHint(itemId, isBuy);
        if (isBuy)
        {
            GD.UserLayer.CheckSaleData(itemId);
        }
    }

    public override void OnExitGame()
    {
        // Leaving an unwon level counts as a failure; the isLevelFailed guard keeps it from being
        // reported twice.
        if (!isLevelSuccess)
        {
            OnLevelFailed();
        }
    }

    protected override void OnNewWord(string word, bool isBonus = false)
    {
        dictionaryStack.Push(word);
        dictionaryButton.gameObject.SetActive(true);
        record.OnNewWord(isBonus);
    }

    public override int GetWrongCombo()
    {
        return record.GetWrongCombo();
    }

    public void OnClickDictionary()
    {
        DictionaryDialog view = GD.ShowDialog<DictionaryDialog>("Game/DictionaryDialog", DialogShow.STACK);
        view.SetWords(dictionaryStack.ToArray(), 0);
    }

    /// <summary>
    /// Merges the found words, newest first, with each answer word not already present, matched by
    /// exact string equality. The list is then sorted by length, shortest first. Words of equal
    /// length may change order, since List.Sort is not stable.
    /// </summary>
    public void ShowDictionaryOnSuccess()
    {
        string[] originWords = dictionaryStack.ToArray();
        List<string> tempList = new List<string>(originWords.Length);
        for (int i = 0; i < originWords.Length; i++)
        {
            tempList.Add(originWords[i]);
        }

        for (int i = 0; i < tempAnswerWords.Count; i++)
        {
            string str = tempList.Find(word => word.Equals(tempAnswerWords[i]));
            if (str == null)
            {
                tempList.Add(tempAnswerWords[i]);
            }
        }
        tempList.Sort((a, b) =>
        {
            return a.Length.CompareTo(b.Length);
        });
        
        DictionaryDialog view = GD.ShowDialog<DictionaryDialog>("Game/DictionaryDialog", DialogShow.STACK);
        view.SetWords(tempList.ToArray(), 0);
    }

    #endregion
}
