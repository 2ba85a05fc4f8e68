/*
 * A tip dialog that shows the level needed to unlock the next subworld. Closing it with its button
 * raises the to-map guide event, and GoToMap resets the butterfly mode state and loads the Map
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ButterflyUnlockTipDialog : Dialog
{
	public Text tipText;

	public override void Show()
	{
		int unlockLevel = AppFacade.Instance.GetDataManager().LevelData.NextSubworldAbsUnlockLevel;
		if (tipText != null) {
			// The localized text takes the unlock level as its format argument.
			tipText.text = string.Format(Language.Get("Butterfly_Unlock_Level"), unlockLevel);
		}

		base.Show();
	}

	public override void CloseButton ()
	{
		base.CloseButton ();

		// Dispatched after the base close; ButterflyMapUserGuide answers it with its to-map guide.
		EventUtil.EventDispatcher.TriggerEvent(ButterflyMapUserGuide.ButterflyToMapGuide);
	}

	public void GoToMap()
	{
		// Turns a pending NewButterflyGuideShow into NeedShowMapHand once; later calls find the
		// flag false and skip this.
		if (UPlayerPrefs.GetBool("NewButterflyGuideShow", false)) {
			UPlayerPrefs.SetBool ("NewButterflyGuideShow", false);
			UPlayerPrefs.SetBool ("NeedShowMapHand", true);
		}

		Sound.instance.PlayButton(Sound.Button.Default);
		AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex = 0;
		AppFacade.Instance.GetDataManager ().LevelData.butterflyModeQuitType = LevelData.ButterflyModeQuitType.None;
		Close ();
		AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync("Map", LoadSceneMode.Single);
	}
}
