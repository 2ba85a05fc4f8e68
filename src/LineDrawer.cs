/*
 * Turns mouse or touch drags over the round letter pan into a word and draws a line through the
 * chosen letters. Update reads input every frame. A press inside the outer radius arms the drag.
 * Holding the button adds or backtracks letters, each picked as the nearest letter within a ring
 * around the desk image. On release the word goes to the pan for checking, or a single letter
 * counts as a wrong answer. selectedPanLetter and linkedWord change together, BuildPoints turns
 * them plus the finger position into points, and DrawANewLine smooths those into the LineRenderer.
 * ReSetInnerRedis should run once the desk image has its size.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LineDrawer : MonoBehaviour
{
    /// <summary>
    /// Only its count is read here: while it is empty, Update ignores all input.
    /// </summary>
    public List<UnityEngine.Vector3> letterPositions = new List<UnityEngine.Vector3>();
    public Pan _pan;
    public LineDrawerMesh lineDrawMesh;
    /// <summary>
    /// Candidates for the nearest-letter search; its count also decides whether the finger point is
    /// appended to the line.
    /// </summary>
    public List<PanLetter> panLettersList = new List<PanLetter>();
    /// <summary>
    /// Letters in the order they were dragged over; each add or remove also adds or drops one
    /// letter of linkedWord, so the two stay in step.
    /// </summary>
    public List<PanLetter> selectedPanLetter = new List<PanLetter>();
    public List<int> indexes = new List<int>();

    public TextPreview textPreview;
    private LineRenderer _lineRenderer;
    /// <summary>
    /// Fetches the LineRenderer on this object on first use if none was assigned.
    /// </summary>
    public LineRenderer lineRenderer
    {
        get
        {
            if (_lineRenderer == null)
            {
                _lineRenderer = GetComponent<LineRenderer>();
            }
            return _lineRenderer;
        }
        set
        {
            _lineRenderer = value;
        }
    }

    private string linkedWord = string.Empty;

    public List<int> currentIndexes = new List<int>();
    public List<Image> currentImageList = new List<Image>();
    public List<Vector3> points = new List<Vector3>();
    public List<Vector3> positions = new List<Vector3>();
    public List<Text> letterList = new List<Text>();
    /// <summary>
    /// Letters are picked in the ring between INNERRADIUS and OUTERRADIUS, measured in world units
    /// from the desk image centre; ReSetInnerRedis replaces these defaults.
    /// </summary>
    private float OUTERRADIUS = 1.75f;
    private float INNERRADIUS = 0.75f;
    /// <summary>
    /// Set on every press; while false, Update returns before drag and release handling, so a press
    /// outside the pan does nothing until the next press.
    /// </summary>
    private bool isStartInValidArea = false;
    private bool isDragging;
    private Vector3 mousePoint;
    /// <summary>
    /// Set in Awake, so it refers to the LineDrawer that woke most recently.
    /// </summary>
    public static LineDrawer instance;

    private bool _canControl = true;
    /// <summary>
    /// When false, Update returns at once and no input is read.
    /// </summary>
    public bool canControl
    {
        get
        {
            return _canControl;
        }
        set
        {
            _canControl = value;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.sortingLayerName = "MyLineRenderer";
    }

    /// <summary>
    /// Picks an inner radius by letter count, then scales both radii so that OUTERRADIUS equals
    /// half the desk image's world height. Example: a desk 3 units tall gives a ratio of 3 / 2 /
    /// 1.75 ≈ 0.857, so with 6 letters INNERRADIUS ≈ 0.64 and OUTERRADIUS = 1.5. Both radii are
    /// reassigned before scaling, so repeated calls do not compound.
    /// </summary>
    public void ReSetInnerRedis(int letterCount)
    {
        OUTERRADIUS = 1.75f;
        if (letterCount <= 5)
            INNERRADIUS = 0.65f;
        else if (letterCount == 6)
            INNERRADIUS = 0.75f;
        else if (letterCount >= 7)
            INNERRADIUS = 0.85f;

        Vector3[] corners3 = new Vector3[4];
        _pan.deskImage.rectTransform.GetWorldCorners(corners3);
        // GetWorldCorners returns bottom-left, top-left, top-right, bottom-right, so corners 0 and
        // 1 span the image's height.
        float diffY = Mathf.Abs(corners3[0].y - corners3[1].y);
        float ratio = diffY / 2 / 1.75f;

        INNERRADIUS *= ratio;
        OUTERRADIUS *= ratio;
        
        // On screens wider than the design, both radii get one more shared factor from CUtils.
        if (CUtils.IsWiderThanDesign())
        {
            INNERRADIUS *= CUtils.GetScreenRatioToDesign();
            OUTERRADIUS *= CUtils.GetScreenRatioToDesign();
        }
    }

    private DG.Tweening.Tweener fadeOutTweener;

    private DG.Tweening.Tweener fadeColorTweener;

    // Update is called once per frame
    void Update()
    {
        // Input is ignored while control is off, while a dialog or the settings panel is showing,
        // or while no letter positions are set.
        if (!_canControl)
        {
            return;
        }
        if (DialogController.instance != null && DialogController.instance.IsDialogShowing())
            return;
        if (letterPositions.Count == 0)
        {
            return;
        }
        if (MonoSingleton<StaticUI>.Instance.settingPanel.IsShowing())
            return;

        // A press only arms or disarms the drag and resets the line; letters are picked in the
        // held branch below, which also runs on the press frame.
        if (Input.GetMouseButtonDown(0))
        {
            MouseButtonDownFunc();
        }
        if (!isStartInValidArea)
            return;
        if (Input.GetMouseButton(0))
        {
            isDragging = true;
            if (!textPreview.isActiveAndEnabled)
                textPreview.SetActive(true);
            // The world point gets a fixed z of -5, and the distances below are measured in 3D, so
            // this depth enters every radius test.
            mousePoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            mousePoint.z = -5;
            var nearestLetter = GetNearestPanLetter(mousePoint, panLettersList);

            // The first letter may be taken anywhere within OUTERRADIUS, even inside the inner
            // circle; later letters need the finger inside the ring.
            if (selectedPanLetter.Count == 0)
            {
                if (Vector3.Distance(_pan.deskImage.transform.position, mousePoint) <= OUTERRADIUS &&
                    (_pan.GetFixedAnswer().Length == 0 || _pan.GetFixedAnswer()[0].ToString() == nearestLetter.letter))
                {
                    nearestLetter.IsSelected(true);
                    selectedPanLetter.Add(nearestLetter);
                    linkedWord += nearestLetter.letter;
                    Sound.instance.PlaySelectLetter(linkedWord.Length);
                    textPreview.SetWord(linkedWord);
                }
            }

            if (Vector3.Distance(_pan.deskImage.transform.position, mousePoint) <= OUTERRADIUS &&
                Vector3.Distance(_pan.deskImage.transform.position, mousePoint) >= INNERRADIUS)
            {
                // Backtracking: moving onto the second-to-last letter drops the last one. Example:
                // with C, A, T selected, returning to A deselects T and linkedWord goes from CAT
                // to CA.
                if (selectedPanLetter.Count >= 2 && selectedPanLetter[selectedPanLetter.Count - 2] ==
                    nearestLetter)
                {
                    selectedPanLetter[selectedPanLetter.Count - 1].IsSelected(false);
                    selectedPanLetter.RemoveAt(selectedPanLetter.Count - 1);
                    linkedWord = linkedWord.Remove(linkedWord.Length - 1);
                    Sound.instance.PlaySelectLetter(linkedWord.Length);
                    textPreview.SetWord(linkedWord);
                    BuildPoints();
                    DrawANewLine();
                }
                else if (!selectedPanLetter.Contains(nearestLetter))
                {
                    // When the pan has a fixed answer, only the letter equal to its next character
                    // is accepted. Example: with fixed answer CAT and C selected, only an A is
                    // taken; any other letter is ignored without feedback.
                    if (_pan.GetFixedAnswer().Length > 0)
                    {
                        if (selectedPanLetter.Count < _pan.GetFixedAnswer().Length &&
                            _pan.GetFixedAnswer()[selectedPanLetter.Count].ToString() == nearestLetter.letter)
                        {
                            nearestLetter.IsSelected(true);
                            selectedPanLetter.Add(nearestLetter);
                            linkedWord += nearestLetter.letter;
                            Sound.instance.PlaySelectLetter(linkedWord.Length);
                            textPreview.SetWord(linkedWord);
                        }
                    }
                    else
                    {
                        nearestLetter.IsSelected(true);
                        selectedPanLetter.Add(nearestLetter);
                        linkedWord += nearestLetter.letter;
                        Sound.instance.PlaySelectLetter(linkedWord.Length);
                        textPreview.SetWord(linkedWord);
                    }
                }
            }
            // On butterfly level index 0 or 2, while that tutorial is not yet done, selecting any
            // letter switches the guide off; a one-letter release below shows it again.
            if (selectedPanLetter.Count > 0)
            {
                if (AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex == 0 && !CPlayerPrefs.GetBool("noviceguidance_catchbutterfly", false))
                {
                    //新手引導 第一關 抓蝴蝶 完成導引
                    LevelMaster.instance.userGuide.InitUserGuide(UserGuide.GuideType.None);
                }
                if (AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex == 2 && !CPlayerPrefs.GetBool("noviceguidance_flyinbutterfly", false))
                {
                    //新手引導 第三關 飛入瓶中 完成導引
                    LevelMaster.instance.userGuide.InitUserGuide(UserGuide.GuideType.None);
                }
            }
            // Rebuilt on every held frame so the last point of the line follows the finger.
            BuildPoints();
        }
        else if (Input.GetMouseButtonUp(0))
        {
            MouseButtonUpFunc();
            // Words of two or more letters go to the pan, a single letter counts as a wrong
            // answer, and a release with nothing selected only resets.
            if (linkedWord.Length > 1)
            {
                _pan.CheckWord(linkedWord);
            }
            else if (linkedWord.Length == 1)
            {
                LevelMaster.instance.gamePtr.WrongAnswer.Invoke();
                if (AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex == 0 && !CPlayerPrefs.GetBool("noviceguidance_catchbutterfly", false))
                {
                    //新手引導 第一關 抓蝴蝶 重新導引
                    LevelMaster.instance.userGuide.InitUserGuide(UserGuide.GuideType.CatchGuide);
                }
                if (AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex == 2 && !CPlayerPrefs.GetBool("noviceguidance_flyinbutterfly", false))
                {
                    //新手引導 第三關 飛入瓶中 重新導引
                    LevelMaster.instance.userGuide.InitUserGuide(UserGuide.GuideType.FlyInGuide);
                }
            }
            isDragging = false;
            Clear();
            linkedWord = string.Empty;
            textPreview.SetWord(linkedWord);
        }

        // A line needs two points, that is at least one letter plus the finger; otherwise, and on
        // every frame after release, the renderer is emptied.
        if (points.Count >= 2 && isDragging)
        {
            DrawANewLine();
        }
        else
        {
            ClearTheLine();
        }
    }

    /// <summary>
    /// Resets selection, word, preview and line for callers outside the input loop; it takes the
    /// same steps as a release but does not check the word.
    /// </summary>
    public void ClearSelectStatus()
    {
        MouseButtonUpFunc();
        isDragging = false;
        Clear();
        linkedWord = string.Empty;
        _lineRenderer.positionCount = 0;
        textPreview.SetWord(linkedWord);
    }


    private void DrawANewLine()
    {
        // Each segment between consecutive points is split into 16 steps before it is sent to the
        // renderer.
        positions = GetLerpPoints(points.ToArray(), 16);
        lineRenderer.positionCount = positions.Count;
        lineRenderer.SetPositions(positions.ToArray());
    }

    private void ClearTheLine()
    {
        positions.Clear();
        lineRenderer.positionCount = positions.Count;
        lineRenderer.SetPositions(positions.ToArray());
    }

    /// <summary>
    /// Returns smooth + 1 evenly spaced points per segment, both ends included, so every join
    /// appears twice, plus the last point once more. Example: 3 points with smooth 16 give 2 × 17 +
    /// 1 = 35 positions. A single point comes back as a one-element list.
    /// </summary>
    public static List<Vector3> GetLerpPoints(Vector3[] points, int smooth)
    {
        if (points.Length == 1)
        {
            return points.Select(x => x).ToList();
        }
        var curpoints = new List<Vector3>();
        for (int i = 0; i < points.Length - 1; i++)
        {
            Vector3 delta = (points[i + 1] - points[i]) / smooth;
            for (int j = 0; j <= smooth; j++)
            {
                curpoints.Add(points[i] + (delta * j));
            }
        }
        curpoints.Add(points[points.Length - 1]);

        return curpoints;
    }

    /// <summary>
    /// Only turns off the selected look of each letter; Clear empties the list itself.
    /// </summary>
    private void MouseButtonUpFunc()
    {
        if (selectedPanLetter.Count == 0)
            return;
        foreach (PanLetter panLetter in selectedPanLetter)
        {
            panLetter.IsSelected(false);
        }
    }

    /// <summary>
    /// On a focus change the letters are deselected on screen, but selectedPanLetter and linkedWord
    /// stay until the next press or release.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        MouseButtonUpFunc();
    }

    /// <summary>
    /// Decides whether this press starts inside OUTERRADIUS, then resets the selection and line,
    /// stops any running line tweens and restores normalColor on every line material.
    /// </summary>
    private void MouseButtonDownFunc()
    {
        mousePoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mousePoint.z = -5;
        var distance = Vector3.Distance(_pan.deskImage.transform.position, mousePoint);
        if (distance <= OUTERRADIUS)
        {
            isStartInValidArea = true;
        }
        else
        {
            isStartInValidArea = false;
        }
        selectedPanLetter.Clear();
        linkedWord = string.Empty;
        SetLineWidth(0.1f);
        _lineRenderer.positionCount = 0;

        // If a fade-out tween exists, the selection is cleared before the tween is killed;
        // Kill(false) stops the tween without jumping to its end state.
        if (fadeOutTweener != null)
        {
            Clear();
            fadeOutTweener.Kill(false);
        }
        if (fadeColorTweener != null)
            fadeColorTweener.Kill(false);
        for (int i = 0; i < lineRenderer.materials.Length; i++)
        {
            if (lineRenderer.materials[i])
                lineRenderer.materials[i].color = normalColor;
        }
    }

    public void Clear()
    {
        selectedPanLetter.Clear();
    }

    public Color normalColor;

    /// <summary>
    /// A linear scan for the closest letter in world space; the strict comparison keeps the earlier
    /// letter on a tie. Expects a non-empty list.
    /// </summary>
    private PanLetter GetNearestPanLetter(Vector3 point, List<PanLetter> letters)
    {
        var dis = float.MaxValue;
        var nearestIndex = -1;
        for (int i = 0; i < letters.Count; i++)
        {
            var curLetter = letters[i];
            var curDis = Vector3.Distance(point, curLetter.transform.position);
            if (curDis < dis)
            {
                dis = curDis;
                nearestIndex = i;
            }
        }
        return letters[nearestIndex];
    }

    /// <summary>
    /// Points are the selected letters' positions in order, followed by the finger point while at
    /// least one letter is selected and some remain unselected.
    /// </summary>
    private void BuildPoints()
    {
        points.Clear();
        for (int i = 0; i < selectedPanLetter.Count; i++)
        {
            points.Add(selectedPanLetter[i].transform.position);
        }
        if (selectedPanLetter.Count >= 1 || points.Count >= 1 &&
            Vector3.Distance(_pan.deskImage.transform.position, mousePoint) <= OUTERRADIUS &&
            Vector3.Distance(_pan.deskImage.transform.position, mousePoint) >= INNERRADIUS)
        {
            // Once every letter is used, the line ends at the last letter instead of at the
            // finger.
            if (selectedPanLetter.Count < panLettersList.Count)
            {
                points.Add(mousePoint);
            }
        }
    }

    private void SetLineWidth(float width)
    {
        lineRenderer.startWidth = 0.15f;
        lineRenderer.endWidth = 0.15f;
    }
}
