/*
 * Sends gameplay, purchase, hint, reward and spending events as JSON rows to remote stats
 * endpoints. Each public method first checks for missing data or a remote-config switch, and
 * returns early if either fails. Otherwise it fills in a user id if none is stored, builds a
 * JObject from the data manager, level, currency and business state, and posts its text as the
 * single form field "row" through the download manager. The response callbacks only write a log
 * line or record an analytics event, and nothing is retried. Apart from the user id that CUtils
 * stores, the methods share no state, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;

using Object = UnityEngine.Object;
/// <summary>
/// Static holder for the reporting calls; it is never instantiated and keeps no per-call state
/// beyond the handler fields declared next to each method.
/// </summary>
public class BQAnalyse {


    /// <summary>
    /// Sends the purchase row through BQAnalyReport and then through this class's own
    /// PostPurchaseData_User, with the same productID; abslevel is not passed on.
    /// </summary>
    public static void PostPurchaseData(string productID, string abslevel)
    {
        // Any exception from either call is caught and dropped, so a purchase flow never fails
        // because of reporting; if the first call throws, the second one does not run.
        try {
            BQAnalyReport.PostPurchaseData_User(productID);
            BQAnalyse.PostPurchaseData_User(productID);
        }   
        catch (Exception e)
        {
            

        }
    }

    static EventHandlerHTTPString OnPostPurchaseDataResult;
    static EventHandlerOnError OnPostPurchaseDataError;
    // bigquery上傳玩家購買記錄(user)
    public static void PostPurchaseData_User(string productID)
    {
        string OS = string.Empty;

		OS = "Android";

        // The row identifies the device by IronSourceAgent.GetIDFA and carries the stored
        // social-login id and email; "money" is the price BusinessData returns for this productID,
        // added as a raw value rather than a string.
        JObject player = new JObject(new JProperty("deviceid", IronSourceAgent.GetIDFA()),
                                        new JProperty("version", Application.version),
                                        new JProperty("appid", Application.identifier),
                                        new JProperty("platform", OS),
                                        new JProperty("fbid", AppFacade.Instance.GetDataManager().FireBaseData.FBUserID),
                                        new JProperty("email", AppFacade.Instance.GetDataManager().FireBaseData.FBUserEmail),
                                        new JProperty("money", AppFacade.Instance.GetDataManager().BusinessData.GetPrice(productID)));
        WWWForm form = new WWWForm();
        form.AddField("row", player.ToString());
        // Both the response text and any error are ignored, so the caller never learns whether the
        // row arrived.
        AppFacade.Instance.GetDownloadManager().PostForm("http://stats-alt.example/words/insert/billbuy", form, (string text, Dictionary<string, string> responseHeaders)=> {
        }, (string error) => {
        });
        // The row is logged after the request is handed to the download manager, so the log line
        // does not mean the upload succeeded.
        BetaLog.Log.Info(player.ToString());
    }


    static EventHandlerHTTPString OnPostUserWordListResult;
    static EventHandlerOnError OnPostUserWordListError;
    //單字列表
    public static void PostUserWordListData(List<string> wordList, string word)
    {
        // Word lists are never reported in Daily mode; the method returns before the user id is
        // touched.
        if(AppFacade.Instance.GetDataManager().LevelData.gameMode == LevelData.GameMode.Daily)
        {
            return;
        }
        
        string wordN = string.Empty; 
        
        // Joins the words with commas and no trailing separator, for example ["CAT","DOG","GO"]
        // becomes "CAT,DOG,GO", a single-item list gives just that word, and an empty list leaves
        // wordN empty.
        for(int i = 0; i < wordList.Count; i++)
        {
            wordN += wordList[i];
            if(i != wordList.Count-1)
                wordN += ",";
        }
            

        Debug.LogError("wordN : " + wordN);
        // Makes sure "userid" is filled: when no id is stored yet, the device's unique identifier
        // is saved through CUtils and then read back in the row below.
        if(CUtils.GetUserID().Length == 0)
        {
            CUtils.SetUserID(SystemInfo.deviceUniqueIdentifier);
        }
        
        
        // levelNum and levelType come from the level currently loaded in LevelData, not from any
        // argument; only wordN and word come from the caller.
        JObject player = new JObject(new JProperty("userid", CUtils.GetUserID()),
                                    new JProperty("version", Application.version),
                                    new JProperty("levelNum", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel),
                                    new JProperty("levelType", AppFacade.Instance.GetDataManager().LevelData.CurrentLevelType.ToString()),
                                    new JProperty("appid", Application.identifier),
                                    new JProperty("wordVersion", CUtils.GetWordVersionInfo()),
                                    new JProperty("wordN", wordN),
                                    new JProperty("word", DESEncrypt.DesDecrypt(word))); //解密
        WWWForm form = new WWWForm();
        form.AddField("row", player.ToString());
        // Unlike the purchase row, the server's reply text and any error are written to the log.
        AppFacade.Instance.GetDownloadManager().PostForm("http://stats-alt.example/words/insertwordlist", form, (string text, Dictionary<string, string> responseHeaders)=> {
            BetaLog.Log.Info("Insert List:" + text);
        }, (string error) => {
            BetaLog.Log.Error("Insert List:" + error);
        });
        BetaLog.Log.Info(player.ToString());
    }

    static EventHandlerHTTPString OnPostUseHintResultNew;
    static EventHandlerOnError OnPostUseHintErrorNew;
    public static void PostUseHint_new(string abslevel, string hintType)
    {
        // SourceData is the remote configuration; without it the HinkClick switch cannot be read,
        // so nothing is sent.
        if(AppFacade.Instance.GetDataManager().SourceData == null)
        {
            return;
        }

        // The switch is compared as the exact string "true", so "True", "1" or an empty value all
        // turn hint reporting off.
        if(AppFacade.Instance.GetDataManager().SourceData.FileInit.HinkClick != "true")
        {
            return;
        }

        // Starts as "Normal" and becomes "Daily" only for Daily mode; any other mode keeps
        // "Normal".
        string gameMode = "Normal";
        if(AppFacade.Instance.GetDataManager().LevelData.gameMode == LevelData.GameMode.Daily)
        {
            gameMode = "Daily";
        }

        // This event is recorded once per gated call, before the request is made and whatever its
        // outcome.
        GameAnalytics.LogEvent("inserthint"); //記錄
        
        if(CUtils.GetUserID().Length == 0)
        {
            CUtils.SetUserID(SystemInfo.deviceUniqueIdentifier);
        }
        
        // Seconds since 1970-01-01 UTC; Convert.ToInt64 rounds the double to the nearest whole
        // number, so 1700000000.6 seconds becomes 1700000001.
        TimeSpan t = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        long unixTimestamp = System.Convert.ToInt64(t.TotalSeconds);
        string userType = "free";
        // A player counts as "pay" once the total spent is above zero; zero or a negative total
        // gives "free".
        if (AppFacade.Instance.GetDataManager().BusinessData.PlayerCostAllMoneyNums > 0f)
        {
            userType = "pay";
        }
        
        JObject player = new JObject(new JProperty("userid", CUtils.GetUserID()),
                                    new JProperty("time", unixTimestamp.ToString()),
                                    new JProperty("version", Application.version),
                                    new JProperty("appid", Application.identifier),
                                    new JProperty("levelNum", abslevel),
                                    new JProperty("levelType", AppFacade.Instance.GetDataManager().LevelData.IsDynamicLevel? "hard" : gameMode),
                                    new JProperty("userType", userType),
                                    new JProperty("language", Language.settings.defaultLangCode),
                                    new JProperty("region", CUtils.GetCountryCode()),
                                    new JProperty("hintType", hintType),
                                    new JProperty("wordVersion", CUtils.GetWordVersionInfo()));
        WWWForm form = new WWWForm();
        form.AddField("row", player.ToString());
        // The success and failure callbacks record separate analytics events, so sent and failed
        // hint rows can be counted apart.
        AppFacade.Instance.GetDownloadManager().PostForm("http://stats.example/words/inserthint", form, (string text, Dictionary<string, string> responseHeaders)=> {
            GameAnalytics.fabridLogEvent("inserthint_successful"); //記錄
        }, (string error) => {
            GameAnalytics.fabridLogEvent("inserthint_failed"); //記錄
        });
    }

    static EventHandlerHTTPString OnPostUserResultNew;
    static EventHandlerOnError OnPostUserErrorNew;
    public static void PostUser_new()
    {
        // No remote switch guards this report; the event is recorded and the row is sent on every
        // call.
        GameAnalytics.fabridLogEvent("PostUser_new"); //記錄

        if(CUtils.GetUserID().Length == 0)
        {
            CUtils.SetUserID(SystemInfo.deviceUniqueIdentifier);
        }
        
        TimeSpan t = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        long unixTimestamp = System.Convert.ToInt64(t.TotalSeconds);

        string userType = "free";
        if (AppFacade.Instance.GetDataManager().BusinessData.PlayerCostAllMoneyNums > 0f)
        {
            userType = "pay";
        }

        // In this row "region" takes the language code, not the country code used by the hint and
        // buy rows; installTime is the install date formatted with the "yyyy-MM-dd-HH" pattern.
        JObject player = new JObject(new JProperty("userid", CUtils.GetUserID()),
                                    new JProperty("time", unixTimestamp.ToString()), 
                                    new JProperty("installTime", AppFacade.Instance.GetDataManager().PlayerData.InstallAppTime.Date.ToString("yyyy-MM-dd-HH")),
                                    new JProperty("region", Language.settings.defaultLangCode),
                                    new JProperty("version", Application.version),
                                    new JProperty("appid", Application.identifier),
                                    new JProperty("userType", userType));
        WWWForm form = new WWWForm();
        form.AddField("row", player.ToString());
        AppFacade.Instance.GetDownloadManager().PostForm("http://stats.example/words/insertuser", form, (string text , Dictionary<string, string> responseHeaders)=> {
            GameAnalytics.fabridLogEvent("PostUser_successful"); //記錄
        }, (string error) => {
            GameAnalytics.fabridLogEvent("PostUser_failed"); //記錄
        });
    }

    static EventHandlerHTTPString OnPostUserTagChangeResultNew;
    static EventHandlerOnError OnPostUserTagChangeErrorNew;
    public static void PostUser_TagChange()
    {
        // The configuration object is only checked for null here, not read; without it the tag
        // change is not reported.
        IronSourceData sourceData = AppFacade.Instance.GetDataManager().SourceData;
        if(sourceData == null)
        {
            return;
        }

        if(CUtils.GetUserID().Length == 0)
        {
            CUtils.SetUserID(SystemInfo.deviceUniqueIdentifier);
        }
        
        TimeSpan t = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        long unixTimestamp = System.Convert.ToInt64(t.TotalSeconds);

        string userType = "free";
        if (AppFacade.Instance.GetDataManager().BusinessData.PlayerCostAllMoneyNums > 0f)
        {
            userType = "pay";
        }
        
        // FirstTag from BusinessData is sent as "userFirstType" beside the current free or pay
        // label, and the install date is sent as "firstDate".
        string firstTag = AppFacade.Instance.GetDataManager().BusinessData.FirstTag;

        JObject player = new JObject(new JProperty("userid", CUtils.GetUserID()),
                                    new JProperty("time", unixTimestamp.ToString()), 
                                    new JProperty("region", Language.settings.defaultLangCode),
                                    new JProperty("version", Application.version),
                                    new JProperty("appid", Application.identifier),
                                    new JProperty("userType", userType),
                                    new JProperty("userFirstType", firstTag),
                                    new JProperty("firstDate", AppFacade.Instance.GetDataManager().PlayerData.InstallAppTime.Date.ToString("yyyy-MM-dd-HH")));
        WWWForm form = new WWWForm();
        form.AddField("row", player.ToString());
        AppFacade.Instance.GetDownloadManager().PostForm("http://stats.example/words/insertuserchange", form, (string text , Dictionary<string, string> responseHeaders)=> {
            GameAnalytics.fabridLogEvent("PostUser_ChangeTag_successful"); //記錄
        }, (string error) => {
            GameAnalytics.fabridLogEvent("PostUser_ChangeTag_failed"); //記錄
        });
    }

    static EventHandlerHTTPString OnPostUserBuyResultNew;
    static EventHandlerOnError OnPostUserBuyErrorNew;
    public static void PostUserBuy_new(string buyItem)
    {
        // These four checks cover everything the price report below reads, so it only runs once
        // SourceData, LevelData, BusinessData and FileInit all exist.
        if(AppFacade.Instance.GetDataManager().SourceData == null)
        {
            return;
        }

        if(AppFacade.Instance.GetDataManager().LevelData == null)
        {
            return;
        }

        if(AppFacade.Instance.GetDataManager().BusinessData == null)
        {
            return;
        }

        if(AppFacade.Instance.GetDataManager().SourceData.FileInit == null)
        {
            return;
        }

        // The price row is sent before the PlayerPay switch is checked here, but
        // PostUserBuy_new_idfa checks the same switch itself, so both rows depend on it; the
        // PlayerData and CurrencyData checks further down guard only the main row.
        PostUserBuy_new_idfa(buyItem); //另外記錄idfa相關


        // Same exact-string rule as the hint switch: only "true" lets the buy row through.
        if(AppFacade.Instance.GetDataManager().SourceData.FileInit.PlayerPay != "true")
        {
            return;
        }

        if(AppFacade.Instance.GetDataManager().LevelData == null)
        {
            return;
        }

        if(AppFacade.Instance.GetDataManager().PlayerData == null)
        {
            return;
        }

        if(AppFacade.Instance.GetDataManager().CurrencyData == null)
        {
            return;
        }

        GameAnalytics.fabridLogEvent("PostUserBuy_new"); //記錄
        
        if(CUtils.GetUserID().Length == 0)
        {
            CUtils.SetUserID(SystemInfo.deviceUniqueIdentifier);
        }
        
        TimeSpan t = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        long unixTimestamp = System.Convert.ToInt64(t.TotalSeconds);

        string userType = "free";
        if (AppFacade.Instance.GetDataManager().BusinessData.PlayerCostAllMoneyNums > 0f)
        {
            userType = "pay";
        }

        // buyLevel is the highest unlocked level at the time of purchase, not the level being
        // played; "leftCoin" is the balance at the moment of this call.
        JObject player = new JObject(new JProperty("userid", CUtils.GetUserID()),
                                    new JProperty("time", unixTimestamp.ToString()),
                                    new JProperty("buyItem", buyItem),
                                    new JProperty("buyLevel", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel),
                                    new JProperty("installTime", AppFacade.Instance.GetDataManager().PlayerData.InstallAppTime.Date.ToString("yyyy-MM-dd-HH")),
                                    new JProperty("region", CUtils.GetCountryCode()),
                                    new JProperty("version", Application.version),
                                    new JProperty("appid", Application.identifier),
                                    new JProperty("leftCoin", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance),
                                    new JProperty("userType", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag));
        BetaLog.Log.Info(player.ToString());
        string jsonString = player.ToString();
        WWWForm form = new WWWForm();
        form.AddField("row", player.ToString());
        AppFacade.Instance.GetDownloadManager().PostForm("http://stats.example/words/insertbuyv2", form, (string text , Dictionary<string, string> responseHeaders)=> {
            GameAnalytics.fabridLogEvent("PostUserBuy_successful"); //記錄
        }, (string error) => {
            GameAnalytics.fabridLogEvent("PostUserBuy_failed"); //記錄
        });
    }

    static EventHandlerHTTPString OnPostUserBuyResultNew_idfa;
    static EventHandlerOnError OnPostUserBuyErrorNew_idfa;
    public static void PostUserBuy_new_idfa(string buyItem)
    {

        // Guards the case where the facade has not been created yet, since this method can also be
        // called on its own, not only from PostUserBuy_new.
        if(AppFacade.Instance == null)
        {
            return;
        }

        if(AppFacade.Instance.GetDataManager().SourceData == null)
        {
            return;
        }

        if(AppFacade.Instance.GetDataManager().SourceData.FileInit == null)
        {
            return;
        }

        // Prices are only reported when the remote PlayerPay switch is exactly "true".
        if(AppFacade.Instance.GetDataManager().SourceData.FileInit.PlayerPay != "true")
        {
            return;
        }

        if(AppFacade.Instance.GetDataManager().BusinessData == null)
        {
            return;
        }
        GameAnalytics.fabridLogEvent("PostUserBuy_new_idfa"); //記錄
        // The row holds the device identifier and the item's price from BusinessData, turned into
        // a string.
        JObject player = new JObject(new JProperty("deviceId", IronSourceAgent.GetIDFA()),
                                    new JProperty("price", AppFacade.Instance.GetDataManager().BusinessData.GetPrice(buyItem).ToString()));

        // The platform property is added after construction, so it comes last in the JSON, after
        // deviceId and price.
        player.Add(new JProperty("platform", "Android"));
        


        string jsonString = player.ToString();
        WWWForm form = new WWWForm();
        form.AddField("row", player.ToString());
        AppFacade.Instance.GetDownloadManager().PostForm("http://stats.example/words/insertprice", form, (string text , Dictionary<string, string> responseHeaders)=> {
            GameAnalytics.fabridLogEvent("PostUserBuy_new_idfa_successful"); //記錄
        }, (string error) => {
            GameAnalytics.fabridLogEvent("PostUserBuy_new_idfa_failed"); //記錄
        });
    }

    static EventHandlerHTTPString OnPostUserPassLevelResultNew;
    static EventHandlerOnError OnPostUserPassLevelErrorNew;
    public static void PostUserPassLevel_new(DateTime start, DateTime complete)
    {
        // Checks the data manager, SourceData and FileInit in one condition; the || stops at the
        // first null, so the PassLevel read below cannot hit a null FileInit.
        if(AppFacade.Instance.GetDataManager() == null || AppFacade.Instance.GetDataManager().SourceData == null || AppFacade.Instance.GetDataManager().SourceData.FileInit == null)
        {
            return;
        }

        // Level completion rows are only sent when the remote PassLevel switch is exactly "true".
        if(AppFacade.Instance.GetDataManager().SourceData.FileInit.PassLevel != "true")
        {
            return;
        }
        GameAnalytics.fabridLogEvent("PostUserPassLevel_new"); //記錄
        
        if(CUtils.GetUserID().Length == 0)
        {
            CUtils.SetUserID(SystemInfo.deviceUniqueIdentifier);
        }
        
        TimeSpan t = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        long unixTimestamp = System.Convert.ToInt64(t.TotalSeconds);

        string userType = "free";
        if (AppFacade.Instance.GetDataManager().BusinessData.PlayerCostAllMoneyNums > 0f)
        {
            userType = "pay";
        }

        // levelType is "hard" for dynamic levels and lowercase "normal" otherwise, unlike the
        // capitalised labels in the hint row.
        JObject player = new JObject(new JProperty("userid", CUtils.GetUserID()),
                                    new JProperty("levelType", AppFacade.Instance.GetDataManager().LevelData.IsDynamicLevel ? "hard" : "normal"),
                                    new JProperty("levelNum", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel),
                                    new JProperty("levelStart_at", start.ToString()),
                                    new JProperty("levelComplete_at", complete.ToString()),
                                    new JProperty("region", Language.settings.defaultLangCode),
                                    new JProperty("version", Application.version),
                                    new JProperty("appid", Application.identifier),
                                    new JProperty("userType", userType),
                                    new JProperty("leftCoin", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance),
                                    new JProperty("wordVersion", CUtils.GetWordVersionInfo()));
        WWWForm form = new WWWForm();
        form.AddField("row", player.ToString());
        AppFacade.Instance.GetDownloadManager().PostForm("http://stats.example/words/insertlevel", form, (string text , Dictionary<string, string> responseHeaders) =>{
            GameAnalytics.fabridLogEvent("PostUserPassLevel_successful"); //記錄
        }, (string error) => {
            GameAnalytics.fabridLogEvent("PostUserPassLevel_failed"); //記錄
        });
    }


    static EventHandlerHTTPString OnPostUserRewardResult;
    static EventHandlerOnError OnPostUserRewardErroe;
    public static void UserAllReward(int coin, string location, LevelData.GameMode gameMode, bool inGame = false)
    {
        // Reward rows are only sent when PlayerData exists and its NeedReport flag is set; no
        // remote switch is read here.
        if(AppFacade.Instance.GetDataManager() == null || AppFacade.Instance.GetDataManager().PlayerData == null || !AppFacade.Instance.GetDataManager().PlayerData.NeedReport)
        {
            return;
        }

        // Whole days since install, cut down by the int cast, so 2.9 days becomes 2; the
        // difference is taken against the local clock.
        int installDay = (int)(DateTime.Now.Subtract(AppFacade.Instance.GetDataManager().PlayerData.InstallAppTime).TotalDays);

        int payswitch = AppFacade.Instance.GetDataManager().BusinessData.GetPaySwitch();

        // GetPaySwitch returning 0 gives "free"; any other value, negative included, gives "pay".
        string paySwitch = payswitch == 0 ? "free" : "pay";

        if(CUtils.GetUserID().Length == 0)
        {
            CUtils.SetUserID(SystemInfo.deviceUniqueIdentifier);
        }

        JObject player = new JObject(new JProperty("userid", CUtils.GetUserID()),
                                        new JProperty("levelType", AppFacade.Instance.GetDataManager().LevelData.gameMode.ToString()),
                                        new JProperty("leveldifficulty", AppFacade.Instance.GetDataManager().LevelData.CurrentLevelType.ToString()),
                                        new JProperty("levelNum", getLevelNum(gameMode, inGame)),
                                        new JProperty("installday", installDay),
                                        new JProperty("version", IronSourceAgent.GetVersionId()),
                                        new JProperty("appid", Application.identifier),
                                        new JProperty("Payswitch", paySwitch),
                                        new JProperty("userType", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag),
                                        new JProperty("RewardCoin", coin),
                                        new JProperty("location", location));
        WWWForm form = new WWWForm();
        form.AddField("row", player.ToString());
        AppFacade.Instance.GetDownloadManager().PostForm("http://stats.example/words/insert/reward", form, (string text , Dictionary<string, string> responseHeaders)=> {
            BetaLog.Log.Info("bigquery uer reward result " + text);
        }, (string error) => {
            BetaLog.Log.Info("bigquery uer reward error " + error);
        });
    }


    static EventHandlerHTTPString OnPostUserConsumeResult;
    static EventHandlerOnError OnPostUserConsumeError;
    public static void UserAllConsume(int coin, string location, LevelData.GameMode gameMode, bool inGame = false)
    {
        // Same gating as the reward report: a missing PlayerData or a false NeedReport stops the
        // spending row.
        if(AppFacade.Instance.GetDataManager() == null || AppFacade.Instance.GetDataManager().PlayerData == null || !AppFacade.Instance.GetDataManager().PlayerData.NeedReport)
        {
            return;
        }

        int installDay = (int)(DateTime.Now.Subtract(AppFacade.Instance.GetDataManager().PlayerData.InstallAppTime).TotalDays);

        int payswitch = AppFacade.Instance.GetDataManager().BusinessData.GetPaySwitch();
        string paySwitch = payswitch == 0 ? "free" : "pay";

        if(CUtils.GetUserID().Length == 0)
        {
            CUtils.SetUserID(SystemInfo.deviceUniqueIdentifier);
        }

        // The row has the same fields as the reward row, except that the coin count is sent as
        // "ConsumeCoin"; the level number comes from getLevelNum with the caller's mode and inGame
        // flag.
        JObject player = new JObject(new JProperty("userid", CUtils.GetUserID()),
                                        new JProperty("levelType", AppFacade.Instance.GetDataManager().LevelData.gameMode.ToString()),
                                        new JProperty("leveldifficulty", AppFacade.Instance.GetDataManager().LevelData.CurrentLevelType.ToString()),
                                        new JProperty("levelNum", getLevelNum(gameMode, inGame)),
                                        new JProperty("installday", installDay),
                                        new JProperty("version", IronSourceAgent.GetVersionId()),
                                        new JProperty("appid", Application.identifier),
                                        new JProperty("Payswitch", paySwitch),
                                        new JProperty("userType", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag),
                                        new JProperty("ConsumeCoin", coin),
                                        new JProperty("location", location));

        WWWForm form = new WWWForm();
        form.AddField("row", player.ToString());
        AppFacade.Instance.GetDownloadManager().PostForm("http://stats.example/words/insert/consume", form, (string text , Dictionary<string, string> responseHeaders)=> {
            BetaLog.Log.Info("bigquery uer consume result " + text);
        }, (string error) => {
            BetaLog.Log.Info("bigquery uer consume error " + error);
        });
    }

    /// <summary>
    /// Picks the level number to report for a mode: with current set, it is the level being played;
    /// otherwise it is how far the player has unlocked.
    /// </summary>
    static int getLevelNum(LevelData.GameMode gameMode, bool current)
    {
        int levelNum = 0;
        // Classic uses the absolute level as stored, and the ButterFly and Daily counters get 1
        // added, so a counter of 0 is reported as level 1.
        if(current)
        {
            switch(gameMode)
            {
                case LevelData.GameMode.Classic:
                    levelNum = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel;
                    break;
                case LevelData.GameMode.ButterFly:
                    // ButterFly while playing: ButterFlyLevelIndex 4 is reported as 5.
                    levelNum = AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex + 1;
                    break;
                case LevelData.GameMode.Daily:
                    levelNum = AppFacade.Instance.GetDataManager().LevelData.DailyLevelIndex + 1;
                    break;
            }
        }
        else
        {
            switch(gameMode)
            {
                case LevelData.GameMode.Classic:
                    // Classic outside a level reports the absolute unlock level unchanged.
                    levelNum = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel;
                    break;
                case LevelData.GameMode.ButterFly:
                    // ButterFly outside a level reports the unlocked count plus one, so 3 becomes
                    // 4.
                    levelNum = AppFacade.Instance.GetDataManager().LevelData.ButterFlyUnLockedLevel + 1;
                    break;
                case LevelData.GameMode.Daily:
                    // Daily reports the same value in both branches, DailyLevelIndex + 1, whether
                    // or not the player is in a level.
                    levelNum = AppFacade.Instance.GetDataManager().LevelData.DailyLevelIndex + 1;
                    break;
            }
        }
        // Any mode not handled in either switch falls through and is reported as 0.
        return levelNum;
    }

}
