/*
 * Keeps the player's saved progress, ad, purchase, login and reporting state in memory, plus a
 * second class of per-session flags. Initilize loads most fields from three preference stores
 * (CUtils, UPlayerPrefs, CPlayerPrefs), and each property setter writes the field back under the
 * same key, so the caches and the stores stay in step only while writes go through the properties.
 * Some getters load lazily instead, using a sentinel value (MinValue, MaxValue, Zero, -1 or empty)
 * to mean "not loaded yet". Initilize should run before cached properties are read, since until
 * then they hold type defaults.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using BetaLog;
using Firebase.Analytics;
using LitJson;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Each property writes to the same store its field was read from in Initilize, except where noted;
/// mixing stores for one key would make a value saved by one unreadable by the other.
/// </summary>
public class PlayerData : IData
{
    /// <summary>
    /// Guarded by the HalloweenLifeCount setter, which clamps it to 0..heart_full.
    /// </summary>
    private int m_HalloweenLifeCount;
    /// <summary>
    /// Not persisted; Initilize resets it to false on every load.
    /// </summary>
    private bool m_IsOpenBugLifeWnd;
    private int m_LifeCount;
    /// <summary>
    /// Previous login time; the NearLoginTime setter reads it before overwriting to work out the
    /// gap between two logins.
    /// </summary>
    private DateTime m_NearLoginTime;
    /// <summary>
    /// MinValue means "not loaded yet"; the RecoveryHalloweenLifeStartTime getter replaces it from
    /// prefs on first read.
    /// </summary>
    private DateTime m_HalloweenLatestLifeTime = DateTime.MinValue;
    public int m_LoginConsecutiveDays;
    public int m_MaxLoginConsecutiveDays;
    private int m_LoginDays;
    private int m_PlayerOpenGameTimes;
    private DateTime m_InstallAppTime;
    private int m_CompleteLevelPerDay;
    private int m_WordWrongTimes;
    private int m_OpenShopTimes;
    private int m_ExtraProgress;
    private int m_ExtraTarget;
    private bool m_ShowExtraWordVideo;
    private int m_LackCoinsClose;
    private int m_TotalExtraAdded;
    private int m_VideoTotalShowTimes;
    private int m_VideoShowTimes;
    private int m_VideoShowFailTimes;
    private int m_ButterflyVideoShowTimes;
    private int m_HalloweenLifeVideoShowTimes;
    private bool m_IsBuy;
    private bool m_IsRemoveAd;
    private bool m_IsSubscription;
    private bool m_IsPopupSpecialOffer;
    public List<string> extraWords;
    private int PlayerLanguage;
    private DateTime m_ResetVideoTime;
    private bool m_LocalNotification;
    private bool m_RateGame;
    private bool m_Downloadbackground;
    private bool m_FbLogined;
    private bool m_FirstFbLogined;
    private bool m_MainToHowToPlay;
    private bool m_FbLoginGiftClaimed;
    private bool mapDailyGuidIsShowed;
    private int m_DailySignClaimCount;
    private DateTime m_LastDailySignClaimDate;
    private string m_IapNetUrl;
    private string m_PlayerPreserve;
    private string m_PlayerWordGroup;
    /// <summary>
    /// MinValue is the "not loaded yet" sentinel for RecoveryLifeStartTime.
    /// </summary>
    private DateTime m_LatestLifeTime = DateTime.MinValue;
    private int m_WrongWordVideoCloseTimesOneDay;
    private bool m_WrongWordVideoTVTipShow;
    private string m_AdUserGroup;
    /// <summary>
    /// MaxValue serves both as "not loaded yet" and as the stored value the LifeCount setter writes
    /// when lives refill, so while it holds MaxValue the getter re-reads prefs on every call.
    /// </summary>
    private DateTime m_InfinityLifeStartTime = DateTime.MaxValue;
    /// <summary>
    /// Zero means "not loaded"; the duration is persisted as a double count of minutes.
    /// </summary>
    private TimeSpan m_InfinityLifeDuration = TimeSpan.Zero;
    private bool m_IsButterflyStart;
    private bool m_ButterflyHasNewUnlock;
    /// <summary>
    /// Tri-state cache: -1 not decided yet, 0 do not report, 1 report.
    /// </summary>
    private int m_isNeedReport = -1;
    
    private bool m_reportedBaseData;
    
    private bool m_reportedInitialValue;

    /// <summary>
    /// Same -1/0/1 tri-state as m_isNeedReport, for the first reward-video report.
    /// </summary>
    private int m_isNeedReportFirstVideoShow = -1;

    private string m_bqReportFbbaseDataFBId;
    /// <summary>
    /// Serialized JSON envelope built lazily by EconomicConfigData.
    /// </summary>
    private string _EconomicConfigData;

    public PlayerData()
    {
    }

    /// <summary>
    /// Reads each persisted value with its default; missing keys leave the defaults in memory but
    /// nothing is written back here.
    /// </summary>
    public void Initilize()
    {
        m_CompleteLevelPerDay = CUtils.GetIntPlayerPrefs("player_complete_level_per_day", 0);
        // Default -1 marks a fresh install; NeedReport treats LoginDays <= 0 as a new user.
        m_LoginDays = CUtils.GetIntPlayerPrefs("player_login_days", -1);
        m_LoginConsecutiveDays = UPlayerPrefs.GetInt("player_login_consecutive_days", 1);
        m_MaxLoginConsecutiveDays = UPlayerPrefs.GetInt("player_max_login_consecutive_days", 1);
        // Migration step: when the current key is absent but the older key exists, its value is
        // copied through the LoginConsecutiveDays setter, which also saves it under the current
        // key so the copy happens only once.
        if (!UPlayerPrefs.HasKey("player_login_consecutive_days") && UPlayerPrefs.HasKey("CrossyPlayerContinueLoginDays"))
        {
            this.LoginConsecutiveDays = UPlayerPrefs.GetInt("CrossyPlayerContinueLoginDays", 0);
        }

        m_OpenShopTimes = CUtils.GetIntPlayerPrefs("info_playerOpenShopTimes", 0);
        m_ExtraProgress = CUtils.GetIntPlayerPrefs("extra_progress", 0);
        m_ExtraTarget = CUtils.GetIntPlayerPrefs("extra_target", 0);
        m_LackCoinsClose = CUtils.GetIntPlayerPrefs("LackCoinsClose", 0);
        m_TotalExtraAdded = CUtils.GetIntPlayerPrefs("total_extra_added", 0);
        m_VideoShowTimes = CUtils.GetIntPlayerPrefs("shop_video_showtimes", 0);
        m_VideoShowFailTimes = UPlayerPrefs.GetInt("reward_video_show_fail_count", 0);
        m_VideoTotalShowTimes = UPlayerPrefs.GetInt("reward_video_total_showtimes", 0);
        m_ButterflyVideoShowTimes = UPlayerPrefs.GetInt("Butterfly_RewardVideo_ShowTimes", 0);
        m_HalloweenLifeVideoShowTimes = UPlayerPrefs.GetInt("HalloweenLife_RewardVideo_ShowTimes", 0);
        m_PlayerOpenGameTimes = CUtils.GetIntPlayerPrefs("PlayerOpenGameTimes", 0);
        PlayerLanguage = CUtils.GetIntPlayerPrefs("Player_Languages_info_word", 0);
        // A new install starts with full hearts, as configured by heart_full.
        m_LifeCount = UPlayerPrefs.GetInt("LifeCount", GD.Config("heart_full"));
        m_HalloweenLifeCount =UPlayerPrefs.GetInt("HalloweenLifeCount",GD.Config("heart_full"));
        m_IsBuy = CUtils.GetBoolPlayerPrefs("buy_item", false);
        m_IsRemoveAd = CUtils.GetBoolPlayerPrefs("remove_ads", false);
        m_RateGame = CUtils.GetBoolPlayerPrefs("rate_game", false);
        m_Downloadbackground = CUtils.GetBoolPlayerPrefs("downloadbackground", false);
        m_FbLogined = CUtils.GetBoolPlayerPrefs("PlayerFaceBookLogined", false);
        m_FirstFbLogined = CUtils.GetBoolPlayerPrefs("FirstFaceBookLogined", false);
        m_FbLoginGiftClaimed = CPlayerPrefs.GetBool("GetFacebookLoginGift", false);
        mapDailyGuidIsShowed = CUtils.GetBoolPlayerPrefs("PlayerMapDailyGuidIsShowed", false);
        m_IsSubscription = CUtils.GetBoolPlayerPrefs("Player_Subscription", false);
        m_IsPopupSpecialOffer = CPlayerPrefs.GetBool("Player_sop", false);
        m_LocalNotification = CPlayerPrefs.GetBool("localnotification_enabled", false);
        m_IapNetUrl = CUtils.GetStringPlayerPrefs("IapNetUrl", string.Empty);
        m_PlayerPreserve = CUtils.GetStringPlayerPrefs("PlayerPreserve", string.Empty);
        m_PlayerWordGroup = CUtils.GetStringPlayerPrefs("PlayerWordGroup", "Default");
        // A missing key yields the invariant-culture string for 1970-01-01, and the same date is
        // passed as ConvertTime's second argument.
        m_NearLoginTime = CUtils.ConvertTime(CPlayerPrefs.GetString("Info_playernearloginPayTime", new DateTime(1970, 1, 1).ToString(CultureInfo.InvariantCulture)), new DateTime(1970, 1, 1));
        // Install time defaults to now, but is only saved when the InstallAppTime setter is
        // called.
        m_InstallAppTime = CUtils.ConvertTime(CPlayerPrefs.GetString("FirstInstallDay", DateTime.Now.ToString(CultureInfo.InvariantCulture)), DateTime.Now);
        m_ResetVideoTime = CUtils.ConvertTime(CPlayerPrefs.GetString("ResetRewardVideoTime", new DateTime(1970, 1, 1).ToString(CultureInfo.InvariantCulture)), new DateTime(1970, 1, 1));
        m_DailySignClaimCount = CUtils.GetIntPlayerPrefs("PlayerDailySignClaimCount", 0);
        m_LastDailySignClaimDate = CUtils.ConvertTime(CPlayerPrefs.GetString("PlayerLastDailySignClaimDate", new DateTime(1970, 1, 1).ToString(CultureInfo.InvariantCulture)), new DateTime(1970, 1, 1));
        m_WrongWordVideoCloseTimesOneDay = UPlayerPrefs.GetInt("WrongWord_RewardVideoDlg_CloseTimes", 0);
        m_WrongWordVideoTVTipShow = UPlayerPrefs.GetBool("WrongWordVideoTVTipShow", false);
        m_AdUserGroup = UPlayerPrefs.GetString("m_AdUserGroup");
        // On a fresh instance the field is still Zero here, so the duration is loaded; the stored
        // minutes are cast to int, so 30.7 becomes 30 minutes.
        if (m_InfinityLifeDuration == TimeSpan.Zero)
        {
            m_InfinityLifeDuration = new TimeSpan(0, (int)UPlayerPrefs.GetDouble("InfinityLifeDuration", 30), 0);
        }

        m_IsButterflyStart = UPlayerPrefs.GetBool("ButterflyStart", false);
        m_ButterflyHasNewUnlock = UPlayerPrefs.GetBool("ButterflyHasNewUnlock", false);
        m_reportedBaseData = UPlayerPrefs.GetBool("BQReportedBaseData", false);
        m_reportedInitialValue = UPlayerPrefs.GetBool("BQReportedInitialValue", false);
        m_bqReportFbbaseDataFBId = UPlayerPrefs.GetString("BQFBBaseDataFbId");
        _EconomicConfigData = UPlayerPrefs.GetString("EconomicConfigData");
        // Not persisted, so the flag never survives a reload.
        m_IsOpenBugLifeWnd = false;
    }

    /// <summary>
    /// Halloween lives, kept within 0..heart_full; only accepted writes are saved and raise
    /// HalloweenLifeCountChange.
    /// </summary>
    public int HalloweenLifeCount
    {
        get { return m_HalloweenLifeCount; }
        set
        {
            // Stays true unless the write is dropped; a dropped write neither saves nor fires an
            // event.
            bool report = true;
            // A full count is stored directly, regardless of the other guard.
            if (value == GD.Config("heart_full"))
            {
                m_HalloweenLifeCount = value;
            }
            else if (m_LifeCount <= GD.Config("heart_full"))
            {
                // The guard above reads m_LifeCount, the ordinary life count, so Halloween writes
                // are dropped whenever that count exceeds heart_full. With heart_full = 5, a value
                // of 7 becomes 5 and -2 becomes 0.
                m_HalloweenLifeCount = value >= GD.Config("heart_full") ? GD.Config("heart_full") : (value < 0 ? 0 : value);
            } else {
                report = false;
            }

            if (report)
            {
                UPlayerPrefs.SetInt("HalloweenLifeCount",m_HalloweenLifeCount);
                EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.HalloweenLifeCountChange);
            }
        }
    }

    /// <summary>
    /// Start time of the Halloween life recovery timer, loaded from prefs on first read with
    /// DateTime.Now as ConvertTime's second argument.
    /// </summary>
    public DateTime RecoveryHalloweenLifeStartTime
    {
        get
        {
            if (m_HalloweenLatestLifeTime == DateTime.MinValue)
            {
                m_HalloweenLatestLifeTime = CUtils.ConvertTime(UPlayerPrefs.GetString("HalloweenLatestLifeTime"), DateTime.Now);
            }

            return m_HalloweenLatestLifeTime;
        }
        set
        {
            // The setter only moves the time forward; an earlier value is ignored and not saved.
            if(value > m_HalloweenLatestLifeTime){
                m_HalloweenLatestLifeTime = value;
                UPlayerPrefs.SetString("HalloweenLatestLifeTime", m_HalloweenLatestLifeTime.ToString());
            }
        }
    }

    /// <summary>
    /// Moves the recovery start back by the given minutes, bypassing the forward-only setter. For
    /// example, 12:30 minus 10 gives 12:20. It works on the cached field, so the getter must have
    /// loaded it first.
    /// </summary>
    public void ReduceRecoveryHalloweenLifeTime(int minutes)
    {
        m_HalloweenLatestLifeTime -= new TimeSpan(0, minutes, 0);
        UPlayerPrefs.SetString("HalloweenLatestLifeTime", m_HalloweenLatestLifeTime.ToString());
    }

    public bool IsOpenBugLifeWnd
    {
        get
        {
            return m_IsOpenBugLifeWnd;
        }
        set
        {
            m_IsOpenBugLifeWnd = value;
        }
    }

    /// <summary>
    /// Ordinary life count. It accepts the infinity marker as is, refills to heart_full, or clamps
    /// partial values to 0..heart_full, then saves and raises LifeCountChange.
    /// </summary>
    public int LifeCount
    {
        get
        {
            return m_LifeCount;
        }

        set
        {
            bool report = true;
            // Entering infinite lives stamps the start time, which the InfinityLifeStartTime
            // setter saves at once, before LifeCount itself is saved.
            if (value == Const.LifeCountInfinity)
            {
                m_LifeCount = value;
                InfinityLifeStartTime = DateTime.Now;
            }
            else if (value >= GD.Config("heart_full"))
            {
                m_LifeCount = GD.Config("heart_full");
                InfinityLifeStartTime = DateTime.MaxValue;
            }
            else if (m_LifeCount <= GD.Config("heart_full"))
            {
                // Only values below heart_full reach this point, so only the lower clamp can
                // apply. With heart_full = 5 and 3 stored, setting 2 gives 2 and setting -1 gives
                // 0.
                m_LifeCount = value >= GD.Config("heart_full") ? GD.Config("heart_full") : (value < 0 ? 0 : value);
            } else {
                report = false;
            }

            if (report)
            {
                UPlayerPrefs.SetInt("LifeCount", m_LifeCount);
                EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.LifeCountChange);
            }
        }
    }

    /// <summary>
    /// Start time of the ordinary life recovery timer. Unlike the Halloween version, its setter
    /// accepts earlier times too.
    /// </summary>
    public DateTime RecoveryLifeStartTime
    {
        get
        {
            if (m_LatestLifeTime == DateTime.MinValue)
            {
                m_LatestLifeTime = CUtils.ConvertTime(UPlayerPrefs.GetString("LatestLifeTime"), DateTime.Now);
            }

            return m_LatestLifeTime;
        }
        set
        {
            m_LatestLifeTime = value;
            UPlayerPrefs.SetString("LatestLifeTime", m_LatestLifeTime.ToString());
        }
    }

    /// <summary>
    /// Shifts the recovery start back by the given minutes on the cached field, so
    /// RecoveryLifeStartTime must have been read first.
    /// </summary>
    public void ReduceRecoveryLifeTime(int minutes)
    {
        m_LatestLifeTime -= new TimeSpan(0, minutes, 0);
        UPlayerPrefs.SetString("LatestLifeTime", m_LatestLifeTime.ToString());
    }

    /// <summary>
    /// When infinite lives began. MaxValue means no infinite lives, and when the stored value is
    /// MaxValue the getter reloads it on each call.
    /// </summary>
    public DateTime InfinityLifeStartTime
    {
        get
        {
            if (m_InfinityLifeStartTime == DateTime.MaxValue)
            {
                m_InfinityLifeStartTime = CUtils.ConvertTime(UPlayerPrefs.GetString("InfinityLifeStartTime"), DateTime.MaxValue);
            }

            return m_InfinityLifeStartTime;
        }
        set
        {
            m_InfinityLifeStartTime = value;
            UPlayerPrefs.SetString("InfinityLifeStartTime", m_InfinityLifeStartTime.ToString());
        }
    }

    /// <summary>
    /// Length of infinite lives. It is saved as TotalMinutes and read back truncated to whole
    /// minutes, so 90.5 minutes returns as 90 after a reload.
    /// </summary>
    public TimeSpan InfinityLifeDuration
    {
        get
        {
            if (m_InfinityLifeDuration == TimeSpan.Zero)
            {
                m_InfinityLifeDuration = new TimeSpan(0, (int)UPlayerPrefs.GetDouble("InfinityLifeDuration", 30), 0);
            }

            return m_InfinityLifeDuration;
        }
        set
        {
            m_InfinityLifeDuration = value;
            UPlayerPrefs.SetDouble("InfinityLifeDuration", value.TotalMinutes);
        }
    }

    /// <summary>
    /// Setting a new login time first records how many days passed since the previous one.
    /// </summary>
    public DateTime NearLoginTime
    {
        get { return m_NearLoginTime; }
        set
        {
            // Must run before the field is overwritten. A previous login 36 hours ago gives 1.5;
            // the 1970 default gives a very large gap on the first login.
            LoginDistanceInTwoLogin = (DateTime.Now - m_NearLoginTime).TotalDays;
            m_NearLoginTime = value;
            CPlayerPrefs.SetString("Info_playernearloginPayTime", value.ToString());
        }
    }

    /// <summary>
    /// Not persisted; it stays 0 until NearLoginTime is first set in this session.
    /// </summary>
    public double LoginDistanceInTwoLogin { get; set; }

    public int LoginConsecutiveDays
    {
        get { return m_LoginConsecutiveDays; }
        set
        {
            m_LoginConsecutiveDays = value;
            UPlayerPrefs.SetInt("player_login_consecutive_days", value);
        }
    }

    public int MaxLoginConsecutiveDays
    {
        get { return m_MaxLoginConsecutiveDays; }
        set
        {
            m_MaxLoginConsecutiveDays = value;
            UPlayerPrefs.SetInt("player_max_login_consecutive_days", value);
        }
    }

    public int LoginDays
    {
        get { return m_LoginDays; }
        set
        {
            m_LoginDays = value;
            CPlayerPrefs.SetInt("player_login_days", value);
        }
    }

    public int PlaerOpenGameTimes
    {
        get { return m_PlayerOpenGameTimes; }
        set
        {
            m_PlayerOpenGameTimes = value;
            CPlayerPrefs.SetInt("PlayerOpenGameTimes", m_PlayerOpenGameTimes);
        }
    }

    public DateTime InstallAppTime
    {
        get { return m_InstallAppTime; }
        set
        {
            m_InstallAppTime = value;
            CPlayerPrefs.SetString("FirstInstallDay", value.ToString());
        }
    }

    public int CompleteLevelPerDay
    {
        get { return m_CompleteLevelPerDay; }
        set
        {
            m_CompleteLevelPerDay = value;
            CPlayerPrefs.SetInt("player_complete_level_per_day", value);
        }
    }

    /// <summary>
    /// In memory only, so it resets with each new instance.
    /// </summary>
    public int WordWrongTimes
    {
        get { return m_WordWrongTimes; }
        set { m_WordWrongTimes = value; }
    }

    /// <summary>
    /// Count of shop openings, saved on each write.
    /// </summary>
    public int OpenShopTimes
    {
        get { return m_OpenShopTimes; }
        set
        {
            m_OpenShopTimes = value;
            CPlayerPrefs.SetInt("info_playerOpenShopTimes", value);
            // Preloads the interstitial one opening before the configured threshold. With a
            // threshold of 3, the load starts when the count is set to 2. The check is an exact
            // match, so skipping that value skips the preload.
            if (m_OpenShopTimes + 1 == AppFacade.Instance.GetDataManager().BusinessData.ConfigData.ADsConfig.InterstitialShopOpenTimes)
            {
                AppFacade.Instance.GetAdManager().LoadInterstitial("complete");
            }
        }
    }

    public int ExtraProgress
    {
        get { return m_ExtraProgress; }
        set
        {
            m_ExtraProgress = value;
            CPlayerPrefs.SetInt("extra_progress", value);
        }
    }

    public int ExtraTarget
    {
        get { return m_ExtraTarget; }
        set
        {
            m_ExtraTarget = value;
            CPlayerPrefs.SetInt("extra_target", value);
        }
    }

    /// <summary>
    /// In memory only; it is not read in Initilize.
    /// </summary>
    public bool ShowExtraWordVideo
    {
        get { return m_ShowExtraWordVideo; }
        set { m_ShowExtraWordVideo = value; }
    }

    public int LackCoinsClose
    {
        get { return m_LackCoinsClose; }
        set
        {
            m_LackCoinsClose = value;
            CPlayerPrefs.SetInt("LackCoinsClose", value);
        }
    }

    public int TotalExtraAdded
    {
        get { return m_TotalExtraAdded; }
        set
        {
            m_TotalExtraAdded = value;
            CPlayerPrefs.SetInt("total_extra_added", value);
        }
    }

    public int VideoTotalShowTimes
    {
        get { return m_VideoTotalShowTimes; }
        set
        {
            m_VideoTotalShowTimes = value;
            UPlayerPrefs.SetInt("reward_video_total_showtimes", value);
        }
    }

    public int VideoShowTimes
    {
        get { return m_VideoShowTimes; }
        set
        {
            m_VideoShowTimes = value;
            CPlayerPrefs.SetInt("shop_video_showtimes", value);
        }
    }

    public int VideoShowFailTimes
    {
        get { return m_VideoShowFailTimes; }
        set
        {
            m_VideoShowFailTimes = value;
            UPlayerPrefs.SetInt("reward_video_show_fail_count", value);
        }
    }

    public int ButterflyVideoShowTimes
    {
        get { return m_ButterflyVideoShowTimes; }
        set
        {
            m_ButterflyVideoShowTimes = value;
            UPlayerPrefs.SetInt("Butterfly_RewardVideo_ShowTimes", value);
        }
    }

    public int HalloweenLifeVideoShowTimes
    {
        get { return m_HalloweenLifeVideoShowTimes; }
        set
        {
            m_HalloweenLifeVideoShowTimes = value;
            UPlayerPrefs.SetInt("HalloweenLife_RewardVideo_ShowTimes", value);
        }
    }

    public bool IsBuy
    {
        get { return m_IsBuy; }
        set
        {
            m_IsBuy = value;
            CPlayerPrefs.SetBool("buy_item", value);
        }
    }

    public bool IsRemoveAd
    {
        get { return m_IsRemoveAd; }
        set
        {
            m_IsRemoveAd = value;
            CPlayerPrefs.SetBool("remove_ads", value);
        }
    }

    public bool IsSubscription
    {
        get { return m_IsSubscription; }
        set
        {
            m_IsSubscription = value;
            CPlayerPrefs.SetBool("Player_Subscription", value);
        }
    }

    public bool IsPopupSpecialOffer
    {
        get { return m_IsPopupSpecialOffer; }
        set
        {
            m_IsPopupSpecialOffer = value;
            CPlayerPrefs.SetBool("Player_sop", value);
        }
    }

    /// <summary>
    /// Always keeps the list in memory, but persists it only when the current level is the last
    /// butterfly level.
    /// </summary>
    public void SetExtraWords(List<string> extraWords)
    {
        this.extraWords = extraWords;
        if (AppFacade.Instance.GetDataManager().LevelData.IsLastButterflyLevel())
        {
            CryptoPlayerPrefsX.SetStringArray("bonuswordsave", extraWords.ToArray());
        }
    }

    public void ClearExtraWord()
    {
        extraWords = null;
        UPlayerPrefs.DeleteKey("bonuswordsave");
    }

    /// <summary>
    /// Reads from prefs rather than the in-memory list, and returns an empty array outside the last
    /// butterfly level.
    /// </summary>
    public string[] GetExtraWords()
    {
        if (AppFacade.Instance.GetDataManager().LevelData.IsLastButterflyLevel())
        {
            return CryptoPlayerPrefsX.GetStringArray("bonuswordsave");
        }

        return new string[0];
    }

    /// <summary>
    /// Days since install, counting the install day as day 1. An install 36 hours ago gives ts.Days
    /// = 1, so the result is 2. Duration makes the gap absolute, so an install time in the future
    /// also counts forward.
    /// </summary>
    public int GetDaysGapInstallApp()
    {
        TimeSpan ts = DateTime.Now.Subtract(m_InstallAppTime).Duration();
        return ts.Days + 1;
    }

    public int Player_Language
    {
        get { return PlayerLanguage; }
        set
        {
            PlayerLanguage = value;
            CPlayerPrefs.SetInt("Player_Languages_info_word", value);
        }
    }

    /// <summary>
    /// Saved with the invariant culture, matching the default string Initilize parses.
    /// </summary>
    public DateTime ResetVideoTime
    {
        get { return m_ResetVideoTime; }
        set
        {
            m_ResetVideoTime = value;
            CPlayerPrefs.SetString("ResetRewardVideoTime", value.ToString(CultureInfo.InvariantCulture));
        }
    }

    public bool LocalNotification
    {
        get { return m_LocalNotification; }
        set
        {
            m_LocalNotification = value;
            CPlayerPrefs.SetBool("localnotification_enabled", value);
        }
    }

    public bool RateGame
    {
        get { return m_RateGame; }
        set
        {
            m_RateGame = value;
            CPlayerPrefs.SetBool("rate_game", value);
        }
    }

    public bool Downloadbackground
    {
        get { return m_Downloadbackground; }
        set
        {
            m_Downloadbackground = value;
            CPlayerPrefs.SetBool("downloadbackground", value);
        }
    }

    public bool FbLogined
    {
        get { return m_FbLogined; }
        set
        {
            m_FbLogined = value;
            CPlayerPrefs.SetBool("PlayerFaceBookLogined", m_FbLogined);
        }
    }

    public bool FirstFbLogined
    {
        get { return m_FirstFbLogined; }
        set
        {
            m_FirstFbLogined = value;
            CPlayerPrefs.SetBool("FirstFaceBookLogined", m_FirstFbLogined);
        }
    }

    /// <summary>
    /// In memory only.
    /// </summary>
    public bool MainToHowToPlay
    {
        get { return m_MainToHowToPlay; }
        set
        {
            m_MainToHowToPlay = value;
        }
    }

    public bool FbLoginGiftClaimed
    {
        get { return m_FbLoginGiftClaimed; }
        set
        {
            m_FbLoginGiftClaimed = value;
            CPlayerPrefs.SetBool("GetFacebookLoginGift", value);
        }
    }

    public bool MapDailyGuidIsShowed
    {
        get { return mapDailyGuidIsShowed; }
        set
        {
            mapDailyGuidIsShowed = value;
            CPlayerPrefs.SetBool("PlayerMapDailyGuidIsShowed", mapDailyGuidIsShowed);
        }
    }

    public int DailySignClaimCount
    {
        get { return m_DailySignClaimCount; }
        set
        {
            m_DailySignClaimCount = value;
            CPlayerPrefs.SetInt("PlayerDailySignClaimCount", m_DailySignClaimCount);
        }
    }

    public DateTime LastDailySignClaimDate
    {
        get { return m_LastDailySignClaimDate; }
        set
        {
            m_LastDailySignClaimDate = value;
            CPlayerPrefs.SetString("PlayerLastDailySignClaimDate", m_LastDailySignClaimDate.ToString(CultureInfo.InvariantCulture));
        }
    }

    public string IapNetUrl
    {
        get { return m_IapNetUrl; }
        set
        {
            m_IapNetUrl = value;
            CPlayerPrefs.SetString("IapNetUrl", m_IapNetUrl);
        }
    }

    public string PlayerPreserve
    {
        get { return m_PlayerPreserve; }
        set
        {
            m_PlayerPreserve = value;
            CPlayerPrefs.SetString("PlayerPreserve", m_PlayerPreserve);
        }
    }

    public string PlayerWordGroup
    {
        get { return m_PlayerWordGroup; }
        set
        {
            m_PlayerWordGroup = value;
            CPlayerPrefs.SetString("PlayerWordGroup", m_PlayerWordGroup);
        }
    }

    /// <summary>
    /// Not cached: every get and set goes straight to prefs.
    /// </summary>
    public bool ButterflyPlayersceneToMap
    {
        get
        {
            return UPlayerPrefs.GetBool("ButterflyPlayersceneToMap", false);
        }
        set
        {
            UPlayerPrefs.SetBool("ButterflyPlayersceneToMap", value);
        }
    }

    /// <summary>
    /// In memory only, so it starts at 0 for each new instance.
    /// </summary>
    public int WrongWordVideoShowTimesOneLevel { get; set; }

    public int WrongWordVideoCloseTimesOneDay
    {
        get { return m_WrongWordVideoCloseTimesOneDay; }
        set
        {
            m_WrongWordVideoCloseTimesOneDay = value;
            UPlayerPrefs.SetInt("WrongWord_RewardVideoDlg_CloseTimes", value);
        }
    }

    public bool WrongWordVideoTVTipShow
    {
        get { return m_WrongWordVideoTVTipShow; }
        set
        {
            m_WrongWordVideoTVTipShow = value;
            UPlayerPrefs.SetBool("WrongWordVideoTVTipShow", value);
        }
    }

    /// <summary>
    /// Whether this user is sampled for reporting. The answer is checked in memory, then in prefs,
    /// and otherwise decided once and saved, so later launches keep the same answer.
    /// </summary>
    public bool NeedReport
    {
        get
        {
            if(m_isNeedReport < 0)
            {
                m_isNeedReport = UPlayerPrefs.GetInt("user_need_report",-1);
                Log.Info($"缓存上报状态 report={m_isNeedReport}");
                if (m_isNeedReport < 0)
                {
                    
                    // Only new users (LoginDays still <= 0, as on a fresh install) who have
                    // SourceData available enter the draw; everyone else is fixed at 0.
                    if (LoginDays <= 0 && AppFacade.Instance.GetDataManager().SourceData != null)
                    {
                        int total = 10000;
                        System.Random random = new System.Random();
                        // Next(1, total) returns 1..9999. With ReportProbability 0.05 the
                        // threshold is 500, so r <= 500 reports. A probability of 0 never reports
                        // because r is at least 1.
                        int r = random.Next(1, total);
                        m_isNeedReport = r <= (total * AppFacade.Instance.GetDataManager().SourceData.ReportProbability)?1:0;
                        Log.Info($"分配是否上报 report={m_isNeedReport}----{r}/{total} by {AppFacade.Instance.GetDataManager().SourceData.ReportProbability}");
                        
                    }
                    else
                    {
                        m_isNeedReport = 0;
                        Log.Info($"老用户不上报");
                    }
                    // Saved even when the draw was skipped because SourceData was null, so a new
                    // user checked before SourceData exists stays at 0.
                    UPlayerPrefs.SetInt("user_need_report",m_isNeedReport);
                    
                }
            }
            return m_isNeedReport>0;
        }
    }

    /// <summary>
    /// Decided once and saved: 1 if the player has unlocked no level beyond the first when first
    /// asked, otherwise 0.
    /// </summary>
    public bool NeedReportFirstVideoShow
    {
        get
        {
            if (m_isNeedReportFirstVideoShow < 0)
            {
                m_isNeedReportFirstVideoShow = UPlayerPrefs.GetInt("user_need_report_rewardvideo_first",-1);
                if (m_isNeedReportFirstVideoShow < 0)
                {
                    DataManager dataManager = AppFacade.Instance.GetDataManager();
                    if(dataManager.LevelData.CurrentAbsUnlockLevel > 1){
                        m_isNeedReportFirstVideoShow = 0; 
                    } else {
                        m_isNeedReportFirstVideoShow = 1;
                    }
                    UPlayerPrefs.SetInt("user_need_report_rewardvideo_first",m_isNeedReportFirstVideoShow);
                }
            }
            return m_isNeedReportFirstVideoShow>0;
        }
    }

    /// <summary>
    /// Ad group label. A stored empty string is replaced with "old" and saved on first read.
    /// </summary>
    public string AdUserGroup
    {
        get {
            // Only an exact empty string triggers the fallback; any other stored value is returned
            // as is.
            if (m_AdUserGroup.Equals(string.Empty))
            {
                m_AdUserGroup = "old";
                UPlayerPrefs.SetString("m_AdUserGroup", m_AdUserGroup);
            }
            return m_AdUserGroup;
        }
        set
        {
            m_AdUserGroup = value;
            UPlayerPrefs.SetString("m_AdUserGroup", value);
        }
    }

    public bool IsButterflyStart
    {
        get
        {
            return m_IsButterflyStart;
        }
        set
        {
            m_IsButterflyStart = value;
            UPlayerPrefs.SetBool("ButterflyStart", value);
        }
    }

    public bool IsButterflyHasNewUnlock
    {
        get
        {
            return m_ButterflyHasNewUnlock;
        }
        set
        {
            m_ButterflyHasNewUnlock = value;
            UPlayerPrefs.SetBool("ButterflyHasNewUnlock", value);
        }
    }

    public bool ReportedBaseData 
    {
        get
        {
            return m_reportedBaseData;
        }
        set
        {
            m_reportedBaseData = value;
            UPlayerPrefs.SetBool("BQReportedBaseData", value);
        }
    }

    public bool ReportedInitialValue 
    {
        get
        {
            return m_reportedInitialValue;
        }
        set
        {
        m_reportedInitialValue = value;
        UPlayerPrefs.SetBool("BQReportedInitialValue",value);
        }
    }

    /// <summary>
    /// Not cached: reads and writes go straight to prefs.
    /// </summary>
    public bool ReportedTagChangeValue
    {
        get
        {
            return UPlayerPrefs.GetBool("BQReportedTagChangeValue", false);
        }
        set
        {
            UPlayerPrefs.SetBool("BQReportedTagChangeValue", value);
        }
    }

    public string FaqReportFbbaseDataFBId 
    {
        get
        {
            return m_bqReportFbbaseDataFBId;
        }
        set
        {
            m_bqReportFbbaseDataFBId = value;
            UPlayerPrefs.SetString("BQFBBaseDataFbId",value);
        }
    }

    /// <summary>
    /// Returns the cached economic config JSON. If it is empty and the business data reports itself
    /// ready, it builds the JSON, caches it and saves it; otherwise it returns the empty value
    /// without caching, so a later read tries again.
    /// </summary>
    public string EconomicConfigData
    {
        get
        {
            if (string.IsNullOrEmpty(_EconomicConfigData) && AppFacade.Instance.GetDataManager().BusinessData.EconomicIsAready)
            {
                DataManager dataManager = AppFacade.Instance.GetDataManager();
                EconomicServerEntities economicData = new EconomicServerEntities();
                EconomicData data = new EconomicData();
                // Fixed success code, so the locally built envelope has the same shape as one that
                // carries a code.
                economicData.code = 200;
                data.ButterflyMoveCoin = dataManager.BusinessData.EconomicButterflyMoveCoin;
                data.RewardVideoRatio = dataManager.BusinessData.EcnomicRewardVideoRatio;
                data.ProductHintIndex = dataManager.BusinessData.EcnomicProductHintIndex;
                data.NormalHint = dataManager.SkillData.EcnomicNormlHint;
                data.SpecificHint = dataManager.SkillData.EcnomicSpecificHint;
                data.MultiHint = dataManager.SkillData.EcnomicMultiHint;
                if (AppFacade.Instance.GetDataManager().PlayerData.IsSubscription)
                {
                    // Subscribers get double the multi hint; the left shift by 1 turns 3 into 6.
                    data.MultiHint <<= 1;
                }
                // The inner data is serialized to a string first and then embedded in the
                // envelope, so the stored JSON holds a JSON string inside it.
                economicData.data = JsonConvert.SerializeObject(data);
                economicData.gid = dataManager.BusinessData.EconomicGroupAB;
                economicData.tid = string.Empty;
                _EconomicConfigData = JsonConvert.SerializeObject(economicData);
                // Once saved, the value is returned from then on even if the business data
                // changes, unless the setter replaces it.
                UPlayerPrefs.SetString("EconomicConfigData", _EconomicConfigData);
            }
            return _EconomicConfigData;
        }
        set
        {
            _EconomicConfigData = value;
            UPlayerPrefs.SetString("EconomicConfigData", _EconomicConfigData);
        }
    }
}

/// <summary>
/// Per-session flags and scratch values held in memory; nothing in this class reads or writes
/// prefs.
/// </summary>
public class ProcessData
{
    public bool IntoMapShowDailyPanel;

    /// <summary>
    /// -1 is the initial value, and Initilize restores it.
    /// </summary>
    public int dailyGetStar = -1;

    public bool PlayerHasTag;

    public int ActivityGifts;

    public bool ABBundleInitFinished;

    /// <summary>
    /// Starts at "OK".
    /// </summary>
    public string ABLoadProgress = "OK";

    public string rankUploadInfo = string.Empty;

    public int currentButterfly;

    public ActivityData ActivityData;

    /// <summary>
    /// Created with an empty list so callers can add without a null check.
    /// </summary>
    public List<object> ActivitysObjects = new List<object>();

    public string AutoShowActivitysDialogIDs = string.Empty;

    public bool Show13UserGuid;

    public bool ComboIconShow;

    public bool LevelIconShow;

    public bool CoinIconShow;

    public string BuyiapCostMax_Login = string.Empty;

    public string BuyiapCostMax = string.Empty;

    public bool PlayerSceneToMapButterflyGuide;

    public bool DoFbLoginDialogShowQueueFinish;

    public bool FirstLoadLoginScene;

    public int LevelTemp;

    public bool TimeServerReachAble;

    public bool GetMainConfig;

    public bool GetActivityConfig;

    public string tempFBInfo = string.Empty;
    
    public int halloweenDot;

    public bool tvWrong3Guid;
    /// <summary>
    /// Resets only dailyGetStar; every other field keeps its current value.
    /// </summary>
    public void Initilize()
    {
        dailyGetStar = -1;
    }
}
