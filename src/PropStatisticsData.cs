/*
 * Keeps hint and coin statistics at three scopes: lifetime reward and consume totals saved through
 * UPlayerPrefs, in-memory in-game totals for the current level, and "once" snapshots of the latest
 * call. AddReward and AddConsume update each scope that applies, save the lifetime total and
 * report the call's coin-equivalent to analytics. Initilize must run before either Add method,
 * because the lifetime and in-game objects are null until then. Rewards are added with multi set
 * and consumes without it, so a consume paid in coin is valued by its coin alone.
 */
using UnityEngine;
using Newtonsoft.Json;

public class PropStatisticsData : IData
{

    /// <summary>
    /// Storage keys for the lifetime totals; data saved under a different key would not be loaded
    /// by Initilize.
    /// </summary>
    const string KEY_Reward = "prop_statistics_reward";

    const string KEY_Consume = "prop_statistics_consume";

    PropData reward;

    PropData consume;

    PropData rewardInGame;
    PropData consumeInGame;
    /// <summary>
    /// Each holds only the most recent AddReward or AddConsume call, and is null until that method
    /// has run once.
    /// </summary>
    PropData rewardOnce;
    PropData consumeOnce;
    /// <summary>
    /// Starts at -1, so the first in-game call with any other level number starts fresh in-game
    /// totals.
    /// </summary>
    int curLevel = -1;

    public PropStatisticsData()
    { }

    public void Initilize()
    {
        // Loads the lifetime totals, or uses empty ones when nothing was saved.
        reward = UPlayerPrefs.GetObject<PropData>(KEY_Reward, new PropData());
        consume = UPlayerPrefs.GetObject<PropData>(KEY_Consume, new PropData());
        rewardInGame = new PropData();
        consumeInGame = new PropData();
    }
    /// <summary>
    /// Clears the in-game totals but keeps curLevel, so a later in-game call for the same level
    /// adds into the new empty objects instead of counting as a level change.
    /// </summary>
    public void ResetInGameData()
    {
        rewardInGame = new PropData();
        consumeInGame = new PropData();
    }
    public PropData Reward
    {
        get
        {
            return reward;
        }
    }

    public PropData Consume
    {
        get
        {
            return consume;
        }
    }

    public PropData RewardInGame
    {
        get { return rewardInGame; }
    }

    public PropData ConsumeInGame
    {
        get { return consumeInGame; }
    }

    public PropData RewardOnce
    {
        get { return rewardOnce; }
    }

    public PropData ConsumeOnce
    {
        get { return consumeOnce; }
    }

    /// <summary>
    /// 是否游戏内获得大于0的奖杯
    /// </summary>
    /// <returns></returns>
    public bool IsRewardInGame()
    {
        // Tests the coin-equivalent figure, not the individual hint or coin counts.
        return rewardInGame.equivalent_coin_all > 0;
    }

    /// <summary>
    /// 是否游戏内产生大于0的消耗
    /// </summary>
    /// <returns></returns>
    public bool IsConsumeInGame()
    {
        return consumeInGame.equivalent_coin_all > 0;
    }

    /// <summary>
    /// Adds the reward.
    /// </summary>
    /// <param name="location">Location.</param>
    /// <param name="hint1">Hint1.</param>
    /// <param name="hint2">Hint2.</param>
    /// <param name="hint3">Hint3.</param>
    /// <param name="coin">Coin.</param>
    /// <param name="isInGame">是否是局内非基础道具奖杯</param>
    /// <param name="level">局内非道具奖杯的关卡，道具奖杯用来判断奖杯类型是否是道具。因为结算的关卡已经往前推了，所以为0时代表道具奖杯。</param>
    public void AddReward(RewardLocation location,int hint1, int hint2, int hint3, int coin, bool isInGame = false, int level = 0, int Revive = 0, string buyItemid = "", string money = "", string paytype = "")
    {
        // Replaced before the zero check, so an all-zero call leaves RewardOnce empty and records,
        // saves and reports nothing.
        rewardOnce = new PropData();
        if (hint1 == 0 && hint2 == 0 && hint3 == 0 && coin == 0)
            return;
        // Classic is reported unless the reward is in-game, in which case the current level's mode
        // is read.
        LevelData.GameMode gameMode = LevelData.GameMode.Classic;
        if (isInGame)
        {
            // In-game totals are scoped to one level: a new level number discards what was
            // gathered before. Reward and consume share curLevel, so a new level seen by either one
            // clears both totals.
            if (level == curLevel)
            {
                rewardInGame.Add(hint1, hint2, hint3, coin, true);
            }
            else
            {
                curLevel = level;
                rewardInGame = new PropData();
                consumeInGame = new PropData();
                rewardInGame.Add(hint1, hint2, hint3, coin, true);
            }
            gameMode = AppFacade.Instance.GetDataManager().LevelData.gameMode;
        }
        // Rewards pass multi true, so hints and coin both count: with a NormalHintCost of 30, one
        // hint1 plus 20 coin gives an equivalent of 50.
        rewardOnce.Add(hint1, hint2, hint3, coin, true);
        reward.Add(hint1, hint2, hint3, coin, true);
        UPlayerPrefs.SetObject(KEY_Reward, reward);
        // The reported value is this call's equivalent alone, taken from rewardOnce and not from
        // the lifetime total.
        BQAnalyse.UserAllReward(rewardOnce.equivalent_coin_all, location.ToString(), gameMode , isInGame);
        // butterfly_buylife_ad rewards skip the detailed report but have already reached
        // UserAllReward.
        if (location != RewardLocation.butterfly_buylife_ad)
        {
            BQAnalyReport.Output(Revive, 0, hint1, hint2, hint3, coin, location.ToString(), buyItemid, money, paytype, isInGame);
        }
    }

    /// <summary>
    /// 添加消耗
    /// </summary>
    /// <param name="location"></param>
    /// <param name="hint1"></param>
    /// <param name="hint2"></param>
    /// <param name="hint3"></param>
    /// <param name="coin"></param>
    /// <param name="isInGame">是否是局内非基础道具奖杯</param>
    /// <param name="level">局内非道具奖杯的关卡，道具奖杯用来判断奖杯类型是否是道具。因为结算的关卡已经往前推了，所以为0时代表道具奖杯。</param>
    public void AddConsume(ConsumeLocation location,int hint1, int hint2, int hint3, int coin, bool isInGame = false, int level = 0)
    {
        // Unlike AddReward there is no all-zero early return, so an empty consume still resets the
        // in-game totals on a new level, saves, and reports zero.
        LevelData.GameMode gameMode = LevelData.GameMode.Classic;
        if (isInGame)
        {
            if (level == curLevel)
            {
                consumeInGame.Add(hint1, hint2, hint3, coin, false);
            }
            else
            {
                curLevel = level;
                consumeInGame = new PropData();
                rewardInGame = new PropData();
                consumeInGame.Add(hint1, hint2, hint3, coin, false);
            }
            gameMode = AppFacade.Instance.GetDataManager().LevelData.gameMode;
        }
        consumeOnce = new PropData();
        consumeOnce.Add(hint1, hint2, hint3, coin, false);
        // With multi false and nonzero coin, only the coin counts: a hint2 bought for 40 coin adds
        // 40 to the equivalent, not 40 plus the hint2 price.
        consume.Add(hint1, hint2, hint3, coin, false);
        UPlayerPrefs.SetObject(KEY_Consume, consume);
        BQAnalyse.UserAllConsume(consumeOnce.equivalent_coin_all, location.ToString(), gameMode, isInGame);
        //处理埋点新增
        if (coin > 0)
        {
            //hint
            string hintos = string.Empty;
            // Only consumes that spend coin reach this point. Each location maps to a label, and
            // the two butterfly locations take a Holiday_ prefix while CUtils.IsHalloweenGame() is
            // true.
            switch (location)
            {
                case ConsumeLocation.hint1:
                    hintos = "hint1";
                    break;
                case ConsumeLocation.hint2:
                    hintos = "hint2";
                    break;
                case ConsumeLocation.hint3:
                    hintos = "hint3";
                    break;
                case ConsumeLocation.butterfly_life:
                    if (CUtils.IsHalloweenGame())
                    { hintos = "Holiday_BuyLife"; }
                    else
                    { hintos = "BuyLife"; }
                    break;
                case ConsumeLocation.butterfly_move:
                    if (CUtils.IsHalloweenGame())
                    { hintos = "Holiday_Rebirth"; }
                    else
                    { hintos = "Rebirth"; }
                    break;
            }
            BQAnalyReport.CoinConsumeNew(coin, hintos);
        }
    }

    /// <summary>
    /// Member names reach analytics through location.ToString(), so renaming one changes the
    /// reported string.
    /// </summary>
    public enum ConsumeLocation { hint1, hint2, hint3, butterfly_life, butterfly_move } //目前道具消耗的地方

    /// <summary>
    /// These names are also sent as analytics strings through ToString(), and butterfly_buylife_ad
    /// is matched by name in AddReward, so renames change both the reports and that check.
    /// </summary>
    public enum RewardLocation
    {
        bonus_word,
        piggybank_free,
        piggybank_buy,
        coin_word,
        daily_sign,
        daily_game_win,
        daily_game_catch,
        butterfly_box,
        sub_world,
        fb_login,
        fb_invite,
        fb_rank,
        rate,
        input_email,
        code_exchange,
        bestowal,  //admin赠送
        activity_coin,//关卡累计排行榜：金币
        activity_level,//关卡累计排行榜：关卡数
        activity_comb,//关卡累计排行榜：组合分数
        activity_ranksend,//关卡累计排行榜：排名奖励
        activity_rankreward,//关卡累计排行榜：任务奖励
        activity_event,//关卡累计排行榜：充值赠送
        daily_quest,
        quest,
        buy,
        back_game,
        natureRecovery,
        coinRecovery,
        coinRebirth,
        game_rewarded_ad,
        wrong_word_ad,
        game_shop_ad,
        bonusword_ad,
        butterfly_game_ad,
        butterfly_buylife_ad,
        subworld_ad,
        lackcoin_ad,
        piggy_bank_ad,
        halloween_reward,
        halloween_buylife_ad,
        halloween_game_ad,
        ad_unknown,
        GuidReward,         //新手奖励
        GuidUse,            //新手直接使用的道具（Break和reveal）
        Wrong3TV,           //错3个tv免费free
        holiday_natureRecovery,//节日回体
        holiday_coinRecovery,//节日体力
        holiday_coinRebirth,//节日复活
    }
}
