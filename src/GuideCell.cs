/*
 * Drives one letter cell of the guide grid. It reveals the letter by flying its text in from a
 * preview or hint source, lands it with a scale pulse and turns on the answer colour. It can also
 * carry a coin star that pays out when the word is found. Animate and HintAnimate both finish in
 * OnMoveToComplete, which leads to OnScaleUpComplete and ShowColor, so the landing is shared. The
 * cell listens for the pass-level shake from Start until OnDestroy removes the listener.
 */
using DG.Tweening;
using EventUtil;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BetaLog;
public class GuideCell : MonoBehaviour
{
    [Header("基础参数")]
    public string letter = null;
    public Text letterText = null;
    public bool isShown = false;
    public bool isMain = true;
    /// <summary>
    /// ShowCoin sets this. SetShown pays out and clears it, while SetHintShown and
    /// ShowColorProgress clear it without paying, so each ShowCoin credits at most one coin.
    /// </summary>
    public bool isCoin = false;
    public bool hasButterfly = false;
    public int cellIndex = 0;
    public int lineIndex;
    public int row = 0;
    public int col = 0;
    public float _cellSize = 0;
    public Image image = null;

    [Header("动画效果参数")]
    public  Image star = null;
    /// <summary>
    /// ShowColorProgress reads this. When it is empty, this cell plays its own answer animation;
    /// otherwise only the overlapping cells marked isMain do.
    /// </summary>
    public List<Cell> overLappingCell = new List<Cell>();
    public Sprite blackBoxSprite;
    public Sprite whiteBoxSprite;
    public Animator ani = null;
    public GameObject flyEffect = null;
    public GameObject downEffect = null;
    public GameObject multiDownEffect = null;
    public Image AnswerImage;
    public Image ShinkImage = null;
    public GameObject multiHintEffect = null;
    public GameObject specificEffect = null;
    public GameObject specificSelectEffect = null;
    public RectTransform coinImageRect = null;
    public RectTransform AnswerImageRect = null;
    public RectTransform ShinkImageRect = null;
    public Transform TextPreviewTrans = null;
    public GameObject rubyFly;
    public Transform rubyBalance;
    public Transform flyMidTrans;
    public Animator AnswerImageAni = null;
    /// <summary>
    /// CellPunch snaps back here before every punch, so a punch started during another one does not
    /// shift the cell's resting spot.
    /// </summary>
    public Vector3 originCellLocalPosition = Vector3.zero;
    /// <summary>
    /// The flying letter settles to this scale. HintAnimate overwrites it with the letter's current
    /// scale, and OnMoveToComplete pulses to 1.5 times it before OnScaleUpComplete returns to it.
    /// </summary>
    public Vector3 originLetterScale = Vector3.one;
    Vector3 originLetterRotation = Vector3.zero;
    HintType _hintType;
    Tweener letterTweener = null;
    bool isSpecificStatus;

    /// <summary>
    /// Divided by 128 to give a world-space y offset, so the letter lands 1/128 ≈ 0.0078 units
    /// below the cell's position.
    /// </summary>
    const float letterTextOffset = -1;

    void Start()
    {
        ShowLetter_TestFunc();
        EventDispatcher.AddEventListener(GlobalEvents.PassLevelItemShake, 
                                         PassLevelShake);
    }

    public void ShowCoin(float delay)
    {
        isCoin = true;
        // The star appears after 1 + cellIndex × delay seconds; for example, cellIndex 3 with
        // delay 0.2 gives 1.6 s.
        StartCoroutine(ShowStar(cellIndex,delay));
    }

    public IEnumerator GetCoin(int cellIndex)
    { 
        yield return new WaitForSeconds(cellIndex*0.1f);
        star.gameObject.SetActive(false);
        GameObject go = Instantiate(rubyFly);
        go.transform.position = transform.position;
        go.transform.localScale = 0.5f*Vector3.one;
        // The coin flies to rubyBalance in 0.3 s while a parallel tween shrinks it from 0.5 to 0.2
        // scale. On arrival it shrinks to zero in 0.15 s and is destroyed.
        go.transform.DOMove(rubyBalance.position,0.3f).OnComplete(()=>{
            go.transform.DOScale(Vector3.zero,0.15f).OnComplete(()=>{Destroy(go);});
        });
        go.transform.DOScale(0.2f*Vector3.one,0.3f);
        // One coin is credited and logged as a word-coin reward at the current level as soon as
        // the flight starts, not when it arrives.
        AppFacade.Instance.GetDataManager().CurrencyData.CreditBalance(1);
        AppFacade.Instance.GetDataManager().PropStatisticsData.AddReward(
            PropStatisticsData.RewardLocation.coin_word, 0, 0, 0, 1, true,
            AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel);
        Sound.instance.Play(Sound.Others.GetCoin,1);
    }

    private void ShowLetter_TestFunc()
    {
        if (DevelopmentOnly.lettershown)
        {
            if (!string.IsNullOrEmpty(letter))
            {
                letterText.text = letter;
                letterText.color = Color.green;
            }
        }
    }

    private void PassLevelShake()
    {
        // The Animator is switched off so it cannot overwrite the rotation. Rotation is zeroed so
        // the 15-degree z punch (3 s, 10 vibrations) swings around upright.
        this.ani.enabled = false;
        transform.localRotation = Quaternion.Euler(Vector3.zero);
        transform.DOPunchRotation(new Vector3(0, 0, 15), 3, 10,1).SetEase(Ease.InOutQuad);
    }

    private void OnDestroy()
    {
        EventDispatcher.RemoveEventListener(GlobalEvents.PassLevelItemShake, 
                                            PassLevelShake);
    }

    public void DoSliderAnim() {
        AnswerImageAni.SetTrigger("ShowSlider");
        ani.SetTrigger("showbigger");
    }

    IEnumerator ShowStar(int index, float delay)
    {
        yield return new WaitForSeconds(1 + index * delay);
        star.gameObject.SetActive(true);
        Sound.instance.Play(Sound.Others.CoinWord, 1);
    }

    public void CellShowAni()
    {
        ani.SetTrigger("Show");
        CellAssist();
    }

    public void AnswerAnimate(int count)
    {
        // The answer colour shows at once while the flight waits count × 0.1 s; for example, count
        // 5 waits 0.5 s, which staggers the letters of a word.
        ShowColor();
        StartCoroutine(AnswerAnimateCor(count * 0.1f));
    }
    IEnumerator AnswerAnimateCor(float delay)
    {
        yield return new WaitForSeconds(delay);
        Animate();
    }

    public void Animate()
    {
        isShown = true;
        // For the flight the letter is reparented to flyMidTrans and starts at the preview's
        // position and scale. It follows a Catmull-Rom curve through a point that
        // CUtils.GetMiddlePoint bends off the straight line, and lands at the offset cell centre
        // after 0.2 s.
        Vector3 beginPosition = TextPreviewTrans.position;
        letterText.color = Color.white;
        Vector3 middlePoint = CUtils.GetMiddlePoint(beginPosition,
                                                    transform.position, 
                                                    -0.3f);
        Vector3[] waypoint = { beginPosition, middlePoint, transform.position + new Vector3(0, letterTextOffset / 128f, 0) };
        ShowText();
        letterText.transform.SetParent(flyMidTrans);
        letterText.transform.position = beginPosition;
        letterText.transform.localScale = TextPreviewTrans.localScale;
        letterText.transform.DOPath(waypoint, 0.2f, PathType.CatmullRom).OnComplete(OnMoveToComplete);
        letterText.transform.DOScale(originLetterScale, 0.2f);
    }

    void OnMoveToComplete()
    {
        // Reattaches the letter to the cell, rotates it back over 0.1 s and pulses it to 1.5× over
        // 0.2 s. The answer colour turns on 0.1 s in, separately from the scale tween.
        letterText.transform.SetParent(transform);
        letterText.transform.DORotate(originLetterRotation, 0.1f);
        letterText.transform.SetParent(transform);
        letterText.transform.DOScale(originLetterScale * 1.5f, 0.2f).OnComplete(OnScaleUpComplete);

        Timer.Schedule(this, 0.1f, () =>
        {
            ShowColor();
        });
    }

    void OnScaleUpComplete()
    {
        letterText.transform.DOScale(originLetterScale, 0.2f);
        letterText.GetComponent<Animator>().enabled = false;
        if (_hintType == HintType.NormalHint)
        {
            downEffect.SetActive(true);
        }
    }

    public void ShowHint(Transform _trans)
    {
        StartCoroutine(HintAnimate(_trans));
        isShown = true;
    }
    public void ShowHint(Transform _trans,HintType type)
    {
        _hintType = type;
        StartCoroutine(HintAnimate(_trans,type));
        isShown = true;
    }

    public IEnumerator HintAnimate(Transform _trans, HintType type = HintType.NormalHint)
    {
        // The 0.2 s wait comes first. The letter's scale and rotation are captured after it, as
        // the values OnMoveToComplete restores.
        yield return new WaitForSeconds(0.2f);
        Vector3 beginPosition = _trans.position;
        letterText.color = Color.white;
        originLetterScale = letterText.transform.localScale;
        originLetterRotation = letterText.transform.localEulerAngles;
        Vector3 middlePoint = CUtils.GetMiddlePoint(beginPosition,
                                                   transform.position,
                                                   -0.3f);
        Vector3[] waypoint = { middlePoint,
                              transform.position + new Vector3(0,letterTextOffset / 128f, 0) };
        ShowText();
        // A temporary holder is created at the midpoint under this cell. The letter, flipped to
        // -180° at double scale, rides on it in a straight line to the landing point in 0.3 s
        // while it unflips and shrinks to 1.2× the captured scale.
        GameObject toGo = new GameObject("toGO");
        Transform toGoTransform = toGo.transform;
        toGoTransform.SetParent(transform);
        toGoTransform.localScale = Vector3.one;
        toGoTransform.position = middlePoint;
        letterText.transform.SetParent(toGoTransform);
        letterText.transform.position = toGoTransform.position;
        letterText.transform.DORotate(new Vector3(0, 0, -180), 0);
        letterText.transform.localScale = Vector3.one * 2;

        GameObject tempEffectGo;
        toGo.transform.DOPath(waypoint, 0.3f, PathType.Linear).OnComplete(OnMoveToComplete);
        // Non-normal hints use multiHintEffect plus multiDownEffect. A normal hint uses flyEffect
        // here and gets downEffect later, in OnScaleUpComplete.
        if (type != HintType.NormalHint)
        {
            multiHintEffect.SetActive(true);
            tempEffectGo = multiHintEffect;
            multiDownEffect.SetActive(true);
        }
        else
        {
            flyEffect.SetActive(true);
            tempEffectGo = flyEffect;
        }
        Timer.Schedule(this, 0.8f, () =>
        {
            if (tempEffectGo != null)
            {
                // The effect is moved back under the cell and hidden before the holder is
                // destroyed at 0.8 s; otherwise it would be destroyed with its parent. The letter
                // has already left the holder at 0.3 s in OnMoveToComplete.
                tempEffectGo.transform.SetParent(transform);
                tempEffectGo.SetActive(false);
            }
            Destroy(toGo);
        });
        letterText.transform.DOScale(originLetterScale * 1.2f, 0.3f);
        letterTweener = letterText.transform.DORotate(new Vector3(0, 0, 0), 0.3f);
        tempEffectGo.SetActive(true);
        tempEffectGo.transform.position = transform.position;
        tempEffectGo.transform.SetParent(toGoTransform);
        tempEffectGo.transform.localPosition = Vector3.zero - new Vector3(0,0,100);
        tempEffectGo.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// The cellIndex parameter, not the field, sets the payout stagger of 0.1 s per index. Its
    /// default of 0 means no delay.
    /// </summary>
    public void SetShown(int cellIndex = 0)
    {
        isShown = true;
        if (isCoin)
        {
            isCoin = false;
            StartCoroutine(GetCoin(cellIndex));
        }
    }

    public void SetHintShown()
    {
        isShown = true;
        if (isCoin)
        {
            isCoin = false;
            star.gameObject.SetActive(false);
        }
    }


    public void ShowText()
    {
        isShown = true;
        letterText.text = letter;
    }
    public void HideText()
    {
        letterText.text = string.Empty;
    }

    public void ShowColorProgress()
    {
        if (overLappingCell.Count == 0)
        {
            AnswerImageAni.SetTrigger("Show");
        }
        else {
            for (int i = 0; i < overLappingCell.Count; i++) {

                if (overLappingCell[i].isMain) {
                    overLappingCell[i].AnswerImageAni.SetTrigger("Show");
                    
                }
            }
            
        }

        isCoin = false;
        star.gameObject.SetActive(false);
        letterText.DOColor(Color.white, 0.5f);
    }

    public void ShowColor()
    {
        AnswerImageAni.SetTrigger("Show");
        letterText.DOColor(Color.white, 0.5f);
    }

    public void CellPunch(bool isHorizontal = true)
    {
        transform.localPosition = originCellLocalPosition;
        if (isHorizontal)
        {
            transform.DOPunchPosition(new Vector3(5f, 0, 0), 1f, 10, 1);
        }
        else {
            transform.DOPunchPosition(new Vector3(0, 5f, 0), 1f, 10, 1);
        }
    }

    void CellAssist()
    {
        if (ConsoleManager._instacne.ShowAssistAnswer)
        {
            letterText.text = letter;
            letterText.color = Color.green;
        }
    }
}
