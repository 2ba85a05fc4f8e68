/*
 * Sets up player state in Awake and handles the Escape or Android back key every frame. Nothing
 * happens while a dialog is showing. A back press goes first to the handlers registered through
 * HidePanelAction. Only when none is registered does the current canvas type decide where to
 * navigate.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
 

public class FirstSceneController : MonoBehaviour
{
	public static FirstSceneController instance;
	private bool isTopPanelShowing = false;

	void Awake()
	{
		instance = this;
		CPlayerPrefs.useRijndael(true);
		CUtils.SetPlayerOnToday();
		// Stores a first active time, in whole seconds since the Unix epoch, only when the player
		// has no unlocked level and no stored value. Later launches therefore keep the first
		// value.
		if (AppFacade.Instance.GetDataManager().LevelData.UnlockedLevel == 0 && CUtils.GetActiveTime() == "")
		{
			CUtils.SetActiveTime(Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds).ToString());
		}
		AppFacade.Instance.GetAdManager().SetGameLevel(AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel);
	}
	void Update()
	{

		if (DialogController.instance == null)
		{
			return;
		}
		if (Input.GetKeyDown(KeyCode.Escape) && !DialogController.instance.IsDialogShowing())
		{
			// A registered handler consumes the press, so canvas navigation is skipped.
			if (OnAndroidBackPressed != null && OnAndroidBackPressed.GetInvocationList().Length > 0)
			{
				OnAndroidBackPressed();
				return;
			}
			if (MyCanvasController.instance == null)
			{
				return;
			}
			switch (MyCanvasController.instance.GetCurrentCanvasType())
			{
				case MyCanvasType.Splash:
					{
						Application.Quit();
						break;
					}
				case MyCanvasType.MapWorld:
					{
						MyCanvasController.instance.ShowCanvas(MyCanvasType.Home, false);
						// Leaving the map re-arms the first daily reward, but only if it was
						// marked cannot_show.
						if (PlayerPrefs.GetString("FirstDailyRewardShowState").Equals("cannot_show"))
						{
							PlayerPrefs.SetString("FirstDailyRewardShowState", "should_show");
						}
						break;
					}
				case MyCanvasType.Game:
					{
						if (GlobalGameValue.instance == null)
						{
							return;
						}
						// A game left by back returns to Daily when it is a daily level, and to
						// MapWorld otherwise.
						if (GlobalGameValue.instance.isDailyLevel)
						{
							MyCanvasController.instance.ShowCanvas(MyCanvasType.Daily, false);
						}
						else
						{
							MyCanvasController.instance.ShowCanvas(MyCanvasType.MapWorld, false);
						}
						break;
					}
				default:
					{
						MyCanvasController.instance.ShowCanvas(MyCanvasType.MapWorld, false);
						break;
					}
			}
		}
	}

    /// <summary>
    /// Wraps the private event so that a handler is added at most once, and removing a handler that
    /// was never added does nothing.
    /// </summary>
    public event Action HidePanelAction
    {
        add
        {
            if (OnAndroidBackPressed == null || !OnAndroidBackPressed.GetInvocationList().Contains(value))
            {
                OnAndroidBackPressed += value;
            }
        }
        remove
        {
            if (OnAndroidBackPressed != null && OnAndroidBackPressed.GetInvocationList().Contains(value))
            {
                OnAndroidBackPressed -= value;
            }
        }
    }
    private event Action OnAndroidBackPressed;

	

}
