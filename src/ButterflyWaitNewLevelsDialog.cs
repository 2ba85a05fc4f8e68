/*
 * A dialog whose GoToMap resets the butterfly level index and quit type, swaps the pending guide
 * flag for the map hand flag, closes itself and loads the Map scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ButterflyWaitNewLevelsDialog : Dialog
{
	public void GoToMap()
	{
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
