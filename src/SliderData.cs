/*
 * Decides which popup the map screen shows next and chains the follow-ups as dialogs close.
 * HandleMapUi tries, in order, the butterfly guide, a skip for the map daily guide case, the
 * forced daily sign, and then HandleReward; each pass takes one branch. When the daily sign
 * closes, DailySignGiftClose either raises SignFinished for a push dialog or moves on to
 * HandleReward, and PushDialogClose also continues to HandleReward. UI objects are found in the
 * scene with FindObjectOfType, so a missing object just skips its step.
 */
using System;
using BetaLog;
using EventUtil;
using UnityEngine;
using Com.BDFramework.BeatyEliminate;

public class SliderData
{
    public bool PushDialogFromSetting = false;

    public SliderData()
    {
    }

    public void Init()
    {
    }

    public void HandleMapUi()
    {
        // Fires once the level before the current unlocked level reaches the butterfly unlock
        // level: FirstUnlockLevel 20 with CurrentAbsUnlockLevel 21 gives 20 >= 20. Every call
        // returns here until ButterflyEnterBtnClicked is saved as true, so the later popups wait.
        if (AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel - 1 >= AppFacade.Instance.GetDataManager().ButterflyData.FirstUnlockLevel 
        && !UPlayerPrefs.GetBool("ButterflyEnterBtnClicked", false))
        {
            AppFacade.Instance.GetDataManager().PlayerData.IsButterflyStart = true;
            var mapView = UnityEngine.Object.FindObjectOfType<MapView>();
            if (mapView)
            {
                mapView.MapButterflyGuide();
            }
            return;
        }

        // When the map daily guide has not been shown yet, the unlocked level is 31 or higher and
        // the language code is EN, nothing else is shown on this pass.
        if (!AppFacade.Instance.GetDataManager().PlayerData.MapDailyGuidIsShowed &&
            AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel >= Const.DailyUnlockLevel &&
            Language.settings.defaultLangCode == "EN")
        {
            return;
        }

        if (GetDailySignMustShow())
        {
            var mapSidebar = UnityEngine.Object.FindObjectOfType<MapSidebar>();
            if (mapSidebar)
            {
                mapSidebar.ForcetoShowDailySign();
            }
        }
        else
        {
            HandleReward();
        }
    }

    void HandleReward()
    {
        // Pending activity rewards come first; otherwise the slide button refreshes its time and
        // then shows whatever dialog it has.
        if (NeedActivityRewardGiftShow())
        {
            var mapslide = UnityEngine.Object.FindObjectOfType<MapSlideButton>();
            if (mapslide)
            {
                mapslide.ShowMapslideRewardPanel();
            }
        }
        else
        {
            var mapslide = UnityEngine.Object.FindObjectOfType<MapSlideButton>();
            if (mapslide)
            {
                mapslide.MapslideGetTime();
            }

            if (mapslide)
            {
                mapslide.ShowAnyDialog();
            }
        }
    }

    public bool GetDailySignMustShow()
    {
        if (DailySignController.IsValid() && DailySignController.IsDailySignMustShow())
        {
            return true;
        }

        return false;
    }

    public void DailySignGiftClose(){
        if(HasPushDialog()){
            EventDispatcher.TriggerEvent(GlobalEvents.SignFinished);
        }else{
            HandleReward();
        }
    }

    /// <summary>
    /// Scans every activity and every gear without stopping early, and returns true when any gear
    /// is finished but not yet rewarded.
    /// </summary>
    public bool NeedActivityRewardGiftShow()
    {
        bool need = false;
        ActivityData activityData = AppFacade.Instance.GetDataManager().CurrentActivityData.ActivityData;
        foreach (ActivityItemData item in activityData.activitys.Values)
        {
            foreach (var gear in item.SelfProgress.GearDictionary.Values)
            {
                if (gear.Finish && !gear.rewarded)
                {
                    need = true;
                }
            }
        }
        return need;
    }

    public void ShowAnyDialogs()
    {
    }

    public void PushDialogClose()
    {
        HandleReward();
    }

    /// <summary>
    /// Looks at the next sign count without saving it. The dialog is due on counts 1 and 2 and then
    /// on every multiple of 7: a stored 6 becomes 7 and is due, while a stored 7 becomes 8 and is
    /// not. When it is due, push state 0 or 2 shows it, state 1 shows it only if disableNotiKey is
    /// true, and any other state does not.
    /// </summary>
    public bool HasPushDialog()
    {
        int signCount = CPlayerPrefs.GetInt("signCountKey");
        signCount = signCount + 1;
        if (signCount == 1 || signCount == 2 || (signCount > 2 && signCount % 7 == 0))
        {
            AdManager iAdMenger = AppFacade.Instance.GetAdManager();
            int pushDisplayType = iAdMenger.GetPushState();
            if (pushDisplayType == 0 || pushDisplayType == 2)
                return true;
            else if (pushDisplayType == 1)
            {
                if (CPlayerPrefs.GetBool("disableNotiKey", false))
                {
                    return true;
                }
                else return false;
            }
            else return false;
        }
        else
        {
            return false;
        }
    }
}
