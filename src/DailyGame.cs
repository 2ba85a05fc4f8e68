/*
 * Runs the daily challenge level, whose progress is saved per word as a string with one character
 * per cell: '0' hidden, '1' shown, '2' the cell holding the butterfly. On start it restores shown
 * cells and the butterfly's cell from that string, or places a fresh butterfly on the first
 * letter. When found cells include the butterfly's cell, MoveNextLetter walks it forward to the
 * next hidden cell. When its word is finished instead, the butterfly is caught for one coin and
 * sent on to the next hidden cell. Progress is saved after every find and cleared only once the
 * last daily level is won.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class DailyGame : BaseGame {

    /// <summary>
    /// Index 0 is padding so DateTime.Month, which runs 1 to 12, indexes the name directly; on the
    /// fifth of March the title reads "March 5".
    /// </summary>
    private string[] monthName =
    {
        string.Empty, "January", "February", "March", "April", "May", "June", "July",
        "August", "September", "October", "November", "December"
    };
    [Header("玩法特有")]
    public DailyProgressBar _dailyProgressComp;
    public GameObject ButterflyGameObject;
    /// <summary>
    /// The butterfly object on the board. flowerCell is the cell it sits on, and that cell also
    /// carries hasFlower.
    /// </summary>
    private GameObject sceneFlower;
    private Cell flowerCell;

    public override void Init() {
        base.Init();
        // Loading comes first because a saved '2' already places the butterfly; the checks below
        // only add one when none was restored.
        LoadLevelProgress();
        levelName.text = monthName[DateTime.Now.Month] + " " + System.DateTime.Now.Day;
        ShowDailyComp();
        if (levelProgress.Length == 0) {
            FirstButterFly();
        }
        else {
            CheckHaveButterfly();
        }
        _dailyProgressComp.Init(gameLevelData);
        CheckGameFinishAtBegin();
        if (!CPlayerPrefs.GetBool("noviceguidance_dailyword", false)) {
            _pan.lineDrawer.canControl = false;
            StartCoroutine(StartGuide());
        }
    }

    private IEnumerator StartGuide() {
        yield return new WaitForSeconds(1f);
        // The guide names the butterfly's word and is done once that word is found.
        string word = FindAnUnSolvedAnswer();
        _userguid.InitUserGuide(UserGuide.GuideType.DailyWordGuide);
        yield return new WaitWhile(() => !wordList.Find(w => w.answer == word).hasFind);
        CPlayerPrefs.SetBool("noviceguidance_dailyword", true);
        _userguid.InitUserGuide(UserGuide.GuideType.None);
    }

    /// <summary>
    /// Hides the first cell of the last word again and marks that word unfound. The cell is flagged
    /// hasFlower so the next save writes '2' there, while the visible butterfly is removed and
    /// flowerCell cleared.
    /// </summary>
    public override void SetLastCellUnFinished() {
        var cell = wordList[wordList.Count - 1].cellList[0];
        wordList[wordList.Count - 1].hasFind = false;
        cell.isShown = false;
        cell.letterText.text = "";
        cell.AnswerImageAni.SetTrigger("Hide");
        cell.transform.SetParent(cellNotShowTrans);
        cell.hasFlower = true;
        flowerCell = null;
        if (sceneFlower != null) {
            Destroy(sceneFlower);
        }
    }

    /// <summary>
    /// Scans every cell for hasFlower; only when none has it does a new butterfly start on the
    /// first letter.
    /// </summary>
    private void CheckHaveButterfly() {
        Cell cell = null;
        foreach (var cell1 in allCells) {
            if (cell1.hasFlower) {
                cell = cell1;
            }
        }
        if (cell==null) {
            FirstButterFly();
        }
    }
    /// <summary>
    /// For each word with a saved string, character j belongs to cell j. A '1' restores the cell as
    /// shown and the first '2' spawns the butterfly there. A '0', any later '2' or a missing
    /// character leaves the cell hidden, as do all cells of words beyond the saved array.
    /// </summary>
    void LoadLevelProgress() {
        GetLevelProgress();
        if (levelProgress == null) {
            CreateLevelProgress();
            return;
        }
        else {
            //读取这个词的进度 并保存到地图上
            if (levelProgress.Length > 0) {
                for (var i = 0; i < wordList.Count; i++) {
                    if (levelProgress.Length > i) {
                        var j = 0;
                        foreach (var cell in wordList[i].cellList) {
                            if (levelProgress[i].Length <= j || levelProgress[i][j] != '1') {
                                if (levelProgress[i].Length > j && levelProgress[i][j] == '2' && sceneFlower == null) {//初始化第一个位置
                                    sceneFlower = Instantiate(ButterflyGameObject);
                                    sceneFlower.GetComponent<Flower>().SetparentTrans(cell.transform);
                                    flowerCell = cell;
                                    cell.hasFlower = true;
                                }
                            }
                            else {
                                cell.SetShown(0);
                                cell.transform.SetParent(cellShowTrans);
                                cell.letterText.text = cell.letter;
                                cell.ShowColorProgress();
                            }
                            j++;
                        }
                    }
                }
            }
            else {
                CreateLevelProgress();
            }
        }
        CheckNewFindWord();
    }
    private void ShowDailyComp() {
        _dailyProgressComp.gameObject.SetActive(true);
    }
    /// <summary>
    /// flowerCell must be set before this runs. The butterfly is caught when every cell of its word
    /// is shown; otherwise it moves forward in allCells order to the next hidden cell, skipping
    /// shown ones. For example, on index 3 with index 4 shown and 5 hidden, it lands on 5. The
    /// search never wraps, so with no hidden cell after it the butterfly does not move.
    /// </summary>
    void MoveNextLetter() {
        Cell cell = null;
        var currIndex = allCells.IndexOf(flowerCell);
        // Cleared up front so the cell the butterfly leaves is not saved as '2'.
        flowerCell.hasFlower = false;
        bool isCatch = false;
        for (int i = 0; i < wordList.Count; i++) {
            if (wordList[i].cellList.Contains(flowerCell)) {
                Cell cell1 = null;
                foreach (var cell2 in wordList[i].cellList) {
                    if (!cell2.isShown) {
                        cell1 = cell2;
                    }
                }
                if (cell1==null) {
                    isCatch = true;
                }
            }
        }
        if (isCatch) {
            ButterflyBeCatched();
        }
        else
        {
            // Each pass advances currIndex before reading, so the search starts at the cell after
            // the butterfly.
            for (var i = 0; i < allCells.Count; i++) {
                if (++currIndex < allCells.Count)
                {
                    var flowerAni = sceneFlower.GetComponent<Animator>();
                    var flowerController = sceneFlower.GetComponent<Flower>();
                    if (!sceneFlower || !flowerAni || !flowerController) {
                        return;

                    }
                    flowerAni.SetTrigger("new");
                    cell = allCells[currIndex];
                    if (cell.isShown) {
                        continue;
                    }
                    flowerController.SetparentTrans(cell.transform.transform);
                    flowerCell = cell;
                    cell.hasFlower = true;
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Moves the butterfly only when the found cell is the one it sits on, then saves so the new
    /// state survives a restart.
    /// </summary>
    public override void NewFindCellOperation(Cell cell) {
        base.NewFindCellOperation(cell);
        if (cell.hasFlower && flowerCell) {
            MoveNextLetter();
        }
        SaveLevelProgress();
    }
    /// <summary>
    /// Moves the butterfly at most once per batch, then saves and checks whether every word is
    /// found.
    /// </summary>
    public override void NewFindCellOperation(List<Cell> cells) {
        base.NewFindCellOperation(cells);
        foreach (var cell in cells) {
            if (cell.hasFlower && flowerCell) {
                MoveNextLetter();
                break;
            }
        }
        SaveLevelProgress();
        CheckComplete();
    }
    protected override void CheckComplete() {
        base.CheckComplete();
        // The level counts as complete once no word is left with hasFind false; an empty word list
        // also passes.
        var unfoundWord = wordList.Find(x => { return x.hasFind == false; });
        if (unfoundWord == null) {
            GameComplete();
        }
    }
    /// <summary>
    /// Only wrong answers are handled here: they raise the wrong-answer count, notify WrongAnswer
    /// listeners and break the current combo.
    /// </summary>
    public override void AnswerCheckQueue(string word) {
        if (!CheckAnswer(word)) {
            AppFacade.Instance.GetDataManager().PlayerData.WordWrongTimes++;
            if (WrongAnswer!=null) {
                WrongAnswer();
            }
            if (_comboManager!=null) {
                _comboManager.BreakCombo();
            }
        }
    }
    public override void GameComplete() {
        StaticUI.Instance.isWinDialogShowing = true;
        base.GameComplete();
        StartCoroutine(OnCompleteCor());
    }

    /// <summary>
    /// Waits an extra 1.5 s while a combo is active, then winDialogDelayTime, then 2.5 s after the
    /// win sound before opening the win dialog. Progress is cleared only when the current level is
    /// the last one.
    /// </summary>
    IEnumerator OnCompleteCor() {
        if (_comboManager.IsComboStatus()) {
            yield return new WaitForSeconds(1.5f);
        }
        yield return new WaitForSeconds(winDialogDelayTime);
        if (AppFacade.Instance.GetDataManager().LevelData.IsLastLevel()) {
            ClearLevelProgress();
        }
        Sound.instance.Play(Sound.Others.WinPopup);
        BetaLog.Log.Info("弹出每日挑战win界面", properties: null);
        yield return new WaitForSeconds(2.5f);
        gameAniComp.WinDialogPopupOpt();
        DialogController.instance.ShowDialog(DialogType.DailyRewardWinDialog);
        // A win earns the day's three stars, which the map shows on its return; the next daily
        // game opens the next daily level.
        DateTime today = DateTime.Now;
        CUtils.SetDailyStars(today.Year, today.Month, today.Day, 3);
        AppFacade.Instance.GetDataManager().ProcessData.dailyGetStar = 3;
        AppFacade.Instance.GetDataManager().LevelData.DailyLevelIndex++;
        yield return new WaitWhile(DialogController.instance.IsDialogShowing);
        AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync(SceneDefine.MAP_SCENE);
    }

    protected override void GetLevelProgress() {
        base.GetLevelProgress();
        levelProgress = AppFacade.Instance.GetDataManager().LevelData.DailyLevelProgress;
    }
    protected override void ClearLevelProgress() {
        CPlayerPrefs.DeleteKey("Daily_level_progress");
    }
    /// <summary>
    /// Writes the '0'/'1'/'2' string per word. hasFlower takes precedence over isShown, so a shown
    /// cell still carrying the butterfly is saved as '2'.
    /// </summary>
    protected override void SaveLevelProgress() {
        base.SaveLevelProgress();
        List<string> save = new List<string>();
        for (int i = 0; i < wordList.Count; i++) {
            StringBuilder stb = new StringBuilder();
            foreach (var cell in wordList[i].cellList) {
                if (cell.hasFlower)
                {
                    stb.Append('2');
                }
                else {
                    stb.Append(cell.isShown ? '1' : '0');
                }
            }
            save.Add(stb.ToString());
        }
        AppFacade.Instance.GetDataManager().LevelData.DailyLevelProgress = save.ToArray();
    }
    /// <summary>
    /// Clears every butterfly flag, then moves the butterfly to the first hidden cell in allCells
    /// order with the "new" animation. When no hidden cell is left, the butterfly object is
    /// destroyed.
    /// </summary>
    void GoNextWord() {
        foreach (var cell in allCells)
        {
            if (cell.hasFlower) {
                cell.hasFlower = false;
            }
        }
        Cell cell1 = null;

        foreach (var cell in allCells) {
            if (cell.isShown) {
                continue;
            }
            cell1 = cell;
            sceneFlower.GetComponent<Flower>().SetparentTrans(cell.transform.transform);
            sceneFlower.GetComponent<Flower>().AnimatorFly("new");
            flowerCell = cell;
            cell.hasFlower = true;
            break;
        }
        if (cell1 == null) {
            if (sceneFlower!=null) {
                Destroy(sceneFlower);
            }
        }
    }
    /// <summary>
    /// Spawns a flying copy in the top UI group at the board butterfly's position, sized like its
    /// cell, which flies to the progress bar while the board butterfly moves on. The progress step,
    /// coin credit and reward record happen only if both objects exist.
    /// </summary>
    void ButterflyBeCatched() {
        var butterfly = Instantiate(ButterflyGameObject, LevelMaster.instance.HighestUIGroup);
        if (butterfly!=null && sceneFlower != null) {
            butterfly.GetComponent<Flower>().setRect(sceneFlower.transform.parent.GetComponent<RectTransform>());
            butterfly.transform.position = sceneFlower.transform.position;
            butterfly.GetComponent<Flower>().MoveBeCatched(_dailyProgressComp);
            _dailyProgressComp.CatchedButterfly(1);
            GoNextWord();
            AppFacade.Instance.GetDataManager().CurrencyData.CreditBalance(1);

            AppFacade.Instance.GetDataManager().PropStatisticsData.AddReward(PropStatisticsData.RewardLocation.daily_game_catch, 0, 0, 0, 5, true, AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel, 0);
        }
    }
    /// <summary>
    /// Puts the butterfly on the first letter of the first word, so wordList and that word's cells
    /// must not be empty.
    /// </summary>
    void FirstButterFly() {
        sceneFlower = Instantiate(ButterflyGameObject);
        sceneFlower.GetComponent<Flower>().SetparentTrans(wordList[0].cellList[0].transform);
        flowerCell = wordList[0].cellList[0];
        flowerCell.hasFlower = true;
    }
    /// <summary>
    /// Starts a fresh save with one all-'0' string per word, one character per cell.
    /// </summary>
    protected override void CreateLevelProgress() {
        base.CreateLevelProgress();
        List<string> save = new List<string>();
        for (int i = 0; i < wordList.Count; i++) {
            StringBuilder stb = new StringBuilder();
            foreach (var cell in wordList[i].cellList) {
                stb.Append('0');
            }
            save.Add(stb.ToString());
        }
        AppFacade.Instance.GetDataManager().LevelData.DailyLevelProgress = save.ToArray();
    }
}
