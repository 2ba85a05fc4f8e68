/*
 * Starts the AppsFlyer SDK and turns its install conversion data into player channel fields, tags
 * and hint prices. onReceiveConversionData reports base data once. For a player who already has
 * conversion data it only refreshes those fields; for a new one it stores the raw JSON, parses
 * campaign and status, sets the hint multiplier and groups the word stock. Several steps need the
 * server JSON, signalled by the LoadServerJson event through JsonLoaded, and wait for it with
 * capped polling coroutines. conversionData is shared between the parsers and
 * GroupPlayerHintMutile, and timeWaitDouble, raised after 40 seconds, forces any later multiplier
 * to 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;


public class AppsflyerManager:MonoBehaviour
{

    private bool conversionError = false;
    private bool conversionDataSuccess = false;
    /// <summary>
    /// Last parsed conversion JSON; each parser overwrites it, and GroupPlayerHintMutile reads its
    /// campaign_id.
    /// </summary>
    private AFConversionEntity conversionData;

    private const string appsflyerDevkey = "YOUR_APPSFLYER_DEV_KEY";
    private const string appsId = "YOUR_APP_ID";

    /// <summary>
    /// Set only by the LoadServerJson event; gates word-group handling and the group multiplier.
    /// </summary>
    private bool JsonLoaded = false;

    /// <summary>
    /// Stays 0 until SubTime finishes 40 seconds after Start, then becomes 41, making SetHintMutile
    /// use 1.
    /// </summary>
    private float timeWaitDouble = 0f;
    private string channelName = "default";

    #region DouleChange
    private const int defaultDouble = 1;

    #endregion


    void Start()
    {
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.LoadServerJson, OnJsonLoadSuccess);
        // SubTime starts first but yields at once, so SetNewPlayerDouble in the same frame still
        // sees timeWaitDouble at 0.
        StartCoroutine(SubTime()); SetNewPlayerDouble(); Init();
    }

    private IEnumerator SubTime() { yield return new WaitForSeconds(40f); timeWaitDouble = 41f; }

    private void SetNewPlayerDouble()
    {
        // A saved HintDouble of 2 or more is undone at startup: SetHintMutile divides costs by it
        // and stores 1.
        if (AppFacade.Instance.GetDataManager().BusinessData.HintDouble >= 2) SetHintMutile(defaultDouble);
    }


    public void Init()
    {
        // For non-release builds, debug and sandbox modes are switched on both before and after
        // init.
        if (!ConsoleManager._instacne.AppIsRelease)
        {
            AppsFlyer.setIsDebug(true);
            AppsFlyer.setIsSandbox(true);

        }
        AppsFlyer.init(appsflyerDevkey);
        
        // Device identifiers from the IronSource helpers are passed before conversion data is
        // requested.
        AppsFlyer.setImeiData(IronSourceAgent.GetImeiData());
        AppsFlyer.setAndroidIdData(IronSourceForAndroid.GetAndroidId());
        AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks");
        AppsFlyer.createValidateInAppListener("AppsFlyerTrackerCallbacks", "onInAppBillingSuccess", "onInAppBillingFailure");
        if (! ConsoleManager._instacne.AppIsRelease)
        {
            AppsFlyer.setIsDebug(true);
            AppsFlyer.setIsSandbox(true);
        }
    }
    public string GetChannelName()
    {
        return this.channelName;
    }

    void onReceiveConversionData(string conversion)
    {
        BetaLog.Log.Info("Appsflyer:" + conversion);
        // Runs on every callback; the base-data post inside it is sent at most once per saved
        // player, guarded by ReportedBaseData.
        this.ReportDeserializeConversionData(conversion);
        // Players who already have conversion data only get channel fields refreshed and
        // re-tagged; the new-player branch also sets the hint multiplier and the word group.
        if (AppFacade.Instance.GetDataManager().AdData.IsHasConversionData)
        {
            FixOldPlayer(conversion);
            AppFacade.Instance.GetDataManager().BusinessData.TaggingPlayer();
            ValrovanAnalyticsO.SendAFjson(conversion);
        }

        else
        {

            AppFacade.Instance.GetDataManager().AdData.AppsflyerAllData = conversion;
            this.DeserializeConversionData(conversion);
            SetPlayerHintDouble();
            // FirstTag copies the tag just computed by TaggingPlayer inside
            // DeserializeConversionData.
            AppFacade.Instance.GetDataManager().BusinessData.FirstTag = AppFacade.Instance.GetDataManager().BusinessData.PlayerTag;
            if (JsonLoaded)
            {
                WordStockUtils.HandlePlayerWordGroup();
            }
            else
            {
                StartCoroutine(WaitForHandlePlayerWord());
            }
            ValrovanAnalyticsO.SendAFjson(conversion);
        }

    }

    private void SetPlayerHintDouble()
    {
        // "double." matches "double" plus any one character, and Remove(0,6) keeps that character.
        // Example: "US_Double3" lowercases to "us_double3", matches "double3" and parses 3, which
        // fails the 1-to-1 range and falls back to defaultDouble; "double1" gives 1; "doublex"
        // fails to parse and goes to the group lookup.
        var regex = new System.Text.RegularExpressions.Regex(@"double.");
        var match = regex.Match(AppFacade.Instance.GetDataManager().AdData.ChannelConversion.ToLower());
        if (match.Success)
        {
            int mutile = 1;
            if (int.TryParse(match.Value.Remove(0,6),out mutile))
            {
                if (mutile >=1 && mutile <=1) SetHintMutile(mutile); else SetHintMutile(defaultDouble);
            }
            else
            {
                GroupPlayerWithJson();
            }
        }
        else
        {
            GroupPlayerWithJson();
        }
    }

    private void SetHintMutile(int mutile)
    {
        // Example: cost 100, discount getter 1, saved HintDouble 2 and mutile 1 give
        // (int)(100*1*1*0.5)=50; HintDouble then becomes 1, so a second call leaves 50.
        float newPlayerMutile = 1.0f / AppFacade.Instance.GetDataManager().BusinessData.HintDouble;
        if (timeWaitDouble >= 40f) mutile = 1;
        // Each cost is divided by its own discount getter's value and truncated toward zero by the
        // int cast.
        float discount = 1.0f / AppFacade.Instance.GetDataManager().SkillData.GetNormalHintDiscount();
        AppFacade.Instance.GetDataManager().SkillData.NormalHintCost = (int)(AppFacade.Instance.GetDataManager().SkillData.NormalHintCost * mutile * discount * newPlayerMutile);
        discount = 1.0f / AppFacade.Instance.GetDataManager().SkillData.GetMultiHintDiscount();
        AppFacade.Instance.GetDataManager().SkillData.MultiHintCost = (int)(AppFacade.Instance.GetDataManager().SkillData.MultiHintCost * mutile * discount * newPlayerMutile);
        discount = 1.0f / AppFacade.Instance.GetDataManager().SkillData.GetSpecificHintDiscount();
        AppFacade.Instance.GetDataManager().SkillData.SpecificHintCost = (int)(AppFacade.Instance.GetDataManager().SkillData.SpecificHintCost * mutile * discount * newPlayerMutile);
        AppFacade.Instance.GetDataManager().BusinessData.HintDouble = mutile;
        BetaLog.Log.Info("用户倍率:" + mutile);
    }

    /// <summary>
    /// 上报用户的Appsflyer平台创建的基础数据，根据标识符上报用户数据新增量
    /// </summary>
    /// <param name="conversion"></param>
    void ReportDeserializeConversionData(string conversion)
    {
        conversionData = JsonConvert.DeserializeObject<AFConversionEntity>(conversion);
        // JSON that deserialises to null, such as the literal null, only logs.
        if (conversionData != null)
        {
            BetaLog.Log.Info("AppsFlyer:campaignID:" + conversionData.campaign_id + "af_c_id:" + conversionData.af_c_id);

            if (!AppFacade.Instance.GetDataManager().PlayerData.ReportedBaseData)
            {
                BQAnalyReport.PostUserBaseData(conversionData);
                AppFacade.Instance.GetDataManager().PlayerData.ReportedBaseData = true;
            }

        }
        else
        {
            BetaLog.Log.Info("Appsflyer info is null");
        }
    }

    void FixOldPlayer(string conversion)
    {
        // Acts only when ChannelGroupId is one character long; it then re-parses like
        // DeserializeConversionData but without tagging.
        if (AppFacade.Instance.GetDataManager().AdData.ChannelGroupId.Length == 1)
        {
            conversionData = JsonConvert.DeserializeObject<AFConversionEntity>(conversion);
            // An empty or missing campaign is stored as the literal "campaign"; an empty af_status
            // clears ChannelGroupId.
            if (string.IsNullOrEmpty(conversionData.campaign))
            {
                AppFacade.Instance.GetDataManager().AdData.ChannelConversion = "campaign";
            }
            else
            {
                AppFacade.Instance.GetDataManager().AdData.ChannelConversion = conversionData.campaign;
            }
            if (string.IsNullOrEmpty(conversionData.af_status)) AppFacade.Instance.GetDataManager().AdData.ChannelGroupId = string.Empty; else AppFacade.Instance.GetDataManager().AdData.ChannelGroupId = conversionData.af_status;
        }
    }

    IEnumerator WaitForHandlePlayerWord()
    {
        // Polls every 0.1 s, up to 150 times (about 15 s); the word group is handled when
        // JsonLoaded turns true or at the cap, in which case default config is used.
        int times = 0;
        while (true)
        {
            times++;
            yield return new WaitForSeconds(0.1f);
            if (JsonLoaded || times >= 150)
            {
                WordStockUtils.HandlePlayerWordGroup();
                if (!JsonLoaded) BetaLog.Log.Info("没有获得服务器配置，走默认配置了");
                break;
            }
        }
    }

    void onReceiveConversionError(string error)
    {
        this.conversionError = true;
    }

    void DeserializeConversionData(string conversion)
    {
        conversionData = JsonConvert.DeserializeObject<AFConversionEntity>(conversion);
        if (string.IsNullOrEmpty(conversionData.campaign))
        {
            AppFacade.Instance.GetDataManager().AdData.ChannelConversion = "campaign";
        }
        else
        {
            AppFacade.Instance.GetDataManager().AdData.ChannelConversion = conversionData.campaign;
        }
        if (string.IsNullOrEmpty(conversionData.af_status)) AppFacade.Instance.GetDataManager().AdData.ChannelGroupId = string.Empty; else AppFacade.Instance.GetDataManager().AdData.ChannelGroupId = conversionData.af_status;
        AppFacade.Instance.GetDataManager().BusinessData.TaggingPlayer();
    }

    void OnJsonLoadSuccess()
    {
        JsonLoaded = true;
        // When a raw conversion string was saved, it is parsed again now that config has loaded;
        // TaggingPlayer runs in either case.
        if (CPlayerPrefs.HasKey("AppsflyerAllData"))
        { DeserializeConversionData(AppFacade.Instance.GetDataManager().AdData.AppsflyerAllData); }

        AppFacade.Instance.GetDataManager().BusinessData.TaggingPlayer();
    }

    void SetEditorData()
    {
        // Feeds a fixed sample conversion through the normal callback only when no saved data
        // exists yet.
        if (!CPlayerPrefs.HasKey("AppsflyerAllData"))
        {
            var temp = "{\"install_time\":\"2017 - 09 - 17 05:16:30\",\"media_source\":\"AppsFlyer_Test\",\"af_status\":\"Non - organic\",\"af_tranid\":\"VQlyybFkGm88cKQFQs160Q\",\"campaign\":\"campaign\"}";
            onReceiveConversionData(temp);
        }

    }
    void OnDestroy()
    {
        // Removes the listener added in Start so the dispatcher keeps no reference to a destroyed
        // object.
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.LoadServerJson, OnJsonLoadSuccess);
    }


    IEnumerator WaitForJsonLoad()
    {
        int times = 0;
        // Checks once a second; the body runs for times 0 through 30, so there are up to 31 checks
        // (about 31 s), and if config never loads the group multiplier is never applied.
        while (times <= 30)
        {
            yield return new WaitForSeconds(1.0f);
            times++;
            if (JsonLoaded)
            {
                GroupPlayerHintMutile();
                break;
            }
        }
        
    }

    private void GroupPlayerWithJson()
    {
        // Applies at once when config is ready, otherwise waits through WaitForJsonLoad.
        if (JsonLoaded)
        {
            GroupPlayerHintMutile();
        }
        else
        {
            StartCoroutine(WaitForJsonLoad());
        }
    }

    /// <summary>
    /// 根据组ID给玩家设置baseHint的倍率
    /// </summary>
    void GroupPlayerHintMutile()
    {
        // campaign_id must be in a group list and longer than two characters; whichever list
        // matches, or none, the multiplier passed is 1.
        if (AppFacade.Instance.GetDataManager().SourceData.AppsflyerGroupIdsInDouble1.Contains(conversionData.campaign_id) && conversionData.campaign_id.Length > 2)
        {
            SetHintMutile(1);
            return;
        }
        if (AppFacade.Instance.GetDataManager().SourceData.AppsflyerGroupIdsInDouble2.Contains(conversionData.campaign_id) && conversionData.campaign_id.Length > 2)
        {
            SetHintMutile(1);
            return;
        }

        SetHintMutile(1);
    }
}
