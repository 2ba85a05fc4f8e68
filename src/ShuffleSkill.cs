/*
 * Drives the shuffle skill button. Once the skin loads, it binds to the skinned GameObject: it
 * wires that object's Button to the pan's Shuffle and caches its transform, Animator and the skill
 * and lock images. SetLock and SetUnlock switch between the two visual states. The locked state
 * disables the button and adds a PointerDown EventTrigger whose handler plays a lock sound and
 * wobbles the object. SetLock, SetUnlock and the trigger all read fields set in the skin callback,
 * so they depend on it having run first.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ShuffleSkill : MonoBehaviour
{

	public GameObject _skillImageObject;

	public GameObject _lockImageObject;



	private Button skillButton;

	private Tweener rotateTween;

	private UnityEngine.Transform selfTrans;

	private UnityEngine.Animator selfAni;

	void Start()
	{
        if (SkinManager.instance != null)
        {
            // Setup waits for the skin-loaded callback because the button, images and Animator are
            // taken from the GameObject that SkinManager returns for this component.
            SkinManager.instance.AddLoadedCallback(delegate
            {
                GameObject go = SkinManager.instance.GetGameObject(this);
                if (go != null)
                {
                    selfTrans = go.transform;
                    selfAni = go.GetComponent<UnityEngine.Animator>();
                    GetComponent<AnimationStatus>().animTransform = go.transform;
                    skillButton = go.GetComponent<Button>();
                    skillButton.onClick.AddListener(LevelMaster.instance.gamePtr._pan.Shuffle);
                    // The serialized image references are replaced by the children found under the
                    // skinned object's AniPack node.
                    _skillImageObject = go.transform.Find("AniPack/SkillImage").gameObject;
                    _lockImageObject = go.transform.Find("AniPack/lock").gameObject;
                    LevelMaster.instance.gamePtr._userguid.shuffleTransform = go.transform;
                }

            });

        }
	}

	public void SetLock()
	{
		selfAni.enabled = false;
		_skillImageObject.SetActive(false);
		_lockImageObject.SetActive(true);
		AddTrigger();
		skillButton.interactable = false;
	}

	private void AddTrigger()
	{
		// Only one entry is ever added: an existing EventTrigger is left as is, so repeated
		// SetLock calls don't stack handlers.
		EventTrigger trigger = selfTrans.GetComponent<EventTrigger>();
		if (trigger == null)
		{
			trigger = selfTrans.gameObject.AddComponent<EventTrigger>();
			EventTrigger.Entry entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerDown;
			entry.callback = new EventTrigger.TriggerEvent();
			UnityEngine.Events.UnityAction<BaseEventData> callback = new UnityEngine.Events.UnityAction<BaseEventData>(LockClickFunc);
			entry.callback.AddListener(callback);
			trigger.triggers.Add(entry);
		}
	}

	private void LockClickFunc(BaseEventData data)
	{
		if (selfAni != null && selfTrans != null)
		{
			GDAudio.PlaySound("Word Garden_itemlock");
			// Rotation is zeroed before the punch, on completion and on kill, so cutting one
			// wobble short with another leaves the object upright.
			selfTrans.localRotation = Quaternion.Euler(Vector3.zero);
			if (rotateTween != null)
			{
				rotateTween.Kill(false);
			}
			// Punches 10 degrees about the Z axis over 0.5 seconds with 10 vibrations and
			// elasticity 1.
			rotateTween = selfTrans.DOPunchRotation(Vector3.forward * 10f, 0.5f, 10, 1f).OnComplete(delegate
			{
				selfTrans.localRotation = Quaternion.Euler(Vector3.zero);
			}).OnKill(delegate
			{
				selfTrans.localRotation = Quaternion.Euler(Vector3.zero);
			});
		}
	}

	public void SetUnlock()
	{
		selfAni.enabled = true;
		_skillImageObject.SetActive(true);
		_lockImageObject.SetActive(false);
		skillButton.interactable = true;
		// Removing the trigger lets a later SetLock add a fresh one with its handler.
		EventTrigger trigger = selfTrans.GetComponent<EventTrigger>();
		if (trigger != null)
		{
			Destroy(trigger);
		}
	}
}
