/*
 * The game's grab-bag of static helpers: saved values read through CPlayerPrefs, the player's levels,
 * hints and install days for the reports, word libraries per language, the Facebook friends ordered by
 * score, time conversions, screen shape checks, the banner, the loading percent of the first scene and
 * the folder of the shipped bundles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class CUtils
{
    /// <summary>Design resolution of the UI canvases (portrait).</summary>
    const float DesignWidth = 1080f;
    const float DesignHeight = 1920f;
    const string SendFriendKey = "PlayerSendFriend";
    const string UserIdKey = "PlayerUserID";
    const string ActiveTimeKey = "PlayerActiveTime";
    const string DailyStarsKey = "DailyChallengeStars";
    const string WordLibBundleFolder = "Assets/Resources/data/";
    const string WordLibResourceFolder = "data/";

    /// <summary>The folder of the bundles shipped with the app.</summary>
    public static string STREAMING_LOCAL_PATH => Application.streamingAssetsPath;

    /// <summary>The folder of the "local" bundles, whose manifest bundle is named "local" too.</summary>
    public static string GetLocalBundleFolder()
    {
        return Path.Combine(STREAMING_LOCAL_PATH, Const.assetBundleLocalPath);
    }

    #region saved values

    public static int GetIntPlayerPrefs(string key, int defaultValue = 0) => CPlayerPrefs.GetInt(key, defaultValue);

    public static bool GetBoolPlayerPrefs(string key, bool defaultValue) => CPlayerPrefs.GetBool(key, defaultValue);

    public static string GetStringPlayerPrefs(string key, string defaultValue) => CPlayerPrefs.GetString(key, defaultValue);

    public static T GetPlayerDataPlayerPrefs<T>(string key) where T : class => XUtils.GetPlayerDataPlayerPrefs<T>(key);

    /// <summary>The friends saved as JSON under the key, by id; empty when none are saved.</summary>
    public static Dictionary<string, FBFriendItem> GetFireBaseDictionary(string key)
    {
        return XUtils.GetPlayerDataPlayerPrefs<Dictionary<string, FBFriendItem>>(key) ?? new Dictionary<string, FBFriendItem>();
    }

    public static string GetUserID() => CPlayerPrefs.GetString(UserIdKey, string.Empty);

    public static void SetUserID(string id)
    {
        CPlayerPrefs.SetString(UserIdKey, id);
    }

    public static string GetUserIDForBQ()
    {
        string id = GetUserID();
        return id.Length > 0 ? id : SystemInfo.deviceUniqueIdentifier;
    }

    /// <summary>The advertising id when the device gives one, else the device's own id.</summary>
    public static string GetDeviceId(string advertisingId)
    {
        return string.IsNullOrEmpty(advertisingId) ? SystemInfo.deviceUniqueIdentifier : advertisingId;
    }

    public static string GetCountryCode()
    {
        try
        {
            return RegionInfo.CurrentRegion.TwoLetterISORegionName;
        }
        catch (ArgumentException)
        {
            return string.Empty;
        }
    }

    /// <summary>The Unix time of the player's first activation, as text; empty before it is set.</summary>
    public static string GetActiveTime() => CPlayerPrefs.GetString(ActiveTimeKey, string.Empty);

    public static void SetActiveTime(string time)
    {
        CPlayerPrefs.SetString(ActiveTimeKey, time);
    }

    /// <summary>Remembers the day the player was last in the game.</summary>
    public static void SetPlayerOnToday()
    {
        CPlayerPrefs.SetString("PlayerOnToday", DateTime.Now.Date.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>True the first time a once-only point is asked for, then false; points not once-only always pass.</summary>
    public static bool CanReportCurrentPoint(string point, bool once)
    {
        if (!once)
            return true;
        string key = "ReportedPoint_" + point;
        if (CPlayerPrefs.GetBool(key, false))
            return false;
        CPlayerPrefs.SetBool(key, true);
        return true;
    }

    /// <summary>Counts the player's clicks on a shop product.</summary>
    public static void RecordPlayerClickIap(string productId)
    {
        string key = "PlayerClickIap_" + productId;
        CPlayerPrefs.SetInt(key, CPlayerPrefs.GetInt(key, 0) + 1);
    }

    #endregion

    #region daily challenge

    /// <summary>All the stars won in daily challenges.</summary>
    public static int DailyChallengeStarts
    {
        get { return CPlayerPrefs.GetInt(DailyStarsKey, 0); }
        set { CPlayerPrefs.SetInt(DailyStarsKey, value); }
    }

    static string DailyStarsDayKey(int year, int month, int day) => "DailyStars_" + year + "_" + month + "_" + day;

    /// <summary>Keeps the best stars of a day's challenge; the total grows by what this adds over the day's best.</summary>
    public static void SetDailyStars(int year, int month, int day, int stars)
    {
        string key = DailyStarsDayKey(year, month, day);
        int old = CPlayerPrefs.GetInt(key, 0);
        if (stars <= old)
            return;
        CPlayerPrefs.SetInt(key, stars);
        DailyChallengeStarts += stars - old;
    }

    /// <summary>True while the day's challenge has won no stars.</summary>
    public static bool GetTodayisnotPlayed(int year, int month, int day)
    {
        return CPlayerPrefs.GetInt(DailyStarsDayKey(year, month, day), 0) == 0;
    }

    #endregion

    #region Facebook friends

    /// <summary>The friend ids sent a gift, kept as "time!id,id,"; the time starts the six-hour window.</summary>
    public static string GetSendFriend()
    {
        return CPlayerPrefs.GetString(SendFriendKey, DateTime.Now.ToString() + "!");
    }

    public static void SetSendFriend(string fbId)
    {
        CPlayerPrefs.SetString(SendFriendKey, GetSendFriend() + fbId + ",");
    }

    /// <summary>Forgets the gifted ids and starts a new window at the given time.</summary>
    public static void SetClearFriend(string time)
    {
        CPlayerPrefs.SetString(SendFriendKey, time + "!");
    }

    /// <summary>The friends of the ranking, the player's own entry included when it is there, highest score first.</summary>
    public static List<FBFriendItem> GetOrderedFriendsIncludeSelf()
    {
        return AppFacade.Instance.GetDataManager().FireBaseData.listFriend.Values
            .OrderByDescending(x => x.GetScore()).ToList();
    }

    /// <summary>The friends of the ranking without the player, highest score first.</summary>
    public static List<FBFriendItem> GetOrderedFriends()
    {
        string selfId = AppFacade.Instance.GetDataManager().FireBaseData.FBUserID;
        return GetOrderedFriendsIncludeSelf().FindAll(x => x.id != selfId);
    }

    #endregion

    #region player state for the reports

    /// <summary>Days since install, counting the install day as 1.</summary>
    public static int GetDays() => AppFacade.Instance.GetDataManager().PlayerData.GetDaysGapInstallApp();

    public static int GetRemainAllHint()
    {
        SkillData skill = AppFacade.Instance.GetDataManager().SkillData;
        return skill.NormalHintRemainCount + skill.SpecificHintRemainCount + skill.MultiHintRemainCount;
    }

    public static int GetCurAbsClassicLevel() => AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel;

    /// <summary>The butterfly level being played, counted from 1.</summary>
    public static string GetCurAbsButterflyLevel() =>
        (AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex + 1).ToString();

    /// <summary>The last butterfly level unlocked, counted from 1.</summary>
    public static string GetLastAbsButterflyLevel() =>
        (AppFacade.Instance.GetDataManager().LevelData.ButterFlyUnLockedLevel + 1).ToString();

    public static bool IsHalloweenGame() => SceneManager.GetActiveScene().name == PreloadDefine.COMMON_HALLOWEEN_GAMESCENE;

    public static string GetUserType() => AppFacade.Instance.GetDataManager().BusinessData.PlayerTag;

    /// <summary>The ad channel group from AppsFlyer's attribution.</summary>
    public static string GetPlayerADGroup() => AppFacade.Instance.GetDataManager().AdData.ChannelGroupId;

    public static string GetShopType() => AppFacade.Instance.GetDataManager().ShopData.GroupId;

    /// <summary>The classic library's word version; empty while no library is loaded.</summary>
    public static string GetWordVersionInfo()
    {
        ClassicWordLib lib = AppFacade.Instance.GetDataManager().WordData.wordLib;
        return lib != null ? lib.wordVersion.ToString() : string.Empty;
    }

    /// <summary>A weekly score never goes below zero.</summary>
    public static int GetCurrentWeekScore(int score) => Math.Max(0, score);

    /// <summary>True when the words of the current classic level are reported: the level lies in one of the
    /// "begin,end|begin,end" ranges of ReportWordData and the reporting is on.</summary>
    public static bool GetContainTargetLevel()
    {
        ReportWordData data = AppFacade.Instance.GetDataManager().ReportWordData;
        if (data == null || !data.ReportWordlist || string.IsNullOrEmpty(data.ReportWordlistAbslevel))
            return false;
        int level = GetCurAbsClassicLevel();
        foreach (string range in data.ReportWordlistAbslevel.Split('|'))
        {
            string[] ends = range.Trim().Split(',');
            if (ends.Length == 2 && int.TryParse(ends[0], out int begin) && int.TryParse(ends[1], out int end)
                && level >= begin && level <= end)
                return true;
        }
        return false;
    }

    /// <summary>The first line of an error's stack trace: where it was raised.</summary>
    public static string GetErrorTypeStr(string errorLog)
    {
        if (string.IsNullOrEmpty(errorLog))
            return string.Empty;
        foreach (string line in errorLog.Split('\n'))
        {
            if (line.Trim().Length > 0)
                return line.Trim();
        }
        return string.Empty;
    }

    public static void PostDataForLog(string title, string data)
    {
        GameAnalytics.LogEventWithParameters(title, new Dictionary<string, string> { { "data", data } });
    }

    #endregion

    #region activities and quests

    /// <summary>The running activity of the type, or null when there is none.</summary>
    public static ActivityItemData GetNecessaryData(ActivityEnum type)
    {
        ActivityData data = AppFacade.Instance.GetDataManager().CurrentActivityData.ActivityData;
        if (data == null || data.activitys == null)
            return null;
        foreach (ActivityItemData item in data.activitys.Values)
        {
            if (item.activityType == type.ToString())
                return item;
        }
        return null;
    }

    /// <summary>
    /// Grants one gift and records it: 0 coins, 1 colour hints, 3 cross hints, 6 bubble hints; 2, 5 and 7 are
    /// minutes of half price for those hints; 4 is nothing.
    /// </summary>
    public static void ActivitysRewardGifts(int giftType, int count, PropStatisticsData.RewardLocation location)
    {
        DataManager dm = AppFacade.Instance.GetDataManager();
        int coin = 0, hint1 = 0, hint2 = 0, hint3 = 0;
        switch (giftType)
        {
            case 0:
                coin = count;
                dm.CurrencyData.CreditBalance(count);
                break;
            case 1:
                hint2 = count;
                dm.SkillData.AddSpecificHintCount(count);
                break;
            case 2:
                dm.SkillData.AddSpecificHintHalfTime(0, count);
                break;
            case 3:
                hint3 = count;
                dm.SkillData.AddMultiHintCount(count);
                break;
            case 5:
                dm.SkillData.AddMultiHintHalfTime(0, count);
                break;
            case 6:
                hint1 = count;
                dm.SkillData.AddNormalHintCount(count);
                break;
            case 7:
                dm.SkillData.AddHintHalfTime(0, count);
                break;
        }
        dm.PropStatisticsData.AddReward(location, hint1, hint2, hint3, coin);
    }

    /// <summary>Gifts written as "type:count" pairs, separated by commas, as a type-to-count table.</summary>
    public static Dictionary<int, int> GetRewardDictionary(string gifts)
    {
        var result = new Dictionary<int, int>();
        if (string.IsNullOrEmpty(gifts))
            return result;
        foreach (string pair in gifts.Split(new[] { ',', ';', '|' }, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] parts = pair.Split(':');
            if (parts.Length == 2 && int.TryParse(parts[0].Trim(), out int type) && int.TryParse(parts[1].Trim(), out int count))
            {
                result.TryGetValue(type, out int old);
                result[type] = old + count;
            }
        }
        return result;
    }

    /// <summary>A combo quest shows its combo's picture, every other quest the picture of its type.</summary>
    public static string GetEventQuestImageName(string questType, string comboName)
    {
        if (questType == Const.EventQuestType.COMBO.ToString() && !string.IsNullOrEmpty(comboName))
            return comboName;
        return questType;
    }

    /// <summary>Quests to claim first, then those in progress, then those already claimed.</summary>
    public static List<T> OrderByState<T>(List<T> items) where T : EventQuestItem
    {
        if (items == null)
            return null;
        return items.OrderBy(x => StateRank(x.itemState)).ToList();
    }

    static int StateRank(EventQuestItem.EventQuestItemState state)
    {
        switch (state)
        {
            case EventQuestItem.EventQuestItemState.Finished:
                return 0;
            case EventQuestItem.EventQuestItemState.Claimed:
            case EventQuestItem.EventQuestItemState.ClaimedReward:
                return 2;
            default:
                return 1;
        }
    }

    /// <summary>Goes to where a quest is worked on: the player's next classic level.</summary>
    public static void Go(int goId)
    {
        LevelData level = AppFacade.Instance.GetDataManager().LevelData;
        if (level.HasPassAllLevel())
        {
            level.CurrentLevel = 17;
            level.CurrentSubWorld = 4;
            level.CurrentWorld = AppFacade.Instance.GetDataManager().WordData.wordLib.worldCount - 1;
        }
        else
        {
            level.CurrentLevel = level.UnlockedLevel;
            level.CurrentSubWorld = level.UnlockedSubWorld;
            level.CurrentWorld = level.UnlockedWorld;
        }
        level.gameMode = LevelData.GameMode.Classic;
        AppFacade.Instance.GetSceneLoadManager().LoadScene(SceneDefine.GAME_SCENE);
    }

    #endregion

    #region word libraries

    /// <summary>
    /// The classic library of the language and the player's word group: "wordlib_en" for the default group,
    /// "wordlib_en_a" for group A.
    /// </summary>
    public static ClassicWordLib GetWordLibWithLanguage()
    {
        // A word group without a library of its own plays the language's library.
        string group = AppFacade.Instance.GetDataManager().PlayerData.PlayerWordGroup;
        string name = "wordlib_" + Language.settings.defaultLangCode.ToLower();
        if (!string.IsNullOrEmpty(group) && group != Const.DefaultWordGroups && HasWordLib(name + "_" + group.ToLower()))
            name += "_" + group.ToLower();
        return LoadWordLib<ClassicWordLib>(name);
    }

    public static ButterFlyWordLib GetButterFlyWordLib() => LoadWordLib<ButterFlyWordLib>("ButterFly");

    public static ButterFlyWordLib GetHalloweenWordLib() => LoadWordLib<ButterFlyWordLib>("Halloween");

    static bool HasWordLib(string name) =>
        zcode.AssetBundlePacker.ResourcesManager.Load<ClassicWordLib>(WordLibBundleFolder + name + ".asset") != null
        || Resources.Load<TextAsset>(WordLibResourceFolder + name) != null;

    /// <summary>From the packed bundles when they hold it, else from Resources.</summary>
    static T LoadWordLib<T>(string name) where T : WordLib
    {
        T lib = zcode.AssetBundlePacker.ResourcesManager.Load<T>(WordLibBundleFolder + name + ".asset");
        if (lib == null)
            lib = Resources.Load<T>(WordLibResourceFolder + name);
        if (lib == null)
            Debug.LogError("CUtils: word library " + name + " not found");
        return lib;
    }

    #endregion

    #region time

    /// <summary>The time written in the text (invariant or local format), or the fallback when it isn't one.</summary>
    public static DateTime ConvertTime(string text, DateTime fallback)
    {
        if (string.IsNullOrEmpty(text))
            return fallback;
        if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime time))
            return time;
        return DateTime.TryParse(text, out time) ? time : fallback;
    }

    /// <summary>The local time of a Unix stamp in seconds; the stamp 0 when the text isn't a number.</summary>
    public static DateTime UnixToDateTime(string seconds)
    {
        long.TryParse(seconds, NumberStyles.Integer, CultureInfo.InvariantCulture, out long stamp);
        return XUtils.TimeStampToDateTime(stamp);
    }

    /// <summary>A count-down as hours:minutes:seconds; hours go beyond 24, and a past time shows 00:00:00.</summary>
    public static string GetFormatTime(TimeSpan span)
    {
        if (span < TimeSpan.Zero)
            span = TimeSpan.Zero;
        return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)span.TotalHours, span.Minutes, span.Seconds);
    }

    #endregion

    #region screen and misc

    static float ScreenAspect => (float)Screen.height / Screen.width;

    /// <summary>The tall screens of the iPhone X family (19.5:9), whose notch takes room at the top.</summary>
    public static bool IsIphoneX() => ScreenAspect > 2.1f;

    /// <summary>The squarer tablet screens (4:3).</summary>
    public static bool IsIpad() => ScreenAspect < 1.45f;

    public static bool IsWiderThanDesign() => (float)Screen.width / Screen.height > DesignWidth / DesignHeight;

    /// <summary>The screen's width-to-height ratio over the design's.</summary>
    public static float GetScreenRatioToDesign() => ((float)Screen.width / Screen.height) / (DesignWidth / DesignHeight);

    public static Vector3 GetMiddlePoint(Vector3 start, Vector3 end, float bend) => XUtils.GetMiddlePoint(start, end, bend);

    public static List<T> ListDeepCopy<T>(List<T> list) => list == null ? null : new List<T>(list);

    /// <summary>A colour written as hex ("#RRGGBB" or "RRGGBBAA"); white when the text isn't one.</summary>
    public static Color ConvertColor(string hex)
    {
        if (string.IsNullOrEmpty(hex))
            return Color.white;
        hex = hex.Trim().TrimStart('#');
        if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint value))
            return Color.white;
        if (hex.Length == 6)
            value = (value << 8) | 0xff;
        return new Color(((value >> 24) & 0xff) / 255f, ((value >> 16) & 0xff) / 255f, ((value >> 8) & 0xff) / 255f, (value & 0xff) / 255f);
    }

    public static void ClearMemory()
    {
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    /// <summary>Shows the banner where the player may get it.</summary>
    public static void ShowBanner()
    {
        AdManager ad = AppFacade.Instance.GetAdManager();
        if (ad.IsBannerAvailable())
            ad.ShowBanner();
    }

    public static void CloseBanner()
    {
        AppFacade.Instance.GetAdManager().HideBanner();
    }

    /// <summary>Shows the loading percent on the loading screen's text, then lets a frame pass.</summary>
    public static IEnumerator SetLoadText(int percent)
    {
        StaticUI ui = UnityEngine.Object.FindObjectOfType<StaticUI>();
        if (ui != null && ui.loadingScript != null && ui.loadingScript.loadingText != null)
            ui.loadingScript.loadingText.text = percent + "%";
        yield return null;
    }

    #endregion
}
