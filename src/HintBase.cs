/*
 * Shared base for the hint buttons. Once skins load it rebinds its UI fields to the skinned
 * object, and it switches the button between a locked look, where clicks only play a shake, and
 * the normal look. Subclasses call SetScriptReference from Awake with their click handler and
 * override InitStatus and CheckHintHalf. A subclass InitStatus reads referenceObj, which only the
 * skin callback sets.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HintBase : SkillBase {
    [HideInInspector]
    public bool isLock = false;
    public  HintHalfComp _hintHalfComp;
    public Text _remainCount;
    public Transform _hintTrans;
    public Text _hint_Cost;
    public Button hintButton;

    public GameObject _skillCountObject,
                      _coinsObject,
                      _skillImageObject,
                      _lockImageObject;
    protected GameObject referenceObj;

    protected int HintId;
    BaseGame _baseGame;
    private Animator _hintAni;

    private Tweener rotateTween;
    public virtual void InitStatus(BaseGame _baseGame)
    {

    }

    /// <summary>
    /// The base version reports no remaining sale time. The hint subclasses return the time left
    /// until their own sale ends.
    /// </summary>
    public virtual System.TimeSpan CheckHintHalf()
    {
        return System.TimeSpan.Zero;
    }

    /// <summary>
    /// Nothing is bound when SkinManager.instance is null. Otherwise, when skins finish loading,
    /// the skinned object for this component replaces the inspector references. Its children are
    /// located by fixed paths under AniPack, and the given action is added to its button.
    /// </summary>
    protected void SetScriptReference(UnityAction action)
    {
        if (SkinManager.instance != null)
        {
            SkinManager.instance.AddLoadedCallback(() =>
            {
                GameObject obj = SkinManager.instance.GetGameObject(this);
                if (obj != null)
                {
                    referenceObj = obj;
                    GetComponent<AnimationStatus>().animTransform = obj.transform;

                    _hintTrans = obj.transform;
                    hintButton = obj.GetComponent<Button>();
                    _hintAni = obj.GetComponent<Animator>();
                    hintButton.onClick.AddListener(action);
                    _skillCountObject = obj.transform.Find("AniPack/remainCount").gameObject;
                    _remainCount = obj.transform.Find("AniPack/remainCount/Text").GetComponent<Text>();
                    _coinsObject = obj.transform.Find(SkinHelper.NormalHintCoinsObjectPath).gameObject;
                    _skillImageObject = obj.transform.Find("AniPack/SkillImage").gameObject;
                    _lockImageObject = obj.transform.Find("AniPack/lock").gameObject;
                    _hint_Cost = _coinsObject.transform.Find("Text").GetComponent<Text>();
                    // Points the sale widget on the same object at the skin's cost text, timer
                    // text and sale panel, so HintHalfComp updates the skinned view.
                    HintHalfComp hintHalfComp = GetComponent<HintHalfComp>();
                    if (hintHalfComp != null)
                    {
                        hintHalfComp.coinCost = obj.transform.Find(SkinHelper.NormalHint_CostTextPath).GetComponent<Text>();
                        hintHalfComp.hintHalfTime = obj.transform.Find("AniPack/RubyBack/HintTime").GetComponent<Text>();
                        hintHalfComp.hintHalfObject = obj.transform.Find("AniPack/RubyBack").gameObject;
                    }
                }
            });
        }
    }
    /// <summary>
    /// Hides the icon, price and count, shows the lock image and stops the button and its animator.
    /// AddTrigger then lets a click on the disabled button still give feedback.
    /// </summary>
    public void SetLock()
    {
        isLock = true;
        _skillImageObject.SetActive(false);
        _coinsObject.SetActive(false);
        _skillCountObject.SetActive(false);
        _lockImageObject.SetActive(true);
        hintButton.interactable = false;
        _hintAni.enabled = false;
        AddTrigger();
    }

    /// <summary>
    /// Adds the trigger only when none exists, so repeated SetLock calls register the click
    /// callback once.
    /// </summary>
    private void AddTrigger()
    {
        EventTrigger trigger = _hintTrans.GetComponent<EventTrigger>();
        if (trigger == null)
        {
            trigger = _hintTrans.gameObject.AddComponent<EventTrigger>();
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerClick;
            entry.callback = new EventTrigger.TriggerEvent();
            UnityAction<BaseEventData> callback = new UnityAction<BaseEventData>(LockClickFunc);
            entry.callback.AddListener(callback);
            trigger.triggers.Add(entry);
        }
    }

    /// <summary>
    /// Resets rotation and kills any running shake before starting a new one, so rapid clicks don't
    /// stack rotations. Both OnComplete and OnKill return the button to zero rotation, whichever
    /// way the tween ends.
    /// </summary>
    private void LockClickFunc(BaseEventData data)
    {
        if (_hintAni != null && _hintTrans!= null)
        {
            GDAudio.PlaySound("Word Garden_itemlock");
            _hintTrans.localRotation = Quaternion.Euler(Vector3.zero);
            if(rotateTween != null)
            {
                rotateTween.Kill(false);
            }
            // Punches 10 degrees around the z axis for 0.5 seconds, with vibrato 10 and elasticity
            // 1.
            rotateTween = _hintTrans.DOPunchRotation(Vector3.forward * 10, 0.5f,10,1).OnComplete(()=>
            {
                _hintTrans.localRotation = Quaternion.Euler(Vector3.zero);
            }).OnKill(()=>
            {
                _hintTrans.localRotation = Quaternion.Euler(Vector3.zero);
            }
            );
        }
    }

    /// <summary>
    /// Reverses SetLock and destroys the click trigger, so the next SetLock adds a fresh one.
    /// </summary>
    public void SetUnlock()
    {
        isLock = false;
        _hintAni.enabled = true;
        _skillImageObject.SetActive(true);
        _coinsObject.SetActive(true);
        _skillCountObject.SetActive(true);
        _lockImageObject.SetActive(false);
        hintButton.interactable = true;
        EventTrigger trigger = _hintTrans.GetComponent<EventTrigger>();
        if (trigger != null)
        {
            Destroy(trigger);
        }
    }
}
