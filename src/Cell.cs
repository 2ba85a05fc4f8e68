/*
 * Drives one answer-grid letter cell: it holds the cell's letter, shown and coin state, and runs
 * the effects that reveal it. A found word calls AnswerAnimate or Animate, and a hint calls
 * ShowHint. In both cases the letter text is reparented, tweened along a path into the cell, then
 * handed back to the cell by OnMoveToComplete and OnScaleUpComplete. Coin cells show a star
 * through ShowCoin and pay one coin through SetShown and GetCoin. Particle effects are borrowed
 * from ObjectPool and returned on timers. The cell subscribes to the pass-level shake event in
 * Start and unsubscribes in OnDestroy, so both must stay paired.
 */
using UnityEngine;

using DG.Tweening;

using System.Collections;

using UnityEngine.UI;
using System.Collections.Generic;

public class Cell : MonoBehaviour
{
    [Header("基础参数")]
    public string letter;
    public Text letterText;
    public bool isMain = true;
    /// <summary>
    /// Cells sharing this grid position with other words; when non-empty, ShowColorProgress
    /// triggers the answer animation on the main ones in this list rather than on this cell.
    /// </summary>
    public List<Cell> overLappingCell = new List<Cell>();

    public bool isShown = false;
    public bool isCoin;
    public bool hasFlower;
    [HideInInspector]
    public HintButterflyEntity butterFly;
    [HideInInspector]
    public ItemEntity itemEntity;
    public Transform butterflyContainNode;
    [HideInInspector]
    public PreCell preCell;
    public int cellIndex;
    public int lineIndex;

    public int row;
    public int col;
    public float _cellSize;
    public Image image;

    [Header("动画效果参数")]

    public Image star;
    public GameObject coinGuide;

    public Sprite blackBoxSprite;
    public Sprite whiteBoxSprite;

    public Animator ani;

    private GameObject flyEffect;
    private GameObject downEffect;
    private GameObject multiDownEffect;

    public Image AnswerImage;
    public Image ShinkImage;
    public Image LastwordImage;

    private GameObject multiHintEffect;

    private GameObject specificEffect;
    private GameObject specificSelectEffect;

    public RectTransform AnswerImageRect;
    public RectTransform ShinkImageRect;
    public RectTransform LastwordImageRect;



    public Transform TextPreviewTrans;

    public GameObject rubyFly;
    public Transform rubyBalance;

    public Transform flyMidTrans;

    public Animator AnswerImageAni;

    public Vector3 originCellLocalPosition;
    public Vector3 originCellWorldPosition;
    public Vector3 originLetterScale;
    Vector3 originLetterRotation;
    /// <summary>
    /// Set only by the two-argument ShowHint; the one-argument overload leaves the previous value,
    /// which OnScaleUpComplete then reads.
    /// </summary>
    HintType _hintType;
    /// <summary>
    /// Divided by 128 below, so the letter lands 1/128 of a world unit below the cell centre.
    /// </summary>
    const float letterTextOffset = -1f;

    Tweener letterTweener;
    [HideInInspector]
    public Tweener cellPunchTween;

    bool isSpecificStatus;


    /// <summary>
    /// The listener added here is removed in OnDestroy, so a destroyed cell is never called by the
    /// shake event.
    /// </summary>
    private void Start()
    {
        ShowLetter_TestFunc();
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.PassLevelItemShake, PassLevelShake);
    }
    public void ShowCoin(float delay)
    {
        isCoin = true;
        // The star delay comes from the cellIndex field, not from an argument: with delay 0.12,
        // cell 2 shows its star at 1 + 2 × 0.12 = 1.24 s.
        StartCoroutine(ShowStar(cellIndex, delay));
    }
    /// <summary>
    /// 获取奖励金币
    /// </summary>
    /// <returns></returns>
    public IEnumerator GetCoin(int cellIndex)
    {
        // Staggers the payout by cellIndex × 0.1 s, so cell 3 of a word pays 0.3 s after the event
        // fires; each cell credits exactly one coin.
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.AddCoinAtOnce);
        yield return new WaitForSeconds(cellIndex * 0.1f);
        star.gameObject.SetActive(false);
        var go = Instantiate(rubyFly);

        go.transform.position = transform.position;
        go.transform.localScale = 0.5f * Vector3.one;
        // The coin shrinks to 0.2 scale while it flies for 0.3 s, then collapses to zero over 0.15
        // s and is destroyed.
        go.transform.DOMove(rubyBalance.position, 0.3f).OnComplete(() =>
        {
            go.transform.DOScale(Vector3.zero, 0.15f).OnComplete(() =>
            {
                Destroy(go);
            });
        });
        go.transform.DOScale(0.2f * Vector3.one, 0.3f);
        AppFacade.Instance.GetDataManager().CurrencyData.CreditBalance(1);
        AppFacade.Instance.GetDataManager().PropStatisticsData.AddReward(PropStatisticsData.RewardLocation.coin_word, 0, 0, 0, 1, true, AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel, 0, string.Empty, string.Empty, string.Empty);
        Sound.instance.Play(Sound.Others.GetCoin);
        // Waits until the fly and shrink tweens (0.45 s in total) have finished before reporting
        // that the coin has been added.
        yield return new WaitForSeconds(0.5f);
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.AddCoinFinished);
    }


    void ShowLetter_TestFunc()
    {
        if (DevelopmentOnly.lettershown && !string.IsNullOrEmpty(letter))
        {
            letterText.text = letter;
            letterText.color = Color.green;
        }
    }

    void PassLevelShake()
    {
        // The animator is turned off first, because it would otherwise overwrite the rotation
        // punch every frame.
        ani.enabled = false;
        transform.localRotation = Quaternion.Euler(Vector3.zero);
        // Swings up to 15 degrees about the z axis for 3 s with 10 vibrations, starting from a
        // zeroed rotation.
        transform.DOPunchRotation(new Vector3(0, 0, 15f), 3f, 10, 1f).SetEase(Ease.InOutQuad);
    }

    private void OnDestroy()
    {
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.PassLevelItemShake, PassLevelShake);
    }

    public void DoSliderAnim()
    {
        AnswerImageAni.SetTrigger("ShowSlider");

        ani.SetTrigger("showbigger");
    }
    IEnumerator ShowStar(int index, float delay)
    {
        yield return new WaitForSeconds(1 + index * delay);
        star.gameObject.SetActive(true);
        Sound.instance.Play(Sound.Others.CoinWord);
    }
    public void CellShowAni()
    {
        ani.SetTrigger("Show");
        CellAssist();
    }
    public void AnswerAnimate(int count)
    {
        // Stops a running CellPunch shake where it stands, without completing it, so its position
        // offset doesn't fight the incoming letter.
        if (cellPunchTween != null)
        {
            cellPunchTween.Kill(false);
        }

        ShowColor();
        // Staggers the letters of a word: the letter at count 4 starts flying 0.4 s after the
        // first.
        StartCoroutine(AnswerAnimateCor(count * 0.1f));
    }
    IEnumerator AnswerAnimateCor(float delay)
    {
        yield return new WaitForSeconds(delay);
        Animate();
    }

    public void Animate()
    {
        Animate(TextPreviewTrans.position);
    }

    /// <summary>
    /// 字母飞到答案格
    /// </summary>
    /// <param name="beginPosition">飞入位置</param>
    public void Animate(Vector3 beginPosition)
    {
        isShown = true;
        letterText.color = Color.white;
        var middlePoint = CUtils.GetMiddlePoint(beginPosition, transform.position, -0.3f);
        Vector3[] waypoint = new Vector3[3] { beginPosition, middlePoint, transform.position + new Vector3(0, letterTextOffset / 128f, 0) };
        ShowText();
        letterText.transform.SetParent(flyMidTrans);
        letterText.transform.position = beginPosition;
        letterText.transform.localScale = TextPreviewTrans.localScale;
        letterText.transform.DOPath(waypoint, 0.2f, PathType.CatmullRom, PathMode.Full3D).OnComplete(OnMoveToComplete);
        letterText.transform.DOScale(originLetterScale, 0.2f);
    }

    void OnMoveToComplete()
    {
        // Hands the letter back to the cell after its flight (from flyMidTrans or from the
        // temporary hint parent), so later tweens work in the cell's space.
        letterText.transform.SetParent(transform);
        letterText.transform.DORotate(originLetterRotation, 0.1f);


        letterText.transform.SetParent(transform);
        // Overshoots to 1.5 times the resting scale; OnScaleUpComplete then settles it back to 1×.
        letterText.transform.DOScale(originLetterScale * 1.5f, 0.2f).OnComplete(OnScaleUpComplete);

        Timer.Schedule(this, 0.1f, () =>
        {
            ShowColor();
        });

    }
    void OnScaleUpComplete()
    {
        letterText.transform.DOScale(originLetterScale, 0.2f);
        // The letter's own animator is disabled here, so it can't override the scale tween.
        letterText.transform.GetComponent<Animator>().enabled = false;

        if (_hintType == HintType.NormalHint)
        {
            downEffect = ObjectPool.instance.HintDownEffectPool.Allocate();
            downEffect.SetActive(true);
            downEffect.transform.SetParent(transform);
            downEffect.transform.localPosition = Vector3.zero;
            // The pooled down effect lives 0.5 s; the null check skips recycling if the field was
            // already cleared.
            Timer.Schedule(this, 0.5f, () =>
            {
                if (downEffect != null)
                {
                    ObjectPool.instance.HintDownEffectPool.Recycle(downEffect);
                    downEffect = null;
                }
            });
        }
    }

    public void ShowHint(Transform _trans)
    {
        StartCoroutine(HintAnimate(_trans, HintType.NormalHint));
        isShown = true;
    }

    public void ShowHint(Transform _trans, HintType type)
    {
        _hintType = type;
        StartCoroutine(HintAnimate(_trans, type));
        isShown = true;
    }

    public void EnterSpecificStatus()
    {
        isSpecificStatus = true;
        ActiveSpecificEffect(true);
    }
    public void ActiveSpecificEffect(bool active)
    {
        if (active)
        {
            // Each activation allocates a new pooled effect and keeps only the latest one in
            // specificEffect. The effect is scaled to the cell: a 120-unit cell gives 120 / 80 =
            // 1.5.
            specificEffect = ObjectPool.instance.SpecificNormalEffectPool.Allocate();
            specificEffect.transform.SetParent(transform);
            specificEffect.transform.localPosition = Vector3.zero;
            specificEffect.transform.localScale = Vector3.one * (_cellSize / 80f);
            specificEffect.SetActive(active);
        }
        else
        {
            if (specificEffect != null)
            {
                ObjectPool.instance.SpecificNormalEffectPool.Recycle(specificEffect);
                specificEffect = null;
            }
        }
    }

    public void ExitSpecificHintStatus()
    {
        isSpecificStatus = false;
        ActiveSpecificEffect(false);
    }

    public void SpecificClick()
    {
        if (isSpecificStatus)
        {
            // While specific-hint selection is active, a tap picks this cell for that hint instead
            // of opening the dictionary.
            LevelMaster.instance.gamePtr._skillManager._specificHint.SpecificHintSelect(this);
            if (AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel == 4)
            {
                EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.SelectACell);
            }
        }
        else
        {
            // Collects the answer of every found word whose cells include this one. A cell shared
            // by two found words lists both, and the dialog opens only if at least one was found.
            List<string> answers = new List<string>();
            List<Word> words = LevelMaster.instance.gamePtr.wordList;
            foreach (Word word in words)
            {
                if (!word.hasFind)
                {
                    continue;
                }
                foreach (Cell cell in word.cellList)
                {
                    if (this.Equals(cell))
                    {
                        answers.Add(word.answer);
                    }
                }
            }
            if (answers.Count > 0)
            {
                DictionaryDialog dialog = GD.ShowDialog<DictionaryDialog>("Game/DictionaryDialog", DialogShow.STACK);
                dialog.SetWords(answers.ToArray(), 1);
            }
        }

    }

    /// <summary>
    /// Waits 0.2 s, then builds a temporary "toGO" parent at the curve midpoint, holding the letter
    /// at 2× scale and turned -180°. That parent moves linearly into the cell over 0.3 s while the
    /// letter turns upright and grows to 1.2× its resting scale. OnMoveToComplete reparents the
    /// letter back to the cell at 0.3 s, before toGO is destroyed at 0.8 s, so the letter survives.
    /// </summary>
    public IEnumerator HintAnimate(Transform _trans, HintType type = HintType.NormalHint)
    {
        yield return new WaitForSeconds(0.2f);
        Vector3 beginPosition = _trans.position;
        letterText.color = Color.white;
        // The resting scale and rotation are captured before they are changed below;
        // OnMoveToComplete and OnScaleUpComplete restore them.
        originLetterScale = letterText.transform.localScale;
        originLetterRotation = letterText.transform.localEulerAngles;
        var middlePoint = CUtils.GetMiddlePoint(beginPosition, transform.position, -0.3f);
        Vector3[] waypoint = new Vector3[2] { middlePoint, transform.position + new Vector3(0, letterTextOffset / 128f, 0) };
        ShowText();

        GameObject toGo = new GameObject("toGO");
        Transform toGoTransform = toGo.transform;
        toGoTransform.SetParent(transform);
        toGoTransform.localScale = Vector3.one;
        toGoTransform.position = middlePoint;
        letterText.transform.SetParent(toGoTransform);
        letterText.transform.position = toGoTransform.position;
        letterText.transform.DORotate(new Vector3(0, 0, -180), 0);
        letterText.transform.localScale = Vector3.one * 2;
        toGo.transform.DOPath(waypoint, 0.3f, PathType.Linear, PathMode.Full3D).OnComplete(OnMoveToComplete);

        GameObject tempEffectGo;
        // Non-normal hints use a multi-hint effect plus a down effect sized to the cell (_cellSize
        // / 80); normal hints use only a fly-trail effect.
        if (type != HintType.NormalHint)
        {
            multiHintEffect = ObjectPool.instance.MultiHintEffectPool.Allocate();
            multiHintEffect.SetActive(true);

            tempEffectGo = multiHintEffect;

            multiDownEffect = ObjectPool.instance.MultiHintDownEffectPool.Allocate();
            multiDownEffect.transform.SetParent(transform);
            multiDownEffect.transform.localPosition = Vector3.zero;
            multiDownEffect.transform.localScale = Vector3.one * (_cellSize / 80);
            multiDownEffect.SetActive(true);

        }
        else
        {
            flyEffect = ObjectPool.instance.HintFlyTrailEffectPool.Allocate();
            flyEffect.SetActive(true);
            tempEffectGo = flyEffect;
        }

        // After 0.8 s the effect is detached from toGO and disabled, then returned to the pool
        // that matches the hint type, and toGO is destroyed.
        Timer.Schedule(this, 0.8f, () =>
        {
            if (tempEffectGo != null)
            {
                tempEffectGo.transform.SetParent(transform);
                tempEffectGo.SetActive(false);
            }

            if (tempEffectGo != null)
            {
                if (type != HintType.NormalHint)
                {
                    ObjectPool.instance.MultiHintEffectPool.Recycle(tempEffectGo);
                    multiHintEffect = null;
                    if (multiDownEffect != null)
                    {
                        ObjectPool.instance.MultiHintDownEffectPool.Recycle(multiDownEffect);
                        multiDownEffect = null;
                    }
                }
                else
                {
                    ObjectPool.instance.HintFlyTrailEffectPool.Recycle(tempEffectGo);
                    flyEffect = null;
                }
                tempEffectGo = null;
            }
            Destroy(toGo);
        });
        letterText.transform.DOScale(originLetterScale * 1.2f, 0.3f);

        letterTweener = letterText.transform.DORotate(new Vector3(0, 0, 0), 0.3f);

        tempEffectGo.SetActive(true);
        tempEffectGo.transform.position = transform.position;
        tempEffectGo.transform.SetParent(toGoTransform);
        // Attaches the effect to the moving parent, 100 units along -z, so it travels with the
        // letter.
        tempEffectGo.transform.localPosition = Vector3.zero - new Vector3(0, 0, 100);
        tempEffectGo.transform.localScale = Vector3.one;
    }




    /// <summary>
    /// Marks the cell shown and, for a coin cell, clears the coin flag before paying so that a
    /// second call pays nothing.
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
    /// <summary>
    /// Hint reveals clear a coin cell's star without paying the coin reward.
    /// </summary>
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

    /// <summary>
    /// Used when restoring saved progress: it reveals the answer colour without the fly animation
    /// and clears any coin star.
    /// </summary>
    public void ShowColorProgress()
    {
        if (overLappingCell.Count == 0)
        {
            AnswerImageAni.SetTrigger("Show");
        }
        else
        {
            for (int i = 0; i < overLappingCell.Count; i++)
            {
                if (overLappingCell[i].isMain)
                {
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

    /// <summary>
    /// Moves the cell under cellShowTrans, then shakes it 5 units along the chosen axis for 1 s;
    /// AnswerAnimate can cut the shake short.
    /// </summary>
    public void CellPunch(bool isHorizontal = true)
    {
        transform.SetParent(LevelMaster.instance.gamePtr.cellShowTrans);
        if (isHorizontal)
        {
            cellPunchTween = transform.DOPunchPosition(new Vector3(5, 0, 0), 1, 10, 1);
        }
        else
        {
            cellPunchTween = transform.DOPunchPosition(new Vector3(0, 5, 0), 1, 10, 1);
        }
    }

    private void CellAssist()
    {
        // A console flag shows the answer letter in green before the cell is found.
        if (ConsoleManager._instacne.ShowAssistAnswer)
        {
            letterText.text = letter;
            letterText.color = Color.green;
        }
    }
}
