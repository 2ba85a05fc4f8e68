/*
 * Runs the classic level mode on top of BaseGame. It restores or creates saved cell progress,
 * checks typed words against the main answers and then the extra words, and completes the level
 * once every word is found. Progress is saved only for the level where IsLastLevel holds, as one
 * string per word with one character per cell. Completing the level advances the current level,
 * sub-world and world, updates the unlock pointers and shows the win dialog after a delay. Init
 * must run first, because it sets _isLastLevel, which the saving code reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BetaLog;
using UnityEngine;

public class ClassicGame : BaseGame
{
    [Header("玩法特有")]
    public ExtraWordComponent _extraWord;
    public GameObject _extraWordIcon;

    public WinDialog winDialog;

    string _word;

    /// <summary>
    /// Holds the placeholder time that CheckAnswer compares rightWordTime against to tell whether a
    /// correct word has been recorded yet.
    /// </summary>
    System.DateTime tempDateTime = new DateTime(1970, 1, 1);
    System.DateTime rightWordTime = new DateTime(1970, 1, 1);

    bool waitForCalculateFinish = false;

    public override void Init()
    {
        base.Init();

        // Set before LoadLevelProgress, because CreateLevelProgress and SaveLevelProgress return
        // early or skip work when it is false.
        _isLastLevel = AppFacade.Instance.GetDataManager().LevelData.IsLastLevel();


        LoadLevelProgress();

        levelName.text = Language.Get("Common_Text_Level") + " " + AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel;

        ShowExtraWordComp();
        CheckGameFinishAtBegin();
        PerGameInitial.GameBeginningCheck();
    }


    void ShowCoinWord()
    {
        // The coin word is always the last word in wordList. Its stars stagger by 0.6 s divided by
        // its length: five cells give 0.12 s apart.
        bool isPrizeWord = AppFacade.Instance.GetDataManager().LevelData.gameLevelData.starTag == 1;
        if (isPrizeWord && AppFacade.Instance.GetDataManager().LevelData.IsLastLevel())
        {
            foreach (Cell c in wordList[wordList.Count - 1].cellList)
            {
                c.ShowCoin(0.6f / wordList[wordList.Count - 1].cellList.Count);
            }
        }
    }
    /// <summary>
    /// 载入上次进度
    /// </summary>
    void LoadLevelProgress()
    {
        GetLevelProgress();
        if (levelProgress == null)
        {
            ShowCoinWord();
            CreateLevelProgress();
            return;
        }

        // A non-null but empty array is handled like no save: the coin word is shown and a new
        // record is written.
        if (levelProgress.Length > 0)
        {
            for (int i = 0; i < wordList.Count; i++)
            {
                if (levelProgress.Length > i)
                {
                    int j = 0;
                    foreach (Cell c in wordList[i].cellList)
                    {
                        if (levelProgress[i].Length > j && levelProgress[i][j] == '1')
                        {
                            c.SetShown();
                            c.transform.SetParent(cellShowTrans);
                            c.letterText.text = c.letter;
                            c.ShowColorProgress();
                        }
                        else if (levelProgress[i].Length > j && levelProgress[i][j] == '2')
                        {
                            c.ShowCoin(0.6f / wordList[wordList.Count - 1].cellList.Count);
                        }
                        j++;
                    }
                }
            }
        }
        else
        {
            ShowCoinWord();
            CreateLevelProgress();
        }

        // Runs only after cells were restored from a save; both fresh-start paths have already
        // returned or skip it.
        CheckNewFindWord();
    }
    void ShowExtraWordComp()
    {
        _extraWord.Init();

        if (CPlayerPrefs.GetBool("Unlock_ExtraWord"))
            _extraWord.ShowExtraWord(true);
        else
            _extraWord.ShowExtraWord();
    }

    public override void GameComplete()
    {
        // The win-dialog flag is raised before the base completion logic runs, and CheckUnlock
        // then advances the level data before the delayed dialog appears.
        MonoSingleton<StaticUI>.Instance.isWinDialogShowing = true;
        base.GameComplete();
        CheckUnlock();

        StartCoroutine(OnCompleteCor());
    }
    IEnumerator OnCompleteCor()
    {
        // When the last found word paid coins, waits 0.8 s for the coin flights before sliding the
        // UI.
        if (lastWordIsCoin)
        {
            yield return new WaitForSeconds(0.8f);
            gameAniComp.HandleSlideOpt(false, 0);
        }


        if (_isLastLevel)
        {
            // On the frontier level, a running combo adds 1.5 s on top of winDialogDelayTime
            // before the dialog appears.
            if (!_comboManager.IsComboStatus())//最后一关，非combo中
            {
                StartCoroutine(ShowWinDialog());
            }
            else//最后一关，combo中
            {
                yield return new WaitForSeconds(1.5f);
                StartCoroutine(ShowWinDialog());
            }
        }
        else
        {
            // Replayed levels always wait a fixed 1.5 s and open the dialog here directly, without
            // ShowWinDialog.
            winDialogDelayTime = 1.5f;
            yield return new WaitForSeconds(winDialogDelayTime);
            Sound.instance.Play(Sound.Others.WinPopup);
            winDialog.gameObject.SetActive(true);
            gameAniComp.WinDialogPopupOpt();
        }
    }
    IEnumerator ShowWinDialog()
    {
        yield return new WaitForSeconds(winDialogDelayTime);
        Sound.instance.Play(Sound.Others.WinPopup);
        winDialog.gameObject.SetActive(true);
        gameAniComp.WinDialogPopupOpt();
    }

    public override bool CheckAnswer(string word)
    {
        int preWordWrongTimes = 0;
        if (AppFacade.Instance.GetDataManager().PlayerData != null)
        {
            preWordWrongTimes = AppFacade.Instance.GetDataManager().PlayerData.WordWrongTimes;
        }
        bool result = base.CheckAnswer(word);
        if (result)
        {
            if (CUtils.GetContainTargetLevel())
            {
                if (rightWordTime == tempDateTime)
                {
                    rightWordTime = DateTime.Now;
                }
                else
                {
                    rightWordTime = DateTime.Now;
                }
            }
        }
        return result;
    }

    protected override void CheckComplete()
    {
        base.CheckComplete();

        // The level is complete when no word is left unfound; an empty wordList also counts as
        // complete.
        Word w = wordList.Find(x => !x.hasFind);
        if (w == null)
        {
            GameComplete();
        }
    }
    public override void AnswerCheckQueue(string word)
    {
        // The extra-word list is checked only when the main answers reject the word, and the
        // wrong-answer path runs only when both reject it.
        if (CheckAnswer(word) == false && CheckExtraWordAnswer(word) == false)
        {
            WrongAnswerOperation();
        }
    }

    /// <summary>
    /// Returns true for any word in the level's extra list, even one already found, so a repeat
    /// plays the repeat sound instead of counting as wrong. Newly found extra words are recorded by
    /// their list index.
    /// </summary>
    public bool CheckExtraWordAnswer(string word)
    {
        int index = gameLevelData.extraWordList.IndexOf(word);
        if (index != -1)
        {
            if (_extraWord.CheckIfWordHasFind(word))
            {
                Sound.instance.Play(Sound.Others.Repeat);
                ExistAnswer?.Invoke();
            }
            else
            {
                Sound.instance.Play(Sound.Others.Match);
                extraWordHasFindIndex.Add(index);
                RightAnswer?.Invoke();
                PerGameInitial.FindExtraWord();

            }
            return true;
        }


        return false;
    }

    protected override void GetLevelProgress()
    {
        base.GetLevelProgress();
        // Saved progress is read only for the level where IsLastLevel holds; any other level gets
        // null and starts fresh.
        if (AppFacade.Instance.GetDataManager().LevelData.IsLastLevel())
        {
            levelProgress = AppFacade.Instance.GetDataManager().LevelData.LevelProgress;
        }
        else
        {
            levelProgress = null;
        }
    }

    protected override void ClearLevelProgress()
    {
        Log.Error("clear level progress");
        CPlayerPrefs.DeleteKey("level_progress");
    }

    protected override void SaveLevelProgress()
    {
        base.SaveLevelProgress();
        // Uses the same encoding LoadLevelProgress reads. The coin check comes first, so an unpaid
        // coin cell is saved as '2' whether or not it is shown.
        if (_isLastLevel)
        {
            List<string> levelProgressStr = new List<string>();
            for (int i = 0; i < wordList.Count; i++)
            {
                StringBuilder wordFind = new StringBuilder();
                foreach (Cell c in wordList[i].cellList)
                {
                    if (c.isCoin)
                    {
                        wordFind.Append('2');
                    }
                    else
                    {
                        wordFind.Append(c.isShown ? '1' : '0');
                    }
                }
                levelProgressStr.Add(wordFind.ToString());
            }
            AppFacade.Instance.GetDataManager().LevelData.LevelProgress = levelProgressStr.ToArray();
        }
    }

    public override void NewFindCellOperation(List<Cell> cells)
    {
        base.NewFindCellOperation(cells);
        CheckComplete();
    }

    /// <summary>
    /// Returns before calling the base method when the level is not the frontier, so replayed
    /// levels never write a progress record.
    /// </summary>
    protected override void CreateLevelProgress()
    {
        if (!_isLastLevel) return;
        base.CreateLevelProgress();

        List<string> levelProgressStr = new List<string>();
        for (int i = 0; i < wordList.Count; i++)
        {
            StringBuilder wordFind = new StringBuilder();
            foreach (Cell c in wordList[i].cellList)
            {
                if (c.isCoin)
                {
                    wordFind.Append('2');
                }
                else
                {
                    wordFind.Append(c.isShown ? '1' : '0');
                }
            }
            levelProgressStr.Add(wordFind.ToString());
        }
        AppFacade.Instance.GetDataManager().LevelData.LevelProgress = levelProgressStr.ToArray();
    }

    void CheckUnlock()
    {
        // The static flags for WinDialog are set before the early return, so they stay current
        // even after every level has been passed.
        WinDialog.isSubWorldLastLevel = AppFacade.Instance.GetDataManager().LevelData.IsSubWorldLastLevel();
        WinDialog.isLastLevel = AppFacade.Instance.GetDataManager().LevelData.IsLastLevel();
        if (AppFacade.Instance.GetDataManager().LevelData.HasPassAllLevel())
        {
            return;
        }
        int subWorld = AppFacade.Instance.GetDataManager().LevelData.CurrentSubWorld;
        int world = AppFacade.Instance.GetDataManager().LevelData.CurrentWorld;
        int level = AppFacade.Instance.GetDataManager().LevelData.CurrentLevel;
        // Captured before the level indices change below, so it describes the level that was just
        // completed.
        bool isLastLevel = AppFacade.Instance.GetDataManager().LevelData.IsLastLevel();
        int maxLevelCount = AppFacade.Instance.GetDataManager().WordData.wordLib.GetGameLevelCount(world, subWorld);
        // Wraps within the sub-world: with 10 levels, finishing level 9 gives level 0 and moves to
        // the next sub-world. Sub-worlds wrap modulo 5, and leaving sub-world 4 also moves to the
        // next world.
        AppFacade.Instance.GetDataManager().LevelData.CurrentLevel = (level + 1) % maxLevelCount;
        if (level == maxLevelCount - 1)//当前子界面进行到最后一关
        {
            AppFacade.Instance.GetDataManager().LevelData.CurrentSubWorld = (subWorld + 1) % Const.NUM_SUBWORLD;
            if (subWorld == 4)
            {
                AppFacade.Instance.GetDataManager().LevelData.CurrentWorld += 1;
            }
            AppFacade.Instance.GetResourceManager().LoadNextBackGroundTexutre();
        }

        if (isLastLevel)//当前关最后一关
        {
            // The unlock pointers copy the already-advanced current position, so they point at the
            // next level to play.
            AppFacade.Instance.GetDataManager().LevelData.UnlockedWorld = AppFacade.Instance.GetDataManager().LevelData.CurrentWorld;
            AppFacade.Instance.GetDataManager().LevelData.UnlockedSubWorld = AppFacade.Instance.GetDataManager().LevelData.CurrentSubWorld;
            AppFacade.Instance.GetDataManager().LevelData.UnlockedLevel = AppFacade.Instance.GetDataManager().LevelData.CurrentLevel;
            AppFacade.Instance.GetDataManager().LevelData.IsDynamicLevel = false;
            AppFacade.Instance.GetDataManager().LevelData.CurrentLevelType = LevelData.LevelType.Default;
            AppFacade.Instance.GetDataManager().PlayerData.CompleteLevelPerDay++;

            if (!AppFacade.Instance.GetDataManager().PlayerData.IsButterflyStart && AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel >= AppFacade.Instance.GetDataManager().ButterflyData.UnlockLevel)
            {
                AppFacade.Instance.GetDataManager().PlayerData.IsButterflyStart = true;
            }

            // ButterflyUnlockSubworld is set to 0 only once: when it is still negative and the
            // level just completed, which is CurrentAbsUnlockLevel minus 1, equals
            // FirstUnlockLevel.
            if (AppFacade.Instance.GetDataManager().PlayerData.IsButterflyStart && AppFacade.Instance.GetDataManager().LevelData.ButterflyUnlockSubworld < 0 && (AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel - 1) == AppFacade.Instance.GetDataManager().ButterflyData.FirstUnlockLevel)
            {
                AppFacade.Instance.GetDataManager().LevelData.ButterflyUnlockSubworld = 0;
            }
        }
    }
}
