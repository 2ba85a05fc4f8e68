/*
 * Sends player, purchase, economy, level, ad and sync events as rows for remote analytics tables.
 * Each public method reads current values, mostly from AppFacade's data manager, and builds a
 * JObject with fixed property names. It serializes that object into one form field named "row" and
 * hands it to the download manager's PostForm with a success and an error callback, so sending is
 * asynchronous and no caller learns the outcome. Callbacks log the reply and a few also send a
 * GameAnalytics event; only PlayerTagChange and PostFbBaseData store something on success, which
 * they use to skip resending an unchanged row. PostUserActiveNEW calls PlayerTagChange after
 * queuing its own post.
 */
using BetaLog;
using Facebook.Unity;
using LitJson;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
public class BQAnalyReport
{
    static EventHandlerHTTPString OnShowEventSuccess;
    static EventHandlerOnError OnShowEventFail;
    static EventHandlerHTTPString OnShowEventSuccess2;
    static EventHandlerOnError OnShowEventFail2;
    static EventHandlerHTTPString OnShowEventSuccess3;
    static EventHandlerOnError OnShowEventFail3;
    static EventHandlerHTTPString OnShowEventSuccess4;
    static EventHandlerOnError OnShowEventFail4;
    static EventHandlerHTTPString OnShowEventSuccess5;
    static EventHandlerOnError OnShowEventFail5;
    static EventHandlerHTTPString OnShowEventSuccess6;
    static EventHandlerOnError OnShowEventFail6;
    static EventHandlerHTTPString OnShowEventSuccess7;
    static EventHandlerOnError OnShowEventFail7;
    static EventHandlerHTTPString OnShowEventSuccess8;
    static EventHandlerOnError OnShowEventFail8;
    static EventHandlerHTTPString OnShowEventSuccess9;
    static EventHandlerOnError OnShowEventFail9;
    static EventHandlerHTTPString OnShowEventSuccess10;
    static EventHandlerOnError OnShowEventFail10;
    static EventHandlerHTTPString OnShowEventSuccess11;
    static EventHandlerOnError OnShowEventFail11;
    static EventHandlerHTTPString OnShowEventSuccess12;
    static EventHandlerOnError OnShowEventFail12;
    static EventHandlerHTTPString OnShowEventSuccess13;
    static EventHandlerOnError OnShowEventFail13;
    static EventHandlerHTTPString OnShowEventSuccess14;
    static EventHandlerOnError OnShowEventFail14;
    /// <summary>
    /// Reports that the player is active, with version, player tag, normal and butterfly progress
    /// and Facebook login state, then checks whether the group-tag row needs sending too.
    /// </summary>
    public static void PostUserActiveNEW()
    {
        // Total of unlocked butterfly levels, sent as butterflyLevel next to the absolute normal
        // level.
        int num = AppFacade.Instance.GetDataManager().LevelData.ButterFlyTotalUnLockedLevel;


        // fbLand is 1 when FB.IsLoggedIn is true and 0 otherwise, so the column holds a number
        // rather than a boolean.
        JObject _json = new JObject(
         new JProperty("userid", IronSourceAgent.GetIDFA()),
         new JProperty("version", Application.version),
         new JProperty("userType", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag),
         new JProperty("normalLevel", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel),
         new JProperty("fbLand", FB.IsLoggedIn ? 1:0),
         new JProperty("butterflyLevel", num)
        );

        Log.Info("BQ王小明 UserActiveNEW" + _json.ToString());
        WWWForm form = new WWWForm();
        // The whole row travels as one JSON string in the form field "row", the same text that is
        // logged just above.
        form.AddField("row", _json.ToString());
        // PostForm returns before any reply arrives; both callbacks only log, so a failed upload
        // is not retried here.
        AppFacade.Instance.GetDownloadManager().PostForm("http://analytics.example/words/insertbq/UserActiveNEW", form, (string text, Dictionary<string, string> responseHeaders) => {
            Log.Info("BQ王小明bigquery UserActiveNEW result " + text);
        }
        , (string error) => {
            Log.Info("BQ王小明bigquery UserActiveNEW error " + error);
        });
        // Runs right after the post is queued, not after it succeeds, and PlayerTagChange may send
        // nothing if its row is unchanged.
        PlayerTagChange();

    }


    //基础数据
    public static void PostUserBaseData(AFConversionEntity aEntity)
    {
        // Attribution values are copied straight from the conversion entity; a null member becomes
        // a JSON null in the row.
        string InstallationChannel = aEntity.media_source;
        string ChannelType = "0";
        // The Equals check is exact and case-sensitive: only af_status "Organic" keeps ChannelType
        // "0", and any other value gives "1".
        if (!aEntity.af_status.Equals("Organic"))//自然量
        {
            ChannelType = "1";
        }
        string CampaignId = aEntity.campaign_id;
        string Channel = aEntity.af_channel;

        string firstversion = string.Empty;
        // firstVersion is filled only when DataHepler.IsNewPlayer() is true, so reports for
        // existing players send an empty string.
        if (DataHepler.IsNewPlayer())
        {
            firstversion = IronSourceAgent.GetVersionId();
        }

        // installTime keeps the hour but drops minutes: an install at 14:35 ends in "-14", and
        // 09:05 ends in "-09".
        JObject _json = new JObject(
         new JProperty("userid", IronSourceAgent.GetIDFA()),
         new JProperty("appid", Application.identifier),
         new JProperty("region", IronSourceAgent.GetNativeCountry()),
         new JProperty("phoneModel", SystemInfo.deviceModel),
         new JProperty("systemLanguage", Application.systemLanguage.ToString()),
         new JProperty("phoneSystem", SystemInfo.operatingSystem),
         new JProperty("oldUserid", CUtils.GetUserIDForBQ()),
         new JProperty("installTime", AppFacade.Instance.GetDataManager().PlayerData.InstallAppTime.ToString("yyyy-MM-dd-HH")),
         new JProperty("InstallationChannel", InstallationChannel),
         new JProperty("ChannelType", ChannelType),
         new JProperty("CampaignId", CampaignId),
         new JProperty("Channel", Channel),
          new JProperty("firstVersion", firstversion)
        );
        WWWForm form = new WWWForm();

        form.AddField("row", _json.ToString());
        AppFacade.Instance.GetDownloadManager().PostForm("http://analytics.example/words/insertbq/BaseData", form, (string text, Dictionary<string, string> responseHeaders) => {
            Log.Info("BQ王小明BaseData List:" + text);
        }
        , (string error) => {
            Log.Error("BQ王小明BaseData List:" + error);
        });
        // Logs after the post is queued, so this line appears whether or not the upload later
        // succeeds.
        Log.Info("BQ王小明 PostUserBaseData" + _json.ToString());
    }

    //新手初始值
    public static void PostUserInitialValue()
    {
        // Snapshot of starting coins and hint stock; lefthit1, lefthit2 and lefthit3 carry the
        // normal, specific and multi hint counts in that order.
        SkillData aSkillData = AppFacade.Instance.GetDataManager().SkillData;
        JObject _json = new JObject(
         new JProperty("userid", IronSourceAgent.GetIDFA()),
         new JProperty("userType", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag),
         new JProperty("leftCoin", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance),
         new JProperty("lefthit1", aSkillData.NormalHintRemainCount),
         new JProperty("lefthit2", aSkillData.SpecificHintRemainCount),
         new JProperty("lefthit3", aSkillData.MultiHintRemainCount)
        );
        WWWForm form = new WWWForm();

        form.AddField("row", _json.ToString());
        AppFacade.Instance.GetDownloadManager().PostForm("http://analytics.example/words/insertbq/InitialValue", form, (string text, Dictionary<string, string> responseHeaders) => {
            Log.Info("BQ王小明InitialValue List:" + text);
        }
        , (string error) => {
            Log.Info("BQ王小明InitialValue List:" + error);
        });
        Log.Info("BQ王小明 PostUserInitialValue" + _json.ToString());
    }

    /// <summary>
    /// Reports one in-app purchase, combining the caller's order details with live level, currency,
    /// hint, tag and purchase-history values read at call time.
    /// </summary>
    public static void PostUserBuyNew(string itemid, int coins, string paytype, string orderId, string orderInformation)
    {
        UserConfigData aCD = AppFacade.Instance.GetDataManager().BusinessData.ConfigData;

        IapItem item = aCD.IapStore.GetIapItemById(itemid);
        // money is the price looked up for itemid, converted to text before it goes into the row.
        string money = AppFacade.Instance.GetDataManager().BusinessData.GetPrice(itemid).ToString();
        // TimeSpan.Days truncates, so an install 3 days and 20 hours ago gives installDays 3, and
        // a same-day purchase gives 0.
        int installday = (DateTime.Now - AppFacade.Instance.GetDataManager().PlayerData.InstallAppTime).Days;
        int two_pay_day = AppFacade.Instance.GetDataManager().BusinessData.PlayerDistanceInTwoPay;

        // payTimes adds up the per-item counts in PurchasedItems: with counts a=2 and b=1 it is 3,
        // which counts purchases rather than distinct items.
        int pay_times = 0;
        foreach (string attr in AppFacade.Instance.GetDataManager().ShopData.PurchasedItems.Keys)
        {
            pay_times += AppFacade.Instance.GetDataManager().ShopData.PurchasedItems[attr];
        }

        string platform = string.Empty;

        // platform is the fixed lowercase "android" here, while PostPurchaseData_User sends
        // "Android"; queries comparing both tables must allow for the case.
        platform = "android";



        // leftCoin is the current balance minus coins and buyLeftCoin is the balance itself: with
        // balance 500 and coins 100 the row holds 400 and 500.
        JObject _json = new JObject(
          new JProperty("userid", IronSourceAgent.GetIDFA()),
          new JProperty("version", Application.version),
          new JProperty("buyItem", itemid),
          new JProperty("buyLevel", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel),
          new JProperty("leftCoin", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance - coins),
          new JProperty("money", money),
          new JProperty("buyLeftCoin", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance),
          new JProperty("userType", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag),
          new JProperty("userFirstType", AppFacade.Instance.GetDataManager().BusinessData.FirstTag),
          new JProperty("lefthint1", AppFacade.Instance.GetDataManager().SkillData.NormalHintRemainCount),
          new JProperty("lefthint2", AppFacade.Instance.GetDataManager().SkillData.SpecificHintRemainCount),
          new JProperty("lefthint3", AppFacade.Instance.GetDataManager().SkillData.MultiHintRemainCount),
          new JProperty("installDays", installday),
          new JProperty("payDay", two_pay_day),
          new JProperty("payTimes", pay_times),
          new JProperty("payType", paytype),
          new JProperty("order",orderId),//voucher id
          new JProperty("orderInformation",orderInformation),//voucher information
          new JProperty("platform", platform),
          new JProperty("levelNum", AppFacade.Instance.GetDataManager().LevelData.GetCurrentLevelNum().ToString()),
          new JProperty("sceneName",  AppFacade.Instance.GetSceneLoadManager().GetActiveSceneName())

        );


        Log.Info("BQ王小明 UserBuyNew" + _json.ToString());
        WWWForm form = new WWWForm();
        form.AddField("row", _json.ToString());
        // Posts to the UserBuyNewV2 endpoint; both callbacks only log, so a lost purchase row is
        // not sent again.
        AppFacade.Instance.GetDownloadManager().PostForm("http://analytics.example/words/insertbq/UserBuyNewV2", form, (string text, Dictionary<string, string> responseHeaders) => {
            Log.Info("BQ王小明bigquery UserBuyNew result " + text);
        }
       , (string error) => {
           Log.Info("BQ王小明bigquery UserBuyNew error " + error);
       });
    }

    //用户分分组转换表
    public static void PlayerTagChange()
    {
        // Each group defaults to "none" when its data object is null; dynamicAB is never
        // reassigned, so the Dynamic column is always "none".
        string shopAB = "none";
        string butterflyAB = "none";
        string dynamicAB = "none";
        string economicAB = "none";

        if (AppFacade.Instance.GetDataManager().ShopData != null)
        {
            shopAB = AppFacade.Instance.GetDataManager().ShopData.GroupId;
        }

        if (AppFacade.Instance.GetDataManager().ButterflyData != null)
        {
            butterflyAB = AppFacade.Instance.GetDataManager().ButterflyData.GroupAB;
        }

        // economicAB stays "none" unless EconomicGroupAB is non-empty and not "-1".
        if (AppFacade.Instance.GetDataManager().BusinessData != null && !String.IsNullOrEmpty(AppFacade.Instance.GetDataManager().BusinessData.EconomicGroupAB)
            && AppFacade.Instance.GetDataManager().BusinessData.EconomicGroupAB != "-1")
        {
            //提示ab实验
            if (DataHepler.IsOldHintPlayer())
            {
                // Old hint players get the group prefixed with "fixed": group "2" is sent as
                // "fixed2", so their itemAB differs from a newer player's in the same group.
                economicAB = "fixed" + AppFacade.Instance.GetDataManager().BusinessData.EconomicGroupAB;
            }
            else
            {
                economicAB = AppFacade.Instance.GetDataManager().BusinessData.EconomicGroupAB;
            }
        }
        //开始上报
        JObject _json = new JObject(
         new JProperty("userid", IronSourceAgent.GetIDFA()),
         new JProperty("version", Application.version),
         new JProperty("userType", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag),
         new JProperty("shopAB", shopAB),
         new JProperty("butterflyAB", butterflyAB),
         new JProperty("Dynamic", dynamicAB),
         new JProperty("itemAB", economicAB)
        );
        WWWForm form = new WWWForm();

        form.AddField("row", _json.ToString());
        Log.Info("BQ王小明 用户标签转换表" + _json.ToString());

        // Skips the post when the exact JSON text equals the last one stored after a successful
        // upload; because the row also holds version and userType, a change in either forces a
        // resend.
        if (!NeedReportTagChange(_json.ToString()))
        {
            return;
        }

        AppFacade.Instance.GetDownloadManager().PostForm("http://analytics.example/words/insertbq/UserTagChange", form, (string text, Dictionary<string, string> responseHeaders) => {
            Log.Info("BQ王小明" + text);
            // The row is saved only in the success callback, so after a failed upload the old
            // value stays and the next call tries again.
            UPlayerPrefs.SetString("NeedReportTagChange", _json.ToString());
            GameAnalytics.fabridLogEvent("PlayerTagChange_successful");
        }
        , (string error) => {
            Log.Info("BQ王小明" + error);
            GameAnalytics.fabridLogEvent("PlayerTagChange_failed");
        });
    }

    /// <summary>
    /// Plain string comparison against the stored row: any textual difference, including property
    /// order or formatting of the JSON, counts as a change and returns true.
    /// </summary>
    static bool NeedReportTagChange(string str)
    {
        if(UPlayerPrefs.GetString("NeedReportTagChange")!=str)
        {
            Log.Info("需要上报tagchange变化表");
            return true;
        }
        Log.Info("不需要上报tagchange变化表");
        return false;
    }

    //产出表
    public static void Output(int revive = 0, int rebirth = 0, int hint1 = 0, int hint2 = 0, int hint3 = 0, int coin = 0, string source = "", string buyItem = "", string money = "", string paytype = "", bool inGame = false)
    {
        // Returns without reporting when level data, the scene manager or business data is
        // missing, since the row reads from all three.
        if (AppFacade.Instance.GetDataManager().LevelData == null || AppFacade.Instance.GetSceneLoadManager() == null || AppFacade.Instance.GetDataManager().BusinessData == null)
        {
            return;
        }

        string shopAB = "none";
        string butterflyAB = "none";
        string dynamicAB = "none";
        string economicAB = "none";
        if (AppFacade.Instance.GetDataManager().ShopData != null)
        {
            shopAB = AppFacade.Instance.GetDataManager().ShopData.GroupId;
        }
        if (AppFacade.Instance.GetDataManager().ButterflyData != null)
        {
            butterflyAB = AppFacade.Instance.GetDataManager().ButterflyData.GroupAB;
        }




        // Every reward count defaults to 0 and every string to empty, so a caller passes only what
        // it grants: Output(coin: 50, source: "x") reports 50 coins and zeros for the rest.
        JObject _json = new JObject(new JProperty("userid", IronSourceAgent.GetIDFA()),
      new JProperty("version", Application.version),
      new JProperty("levelNum", AppFacade.Instance.GetDataManager().LevelData.GetCurrentLevelNum()),
      new JProperty("sceneName", AppFacade.Instance.GetSceneLoadManager().GetActiveSceneName()),
     new JProperty("userType", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag),

      new JProperty("getBuyLife", revive),
      new JProperty("getRebirth", rebirth),
      new JProperty("getHint1", hint1),
      new JProperty("getHint2", hint2),
      new JProperty("getHint3", hint3),
      new JProperty("getCoin", coin),
      new JProperty("source", source),
      new JProperty("buyItem", buyItem),
      new JProperty("money", money),
      new JProperty("payType", paytype)
     );
        WWWForm form = new WWWForm();

        form.AddField("row", _json.ToString());
        Log.Info("BQ王小明 产出表" + _json.ToString());

        // Besides logging, success and failure each send their own GameAnalytics event, which
        // gives a separate count of delivered and failed rows for this table.
        AppFacade.Instance.GetDownloadManager().PostForm("http://analytics.example/words/insertbq/getreward_new", form, (string text, Dictionary<string, string> responseHeaders) => {
            Log.Info("BQ王小明bigquery uer reward result " + text);
            GameAnalytics.fabridLogEvent("Output_successful");
        }
        , (string error) => {
            Log.Info("BQ王小明bigquery uer reward error " + error);
            GameAnalytics.fabridLogEvent("Output_failed");
        });

    }

    //hint消耗表随关卡新增字段
    public static void HintConsumeNew(int checkOutSchedule, int spendCoin, string hintType, int butterflySchedule, int discountNum)
    {

        // No null guards here: level data, scene manager, business, currency, skill and player
        // data must all exist when this is called, or the row cannot be built.
        JObject _json = new JObject(
         new JProperty("userid", IronSourceAgent.GetIDFA()),
         new JProperty("version", Application.version),
         new JProperty("levelNum", AppFacade.Instance.GetDataManager().LevelData.GetCurrentLevelNum()),
         new JProperty("sceneName", AppFacade.Instance.GetSceneLoadManager().GetActiveSceneName()),
         new JProperty("userType", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag),
         new JProperty("wordVersion", CUtils.GetWordVersionInfo()),
         new JProperty("leftCoin", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance),

         new JProperty("lefthint1", AppFacade.Instance.GetDataManager().SkillData.NormalHintRemainCount),
         new JProperty("lefthint2", AppFacade.Instance.GetDataManager().SkillData.SpecificHintRemainCount),
         new JProperty("lefthint3", AppFacade.Instance.GetDataManager().SkillData.MultiHintRemainCount),

         new JProperty("endurance", AppFacade.Instance.GetDataManager().PlayerData.WordWrongTimes),
         new JProperty("CheckoutSchedule", checkOutSchedule),
         new JProperty("spendCoin", spendCoin),
         new JProperty("hintType", hintType),
          new JProperty("butterflySchedule", butterflySchedule),
          new JProperty("DiscountNum", discountNum)
        );
        Log.Info("BQ王小明 HintConsumeNew" + _json.ToString());
        WWWForm form = new WWWForm();
        form.AddField("row", _json.ToString());
        AppFacade.Instance.GetDownloadManager().PostForm("http://analytics.example/words/insertbq/HintConsumeNew", form, (string text, Dictionary<string, string> responseHeaders) => {
            Log.Info("BQ王小明bigquery HintConsumeNew result " + text);
        }
        , (string error) => {
            Log.Info("BQ王小明bigquery HintConsumeNew error " + error);
        });
    }

    //金币消耗表新增levelnum和sceneName字段
    public static void CoinConsumeNew(int coin, string location)
    {

        // Returns without reporting when the data manager or its level data is missing; the other
        // objects read below are not checked.
        if (AppFacade.Instance.GetDataManager() == null || AppFacade.Instance.GetDataManager().LevelData == null)
        {
            return;
        }

        // version here comes from IronSourceAgent.GetVersionId rather than Application.version,
        // and levelNum and leftCoin are sent as strings, while most other tables send them as
        // numbers.
        JObject _json = new JObject(new JProperty("userid", IronSourceAgent.GetIDFA()),
        new JProperty("version", IronSourceAgent.GetVersionId()),
        new JProperty("levelNum", AppFacade.Instance.GetDataManager().LevelData.GetCurrentLevelNum().ToString()),
         new JProperty("sceneName", AppFacade.Instance.GetSceneLoadManager().GetActiveSceneName()),
        new JProperty("userType", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag),

        new JProperty("coinItem", location),
        new JProperty("leftCoin", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString())

       );

        WWWForm form = new WWWForm();

        form.AddField("row", _json.ToString());
        Log.Info("BQ王小明 金币消耗表" + _json.ToString());

        AppFacade.Instance.GetDownloadManager().PostForm("http://analytics.example/words/insertbq/CoinConsumeNew", form, (string text, Dictionary<string, string> responseHeaders) => {
            Log.Info("BQ王小明bigquery CoinConsumeNew result " + text);
        }
        , (string error) => {
            Log.Info("BQ王小明bigquery CoinConsumeNew error " + error);
        });
    }

    //关卡表
    public static void LevelPass(int CustomsState, int playTimes, int bonusWord, int openShop, int Conjunction, int watchVideo, int leftMove, int leftbutterfly)
    {
        // Per-level counts come from the caller; level number, scene, word version, coins and
        // hints are read live at call time, so the row shows state at the moment of the call.
        JObject _json = new JObject(
         new JProperty("userid", IronSourceAgent.GetIDFA()),
         new JProperty("sceneName", AppFacade.Instance.GetSceneLoadManager().GetActiveSceneName()),
          new JProperty("levelNum", AppFacade.Instance.GetDataManager().LevelData.GetCurrentLevelNum()),
          new JProperty("version", Application.version),
         new JProperty("userType", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag),
         new JProperty("wordVersion", CUtils.GetWordVersionInfo()),
         new JProperty("leftCoin", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString()),
         new JProperty("lefthint1", AppFacade.Instance.GetDataManager().SkillData.NormalHintRemainCount),
         new JProperty("lefthint2", AppFacade.Instance.GetDataManager().SkillData.SpecificHintRemainCount),
         new JProperty("lefthint3", AppFacade.Instance.GetDataManager().SkillData.MultiHintRemainCount),
        new JProperty("CustomsState", CustomsState),
        new JProperty("playTimes", playTimes),
        new JProperty("bonusWord", bonusWord),
        new JProperty("Conjunction", Conjunction),
        new JProperty("leftMove", leftMove),
       new JProperty("leftbutterfly", leftbutterfly)
        );

        Log.Info("BQ王小明 LevelPass" + _json.ToString());
        WWWForm form = new WWWForm();
        form.AddField("row", _json.ToString());
        // Posts to the LevelPass endpoint; both callbacks only log the reply or error.
        AppFacade.Instance.GetDownloadManager().PostForm("http://analytics.example/words/insertbq/LevelPass", form, (string text, Dictionary<string, string> responseHeaders) => {
            Log.Info("BQ王小明bigquery LevelPass result " + text);
        }
        , (string error) => {
            Log.Info("BQ王小明bigquery LevelPass error " + error);
        });
    }

    //用户支付信息表
    public static void PostPurchaseData_User(string productID)
    {
        string platform = string.Empty;

        // Capitalized "Android" here, unlike the lowercase value in PostUserBuyNew.
        platform = "Android";

        // The identifier key is deviceid rather than userid; the FB id and email come from
        // FireBaseData, and money is the product's price string from GetStringPrice.
        JObject _json = new JObject(
         new JProperty("deviceid", IronSourceAgent.GetIDFA()),
         new JProperty("version", Application.version),
         new JProperty("appid", Application.identifier),
         new JProperty("platform", platform),
         new JProperty("fbid", AppFacade.Instance.GetDataManager().FireBaseData.FBUserID),
         new JProperty("email", AppFacade.Instance.GetDataManager().FireBaseData.FBUserEmail),
         new JProperty("money", AppFacade.Instance.GetDataManager().BusinessData.GetStringPrice(productID))
       );
        WWWForm form = new WWWForm();
        form.AddField("row", _json.ToString());
        Log.Info("BQ王小明 用户信息表:" + _json.ToString());
        AppFacade.Instance.GetDownloadManager().PostForm("http://analytics.example/words/insertbq/UserPayInfo", form, (string text, Dictionary<string, string> responseHeaders) => {
            Log.Info("BQ王小明" + text);
        }
       , (string error) => {
           Log.Info("BQ王小明" + error);
       });
        // Logs the same row a second time, without the prefix used above.
        Log.Info(_json.ToString());
    }

    /// <summary>
    /// Reports a completed video ad with the player's progress and stock; path is stored as address
    /// and adPlatform as platform.
    /// </summary>
    public static void AdVideoComplete(string path, string adPlatform)
    {
        if (AppFacade.Instance.GetDataManager() == null || AppFacade.Instance.GetDataManager().LevelData == null)
        {
            return;
        }
        // Casting TotalDays to int truncates toward zero, so 2.9 days since install gives 2,
        // matching TimeSpan.Days for positive spans.
        int _installDay = (int)(DateTime.Now - AppFacade.Instance.GetDataManager().PlayerData.InstallAppTime).TotalDays;
        // string.Empty + adPlatform turns a null adPlatform into an empty string instead of a JSON
        // null; adcount is VideoShowTimes sent as text.
        JObject _json = new JObject(
        new JProperty("userid", IronSourceAgent.GetIDFA()),
        new JProperty("version", IronSourceAgent.GetVersionId()),
        new JProperty("userType", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag),

        new JProperty("address", path),
        new JProperty("levelNum", AppFacade.Instance.GetDataManager().LevelData.GetCurrentLevelNum().ToString()),
         new JProperty("sceneName", AppFacade.Instance.GetSceneLoadManager().GetActiveSceneName()),
        new JProperty("installdays", _installDay.ToString()),
        new JProperty("onlinedays", AppFacade.Instance.GetDataManager().PlayerData.LoginDays.ToString()),
        new JProperty("leftCoin", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString()),

        new JProperty("lefthint1", AppFacade.Instance.GetDataManager().SkillData.NormalHintRemainCount),
         new JProperty("lefthint2", AppFacade.Instance.GetDataManager().SkillData.SpecificHintRemainCount),
        new JProperty("lefthint3", AppFacade.Instance.GetDataManager().SkillData.MultiHintRemainCount),

        new JProperty("adcount", AppFacade.Instance.GetDataManager().PlayerData.VideoShowTimes.ToString()),
        new JProperty("platform", string.Empty + adPlatform)
       );

        WWWForm form = new WWWForm();

        form.AddField("row", _json.ToString());
        Log.Info("BQ王小明 总视频表" + _json.ToString());

        AppFacade.Instance.GetDownloadManager().PostForm("http://analytics.example/words/insertbq/ad_video_complete", form, (string text, Dictionary<string, string> responseHeaders) => {
            Log.Info("BQ王小明bigquery AdVideoComplete result " + text);
        }
      , (string error) => {
          Log.Info("BQ王小明bigquery AdVideoComplete error " + error);
      });
    }
    /// <summary>
    /// Builds the same row as AdVideoComplete, except adcount comes from VideoShowFailTimes and a
    /// leading table property is added.
    /// </summary>
    public static void AdVideoShowFail(string path, string adPlatform)
    {
        if (AppFacade.Instance.GetDataManager() == null || AppFacade.Instance.GetDataManager().LevelData == null)
        {
            return;
        }
        int _installDay = (int)(DateTime.Now - AppFacade.Instance.GetDataManager().PlayerData.InstallAppTime).TotalDays;

        // Both rows sent to mainBase carry a table property (ad_video_fail here, DataSyncRecord
        // below), while rows posted to named endpoints do not.
        JObject _json = new JObject(
        new JProperty("table", "ad_video_fail"),
        new JProperty("userid", IronSourceAgent.GetIDFA()),
        new JProperty("version", IronSourceAgent.GetVersionId()),
        new JProperty("userType", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag),
        new JProperty("address",path),
        new JProperty("levelNum", AppFacade.Instance.GetDataManager().LevelData.GetCurrentLevelNum().ToString()),
         new JProperty("sceneName", AppFacade.Instance.GetSceneLoadManager().GetActiveSceneName()),
        new JProperty("installdays", _installDay.ToString()),
        new JProperty("onlinedays", AppFacade.Instance.GetDataManager().PlayerData.LoginDays.ToString()),
        new JProperty("leftCoin", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString()),

        new JProperty("lefthint1", AppFacade.Instance.GetDataManager().SkillData.NormalHintRemainCount),
         new JProperty("lefthint2", AppFacade.Instance.GetDataManager().SkillData.SpecificHintRemainCount),
        new JProperty("lefthint3", AppFacade.Instance.GetDataManager().SkillData.MultiHintRemainCount),

        new JProperty("adcount", AppFacade.Instance.GetDataManager().PlayerData.VideoShowFailTimes.ToString()),
        new JProperty("platform", string.Empty + adPlatform)
       );

        WWWForm form = new WWWForm();

        form.AddField("row", _json.ToString());
        Log.Info("BQ王小明 视频失败表" + _json.ToString());

        // Posts to a different host from most reporters, to the mainBase path that DataSyncRecord
        // also uses.
        AppFacade.Instance.GetDownloadManager().PostForm("http://sandbox.analytics.example/words/insertbq/mainBase", form, (string text, Dictionary<string, string> responseHeaders) =>
        {
            Log.Info("BQ王小明bigquery AdVideoShowFail result " + text);
        }
        , (string error) =>
        {
            Log.Info("BQ王小明bigquery AdVideoShowFail error " + error);
        });
    }

    /// <summary>
    /// Sends a Facebook profile once per FB id: nothing is sent for a null dictionary, a missing or
    /// empty id, or an id equal to the one saved after the last successful upload.
    /// </summary>
    public static void PostFbBaseData(IDictionary<string, object> aFbReusltData)
    {
        if(aFbReusltData == null)
        {
            return;
        }
        string id;
        Facebook.Unity.Utilities.TryGetValue(aFbReusltData, "id", out id);
        if(string.IsNullOrEmpty(id))
        {
            return;
        }

        // FaqReportFbbaseDataFBId is set only in the success callback, so a failed upload is
        // attempted again on the next call with the same id.
        if(!string.IsNullOrEmpty(AppFacade.Instance.GetDataManager().PlayerData.FaqReportFbbaseDataFBId) && AppFacade.Instance.GetDataManager().PlayerData.FaqReportFbbaseDataFBId.Equals(id))
        {
            return;
        }

        string userName;
        Facebook.Unity.Utilities.TryGetValue(aFbReusltData, "name", out userName);
        string email;
        Facebook.Unity.Utilities.TryGetValue(aFbReusltData, "email", out email);

        object age_range;
        // age_range is read as a plain object because it can be nested; it is serialized with
        // JsonConvert below so it lands as JSON text in one column, and a missing value becomes
        // the text "null".
        aFbReusltData.TryGetValue("age_range", out age_range);

        string gender;
        Facebook.Unity.Utilities.TryGetValue(aFbReusltData, "gender", out gender);

        string birthday;
        Facebook.Unity.Utilities.TryGetValue(aFbReusltData, "birthday", out birthday);
        
        string install_type;
        Facebook.Unity.Utilities.TryGetValue(aFbReusltData, "install_type", out install_type);
        
        string link;
        Facebook.Unity.Utilities.TryGetValue(aFbReusltData, "link", out link);

        JObject _json = new JObject(
        new JProperty("userid", IronSourceAgent.GetIDFA()),
        new JProperty("id", id),
        new JProperty("name", userName),
         new JProperty("email", email),

        new JProperty("gender", gender),
        new JProperty("birthday", birthday),
        new JProperty("install_type", install_type),
        new JProperty("link", link),
        new JProperty("age_range", Newtonsoft.Json.JsonConvert.SerializeObject(age_range))
       );

        WWWForm form = new WWWForm();

        form.AddField("row", _json.ToString());
        Log.Info("BQ王小明 FBBaseData" + _json.ToString());

        // The only reporter here that posts over https; on success it records the id so later
        // calls for it are skipped.
        AppFacade.Instance.GetDownloadManager().PostForm("https://analytics.example/words/insertbq/FbBaseData", form, (string text, Dictionary<string, string> responseHeaders) =>
        {
            Log.Info("BQ王小明bigquery FBbaseData result " + text);
            AppFacade.Instance.GetDataManager().PlayerData.FaqReportFbbaseDataFBId = id;
        }
        , (string error) =>
        {
            Log.Info("BQ王小明bigquery FBbaseData error " + error);
        });
    }

    /// <summary>
    /// Records a sync snapshot taken from the SyncData argument rather than from live state, so
    /// userid is data.DeviceId; action labels which sync step produced it.
    /// </summary>
    public static void DataSyncRecord(SyncData data, string action)
    {
        if (AppFacade.Instance.GetDataManager() == null)
        {
            return;
        }
        // Collections are serialized to JSON text, with null becoming an empty string rather than
        // "null"; MultiHintUnlock is sent as 1 or 0.
        JObject _json = new JObject(
        new JProperty("table", "DataSyncRecord"),
        new JProperty("userid", data.DeviceId),
        new JProperty("FbId", data.FbUserId),

        new JProperty("unlockedWorld", data.UnLockedWorld),
        new JProperty("unlockedSubWorld", data.UnlockedSubWorld),
        new JProperty("unlockedLevel", data.UnlockedLevel),
        new JProperty("butterflySubworldUnlockLevel", data.ButterflySubworldUnlockLevel == null ? string.Empty : Newtonsoft.Json.JsonConvert.SerializeObject(data.ButterflySubworldUnlockLevel)),
        new JProperty("butterflyClaimedBox", data.ButterflyClaimedBox == null ? string.Empty:Newtonsoft.Json.JsonConvert.SerializeObject(data.ButterflyClaimedBox)),
        new JProperty("dailySignClaimCount", data.DailySignClaimCount),
        new JProperty("lastDailySignClaimDate", data.LastDailySignClaimDate),
        new JProperty("dailySignRound", data.PlayerDailySignRound),
        new JProperty("dailySignRoundData", data.PlayerDailySignRoundData),
        new JProperty("multiHintUnlock", data.MultiHintUnlock?1:0),
        new JProperty("userScore", data.UserScore),
        new JProperty("dailyChallengeStars", data.DailyChallengeStars),
        new JProperty("userType", data.PlayerTag),

        new JProperty("PurchaseRecord", data.PurchaseRecord == null ? string.Empty: Newtonsoft.Json.JsonConvert.SerializeObject(data.PurchaseRecord)),
        new JProperty("leftCoin", data.Coin),
        new JProperty("lefthint1", data.Hint1),
        new JProperty("lefthint2", data.Hint2),
        new JProperty("lefthint3", data.Hint3),

        new JProperty("dynamicLevelEnableGroup", data.DynamicLevelEnableGroup),
        new JProperty("economicConfigData", data.EconomicConfigData),
        new JProperty("shopRandId", data.ShopRandId),

        new JProperty("action", action)
       );

        WWWForm form = new WWWForm();

        form.AddField("row", _json.ToString());
        Log.Info("BQ王小明 同步记录表" + _json.ToString());

        // Shares the mainBase path with AdVideoShowFail, so the table property is what tells the
        // two kinds of row apart.
        AppFacade.Instance.GetDownloadManager().PostForm("http://sandbox.analytics.example/words/insertbq/mainBase", form, (string text, Dictionary<string, string> responseHeaders) =>
        {
            Log.Info("BQ王小明bigquery DataSyncRecord result " + text);
        }
        , (string error) =>
        {
            Log.Info("BQ王小明bigquery DataSyncRecord error " + error);
        });
    }
}
