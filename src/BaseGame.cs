/*
 * Builds a crossword-style grid of letter cells for a level, checks submitted words against the
 * answers, reveals the matching cells, and reports how the level ended, with its play time, to
 * analytics. Init must run first: BaseInit loads the level data and resets the wrong-answer
 * counters, WordInit creates the shared cells and Word objects and starts the row-by-row show
 * animation, and ComponentInit passes this object to the skill, combo and guide managers. Every
 * reveal goes through NewFindCellOperation, which marks cells shown, collects words that became
 * complete, adds score and combo, and saves progress. Time spent with the application out of focus
 * is tracked in uselessTime and taken off the reported duration. Several virtual members are empty
 * or return fixed values here and can be overridden.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Debug = System.Diagnostics.Debug;
using Random = UnityEngine.Random;

public class BaseGame : MonoBehaviour
{
    /// <summary>
    /// Revealed cells are parented here. Hidden cells stay under cellNotShowTrans, and
    /// SetLastCellUnFinished moves a cell back there.
    /// </summary>
    public Transform cellShowTrans;
    public Transform cellNotShowTrans;
    public GameAniComp gameAniComp;
    public Text levelName;
    public SkillManager _skillManager;
    public ComboManager _comboManager;
    public Transform textPreviewTrans;
    public Pan _pan;
    public float winDialogDelayTime;
    /// <summary>
    /// BaseInit's skin callback can replace this Image. SetForbidenImage toggles it together with
    /// gamePlayForbidenCtrlCover, so both must be assigned.
    /// </summary>
    public Image forbidenCtrlCover;
    public Image gamePlayForbidenCtrlCover;
    protected GameLevelData gameLevelData;
    [Header("玩法共有")]
    public List<Word> wordList = new List<Word>();
    public List<Word> newFindWordList = new List<Word>();
    /// <summary>
    /// Keyed by grid position. Because WordInit reuses a cell where words cross, each position is
    /// added once per build.
    /// </summary>
    protected Dictionary<Pos, Cell> CellPositionDictionary = new Dictionary<Pos, Cell>();
    protected List<Cell> allCells = new List<Cell>();
    protected List<int> extraWordHasFindIndex = new List<int>();
    public UserGuide _userguid;
    protected bool isLevelFinish = false;
    protected RectTransform _rt;
    private float _cellSize;
    private int _numRow, _numCol;
    /// <summary>
    /// Maps a row index to the cells in that row. TriggerCellShowAni uses it to reveal the grid one
    /// row at a time, top to bottom.
    /// </summary>
    protected Dictionary<int, List<Cell>> cellsYIndexDictionary = new Dictionary<int, List<Cell>>();
    protected DateTime startTime;
    protected DateTime endTime;
    /// <summary>
    /// Sum of the out-of-focus spans added by OnApplicationFocus, subtracted from every reported
    /// duration.
    /// </summary>
    protected TimeSpan uselessTime;
    /// <summary>
    /// Both start at -1 and are passed unchanged to every LevelPass report unless assigned.
    /// </summary>
    public int leftMove = -1;
    public int leftbutterfly = -1;
    public int slideCount = 0;
    public int bonusWordCount = 0;
    public int openShopTimes = 0;
    public int Conjunction = 0;
    public int watchVideoCount = 0;
    protected bool _isLastLevel = false;
    /// <summary>
    /// Set while LastWordAni runs, so CheckLastWord does not start a second hint animation on top
    /// of it.
    /// </summary>
    bool duringLastWordAnimation = false;
    protected bool lastWordIsCoin = false;
    protected string[] levelProgress;
    protected IapStore _iapStore = null;
    /// <summary>
    /// RightAnswer fires on a new match, WrongAnswer from WrongAnswerOperation, and ExistAnswer
    /// when an already found word is entered again.
    /// </summary>
    public Action RightAnswer;
    public Action WrongAnswer;
    public Action ExistAnswer;
    public Action ValidAnswer;
    /// <summary>
    /// DateTime.MinValue means the application is not currently out of focus.
    /// </summary>
    private DateTime LoseFocusTime = DateTime.MinValue;
    /// <summary>
    /// The order matters: _rt must be set before WordInit sizes cells from the rect, BaseInit loads
    /// gameLevelData for WordInit, and ComponentInit needs the finished wordList.
    /// </summary>
    public virtual void Init()
    {
        _rt = GetComponent<RectTransform>();
        BaseInit();
        WordInit();
        ComponentInit();
    }

    protected void BaseInit()
    {
        startTime = System.DateTime.Now;
        gameLevelData = AppFacade.Instance.GetDataManager().LevelData.gameLevelData;
        if (AppFacade.Instance.GetDataManager().BusinessData.ConfigData != null &&
            AppFacade.Instance.GetDataManager().BusinessData.ConfigData.IapStore != null)
        {
            _iapStore = AppFacade.Instance.GetDataManager().BusinessData.ConfigData.IapStore;
        }

        // The wrong-answer count and the wrong-word video count are per level, so both restart at
        // zero.
        AppFacade.Instance.GetDataManager().PlayerData.WordWrongTimes = 0;
        AppFacade.Instance.GetDataManager().PlayerData.WrongWordVideoShowTimesOneLevel = 0;
        if (SkinManager.instance != null)
        {
            // Runs when skins are loaded. If the skin supplies an object for this game, its Image
            // becomes the input-blocking cover.
            SkinManager.instance.AddLoadedCallback(() =>
            {
                var uiGameObject = SkinManager.instance.GetGameObject(this);
                if (uiGameObject != null)
                {
                    forbidenCtrlCover = uiGameObject.GetComponent<Image>();
                }
            });
        }
    }

    protected void WordInit()
    {
        int i = 0, count = gameLevelData.answerList.Count;

        _numRow = gameLevelData.answerLayout.row;
        _numCol = gameLevelData.answerLayout.col;

        float combineWidth = 0;
        // The cell size comes from whichever dimension is tighter. For a 600 by 900 rect with 5
        // rows and 6 columns, 900/5=180 is more than 600/6=100, so the width is divided among 6
        // cells and 5 gaps of CELL_GAP_COEF each.
        if (_rt.rect.height / _numRow > _rt.rect.width / _numCol)
        {
            _cellSize = _rt.rect.width / ((_numCol) + (_numCol - 1) * Const.CELL_GAP_COEF);
            combineWidth = _rt.rect.width;
        }
        else
        {
            _cellSize = _rt.rect.height / ((_numRow) + (_numRow - 1) * Const.CELL_GAP_COEF);
            combineWidth = _rt.rect.height;
        }

        // Cells are never larger than 150 units, however few rows or columns the level has.
        _cellSize = Mathf.Clamp(_cellSize, 0, 150);
        for (i = 0; i < count; i++)
        {
            string word = gameLevelData.answerList[i];
            AnswerInfo answerInfo = gameLevelData.answerLayout.GetAnswerInfo(gameLevelData.answerList[i]);
            var row = answerInfo.firstLetterRow;
            var col = answerInfo.firstLetterCol;
            var isHorizontal = answerInfo.isHorizontal == 1 ? true : false;
            var length = word.Length;
            Word myWord = new Word();
            myWord.answer = word;
            List<Cell> l = new List<Cell>();
            for (var j = 0; j < length; j++)
            {
                Cell cell = null;
                int cellRow = isHorizontal ? row : row + j;
                int cellCol = isHorizontal ? col + j : col;
                // Looks for a cell at this position created by an earlier word. At a crossing, the
                // later word shares that cell, which keeps the first word's letter, cellIndex and
                // lineIndex.
                foreach (var c in allCells)
                {
                    if (c.row == cellRow && c.col == cellCol)
                    {
                        cell = c;
                    }
                }

                if (cell != null)
                {
                    l.Add(cell);
                    myWord.cellList.Add(cell);
                    continue;
                }
                else
                {
                    // A new cell comes from the pool, so every visual field below must be set
                    // again rather than kept from a previous level.
                    cell = ObjectPool.instance.cellPool.Allocate();
                    cell.ani.enabled = true;
                    cell._cellSize = _cellSize;
                    cell.gameObject.SetActive(true);
                    allCells.Add(cell);
                    cell.cellIndex = j;
                    cell.lineIndex = i;
                    
                    cell.letter = word[j].ToString().ToUpper();
                    // cellType 1 selects the black box sprite. Any other value selects the white
                    // one.
                    if (AppFacade.Instance.GetDataManager().LevelData.gameLevelData.cellType == 1)
                    {
                        cell.image.sprite = cell.blackBoxSprite;
                    }
                    else
                    {
                        cell.image.sprite = cell.whiteBoxSprite;
                    }
                    // Letters are scaled against an 80-unit base cell, so a 120-unit cell gives a
                    // scale of 1.5.
                    cell.letterText.transform.localScale = cell.originLetterScale = Vector3.one * _cellSize / 80;
                    cell.LastwordImageRect.sizeDelta = new Vector2(_cellSize, _cellSize);
                    cell.AnswerImageRect.sizeDelta = new Vector2(_cellSize - 4, _cellSize - 4);
                    cell.ShinkImageRect.sizeDelta = new Vector2(_cellSize, _cellSize);
                    cell.row = isHorizontal ? row : row + j;
                    cell.col = isHorizontal ? col + j : col;
                    // Dictionary.Add throws on a duplicate key. The scan of allCells above means a
                    // position is only added when no cell exists there yet.
                    CellPositionDictionary.Add(new Pos(cell.row, cell.col), cell);
                    AddToYIndexDictionary(cell);
                    var rt = cell.GetComponent<RectTransform>();
                    rt.SetParent(cellNotShowTrans);
                    rt.sizeDelta = new Vector2(_cellSize, _cellSize);
                    // Starts at zero scale, so the cell stays invisible until CellShowAni in
                    // TriggerCellShowAni.
                    rt.localScale = Vector3.zero;
                    // Centers the grid on the parent, with cell pitch 1.02 times the cell size.
                    // With 5 columns and size 100, column 0 gives x=100*((0-2.5)*1.02+0.5)=-205
                    // and column 4 gives 203. y is negated so row 0 is at the top.
                    var x = _cellSize * ((cell.col - 0.5f * _numCol) * 1.02f + 0.5f);
                    var y = -_cellSize * ((cell.row - 0.5f * _numRow) * 1.02f + 0.5f);
                    rt.localPosition = cell.originCellLocalPosition = new Vector3(x, y);
                    // The world position is read only after the parent and local position are set,
                    // so it matches where the cell is drawn.
                    cell.originCellWorldPosition = rt.position;
                    l.Add(cell);
                    myWord.cellList.Add(cell);
                }
            }

            wordList.Add(myWord);
        }

        _pan.Load(this, gameLevelData.word);
        StartCoroutine(TriggerCellShowAni());

        if (AppFacade.Instance.GetDataManager().LevelData.CurrentWorld == 0 &&
            AppFacade.Instance.GetDataManager().LevelData.CurrentSubWorld == 0 &&
            AppFacade.Instance.GetDataManager().LevelData.CurrentLevel == 0 &&
            !CPlayerPrefs.GetBool("noviceguidance_catchbutterfly", false))
        {
        }
    }

    void RecycleAllCells()
    {
        StartCoroutine(RecycleAllCellsCor());
    }
    
    /// <summary>
    /// Yields one frame after each cell whose item entity is moved back under the pool. allCells is
    /// cleared only at the end, so it can still hold cells for a few frames after ClearCacheData
    /// has cleared the other collections.
    /// </summary>
    IEnumerator RecycleAllCellsCor()
    {
        foreach (var cell in allCells)
        {
            if (cell.itemEntity != null)
            {
                cell.itemEntity.transform.SetParent(ObjectPool.instance.transform);
                yield return null;
            }
            
            ObjectPool.instance.cellPool.Recycle(cell);
        }
        allCells.Clear();
    }

    public void SetForbidenImage(bool enable)
    {
        forbidenCtrlCover.enabled = enable;
        gamePlayForbidenCtrlCover.enabled = enable;
    }

    public virtual void ClearCacheData()
    {
        RecycleAllCells();
        wordList.Clear();
        cellsYIndexDictionary.Clear();
        CellPositionDictionary.Clear();
        _pan.ClearCatchData();
    }

    /// <summary>
    /// True when no word is left unfound, which includes an empty word list.
    /// </summary>
    protected bool CheckIsFull()
    {
        //判断是否所有答案都找到
        Word w = wordList.Find(x => { return x.hasFind == false; });
        if (w == null)
        {
            return true;
        }

        return false;
    }

    protected void ComponentInit()
    {
        gameAniComp.StartOpt();
        _skillManager.InitStatus(this);
        _comboManager.Init(this);
        _userguid.SetUserGuidElements(wordList, gameLevelData.butterflyLevel?.answers);
    }

    /// <summary>
    /// Compares exact strings, so case must match the stored answer. It returns true for both a
    /// repeated and a new match, and in both cases the tutorial step events below can fire.
    /// </summary>
    public virtual bool CheckAnswer(string word)
    {
        Word thatWord = null;
        foreach (var w in wordList)
        {
            if (w.answer == word)
            {
                thatWord = w;

                if (w.hasFind)
                {
                    Sound.instance.Play(Sound.Others.Repeat);
                    w.ExistAnimation();
                    ExistAnswer?.Invoke();
                }
                else
                {
                    Sound.instance.Play(Sound.Others.Match);
                    AppFacade.Instance.GetDataManager().PlayerData.WordWrongTimes = 0;
                    var h = 0;
                    // Each cell gets its position in the word, which is passed to AnswerAnimate
                    // and SetShown as h.
                    foreach (var c in w.cellList)
                    {
                        c.AnswerAnimate(h);
                        c.SetShown(h);
                        c.transform.SetParent(cellShowTrans);
                        h++;
                    }

                    RightAnswer?.Invoke();
                    // Revealing these cells can also complete crossing words. NewFindCellOperation
                    // detects those through CheckNewFindWord.
                    NewFindCellOperation(w.cellList);
                }
            }
        }

        if (thatWord == null)
        {
            return false;
        }
        // Butterfly level indexes 0 and 2 each advance their own tutorial. The guide event fires
        // only until that tutorial's preference flag is set.
        if (AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex == 0 &&
            !CPlayerPrefs.GetBool("noviceguidance_catchbutterfly", false))
        {
            EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.UserGuideFinishAStep);
        }
        if (AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex == 2 &&
            !CPlayerPrefs.GetBool("noviceguidance_flyinbutterfly", false))
        {
            EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.UserGuideFinishAStep);
        }
        return true;
    }

    /// <summary>
    /// Only words not yet found are tested. Each word whose CheckHasFind now passes is collected
    /// for NewFindCellOperation and passed to OnNewWord.
    /// </summary>
    public void CheckNewFindWord()
    {
        newFindWordList.Clear();
        foreach (var w in wordList)
        {
            if (!w.hasFind)
            {
                if (w.CheckHasFind())
                {
                    newFindWordList.Add(w);
                    OnNewWord(w.answer);
                }
            }
        }
    }

    /// <summary>
    /// If every cell is already shown, the last word is reopened so the level does not start
    /// complete. With no cells at all, c also stays null, and SetLastCellUnFinished then throws on
    /// an empty wordList.
    /// </summary>
    public void CheckGameFinishAtBegin()
    {
        Cell c = null;
        foreach (var tempC in allCells)
        {
            if (!tempC.isShown)
            {
                c = tempC;
            }
        }

        if (c == null)
        {
            SetLastCellUnFinished();
        }
    }

    public virtual void SetLastCellUnFinished()
    {
        // Only the first cell of the last word is hidden and its letter cleared. The word is
        // marked unfound so it can be answered again.
        var lastC = wordList[wordList.Count - 1].cellList[0];
        wordList[wordList.Count - 1].hasFind = false;
        lastC.isShown = false;
        lastC.letterText.text = string.Empty;
        lastC.AnswerImageAni.SetTrigger("Hide");
        lastC.transform.SetParent(cellNotShowTrans);
    }

    /// <summary>
    /// Returns the first unfound word in list order, or an empty string when all words are found.
    /// </summary>
    public virtual string FindAnUnSolvedAnswer()
    {
        foreach (var w in wordList)
        {
            if (!w.hasFind)
            {
                return w.answer;
            }
        }

        return string.Empty;
    }

    public virtual bool CanInitFirstWord(string fromWhere = "default")
    {
        return false;
    }

    public virtual void AnswerCheckQueue(string word)
    {
        if (!CheckAnswer(word))
        {
            WrongAnswerOperation();
        }
    }

    /// <summary>
    /// Increments the per-level wrong count that CheckAnswer resets on a new match, breaks any
    /// combo, and opens the tutorial guide for butterfly levels 0 and 2 while their flags are
    /// unset.
    /// </summary>
    protected virtual void WrongAnswerOperation()
    {
        AppFacade.Instance.GetDataManager().PlayerData.WordWrongTimes++;
        WrongAnswer?.Invoke();
        if (_comboManager != null)
        {
            _comboManager.BreakCombo();
        }
        if (AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex == 0 &&
            !CPlayerPrefs.GetBool("noviceguidance_catchbutterfly", false))
        {
            LevelMaster.instance.userGuide.InitUserGuide(UserGuide.GuideType.CatchGuide);
        }
        if (AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex == 2 &&
            !CPlayerPrefs.GetBool("noviceguidance_flyinbutterfly", false))
        {
            LevelMaster.instance.userGuide.InitUserGuide(UserGuide.GuideType.FlyInGuide);
        }
    }

    /// <summary>
    /// Blocks input before anything else so no further answers arrive, then clears saved progress
    /// because the level is done.
    /// </summary>
    public virtual void GameComplete()
    {
        isLevelFinish = true;
        endTime = DateTime.Now;
        SetForbidenImage(true);
        _pan.lineDrawer.canControl = false;

        ClearLevelProgress();

        _pan.ReportWordList(gameLevelData.word);
        // The play time excludes out-of-focus time. It is clamped at zero and truncated to whole
        // seconds for the report.
        TimeSpan ts = endTime - startTime - uselessTime;
        if (ts < TimeSpan.Zero)
        {
            ts = TimeSpan.Zero;
        }

        BQAnalyse.PostUserPassLevel_new(startTime, endTime);
        BQAnalyReport.LevelPass(Const.WIN, (int) ts.TotalSeconds, bonusWordCount, openShopTimes, Conjunction, watchVideoCount,
            leftMove, leftbutterfly);
    }

    public void UpLoadNotLevelPassEvent()
    {
        // endTime is set only in GameComplete, so the span here runs to the current time, less the
        // time out of focus as in GameComplete.
        TimeSpan ts = DateTime.Now - startTime - uselessTime;
        if (ts < TimeSpan.Zero)
        {
            ts = TimeSpan.Zero;
        }

        BQAnalyReport.LevelPass(Const.DONTWIN, (int) ts.TotalSeconds, bonusWordCount, openShopTimes, Conjunction, watchVideoCount,
            leftMove, leftbutterfly);
    }

    public void UpLoadFailPassEvent()
    {
        TimeSpan ts = DateTime.Now - startTime - uselessTime;
        if (ts < TimeSpan.Zero)
        {
            ts = TimeSpan.Zero;
        }

        BQAnalyReport.LevelPass(Const.FAIL, (int) ts.TotalSeconds, bonusWordCount, openShopTimes, Conjunction, watchVideoCount,
            leftMove, leftbutterfly);
    }

    /// <summary>
    /// Losing focus records the moment, and regaining it adds the gap. Losing focus at t and
    /// returning at t+30s adds 30 seconds to uselessTime.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            if (LoseFocusTime != DateTime.MinValue)
            {
                uselessTime = uselessTime + (DateTime.Now - LoseFocusTime);
                LoseFocusTime = DateTime.MinValue;
            }
            else
            {
                LoseFocusTime = DateTime.MinValue;
            }
        }
        else
        {
            LoseFocusTime = DateTime.Now;
        }
    }

    public Boolean IsGameFinish()
    {
        return isLevelFinish;
    }

    protected virtual void CheckComplete()
    {
        CheckLastWord();
    }

    private int FoundWordsCount()
    {
        int count = 0;
        foreach (var w in wordList)
        {
            if (w.hasFind)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Runs only while exactly one word is unfound and no hint animation is playing. Each such call
    /// schedules another check in 5 seconds, so the hint repeats until the word is found. It also
    /// skips while the specific-hint skill is active.
    /// </summary>
    void CheckLastWord()
    {
        //判定是否满足最后一个单词的触发条件
        if (FoundWordsCount() + 1 == wordList.Count && !duringLastWordAnimation)
        {
            Timer.Schedule(this, 5f, () => { CheckLastWord(); });
            foreach (Word w in wordList)
            {
                if (!w.hasFind && !_skillManager._specificHint.isActive)
                {
                    StartCoroutine(LastWordAni(w.cellList));
                }
            }
        }
    }

    /// <summary>
    /// After 1.7 seconds, 0.4 seconds is spread across the cells: 4 cells wait 0.1 seconds each. An
    /// empty list gives an infinite delay but no loop, so nothing animates.
    /// </summary>
    IEnumerator LastWordAni(List<Cell> cellList)
    {
        duringLastWordAnimation = true;
        yield return new WaitForSeconds(1.7f);
        float eachDelay = 0.4f / cellList.Count;
        Sound.instance.Play(Sound.Others.LastWord);
        foreach (var cell in cellList)
        {
            yield return new WaitForSeconds(eachDelay);
            if (!_skillManager._specificHint.isActive && !isLevelFinish)
                cell.DoSliderAnim();
        }

        duringLastWordAnimation = false;
    }

    /// <summary>
    /// Groups cells by row for the staggered show animation.
    /// </summary>
    void AddToYIndexDictionary(Cell cell)
    {
        if (cellsYIndexDictionary.ContainsKey(cell.row))
        {
            cellsYIndexDictionary[cell.row].Add(cell);
        }
        else
        {
            List<Cell> c = new List<Cell>();
            c.Add(cell);
            cellsYIndexDictionary.Add(cell.row, c);
        }
    }

    public List<Cell> GetUnShowedCells()
    {
        List<Cell> result = new List<Cell>();
        foreach (var c in allCells)
        {
            if (!c.isShown)
            {
                result.Add(c);
            }
        }

        return result;
    }

    /// <summary>
    /// Picks up to count distinct hidden cells at random, removing each pick so it cannot repeat.
    /// It returns fewer when not enough cells are hidden, and none when count is zero or less.
    /// </summary>
    public List<Cell> GetHintCells(int count)
    {
        List<Cell> result = new List<Cell>();
        var list = GetUnShowedCells();
        for (int i = 0; i < count; i++)
        {
            if (list.Count > 0)
            {
                var o = list[Random.Range(0, list.Count)];
                list.Remove(o);
                result.Add(o);
            }
        }

        return result;
    }

    public virtual void NewFindCellOperation(Cell cell)
    {
        List<Cell> l = new List<Cell>();
        l.Add(cell);
        NewFindCellOperation(l);
    }

    /// <summary>
    /// Marks cells shown and reparents them, then finds words that are now complete and shows their
    /// preview cells. Score, combo and the progress save follow.
    /// </summary>
    public virtual void NewFindCellOperation(List<Cell> cells)
    {
        foreach (var c in cells)
        {
            c.isShown = true;
            c.transform.SetParent(cellShowTrans);
        }
        //检测新找到的单词
        CheckNewFindWord();
        //新单词逻辑、预览单词检查
        if (newFindWordList.Count > 0)
        {
            foreach (var w in newFindWordList)
            {
                w.ShowPreCells();
            }
        }

        // StartCoroutine runs the body up to its first yield at once, so score and combo are
        // updated before SaveLevelProgress.
        StartCoroutine(NewFindWordLateUpdateCor());
        SaveLevelProgress();
    }

    private IEnumerator NewFindWordLateUpdateCor()
    {
        NewFindWordLateUpdateFunc();
        yield return null;
    }

    /// <summary>
    /// Adds one point per newly completed word and passes the same count to the combo manager.
    /// </summary>
    public virtual void NewFindWordLateUpdateFunc()
    {
        if (newFindWordList.Count > 0)
        {
            AppFacade.Instance.GetDataManager().ScoreData.PlayerScore += newFindWordList.Count;
            _comboManager.Combo(newFindWordList.Count);
        }
    }

    public List<Cell> GetAllCells()
    {
        return allCells;
    }

    public List<Word> GetWordList()
    {
        return wordList;
    }

    public List<Word> GetUnFinishWord()
    {
        List<Word> result = new List<Word>();
        foreach (var w in wordList)
        {
            if (!w.hasFind)
            {
                result.Add(w);
            }
        }

        return result;
    }

    /// <summary>
    /// Integer percentage rounded down: 3 of 7 words gives 42. An empty word list divides by zero
    /// and throws.
    /// </summary>
    public int GetCheckoutSchedule()
    {
        int sum = wordList.Count;
        int finished = 0;
        foreach (var w in wordList)
        {
            if (w.hasFind)
            {
                finished++;
            }
        }

        return finished * 100 / sum;
    }

    public virtual int GetButterflySchedule()
    {
        return -1;
    }

    //完成度
    public int GetCompleteness()
    {
        List<Word> wordList = this.wordList.FindAll(x => { return x.hasFind == true; });
        // Rounds down to a multiple of ten: 3 of 7 is 42.85, divided by 10 and truncated to 4,
        // giving 40.
        int result = (int) (((float) wordList.Count / (float) this.wordList.Count) * 100 / 10) * 10;
        return result;
    }

    /// <summary>
    /// Row keys are sorted ascending so rows appear top to bottom. After 0.6 seconds each row
    /// animates with 0.03 seconds between rows, so 8 rows take about 0.24 seconds more before the
    /// pan letters appear.
    /// </summary>
    IEnumerator TriggerCellShowAni()
    {
        List<int> tempIntList = new List<int>();
        foreach (int y in cellsYIndexDictionary.Keys)
        {
            tempIntList.Add(y);
        }

        tempIntList.Sort();
        yield return new WaitForSeconds(0.6f);
        foreach (int y in tempIntList)
        {
            for (int i = 0; i < cellsYIndexDictionary[y].Count; i++)
            {
                cellsYIndexDictionary[y][i].CellShowAni();
            }

            yield return new WaitForSeconds(0.03f);
        }

        _pan.PlayLetterAppearAni();
    }

    /// <summary>
    /// Empty progress hooks. NewFindCellOperation calls SaveLevelProgress and GameComplete calls
    /// ClearLevelProgress.
    /// </summary>
    protected virtual void GetLevelProgress()
    {
    }

    protected virtual void SaveLevelProgress()
    {
    }

    protected virtual void ClearLevelProgress()
    {
    }

    protected virtual void CreateLevelProgress()
    {
    }

    public virtual void OnUseHint(int itemId, HintPayType payType)
    {
    }

    public virtual void OnExitGame()
    {
    }

    /// <summary>
    /// Called by CheckNewFindWord for each newly completed answer, with isBonus left false.
    /// </summary>
    protected virtual void OnNewWord(string word, bool isBonus = false)
    {
    }

    public virtual int GetWrongCombo()
    {
        return 0;
    }
}
