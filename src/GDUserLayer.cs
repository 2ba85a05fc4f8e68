/*
 * Assigns the player to a numbered layer and exposes that layer's row from Data/user_class, which
 * sets rewarded, interstitial and banner ad limits and in-game sale popups. The layer starts from
 * the install campaign (1002 when it contains "lowiap", else 1003) and is checked again by
 * CheckLayer after purchases, shop opens, coin spending, level wins and conversion data, using
 * thresholds from Data/user_config. Counters and the layer live in a UserRecord serialized to
 * player prefs after each change, while ad cooldown timestamps are kept in memory only. InitConfig
 * and LoadRecord must run before LoadUserInfo, because Info is chosen by Record.layer.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Newtonsoft.Json;

public class GDUserLayer {
    /// <summary>
    /// One row of Data/user_class, filled by JSON deserialization through these field names.
    /// </summary>
    private class LayerTextData {
        public int class_id;
        public string class_name;
        public int ingame_ad, iap_ad, double_ad, heart_ad, wrong_ad, bonus_ad;
        public int inspiring_ad_coin, inspiring_levels, inspiring_ad_cd, inspiring_ad_cycle,
            inspiring_ad_num, heart_video_per_day, wrong_video_per_day, need_wrong_times;
        public int insert_ad, insert_levels, insert_ad_frequency, insert_ad_cd, insert_ad_cycle, insert_ad_num;
        public int banner_ad, banner_levels;
        public string purchase_pack;
        public int if_popup_purchase, popup_purchase_levels, popup_per_levels, need_lower_coin,
            cost_hint1, cost_hint2, cost_superhint;
        public string recommend_pack;
    }

    /// <summary>
    /// Values from Data/user_config keyed by the fixed names in InitConfig; pay thresholds are
    /// whole units that GetLayer multiplies by 100.
    /// </summary>
    private Dictionary<string, int> config;
    /// <summary>
    /// Empty until SetConversionData sets it, so a brand-new record starts in layer 1003.
    /// </summary>
    private string campaign = String.Empty;
    /// <summary>
    /// Set once the record came from prefs or conversion data has fixed the first layer; after
    /// that, SetConversionData no longer rewrites the starting layer.
    /// </summary>
    private bool isLoadRecord;

    /// <summary>
    /// Persisted per-player state. A new record leaves its reward and insert times at
    /// DateTime.MinValue, and pay_last_time at MinValue means the player never paid.
    /// </summary>
    private class UserRecord {
        public int total_cent;

        public string first_layer_name;
        public int layer;
        public DateTime layer_start_time;
        public int layer_finish_level;

        public DateTime pay_last_time;
        public int pay_count;

        public int u1002_open_shop, u1002_consume_coin, u1002_finish_level;

        public DateTime reward_last_time;
        public int reward_game_num, reward_wrong_num, reward_heart_num;

        public DateTime insert_last_time;
        public int insert_num;
    }
    private UserRecord Record;
    private LayerTextData Info;


    /// <summary>
    /// Kept in memory only, so no ad cooldown carries over a restart.
    /// </summary>
    private DateTime lastRewardTime = DateTime.MinValue;
    private DateTime lastInsertTime = DateTime.MinValue;

    // 初始化相关
    public GDUserLayer() {
        // 读取记录
        if ( !UPlayerPrefs.HasKey("SYLARIO_UserLayer_FirstTime") ) {
            // Install time is written once and read by InstallDay and GetFirstInPassSecond.
            UPlayerPrefs.SetDate("SYLARIO_UserLayer_FirstTime", DateTime.Now);
        }

        InitConfig();
        LoadRecord();

        // 读取用户分层数据
        LoadUserInfo();

        // 读取游戏内折扣数据
        SaleData = JsonConvert.DeserializeObject<UserSaleInGameData>(UPlayerPrefs.GetString("SYLARIO_Sale_InGameData", String.Empty));
        if ( SaleData == null ) {
            SaleData = new UserSaleInGameData();
        }
    }

    public string Name {
        get {
            return Info.class_name;
        }
    }

    public string FirstName {
        get {
            return Record.first_layer_name;
        }
    }

    // 充值额
    public int TotalCent {
        get {
            return Record.total_cent;
        }
    }

    // 获取观看广告奖励金币
    public int RewardAdCoin {
        get {
            return Info.inspiring_ad_coin;
        }
    }

    public int InstallDay {
        get {
            DateTime firstTime = UPlayerPrefs.GetDate("SYLARIO_UserLayer_FirstTime", DateTime.MinValue);
            // The install day counts as day 1.
            return (GD.CompareDays(DateTime.Now, firstTime) + 1);
        }
    }

    public int PayDayPass {
        get {
            if ( Record.pay_last_time == DateTime.MinValue ) {
                return -1;
            }
            return GD.CompareDays(DateTime.Now, Record.pay_last_time);
        }
    }

    public int PayCount {
        get {
            return Record.pay_count;
        }
    }

    // 命令行测试用
    public string DebugGame {
        get {
            return Record.reward_game_num + "/" + Info.inspiring_ad_num;
        }
    }

    public string DebugHeart {
        get {
            return Record.reward_heart_num + "/" + Info.heart_video_per_day;
        }
    }

    public string DebugWrong {
        get {
            return Record.reward_wrong_num + "/" + Info.wrong_video_per_day;
        }
    }

    public string DebugCD {
        get {
            // Seconds left in the rewarded-ad cooldown, clamped at 0.
            return Mathf.Max(0, (int)(Info.inspiring_ad_cd - (DateTime.Now - lastRewardTime).TotalSeconds)).ToString();
        }
    }

    private void Print(string msg) {
        GDDebug.PrintUserLayer(msg);
    }

    private void InitConfig() {
        // Entries in user_config are mapped to these names by position, each through its "value"
        // field, so the asset must list twelve entries in this order; an extra entry would index
        // past this array.
        string[] lst = new string[12] {
            "u1003_1_sec", "u1003_1_num", "u1003_2_sec",
            "u1002_1_sec",
            "u1002_21_sec", "u1002_21_num",
            "u1002_22_sec", "u1002_22_num",
            "u1002_23_sec", "u1002_23_num",
            "threshold_pay_low", "threshold_pay_high"
        };
        TextAsset asset = GD.Load<TextAsset>("Data/user_config");
        var lstConfig = JsonConvert.DeserializeObject<Dictionary<string, int>[]>(asset.text);
        config = new Dictionary<string, int>();
        for ( int i = 0; i < lstConfig.Length; i++ ) {
            config.Add(lst[i], lstConfig[i]["value"]);
        }
    }

    // 读取记录
    private void LoadRecord() {
        // 恢复记录
        string layerRecord = UPlayerPrefs.GetString("SYLARIO_UserLayer_Record", String.Empty);
        Record = JsonConvert.DeserializeObject<UserRecord>(layerRecord);
        // 初始化记录
        if ( Record == null ) {
            int layer = GetOriginLayer();
            Record = new UserRecord {
                first_layer_name = GetLayerName(layer),
                layer = layer,
                layer_start_time = DateTime.Now,
                pay_last_time = DateTime.MinValue,
                pay_count = 0,
            };
        }
        else {
            isLoadRecord = true;
        }
    }

    private void LoadUserInfo() {
        TextAsset asset = GD.Load<TextAsset>("Data/user_class");
        var lstInfo = JsonConvert.DeserializeObject<LayerTextData[]>(asset.text);
        foreach ( var info in lstInfo ) {
            // If several rows share the class_id, the last one wins; if none match, Info keeps its
            // previous value.
            if ( info.class_id == Record.layer ) {
                this.Info = info;
            }
        }
    }

    private string GetLayerName(int layer) {
        // Parses the asset again on each call and returns the first matching name, or an empty
        // string.
        TextAsset asset = GD.Load<TextAsset>("Data/user_class");
        var lstInfo = JsonConvert.DeserializeObject<LayerTextData[]>(asset.text);
        foreach ( var info in lstInfo ) {
            if ( info.class_id == layer ) {
                return info.class_name;
            }
        }
        return string.Empty;
    }

    private void SaveRecord() {
        string json = JsonConvert.SerializeObject(Record);
        UPlayerPrefs.SetString("SYLARIO_UserLayer_Record", json);
    }

    // 计算初始化分层
    private int GetOriginLayer() {
        // Recomputed from the current campaign on each call, so it changes once conversion data
        // arrives.
        if ( campaign.ToLower().Contains("lowiap") ) {
            return 1002;
        }
        return 1003;
    }

    private int GetLayerPassSecond() {
        return (int)(DateTime.Now - Record.layer_start_time).TotalSeconds;
    }

    private int GetFirstInPassSecond() {
        DateTime firstTime = UPlayerPrefs.GetDate("SYLARIO_UserLayer_FirstTime", DateTime.MinValue);
        return (int)(DateTime.Now - firstTime).TotalSeconds;
    }

    // 检查当前该是哪个分组
    private int GetLayer() {
        // 先检查充值
        if ( Record.total_cent > config["threshold_pay_high"] * 100 ) {
            Print(String.Format("-- (Pay) {0} > {1}", Record.total_cent, config["threshold_pay_high"] * 100));
            return 2002;
        }
        if ( Record.total_cent > config["threshold_pay_low"] * 100 ) {
            Print(String.Format("-- (Pay) {0} > {1}", Record.total_cent, config["threshold_pay_low"] * 100));
            return 2001;
        }

        // Seconds since entering the current layer; CheckLayer resets this clock on every change.
        int sec = GetLayerPassSecond();

        // 1003判定
        if ( Record.layer == 1003 ) {
            Print(String.Format("-- (1003_2 Sec) {0} >= {1}", sec, config["u1003_2_sec"]));
            if (sec >= config["u1003_2_sec"]) {
                return 1002;
            }
            Print(String.Format("-- (1003_1 Sec) {0} >= {1}", sec, config["u1003_1_sec"]));
            if (sec >= config["u1003_1_sec"]) {
                Print(String.Format("-- (1003_1 Level) {0} <= {1}", Record.layer_finish_level, config["u1003_1_num"]));
                if (Record.layer_finish_level <= config["u1003_1_num"]) {
                    return 1002;
                }
            }
        }

        // 1002判定
        if ( Record.layer == 1002 ) {
            // From 1002, reaching u1002_1_sec moves to 1001; before that, a lowiap-origin player
            // whose shop opens, coins spent or levels won reach their limit goes to 1003.
            Print(String.Format("-- (1002_1 Sec) {0} >= {1}", sec, config["u1002_1_sec"]));
            if (sec >= config["u1002_1_sec"]) {
                return 1001;
            }
            if (GetOriginLayer() == 1002) {

                // 上面所有情况吻合后, 如果有以下行为之一, 则回到防溢出版
                Print(String.Format("-- (1002 Origin)"));

                if (Record.u1002_open_shop >= config["u1002_21_num"]
                  || Record.u1002_consume_coin >= config["u1002_22_num"]
                  || Record.u1002_finish_level >= config["u1002_23_num"])
                {
                    return 1003;
                }

            }
        }

        // When no rule matches, the current layer is kept; 1001, 2001 and 2002 change only through
        // the pay thresholds.
        return Record.layer;
    }

    private void CheckLayer() {
        int layer = GetLayer();
        // A change resets the layer clock and the 1003 level count, saves, and reloads Info for
        // the new layer, while an unchanged layer writes nothing.
        if (Record.layer != layer) {
            Record.layer = layer;
            Record.layer_start_time = DateTime.Now;
            Record.layer_finish_level = 0;
            SaveRecord();
            LoadUserInfo();
            Print("Changed To " + layer);
        }
        else {
            Print("Hold " + layer);
        }
    }

    // 在Appsflyer读取获取数据后设置
    public void SetConversionData(string conversionData) {
        var lstConversion = JsonConvert.DeserializeObject<Dictionary<string, string>>(conversionData);
        string value;
        // A null payload or one without a campaign key keeps the current campaign.
        if ( lstConversion != null && lstConversion.TryGetValue("campaign", out value) ) {
            campaign = value;
        }

        Print("Campaign: " + this.campaign);
        // Only when no stored record existed is the starting layer recomputed and saved; later
        // calls only check the layer again.
        if (!isLoadRecord) {
            int layer = GetOriginLayer();
            Record.first_layer_name = GetLayerName(layer);
            Record.layer = layer;
            Record.layer_start_time = DateTime.Now;
            SaveRecord();
            LoadUserInfo();
            Print("Set First " + Record.layer);
            isLoadRecord = true;
        }
        CheckLayer();
    }

    // 记录购买金额
    public void OnPurchaseSuccess(int cent) {
        Print("Buy: " + cent);
        // The amount is in cents and feeds the pay thresholds in GetLayer.
        Record.total_cent += cent;
        Record.pay_last_time = DateTime.Now;
        Record.pay_count++;
        SaveRecord();

        CheckLayer();
    }

    public void OnOpenShop() {
        Print("ClickShop");
        // Shop opens count only for lowiap-origin players and only within u1002_21_sec seconds of
        // install, and each counted open may trigger the move to 1003.
        if (GetOriginLayer() == 1002) {
            Print(String.Format("-- (Sec) {0} < {1}", GetFirstInPassSecond(), config["u1002_21_sec"]));
            if (GetFirstInPassSecond() < config["u1002_21_sec"]) {
                Record.u1002_open_shop++;
                SaveRecord();
                Print(String.Format("-- (Count) {0}/{1} ", Record.u1002_open_shop, config["u1002_21_num"]));
                CheckLayer();
            }
        }
    }

    public void OnConsumeCoin(int coins) {
        Print("ConsumeCoin " + coins);
        // Same window rule as OnOpenShop, but it adds the coin amount and uses the u1002_22
        // settings.
        if (GetOriginLayer() == 1002) {
            Print(String.Format("-- (Sec) {0} < {1}", GetFirstInPassSecond(), config["u1002_22_sec"]));
            if (GetFirstInPassSecond() < config["u1002_22_sec"]) {
                Record.u1002_consume_coin += coins;
                SaveRecord();
                Print(String.Format("-- (Coin) {0}/{1} ", Record.u1002_consume_coin, config["u1002_22_num"]));
                CheckLayer();
            }
        }
    }

    // 统计通关关卡数
    public void OnLevelSuccess() {
        Print("LevelSuccess");

        // Both branches can run on one win: the 1003 count feeds the u1003_1_num rule, and the
        // count since install feeds u1002_23_num.
        if ( Record.layer == 1003 ) {
            Record.layer_finish_level++;
            SaveRecord();
            Print(String.Format("-- (1003 Level) {0}/{1} ", Record.layer_finish_level, config["u1003_1_num"]));
            CheckLayer();
        }

        if (GetOriginLayer() == 1002) {
            Print(String.Format("-- (Sec) {0} < {1}", GetFirstInPassSecond(), config["u1002_23_sec"]));
            if (GetFirstInPassSecond() < config["u1002_23_sec"]) {
                Record.u1002_finish_level++;
                SaveRecord();
                Print(String.Format("-- (1002 Level) {0}/{1} ", Record.u1002_finish_level, config["u1002_23_num"]));
                CheckLayer();
            }
        }
    }

    public void OnDayChanged() {
        // Resets the daily sale popup count that TryShowSale caps at three.
        UPlayerPrefs.SetInt("SYLARIO_Sale_Num", 0);
        CheckAdTime();
    }

    public int[] GetShopPackages() {
        // purchase_pack holds a JSON array of good IDs for the current layer.
        return JsonConvert.DeserializeObject<int[]>(Info.purchase_pack);
    }

    private void CheckAdTime() {
        bool isChange = false;

        // Cycles are seconds turned into whole days by integer division: 86400 gives 1, 172800
        // gives 2, and anything under 86400 gives 0, so those counters reset whenever the day
        // difference is 0 or more.
        int rewardCycle = Info.inspiring_ad_cycle / 86400;
        if ( GD.CompareDays(DateTime.Now, Record.reward_last_time) >= rewardCycle ) {
            Record.reward_last_time = DateTime.Now;
            Record.reward_game_num = 0;
            Record.reward_wrong_num = 0;
            Record.reward_heart_num = 0;
            isChange = true;
        }

        int insertCycle = Info.insert_ad_cycle / 86400;
        if ( GD.CompareDays(DateTime.Now, Record.insert_last_time) >= insertCycle ) {
            Record.insert_last_time = DateTime.Now;
            Record.insert_num = 0;
            isChange = true;
        }

        if ( isChange ) {
            SaveRecord();
        }
    }

    public bool CanShowRewardAd(RewardAdScene scene) {
        // Requires GD.Level above inspiring_levels; the chapter-double scene then depends only on
        // double_ad, skipping the cooldown and counters.
        if (GD.Level < Info.inspiring_levels + 1) {
            return false;
        }
        if (scene == RewardAdScene.GameChapterDouble) {
            return Info.double_ad == 1;
        }

        // The cooldown is measured from the in-memory lastRewardTime.
        if ((DateTime.Now - lastRewardTime).TotalSeconds < Info.inspiring_ad_cd) {
            return false;
        }

        switch ( scene ) {
            case RewardAdScene.Game:
                return Info.ingame_ad == 1 && Record.reward_game_num < Info.inspiring_ad_num;
            case RewardAdScene.GameWrongWord:
                return Info.wrong_ad == 1 && Record.reward_wrong_num < Info.wrong_video_per_day;
            case RewardAdScene.Shop:
                // Shop and ExtraWord share the Game counter and limit, each with its own on/off
                // switch.
                return Info.iap_ad == 1 && Record.reward_game_num < Info.inspiring_ad_num;
            case RewardAdScene.Heart:
                return Info.heart_ad == 1 && Record.reward_heart_num < Info.heart_video_per_day;
            case RewardAdScene.ExtraWord:
                return Info.bonus_ad == 1 && Record.reward_game_num < Info.inspiring_ad_num;
            default:
                // Unlisted scenes are allowed once the cooldown has passed.
                return true;
        }
    }

    public void ShowRewardAd(RewardAdScene scene) {
        // The ad count goes up for every scene, including scenes that return in the default case.
        int count = UPlayerPrefs.GetInt("SYLARIO_Log_ADCount", 0);
        UPlayerPrefs.SetInt("SYLARIO_Log_ADCount", count + 1);

        switch ( scene ) {
            case RewardAdScene.Game:
            case RewardAdScene.Shop:
            case RewardAdScene.ExtraWord:
                Record.reward_game_num++;
                break;
            case RewardAdScene.GameWrongWord:
                Record.reward_wrong_num++;
                break;
            case RewardAdScene.Heart:
                Record.reward_heart_num++;
                break;
            default:
                // Unlisted scenes, GameChapterDouble among them, neither save the record nor start
                // the cooldown.
                return;
        }
        SaveRecord();
        lastRewardTime = DateTime.Now;
    }
    
    public bool SatisfyWrongCondition(int num) {
        // True when coins are at most 100 and num is a multiple of need_wrong_times at or above
        // it: with 3, both 3 and 6 pass and 4 fails. Mathf.Max keeps the modulo valid when
        // need_wrong_times is 0, which lets every non-negative num pass.
        return GD.Coin <= 100 && num >= Info.need_wrong_times && num % Mathf.Max(1, Info.need_wrong_times) == 0;
    }

    public bool CanShowInsertAd() {
        if ( Info.insert_ad == 0 ) {
            return false;
        }

        // Offset from the first eligible level, with an ad every insert_ad_frequency+1 levels:
        // with insert_levels 5 and frequency 2, levels 6, 9 and 12 qualify.
        int level = GD.Level - (Info.insert_levels + 1);
        if (level < 0 || level % (Info.insert_ad_frequency + 1) != 0) {
            return false;
        }
        if ((DateTime.Now - lastInsertTime).TotalSeconds < Info.insert_ad_cd) {
            return false;
        }
        // Capped per cycle by insert_num, which CheckAdTime resets.
        return Record.insert_num < Info.insert_ad_num;
    }

    public void ShowInsertAd() {
        Record.insert_num++;
        SaveRecord();
        lastInsertTime = DateTime.Now;
    }

    public bool CanShowBannerAd() {
        // Banners show only while GD.Level is at most banner_levels.
        return Info.banner_ad == 1 && GD.Level < Info.banner_levels + 1;
    }

    #region 游戏中折扣包/首页折扣推荐
    /// <summary>
    /// Sale trigger state, saved on every change; isCoinLow stays true once set, until
    /// ClearSaleData.
    /// </summary>
    private class UserSaleInGameData {
        public bool isCoinLow;
        public int usedHint1ByCoin;
        public int usedHint2ByCoin;
        public int usedHint3ByCoin;
    }
    private UserSaleInGameData SaleData;

    public void ClearSaleData() {
        SaleData = new UserSaleInGameData();
        // The fresh state starts coin-low if coins are already below need_lower_coin.
        SaleData.isCoinLow = GD.Coin < Info.need_lower_coin;
        UPlayerPrefs.SetString("SYLARIO_Sale_InGameData", JsonConvert.SerializeObject(SaleData));
    }

    public void CheckSaleData(int itemId) {
        // These are the same item IDs the purchaser reads as hint counts; any other ID only
        // refreshes isCoinLow.
        switch ( itemId ) {
            case 30201:
                SaleData.usedHint1ByCoin++;
                break;
            case 30301:
                SaleData.usedHint2ByCoin++;
                break;
            case 30401:
                SaleData.usedHint3ByCoin++;
                break;
        }
        SaleData.isCoinLow = SaleData.isCoinLow || GD.Coin < Info.need_lower_coin;
        UPlayerPrefs.SetString("SYLARIO_Sale_InGameData", JsonConvert.SerializeObject(SaleData));
    }

    public bool TryShowSale(Action<int> callback) {
        Print("Try Sale");
        Print(String.Format("-- Limit:{0} Level:{1}>{2}", Info.if_popup_purchase == 1, GD.Level, Info.popup_purchase_levels));
        // Popups need the feature switched on and GD.Level above popup_purchase_levels.
        if ( Info.if_popup_purchase == 0 || GD.Level <= Info.popup_purchase_levels ) {
            return false;
        }

        bool should = false;
        int sale_num = UPlayerPrefs.GetInt("SYLARIO_Sale_Num", 0);
        // Sale_Level defaults to 1 before any popup. With popup_purchase_levels 10 and
        // popup_per_levels 3, level 11 fires and the next popup can fire from level 14.
        int sale_level = UPlayerPrefs.GetInt("SYLARIO_Sale_Level", 1);
        Print(String.Format("-- Num:{0}/3, Level:{1}>={2}+{3}", sale_num, GD.Level, sale_level, Info.popup_per_levels));
        // 需要满足上限和等级递增
        if ( sale_num < 3 && GD.Level - sale_level >= Info.popup_per_levels ) {
            // 第一级，解锁关卡
            if ( GD.Level == Info.popup_purchase_levels + 1 ) {
                Print("-- StartLevel: " + GD.Level);
                should = true;
            }
            // 第二级，游戏币不足；或者使用了n次hint
            else {
                Print(String.Format("-- CoinIsLow:{0}, hint1:{1}>={2}, hint2:{3}>={4}, hint3:{5}>={6}",
                    SaleData.isCoinLow, SaleData.usedHint1ByCoin, Info.cost_hint1, SaleData.usedHint2ByCoin, Info.cost_hint2, SaleData.usedHint3ByCoin, Info.cost_superhint));
                // Any one trigger is enough: coins ran low, or the coin-bought uses of a hint
                // reached its cost_ threshold.
                if (SaleData.isCoinLow
                  || SaleData.usedHint1ByCoin >= Info.cost_hint1
                  || SaleData.usedHint2ByCoin >= Info.cost_hint2
                  || SaleData.usedHint3ByCoin >= Info.cost_superhint) {
                    should = true;
                }
            }
        }

        // 如果满足推荐折扣包条件
        if ( should ) {
            // Offers the first buyable pack in recommend_pack order and records the popup; if none
            // is buyable, nothing is recorded and false is returned.
            int[] packs = JsonConvert.DeserializeObject<int[]>(Info.recommend_pack);
            foreach ( var pack in packs ) {
                if (GD.CanBuyItem(pack)) {
                    callback(pack);
                    UPlayerPrefs.SetInt("SYLARIO_Sale_Num", sale_num + 1);
                    UPlayerPrefs.SetInt("SYLARIO_Sale_Level", GD.Level);
                    return true;
                }
            }
        }
        return false;
    }
    #endregion
}
