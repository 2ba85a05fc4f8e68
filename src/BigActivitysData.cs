/*
 * Drives a dated holiday event. Init posts a config request, and a reply longer than 50 characters
 * is parsed into bActivitysData; it then starts a server time request and a versioned asset bundle
 * download of the event word library. When the time arrives, ServerTimeGet restores today's saved
 * progress, and SubTodayInfo checks whether today appears in the config and whether the player's
 * unlocked level is high enough. If the event is open, SubLastTime finds where the run of
 * consecutive event days ends, TimeAction reports the remaining time every second through
 * timeCallBack, and LoadBGConfig fetches background data. A failed config load is retried up to
 * three times before the event is marked closed.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class BigActivitysData
{
    /// <summary>
    /// Supplied by Init and used to start coroutines and to host ConfigLoadUtils, so Init must run
    /// before GetOnlineTime or any method that starts a coroutine.
    /// </summary>
    private MonoBehaviour behaviour;
    public BActivitysData bActivitysData = new BActivitysData ();
    public LocalHalloweenData localHalloweenData = new LocalHalloweenData ();
    public bool bigActivityOpen = false;
    /// <summary>
    /// Holds the Unix epoch until ServerTimeGet replaces it. Saved-progress keys and extra-word
    /// keys are built from its date, so before the server answers they refer to the epoch day.
    /// </summary>
    public DateTime ServerTime = new DateTime (1970, 1, 1);
    ConfigLoadUtils timeutils;
    /// <summary>
    /// Set by SubLastTime to midnight after the last consecutive event day; TimeAction counts down
    /// from lastTime minus ServerTime.
    /// </summary>
    public DateTime lastTime;
    public Action<string> timeCallBack;
    /// <summary>
    /// Checked for null before the countdown starts, so ServerTimeGet and LevelPassCheckActivity do
    /// not start a second one while this is set.
    /// </summary>
    public Coroutine TimeCoroutine;
    public int ButterflyLevelFailedTimes { set; get; }
    public int ButterflyLevelRebirthTimes { set; get; }
    public int ButterflyLevelBuyRebirthTimes { set; get; }
    public int CatchedButterflyCount { set; get; }

    public int halloweenScore;
    public LevelData.ButterflyModeQuitType halloweenType;
    public AssetBundle wordLibbundle;
    /// <summary>
    /// State code handled by SetHalloweenState: SubTodayInfo passes 1 when today is an event day, 2
    /// when it is not, and 3 when the saved day differs from today.
    /// </summary>
    public int halloweenAState;
    public bool halloweenWordLibLoad;
    private const string INFOFILENAME = "bundleinfo.unity3d";
    public int loadConfigTimes { set; get; }
    public OnlineBackgroundList ListBackgroundData { set; get; }
    /// <summary>
    /// Keys have the form dayOfYear_turn_playedLevel, for example 300_2_5 for day 300, turn 2,
    /// level 5. The dictionary is saved as JSON under holidaysextraword.
    /// </summary>
    private Dictionary<string, List<string>> holidayExtraword = new Dictionary<string, List<string>>();//<序数_圈数_关卡,额外单词>

    /// <summary>
    /// Kept in UPlayerPrefs, so a pending reset survives restarts until SubTodayInfo consumes it on
    /// its first match.
    /// </summary>
    public bool HolidaysResetLevel {
        get {
            return UPlayerPrefs.GetBool ("HolidaysResetLevel", false);
        }
        set {
            UPlayerPrefs.SetBool ("HolidaysResetLevel", value);
        }
    }

    /// <summary>
    /// Stays true until SubTodayInfo first matches today, so HolidaysResetLevel is checked at most
    /// once per object.
    /// </summary>
    bool FirstInited = true;

    /// <summary>
    /// Stores behaviour and loads the saved extra words, then posts the config request. The reply
    /// goes to OnLoadNetSuperData and failures go to OnLoadNetError.
    /// </summary>
    public void Init (MonoBehaviour behaviour)
    {
        this.behaviour = behaviour;
        InitHolidayExtraword ();
        AppFacade.Instance.GetDownloadManager ().PostForm (
             ConsoleManager._instacne.UseTestURL ?
             "http://game.sandbox.example/api/wordMania/initConfig" : "http://game.online.example/api/wordMania/initConfig",
             WWWFormUtils.GetBigActivityForm (),
            new EventHandlerHTTPString (OnLoadNetSuperData),
            new EventHandlerOnError (OnLoadNetError)
        );
    }
    /// <summary>
    /// Creates the loader on behaviour's GameObject on first use and requests the current time with
    /// a 3-second timeout; the answer arrives in ServerTimeGet.
    /// </summary>
    public void GetOnlineTime ()
    {
        if (timeutils == null)
        {
            timeutils = new ConfigLoadUtils (behaviour.gameObject);
        }
        timeutils.GetServerConfigWithTimeOut ("http://game.online.example/api/wordMania/checkCurTime", ServerTimeGet, 3f);
    }

    /// <summary>
    /// The span is computed once, then each loop waits and subtracts one second before reporting.
    /// For example, with ServerTime at 22:00:00 and lastTime at the following midnight, the
    /// callback receives 1:59:59, then 1:59:58, and so on. The loop has no exit and runs until the
    /// coroutine is stopped or behaviour stops running it.
    /// </summary>
    IEnumerator TimeAction ()
    {
        TimeSpan secondSpan = new System.TimeSpan (0, 0, 0, 1);
        var lastTimeSpan = lastTime.Subtract (ServerTime);
        while (true)
        {
            yield return new WaitForSeconds (1.0f);
            lastTimeSpan = lastTimeSpan.Subtract (secondSpan);
            timeCallBack?.Invoke (CUtils.GetFormatTime (lastTimeSpan));
        }
    }

    private void ServerTimeGet (bool okOrNot, string text)
    {
        // A failed request, or a reply of 23 characters or fewer, is ignored, and nothing is
        // retried here.
        if (okOrNot && text.Length > 23)
        {
            ServerTimeData timedata = JsonConvert.DeserializeObject<ServerTimeData> (text);
            ServerTime = CUtils.UnixToDateTime (timedata.data.time);
            // Converted to universal time before its Date is used for prefs keys and for matching
            // config days.
            ServerTime = ServerTime.ToUniversalTime ();
            Debug.LogError ("今天的UTC时间:" + ServerTime.ToString ());
            // Deletes only the previous day's saved progress; keys from earlier days are left as
            // they are.
            if (UPlayerPrefs.HasKey ("bigactivity" + ServerTime.Date.AddDays (-1).Date.ToString ()))
                UPlayerPrefs.DeleteKey ("bigactivity" + ServerTime.Date.AddDays (-1).Date.ToString ());
            // An empty or absent saved value deserializes to null, which the next line replaces
            // with a new object.
            localHalloweenData = JsonConvert.DeserializeObject<LocalHalloweenData> (UPlayerPrefs.GetString ("bigactivity" + ServerTime.Date));
            if (localHalloweenData == null)
                localHalloweenData = new LocalHalloweenData ();
            if (SubTodayInfo ())
            {
                SubLastTime ();
                if (TimeCoroutine == null)
                    TimeCoroutine = behaviour.StartCoroutine (TimeAction ());
                LoadBGConfig ();
            }
        }
    }

    /// <summary>
    /// Returns false at once, without changing bigActivityOpen or the state, when the unlocked
    /// level is below startLevel. Otherwise it scans every config day. A match for today copies
    /// that entry into localHalloweenData, and if the saved entry has a different date, state 3 is
    /// raised first. The final state is 1 if any day matched and 2 if none did.
    /// </summary>
    public bool SubTodayInfo ()
    {
        if (AppFacade.Instance.GetDataManager ().LevelData.CurrentAbsUnlockLevel < bActivitysData.data.startLevel)
        {
            return false;
        }
        bigActivityOpen = false;
        for (int i = 0; i < bActivitysData.data.baInfo.Count; i++)
        {
            if (bActivitysData.data.baInfo[i].GetTime ().Date.Equals (ServerTime.Date))
            {
                if (localHalloweenData.bainfo != null)
                {
                    // Compares references, not contents, so the date check below decides whether
                    // the saved entry belongs to another day.
                    if (localHalloweenData.bainfo != bActivitysData.data.baInfo[i])
                    {
                        if (!localHalloweenData.bainfo.GetTime ().Date.Equals (bActivitysData.data.baInfo[i].GetTime ().Date))
                        {
                            SetHalloweenState (3);
                        }
                    }
                }
                localHalloweenData.SetInfo (bActivitysData.data.baInfo[i]);
                if (FirstInited)
                {
                    if (HolidaysResetLevel)
                    {
                        localHalloweenData.resetPlayedLevel ();
                        HolidaysResetLevel = false;
                    }
                    FirstInited = false;
                }
                bigActivityOpen = true;
                BetaLog.Log.Error ("万圣节互动开启");
            }
        }
        if (bigActivityOpen)
            SetHalloweenState (1);
        else
            SetHalloweenState (2);
        return bigActivityOpen;
    }

    /// <summary>
    /// A reply of 50 characters or fewer goes to BGLoadError, which does nothing, so
    /// ListBackgroundData keeps its previous value.
    /// </summary>
    void OnLoadBGData (string text, Dictionary<string, string> responseHeaders)
    {
        if (text.Length > 50)
        {
            BetaLog.Log.Info ("万圣节背景图配置:" + text);
            ListBackgroundData = JsonConvert.DeserializeObject<OnlineBackgroundList> (text);
        }
        else
        {
            BGLoadError (string.Empty);
        }
    }

    void BGLoadError (string error)
    {
    }

    public void LoadBGConfig ()
    {
        AppFacade.Instance.GetDownloadManager ().PostForm (
            ConsoleManager._instacne.UseTestURL ?
            "http://game.sandbox.example/api/wordMania/activebg" : "http://game.online.example/api/wordMania/activebg",
            WWWFormUtils.GetBigActivityBGForm (),
           new EventHandlerHTTPString (OnLoadBGData),
           new EventHandlerOnError (BGLoadError)
       );
    }

    /// <summary>
    /// Acts only when the current state is above zero and differs from the new one, so a state of 0
    /// ignores every call. Each change reloads the Login scene. State 3 is never stored; the state
    /// becomes 1 instead.
    /// </summary>
    public void SetHalloweenState (int state)
    {
        if (halloweenAState > 0)
        {
            if (halloweenAState != state)
            {
                if (state == 3)
                {
                    BetaLog.Log.Error ("活动 天 不一致，直接去login界面");
                    halloweenAState = 1;
                    AppFacade.Instance.GetSceneLoadManager ().LoadSceneAsync ("Login", LoadSceneMode.Single);
                    return;
                }
                halloweenAState = state;
                AppFacade.Instance.GetSceneLoadManager ().LoadSceneAsync ("Login", LoadSceneMode.Single);
            }
        }
    }

    /// <summary>
    /// Uses the same date-based key that ServerTimeGet reads back, so ServerTime must be set before
    /// this is called.
    /// </summary>
    public void SaveLocalHalloweenData ()
    {
        UPlayerPrefs.SetString ("bigactivity" + ServerTime.Date, JsonConvert.SerializeObject (localHalloweenData));
    }

    /// <summary>
    /// Resets the retry counter, replaces bActivitysData, then starts both the time request and the
    /// word library download for the config's wordlibVersion.
    /// </summary>
    public void OnLoadNetSuperData (string text, Dictionary<string, string> responseHeaders)
    {
        if (text.Length > 50)
        {
            loadConfigTimes = 0;
            BetaLog.Log.Info ("万圣节任务获取成功:" + text);
            bActivitysData = JsonConvert.DeserializeObject<BActivitysData> (text);
            BetaLog.Log.Info ("万圣节活动配置解析成功");
            GetOnlineTime ();
            behaviour.StartCoroutine (LoadAssetBundle (bActivitysData.data.wordlibVersion));
        }
        else
        {
            OnLoadNetError (string.Empty);
        }
    }

    /// <summary>
    /// For example, the first, second and third failures in a row each post the request again. The
    /// fourth marks the event closed and fires the event that refreshes the map buttons.
    /// </summary>
    public void OnLoadNetError (string error)
    {
        loadConfigTimes++;
        if (loadConfigTimes < 4)
        {
            RefreshStates ();
        }
        else
        {
            bigActivityOpen = false;
            EventUtil.EventDispatcher.TriggerEvent (GlobalEvents.MapSliderButtonFlushedButtons);
        }
    }

    public void RefreshStates ()
    {
        AppFacade.Instance.GetDownloadManager ().PostForm (
            ConsoleManager._instacne.UseTestURL ?
            "http://game.sandbox.example/api/wordMania/initConfig" : "http://game.online.example/api/wordMania/initConfig",
            WWWFormUtils.GetBigActivityForm (),
           new EventHandlerHTTPString (OnLoadNetSuperData),
           new EventHandlerOnError (OnLoadNetError)
       );
    }

    /// <summary>
    /// Lets a closed event open once a passed level reaches startLevel. It runs the same steps as
    /// ServerTimeGet using the ServerTime already stored, without fetching the time again.
    /// </summary>
    public void LevelPassCheckActivity ()
    {
        if (bigActivityOpen)
        {
            return;
        }
        if (bActivitysData == null)
        {
            return;
        }
        if (bActivitysData.data == null)
        {
            return;
        }
        if (AppFacade.Instance.GetDataManager ().LevelData.CurrentAbsUnlockLevel >= bActivitysData.data.startLevel)
        {
            if (!bigActivityOpen)
            {
                if (SubTodayInfo ())
                {
                    SubLastTime ();
                    if (TimeCoroutine == null)
                        TimeCoroutine = behaviour.StartCoroutine (TimeAction ());
                    LoadBGConfig ();
                }
            }
        }
    }
    /// <summary>
    /// Walks forward from today while the config has an entry for the next day, up to 20 steps,
    /// then sets lastTime to midnight after the last matched day. For example, entries for days 10,
    /// 11 and 12, with today being day 10, give lastTime = day 13 at 00:00.
    /// </summary>
    public void SubLastTime ()
    {
        DateTime lasttime = ServerTime;
        for(int i = 0; i < 20; i++)
        {
            var subtoday = bActivitysData.data.baInfo.Find (x => x.GetTime ().Date.Equals (lasttime.Date.AddDays (1)));
            if (subtoday == null)
            {
                break;
            }
            lasttime = subtoday.GetTime ();
        }
        lastTime = lasttime.AddDays (1).Date;
    }

    /// <summary>
    /// Passes version as the cache version, so a changed wordlibVersion forces a new download. On a
    /// successful request the previous bundle is unloaded with false, which keeps assets already
    /// loaded from it, before the new one is taken.
    /// </summary>
    IEnumerator LoadAssetBundle (int version)
    {
        yield return 0;
        UnityWebRequest request = UnityWebRequest.GetAssetBundle ("http://gamefiles.example/WordCrossyAssets/Android/online/halloween/halloween.unity3d", (uint)version, 0);
        yield return request.Send ();
        if (!request.isNetworkError)
        {
            if (wordLibbundle != null)
                wordLibbundle.Unload (false);
            wordLibbundle = DownloadHandlerAssetBundle.GetContent (request);
            if (wordLibbundle != null)
            {
                ButterFlyWordLib wordLibAsset = wordLibbundle.LoadAsset<ButterFlyWordLib> ("Halloween");
                if (wordLibAsset != null)
                {
                    AppFacade.Instance.GetDataManager ().WordData.HalloweenWordLib = wordLibAsset;
                    BetaLog.Log.Info ("万圣节词库网上下载成功");
                    halloweenWordLibLoad = true;
                }
            }
        }
        request.Dispose ();
    }

    /// <summary>
    /// 添加红字
    /// </summary>
    /// <param name="word"></param>
    public void AddExtraWord (string[] word)
    {
        // The key changes with day, turn and played level, so words are stored separately for each
        // level run.
        string coreTime = ServerTime.DayOfYear + "_" + localHalloweenData.turn + "_" + localHalloweenData.playedLevel;
        if (!holidayExtraword.ContainsKey (coreTime))
        {
            holidayExtraword.Add (coreTime, new List<string> ());
        }
        // An empty array only adds an empty list under the key and writes nothing to UPlayerPrefs.
        if (word.Length > 0)
        {
            holidayExtraword[coreTime] = word.ToList ();
            UPlayerPrefs.SetString ("holidaysextraword", JsonConvert.SerializeObject (holidayExtraword));
        }
    }
    /// <summary>
    /// 获取红字
    /// </summary>
    /// <returns></returns>
    public string[] GetExtraword ()
    {
        // Builds the same key as AddExtraWord, so it returns only words saved for the current day,
        // turn and level, or otherwise an empty array.
        string coreTime = ServerTime.DayOfYear + "_" + localHalloweenData.turn + "_" + localHalloweenData.playedLevel;
        if (holidayExtraword.ContainsKey (coreTime))
        {
            return holidayExtraword[coreTime].ToArray ();
        }
        return new string[0];
    }

    public void InitHolidayExtraword ()
    {
        // The empty string written by ClearHolidayExtraword deserializes to null, which is
        // replaced with an empty dictionary.
        holidayExtraword = JsonConvert.DeserializeObject<Dictionary<string, List<string>>> (UPlayerPrefs.GetString ("holidaysextraword"));
        if (holidayExtraword == null)
            holidayExtraword = new Dictionary<string, List<string>> ();
    }

    public void ClearHolidayExtraword ()
    {
        holidayExtraword = new Dictionary<string, List<string>> ();
        UPlayerPrefs.SetString ("holidaysextraword", string.Empty);
    }
}

/// <summary>
/// Root of the config reply; data is non-null after construction, but a parsed reply can set it to
/// null, which LevelPassCheckActivity checks for.
/// </summary>
public class BActivitysData
{
    public BAData data;

    public BActivitysData ()
    {
        data = new BAData ();
    }
}

public class BAData
{
    public int halloweenlife;
    public int wordlibVersion;
    public int startLevel;
    public List<int[]> levelGroup;
    public List<BAInfo> baInfo;
    public Dictionary<string, List<string>> rewards;

    public BAData ()
    {
        // These defaults keep SubTodayInfo returning false for any unlocked level below 99999
        // until a real config arrives, and the lists start empty rather than null.
        startLevel = 99999;
        halloweenlife = 100;
        levelGroup = new List<int[]> ();
        baInfo = new List<BAInfo> ();
        rewards = new Dictionary<string, List<string>> ();
    }
}

public class BAInfo
{
    public string time;
    public int[] levelGropuIndex;

    public BAInfo ()
    {
        time = string.Empty;
        levelGropuIndex = new int[0];
    }

    /// <summary>
    /// An empty or unparsable time makes TryParse set val to DateTime.MinValue, so such an entry
    /// matches no server date.
    /// </summary>
    public DateTime GetTime ()
    {
        System.DateTime val = new DateTime (1970, 1, 1);
        DateTime.TryParse (time, out val);
        return val;
    }
}
