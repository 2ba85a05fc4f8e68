/*
 * Start registers onBackPressed and OnDestroy removes it; the enable flag gates only the back key,
 * since a direct QuitToMap call always runs.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HalloweenMapBack : MonoBehaviour
{
    private bool enable = true;
    void Start()
    {
        AppFacade.Instance.GetKeyEventManager().AddBackPressListener(KeyEventManager.Priority.normal, onBackPressed);

    }
    private void OnDestroy()
    {
		// Passes the same priority and method as Start, so the matching handler is the one
		// removed.
		AppFacade.Instance.GetKeyEventManager().RemoveBackPressListener(KeyEventManager.Priority.normal, onBackPressed);
	}
	private bool onBackPressed()
	{
		if(enable)
		{
			QuitToMap();
			return true;
		}
		return false;
	}
	public void QuitToMap()
    {
		Sound.instance.PlayButton(Sound.Button.Default);
		AppFacade.Instance.GetDataManager().BigActivitysdata.RefreshStates();
		// Single mode unloads the current scene, which destroys this object and runs OnDestroy.
		AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync("Map", UnityEngine.SceneManagement.LoadSceneMode.Single);
	}
	public void SetEnable(bool bEnable)
    {
        enable = bEnable;
        // Only the first Button found on this object or its children is toggled; if none exists
        // this throws.
        GetComponentInChildren<Button>().interactable = enable;
    }
}
