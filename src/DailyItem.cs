/*
 * Sets up the map's daily puzzle entry when it starts and routes taps on it. Start compares the
 * unlocked level with Const.DailyUnlockLevel to pick which of UnLock and Lock to show. It may also
 * start a one-time HalloweenGuid walkthrough, and it shows RedDot while the daily play state is
 * false. Go either loads the daily scene directly or opens the daily panel.
 */
using UnityEngine;
using System;
using Com.BDFramework.BeatyEliminate;

public class DailyItem : MonoBehaviour {
    public GameObject New;
    public GameObject Lock;
    public GameObject UnLock;
    public GameObject Guide;

    public GameObject RedDot;
    // Use this for initialization
    void Start () {
        if (AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel < Const.DailyUnlockLevel)
            //未解锁
        {
            UnLock.SetActive(true);
            Lock.SetActive(false);
        }
        else
        {
            UnLock.SetActive(false);
            Lock.SetActive(true);
            New.SetActive(!CUtils.GetTodayisnotPlayed(DateTime.Now.Year,
                DateTime.Now.Month,DateTime.Now.Day));
            

            // Runs at most once, because the flag is set right after the guide starts; it also
            // needs the MapDailyGuid preference to equal 1.
            if(!AppFacade.Instance.GetDataManager().PlayerData.MapDailyGuidIsShowed && 
                AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel >=  Const.DailyUnlockLevel &&  //31关
                CPlayerPrefs.GetInt("MapDailyGuid",0) ==1                                            //回到30关
               )
            {
                HalloweenGuid guid = FindObjectOfType<HalloweenGuid>();
                guid.StartHalloweenGuid(gameObject);
                AppFacade.Instance.GetDataManager().PlayerData.MapDailyGuidIsShowed = true;
            }


        }

        RedDot.SetActive(!DailySelectController.instance.getDailyPlayState());
    }



    public void StartGuid()
    {
        Guide.SetActive(true);
    }

    public void Go()
    {
        MapDailySlider mapHalloweenslider = FindObjectOfType<MapDailySlider>();
        // Does nothing when the scene has no MapDailySlider.
        if (mapHalloweenslider)
        {
            MapSidebar mapSidebar = FindObjectOfType<MapSidebar>();
            if (mapSidebar)
            {
                mapSidebar.HidePanel();
            }

            //判断解锁引导
            if (!DailySelectController.instance.getDailyPlayState() 
                && !CPlayerPrefs.GetBool("noviceguidance_dailyword",false))
            {
                // Reached when the daily play state is false and the noviceguidance_dailyword flag
                // is unset; the game mode is set before the scene load starts.
                AppFacade.Instance.GetDataManager().LevelData.gameMode = LevelData.GameMode.Daily;
                AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync("DailyGameScene");
            }
            else
            {
                mapHalloweenslider.ShowDailyPanel();
            }
        }
    }

    public void UnlockGo()
    {
        DailySelectController.instance.ShowLockedGuide();
        

    }
}
