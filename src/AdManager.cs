/*
 * Decides when interstitial, rewarded-video and banner ads may appear and plays them through
 * IronSourceAgent, judging each placement against the remote ADsConfig and the saved player data.
 * Start subscribes to purchase, config and player-tag events and to SDK availability changes. Init
 * must be called separately, once, to hook the reward and show-fail callbacks and start the SDK.
 * Callers ask an XxxVideoIsAvailable method, then call the matching ShowXxx method, which
 * registers an event-name constant with RewardVideoStateManager before the SDK plays the video. A
 * reported reward goes to OnRewardVideoAdRewarded, which prices it and updates the shared
 * PlayerData counters; a coroutine then opens the dialog and records statistics.
 */
using System;
using System.Collections;
using EventUtil;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AdManager : MonoBehaviour
{
    /// <summary>
    /// Each constant names one rewarded placement. The same string is the cooldown key in
    /// IsLocationAvalible, is handed to the state manager when showing, and is compared in
    /// OnRewardVideoAdRewarded, RewardedVideoCoroutine and GetVideoEnterPathName, so renaming a
    /// value changes all four at once.
    /// </summary>
    public static readonly string REWARD_SHOP = "shop_rewarded_video";
    public static readonly string REWARD_GAME = "game_rewarded_video";
    public static readonly string REWARD_LACKCOIN = "lackcoin_rewarded_video";
    public static readonly string REWARD_BONUSWORD = "bonusword_rewarded_video";
    public static readonly string REWARD_SUBWORLD = "subworld_rewarded_video";
    public static readonly string REWARD_BUTTERFLY = "butterfly_rewarded_video";
    public static readonly string REWARD_BUTTERFLY_GAME = "butterfly_game_rewarded_video";
    public static readonly string REWARD_WrongWord = "wrong_word_rewarded_video";
    public static readonly string REWARD_PiggyBank = "piggy_bank_rewarded_video";
    public static readonly string REWARD_HalloweenLife = "halloween_life_rewarded_video";
    public static readonly string REWARD_HalloweenGame = "halloween_game_rewarded_video";
    
    /// <summary>
    /// Shown by every ShowXxx method whenever its gate fails, whatever the real cause: no network,
    /// no cached video, or a missing placement config.
    /// </summary>
    private static readonly string ShowFailMsg = "No internet connection";

    /// <summary>
    /// Mirrors the last rewarded-video availability, seeded in Init and updated by the SDK
    /// availability event.
    /// </summary>
    private bool rewardVideoAvailable;
    /// <summary>
    /// Makes Init run once; a second run would subscribe the reward handler again, and each reward
    /// would then be granted and counted twice.
    /// </summary>
    private bool isInit;
    /// <summary>
    /// A single pending callback slot, set only by ShowWrongWordRewardVideo and ShowPiggyBankVideo.
    /// A later set overwrites an earlier one still waiting, and RewardedVideoCoroutine clears it
    /// after use.
    /// </summary>
    private System.Action<string> onRewarded;
    /// <summary>
    /// Created with the component, started in Start and stopped in OnDestroy; its reward and
    /// show-fail events are hooked only in Init.
    /// </summary>
    RewardVideoStateManager rewardVideoStateManager = new RewardVideoStateManager();

    /// <summary>
    /// All three business-config events go to OnConfigDataGot, so the interstitial settings and the
    /// video-counter reset run whether config comes from the local cache, a successful request or a
    /// failed one.
    /// </summary>
    private void Start()
    {
        EventDispatcher.AddEventListener<IapItem>(GlobalEvents.PurchaseSuccessful, OnPurchaseSucceed);

        EventDispatcher.AddEventListener(GlobalEvents.BusinessConfigDataLocalInit, OnConfigDataGot);
        EventDispatcher.AddEventListener(GlobalEvents.BusinessConfigDataRequestSuccess, OnConfigDataGot);
        EventDispatcher.AddEventListener(GlobalEvents.BusinessConfigDataRequestFail, OnConfigDataGot);
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += OnRewardedVideoAvailabilityChanged;
        BusinessData.PlayerTagChangedEvent += OnPlayerTagChanged;
        // Runs after this component's own subscriptions are in place.
        rewardVideoStateManager.OnStart();
    }

    /// <summary>
    /// Order matters here: the user tag is sent before either init call. An ad-free player gets
    /// DisableAD instead of InitAdlib, but InitRewardVideo runs in both branches, so rewarded
    /// videos stay usable after ads are removed.
    /// </summary>
    public void Init()
    {
        if (isInit)
            return;
        isInit = true;
        BetaLog.Log.Info("AD manager do init");
        // Until these two handlers are attached, a finished or failed video reaches no code in
        // this class, so Init must run before any ShowXxx call.
        rewardVideoStateManager.OnRewardedVideoAdRewardedEvent += OnRewardVideoAdRewarded;
        rewardVideoStateManager.OnRewardedVideoAdShowFailEvent += OnRewardVideoAdShowFail;
        IronSourceAgent.SetUserTag(AppFacade.Instance.GetDataManager<DataManager>().BusinessData.PlayerTag);
        if (AppFacade.Instance.GetDataManager<DataManager>().PlayerData.IsRemoveAd)
        {
            IronSourceAgent.DisableAD(true);
        }
        else
        {
            IronSourceAgent.InitAdlib();
        }
        IronSourceAgent.InitRewardVideo();
        // The change event fires only when availability changes, so the current state is read once
        // here.
        rewardVideoAvailable = IronSourceAgent.GetRewardedVideoAvailabilityState();
    }

    /// <summary>
    /// Undoes each subscription made in Start, then stops the state manager.
    /// </summary>
    private void OnDestroy()
    {
        EventDispatcher.RemoveEventListener<IapItem>(GlobalEvents.PurchaseSuccessful, OnPurchaseSucceed);

        EventDispatcher.RemoveEventListener(GlobalEvents.BusinessConfigDataLocalInit, OnConfigDataGot);
        EventDispatcher.RemoveEventListener(GlobalEvents.BusinessConfigDataRequestSuccess, OnConfigDataGot);
        EventDispatcher.RemoveEventListener(GlobalEvents.BusinessConfigDataRequestFail, OnConfigDataGot);
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent -= OnRewardedVideoAvailabilityChanged;
        BusinessData.PlayerTagChangedEvent -= OnPlayerTagChanged;
        rewardVideoStateManager.OnDestroy();
    }

    /// <summary>
    /// Read fresh from the data manager on each access, so it always reflects the latest config and
    /// is null before config arrives. Only OnConfigDataGot and OnPlayerTagChanged test it for null.
    /// In the try-wrapped checkers, an exception thrown while reading it becomes a false result.
    /// </summary>
    UserConfigADs ADsConfig
    {
        get
        {
            return AppFacade.Instance.GetDataManager<DataManager>().BusinessData.ConfigData.ADsConfig;
        }
    }

    /// <summary>
    /// Re-broadcast as a global event, so listeners can react without subscribing to the SDK.
    /// </summary>
    private void OnRewardedVideoAvailabilityChanged(bool isAvailable)
    {
        rewardVideoAvailable = isAvailable;
        EventDispatcher.TriggerEvent(GlobalEvents.RewardVideoAvailabilityChanged, isAvailable);
    }

    /// <summary>
    /// Ignores which item was bought and only re-reads IsRemoveAd, so any purchase that has already
    /// set that flag turns ads off right away.
    /// </summary>
    private void OnPurchaseSucceed(IapItem item)
    {
        if (AppFacade.Instance.GetDataManager<DataManager>().PlayerData.IsRemoveAd)
        {
            IronSourceAgent.DisableAD(true);
        }
    }

    /// <summary>
    /// Without config there is nothing to apply, so the SDK keeps its current interstitial settings
    /// and the counters are left as they are.
    /// </summary>
    private void OnConfigDataGot()
    {
        if (ADsConfig == null)
            return;
        // Hands the SDK the configured wait after a completed interstitial and the interstitial
        // count cap.
        IronSourceAgent.SetInterstitialConfig(ADsConfig.InterstitialCompleteWaitTime, ADsConfig.InterstitialMaxCount);
        // New config may carry a different VideoCycleHours, so the cycle-reset check runs again at
        // once.
        ResetRewardVideoTimes();
    }

    /// <summary>
    /// Like OnConfigDataGot, a null ADsConfig leaves the interstitial settings and video counters
    /// untouched; the user tag is still set.
    /// </summary>
    private void OnPlayerTagChanged(string playTag)
    {
        // The tag reaches the SDK even when config is still null.
        IronSourceAgent.SetUserTag(playTag);
        if (ADsConfig == null)
            return;
        IronSourceAgent.SetInterstitialConfig(ADsConfig.InterstitialCompleteWaitTime, ADsConfig.InterstitialMaxCount);
        ResetRewardVideoTimes();
    }

    //user level is setted to adlib for report
    public void SetGameLevel(int level)
    {      
        IronSourceAgent.SetGameLevel(level);
    }

    public void DisableAD()
    {
        IronSourceAgent.DisableAD(true);
    }

    /// <summary>
    /// Three gates in order: ads removed, butterfly progress below ButterflyInterstitialBeginLevel,
    /// then no cached interstitial. Example: 4 butterfly levels unlocked with a begin level of 5
    /// logs "4 / 5" and returns. Unlike ShowInterstitial, it shows at once with no delay and no tag
    /// or promotion check.
    /// </summary>
    public void ShowButterflyInterstitial()
    {
        if (AppFacade.Instance.GetDataManager<DataManager>().PlayerData.IsRemoveAd)
        {
            BetaLog.Log.Info("ShowInterstitial - ad removed");
            return;
        }

        int curLevel = AppFacade.Instance.GetDataManager<DataManager>().LevelData.ButterFlyTotalUnLockedLevel;
        if (curLevel < ADsConfig.ButterflyInterstitialBeginLevel)
        {
            BetaLog.Log.Info("ShowInterstitial - not reach condition " + curLevel + " / " + ADsConfig.ButterflyInterstitialBeginLevel);
            return;
        }

        if (!IsInterstitialReady("butterfly"))
        {
            BetaLog.Log.Info("ShowInterstitial - no cache");
            return;
        }
        IronSourceAgent.ShowInterstitial("complete");
    }

    /// <summary>
    /// Same gate chain as the butterfly variant, but measured by the Halloween event's playedLevel
    /// against HolidayInterstitialBeginLevel.
    /// </summary>
    public void ShowHalloweenInterstitial()
    {
        if (AppFacade.Instance.GetDataManager<DataManager>().PlayerData.IsRemoveAd)
        {
            BetaLog.Log.Info("ShowInterstitial - ad removed");
            return;
        }

        int curLevel = AppFacade.Instance.GetDataManager<DataManager>().BigActivitysdata.localHalloweenData.playedLevel;
        if (curLevel < ADsConfig.HolidayInterstitialBeginLevel)
        {
            BetaLog.Log.Info("ShowInterstitial - not reach condition " + curLevel + " / " + ADsConfig.HolidayInterstitialBeginLevel);
            return;
        }

        if (!IsInterstitialReady("complete"))
        {
            BetaLog.Log.Info("ShowInterstitial - no cache");
            return;
        }
        IronSourceAgent.ShowInterstitial("complete");
    }

    /// <summary>
    /// For every player tag except user_free, a missing config or user config aborts. When a
    /// promotion popup is due for the store, the interstitial is shown only if
    /// offerShowInterstitial allows it. After that come the ad-removed, level, and readiness gates.
    /// </summary>
    public void ShowInterstitial(string location)
    {
        if (AppFacade.Instance.GetDataManager<DataManager>().BusinessData.PlayerTag != PlayerTagEnum.user_free.ToString())
        {
            if (AppFacade.Instance.GetDataManager<DataManager>().BusinessData.ConfigData == null)
                return;
            if (AppFacade.Instance.GetDataManager<DataManager>().BusinessData.ConfigData.GetCurrentUserConfig() == null)
                return;
            var iapStore = AppFacade.Instance.GetDataManager<DataManager>().BusinessData.ConfigData.IapStore;
            if (PromoteController.Instance.IsPopupPromote(iapStore))
            {
                BetaLog.Log.Info("除user_free层有促销不再展示插屏");
                if (!ADsConfig.offerShowInterstitial)
                    return;
            }
        }

        if (AppFacade.Instance.GetDataManager<DataManager>().PlayerData.IsRemoveAd)
        {
            BetaLog.Log.Info("ShowInterstitial - ad removed");
            return;
        }
        
        // At "complete", one is subtracted from CurrentAbsUnlockLevel. Example with
        // InterstitialBeginLevel 10 and CurrentAbsUnlockLevel 10: at "complete" curLevel is 9 and
        // fails the level part; at any other location it is 10 and passes.
        var curLevel = location == "complete" ? AppFacade.Instance.GetDataManager<DataManager>().LevelData.CurrentAbsUnlockLevel - 1:
                                            AppFacade.Instance.GetDataManager<DataManager>().LevelData.CurrentAbsUnlockLevel;
        // The player is blocked only when both limits are unmet. Example with begin level 5 and
        // InterstitialShopOpenTimes 2: at level 3 with 2 shop opens, the ad still proceeds.
        if (curLevel < ADsConfig.InterstitialBeginLevel &&
            AppFacade.Instance.GetDataManager<DataManager>().PlayerData.OpenShopTimes < ADsConfig.InterstitialShopOpenTimes)
        {
            BetaLog.Log.Info("ShowInterstitial - not reach condition");
            return;
        }

        if (!IsInterstitialReady(location))
        {
            BetaLog.Log.Info("ShowInterstitial - no cache");
            return;
        }
        // Readiness is checked now, but the show happens 0.5 s later in a coroutine. Unity stops
        // coroutines when this GameObject is disabled or destroyed, and then the show never
        // happens.
        StartCoroutine(ShowInterstitialCor(location));
    }

    IEnumerator ShowInterstitialCor(string location)
    {
        yield return new WaitForSeconds(0.5f);
        IronSourceAgent.ShowInterstitial(location);
    }

    /// <summary>
    /// Skips the tag, promotion and level gates; only ad removal and a cached interstitial stop it.
    /// The show is immediate.
    /// </summary>
    public void ShowInterstitialIgnoreCondition(string location)
    {
        if (AppFacade.Instance.GetDataManager<DataManager>().PlayerData.IsRemoveAd)
        {
            BetaLog.Log.Info("ShowInterstitialIgnoreCondition - ad removed");
            return;
        }

        if (!IsInterstitialReady(location))
        {
            BetaLog.Log.Info("ShowInterstitial - no cache");
            return;
        }
        IronSourceAgent.ShowInterstitial(location);
    }
    
    public void LoadInterstitial(string location)
    {
        IronSourceAgent.loadInterstitial(location);
    }

    /// <summary>
    /// Every interstitial show path in this class checks this before showing.
    /// </summary>
    public bool IsInterstitialReady(string location)
    {
        return IronSourceAgent.IsInterstitialReady(location);
    }

    /// <summary>
    /// Starts a new counting cycle once VideoCycleHours have passed since ResetVideoTime. Example
    /// with 24 hours: 25 hours after the last reset, all five counters go to 0 and ResetVideoTime
    /// becomes now; at 23 hours nothing changes. WrongWordVideoShowTimesOneLevel and LackCoinsClose
    /// are not touched. Any exception, such as from a null config, is logged and the counters stay
    /// as they were.
    /// </summary>
    private void ResetRewardVideoTimes()
    {
        try
        {
            // Uses the device's local DateTime.Now, so changing the device clock moves the cycle.
            // A new cycle starts when the check happens to run, not on the exact boundary: a check
            // at hour 30 starts the next cycle from hour 30.
            if ((DateTime.Now - AppFacade.Instance.GetDataManager<DataManager>().PlayerData.ResetVideoTime).TotalHours >= ADsConfig.VideoCycleHours)
            {
                AppFacade.Instance.GetDataManager<DataManager>().PlayerData.VideoShowTimes = 0;
                AppFacade.Instance.GetDataManager<DataManager>().PlayerData.VideoShowFailTimes = 0;
                AppFacade.Instance.GetDataManager<DataManager>().PlayerData.ButterflyVideoShowTimes = 0;
                AppFacade.Instance.GetDataManager<DataManager>().PlayerData.HalloweenLifeVideoShowTimes = 0;
                AppFacade.Instance.GetDataManager<DataManager>().PlayerData.WrongWordVideoCloseTimesOneDay = 0;
                AppFacade.Instance.GetDataManager<DataManager>().PlayerData.ResetVideoTime = System.DateTime.Now;
            }
        }
        catch (System.Exception e)
        {
            BetaLog.Log.Exception(e);
        }
    }
    
    /// <summary>
    /// common check
    /// </summary>
    public bool NormalVideoIsAvailable()
    {
        // The shared first gate for every rewarded placement: network, then a cached video. It
        // does not look at IsRemoveAd.
        if (!IronSourceAgent.GetNetReachAble())
        {
            BetaLog.Log.Info("reward video invalid - no net");
            return false;
        }

        if (!IronSourceAgent.RewardedVideoIsReady())
        {
            BetaLog.Log.Info("reward video invalid - ad not cached");
            // A missing video triggers a load, so a later check can succeed. This call still
            // returns false.
            LoadRewardVideo();
            return false;
        }

        // Reached only when a video can play, so every successful availability check also gives
        // the cycle reset a chance to run.
        ResetRewardVideoTimes();
        return true;
    }

    /// <summary>
    /// shop rewardvideo
    /// </summary>
    public bool ShopVideoIsAvailable()
    {
        // The pattern shared by most placement checkers: common gate, placement switched on, cycle
        // cap, begin level, cooldown. VideoShowTimes counts rewards from all placements together.
        // Example: with VideoMaxCount 10 and ten rewards already earned anywhere this cycle, this
        // returns false.
        if (!NormalVideoIsAvailable())
        {
            return false;
        }

        if (ADsConfig.ShopRewardVideoConfig == null || !ADsConfig.ShopRewardVideoConfig.IsShown)
        {
            BetaLog.Log.Info("reward video invalid - shop video close");
            return false;
        }
        if (AppFacade.Instance.GetDataManager<DataManager>().PlayerData.VideoShowTimes >= ADsConfig.VideoMaxCount)
        {
            BetaLog.Log.Info("reward video invalid - reach max count " + AppFacade.Instance.GetDataManager<DataManager>().PlayerData.VideoShowTimes + "/" + ADsConfig.VideoMaxCount);
            return false;
        }
        if (AppFacade.Instance.GetDataManager<DataManager>().LevelData.CurrentAbsUnlockLevel < ADsConfig.ShopRewardVideoConfig.BeginLevel)
        {
            BetaLog.Log.Info("reward video invalid - not reach level " + AppFacade.Instance.GetDataManager<DataManager>().LevelData.CurrentAbsUnlockLevel + "/" + ADsConfig.ShopRewardVideoConfig.BeginLevel);
            return false;
        }
        // The cooldown is tracked per event-name constant, using this placement's VideoWaitTime.
        if (!rewardVideoStateManager.IsLocationAvalible(REWARD_SHOP, ADsConfig.ShopRewardVideoConfig.VideoWaitTime))
        {
            BetaLog.Log.Info("reward video invalid - in cd");
            return false;
        }
        return true;
    }

    /// <summary>
    /// lack coin rewardvideo
    /// </summary>
    public bool LackCoinVideoIsAvailable()
    {
        // Same chain as ShopVideoIsAvailable, driven by LackCoinRewardVideoConfig and the
        // REWARD_LACKCOIN cooldown.
        if (!NormalVideoIsAvailable())
        {
            return false;
        }

        if (ADsConfig.LackCoinRewardVideoConfig == null || !ADsConfig.LackCoinRewardVideoConfig.IsShown)
        {
            BetaLog.Log.Info("reward video invalid - lack coin video close");
            return false;
        }
        if (AppFacade.Instance.GetDataManager<DataManager>().PlayerData.VideoShowTimes >= ADsConfig.VideoMaxCount)
        {
            BetaLog.Log.Info("reward video invalid - reach max count " + AppFacade.Instance.GetDataManager<DataManager>().PlayerData.VideoShowTimes + "/" + ADsConfig.VideoMaxCount);
            return false;
        }
        if (AppFacade.Instance.GetDataManager<DataManager>().LevelData.CurrentAbsUnlockLevel < ADsConfig.LackCoinRewardVideoConfig.BeginLevel)
        {
            BetaLog.Log.Info("reward video invalid - not reach level " + AppFacade.Instance.GetDataManager<DataManager>().LevelData.CurrentAbsUnlockLevel + "/" + ADsConfig.LackCoinRewardVideoConfig.BeginLevel);
            return false;
        }
        if (!rewardVideoStateManager.IsLocationAvalible(REWARD_LACKCOIN, ADsConfig.LackCoinRewardVideoConfig.VideoWaitTime))
        {
            BetaLog.Log.Info("reward video invalid - in cd");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Same chain as the shop checker, driven by BonusWordRewardVideoConfig and the
    /// REWARD_BONUSWORD cooldown.
    /// </summary>
    public bool BonusWordVideoIsAvailable()
    {
        if (!NormalVideoIsAvailable())
        {
            BetaLog.Log.Info("reward video invalid - bonus word video close");
            return false;
        }

        if (ADsConfig.BonusWordRewardVideoConfig == null || !ADsConfig.BonusWordRewardVideoConfig.IsShown)
        {
            return false;
        }
        if (AppFacade.Instance.GetDataManager<DataManager>().PlayerData.VideoShowTimes >= ADsConfig.VideoMaxCount)
        {
            BetaLog.Log.Info("reward video invalid - reach max count " + AppFacade.Instance.GetDataManager<DataManager>().PlayerData.VideoShowTimes + "/" + ADsConfig.VideoMaxCount);
            return false;
        }
        if (AppFacade.Instance.GetDataManager<DataManager>().LevelData.CurrentAbsUnlockLevel < ADsConfig.BonusWordRewardVideoConfig.BeginLevel)
        {
            BetaLog.Log.Info("reward video invalid - not reach level " + AppFacade.Instance.GetDataManager<DataManager>().LevelData.CurrentAbsUnlockLevel + "/" + ADsConfig.BonusWordRewardVideoConfig.BeginLevel);
            return false;
        }
        if (!rewardVideoStateManager.IsLocationAvalible(REWARD_BONUSWORD, ADsConfig.BonusWordRewardVideoConfig.VideoWaitTime))
        {
            BetaLog.Log.Info("reward video invalid - in cd");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Same chain as the shop checker, driven by SubworldRewardVideoConfig and the REWARD_SUBWORLD
    /// cooldown.
    /// </summary>
    public bool SubWorldVideoIsAvailable()
    {
        if (!NormalVideoIsAvailable())
        {
            return false;
        }

        if (ADsConfig.SubworldRewardVideoConfig == null || !ADsConfig.SubworldRewardVideoConfig.IsShown)
        {
            BetaLog.Log.Info("reward video invalid -sub world video close");
            return false;
        }
        if (AppFacade.Instance.GetDataManager<DataManager>().PlayerData.VideoShowTimes >= ADsConfig.VideoMaxCount)
        {
            BetaLog.Log.Info("reward video invalid - reach max count " + AppFacade.Instance.GetDataManager<DataManager>().PlayerData.VideoShowTimes + "/" + ADsConfig.VideoMaxCount);
            return false;
        }
        if (AppFacade.Instance.GetDataManager<DataManager>().LevelData.CurrentAbsUnlockLevel < ADsConfig.SubworldRewardVideoConfig.BeginLevel)
        {
            BetaLog.Log.Info("reward video invalid - not reach level " + AppFacade.Instance.GetDataManager<DataManager>().LevelData.CurrentAbsUnlockLevel + "/" + ADsConfig.SubworldRewardVideoConfig.BeginLevel);
            return false;
        }
        if (!rewardVideoStateManager.IsLocationAvalible(REWARD_SUBWORLD, ADsConfig.SubworldRewardVideoConfig.VideoWaitTime))
        {
            BetaLog.Log.Info("reward video invalid - in cd");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Leaves out the cooldown so GameVideoIsAvailable can add it. The placement's own config is
    /// tested before the common gate, so a switched-off placement never starts a video load or a
    /// cycle reset. Any exception logs its stack trace and yields false.
    /// </summary>
    public bool GameVideoIsAvailable_IgnoreCD()
    {
        try
        {
            if (ADsConfig.GamePlayRewardVideoConfig == null || !ADsConfig.GamePlayRewardVideoConfig.IsShown)
            {
                BetaLog.Log.Info("reward video invalid - game video close");
                return false;
            }

            if (!NormalVideoIsAvailable())
            {
                return false;
            }

            if (AppFacade.Instance.GetDataManager<DataManager>().PlayerData.VideoShowTimes >= ADsConfig.VideoMaxCount)
            {
                BetaLog.Log.Info("reward video invalid - reach max count " + AppFacade.Instance.GetDataManager<DataManager>().PlayerData.VideoShowTimes + "/" + ADsConfig.VideoMaxCount);
                return false;
            }
            if (AppFacade.Instance.GetDataManager<DataManager>().LevelData.CurrentAbsUnlockLevel < ADsConfig.GamePlayRewardVideoConfig.BeginLevel)
            {
                BetaLog.Log.Info("reward video invalid - not reach level " + AppFacade.Instance.GetDataManager<DataManager>().LevelData.CurrentAbsUnlockLevel + "/" + ADsConfig.GamePlayRewardVideoConfig.BeginLevel);
                return false;
            }
        }
        catch(System.Exception e) 
        {
            BetaLog.Log.Info("G_异常无广告" + e.StackTrace);
            return false;
        }
        return true;
    }
    
    /// <summary>
    /// game rewardvideo
    /// </summary>
    public bool GameVideoIsAvailable()
    {
        // Re-reads GamePlayRewardVideoConfig after the base check. An exception here, like one in
        // the base check, is logged and gives false.
        try
        {
            if (GameVideoIsAvailable_IgnoreCD())
            {
                if (!rewardVideoStateManager.IsLocationAvalible(REWARD_GAME, ADsConfig.GamePlayRewardVideoConfig.VideoWaitTime))
                {
                    BetaLog.Log.Info("reward video invalid - in cd");
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        catch(System.Exception e) 
        {
            BetaLog.Log.Info("G_异常无广告" + e.StackTrace);
            return false;
        }
        
        return true;
    }

    /// <summary>
    /// ButterFly rewardvideo
    /// </summary>
    public bool ButterFlyVideoIsAvailable()
    {
        // Progress is measured by ButterFlyTotalUnLockedLevel rather than the main
        // CurrentAbsUnlockLevel. The cooldown key is REWARD_BUTTERFLY.
        if (!NormalVideoIsAvailable())
        {
            return false;
        }

        if (ADsConfig.ButterFlyRewardVideoConfig == null || !ADsConfig.ButterFlyRewardVideoConfig.IsShown)
        {
            BetaLog.Log.Info("reward video invalid - butterfly buy life video close");
            return false;
        }
        if (AppFacade.Instance.GetDataManager<DataManager>().PlayerData.VideoShowTimes >= ADsConfig.VideoMaxCount)
        {
            BetaLog.Log.Info("reward video invalid - reach max count " + AppFacade.Instance.GetDataManager<DataManager>().PlayerData.VideoShowTimes + "/" + ADsConfig.VideoMaxCount);
            return false;
        }
        if (AppFacade.Instance.GetDataManager<DataManager>().LevelData.ButterFlyTotalUnLockedLevel < ADsConfig.ButterFlyRewardVideoConfig.BeginLevel)
        {
            BetaLog.Log.Info("reward video invalid - not reach level " + AppFacade.Instance.GetDataManager<DataManager>().LevelData.ButterFlyTotalUnLockedLevel + "/" + ADsConfig.ButterFlyRewardVideoConfig.BeginLevel);
            return false;
        }
        if (!rewardVideoStateManager.IsLocationAvalible(REWARD_BUTTERFLY, ADsConfig.ButterFlyRewardVideoConfig.VideoWaitTime))
        {
            BetaLog.Log.Info("reward video invalid - in cd");
            return false;
        }
        return true;
    }

    public bool ButterFlyGameVideoIsAvailable()
    {
        // Same as the butterfly life check, driven by ButterFlyGameRewardVideoConfig and the
        // REWARD_BUTTERFLY_GAME cooldown.
        if (!NormalVideoIsAvailable())
        {
            return false;
        }

        if (ADsConfig.ButterFlyGameRewardVideoConfig == null || !ADsConfig.ButterFlyGameRewardVideoConfig.IsShown)
        {
            BetaLog.Log.Info("reward video invalid - butterfly game video close");
            return false;
        }

        if (AppFacade.Instance.GetDataManager<DataManager>().PlayerData.VideoShowTimes >= ADsConfig.VideoMaxCount)
        {
            BetaLog.Log.Info("reward video invalid - reach max count " + AppFacade.Instance.GetDataManager<DataManager>().PlayerData.VideoShowTimes + "/" + ADsConfig.VideoMaxCount);
            return false;
        }
        if (AppFacade.Instance.GetDataManager<DataManager>().LevelData.ButterFlyTotalUnLockedLevel < ADsConfig.ButterFlyGameRewardVideoConfig.BeginLevel)
        {
            BetaLog.Log.Info("reward video invalid - not reach level " + AppFacade.Instance.GetDataManager<DataManager>().LevelData.ButterFlyTotalUnLockedLevel + "/" + ADsConfig.ButterFlyGameRewardVideoConfig.BeginLevel);
            return false;
        }
        if (!rewardVideoStateManager.IsLocationAvalible(REWARD_BUTTERFLY_GAME, ADsConfig.ButterFlyGameRewardVideoConfig.VideoWaitTime))
        {
            BetaLog.Log.Info("reward video invalid - in cd");
            return false;
        }
        return true;
    }

    /// <summary>
    /// The strictest checker: config, common gate, coin ceiling, wrong-answer rhythm, per-level
    /// cap, daily close cap, cycle cap, begin level, then cooldown. The whole chain is inside
    /// try/catch, so any exception means false.
    /// </summary>
    public bool WrongWordVideoIsAvailable()
    {
        try
        {
            if (ADsConfig.WrongWordRewardVideoConfig == null || !ADsConfig.WrongWordRewardVideoConfig.IsShown)
            {
                BetaLog.Log.Info("reward video invalid - wrong word video close");
                return false;
            }

            if (!NormalVideoIsAvailable())
            {
                return false;
            }

            int coin = AppFacade.Instance.GetDataManager<DataManager>().CurrencyData.CurrentBalance;
            // Offered only to a player at or below MinCoin. Example with MinCoin 50: a balance of
            // 50 passes and 51 fails.
            if (coin > ADsConfig.WrongWordRewardVideoConfig.MinCoin)
            {
                BetaLog.Log.Info("reward video invalid - wrong word video coin " + coin + "/" + ADsConfig.WrongWordRewardVideoConfig.MinCoin);
                return false;
            }

            var wrongTimes = AppFacade.Instance.GetDataManager<DataManager>().PlayerData.WordWrongTimes;
            var delta = wrongTimes - ADsConfig.WrongWordRewardVideoConfig.FirstWrongTimes;
            // Offered at wrong-answer counts FirstWrongTimes, FirstWrongTimes + RepeatInterval,
            // and so on. Example with FirstWrongTimes 3 and RepeatInterval 2: counts 3, 5 and 7
            // pass, 4 and 6 fail, and 2 fails because delta is negative. A RepeatInterval of 0
            // throws DivideByZeroException, which the catch turns into false.
            if (delta < 0 || delta % ADsConfig.WrongWordRewardVideoConfig.RepeatInterval != 0)
            {
                BetaLog.Log.Info("reward video invalid - wrong word times " + wrongTimes + "/" + ADsConfig.WrongWordRewardVideoConfig.FirstWrongTimes + "/" + ADsConfig.WrongWordRewardVideoConfig.RepeatInterval);
                return false;
            }

            // The per-level cap; ResetRewardVideoTimes does not reset this counter.
            if (AppFacade.Instance.GetDataManager<DataManager>().PlayerData.WrongWordVideoShowTimesOneLevel >= ADsConfig.WrongWordRewardVideoConfig.MaxShowTimesPerLevel)
            {
                BetaLog.Log.Info("reward video invalid - wrong word video level max times " + AppFacade.Instance.GetDataManager<DataManager>().PlayerData.WrongWordVideoShowTimesOneLevel + "/" + ADsConfig.WrongWordRewardVideoConfig.MaxShowTimesPerLevel);
                return false;
            }

            // A per-day close cap; its counter is zeroed by ResetRewardVideoTimes when a new cycle
            // starts.
            if (AppFacade.Instance.GetDataManager<DataManager>().PlayerData.WrongWordVideoCloseTimesOneDay >= ADsConfig.WrongWordRewardVideoConfig.CloseTimes)
            {
                BetaLog.Log.Info("reward video invalid - wrong word video close times " + AppFacade.Instance.GetDataManager<DataManager>().PlayerData.WrongWordVideoCloseTimesOneDay + "/" + ADsConfig.WrongWordRewardVideoConfig.CloseTimes);
                return false;
            }

            if (AppFacade.Instance.GetDataManager<DataManager>().PlayerData.VideoShowTimes >= ADsConfig.VideoMaxCount)
            {
                BetaLog.Log.Info("reward video invalid - reach max count " + AppFacade.Instance.GetDataManager<DataManager>().PlayerData.VideoShowTimes + "/" + ADsConfig.VideoMaxCount);
                return false;
            }

            if (AppFacade.Instance.GetDataManager<DataManager>().LevelData.CurrentAbsUnlockLevel < ADsConfig.WrongWordRewardVideoConfig.BeginLevel)
            {
                BetaLog.Log.Info("reward video invalid - not reach level " + AppFacade.Instance.GetDataManager<DataManager>().LevelData.CurrentAbsUnlockLevel + "/" + ADsConfig.WrongWordRewardVideoConfig.BeginLevel);
                return false;
            }
            if (!rewardVideoStateManager.IsLocationAvalible(REWARD_WrongWord, ADsConfig.WrongWordRewardVideoConfig.VideoWaitTime))
            {
                BetaLog.Log.Info("reward video invalid - in cd");
                return false;
            }
        }
        catch (System.Exception e)
        {
            BetaLog.Log.Info("G_异常无广告" + e.StackTrace);
            return false;
        }

        return true;
    }

    public bool PiggyBankVideoIsAvailable()
    {
        // Same chain as the shop checker, driven by PiggyBankRewardVideoConfig and the
        // REWARD_PiggyBank cooldown.
        if (!NormalVideoIsAvailable())
        {
            return false;
        }

        if (ADsConfig.PiggyBankRewardVideoConfig == null || !ADsConfig.PiggyBankRewardVideoConfig.IsShown)
        {
            BetaLog.Log.Info("reward video invalid - piggybank video close");
            return false;
        }
        if (AppFacade.Instance.GetDataManager<DataManager>().PlayerData.VideoShowTimes >= ADsConfig.VideoMaxCount)
        {
            BetaLog.Log.Info("reward video invalid - reach max count " + AppFacade.Instance.GetDataManager<DataManager>().PlayerData.VideoShowTimes + "/" + ADsConfig.VideoMaxCount);
            return false;
        }
        if (AppFacade.Instance.GetDataManager<DataManager>().LevelData.CurrentAbsUnlockLevel < ADsConfig.PiggyBankRewardVideoConfig.BeginLevel)
        {
            BetaLog.Log.Info("reward video invalid - not reach level " + AppFacade.Instance.GetDataManager<DataManager>().LevelData.CurrentAbsUnlockLevel + "/" + ADsConfig.PiggyBankRewardVideoConfig.BeginLevel);
            return false;
        }
        if (!rewardVideoStateManager.IsLocationAvalible(REWARD_PiggyBank, ADsConfig.PiggyBankRewardVideoConfig.VideoWaitTime))
        {
            BetaLog.Log.Info("reward video invalid - in cd");
            return false;
        }
        return true;
    }

    public bool HalloweenLifeVideoIsAvailable()
    {
        // Progress is the Halloween event's playedLevel, checked against
        // HolidayLifeRewardVideoConfig.BeginLevel. The cooldown key is REWARD_HalloweenLife.
        if (!NormalVideoIsAvailable())
        {
            return false;
        }

        if (ADsConfig.HolidayLifeRewardVideoConfig == null || !ADsConfig.HolidayLifeRewardVideoConfig.IsShown)
        {
            BetaLog.Log.Info("reward video invalid - butterfly buy life video close");
            return false;
        }
        if (AppFacade.Instance.GetDataManager<DataManager>().PlayerData.VideoShowTimes >= ADsConfig.VideoMaxCount)
        {
            BetaLog.Log.Info("reward video invalid - reach max count " + AppFacade.Instance.GetDataManager<DataManager>().PlayerData.VideoShowTimes + "/" + ADsConfig.VideoMaxCount);
            return false;
        }
        if (AppFacade.Instance.GetDataManager<DataManager>().BigActivitysdata.localHalloweenData.playedLevel < ADsConfig.HolidayLifeRewardVideoConfig.BeginLevel)
        {
            BetaLog.Log.Info("reward video invalid - not reach level " + AppFacade.Instance.GetDataManager<DataManager>().BigActivitysdata.localHalloweenData.playedLevel + "/" + ADsConfig.HolidayLifeRewardVideoConfig.BeginLevel);
            return false;
        }
        if (!rewardVideoStateManager.IsLocationAvalible(REWARD_HalloweenLife, ADsConfig.HolidayLifeRewardVideoConfig.VideoWaitTime))
        {
            BetaLog.Log.Info("reward video invalid - in cd");
            return false;
        }
        return true;
    }

    public bool HalloweenGameVideoIsAvailable()
    {
        // Same as the Halloween life check, driven by HolidayGameRewardVideoConfig and the
        // REWARD_HalloweenGame cooldown.
        if (!NormalVideoIsAvailable())
        {
            return false;
        }

        if (ADsConfig.HolidayGameRewardVideoConfig == null || !ADsConfig.HolidayGameRewardVideoConfig.IsShown)
        {
            BetaLog.Log.Info("reward video invalid - butterfly game video close");
            return false;
        }

        if (AppFacade.Instance.GetDataManager<DataManager>().PlayerData.VideoShowTimes >= ADsConfig.VideoMaxCount)
        {
            BetaLog.Log.Info("reward video invalid - reach max count " + AppFacade.Instance.GetDataManager<DataManager>().PlayerData.VideoShowTimes + "/" + ADsConfig.VideoMaxCount);
            return false;
        }
        if (AppFacade.Instance.GetDataManager<DataManager>().BigActivitysdata.localHalloweenData.playedLevel < ADsConfig.HolidayGameRewardVideoConfig.BeginLevel)
        {
            BetaLog.Log.Info("reward video invalid - not reach level " + AppFacade.Instance.GetDataManager<DataManager>().BigActivitysdata.localHalloweenData.playedLevel + "/" + ADsConfig.HolidayGameRewardVideoConfig.BeginLevel);
            return false;
        }
        if (!rewardVideoStateManager.IsLocationAvalible(REWARD_HalloweenGame, ADsConfig.HolidayGameRewardVideoConfig.VideoWaitTime))
        {
            BetaLog.Log.Info("reward video invalid - in cd");
            return false;
        }
        return true;
    }

    /// <summary>
    /// show shop rewardvideo
    /// </summary>
    public bool ShowShopRewardVideo()
    {
        // Only the common gate is repeated here; shown flag, cycle cap, level and cooldown apply
        // only through ShopVideoIsAvailable. A true result means the play request went out, not
        // that a reward was earned.
        if (!NormalVideoIsAvailable())
        {
            Toast.instance.ShowMessage(ShowFailMsg);
            return false;
        }
        ShowRewardVideo(REWARD_SHOP);
        return true;
    }

    /// <summary>
    /// show game rewardvideo
    /// </summary>
    public bool ShowGameRewardVideo()
    {
        // Like ShowShopRewardVideo, this repeats only the common gate; the game placement's own
        // limits come from GameVideoIsAvailable.
        if (!NormalVideoIsAvailable())
        {
            Toast.instance.ShowMessage(ShowFailMsg);
            return false;
        }
        ShowRewardVideo(REWARD_GAME);
        return true;
    }

    /// <summary>
    /// show lack coin rewardvideo
    /// </summary>
    public bool ShowLackCoinRewardVideo()
    {
        if (!NormalVideoIsAvailable())
        {
            Toast.instance.ShowMessage(ShowFailMsg);
            return false;
        }
        // Zeroes LackCoinsClose as soon as the video is requested, before any reward arrives.
        AppFacade.Instance.GetDataManager<DataManager>().PlayerData.LackCoinsClose = 0;
        ShowRewardVideo(REWARD_LACKCOIN);
        return true;
    }

    public bool ShowBonusWordRewardVideo()
    {
        if (!NormalVideoIsAvailable())
        {
            Toast.instance.ShowMessage(ShowFailMsg);
            return false;
        }
        ShowRewardVideo(REWARD_BONUSWORD);
        return true;
    }

    public bool ShowSubworldRewardVideo()
    {
        if (!NormalVideoIsAvailable())
        {
            Toast.instance.ShowMessage(ShowFailMsg);
            return false;
        }
        ShowRewardVideo(REWARD_SUBWORLD);
        return true;
    }

    public bool ShowButterFlyRewardVideo()
    {
        // The config null test comes first, and because || short-circuits, a missing config skips
        // NormalVideoIsAvailable and its load or reset side effects.
        if (ADsConfig.ButterFlyRewardVideoConfig == null || !NormalVideoIsAvailable())
        {
            Toast.instance.ShowMessage(ShowFailMsg);
            return false;
        }
        ShowRewardVideo(REWARD_BUTTERFLY);
        return true;
    }

    /// <summary>
    /// RewardTime is a comma-separated list of integers. An index past the end is clamped to the
    /// last entry: with "5,10,20", index 1 gives 10 and index 7 gives 20. A negative index, a null
    /// config or string, or a non-numeric entry throws, and the method returns 10.
    /// </summary>
    public int GetButterFlyRewardTime(int index)
    {
        try
        {
            var times = ADsConfig.ButterFlyRewardVideoConfig.RewardTime.Split(',');
            if (index >= times.Length)
                index = times.Length - 1;
            return int.Parse(times[index]);
        }
        catch (Exception)
        {
            return 10;
        }
    }

    public bool ShowButterFlyGameRewardVideo()
    {
        if (ADsConfig.ButterFlyGameRewardVideoConfig == null || !NormalVideoIsAvailable())
        {
            Toast.instance.ShowMessage(ShowFailMsg);
            return false;
        }
        ShowRewardVideo(REWARD_BUTTERFLY_GAME);
        return true;
    }

    public bool ShowWrongWordRewardVideo(Action<string> callback)
    {
        if (ADsConfig.WrongWordRewardVideoConfig == null || !NormalVideoIsAvailable())
        {
            Toast.instance.ShowMessage(ShowFailMsg);
            return false;
        }
        // Stored before the show request, replacing any callback still pending. It runs from
        // RewardedVideoCoroutine only if a reward is reported.
        onRewarded = callback;
        ShowRewardVideo(REWARD_WrongWord);
        return true;
    }

    public bool ShowPiggyBankVideo(Action<string> callback)
    {
        if (ADsConfig.PiggyBankRewardVideoConfig == null || !NormalVideoIsAvailable())
        {
            Toast.instance.ShowMessage(ShowFailMsg);
            return false;
        }
        // Piggy-bank rewards open no dialog in RewardedVideoCoroutine, so this callback is the
        // only place the caller learns of the reward.
        onRewarded = callback;
        ShowRewardVideo(REWARD_PiggyBank);
        return true;
    }

    /// <summary>
    /// Same parsing and clamping as GetButterFlyRewardTime, read from
    /// HolidayLifeRewardVideoConfig.RewardTime, with the same fallback of 10.
    /// </summary>
    public int GetHalloweenRewardTime(int index)
    {
        try
        {
            var times = ADsConfig.HolidayLifeRewardVideoConfig.RewardTime.Split(',');
            if (index >= times.Length)
                index = times.Length - 1;
            return int.Parse(times[index]);
        }
        catch (Exception)
        {
            return 10;
        }
    }

    public bool ShowHalloweenLifeRewardVideo()
    {
        if (ADsConfig.HolidayLifeRewardVideoConfig == null || !NormalVideoIsAvailable())
        {
            Toast.instance.ShowMessage(ShowFailMsg);
            return false;
        }
        ShowRewardVideo(REWARD_HalloweenLife);
        return true;
    }

    public bool ShowHalloweenGameRewardVideo()
    {
        if (ADsConfig.HolidayGameRewardVideoConfig == null || !NormalVideoIsAvailable())
        {
            Toast.instance.ShowMessage(ShowFailMsg);
            return false;
        }
        ShowRewardVideo(REWARD_HalloweenGame);
        return true;
    }

    /// <summary>
    /// 手动隐藏dialog调用的时候
    /// </summary>
    public void ShowRewardVideo(string eventName)
    {
        // The name is registered with the state manager before the SDK call, so the reward and
        // show-fail handlers receive the placement that was requested.
        rewardVideoStateManager.ShowRewardVideo(eventName);
        IronSourceAgent.ShowRewardBasedVideo();
    }

    /// <summary>
    /// 自动处理的时候
    /// </summary>
    public void ShowRewardVideo()
    {
        // Registers a null name. In OnRewardVideoAdRewarded a null name keeps ad_unknown, no hint
        // and Const.VIDEO_REWARD coins.
        rewardVideoStateManager.ShowRewardVideo(null);
        IronSourceAgent.ShowRewardBasedVideo();
    }

    public void LoadRewardVideo()
    {
        IronSourceAgent.loadRewardedVideo();
    }

    /// <summary>
    /// Picks hint flag, coin amount and statistics location from the event name. The butterfly
    /// life, piggy-bank and Halloween life placements give no coins and no hint, because their
    /// reward is handled by a dialog or a callback. A name that matches no branch keeps the
    /// defaults.
    /// </summary>
    private void OnRewardVideoAdRewarded(string eventName, IronSourcePlacement placement)
    {
        PropStatisticsData.RewardLocation location = PropStatisticsData.RewardLocation.ad_unknown;
        var isHintReward = false;
        int rewardCoin = Const.VIDEO_REWARD;
        if (eventName != null)
        {
            if (eventName.Equals(REWARD_GAME))
            {
                isHintReward = ADsConfig.GamePlayRewardVideoConfig.RewardHint;
                rewardCoin = ADsConfig.GamePlayRewardVideoConfig.RewardCoin;
                location = PropStatisticsData.RewardLocation.game_rewarded_ad;
            }
            else if (eventName.Equals(REWARD_SHOP))
            {
                isHintReward = ADsConfig.ShopRewardVideoConfig.RewardHint;
                rewardCoin = ADsConfig.ShopRewardVideoConfig.RewardCoin;
                location = PropStatisticsData.RewardLocation.game_shop_ad;
            }
            else if (eventName.Equals(REWARD_LACKCOIN))
            {
                isHintReward = ADsConfig.LackCoinRewardVideoConfig.RewardHint;
                rewardCoin = ADsConfig.LackCoinRewardVideoConfig.RewardCoin;
                location = PropStatisticsData.RewardLocation.lackcoin_ad;
            }
            else if (eventName.Equals(REWARD_SUBWORLD))
            {
                isHintReward = ADsConfig.SubworldRewardVideoConfig.RewardHint;
                rewardCoin = ADsConfig.SubworldRewardVideoConfig.RewardCoin;
                location = PropStatisticsData.RewardLocation.subworld_ad;
            }
            else if (eventName.Equals(REWARD_BONUSWORD))
            {
                isHintReward = ADsConfig.BonusWordRewardVideoConfig.RewardHint;
                rewardCoin = ADsConfig.BonusWordRewardVideoConfig.RewardCoin;
                location = PropStatisticsData.RewardLocation.bonusword_ad;
            }
            else if (eventName.Equals(REWARD_BUTTERFLY))
            {
                isHintReward = false;
                rewardCoin = 0;
                location = PropStatisticsData.RewardLocation.butterfly_buylife_ad;
            }
            else if (eventName.Equals(REWARD_BUTTERFLY_GAME))
            {
                isHintReward = ADsConfig.ButterFlyGameRewardVideoConfig.RewardHint;
                rewardCoin = ADsConfig.ButterFlyGameRewardVideoConfig.RewardCoin;
                location = PropStatisticsData.RewardLocation.butterfly_game_ad;
            }
            else if (eventName.Equals(REWARD_WrongWord))
            {
                isHintReward = ADsConfig.WrongWordRewardVideoConfig.RewardHint;
                rewardCoin = ADsConfig.WrongWordRewardVideoConfig.RewardCoin;
                location = PropStatisticsData.RewardLocation.wrong_word_ad;
            }
            else if (eventName.Equals(REWARD_PiggyBank))
            {
                isHintReward = false;
                rewardCoin = 0;
                location = PropStatisticsData.RewardLocation.piggy_bank_ad;
            }
            else if (eventName.Equals(REWARD_HalloweenLife))
            {
                isHintReward = false;
                rewardCoin = 0;
                location = PropStatisticsData.RewardLocation.halloween_buylife_ad;
            }
            else if (eventName.Equals(REWARD_HalloweenGame))
            {
                isHintReward = ADsConfig.HolidayGameRewardVideoConfig.RewardHint;
                rewardCoin = ADsConfig.HolidayGameRewardVideoConfig.RewardCoin;
                location = PropStatisticsData.RewardLocation.halloween_game_ad;
            }
        }

        // Counted for every reported reward, including null or unknown names. VideoShowTimes feeds
        // the cycle cap that every checker tests.
        AppFacade.Instance.GetDataManager<DataManager>().PlayerData.VideoTotalShowTimes++;
        AppFacade.Instance.GetDataManager<DataManager>().PlayerData.VideoShowTimes++;

        // The hint-double key multiplies the coins; otherwise the economy ratio scales them with
        // Mathf.RoundToInt, which rounds halves to even. Examples: 25 coins with HintDouble 2
        // gives 50; 25 with ratio 1.3 gives 32.5, which rounds to 32; 25 with ratio 1.5 gives
        // 37.5, which rounds to 38. Zero-coin placements stay at 0 either way.
        var doubleKey = AppFacade.Instance.GetDataManager<DataManager>().BusinessData.IsHasHintDoubleKey;
        if (doubleKey)
        {
            rewardCoin *= AppFacade.Instance.GetDataManager<DataManager>().BusinessData.HintDouble;
        }
        else
        {
            float ecnomicRewardVideoRatio = AppFacade.Instance.GetDataManager<DataManager>().BusinessData.EcnomicRewardVideoRatio;
            rewardCoin = Mathf.RoundToInt(rewardCoin * ecnomicRewardVideoRatio);
        }

        // The coroutine receives the coin value after scaling. The analytics report and the level
        // counter below run right away, without waiting for the coroutine.
        StartCoroutine(RewardedVideoCoroutine(location, isHintReward, rewardCoin, eventName));
        BQAnalyReport.AdVideoComplete(GetVideoEnterPathName(eventName), placement.getPlatform());
        // LevelMaster.instance is null outside a level, and then no per-game count is kept.
        if (LevelMaster.instance != null) 
            LevelMaster.instance.gamePtr.watchVideoCount++;
    }

    /// <summary>
    /// Waits 0.1 s, then opens one dialog. The hint branch is tested first, so a hint-enabled
    /// placement never reaches the per-name branches. The wrong-word hint case fires
    /// AutoUseRewardNormalHint 0.2 s later instead of opening a dialog. Piggy bank opens nothing.
    /// Any other name, including null, falls to the coin Gift dialog.
    /// </summary>
    IEnumerator RewardedVideoCoroutine(PropStatisticsData.RewardLocation location, bool isHintReward, int rewardCoin, string eventName)
    {
        yield return new WaitForSeconds(0.1f);
        if (isHintReward)
        {
            if (eventName == REWARD_WrongWord)
            {
                //wrong_word_video - 仍然走老逻辑，直接奖励hint 
                Timer.Schedule(this, 0.2f, () => EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.AutoUseRewardNormalHint));
            }
            else
            {
                DialogController.instance.ShowDialog(DialogType.HintRewardDialog, DialogShow.REPLACE_CURRENT);
            }
        }
        else if (eventName == REWARD_SUBWORLD)
        {
            DialogController.instance.ShowDialog(DialogType.WinVideoRewardDialog, DialogShow.REPLACE_CURRENT);
        }
        else if (eventName == REWARD_BUTTERFLY)
        {
            DialogController.instance.ShowDialog(DialogType.GiftLifeDialog, DialogShow.REPLACE_CURRENT);
        }
        else if (eventName == REWARD_HalloweenLife)
        {
            DialogController.instance.ShowDialog(DialogType.HalloweenGiftLifeDialog, DialogShow.REPLACE_CURRENT);
		}
        else if (eventName == REWARD_WrongWord)
        {
            // Cleared before the check further down, so a non-hint wrong-word reward opens the
            // coin gift and never invokes the stored callback. The hint path, by contrast, does
            // invoke it.
            onRewarded = null;
            DialogController.instance.ShowDialog(DialogType.Gift, DialogShow.REPLACE_CURRENT, new DialogData(rewardCoin), null);
		}
        else if (eventName == REWARD_PiggyBank)
		{
        }
        else
        {
            DialogController.instance.ShowDialog(DialogType.Gift, DialogShow.REPLACE_CURRENT, new DialogData(rewardCoin), null);
        }

        // Fires once the cycle cap is reached, e.g. on the tenth reward when VideoMaxCount is 10,
        // so listeners can hide video offers.
        if (ADsConfig.VideoMaxCount <= AppFacade.Instance.GetDataManager<DataManager>().PlayerData.VideoShowTimes)
        {
            EventDispatcher.TriggerEvent(GlobalEvents.RewardVideoRunOutOf);
        }
        PlayerInfoUtils.Setad_video_completed();
        // Invoked only after the dialog request, then cleared so it runs at most once.
        if (onRewarded != null) {
            onRewarded(eventName);
            onRewarded = null;
        }

        // A pending tvWrong3Guid flag sends this one reward to the Wrong3TV statistics location
        // instead, and then clears the flag.
        if (AppFacade.Instance.GetDataManager<DataManager>().ProcessData.tvWrong3Guid)
        {
            AppFacade.Instance.GetDataManager<DataManager>().PropStatisticsData.AddReward(PropStatisticsData.RewardLocation.Wrong3TV, isHintReward ? 1 : 0, 0, 0, rewardCoin, false);
            AppFacade.Instance.GetDataManager<DataManager>().ProcessData.tvWrong3Guid = false;
        }
        else
        {
            // Records one hint or none, plus the coins after scaling, under the location chosen in
            // OnRewardVideoAdRewarded.
            AppFacade.Instance.GetDataManager<DataManager>().PropStatisticsData.AddReward(location, isHintReward ? 1 : 0, 0, 0, rewardCoin, false);
        }
    }

    /// <summary>
    /// Builds the analytics label for a video from its event name and the active scene name. Shop
    /// videos are split further by StoreDialog.Source. When no branch sets a label, it falls back
    /// to the event name and scene joined by an underscore: REWARD_GAME in scene "Map" gives
    /// "game_rewarded_video_Map", and a null name there gives "_Map".
    /// </summary>
    private string GetVideoEnterPathName(string videoEventName)
    {
        string ret = string.Empty;
        var activity = SceneManager.GetActiveScene().name;
        if (videoEventName == REWARD_SHOP)
        {
            // A source with no case here leaves the label empty, so the fallback applies.
            switch (StoreDialog.Source)
            {
                case StoreDialog.OpenSource.Setting:
                    ret = "main_setting_video";
                    break;

                case StoreDialog.OpenSource.ButtterflyFail:
                    ret = "butterfly_move_shop_video";
                    break;

                case StoreDialog.OpenSource.BuyLife:
                    ret = "butterfly_life_shop_video";
                    break;

                case StoreDialog.OpenSource.HalloweenFail:
                    ret = "halloween_move_shop_video";
                    break;

                case StoreDialog.OpenSource.HalloweenBuyLife:
                    ret = "halloween_life_shop_video";
                    break;

                // The map source always ends with a label, defaulting to main_map_video for any
                // scene not listed, unlike the hint sources below, which fall through to the
                // fallback.
                case StoreDialog.OpenSource.Map:
                    if (activity == "PlayScene")
                    {
                        ret = "main_coin_video";
                    }
                    else if (activity == "ButterFlyGameScene")
                    {
                        ret = "butterfly_coin_video";
                    }
                    else if (activity == "DailyGameScene")
                    {
                        ret = "daily_coin_video";
                    }
                    else if (activity == "ButterFlyGameMap")
                    {
                        ret = "butterfly_map_video";
                    }
                    else if (activity == "Map")
                    {
                        ret = "main_map_video";
                    }
                    else if (activity == "HalloweenGameScene")
                    {
                        ret = "halloween_coin_video";
                    }
                    else if (activity == "HalloweenMap")
                    {
                        ret = "halloween_map_video";
                    }
                    else
                    {
                        ret = "main_map_video";
                    }
                    break;

                case StoreDialog.OpenSource.MultiHint:
                    if (activity == "PlayScene")
                    {
                        ret = "main_hint3_video";
                    }
                    else if (activity == "ButterFlyGameScene")
                    {
                        ret = "butterfly_hint3_video";
                    }
                    else if (activity == "DailyGameScene")
                    {
                        ret = "daily_hint3_video";
                    }
                    else if (activity == "HalloweenGameScene")
                    {
                        ret = "halloween_hint3_video";
                    }
                    break;

                case StoreDialog.OpenSource.SpecificHint:
                    if (activity == "PlayScene")
                    {
                        ret = "main_hint2_video";
                    }
                    else if (activity == "ButterFlyGameScene")
                    {
                        ret = "butterfly_hint2_video";
                    }
                    else if (activity == "DailyGameScene")
                    {
                        ret = "daily_hint2_video";
                    }
                    else if (activity == "HalloweenGameScene")
                    {
                        ret = "halloween_hint2_video";
                    }
                    break;

                case  StoreDialog.OpenSource.NormalHint:
                    if (activity == "PlayScene")
                    {
                        ret = "main_hint1_video";
                    }
                    else if (activity == "ButterFlyGameScene")
                    {
                        ret = "butterfly_hint1_video";
                    }
                    else if (activity == "DailyGameScene")
                    {
                        ret = "daily_hint1_video";
                    }
                    else if (activity == "HalloweenGameScene")
                    {
                        ret = "halloween_hint1_video";
                    }
                    break;
            }
        }
        else if (videoEventName == REWARD_GAME)
        {
            // Only the main and daily game scenes get a dedicated label; any other scene uses the
            // fallback.
            if (activity == "PlayScene")
            {
                ret = "main_game_video";
            }
            else if (activity == "DailyGameScene")
            {
                ret = "daily_game_video";
            }
        }
        else if (videoEventName == REWARD_LACKCOIN)
        {
            ret = "main_lackcoin_video";
        }
        else if (videoEventName == REWARD_BONUSWORD)
        {
            if (activity == "PlayScene")
            {
                ret = "main_bonus_video";
            }
            else if (activity == "ButterFlyGameScene")
            {
                ret = "butterfly_bonus_video";
            }
            else if (activity == "DailyGameScene")
            {
                ret = "daily_bonus_video";
            }
            else if (activity == "HalloweenGameScene")
            {
                ret = "halloween_bonus_video";
            }
        }
        else if (videoEventName == REWARD_SUBWORLD)
        {
            ret = "main_subworld_video";
        }
        else if (videoEventName == REWARD_BUTTERFLY)
        {
            ret = "butterfly_life_video";
        }
        else if (videoEventName == REWARD_BUTTERFLY_GAME)
        {
            ret = "butterfly_game_video";
        }
        else if (videoEventName == REWARD_HalloweenLife)
        {
            ret = "halloween_life_video";
        }
        else if (videoEventName == REWARD_HalloweenGame)
        {
            ret = "halloween_game_video";
        }
        else if (videoEventName == REWARD_WrongWord)
        {
            if (activity == "PlayScene")
            {
                ret = "main_wrong_video";
            }
            else if (activity == "ButterFlyGameScene")
            {
                ret = "butterfly_wrong_video";
            }
            else if (activity == "DailyGameScene")
            {
                ret = "daily_wrong_video";
            }
            else if (activity == "HalloweenGameScene")
            {
                ret = "halloween_wrong_video";
            }
        }
        else if (videoEventName == REWARD_PiggyBank)
        {
            ret = "main_piggybank_video";
        }
        if (string.IsNullOrEmpty(ret))//默认
        {
            ret = videoEventName + '_' + activity;
        }
        return ret;
    }

    /// <summary>
    /// Shows a fixed retry toast whatever the error. The fail count added here is zeroed by
    /// ResetRewardVideoTimes at the next cycle.
    /// </summary>
    private void OnRewardVideoAdShowFail(string eventName, IronSourceError error)
    {
        BetaLog.Log.Info("IronSourceError " + error.ToString());
        Toast.instance.ShowMessage("Play failed. Please try again.");
        AppFacade.Instance.GetDataManager<DataManager>().PlayerData.VideoShowFailTimes++;
        BQAnalyReport.AdVideoShowFail(GetVideoEnterPathName(eventName), error.getPlatform());
    }

    /// <summary>
    /// Banner gate for the main game: not ad-free, and CurrentAbsUnlockLevel at or above
    /// BannerBeginLevel.
    /// </summary>
    public bool IsBannerAvailable()
    {
        if (AppFacade.Instance.GetDataManager<DataManager>().PlayerData.IsRemoveAd)
        {
            BetaLog.Log.Info("banner invalid - ad removed");
            return false;
        }

        int curLevel = AppFacade.Instance.GetDataManager<DataManager>().LevelData.CurrentAbsUnlockLevel;
        if (curLevel < ADsConfig.BannerBeginLevel)
        {
            BetaLog.Log.Info("banner invalid - not reach level " + curLevel + "/" + ADsConfig.BannerBeginLevel);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Same banner gate, measured by butterfly progress against ButterflyBannerBeginLevel.
    /// </summary>
    public bool IsButterflyBannerAvailable()
    {
        if (AppFacade.Instance.GetDataManager<DataManager>().PlayerData.IsRemoveAd)
        {
            BetaLog.Log.Info("banner invalid - ad removed");
            return false;
        }

        int curLevel = AppFacade.Instance.GetDataManager<DataManager>().LevelData.ButterFlyTotalUnLockedLevel;
        if (curLevel < ADsConfig.ButterflyBannerBeginLevel)
        {
            BetaLog.Log.Info("banner invalid - not reach level " + curLevel + "/" + ADsConfig.ButterflyBannerBeginLevel);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Same banner gate, measured by the Halloween playedLevel against HolidayBannerBeginLevel.
    /// </summary>
    public bool IsHalloweenBannerAvailable()
    {
        if (AppFacade.Instance.GetDataManager<DataManager>().PlayerData.IsRemoveAd)
        {
            BetaLog.Log.Info("banner invalid - ad removed");
            return false;
        }

        int curLevel = AppFacade.Instance.GetDataManager<DataManager>().BigActivitysdata.localHalloweenData.playedLevel;
        if (curLevel < ADsConfig.HolidayBannerBeginLevel)
        {
            BetaLog.Log.Info("banner invalid - not reach level " + curLevel + "/" + ADsConfig.HolidayBannerBeginLevel);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Checks only IsRemoveAd; the level gates live in the IsXxxBannerAvailable methods, which
    /// callers must consult first.
    /// </summary>
    public void ShowBanner()
    {
        if (AppFacade.Instance.GetDataManager<DataManager>().PlayerData.IsRemoveAd)
        {
            BetaLog.Log.Info("ShowBanner - ad removed");
            return;
        }
        IronSourceAgent.ShowBanner();
    }

    public void HideBanner()
    {
        IronSourceAgent.HideBanner();
    }

    public int GetBannerHeight()
    {
        return IronSourceAgent.GetBannerHeight();
    }

    /// <summary>
    /// This method and the two below are direct pass-throughs to IronSourceAgent's notification
    /// permission calls; the integer returned here comes straight from the agent.
    /// </summary>
    public int GetPushState()
    {
        return IronSourceAgent.GetNotificationState();
    }

    public void RequestPushAuthentication() {
        IronSourceAgent.RequestPushAuthentication();
    }
    
    public void GoToPushSetting()
    {
        IronSourceAgent.GoToPushSetting();
    }
}
