/*
 * Player statistics for the analytics reports. Login days and the login streak are those LocalInfo
 * records at each start (CPlayerLoginDay, CrossyPlayerContinueLoginDays); the counters of completed ad
 * videos, used hints and passed levels (in all and per day of the first week) are kept here in the
 * saved prefs.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public static class PlayerInfoUtils
{
    const string AdVideoCompletedKey = "PlayerInfo_ad_video_completed";
    const string UseHintAllKey = "PlayerInfo_usehint_all";
    const string PassLevelKey = "PlayerInfo_pass_level_all";
    const string FirstWeekPassLevelKey = "PlayerInfo_pass_level_day";
    const string NearLoginLevelKey = "PlayerInfo_near_login_level";

    /// <summary>Hints used in all.</summary>
    public static int usehint_All
    {
        get { return UPlayerPrefs.GetInt(UseHintAllKey, 0); }
        set { UPlayerPrefs.SetInt(UseHintAllKey, value); }
    }

    /// <summary>Hints used per passed level.</summary>
    public static float usehint_avg
    {
        get
        {
            int passed = GetPassLevelDay();
            return passed > 0 ? (float)usehint_All / passed : 0f;
        }
    }

    /// <summary>Retries per level; the game records no retries of its classic levels.</summary>
    public static float retry_timers_aug;

    public static int keeplogingamedays
    {
        get { return AppFacade.Instance.GetDataManager().PlayerData.LoginConsecutiveDays; }
    }

    public static int keeplogingamedays_max
    {
        get { return AppFacade.Instance.GetDataManager().PlayerData.MaxLoginConsecutiveDays; }
    }

    public static void Setad_video_completed()
    {
        UPlayerPrefs.SetInt(AdVideoCompletedKey, Get_ad_video_completedTimes() + 1);
    }

    public static int Get_ad_video_completedTimes()
    {
        return UPlayerPrefs.GetInt(AdVideoCompletedKey, 0);
    }

    /// <summary>Counts a passed level.</summary>
    public static void SetPassLevelDay()
    {
        UPlayerPrefs.SetInt(PassLevelKey, GetPassLevelDay() + 1);
    }

    /// <summary>Levels passed in all; the reports divide it by GetLoginDays.</summary>
    public static int GetPassLevelDay()
    {
        return UPlayerPrefs.GetInt(PassLevelKey, 0);
    }

    /// <summary>Counts a passed level on the given day (1 = the install day) of the first week.</summary>
    public static void Set1stWeekPassLevel(int day)
    {
        UPlayerPrefs.SetInt(FirstWeekPassLevelKey + day, Get1stWeekPassLevel(day) + 1);
    }

    public static int Get1stWeekPassLevel(int day)
    {
        return UPlayerPrefs.GetInt(FirstWeekPassLevelKey + day, 0);
    }

    public static int GetLoginDays()
    {
        return AppFacade.Instance.GetDataManager().Localinfo.GetTotalLoginDays();
    }

    public static int GetLoginContinueDay()
    {
        return AppFacade.Instance.GetDataManager().Localinfo.GetContinueLoginDays();
    }

    /// <summary>Days between the last login day and the one before it (0 with a single login day).</summary>
    public static int GetLoginDistanceTime()
    {
        // Read after LocalInfo has recorded this start, so the last entry is today.
        _ = AppFacade.Instance.GetDataManager().Localinfo;
        List<string> days = JsonConvert.DeserializeObject<List<string>>(UPlayerPrefs.GetString("CPlayerLoginDay", string.Empty));
        if (days == null || days.Count < 2)
        {
            return 0;
        }
        return (DateTime.Parse(days[days.Count - 1]) - DateTime.Parse(days[days.Count - 2])).Days;
    }

    /// <summary>Levels unlocked since the previous call (one call per login), then remembers the current level.</summary>
    public static int GetNearLoginUnlockLevels()
    {
        int current = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel;
        int previous = UPlayerPrefs.GetInt(NearLoginLevelKey, current);
        UPlayerPrefs.SetInt(NearLoginLevelKey, current);
        return current - previous;
    }
}
