/*
 * Walks the player through tracing an answer word on the letter pan and through "got it" boards,
 * with stepIndex choosing the stage. InitData must run first to supply the pan, word lists and
 * highlight materials. StartGuide or StartFlyInGuide then runs the stage that matches stepIndex.
 * The step methods map each answer letter to a pan tile, and OneTurnMove loops a hand along those
 * tiles while DrawLines draws the matching line. stepIndex advances on the UserGuideFinishAStep
 * event, in GotItFunc and in FlyInStep2Guide, so one instance carries progress across calls.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CatchGuide : NoviceGuide
{
    public GameObject sliceWord;

    public GameObject gotitBoard;

    public GameObject flyInGotitBoard;

    public GameObject Hand;

    public List<PanLetter> _panLetterList;

    public Text _AnswerText;

    public Transform arrowTransform;

    public Transform arrowTarget;

    public Transform statusPanel;

    public Transform butterflyIcon;

    public string _AnswerWord = string.Empty;

    /// <summary>
    /// World positions of the pan tiles the hand visits, in answer-letter order;
    /// listScreenPosLetter holds the same tiles in screen space for DrawLines.
    /// </summary>
    private List<Vector3> points = new List<Vector3>();

    private bool isShow;

    /// <summary>
    /// Looping hand tween built by OneTurnMove; the step methods kill it before rebuilding so only
    /// one loop runs.
    /// </summary>
    private Sequence OneTurnSequence;

    private List<string> currentLevelAnswerList;

    private List<Word> wordList;

    private Material[] HighLightMaterial;

    private List<Vector2> listScreenPosLetter = new List<Vector2>();

    private Pan _pan;

    /// <summary>
    /// Stage counter read by StartGuide (0, 1, 2) and StartFlyInGuide (0, 1, with 3 or more
    /// wrapping to 0); any other value makes StartGuide do nothing.
    /// </summary>
    private int stepIndex;

    private void OnEnable()
    {
        // The hand stays invisible until OneTurnMove fades it in.
        Hand.GetComponent<CanvasGroup>().alpha = 0f;
    }

    private void OnFinishStep()
    {
        ++stepIndex;
    }

    public int GetStepIndex()
    {
        return stepIndex;
    }

    public void ResetStepIndex()
    {
        stepIndex = 0;
    }

    private void Start()
    {
        // The listener is added here and removed in OnDestroy, not in OnEnable/OnDisable, so steps
        // keep counting while the object is inactive.
        GetComponent<DrawLines>().canvas = LevelMaster.instance.userGuide.DrawLineCanvas;
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.UserGuideFinishAStep, OnFinishStep);
    }

    private void OnDestroy()
    {
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.UserGuideFinishAStep, OnFinishStep);
    }

    private void OnDisable()
    {
        GetComponent<DrawLines>().DestroyLine();
        // In butterfly mode HideSkills is sent with true here, the opposite of the false the step
        // methods send.
        if (AppFacade.Instance.GetDataManager().LevelData.gameMode == LevelData.GameMode.ButterFly)
        {
            EventUtil.EventDispatcher
                .TriggerEvent(GlobalEvents.HideSkills, true);
        }

        Hand.GetComponent<CanvasGroup>().alpha = 0f;
    }

    /// <summary>
    /// Same teardown as OnDisable for callers that keep the object active; it stops the hand loop
    /// instead of hiding the hand.
    /// </summary>
    public void DisableDepend()
    {
        GetComponent<DrawLines>().DestroyLine();
        if (AppFacade.Instance.GetDataManager().LevelData.gameMode == LevelData.GameMode.ButterFly)
        {
            EventUtil.EventDispatcher
                .TriggerEvent(GlobalEvents.HideSkills, true);
        }

        OneTurnSequence.Kill();
    }

    public void InitData(Pan _pan, string AnswerWord, List<Word> wordList, List<string> currentLevelAnswerList,
        Material[] HighLightMaterial)
    {
        this._pan = _pan;
        _panLetterList = _pan.panLettersList;
        this._AnswerWord = AnswerWord;
        this.wordList = wordList;
        this.currentLevelAnswerList = currentLevelAnswerList;
        this.HighLightMaterial = HighLightMaterial;
        // Puts the arrow on its target, then 115 units lower in the arrow's local space.
        arrowTransform.position = arrowTarget.position;
        arrowTransform.localPosition += new Vector3(0, -115, 0);
    }

    public void ResetAnimatorStatus()
    {
        BaseBoardAni.ResetTrigger("close");
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Stage 0 fixes the pan to _AnswerWord and starts the hand demo; an empty word returns before
    /// any state changes.
    /// </summary>
    private void Step1Guide()
    {
        if (_AnswerWord == string.Empty)
        {
            return;
        }

        _pan.lineDrawer.canControl = true;
        _pan.SetFixedAnswer(_AnswerWord);
        sliceWord.SetActive(true);
        _AnswerText.text = string.Format(Language.Get("Guide_Word1"), _AnswerWord);
        // Stops the previous demo and pending coroutines before the path is rebuilt, so two hand
        // loops never overlap.
        OneTurnSequence.Kill();
        Hand.GetComponent<CanvasGroup>().alpha = 0f;
        StopAllCoroutines();
        isShow = true;
        points.Clear();
        listScreenPosLetter.Clear();
        // Each answer letter, upper-cased, takes the first pan tile with that letter whose
        // position is not already used, so repeated letters land on different tiles: for "ALL"
        // with tiles A, L, L the last letter skips the first L tile. A letter with no free tile is
        // skipped, leaving fewer points than letters.
        for (var i = 0; i < _AnswerWord.Length; i++)
        {
            for (var j = 0; j < _panLetterList.Count; j++)
            {
                var worldPosLetter = _panLetterList[j].transform.position;
                if (_panLetterList[j].letter == (_AnswerWord[i] + string.Empty).ToUpper() &&
                    !points.Contains(worldPosLetter))
                {
                    points.Add(worldPosLetter);
                    var screenPosLetter =
                        Camera.main.WorldToScreenPoint(worldPosLetter);
                    listScreenPosLetter.Add(new Vector2(screenPosLetter.x, screenPosLetter.y));
                    break;
                }
            }

            // Stops once every letter has a tile.
            if (points.Count >= _AnswerWord.Length)
            {
                break;
            }
        }

        // OneTurnMove runs half a second later and reads the points and screen positions built
        // above.
        Timer.Schedule(this, .5f, () => OneTurnMove());
        maskImage.SetColorAlpha(0f);
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.HideSkills, false);
    }

    /// <summary>
    /// Stage 1 raises the status panel, pulls the butterfly icon to z -500, locks line drawing and
    /// shows the "got it" board over a 0.6-alpha mask; GotItFunc leads on to stage 2.
    /// </summary>
    private void Step2Guide()
    {
        LevelMaster.instance.JoinHighestUIGroup(statusPanel);
        butterflyIcon.localPosition = new Vector3(butterflyIcon.localPosition.x, butterflyIcon.localPosition.y, -500);
        sliceWord.SetActive(false);
        gotitBoard.SetActive(true);
        _pan.lineDrawer.canControl = false;

        maskImage.SetColorAlpha(.6f);
    }

    private void Step3Guide()
    {
        // Stage 1's panel and icon changes are undone first, so they are reset even when no
        // unsolved word is left and the method returns early.
        LevelMaster.instance.ResetToParentNode(statusPanel);
        butterflyIcon.localPosition = new Vector3(butterflyIcon.localPosition.x, butterflyIcon.localPosition.y, 0);
        // From here the steps match Step1Guide, but the word is an unsolved answer from the game
        // instead of the one passed to InitData.
        _AnswerWord = LevelMaster.instance.gamePtr.FindAnUnSolvedAnswer();
        if (_AnswerWord == string.Empty)
        {
            return;
        }

        _pan.lineDrawer.canControl = true;
        _pan.SetFixedAnswer(_AnswerWord);
        sliceWord.SetActive(true);
        _AnswerText.text = string.Format(Language.Get("Guide_Word1"), _AnswerWord);
        OneTurnSequence.Kill();
        Hand.GetComponent<CanvasGroup>().alpha = 0f;
        StopAllCoroutines();
        isShow = true;
        points.Clear();
        listScreenPosLetter.Clear();
        for (var i = 0; i < _AnswerWord.Length; i++)
        {
            for (var j = 0; j < _panLetterList.Count; j++)
            {
                var worldPosLetter = _panLetterList[j].transform.position;
                if (_panLetterList[j].letter == (_AnswerWord[i] + string.Empty).ToUpper() &&
                    !points.Contains(worldPosLetter))
                {
                    points.Add(worldPosLetter);
                    var screenPosLetter =
                        Camera.main.WorldToScreenPoint(worldPosLetter);
                    listScreenPosLetter.Add(new Vector2(screenPosLetter.x, screenPosLetter.y));
                    break;
                }
            }

            if (points.Count >= _AnswerWord.Length)
            {
                break;
            }
        }

        Timer.Schedule(this, .5f, () => OneTurnMove());
        maskImage.SetColorAlpha(0f);
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.HideSkills, false);
    }

    public void GotItFunc()
    {
        // Moves from stage 1 to stage 2 and runs it at once.
        OnFinishStep();
        gotitBoard.SetActive(false);
        StartGuide();
    }

    public void FlyInGuideGotItFunc()
    {
        flyInGotitBoard.SetActive(false);
        _pan.lineDrawer.canControl = true;
        // Stores that the fly-in guide was acknowledged, then logs tutorial progress.
        CPlayerPrefs.SetBool("noviceguidance_flyinbutterfly", true);
        GDLog.Tutorial(2);
    }

    public void StartGuide()
    {
        if (stepIndex == 0)
        {
            Step1Guide();
        }
        else if (stepIndex == 1)
        {
            Step2Guide();
        }
        else if (stepIndex == 2)
        {
            Step3Guide();
        }
    }

    public void StartFlyInGuide()
    {
        // The fly-in flow only uses stages 0 and 1, so a counter left at 3 or more by the main
        // flow starts over; a value of 2 runs nothing.
        if (stepIndex >= 3)
        {
            stepIndex = 0;
        }

        if (stepIndex == 0)
        {
            FlyInStep1Guide();
        }
        else if (stepIndex == 1)
        {
            FlyInStep2Guide();
        }
    }

    private void FlyInStep1Guide()
    {
        Step1Guide();
        maskImage.SetColorAlpha(0f);
    }

    private void FlyInStep2Guide()
    {
        // Advances the counter itself, unlike Step2Guide, which relies on GotItFunc, and passes an
        // empty string to clear the pan's fixed answer.
        OnFinishStep();
        _pan.lineDrawer.canControl = false;
        sliceWord.SetActive(false);
        flyInGotitBoard.SetActive(true);
        _pan.SetFixedAnswer(string.Empty);
        maskImage.SetColorAlpha(.6f);
    }

    /// <summary>
    /// Builds and starts the looping demo: the hand fades in over 0.5 s after a 0.05 s delay, moves
    /// linearly through every tile in 3 s and fades out over 0.5 s, so one loop lasts 4.05 s.
    /// </summary>
    public void OneTurnMove()
    {
        var waypoints = points.ToArray();
        for (var _i = 0; _i < points.Count; ++_i)
        {
            waypoints[_i] = points[_i];
        }

        // Draws the guide line through the same tiles in screen space.
        GetComponent<DrawLines>().Draw(listScreenPosLetter);
        // Auto-play is off while the three tweens are created so they don't start on their own
        // before the sequence holds them, then it is switched back on.
        DOTween.defaultAutoPlay = AutoPlay.None;
        OneTurnSequence = DOTween.Sequence();
        var handFadeIn = Hand.GetComponent<CanvasGroup>().DOFade(1f, .5f).SetDelay(.05f);
        var handMove = Hand.transform.DOPath(waypoints, 3f, PathType.Linear);
        var handFadeOut = Hand.GetComponent<CanvasGroup>().DOFade(0f, .5f);
        DOTween.defaultAutoPlay = AutoPlay.All;
        // The sequence loops forever, so OnComplete does not fire and OnKill is what restores
        // auto-play; OnStart puts the hand on the first tile before the first fade.
        OneTurnSequence
            .Append(handFadeIn)
            .Append(handMove)
            .Append(handFadeOut)
            .Play()
            .SetLoops(-1)
            .OnStart(() => { Hand.transform.position = waypoints[0]; }).OnComplete(() =>
            {
                DOTween.defaultAutoPlay = AutoPlay.All;
            })
            .OnKill(() => { DOTween.defaultAutoPlay = AutoPlay.All; });
    }

    private void HighLightNecessaryElement(bool yesOrNot)
    {
        HighlightCurrentWordCells(yesOrNot);
        HighLightPan(yesOrNot);
        HighLightPanLetters(yesOrNot);
    }

    private void HighlightCurrentWordCells(bool yesOfNot)
    {
        var currentWordsCellList = GetCurrentWordCells();
        if (currentWordsCellList != null && currentWordsCellList.Count > 0)
            for (var i = 0; i < currentWordsCellList.Count; i++)
            {
                if (currentWordsCellList[i] == null)
                {
                    continue;
                }

                // The punch tween is killed without completing, so the cell stays where the tween
                // stopped when it is raised into the top UI group.
                if (currentWordsCellList[i].cellPunchTween != null)
                {
                    currentWordsCellList[i].cellPunchTween.Kill(false);
                }

                LevelMaster.instance.JoinHighestUIGroup(currentWordsCellList[i].transform);
            }
        else
            BetaLog.Log.Info("HighlightCurrentWordCells count is zero", null);
    }

    private void HighlightCellBag(Cell cell, bool yesOfNot)
    {
        if (cell != null && cell.gameObject != null)
        {
            var tempBackImage = cell.gameObject.GetComponent<Image>();
            if (tempBackImage != null) tempBackImage.material = yesOfNot ? HighLightMaterial[0] : null;
        }
    }

    private void HighLightCellBackGround(Cell cell, bool yesOfNot)
    {
        if (cell != null && cell.AnswerImage != null) cell.AnswerImage.material = yesOfNot ? HighLightMaterial[0] : null;
    }

    private void HighlightCellText(Cell cell, bool yesOfNot)
    {
        if (cell != null && cell.letterText != null) cell.letterText.material = yesOfNot ? HighLightMaterial[0] : null;
    }

    private void HighLightPan(bool yesOfNot)
    {
        if (_pan != null && _pan.deskImage != null) _pan.deskImage.material = yesOfNot ? HighLightMaterial[0] : null;
    }

    private void HighLightPanLetters(bool yesOfNot)
    {
        if (_pan == null || _pan.panLettersList == null) return;
        for (var i = 0; i < _pan.panLettersList.Count; i++)
            if (_pan.panLettersList[i].letterText != null)
            {
                if (yesOfNot)
                    _pan.panLettersList[i].letterText.material = HighLightMaterial[0];
                else
                    _pan.panLettersList[i].letterText.material = null;
            }
    }

    /// <summary>
    /// Returns the index of _AnswerWord in currentLevelAnswerList by exact, case-sensitive match,
    /// or -1 when it is absent or the list is null.
    /// </summary>
    private int GetCurrentWordPosInDictionary()
    {
        if (currentLevelAnswerList != null)
            for (var i = 0; i < currentLevelAnswerList.Count; i++)
                if (currentLevelAnswerList[i].Equals(_AnswerWord))
                    return i;

        return -1;
    }

    /// <summary>
    /// wordList is indexed with the answer-list position, so the two lists are treated as parallel;
    /// returns null when the word is not found or the index is past the end of wordList.
    /// </summary>
    private List<Cell> GetCurrentWordCells()
    {
        var currentWordsPos = GetCurrentWordPosInDictionary();
        if (currentWordsPos != -1)
        {
            if (wordList.Count >= currentWordsPos + 1)
                return wordList[currentWordsPos].cellList;
            return null;
        }

        return null;
    }
}
