/*
 * Runs the Halloween event map scene. Start reads the current turn from the shared activity data,
 * initialises the one HalloweenSubworld taken from SubWorldPrefab6, and starts two timers: one
 * hands control to the subworld and one brings back the back and help buttons. After 1.5 s the map
 * either shows the first-time guide (box guide, then lose guide) or passes the last level result
 * to the subworld: GiveUp for a give-up or loss, Show for anything else. closeLoseGuide does that
 * same hand-off once, when the guide is dismissed. Level clicks come back through OnClickLevel,
 * which checks lives before it opens the start dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class HalloweenMapController : MonoBehaviour
{
	public Button prevBtn;
	public Button nextBtn;

	public Button HelpButton;

	public HalloweenStartDialog taldaNorDialog;
	public HalloweenRewardDialog giftBoxDialog;
    public HalloweenNextTurnDialog nextTurnDialog;
    public HalloweenFullWinDialog fullWinDialog;
	public GameObject SubWorldPrefab6;
	public PageScrollView pageView;
	public Text subworldText;
    public Text TimeText;
    public HalloweenMapBack BackBtn;
    public GameObject guideMask;
    public GameObject halloweenBoxGuide;
    public GameObject halloweenLoseGuide;
	/// <summary>
	/// Static so that updateButtons can reach the subworld without an instance. Init replaces the
	/// list on every scene load, and it stays null until the first Init.
	/// </summary>
	static List<HalloweenSubworld> subWorldObjects = null;
	private int levelGropuIndex;
	private int turnLevel;
	/// <summary>
	/// Set only by EnterMap and cleared after the first hand-off. A scene reload that skips
	/// EnterMap leaves it false, so the subworld treats the map as returned to from a level.
	/// </summary>
	public static bool IsFromEnter;
	/// <summary>
	/// PlayerPrefs key whose bool records that the map guide has been seen. Only closeLoseGuide
	/// sets it.
	/// </summary>
	public const string HalloweenMapGuide = "HalloweenMapGuide";
	public static void EnterMap()
	{
		IsFromEnter = true;
		AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync("HalloweenMap", LoadSceneMode.Single);
	}

    void Start()
    {
		// The back button stays disabled and the help button stays at zero scale until
		// setBackButton restores both 4 s later.
		BackBtn.SetEnable(false);

		HelpButton.transform.DOScale(0f, 0f);
		Init();
		// Added here and removed in OnDestroy, so that timer ticks stop reaching this Text after
		// the scene is gone.
		AppFacade.Instance.GetDataManager().BigActivitysdata.timeCallBack += TimeShow;
	}
    void Update()
    {

    }

    private void Init()
    {
		// This turn later indexes bainfo.levelGropuIndex inside the subworld.
		turnLevel = AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.turn;

		subWorldObjects = new List<HalloweenSubworld>();
		pageView.Init();
		var pageSize = pageView.GetComponent<RectTransform>().sizeDelta;

		// The component on the prefab field is initialised directly and becomes the only entry in
		// subWorldObjects. Every later access uses index 0.
		var subworld = SubWorldPrefab6.GetComponent<HalloweenSubworld>();
		subworld.Init(this, turnLevel, OnClickLevel, giftBoxDialog);
		subWorldObjects.Add(subworld);

		StartCoroutine(AfterSceneLoaded());
		StartCoroutine(setBackButton());
    }
	IEnumerator AfterSceneLoaded()
	{
		yield return new WaitForSeconds(1.5f);
		var subworld = subWorldObjects[0];
		if (!UPlayerPrefs.GetBool(HalloweenMapGuide))
        {
			// The guide appears one more second after the 1.5 s wait, about 2.5 s after Init, and
			// waits for closeBoxGuide and closeLoseGuide.
			Timer.Schedule(this, 1f, () => {

				guideMask.SetActive(true);
				halloweenBoxGuide.SetActive(true);
			});
		}
        else
        {
			var type = AppFacade.Instance.GetDataManager().BigActivitysdata.halloweenType;

			if (type == LevelData.ButterflyModeQuitType.GiveUp || type == LevelData.ButterflyModeQuitType.Lose)
			{
				// The quit type is reset to None before GiveUp, so a reload does not replay the
				// loss.
				AppFacade.Instance.GetDataManager().BigActivitysdata.halloweenType = LevelData.ButterflyModeQuitType.None;
				subworld.GiveUp();
			}
			else
			{
				subworld.Show(IsFromEnter);
			}


			// Cleared so that any later hand-off treats the map as returned to, not freshly
			// entered.
			IsFromEnter = false;
        }
		
	
	}
	IEnumerator setBackButton()
	{
		yield return new WaitForSeconds(4f);
		BackBtn.SetEnable(true);
		// OutBack overshoots slightly before settling at full size over 0.3 s.
		HelpButton.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
	}
    private void OnClickLevel(int level, int subWorld, int subWorldLevel)
    {
		var butterflyLife = AppFacade.Instance.GetDataManager().PlayerData.HalloweenLifeCount;
		// With zero or fewer lives the buy-life dialog opens instead, and no selection sound
		// plays.
		if (butterflyLife <= 0)
		{
			DialogController.instance.ShowDialog(DialogType.HalloweenBuyLifeDialog);
			return;
		}

		// subWorld carries the turn and subWorldLevel carries the level-group index, both supplied
		// by HalloweenSubworld.OnLevelClick.
		this.taldaNorDialog.Show( level, subWorld, subWorldLevel);

        Sound.instance.Play(Sound.Others.Butterfly_Level_Select);
	}

    public void NextTurn()
    {
        nextTurnDialog.gameObject.SetActive(true);

	}
    public void FinishTurn()
    {
        fullWinDialog.gameObject.SetActive(true);
    }
    public static void updateButtons()
	{
		// Must run only after some Init has created the list. An empty list does nothing.
		if(subWorldObjects.Count > 0)
		{
			var subworld = subWorldObjects[0];
			subworld.UpdateButtonsState();
		}

	}

	private void OnDestroy()
	{
		AppFacade.Instance.GetDataManager().BigActivitysdata.timeCallBack -= TimeShow;
	}
	public void TimeShow(string time)
	{
        TimeText.text = time;
	}
    public void closeBoxGuide()
    {
        // Switches to the lose guide while guideMask stays on.
        halloweenBoxGuide.SetActive(false);
        halloweenLoseGuide.SetActive(true);
    }
    public void ShowLoseGuide()
    {
        guideMask.SetActive(true);
        halloweenLoseGuide.SetActive(true);
    }
    public void closeLoseGuide()
    {
        guideMask.SetActive(false);
        halloweenBoxGuide.SetActive(false);
        halloweenLoseGuide.SetActive(false);
        // The hand-off here runs only the first time the guide is closed. It mirrors
        // AfterSceneLoaded's else branch and restarts the 4 s delay before the help button scales
        // in again.
        if (!UPlayerPrefs.GetBool(HalloweenMapGuide))
        {
            UPlayerPrefs.SetBool(HalloweenMapGuide, true);
            var subworld = subWorldObjects[0];
            var type = AppFacade.Instance.GetDataManager().BigActivitysdata.halloweenType;

            if (type == LevelData.ButterflyModeQuitType.GiveUp || type == LevelData.ButterflyModeQuitType.Lose)
            {
                AppFacade.Instance.GetDataManager().BigActivitysdata.halloweenType = LevelData.ButterflyModeQuitType.None;
                subworld.GiveUp();
            }
            else
            {
                subworld.Show(IsFromEnter);
            }
            IsFromEnter = false;
            StartCoroutine(setBackButton());
        }

    }
}
