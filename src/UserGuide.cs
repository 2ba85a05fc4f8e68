/*
 * Shows one tutorial overlay at a time and locks or unlocks line drawing to match. InitUserGuide
 * closes whatever overlay is open, records the previous and new type, and loads the chosen type's
 * prefab from Resources only on first use. It caches that instance in its own field and in
 * guideObjects, gives it the screen targets it needs, and activates it. Catch and fly-in overlays
 * get the word lists stored by SetUserGuidElements, so that call must come first. The final mask
 * state is published to StaticUI, and ClearAll destroys every cached instance so later requests
 * load fresh prefabs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UserGuide : MonoBehaviour
{
    public enum GuideType
    {
        None,
        CatchGuide,
        FlyInGuide,
        HintAndShuffleGuide,
        Hint2Guide,
        SuperHintGuide,
        BonusGuide,
        HintButterflyGuide,
        CoinButterflyGuide,
        MoveButterflyGuide,
        DailyWordGuide,
    }

    /// <summary>
    /// Set to the outgoing guideTypeStatus on every InitUserGuide call, including a repeat of the
    /// same type.
    /// </summary>
    private UserGuide.GuideType previousTypeStatus;
    private UserGuide.GuideType guideTypeStatus;

    public const int GuideFirstLevel = 0;
    public const int GuideShuffleAndHint = 2;
    public const int GuideRemoveAds = 3;
    public const int GuideChallengeWord = 4;
    public const int GuideBonus = 5;
    public const int GuideNewSubworld = 6;
    public const int GuideBonusBan = 7;

    /// <summary>
    /// The overlay opened by the last InitUserGuide call; closed through its NoviceGuide component
    /// when another type is requested.
    /// </summary>
    GameObject guideGameObject;

    public Material[] ChangeLayerMaterial;

    /// <summary>
    /// Owns every overlay instantiated so far, whatever its type, so ClearAll can destroy them all
    /// in one pass.
    /// </summary>
    List<GameObject> guideObjects = new List<GameObject>();
    private GameObject CatchGuide;
    private GameObject FlyInGuide;
    private GameObject HintAndShuffleGuide;
    private GameObject Hint2Guide;
    private GameObject SuperHintGuide;
    private GameObject BonusGuide;
    private GameObject HintButterflyGuide;
    private GameObject CoinButterflyGuide;
    private GameObject MoveButterflyGuide;
    private GameObject DailyWordGuide;


    private const string CatchGuidePath = @"userguide/CatchGuide";
    private const string FlyInGuidePath = @"userguide/CatchGuide";
    private const string ShuffleHintGuidePath = @"userguide/ShuffleHint";
    private const string Hint2GuidePath = @"userguide/Hint2Guide";
    private const string SuperHintGuidePath = @"userguide/SuperHintGuide";
    private const string BonusGuidePath = @"userguide/Bonus";
    private const string HintButterflyGuidePath = @"userguide/HintButterflyGuide";
    private const string CoinButterflyGuidePath = @"userguide/CoinButterflyGuide";
    private const string MoveButterflyGuidePath = @"userguide/MoveButterflyGuide";
    private const string DailyWordGuidePath = @"userguide/DailyWordGuide";

    public RawImage maskImage;
    public LevelMaster _levelMaster;
    public Pan _pan;
    public SkillManager _skillManager;

    private List<Word> wordList;
    private List<string> currentLevelAnswerList;
    public Transform normalHintTransform;
    public Transform shuffleTransform;
    public Transform MultiHinTransform;
    public Transform confirmBoxYesTrans;
    public Transform statusPanelTrans;
    public Button confirmBoxCancelButton;
    public Transform rubyBalanceTrans;
    public Transform extraWordIconTrans;
    public Transform specificHintTrans;
    public Transform statusPanel;
    public Transform butterflyIcon;
    public ExtraWordComponent _extraWord;
    public MultiHint multiHint;
    /// <summary>
    /// 聚光灯部分的image
    /// </summary>
    public Image SourceHint2Image;
    public Canvas DrawLineCanvas;
    bool m_showingReduceMove;

    /// <summary>
    /// Keeps references to the caller's lists rather than copies; they are handed to
    /// CatchGuide.InitData, so call this before requesting CatchGuide or FlyInGuide.
    /// </summary>
    public void SetUserGuidElements(List<Word> wordList, List<string> currentLevelAnswerList)
    {
        this.wordList = wordList;
        this.currentLevelAnswerList = currentLevelAnswerList;
    }

    /// <summary>
    /// Unity defers Destroy until the end of the frame; the per-type fields are nulled so the next
    /// InitUserGuide instantiates a new prefab instead of reusing a destroyed one. guideGameObject
    /// and the recorded types are left as they are.
    /// </summary>
    public void ClearAll()
    {
        foreach (GameObject item in guideObjects)
        {
            Destroy(item);
        }
        CatchGuide = null;
        FlyInGuide = null;
        HintAndShuffleGuide = null;
        Hint2Guide = null;
        SuperHintGuide = null;
        BonusGuide = null;
        HintButterflyGuide = null;
        CoinButterflyGuide = null;
        MoveButterflyGuide = null;
        DailyWordGuide = null;

        guideObjects.Clear();
    }

    public void InitUserGuide(UserGuide.GuideType type)
    {
        // CanInitUserGuide always returns true, so this guard never stops a request.
        if (!CanInitUserGuide(type))
        {
            return;
        }

        // After ClearAll this field still refers to a destroyed object, and Unity's overloaded ==
        // then treats it as null, so nothing is closed. Each overlay prefab must carry a
        // NoviceGuide component, or the GetComponent call below returns null and throws.
        if (guideGameObject != null)
        {
            GameObject bef = guideGameObject;
            // The reference is dropped before closing, so requesting the same type again closes
            // the instance and then reopens it, while the cached instance stays available for
            // reuse.
            this.guideGameObject = null;
            bef.GetComponent<NoviceGuide>().CloseBaseBoard();
        }

        this.previousTypeStatus = this.guideTypeStatus;
        this.guideTypeStatus = type;
        switch (type)
        {
            // None hands control back: drawing is unlocked and the mask hidden. The forbidden
            // image is cleared unless ButterFlyLevelIndex equals 30, in which case it is left
            // untouched.
            case UserGuide.GuideType.None:
                this._pan.lineDrawer.canControl = true;
                if (AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex != 30)
                    this._levelMaster.gamePtr.SetForbidenImage(false);
                this.maskImage.enabled = false;
                break;
            case UserGuide.GuideType.CatchGuide:
                {
                    // The mask is made fully transparent here. It is enabled only inside the step
                    // check below, so for later steps it keeps whatever enabled state it had
                    // before.
                    maskImage.SetColorAlpha(0);
                    if (this.CatchGuide == null)
                    {
                        // If the prefab is missing, Resources.Load gives null and Instantiate
                        // throws.
                        this.CatchGuide = Instantiate(Resources.Load(CatchGuidePath) as GameObject, base.transform);
                        guideObjects.Add(this.CatchGuide);
                    }
                    guideGameObject = this.CatchGuide;
                    var catchGuide = this.guideGameObject.GetComponent<CatchGuide>();
                    catchGuide.statusPanel = statusPanel;
                    catchGuide.butterflyIcon = butterflyIcon;

                    // The catch guide only restarts while its step index is 0, 1 or 2. At 3 or
                    // more the overlay is left as it is and no new guide starts.
                    if (catchGuide.GetStepIndex() < 3)
                    {
                        this.maskImage.enabled = true;
                        catchGuide.ResetAnimatorStatus();
                        this.guideGameObject.SetActive(true);
                        catchGuide.arrowTarget = this.statusPanelTrans;
                        catchGuide.SetImage(this.maskImage);
                        // FindAnUnSolvedAnswer picks the answer the guide demonstrates, together
                        // with the stored word lists and the layer-change materials.
                        catchGuide.InitData(this._pan, this._levelMaster.gamePtr.FindAnUnSolvedAnswer(), this.wordList, this.currentLevelAnswerList,ChangeLayerMaterial);
                        catchGuide.StartGuide();
                    }
                    break;
                }
            // Loads the same prefab path as CatchGuide but keeps its own cached instance. It only
            // runs while the step index is 0 or 1, and unlike the button guides it leaves line
            // drawing enabled.
            case UserGuide.GuideType.FlyInGuide:
                {
                    this.maskImage.enabled = true;
                    maskImage.SetColorAlpha(0);
                    if (this.FlyInGuide == null)
                    {
                        this.FlyInGuide = Instantiate(Resources.Load(FlyInGuidePath) as GameObject, base.transform);
                        guideObjects.Add(this.FlyInGuide);
                    }
                    guideGameObject = this.FlyInGuide;
                    var catchGuide = this.guideGameObject.GetComponent<CatchGuide>();
                    if (catchGuide.GetStepIndex() <= 1)
                    {
                        catchGuide.ResetAnimatorStatus();
                        this.guideGameObject.SetActive(true);
                        catchGuide.arrowTarget = this.statusPanelTrans;
                        catchGuide.SetImage(this.maskImage);
                        catchGuide.InitData(this._pan, this._levelMaster.gamePtr.FindAnUnSolvedAnswer(), this.wordList, this.currentLevelAnswerList, ChangeLayerMaterial);
                        catchGuide.StartFlyInGuide();
                    }
                    break;
                }
            case UserGuide.GuideType.HintAndShuffleGuide:
                {
                    this.maskImage.enabled = true;
                    // The button guides all dim the screen at 0.6 alpha and disable drawing, so
                    // the player can only act on the highlighted button.
                    this.maskImage.SetColorAlpha(0.6f);
                    this._pan.lineDrawer.canControl = false;
                    if (HintAndShuffleGuide == null)
                    {
                        HintAndShuffleGuide = Instantiate(Resources.Load(ShuffleHintGuidePath) as GameObject, base.transform);
                        guideObjects.Add(HintAndShuffleGuide);
                    }
                    guideGameObject = HintAndShuffleGuide;
                    var shuffleHintGuide = this.guideGameObject.GetComponent<ShuffleHintGuide>();
                    // Shuffle is pointed at as the left target and the normal hint as the right;
                    // both are assigned before SetPos runs.
                    shuffleHintGuide.leftTarget = this.shuffleTransform;
                    shuffleHintGuide.rightTarget = this.normalHintTransform;
                    shuffleHintGuide.SetPos();
                    this.guideGameObject.SetActive(true);

                    break;
                }
            case UserGuide.GuideType.Hint2Guide:
                {
                    this.maskImage.enabled = true;
                    this.maskImage.SetColorAlpha(0.6f);
                    this._pan.lineDrawer.canControl = false;
                    if (this.Hint2Guide == null)
                    {
                        this.Hint2Guide = Instantiate(Resources.Load(Hint2GuidePath) as GameObject, base.transform);
                        this.guideObjects.Add(this.Hint2Guide);
                    }
                    this.guideGameObject = this.Hint2Guide;
                    var Hint2Guide = this.guideGameObject.GetComponent<Hint2Guide>();
                    // The specific-hint button is the spotlight target for this step.
                    Hint2Guide.targetTrans = this.specificHintTrans;
                    Hint2Guide.SetPos();
                    this.guideGameObject.SetActive(true);

                    break;
                }
            case UserGuide.GuideType.SuperHintGuide:
                {
                    this.maskImage.enabled = true;
                    this.maskImage.SetColorAlpha(0.6f);
                    this._pan.lineDrawer.canControl = false;
                    if (this.SuperHintGuide == null)
                    {
                        this.SuperHintGuide = Instantiate(Resources.Load(SuperHintGuidePath) as GameObject, base.transform);
                        this.guideObjects.Add(this.SuperHintGuide);
                    }
                    this.guideGameObject = this.SuperHintGuide;
                    var SuperHintGuide = this.guideGameObject.GetComponent<SuperHintGuide>();
                    SuperHintGuide.targetPos = this.MultiHinTransform;
                    SuperHintGuide.SetPos();
                    this.guideGameObject.SetActive(true);

                    break;
                }
            case UserGuide.GuideType.BonusGuide:
                {
                    this.maskImage.enabled = true;
                    this.maskImage.SetColorAlpha(0.6f);
                    this._pan.lineDrawer.canControl = false;
                    if (this.BonusGuide == null)
                    {
                        this.BonusGuide = Instantiate(Resources.Load(BonusGuidePath) as GameObject, base.transform);
                        this.guideObjects.Add(this.BonusGuide);
                    }
                    this.guideGameObject = this.BonusGuide;
                    var BonusGuide = this.guideGameObject.GetComponent<BonusGuide>();
                    BonusGuide.targetPos = this.extraWordIconTrans;
                    BonusGuide.SetPos();
                    this.guideGameObject.SetActive(true);

                    break;
                }
            case UserGuide.GuideType.HintButterflyGuide:
                {
                    this.maskImage.enabled = true;
                    this.maskImage.SetColorAlpha(0.6f);
                    // The three butterfly guides receive no target transforms; they are only
                    // instantiated once and activated.
                    this._pan.lineDrawer.canControl = false;
                    if (this.HintButterflyGuide == null)
                    {
                        this.HintButterflyGuide = Instantiate(Resources.Load(HintButterflyGuidePath) as GameObject, base.transform);
                        this.guideObjects.Add(this.HintButterflyGuide);
                    }
                    this.guideGameObject = this.HintButterflyGuide;
                    this.guideGameObject.SetActive(true);

                    break;
                }
            case UserGuide.GuideType.CoinButterflyGuide:
                {
                    this.maskImage.enabled = true;
                    this.maskImage.SetColorAlpha(0.6f);
                    this._pan.lineDrawer.canControl = false;
                    if (this.CoinButterflyGuide == null)
                    {
                        this.CoinButterflyGuide = Instantiate(Resources.Load(CoinButterflyGuidePath) as GameObject, base.transform);
                        this.guideObjects.Add(this.CoinButterflyGuide);
                    }
                    this.guideGameObject = this.CoinButterflyGuide;
                    this.guideGameObject.SetActive(true);

                    break;
                }
            case UserGuide.GuideType.MoveButterflyGuide:
                {
                    this.maskImage.enabled = true;
                    this.maskImage.SetColorAlpha(0.6f);
                    this._pan.lineDrawer.canControl = false;
                    if (this.MoveButterflyGuide == null)
                    {
                        this.MoveButterflyGuide = Instantiate(Resources.Load(MoveButterflyGuidePath) as GameObject, base.transform);
                        this.guideObjects.Add(this.MoveButterflyGuide);
                    }
                    this.guideGameObject = this.MoveButterflyGuide;
                    this.guideGameObject.SetActive(true);

                    break;
                }
            // Names the word to find; like the catch guide's first step it leaves line drawing enabled.
            case UserGuide.GuideType.DailyWordGuide:
                {
                    this.maskImage.enabled = true;
                    this.maskImage.SetColorAlpha(0);
                    this._pan.lineDrawer.canControl = true;
                    if (this.DailyWordGuide == null)
                    {
                        this.DailyWordGuide = Instantiate(Resources.Load(DailyWordGuidePath) as GameObject, base.transform);
                        this.guideObjects.Add(this.DailyWordGuide);
                    }
                    this.guideGameObject = this.DailyWordGuide;
                    this.guideGameObject.GetComponent<DailyWordGuide>().SetText(this._levelMaster.gamePtr.FindAnUnSolvedAnswer());
                    this.guideGameObject.SetActive(true);

                    break;
                }
            // Every defined GuideType has its own case, so this branch runs only for a value cast
            // from outside the enum's range.
            default:
                this.maskImage.enabled = false;
                this._pan.lineDrawer.canControl = true;
                break;
        }

        // Mirrors the mask rather than the requested type. For CatchGuide at step 3 or later it
        // reports the mask state left over from the previous call.
        MonoSingleton<StaticUI>.Instance.isUserGuideShowing = maskImage.enabled;
    }
    
    public bool CanInitUserGuide(UserGuide.GuideType type)
    {
        return true;
    }

    /// <summary>
    /// Returns m_showingReduceMove, which defaults to false.
    /// </summary>
    public bool needForbiddenDrawline()
    {
        return m_showingReduceMove;
    }
}
