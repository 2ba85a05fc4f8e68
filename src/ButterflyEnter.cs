/*
 * Controls the butterfly mode entry button on the main map, showing unlocked and total subworld
 * counts and a new-unlock flag. Start subscribes to two events and fills the content at once only
 * when the unlock level is passed and the stored clicked flag is set. OnDestroy removes both
 * listeners. When a subworld unlock completes, the content refreshes after 0.2 s and the guide
 * object appears after 1.5 s. Click clears the new-unlock flag and enters the butterfly map.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using EventUtil;

public class ButterflyEnter : MonoBehaviour {

	private const string Key_ButterflyEnterBtnClicked = "ButterflyEnterBtnClicked";

	public GameObject GuideObject;

	public GameObject newUnlockFlag;

	public Text unlockSubworld;
	public Text totalSubworld;

	void Start() {
		EventDispatcher.AddEventListener("UnlockNewSubwordCompleteButterfly", OnUnlockNewSubwordComplete);

		bool btnClicked = UPlayerPrefs.GetBool (Key_ButterflyEnterBtnClicked, false);
		// With FirstUnlockLevel 20, content fills from CurrentAbsUnlockLevel 21 on, and only if
		// the stored clicked flag is true.
		if (AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel - 1 >= AppFacade.Instance.GetDataManager().ButterflyData.FirstUnlockLevel &&  btnClicked) {
			UpdateContent ();
		}

		EventDispatcher.AddEventListener(GlobalEvents.ButterflyUnlockSubworld, UpdateContent);
	}

	void OnDestroy() {
		EventDispatcher.RemoveEventListener("UnlockNewSubwordCompleteButterfly", OnUnlockNewSubwordComplete);
		EventDispatcher.RemoveEventListener(GlobalEvents.ButterflyUnlockSubworld, UpdateContent);
	}

	void OnUnlockNewSubwordComplete() {
		Timer.Schedule (this, 0.2f, () => {
			UpdateContent();
		});
		StartCoroutine(HandEvent());
	}

	IEnumerator HandEvent() {
		yield return new WaitForSeconds(1.5f);
		GuideObject.SetActive(true);
	}

	void Update() {

	}

	void UpdateContent() {
		int subWorldTotalCount = AppFacade.Instance.GetDataManager().LevelData.ButterflyTotalSubworlds;
		int unlockIndex = AppFacade.Instance.GetDataManager().LevelData.ButterflyUnlockSubworld;
		// Clamped to the last subworld: unlock index 5 with 5 subworlds shows "5" of "5".
		if(unlockIndex >= subWorldTotalCount){
			unlockIndex = subWorldTotalCount - 1;
		}

		unlockSubworld.text = "" + (unlockIndex +1);
		totalSubworld.text = "" + subWorldTotalCount;

		// The first child shows only once butterfly mode has started and the unlock index is not
		// negative.
		transform.GetChild(0).gameObject.SetActive(AppFacade.Instance.GetDataManager().PlayerData.IsButterflyStart && unlockIndex >= 0);

		bool hasNewUnlock = AppFacade.Instance.GetDataManager().PlayerData.IsButterflyHasNewUnlock;
		newUnlockFlag.SetActive(hasNewUnlock);
	}

	public void Click() {
		Sound.instance.Play(Sound.Others.MainButton);
		AppFacade.Instance.GetDataManager().PlayerData.IsButterflyHasNewUnlock = false;
		ButterflyMapNewController.EnterMap();
	}
}
