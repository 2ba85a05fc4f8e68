/*
 * Shows a countdown to the butterfly event's end and offers a way back to the main map. Update
 * refreshes the countdown text every 30 frames rather than every frame. QuitButterFly resets the
 * butterfly level index and quit type, then loads the Map scene.
 */
using System;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ButterFlyMapBackDuration : MonoBehaviour {

    public Text leftTimeText;

    /// <summary>
    /// Starts at 30 so the very first Update refreshes the text.
    /// </summary>
    private int framecount = 30;
    private DateTime ButterflyEndTime = DateTime.MinValue;
    private TimeSpan dayTimeSpan = new TimeSpan(24, 0, 0);
	// Use this for initialization
	void Start () {
        InitLeftTime();
	}
    void InitLeftTime()
    {
       
            
    }
	// Update is called once per frame
	void Update () {
        if (framecount >= 30)
        {
            framecount = 0;
            UpdateCountDownTime();
        }

        framecount++;
    }
    private void UpdateCountDownTime()
    {
        // Nothing is written while the end time still holds DateTime.MinValue.
        if (leftTimeText == null || ButterflyEndTime == DateTime.MinValue)
            return;

        // Measured against the server time held in activity data, not the device clock.
        TimeSpan timeSpan = ButterflyEndTime - AppFacade.Instance.GetDataManager().CurrentActivityData.ServerTime;
        // "Days Left" shows only past 1 full day; a 1 day 5 hour span shows "29:00:00"
        // because the total hours are used.
        if (timeSpan.Days > 1)
        {
            leftTimeText.text = string.Format("{0} Days Left", timeSpan.Days);
        }
        else
        {
            leftTimeText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds);
        }
    }

    public void QuitButterFly()
    {
        Sound.instance.PlayButton();
        // Clearing the quit type keeps a stale Lose or GiveUp from raising a retry dialog on the
        // next map entry.
        AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex = 0;
        AppFacade.Instance.GetDataManager().LevelData.butterflyModeQuitType = LevelData.ButterflyModeQuitType.None;
        AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync("Map");
    }
}
