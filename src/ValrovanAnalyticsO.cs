/*
 * Builds analytics events as JSON objects and posts them to a fixed stats server through the
 * download manager. Each public Send method gathers its own fields from the data manager, the
 * active scene or the caller. It then hands them to one of two private builders, which copy the
 * payload, append device, app and time fields plus the action name, serialize it to a single line,
 * post it and log it. Two events store a success marker in UPlayerPrefs so they are not sent
 * again. The timestamp helpers turn DateTime values into whole seconds.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ValrovanAnalyticsO
{
    /// <summary>
    /// Prefix for every line that DebugInfo writes.
    /// </summary>
    private static string m_LogTag = "ValrovanAnalytics";
    public const string ServerUrl = "https://stats.example:443/";

    public const string Security = "YOUR_SECURITY_KEY";

    public const string AppId = "YOUR_APP_ID";

    public const string Version = "1.0.5";

    /// <summary>
    /// jsonvalue is copied, so the caller's object is left untouched. JObject.Add throws on a name
    /// that is already present, so the payload must not contain userid, eventtime, region, version,
    /// country, usertag (when hasTag is true), packagename, os or action. With hasTag false,
    /// PlayerTag is never read. callback may be null and is handed on to the post call unchanged.
    /// </summary>
    private static void TrackEventWithParameters(string eventName,JObject jsonvalue,Action<bool> callback, bool hasTag=true)
    {
        JObject jo1 = new JObject(jsonvalue);
        jo1.Add("userid", CUtils.GetDeviceId(IronSourceAgent.GetIDFA()));
        jo1.Add("eventtime", DataTimeToUnix());
        jo1.Add("region", Application.systemLanguage.ToString());
        jo1.Add("version",Application.version);
        jo1.Add("country", IronSourceAgent.GetNativeCountry());
        if (hasTag)
        {
            jo1.Add("usertag", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag);
        }
        jo1.Add("packagename", Application.identifier);
        jo1.Add("os", SystemInfo.operatingSystem);
        jo1.Add("action", eventName);
        JsonSerializerSettings jsonSetting = new JsonSerializerSettings();
        jsonSetting.DefaultValueHandling = DefaultValueHandling.Ignore;
        string s = JsonConvert.SerializeObject(jo1,Formatting.None,jsonSetting);

        //发送事件
        AppFacade.Instance.GetDownloadManager().WebRequestPostString(ServerUrl, s,callback);
        // Logs the exact string that was posted.
        DebugInfo(s);
    }
    /// <summary>
    /// Same copy, append, post and log flow as TrackEventWithParameters, but with app, network,
    /// carrier and device fields and no user tag; the same duplicate-name rule applies to the names
    /// added here.
    /// </summary>
    private static void TrackEventWithParameters_new(string eventName, JObject jsonvalue, Action<bool> callback)
    {
        JObject jo1 = new JObject(jsonvalue);
        jo1.Add("appname", Application.installerName);
        jo1.Add("appver", Application.version);
        jo1.Add("packagename", Application.identifier);
        jo1.Add("userid", CUtils.GetDeviceId(IronSourceAgent.GetIDFA()));
        jo1.Add("devicecountry", IronSourceAgent.GetNativeCountry());
        jo1.Add("timestamp", DataTimeToUnix());
        // netstatus takes one of the labels from GetNetState.
        jo1.Add("netstatus", GetNetState());
        jo1.Add("carriername", IronSourceAgent.GetAppCar());
        jo1.Add("syslanguage",Application.systemLanguage.ToString());
        jo1.Add("sysver", SystemInfo.operatingSystem);
        jo1.Add("devicemodel", SystemInfo.deviceType.ToString());
        jo1.Add("action", eventName);
        JsonSerializerSettings jsonSetting = new JsonSerializerSettings();
        jsonSetting.DefaultValueHandling = DefaultValueHandling.Ignore;
        string s = JsonConvert.SerializeObject(jo1, Formatting.None, jsonSetting);

        //发送事件
        AppFacade.Instance.GetDownloadManager().WebRequestPostString(ServerUrl, s, callback);
        DebugInfo(s);
    }

    private static void DebugInfo(string str)
    {
        // The text is wrapped in a rich-text color tag, so it shows colored in the Unity console.
        BetaLog.Log.InfoFormat("<color=#008000ff>{0}: {1}</color>",m_LogTag,str);
    }

    /// <summary>
    /// Current UTC time as Unix seconds, truncated to int; for example, 90.9 s after the epoch
    /// gives 90.
    /// </summary>
    public static int DataTimeToUnix()
    {
        return (int)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
    }

    /// <summary>
    /// Unlike the overload above, this returns the seconds elapsed from time until now in UTC; for
    /// example, a time one hour before UtcNow gives 3600.
    /// </summary>
    public static int DataTimeToUnix(DateTime time)
    {
        return (int)(DateTime.UtcNow.Subtract(time)).TotalSeconds;
    }

    /// <summary>
    /// Seconds from the Unix epoch to time; time's ticks are read as they are, so a local-time
    /// value is not converted to UTC first.
    /// </summary>
    public static int DataTimeToUnixSeconds(DateTime time)
    {
        return (int)(time.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
    }

    public static void SendUserActive()
    {
        JObject jo1 = new JObject();
        // InstallAppTime.Date drops the time of day, so this is the seconds from the start of the
        // install day until now.
        jo1.Add("installtime", DataTimeToUnix(AppFacade.Instance.GetDataManager().PlayerData.InstallAppTime.Date));
        jo1.Add("levelnum", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel);
        jo1.Add("leftcoin", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance);
        jo1.Add("userfirsttag", AppFacade.Instance.GetDataManager().BusinessData.FirstTag);
        jo1.Add("hint1", AppFacade.Instance.GetDataManager().SkillData.NormalHintRemainCount);
        jo1.Add("hint2",AppFacade.Instance.GetDataManager().SkillData.SpecificHintRemainCount);
        jo1.Add("hint3",AppFacade.Instance.GetDataManager().SkillData.MultiHintRemainCount);
        jo1.Add("gaid", IronSourceAgent.GetGAID());

        TrackEventWithParameters("useractive",jo1, null);
    }
    public static void SendUserActive_new()
    {
        JObject jo1 = new JObject();

        jo1.Add("gaid", IronSourceAgent.GetGAID());

        TrackEventWithParameters_new("useractive", jo1, null);
    }

    /// <summary>
    /// Level, scene type, language and word version are read at the moment of the spend; hintType
    /// and coincost pass through unchanged.
    /// </summary>
    public static void SendHintConsume(string hintType,int coincost)
    {
        JObject jo1 = new JObject();
        jo1.Add("levelnum", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel);
        string leverLeix = SceneManager.GetActiveScene().name == "ButterFlyGameScene" ? "Butterfly" : "Normal";
        jo1.Add("leveltype", leverLeix);
        jo1.Add("language", Language.settings.defaultLangCode);
        jo1.Add("wordversion",CUtils.GetWordVersionInfo());
        jo1.Add("hinttype",hintType);
        jo1.Add("coincost",coincost);
        TrackEventWithParameters("hintconsume", jo1, null);
    }

    public static void SendUserBuy(string productID,string orderform)
    {
        JObject jo1 = new JObject();
        jo1.Add("buyitem", productID);
        jo1.Add("levelnum", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel);
        // Same install-day-based elapsed seconds as in SendUserActive.
        jo1.Add("installtime", DataTimeToUnix(AppFacade.Instance.GetDataManager().PlayerData.InstallAppTime.Date));
        jo1.Add("leftcoin", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance);
        jo1.Add("userfirsttag", AppFacade.Instance.GetDataManager().BusinessData.FirstTag);
        jo1.Add("itemprice", AppFacade.Instance.GetDataManager().BusinessData.GetStringPrice(productID));
        jo1.Add("orderform", orderform);

        TrackEventWithParameters("userbuy", jo1, (bool ok) =>
        {
        });
    }
    /// <summary>
    /// 发送用户注册数据
    /// </summary>
    public static void SendUserRegist()
    {
        // The marker is written only after a successful post, so a failed send is retried on the
        // next call; hasTag false leaves out usertag.
        if(UPlayerPrefs.GetInt("userregist_sendOK",0)== 1) { return; }
        JObject jwo = new JObject();
        TrackEventWithParameters("userregist", jwo,(bool ok) => {
            if (!ok) { }
            else
            {
                UPlayerPrefs.SetInt("userregist_sendOK", 1);
            }
        },false);
    }

    /// <summary>
    /// Reports a session: "in" with its login time, "out" with login, logout and the seconds online.
    /// </summary>
    public static void Getonlinetime(string inOut, DateTime login, DateTime logout)
    {
        JObject jo1 = new JObject();
        jo1.Add("type", inOut);
        jo1.Add("login_at", DataTimeToUnixSeconds(login));
        // The logout fields are added only for "out"; for example, a login at 10:00:00 and a
        // logout at 10:05:30 give an onlinetime of 330, with fractions truncated.
        if (inOut == "out")
        {
            jo1.Add("logout_at", DataTimeToUnixSeconds(logout));
            jo1.Add("onlinetime", (int)logout.Subtract(login).TotalSeconds);
        }
        TrackEventWithParameters("onlinetime", jo1, null);
    }

    /// <summary>
    /// Both timestamps come from the caller; the level number is the current unlock level when this
    /// method runs.
    /// </summary>
    public static void SendLevelPass(DateTime levelStart_at ,DateTime levelComplete_at)
    {
        JObject jo1 = new JObject();
        string leverLeix = SceneManager.GetActiveScene().name == "ButterFlyGameScene" ? "Butterfly" : "Normal";
        jo1.Add("leveltype", leverLeix);
        jo1.Add("levelnum", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel);
        jo1.Add("levelstart_at", DataTimeToUnixSeconds(levelStart_at));
        jo1.Add("levelcomplete_at", DataTimeToUnixSeconds(levelComplete_at));
        jo1.Add("wordversion", CUtils.GetWordVersionInfo());

        TrackEventWithParameters("levelpass", jo1,null);
    }

    public static void SendAFjson(string json)
    {

        // At most one successful afback per day of the year: the marker stores
        // DateTime.Today.DayOfYear, for example "45". The default "null" never matches, and the
        // marker is written only in the success callback.
        if (UPlayerPrefs.GetString("SendAFjson","null") != DateTime.Today.DayOfYear.ToString())
        {
            // The cast throws if json is not a JSON object, for example an array.
            JObject afjson = (JObject)JsonConvert.DeserializeObject(json);
            JObject jo1 = new JObject();
            jo1.Add("af_info", afjson);
            TrackEventWithParameters("afback", jo1, (bool ok) => {
                if (!ok) { }
                else
                {
                    UPlayerPrefs.SetString("SendAFjson", DateTime.Today.DayOfYear.ToString());
                }
            });
        }
    }

    /// <summary>
    /// json is stored under custom1 as a plain string, not parsed, so it arrives as an escaped
    /// string inside data.
    /// </summary>
    public static void SendCustom(string key, string json)
    {
        JObject custom = new JObject();
        custom.Add("custom1", json);
        custom.Add("custom2", "123");
        JObject jo1 = new JObject();
        jo1.Add("data", custom);
        jo1.Add("eventname", key);
        TrackEventWithParameters("custom", jo1, null);
    }
    /// <summary>
    /// Each dictionary entry becomes a string field of data; a null dictionary throws when Keys is
    /// read.
    /// </summary>
    public static void SendCustom(string key,Dictionary<string,string> customDictionary)
    {
        JObject custom = new JObject();
        foreach(var k in customDictionary.Keys)
        {
            custom.Add(k, customDictionary[k]);
        }

        JObject jo1 = new JObject();
        jo1.Add("data", custom);
        jo1.Add("eventname", key);
        TrackEventWithParameters("custom", jo1, null);
    }

    /// <summary>
    /// The three checks cover the NetworkReachability values, and "unknown" is returned only if
    /// none of them matches.
    /// </summary>
    public static string GetNetState()
    {
        string result="unknown";
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            result = "none";
        }
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            result="WIFI";
        }
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            result = "3G/4G";
        }
        return result;
    }
}
