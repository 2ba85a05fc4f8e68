/*
 * Runs one page of the butterfly map: level buttons, gift boxes and a butterfly marker, all drawn
 * from saved butterfly progress. Init records the page's indices, wires the button clicks and sets
 * button and box states, and Show later plays the butterfly's entry according to how the last
 * butterfly level ended. After a win, chained Timer callbacks fly to a pending gift box, open it,
 * wait for the gift dialog to close, fly on to the next button and may turn to the next page.
 * Clicks on playable levels go out through a de-duplicated event. Each path in Show ends by
 * turning the controller's page view back on, at once or after a delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ButterflySubworld : MonoBehaviour
{
	public ButterFlyMapLevelBtn[] buttons;
	public ButterflyGiftBox[] giftBoxs;
	public MapButterFly butterFly;
	ButterflyMapNewController controller;
	int subWorldIndex;
	/// <summary>
	/// Placeholder only; Init replaces it with the count passed in.
	/// </summary>
	int LevelCount = 9;
	int startLevelIndex;
	GiftShowDialog giftBoxDialog;
	public MeshRenderer pathMeshRender;
	private CanvasGroup canvasGp;

	void Start ()
	{
		canvasGp = GetComponent<CanvasGroup>();
	}

	void Update ()
	{
	}

	private event Action<int, int, int> _LevelClick;

	/// <summary>
	/// Adding a delegate that is already in the list does nothing and removing one that is absent
	/// does nothing, so calling Init again with the same handler does not make it fire twice.
	/// </summary>
	public event Action<int, int, int> LevelClickEvent {
		add {
			if (_LevelClick == null || !_LevelClick.GetInvocationList ().Contains (value)) {
				_LevelClick += value;
			}
		}
		remove {
			if (_LevelClick != null && _LevelClick.GetInvocationList ().Contains (value)) {
				_LevelClick -= value;
			}
		}
	}

	public void Init (ButterflyMapNewController parent, int subWorldIndex, Action<int, int, int> onClick, GiftShowDialog giftBoxDialog, int maxIndex, int startLevelIndex, int levelCount)
	{
		controller = parent;
		this.startLevelIndex = startLevelIndex;
		LevelCount = levelCount;
		this.subWorldIndex = subWorldIndex;
		this.giftBoxDialog = giftBoxDialog;
		LevelClickEvent += onClick;

		// Hidden here; Show or the block below puts it in place.
		butterFly.Hide();

		for (int i = 0; i < buttons.Length; i++) {
			buttons[i].SetClickListener (OnLevelClick);
			// Buttons receive their index within this page, which OnLevelClick turns into an
			// absolute level.
			buttons [i].SetLevel (i);
			buttons [i].SetLevelBtnState (GetBtnState (i));
		}

		for (int i = 0; i < giftBoxs.Length; i++) {
			// Box i counts as opened when i is at most the saved claim index; the last box is
			// flagged so that opening it later turns the page.
			giftBoxs [i].Init (subWorldIndex, i, isGiftBoxOpened (i), i == giftBoxs.Length - 1);
		}

		int targetUnlockLevel = AppFacade.Instance.GetDataManager().LevelData.GetButterflyUnlockLevel(subWorldIndex);
		if (subWorldIndex == AppFacade.Instance.GetDataManager().LevelData.ButterflyCurrentSubworld)
		{
		}
		else if (targetUnlockLevel < LevelCount) {
			// For a page other than the current subworld, the next level is marked current and the
			// butterfly is placed on it at once. Example: unlock index 4 of 9 puts it on button 4.
			buttons [targetUnlockLevel].SetLevelBtnState (BF_LevelBtnState.current);
			butterFly.Move (buttons [targetUnlockLevel].transform.localPosition);
		}
	}

	BF_LevelBtnState GetBtnState(int level)
	{
		int unlockedLevel = AppFacade.Instance.GetDataManager().LevelData.GetButterflyUnlockLevel (subWorldIndex);
		// Example: unlock index 4 marks buttons 0 to 3 passed and the rest locked; the current
		// state is applied separately by Init or Show.
		if (level < unlockedLevel) {
			return BF_LevelBtnState.passed;
		} else if (level == unlockedLevel) {
			return BF_LevelBtnState.locked;
		}

		return BF_LevelBtnState.locked;
	}

	bool isGiftBoxOpened(int index)
	{
		int clamiBox = AppFacade.Instance.GetDataManager().LevelData.GetButterflyClaimBox (subWorldIndex);
		// Example: a claim index of 1 counts boxes 0 and 1 as opened.
		return index <= clamiBox;
	}

	void OnLevelClick (int level)
	{
		int unlockedLevel = AppFacade.Instance.GetDataManager().LevelData.GetButterflyUnlockLevel(subWorldIndex);
		// The level at the unlock index is playable; higher ones are ignored. Example:
		// startLevelIndex 18 and level 2 raise the event with 20, this page's index and 2.
		if (level <= unlockedLevel) {
			AppFacade.Instance.GetDataManager().LevelData.ButterflyCurrentLevel = level;
			if (_LevelClick != null) {
				_LevelClick.Invoke (level + startLevelIndex, subWorldIndex, level);
			}
		}
	}

	public void Show(bool IsFromEnter)
	{
		int unlockedLevel = AppFacade.Instance.GetDataManager().LevelData.GetButterflyUnlockLevel(subWorldIndex);

		var quitType = AppFacade.Instance.GetDataManager ().LevelData.butterflyModeQuitType;
		if (quitType == LevelData.ButterflyModeQuitType.Win) {
			
			// After a win the butterfly starts from the just-finished button at unlockedLevel-1,
			// so this path needs an unlock index of at least 1.
			butterFly.FlyMoveDuration = 2.5f;
			ButterflyGiftBox box = GetToOpenBox();
			if (box != null) {
				// fly to gift box
				butterFly.FlyByStraight (buttons [unlockedLevel-1].transform.localPosition, box.transform.localPosition);
				// Waits for the 2.5 s flight to end before hiding the butterfly and opening the
				// box.
				Timer.Schedule (this, butterFly.FlyMoveDuration, () => {
					butterFly.gameObject.SetActive(false);
					box.PlayOpenAni(() => {
						if (giftBoxDialog != null && box.GiftItem != null) {
							// The rest of the sequence runs only when the player closes the gift
							// dialog; the claim is saved as soon as the dialog is shown.
							giftBoxDialog.onDialogClosed += (Dialog dlg) => {
								PlayUnlockLevelAni();
								butterFly.gameObject.SetActive(true);
								butterFly.FlyByStraight(box.transform.localPosition, GetNextBtnPos(unlockedLevel));
								GoToNextPage(box.IsLast, butterFly.FlyMoveDuration);
								box.setOpenState(true);
							};
							giftBoxDialog.ShowButterflyGift(box.GiftItem, box.IsLast);
							AppFacade.Instance.GetDataManager().LevelData.SetButterflyClaimBox(subWorldIndex, box.Index);
						} else {
							PlayUnlockLevelAni();
							butterFly.gameObject.SetActive(true);
							butterFly.FlyByStraight(box.transform.localPosition, GetNextBtnPos(unlockedLevel));
							GoToNextPage(box.IsLast, butterFly.FlyMoveDuration);
							box.setOpenState(true);
						}
					});
				});
			} else if (unlockedLevel < LevelCount) {
				PlayUnlockLevelAni();
				butterFly.FlyByStraight(buttons[unlockedLevel-1].transform.localPosition, buttons[unlockedLevel].transform.localPosition);
				EnablePageView(butterFly.FlyMoveDuration);
			} else {
				// With every level done and no box to open, there is no flight and the page view
				// is restored at once.
				EnablePageView(0);
			}
		} else {
			
			if (unlockedLevel < LevelCount) {
				butterFly.FlyMoveDuration = 1;
				if (IsFromEnter)
				{
					PlayUnlockLevelAni();
					// When entering, the butterfly starts at y -540 on its current x and curves
					// onto the next button.
					Vector3 firstP = new Vector3(butterFly.transform.localPosition.x, -540, 0);
					butterFly.FlyByCurve(firstP, buttons[unlockedLevel].transform.localPosition);
					butterFly.LandFall();
					EnablePageView(butterFly.FlyMoveDuration);
				}
				else
				{
					// When not entering, the button and butterfly are set in place without any
					// flight.
					buttons [unlockedLevel].SetLevelBtnState (BF_LevelBtnState.current);
					butterFly.Move (buttons [unlockedLevel].transform.localPosition);
					EnablePageView(0);
				}
			}
			else
			{
				EnablePageView(0);
			}
		}
	}

	Vector3 GetNextBtnPos(int unlockLevel)
	{
		if (unlockLevel >= LevelCount) {
			// Past the last level the target is the last button raised by half the screen height,
			// using integer division. Example: Screen.height 1920 gives +960, so the butterfly
			// flies up past the last button.
			return new Vector3 (buttons [unlockLevel - 1].transform.localPosition.x, buttons [unlockLevel - 1].transform.localPosition.y + Screen.height / 2, 0);
		} else {
			return buttons [unlockLevel].transform.localPosition;
		}
	}

	void EnablePageView(float delay)
	{
		if (delay > 0) {
			// Adds 1.5 s after the flight. Example: a 2.5 s flight turns the page view on after 4
			// s.
			Timer.Schedule (this, delay + 1.5f, () => {
				controller.EnablePageView (true);
			});
		} else {
			controller.EnablePageView (true);
		}
	}

	void GoToNextPage(bool isEnd, float delay)
	{
		if (!isEnd) {
			EnablePageView(delay);
		} else {
			// After the last box the page turns to the next one after a fixed 2 s, whatever delay
			// was passed in.
			Timer.Schedule (this, 2 , () => {
				controller.EnablePageView (true);
				controller.ClickNext();
			});
		}
	}

	ButterflyGiftBox GetToOpenBox()
	{
		int unlockedLevel = AppFacade.Instance.GetDataManager().LevelData.GetButterflyUnlockLevel (subWorldIndex);
		// Boxes sit after levels 3, 6 and 9; any other unlock index, or an already opened box,
		// has no box to open.
		if (unlockedLevel == 3 && !isGiftBoxOpened (0)) {
			return giftBoxs [0];
		} else if (unlockedLevel == 6 && !isGiftBoxOpened (1)) {
			return giftBoxs [1];
		} else if (unlockedLevel == 9 && !isGiftBoxOpened (2)) {
			return giftBoxs [2];
		}

		return null;
	}

	void PlayUnlockLevelAni()
	{
		// Reads the unlock index at the midpoint of the flight and unlocks that button over the
		// remaining half. Example: a 1 s flight starts a 0.5 s unlock at 0.5 s.
		Timer.Schedule (this, butterFly.FlyMoveDuration/2, () => {
			int unlockedLevel = AppFacade.Instance.GetDataManager().LevelData.GetButterflyUnlockLevel(subWorldIndex);
			if (unlockedLevel < LevelCount) {
				buttons[unlockedLevel].Unlock(butterFly.FlyMoveDuration/2);
			}
		});
	}

	public void runPageAnim() {
		StartCoroutine(pageAnim());
	}

	IEnumerator pageAnim() {
		// With i at 0, 3, 6 and 9, alpha goes 1, 0.4, 0, 0 for the fade-out and 0, 0.6, 1, 1 for
		// the fade-in, one frame per step; canvasGp comes from Start, so Start must have run
		// first.
		for (int i = 0; i < 10; i += 3) {
			if (pathMeshRender) {
				float alpha = Mathf.Max(0, 1 - i * 0.2f);
				pathMeshRender.material.color = new Color(1, 1, 1, alpha);
				canvasGp.alpha = alpha;
			}
			yield return 1;
		}

		yield return new WaitForSeconds(0.15f);

		for (int i = 0; i < 10; i += 3) {
			if (pathMeshRender) {
				float alpha = Mathf.Min(1, i * 0.2f);
				pathMeshRender.material.color = new Color(1, 1, 1, alpha);
				canvasGp.alpha = alpha;
			}
			yield return 1;
		}
	}
}
