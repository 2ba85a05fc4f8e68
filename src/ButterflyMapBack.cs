/*
 * Returns from the butterfly mode to the map, through the device back key or the button. Start
 * registers onBackPressed at normal priority and OnDestroy removes it. While enabled, the handler
 * runs QuitButterFly and returns true.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButterflyMapBack : MonoBehaviour {

    public Animator ani;
    bool enable = true;

    void Start() {
        ani.enabled = false;
        AppFacade.Instance.GetKeyEventManager().AddBackPressListener(KeyEventManager.Priority.normal, onBackPressed);
    }

    void OnDestroy() {
        AppFacade.Instance.GetKeyEventManager().RemoveBackPressListener(KeyEventManager.Priority.normal, onBackPressed);
    }

    bool onBackPressed() {
        // When disabled it returns false and leaves the key press unhandled.
        if (enable)	{
            QuitButterFly();
            return true;
        }
        return false;
    }

    void Update () {
	
	}

    public void QuitButterFly() {
        // The map-hand flag is set only when the butterfly guide flag was still on.
        if (UPlayerPrefs.GetBool("NewButterflyGuideShow", false))
        {
            UPlayerPrefs.SetBool("NewButterflyGuideShow", false);
            UPlayerPrefs.SetBool("NeedShowMapHand", true);
        }

        Sound.instance.PlayButton(Sound.Button.Default);
        AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex = 0;
        AppFacade.Instance.GetDataManager().LevelData.butterflyModeQuitType = LevelData.ButterflyModeQuitType.None;
        AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync("Map", LoadSceneMode.Single);
    }

    public void SetEnable(bool bEnable)
    {
        enable = bEnable;
        // Only the first Button found among the children is toggled.
        GetComponentInChildren<UnityEngine.UI.Button>().interactable = enable;
    }
}
