/*
 * Turns game events into analytics records and sends them down three paths. The Log overloads send
 * key/value pairs to FB app events and, unless disabled, to FTDSdk. The BQLog helpers build JSON
 * rows tagged with a "table" name and post them as a form. The FB Log helpers fire FB standard
 * events at fixed milestones. Most builders read live values from GD and player prefs at call
 * time, so a call made after a purchase, reward or level change reports the updated state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Facebook.Unity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class GDLog {
    #region Basic

    /// <summary>
    /// Event descriptor passed to the core Log; the id is sent to FTDSdk as a string and is never
    /// sent to FB.
    /// </summary>
    private class LogInfo {
        public string name;
        public int id;
        /// <summary>
        /// Defaults to true, so every event goes to both FB and FTDSdk unless LogOnlyFB clears it.
        /// </summary>
        public bool isBI = true;
        public LogInfo(string name,int id) {
            this.name = name;
            this.id = id;
        }
    }

    private static int LastLevel {
        get { return GD.Level; }
    }
    private static int PlayLevel {
        get { return GD.CurrentLevel; }
    }
    /// <summary>
    /// 1 when GD.UserLayer.TotalCent is exactly 0, 0 for any nonzero total.
    /// </summary>
    private static int IsFree {
        get { return GD.UserLayer.TotalCent == 0 ? 1 : 0; }
    }
    /// <summary>
    /// 0 when the level being played equals GD.Level and 1 for any other level; it is sent under
    /// the key "isFirst".
    /// </summary>
    private static int PlayAgain {
        get { return GD.Level == GD.CurrentLevel ? 0 : 1; }
    }
    /// <summary>
    /// Reads a stored counter and falls back to 0 when it has never been written.
    /// </summary>
    private static int LoginDay {
        get { return UPlayerPrefs.GetInt("SYLARIO_Log_LoginDays", 0); }
    }

    /// <summary>
    /// Core sender: args must alternate key, value, so ("Level", 5, "num", 3) gives two pairs. Each
    /// pair goes to the FB dictionary as an object and to the FTDSdk dictionary as a string.
    /// </summary>
    private static void Log(LogInfo info, params object[] args) {
        // An odd count means a key without a value, so the whole event is rejected before anything
        // is sent.
        if (args.Length % 2 != 0) {
            throw new Exception("Error Args In: " + info.name);
        } else {
            int count = args.Length / 2;
            Dictionary<string, object> fbDic = new Dictionary<string, object>(count);
            Dictionary<string, string> biDic = new Dictionary<string, string>(count);
            string arg = "";
            // Keys go through ToString, and values must be non-null because ToString is called on
            // them. A repeated key makes Dictionary.Add throw partway through, before anything is
            // sent.
            for (int i = 0; i < count; i++) {
                string key = args[i * 2].ToString();
                object obj = args[i * 2 + 1];
                // Builds the debug text: the pairs above give ", Level:5, num:3", and
                // TrimStart(',') later turns it into " Level:5, num:3".
                arg += string.Format(", {0}:{1}", key, obj.ToString());
                fbDic.Add(key, obj);
                biDic.Add(key, obj.ToString());
            }
            GDDebug.PrintLog(info.name);
            GDDebug.PrintLog("--" + arg.TrimStart(','));
            // FB receives every event with no value to sum (the null argument) and the
            // object-typed parameters.
            FB.LogAppEvent(info.name, null, fbDic);
            // Only events whose LogInfo kept isBI true reach FTDSdk, with the numeric id as its
            // second argument.
            if (info.isBI) {
                FTDSdk.getInstance().logCustomEvent(info.name, info.id.ToString(), biDic);
            }
        }
    }

    private static void Log(string name, int eventId, params object[] args) {
        Log(new LogInfo(name,eventId), args);
    }

    /// <summary>
    /// Same path as Log but with isBI false, so the event reaches FB only.
    /// </summary>
    private static void LogOnlyFB(string name, int eventId, params object[] args) {
        LogInfo logInfo = new LogInfo(name, eventId);
        logInfo.isBI = false;
        Log(logInfo, args);
    }

    /// <summary>
    /// Drops the event entirely when a level other than GD.Level is being played, e.g. GD.Level 12
    /// with CurrentLevel 9 logs nothing.
    /// </summary>
    private static void LogOnLastLevel(string name, int eventId, params object[] args) {
        if (GD.CurrentLevel == GD.Level) {
            Log(name, eventId, args);
        }
    }
    #endregion

    #region BI
    /// <summary>
    /// Builds the FTDSdk state snapshot from stored prefs: the stored unlocked level plus one (0
    /// becomes 1), coins defaulting to Const.DEFAULT_CURRENCY, and three hint counters defaulting
    /// to 0.
    /// </summary>
    public static Dictionary<string, string> GetBiLogDataOnStart() {
        int level = UPlayerPrefs.GetInt("ButterFlyUnLockedLevel", 0) + 1;
        int coins = CPlayerPrefs.GetInt("coins", Const.DEFAULT_CURRENCY);
        int hint1s = CPlayerPrefs.GetInt("normalhint_remain_count", 0);
        int hint2s = CPlayerPrefs.GetInt("specifichint_remain_count", 0);
        int hint3s = CPlayerPrefs.GetInt("multihint_remain_count", 0);
        Dictionary<string, string> dic = new Dictionary<string, string>() {
            { "Level" , level.ToString()},
            { "coins" , coins.ToString()},
            { "Hint1" , hint1s.ToString()},
            { "Hint2" , hint2s.ToString()},
            { "SuperHint" , hint3s.ToString()}
        };
        return dic;
    }

    /// <summary>
    /// Same keys as the start snapshot plus "istip", but filled from the before-purchase values in
    /// the validate record rather than from current prefs.
    /// </summary>
    private static Dictionary<string, string> GetBiLogDataOnValidate(GDValidateRecord data) {
        Dictionary<string, string> dic = new Dictionary<string, string>() {
            { "Level" , data.levelBefore.ToString()},
            { "coins" , data.coinBefore.ToString()},
            { "Hint1" , data.hint1Before.ToString()},
            { "Hint2" , data.hint2Before.ToString()},
            { "SuperHint" , data.hint3Before.ToString()},
            {"istip",data.isSale?"1":"0" }
        };
        return dic;
    }

    #endregion

    #region Purchase
    /// <summary>
    /// Sends one purchase to FB as a scaled local amount and to FTDSdk with goods id, display name,
    /// base cent and local cent, plus the before-purchase snapshot.
    /// </summary>
    public static void SpecialPurchased(IAPData goodInfo, GDValidateRecord data) {
        string channel = "google";
        GDDebug.Print(string.Format("Channel:{0}, Local Cent:{1}, Currency:{2}", channel, data.localCent, data.localCurrency));
        // FB gets localCent converted to units and multiplied by this rate, so 199 local cents
        // report 0.995.
        float rate = 0.5f;
        FB.LogPurchase(data.localCent * 0.01f * rate, data.localCurrency);

        FTDSdk.getInstance().logEventPurchase(channel, goodInfo.goods_id.ToString(), goodInfo.displayName, goodInfo.cent, data.localCent, data.localCurrency, GetBiLogDataOnValidate(data));
    }

    /// <summary>
    /// FTDSdk and FB event carrying the before-purchase counts from the validate record, with
    /// isSale sent as 1 or 0.
    /// </summary>
    public static void Purchased(GDValidateRecord data) {
        Log("WordGarden_Pay", 14, 
            "Level", data.levelBefore,
            "Type", data.goodId,
            "coins", data.coinBefore,
            "Hint1", data.hint1Before,
            "Hint2", data.hint2Before,
            "SuperHint", data.hint3Before,
            "istip", data.isSale ? 1 : 0);
    }

    /// <summary>
    /// FB-only event whose name ends with the price in cents, e.g. a Default item at 499 cents logs
    /// "WordGarden_BuyBase_499". Types outside the three listed cases log nothing.
    /// </summary>
    public static void PurchasedOnFB(IAPData goodInfo, GDValidateRecord data) {
        switch(goodInfo.type) {
            case (int)GDIAP.IAPType.Default:
            LogOnlyFB("WordGarden_BuyBase_" + goodInfo.cent, 3,
                "Level", data.levelBefore);
            break;
            case (int)GDIAP.IAPType.ComboPackage:
            LogOnlyFB("WordGarden_BuyGift_" + goodInfo.cent, 3,
                "Level", data.levelBefore,
                "istip", data.isSale ? 1 : 0);
            break;
            case (int)GDIAP.IAPType.TimeGift:
            LogOnlyFB("WordGarden_BuyTimeGift_" + goodInfo.cent, 3,
                "Level", data.levelBefore,
                "istip", data.isSale ? 1 : 0);
            break;
        }
    }

    /// <summary>
    /// Like Purchased but adds the stored login-day counter as "DayNum" and drops the hint counts.
    /// </summary>
    public static void FirstPurchased(GDValidateRecord data) {
        Log("WordGarden_FirstPay", 13, 
            "Level", data.levelBefore,
            "Type", data.goodId,
            "coins", data.coinBefore,
            "DayNum", LoginDay,
            "istip", data.isSale ? 1 : 0);
    }
    #endregion

    #region Ad
    /// <summary>
    /// Maps the ad scene to the "type" string; any scene without its own case reports "MayBeExtra".
    /// </summary>
    private static string AdSceneName(RewardAdScene scene) {
        switch (scene) {
            case RewardAdScene.Game:
                return "Hints_Reward";
            case RewardAdScene.GameWrongWord:
                return "Free_Hint";
            case RewardAdScene.GameChapterDouble:
                return "Level_Reward";
            case RewardAdScene.Shop:
                return "Close_Shop";
            case RewardAdScene.Heart:
                return "Heart_buy";
            default:
                return "MayBeExtra";
        }
    }
    /// <summary>
    /// Reports GD.Level, except for GameChapterDouble which reports one less, e.g. 12 becomes 11.
    /// </summary>
    private static int AdLastLevel(RewardAdScene scene) {
        int lastLevel = LastLevel;
        if (scene == RewardAdScene.GameChapterDouble) {
            lastLevel = lastLevel - 1;
        }
        return lastLevel;
    }
    /// <summary>
    /// All three ad events share the level and type derivation above; only the watched event also
    /// carries the user layer name.
    /// </summary>
    public static void RewardAdWatched(RewardAdScene scene) {
        Log("WordGarden_WatchRewardAd", 2, 
            "Level", AdLastLevel(scene),
            "user", GD.UserLayer.Name,
            "type", AdSceneName(scene));
    }
    public static void RewardAdClicked(RewardAdScene scene) {
        Log("WordGarden_RewardBtn_Click", 2, 
            "Level", AdLastLevel(scene),
            "type", AdSceneName(scene));
    }
    public static void RewardAdPoped(RewardAdScene scene) {
        Log("WordGarden_ADPopups", 2, 
            "Level", AdLastLevel(scene),
            "type", AdSceneName(scene));
    }
    #endregion

    #region Level

    /// <summary>
    /// Sent only when the level at GD.Level is being played, because it goes through
    /// LogOnLastLevel.
    /// </summary>
    public static void LevelStart() {
        LogOnLastLevel("WordGarden_LevelIn", 1, 
            "Level", LastLevel);
    }

    /// <summary>
    /// Two events: the pass event is gated to the level at GD.Level, while the play-time event is
    /// always sent for the level played. PassWay is 0 when isCatchAll is true and 1 otherwise.
    /// </summary>
    public static void LevelSuccess(int second, bool isCatchAll) {
        LogOnLastLevel("WordGarden_LevelPass", 1, 
            "Level", LastLevel, "PassWay", (isCatchAll ? 0 : 1));
        Log("WordGarden_PlayTime", 8, 
            "Level", PlayLevel, "Time", second, "isFirst", PlayAgain);
    }

    /// <summary>
    /// Money values the hint stock in coins. With 100 coins, 2 Hint1 at price 50 and nothing else,
    /// Money is 200. CostMoney reports the usedCoins argument unchanged.
    /// </summary>
    public static void LevelSuccessCoin(int usedCoins) {
        int hasCoin = GD.Coin;
        // Each hint count is priced by its item config, 30201, 30301 and 30401 matching Hint1,
        // Hint2 and Hint3.
        hasCoin += GD.Hint1 * GD.ItemConfig(30201).item_price;
        hasCoin += GD.Hint2 * GD.ItemConfig(30301).item_price;
        hasCoin += GD.Hint3 * GD.ItemConfig(30401).item_price;
        Log("WordGarden_Player_Money", 6, "Level", PlayLevel, "Money", hasCoin, "isFree", IsFree, "isFirst", PlayAgain);
        Log("WordGarden_Player_CostMoney", 6, "Level", PlayLevel, "CostMoney", usedCoins, "isFree", IsFree, "isFirst", PlayAgain);
    }

    /// <summary>
    /// Reads level and replay state live from GD at call time, unlike the overload below.
    /// </summary>
    public static void LevelFailed(int catchedNum, int usedHint1, int usedHint2, int usedHint3, int wrongTotalNum, bool onEnd) {
        Log("WordGarden_Level_Fail", 11, 
            "Level", PlayLevel, 
            "num", catchedNum, 
            "hint1", usedHint1, 
            "hint2", usedHint2, 
            "SuperHint", usedHint3, 
            "Wrong", wrongTotalNum, 
            "isQuit", onEnd ? 1 : 0, 
            "isFirst", PlayAgain);
    }

    /// <summary>
    /// Takes every value from the recorded failure info, so it stays correct after GD has moved on.
    /// Wrong is totalRow minus correctRow (8 and 5 give 3), and isFirst compares the recorded
    /// levels.
    /// </summary>
    public static void LevelFailed(GameFailedInfo data) {
        Log("WordGarden_Level_Fail", 11,
            "Level", data.playLevel,
            "num", data.catchBf,
            "hint1", data.usedHint1,
            "hint2", data.usedHint2,
            "SuperHint", data.usedHint3,
            "Wrong", data.totalRow - data.correctRow,
            "isQuit", data.isGameFinish ? 1 : 0,
            "isFirst", data.lastLevel == data.playLevel ? 0 : 1);
    }

    /// <summary>
    /// Level comes from GD.Level, not the played level, so replays report the furthest level.
    /// </summary>
    public static void LevelCorrectWord(int num) {
        Log("WordGarden_complete_Right", 4, 
            "Level", LastLevel, 
            "num", num);
    }

    public static void WordWrong() {
        Log("WordGarden_complete_Wrong", 4, 
            "Level", LastLevel);
    }

    /// <summary>
    /// Item id picks both the event name suffix and the FTDSdk id: 30201 gives "WordGarden_Hint1"
    /// with 16, 30301 gives Hint2 with 17, 30401 gives SuperHint with 18.
    /// </summary>
    public static void UseHint(int itemId, int catchedNum, int cellPercent, int wrongCombo, bool isCostCoin) {
        string eventName;
        int id;
        switch(itemId) {
            case 30201:
            eventName = "Hint1";
            id = 16;
            break;
            case 30301:
            eventName = "Hint2";
            id = 17;
            break;
            case 30401:
            eventName = "SuperHint";
            id = 18;
            break;
            // Any other item id returns without logging.
            default:
            return;
        }
        Log("WordGarden_"+eventName, id, 
            "Level", PlayLevel, 
            "num", catchedNum, 
            "percent", cellPercent, 
            "wrongtime", wrongCombo, 
            "isCost", isCostCoin ? 1 : 0, 
            "isFree", IsFree, 
            "isFirst", PlayAgain);
    }

    public static void MoreMovePoped() {
        Log("WordGarden_MoveBuy_Show", 5, 
            "Level", PlayLevel, 
            "isFirst", PlayAgain);
    }

    /// <summary>
    /// numPoped is sent as "time"; the remaining fields are derived the same way as in
    /// MoreMovePoped plus the paid-user flag.
    /// </summary>
    public static void MoreMovePurchased(int numPoped) {
        Log("WordGarden_MoveBuy_Buy", 5, 
            "Level", PlayLevel, "time", numPoped, "isFree", IsFree, "isFirst", PlayAgain);
    }
    #endregion

    #region UI
    public static void SalePoped(int goodId) {
        Log("WordGarden_BuyTips", 15, 
            "Level", LastLevel,
            "Type", goodId);
    }
    public static void Clicked(string name) {
        Log("WordGarden_Hit", 7, 
            "Level", LastLevel, 
            "type", name);
    }
    /// <summary>
    /// type is 1 when isClick is true, else 0.
    /// </summary>
    public static void MoreHeartPoped(bool isClick) {
        Log("WordGarden_HeartBuy_Show", 9, 
            "Level", LastLevel, 
            "type", isClick ? 1 : 0);
    }
    public static void MoreHeartPurchased() {
        Log("WordGarden_HeartBuy_Buy", 9, 
            "Level", LastLevel, 
            "isFree", IsFree);
    }
    public static void ThemePurchased(int themeId) {
        Log("WordGarden_theme_buy", 10,
            "Level", LastLevel,
            "id", themeId);
    }
    /// <summary>
    /// Carries only the theme id, with no level field.
    /// </summary>
    public static void ThemeUsed(int themeId) {
        Log("WordGarden_theme_ues", 20,
            "id", themeId);
    }
    #endregion

    #region Tutorial
    /// <summary>
    /// Only the tutorial step number is sent.
    /// </summary>
    public static void Tutorial(int eventNum) {
        Log("WordGarden_New", 19, 
            "num", eventNum);
    }
    #endregion

    #region Card_BQ
    /// <summary>
    /// Posts the row as a JSON string in the "row" form field through the download manager. The
    /// optional callback gets true from the success handler and false from the error handler, and a
    /// null callback is skipped.
    /// </summary>
    private static void BQLog(JObject obj, Action<bool> callback = null) {
        GDDebug.PrintBQ("Send:" + obj["table"]);
        GDDebug.PrintBQ(obj.ToString());
        WWWForm form = new WWWForm();
        form.AddField("row", obj.ToString());
        AppFacade.Instance.GetDownloadManager().PostForm(
            "http://stats.example/wordput/insert/wordGarden",
            form,
            (InWwwText, InResponseData) => {
                GDDebug.PrintBQ("Success:" + InWwwText);
                callback?.Invoke(true);
            },
            (InErrorMsg) => {
                GDDebug.PrintBQ("Failure:" + InErrorMsg);
                callback?.Invoke(false);
            }
        );
    }

    #region Login and Install

    /// <summary>
    /// Session row with device id, version, user layer, GD.Level and the stored FB login flag
    /// turned into 1 or 0.
    /// </summary>
    public static void BQAppStart() {
        JObject obj = new JObject {
            ["table"] = "UserActiveNEW",
            ["userid"] = IronSourceAgent.GetDeviceId(),
            ["version"] = IronSourceAgent.GetVersionId(),
            ["userType"] = GD.UserLayer.Name,
            ["normalLevel"] = GD.Level,
            ["fbLand"] = CUtils.GetBoolPlayerPrefs("PlayerFaceBookLogined", false)?1:0
        };
        BQLog(obj);
    }

    /// <summary>
    /// Install row built from the conversion JSON. The callback, if any, receives the post result
    /// from BQLog.
    /// </summary>
    public static void BQAppInstall(string conversionData, Action<bool> callback) {
        string installTime = string.Empty;
        string mediaSource = string.Empty;
        string afStatus = string.Empty;
        string campaignId = string.Empty;
        string channel = string.Empty;
        // Any exception while parsing or reading the JSON, including a malformed string, is only
        // logged as a warning; fields not found stay empty strings.
        try {
            string val;
            var dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(conversionData);
            if (dic.TryGetValue("install_time", out val)) {
                installTime = val;
            }
            if (dic.TryGetValue("media_source", out val)) {
                mediaSource = val;
            }
            if (dic.TryGetValue("af_status", out val)) {
                afStatus = val;
            }
            if (dic.TryGetValue("campaign_id", out val)) {
                campaignId = val;
            }
            if (dic.TryGetValue("af_channel", out val)) {
                channel = val;
            }
        }catch (Exception e) {
            GDDebug.PrintWarning(e.Message);
        }
        // When no install_time was found, falls back to the stored first-time date, or
        // DateTime.Now if none is stored, formatted with the current culture.
        if (string.IsNullOrEmpty(installTime)) {
            installTime = UPlayerPrefs.GetDate("SYLARIO_UserLayer_FirstTime", DateTime.Now).ToString();
        }
        JObject obj = new JObject {
            ["table"] = "BaseData",
            ["userid"] = IronSourceAgent.GetDeviceId(),
            ["appid"] = Application.identifier,
            ["region"] = IronSourceAgent.GetNativeCountry(),
            ["firstVersion"] = IronSourceAgent.GetVersionId(),
            ["phoneModel"] = SystemInfo.deviceModel,
            ["systemLanguage"] = Application.systemLanguage.ToString(),
            ["phoneSystem"] = SystemInfo.operatingSystem,
            ["installTime"] = installTime,
            ["InstallationChannel"] = mediaSource,
            ["ChannelType"] = afStatus,
            ["CampaignId"] = campaignId,
            ["Channel"] = channel,
        };
        BQLog(obj, callback);
    }

    #endregion

    #region Use Coin or Hint
    /// <summary>
    /// Scene tag for rows. The Login scene gives "THEME" while SkinVideoDialog is open, else
    /// "login". GDMap gives "map". Any other scene gives "fail" while either fail dialog is open,
    /// else "normal".
    /// </summary>
    public static string GetBQScene() {
        string sceneName = SceneManager.GetActiveScene().name;
        if (sceneName.Equals("Login")) {
            if (SkinVideoDialog.IsOpen) {
                return "THEME";
            }else {
                return "login";
            }
        }else if (sceneName.Equals("GDMap")) {
            return "map";
        }else {
            //in game
            if (ButterFlyFailDialog.IsOpen || ButterFlyInGameRetryDialog.IsOpen) {
                return "fail";
            }else {
                return "normal";
            }
        }
    }
    /// <summary>
    /// Coin-paid hints map to hint1, hint2 or hint3 and free ones to hint101, hint102 or hint103.
    /// Unknown ids fall back to hint1.
    /// </summary>
    public static GDBQ_ItemType GetHintType(int itemId, bool isCostCoin) {
        GDBQ_ItemType type = GDBQ_ItemType.hint1;
        switch (itemId) {
            case 30201:
                type = isCostCoin ? GDBQ_ItemType.hint1 : GDBQ_ItemType.hint101;
                break;
            case 30301:
                type = isCostCoin ? GDBQ_ItemType.hint2 : GDBQ_ItemType.hint102;
                break;
            case 30401:
                type = isCostCoin ? GDBQ_ItemType.hint3 : GDBQ_ItemType.hint103;
                break;
        }

        return type;
    }
    /// <summary>
    /// Shared builder for HintConsumeNew rows. It snapshots current GD counts at call time, so
    /// callers that need a different coin value overwrite the field afterwards.
    /// </summary>
    private static JObject BaseBQUseCoinOrHint(GDBQ_ItemType type,int wrongCombo,int spendCoin) {
        JObject obj = new JObject {
            ["table"] = "HintConsumeNew",
            ["userid"] = IronSourceAgent.GetDeviceId(),
            ["version"] = IronSourceAgent.GetVersionId(),
            ["sceneName"] = GetBQScene(),
            ["levelNum"] = GD.Level,
            ["userType"] = GD.UserLayer.Name,
            ["hintType"] = type.ToString(),
            ["leftCoin"] = GD.Coin,
            ["leftHint1"] = GD.Hint1,
            ["leftHint2"] = GD.Hint2,
            ["leftHint3"] = GD.Hint3,
            ["endurance"] = wrongCombo,
            ["spendCoin"] = spendCoin,
        };
        return obj;
    }

    public static void BQUseCoinOrHint(GDBQ_ItemType type, int wrongCombo, int spendCoin) {
        JObject obj = BaseBQUseCoinOrHint(type, wrongCombo, spendCoin);
        BQLog(obj);
    }

    /// <summary>
    /// wrongCombo stays -1 unless a LevelMaster instance and its gamePtr both exist; the checks use
    /// Unity object truthiness, so destroyed objects also count as absent.
    /// </summary>
    public static void BQUseCoinForHeart(GDBQ_ItemType type, int spendCoin,int leftCoin) {
        int wrongCombo = -1;
        LevelMaster level = LevelMaster.instance;
        if (level && level.gamePtr) {
            wrongCombo = level.gamePtr.GetWrongCombo();
        }
        JObject obj = BaseBQUseCoinOrHint(type, wrongCombo, spendCoin);
        // Replaces the live coin count with the caller's value.
        obj["leftCoin"] = leftCoin;
        BQLog(obj);
    }
    #endregion

    #region Consume Coin
    /// <summary>
    /// coinItem is the enum's integer value plus one, so the first enum member is sent as 1.
    /// themeId defaults to -1 for non-theme spending.
    /// </summary>
    private static JObject BaseBQConsumeCoin(GDBQ_ItemType type) {
        JObject obj = new JObject {
            ["table"] = "CoinConsumeNew",
            ["userid"] = IronSourceAgent.GetDeviceId(),
            ["version"] = IronSourceAgent.GetVersionId(),
            ["sceneName"] = GetBQScene(),
            ["levelNum"] = GD.Level,
            ["userType"] = GD.UserLayer.Name,
            ["coinItem"] = (int)type + 1,
            ["themeId"] = -1,
            ["leftCoin"] = GD.Coin
        };
        return obj;
    }
    public static void BQConsumeCoin(GDBQ_ItemType type) {
        BQLog(BaseBQConsumeCoin(type));
    }
    /// <summary>
    /// Same row as BQConsumeCoin but reports the caller's coin count instead of GD.Coin.
    /// </summary>
    public static void BQConsumeCoinForHeart(GDBQ_ItemType type, int leftCoin) {
        JObject obj = BaseBQConsumeCoin(type);
        obj["leftCoin"] = leftCoin;
        BQLog(obj);
    }
    /// <summary>
    /// The hint1 type only seeds the base row; coinItem is then forced to 9 and themeId set.
    /// </summary>
    public static void BQConsumeCoinForTheme(int themeId) {
        JObject obj = BaseBQConsumeCoin(GDBQ_ItemType.hint1);
        obj["coinItem"] = 9;
        obj["themeId"] = themeId;
        BQLog(obj);
    }
    #endregion

    #region Ad
    /// <summary>
    /// Maps the store dialog's open source to the ad address; any source not listed reports
    /// game_iap_video.
    /// </summary>
    public static GDBQ_AdType GetShopAdType() {
        switch (StoreDialog.Source) {
            case StoreDialog.OpenSource.NormalHint:
                return GDBQ_AdType.game_hint1_video;
            case StoreDialog.OpenSource.SpecificHint:
                return GDBQ_AdType.game_hint2_video;
            case StoreDialog.OpenSource.MultiHint:
                return GDBQ_AdType.game_hint3_video;
            case StoreDialog.OpenSource.ButtterflyFail:
                return GDBQ_AdType.game_fail_video;
            case StoreDialog.OpenSource.BuyLife:
                return GDBQ_AdType.game_heart_video;
            default:
                return GDBQ_AdType.game_iap_video;
        }
    }

    /// <summary>
    /// Shared AdVideoComplete row, snapshotting counts, stored ad count and the current reward ad
    /// platform and id. reporttime uses DateTime.Now formatted with the current culture.
    /// </summary>
    private static JObject BaseBQADFinish(GDBQ_AdType type) {
        JObject obj = new JObject() {
                ["table"] = "AdVideoComplete",
                ["userid"] = IronSourceAgent.GetDeviceId(),
                ["version"] = IronSourceAgent.GetVersionId(),
                ["userType"] = GD.UserLayer.Name,
                ["address"] = type.ToString(),
                ["sceneName"] = GetBQScene(),
                ["levelNum"] = GD.Level,
                ["installdays"] = GD.UserLayer.InstallDay,
                ["onlinedays"] = LoginDay,
                ["leftCoin"] = GD.Coin,
                ["leftHint1"] = GD.Hint1,
                ["leftHint2"] = GD.Hint2,
                ["leftHint3"] = GD.Hint3,
                ["adcount"] = UPlayerPrefs.GetInt("SYLARIO_Log_ADCount", 0),
                ["platform"] = GDAd.RewardAdPlatform,
                ["placementid"] = GDAd.RewardAdId,
                ["reporttime"] = DateTime.Now.ToString(),
            };

        return obj;
    }

    public static void BQADFinish(GDBQ_AdType type) {
        JObject obj = BaseBQADFinish(type);
        BQLog(obj);
    }

    /// <summary>
    /// Reports the caller's coin value instead of the live one.
    /// </summary>
    public static void BQADFinishWithNewCoin(GDBQ_AdType type,int coin) {
        JObject obj = BaseBQADFinish(type);
        obj["leftCoin"] = coin;
        BQLog(obj);
    }

    /// <summary>
    /// Overrides the level and reports the matching stock as current count plus itemNum, e.g. 3
    /// Hint1 and itemNum 2 give leftHint1 5. 30101 adjusts coins, and unknown ids keep the snapshot
    /// unchanged.
    /// </summary>
    public static void BQADFinishFromWinDialog(GDBQ_AdType type, int level,int itemId,int itemNum) {
        JObject obj = BaseBQADFinish(type);
        obj["levelNum"] = level;
        switch (itemId) {
            case 30101:
                obj["leftCoin"] = GD.Coin + itemNum;
                break;
            case 30201:
                obj["leftHint1"] = GD.Hint1 + itemNum;
                break;
            case 30301:
                obj["leftHint2"] = GD.Hint2 + itemNum;
                break;
            case 30401:
                obj["leftHint3"] = GD.Hint3 + itemNum;
                break;
        }

        BQLog(obj);
    }
    /// <summary>
    /// Same field set as the completion row but written to the adVideoFail table.
    /// </summary>
    public static void BQADFailure(GDBQ_AdType type) {
        JObject obj = new JObject {
            ["table"] = "adVideoFail",
            ["userid"] = IronSourceAgent.GetDeviceId(),
            ["version"] = IronSourceAgent.GetVersionId(),
            ["userType"] = GD.UserLayer.Name,
            ["address"] = type.ToString(),
            ["sceneName"] = GetBQScene(),
            ["levelNum"] = GD.Level,
            ["installdays"] = GD.UserLayer.InstallDay,
            ["onlinedays"] = LoginDay,
            ["leftCoin"] = GD.Coin,
            ["leftHint1"] = GD.Hint1,
            ["leftHint2"] = GD.Hint2,
            ["leftHint3"] = GD.Hint3,
            ["adcount"] = UPlayerPrefs.GetInt("SYLARIO_Log_ADCount", 0),
            ["platform"] = GDAd.RewardAdPlatform,
            ["placementid"] = GDAd.RewardAdId,
            ["reporttime"] = DateTime.Now.ToString(),
        };
        BQLog(obj);
    }
    #endregion

    #region Reward
    /// <summary>
    /// Reward row with every amount at 0, order empty and payType "-1"; each caller overwrites only
    /// the fields it carries.
    /// </summary>
    private static JObject BaseBQReward(GDBQ_RewardType type) {
        JObject obj = new JObject {
            ["table"] = "getReward",
            ["userid"] = IronSourceAgent.GetDeviceId(),
            ["version"] = IronSourceAgent.GetVersionId(),
            ["sceneName"] = GetBQScene(),
            ["levelNum"] = GD.Level,
            ["userType"] = GD.UserLayer.Name,
            ["getHint1"] = 0,
            ["getHint2"] = 0,
            ["getHint3"] = 0,
            ["getCoins"] = 0,
            ["getRebirth"] = 0,
            ["getHeart"] = 0,
            ["source"] = type.ToString(),
            ["order"] = string.Empty,
            ["money"] = 0,
            ["payType"] = "-1",
        };
        return obj;
    }
    public static void BQRewardCoin(GDBQ_RewardType type,int coin) {
        JObject obj = BaseBQReward(type);
        obj["getCoins"] = coin;
        BQLog(obj);
    }

    /// <summary>
    /// Item id picks the field: 30101 coins, 30201 to 30401 the three hints. Unknown ids send a row
    /// with all amounts still 0.
    /// </summary>
    public static void BQRewardItem(GDBQ_RewardType type,int itemId, int itemNum) {
        JObject obj = BaseBQReward(type);
        switch (itemId) {
            case 30101:
                obj["getCoins"] = itemNum;
                break;
            case 30201:
                obj["getHint1"] = itemNum;
                break;
            case 30301:
                obj["getHint2"] = itemNum;
                break;
            case 30401:
                obj["getHint3"] = itemNum;
                break;
        }
        BQLog(obj);
    }
    public static void BQRewardMove(GDBQ_RewardType type,int move) {
        JObject obj = BaseBQReward(type);
        obj["getRebirth"] = move;
        BQLog(obj);
    }
    public static void BQRewardHeart(GDBQ_RewardType type, int heart) {
        JObject obj = BaseBQReward(type);
        obj["getHeart"] = heart;
        BQLog(obj);
    }
    /// <summary>
    /// Fills every amount, order id and pay type at once; money is cent times 0.01 as a double, so
    /// 499 becomes 4.99.
    /// </summary>
    public static void BQRewardShop(GDBQ_RewardType type,int coin,int hint1,int hint2,int hint3, int cent,GDBQ_ShopType shopType,string orderId) {
        JObject obj = BaseBQReward(type);
        obj["getHint1"] = hint1;
        obj["getHint2"] = hint2;
        obj["getHint3"] = hint3;
        obj["getCoins"] = coin;
        obj["order"] = orderId;
        obj["money"] = cent * 0.01;
        obj["payType"] = shopType.ToString();
        BQLog(obj);
    }
    #endregion

    
    #region IAP
    /// <summary>
    /// Default items map to normal, and packages and time gifts to their sale or non-sale variants.
    /// Unknown types also give normal.
    /// </summary>
    public static GDBQ_ShopType GetShopType(int goodType, bool isSale) {
        GDBQ_ShopType type = GDBQ_ShopType.normal;
        switch (goodType) {
            case (int)GDIAP.IAPType.Default:
                type = GDBQ_ShopType.normal;
                break;
            case (int)GDIAP.IAPType.ComboPackage:
                type = isSale ? GDBQ_ShopType.sale_package : GDBQ_ShopType.package;
                break;
            case (int)GDIAP.IAPType.TimeGift:
                type = isSale ? GDBQ_ShopType.sale_timeGift : GDBQ_ShopType.timeGift;
                break;
        }
        return type;
    }

    /// <summary>
    /// leftCoin is the coin count from before the purchase, while buyLeftCoin and the hint fields
    /// read the live GD values. orderType is 0 when isValidate is true and 1 otherwise.
    /// </summary>
    public static void BQPurchased(GDBQ_ShopType type, GDValidateRecord data,int cent, string platform,bool isValidate) {
        JObject obj = new JObject {
                ["table"] = "UserBuyNew",
                ["userid"] = IronSourceAgent.GetDeviceId(),
                ["buyItem"] = data.goodId.ToString(),
                ["buyLevel"] = GD.Level,
                ["leftCoin"] = data.coinBefore,
                ["userFirstType"] = GD.UserLayer.FirstName,
                ["userType"] = GD.UserLayer.Name,
                ["money"] = cent * 0.01,
                ["leftHint1"] = GD.Hint1,
                ["leftHint2"] = GD.Hint2,
                ["leftHint3"] = GD.Hint3,
                ["buyLeftCoin"] = GD.Coin,
                ["installDays"] = GD.UserLayer.InstallDay,
                ["payDay"] = data.payDayPass,
                ["payTimes"] = GD.UserLayer.PayCount,
                ["sceneName"] = GetBQScene(),
                ["levelNum"] = GD.Level,
                ["payType"] = type.ToString(),
                ["order"] = data.orderId,
                ["orderInformation"] = data.payload,
                ["platform"] = platform,
                ["orderType"] = isValidate?0:1,
                ["orderCreateTime"] = DateTime.Now.ToString(),
            };
        BQLog(obj);
    }
    #endregion

    #region
    /// <summary>
    /// Payment row with device, app and FB app ids; email is always empty and money is cents
    /// converted to units.
    /// </summary>
    public static void BQToPay(int cent) {
        JObject obj = new JObject {
            ["table"] = "UserPayInfo",
            ["deviceId"] = IronSourceAgent.GetDeviceId(),
            ["version"] = IronSourceAgent.GetVersionId(),
            ["appid"] = Application.identifier,
            ["platForm"] = Application.platform.ToString(),
            ["fbId"] = FB.AppId,
            ["email"] = string.Empty,
            ["money"] = cent * 0.01,
        };
        BQLog(obj);
    }
    #endregion

    #region Level Pass
    /// <summary>
    /// Row for a finished level. On success the pass fields are filled and the fail fields get -1,
    /// and on failure the reverse.
    /// </summary>
    public static void BQLevelOver(int second, bool isSuccess, bool isFinish, int totalRow,int correctRow,int catchRow, int bonusNum, int leftMove, int catchBf,int allBf,int rowBf,int hintBf) {
        // Worked case: success with allBf 10 and catchBf 7 gives passType 0 and passButterfly 3;
        // catching all 10 gives passType 1. conjunction is totalRow plus bonusNum and catchWord is
        // correctRow minus catchRow.
        JObject obj = new JObject {
            ["table"] = "LevelPass",
            ["userid"] = IronSourceAgent.GetDeviceId(),
            ["sceneName"] = GetBQScene(),
            ["level"] = GD.Level,
            ["version"] = IronSourceAgent.GetVersionId(),
            ["userType"] = GD.UserLayer.Name,
            ["leftCoin"] = GD.Coin,
            ["leftHint1"] = GD.Hint1,
            ["leftHint2"] = GD.Hint2,
            ["leftHint3"] = GD.Hint3,
            ["playTimes"] = second,
            ["bonusWord"] = bonusNum,
            ["conjunction"] = totalRow + bonusNum,
            ["passType"] = isSuccess ? (catchBf == allBf? 1 : 0) : -1,
            ["passMove"] = isSuccess ? leftMove : -1,
            ["passButterfly"] = isSuccess ? (allBf - catchBf) : -1,
            ["failType"] = isSuccess ? -1 : (isFinish ? 1 : 0),
            ["leftButterfly"] = isSuccess ? -1 : (allBf - catchBf),
            ["leftMoves"] = isSuccess ? -1 : leftMove,
            ["catchButterfly"] = rowBf,
            ["catchWord"] = correctRow - catchRow,
            ["hintButterfly"] = hintBf,
            ["isFirst"] = GD.Level == GD.CurrentLevel ? 0 : 1,
            ["reLevel"] = GD.CurrentLevel,
        };

        BQLog(obj);
    }

    /// <summary>
    /// Failure-only variant: all pass fields are fixed at -1 and every other value comes from the
    /// recorded info rather than live GD state.
    /// </summary>
    public static void BQLevelOver(GameFailedInfo data) {
        JObject obj = new JObject {
            ["table"] = "LevelPass",
            ["userid"] = IronSourceAgent.GetDeviceId(),
            ["sceneName"] = data.bqScene,
            ["level"] = data.lastLevel,
            ["version"] = IronSourceAgent.GetVersionId(),
            ["userType"] = data.userLayer,
            ["leftCoin"] = data.leftCoin,
            ["leftHint1"] = data.leftHint1,
            ["leftHint2"] = data.leftHint2,
            ["leftHint3"] = data.leftHint3,
            ["playTimes"] = data.playTime,
            ["bonusWord"] = data.bonusWord,
            ["conjunction"] = data.totalRow + data.bonusWord,
            ["passType"] = -1,
            ["passMove"] = -1,
            ["passButterfly"] = -1,
            ["failType"] = data.isGameFinish ? 1 : 0,
            ["leftButterfly"] = data.allBf- data.catchBf,
            ["leftMoves"] = data.moves,
            ["catchButterfly"] = data.rowCatchBf,
            ["catchWord"] = data.correctRow - data.catchRow,
            ["hintButterfly"] = data.hintCatchBf,
            ["isFirst"] = data.lastLevel == data.playLevel ? 0 : 1,
            ["reLevel"] = data.playLevel,
        };

        BQLog(obj);
    }

    #endregion
    #endregion

    #region FB Log
    /// <summary>
    /// Only levels 30, 50 and 70 fire an event, each mapped to a different FB standard event name;
    /// any other level does nothing.
    /// </summary>
    public static void FBLevelPass(int level) {
        if(level == 30) {
            GDDebug.Print("FBPB LevelPass 30");
            FB.LogAppEvent(AppEventName.AchievedLevel, null, new Dictionary<string, object>() {
                { "Level", 30 }
            });
        } else if (level == 50) {
            GDDebug.Print("FBPB LevelPass 50");
            FB.LogAppEvent(AppEventName.CompletedRegistration, null, new Dictionary<string, object>() {
                { "Level", 50 }
            });
        } else if (level == 70) {
            GDDebug.Print("FBPB LevelPass 70");
            FB.LogAppEvent(AppEventName.AddedPaymentInfo, null, new Dictionary<string, object>() {
                { "Level", 70 }
            });
        }
    }

    /// <summary>
    /// Only 15 and 30 minutes fire an event; the 30-minute event also carries GD.Level.
    /// </summary>
    public static void FBPlayTimeOnFirstDay(int min) {
        if(min == 15) {
            GDDebug.Print("FBPB FirstDay 15min");
            FB.LogAppEvent(AppEventName.InitiatedCheckout, null, new Dictionary<string, object>() {
                { "Time", "15min" }
            });
        } else if(min == 30) {
            GDDebug.Print("FBPB FirstDay 30min");
            FB.LogAppEvent(AppEventName.AddedToCart, null, new Dictionary<string, object>() {
                { "Time", "30min" },
                { "Level", GD.Level }
            });
        }
    }

    /// <summary>
    /// Fires unconditionally with a fixed Num of 5 and the current GD.Level.
    /// </summary>
    public static void FBPayTo5() {
        GDDebug.Print("FBPB TotalPay 5");
        FB.LogAppEvent(AppEventName.SpentCredits, null, new Dictionary<string, object>() {
            { "Num", 5 },
            { "Level", GD.Level }
        });
    }

    /// <summary>
    /// Only days 2 and 7 fire an event, each with the current GD.Level; other days do nothing.
    /// </summary>
    public static void FBUserRemain(int day) {
        if(day == 2) {
            GDDebug.Print("FBPB UserRemain 2");
            FB.LogAppEvent(AppEventName.UnlockedAchievement, null, new Dictionary<string, object>() {
                { "Day", 2 },
                { "Level", GD.Level }
            });
        } else if(day == 7) {
            GDDebug.Print("FBPB UserRemain 7");
            FB.LogAppEvent(AppEventName.ViewedContent, null, new Dictionary<string, object>() {
                { "Day", 7 },
                { "Level", GD.Level }
            });
        }
    }
    #endregion

}
