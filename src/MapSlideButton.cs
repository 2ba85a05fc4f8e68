/*
 * Runs the map screen's activity side buttons: it fetches server time, decides which Coin, Combo
 * and Level activity icons show, counts down their remaining time, and queues their auto-shown
 * dialogs. Start registers global event listeners and starts a countdown coroutine that ticks once
 * a second, unless activities are turned off. Each time-fetch callback stores the server time and
 * a sync flag in the shared activity data, refreshes icon visibility, and restarts the countdown
 * so its spans are recomputed from the new time. ProcessData.AutoShowActivitysDialogIDs is a
 * growing string of markers; a substring check on it lets repeated calls skip dialogs already
 * recorded. DialogInfo pairs a dialog to open with the activity type string that is appended as
 * its marker once it is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BetaLog;
using DG.Tweening;
using EventUtil;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Com.BDFramework.BeatyEliminate;

class DialogInfo
{
    public DialogType type;
    public string currentType;

    /// <summary>
    /// currentType is the activity type string appended to AutoShowActivitysDialogIDs when this
    /// entry is dequeued and shown.
    /// </summary>
    public DialogInfo(DialogType type, string currentType)
    {
        this.type = type;
        this.currentType = currentType;
    }
}

public class MapSlideButton : MonoBehaviour
{
    public MapSidebar mapSidebar;
    /// <summary>
    /// Per-activity listeners that receive the formatted remaining time on every countdown tick;
    /// AddAction adds and removes them.
    /// </summary>
    Action<string> coinTimeAction;
    Action<string> levelTimeAction;
    Action<string> combTimeAction;
    Action<string> butterflyTimeAction;

    /// <summary>
    /// Handle to the running ShowTime coroutine, kept so each successful time fetch can stop the
    /// old countdown before starting a new one.
    /// </summary>
    private Coroutine TimeCoroutine;
    /// <summary>
    /// Set by FlushActivityButton once any activity icon is counted and never reset here; it gates
    /// the offline toast and the refetch on regaining focus.
    /// </summary>
    bool HasActivitysInMap;
    /// <summary>
    /// Last formatted countdown text per activity, empty until the first tick, replayed to
    /// listeners as soon as AddAction registers them.
    /// </summary>
    private string LevelTime = string.Empty;
    private string coinTime = string.Empty;
    private string CombTime = string.Empty;

    public GameObject WaitingPanel;
    /// <summary>
    /// One loader per request path (focus refetch, manual or start request, claim-coin close) so
    /// OnDestroy can detach each pending callback.
    /// </summary>
    ConfigLoadUtils configLoadUtils;
    ConfigLoadUtils configLoadUtils_start;
    ConfigLoadUtils configLoadUtils_ClaimCoinDialogClosed;

    /// <summary>
    /// Activities found with a finished but unrewarded gear, filled by
    /// CheckActivitysNeedRewardGifts and emptied by DoGiftRewardAnim.
    /// </summary>
    public List<ActivityItemData> NeedRewardItemDatas = new List<ActivityItemData>();
    [SerializeField]
    private MapActivityCanvas mapActivityCanvas;

    /// <summary>
    /// Pending auto dialogs shown one at a time; dialogShowing is true while one of them is open.
    /// </summary>
    private Queue<DialogInfo> dialogQueue = new Queue<DialogInfo>();
    private bool dialogShowing;
    [SerializeField] private CanvasGroup cgroup;
    void Start()
    {
       
        // With activities off, no listeners are registered and no countdown runs, which OnDestroy
        // mirrors when it unregisters.
        if (!ConsoleManager._instacne.OpenActivity)
        {
            return;
        }

        EventDispatcher.AddEventListener(GlobalEvents.ActivityConfigLoadFinish, ActivityJsonLoadFinish);
        EventDispatcher.AddEventListener(GlobalEvents.ServerTimeGetFinished, ServerTimeGetFinished);
        EventDispatcher.AddEventListener(GlobalEvents.ClaimCoinDialogClose, ClaimCoinDialogClosed);
        EventDispatcher.AddEventListener(GlobalEvents.ActivitysRewardDialogClose, FlushAutoDialog);
        EventDispatcher.AddEventListener<int,bool>(GlobalEvents.SliderEventState, SliderNormal);


        // ShowTime runs here with whatever ServerTime already holds; a later successful fetch
        // restarts it from the synced time.
        FlushActivityButton();
        TimeCoroutine = StartCoroutine(ShowTime());


    }

    public void ShowMapslideRewardPanel()
    {
        Log.Info("map界面开始请求时间");
        // The waiting panel is shown only while some gear is finished but unrewarded;
        // ServerTimeGet hides it again when the response or the 3 second timeout arrives.
        WaitingPanel.SetActive(GetNeedShowRewardPanel());
        configLoadUtils_start = new ConfigLoadUtils(this.gameObject);
        configLoadUtils_start.GetServerConfigWithTimeOut("http://game.timeserver.example/api/game/checkCurTime", ServerTimeGet, 3.0f);
    }

    public void MapslideGetTime()
    {
        Log.Info("map界面开始请求时间 无奖励");
        // Same request as ShowMapslideRewardPanel but uses the handler that skips the reward check
        // and leaves the waiting panel as it is.
        configLoadUtils_start = new ConfigLoadUtils(this.gameObject);
        configLoadUtils_start.GetServerConfigWithTimeOut("http://game.timeserver.example/api/game/checkCurTime", ServerTimeGet_NoReward, 3.0f);
    }

    /// <summary>
    /// Hides or restores the whole button group as the map slider moves: GoOrBack with type 1 fades
    /// the group out and then collapses it, GoOrBack false brings it back, and type 0 changes
    /// nothing.
    /// </summary>
    private void SliderNormal(int type, bool GoOrBack)
    {
        if (GoOrBack)
        {
            if (type == 0)
            {

            }
            else if (type == 1)
            {
                transform.GetComponent<CanvasGroup>().DOFade(0, 0.5f).OnComplete(() =>
                {
                    // Scaling to zero after the fade takes the hidden buttons out of the layout
                    // and out of input.
                    transform.localScale = Vector3.zero;
                }).SetEase(Ease.Linear);

            }
        }
        else
        {
            // The scale is restored first and the running fade-out is killed, so its OnComplete
            // cannot collapse the scale again after the buttons come back.
            transform.localScale = Vector3.one;
            transform.GetComponent<CanvasGroup>().DOKill();
            transform.GetComponent<CanvasGroup>().DOFade(1, 0.5f).SetDelay(0.1f).SetEase(Ease.Linear);
        }
    }

    void OnDestroy()
    {
        // Detaching the loaders' callbacks keeps a request that completes after destruction from
        // calling into this object.
        if (configLoadUtils != null)
        {
            configLoadUtils.RemoveCallBack();
        }

        if (configLoadUtils_start != null)
        {
            configLoadUtils_start.RemoveCallBack();
        }

        if (configLoadUtils_ClaimCoinDialogClosed != null)
        {
            configLoadUtils_ClaimCoinDialogClosed.RemoveCallBack();
        }

        // Listeners are removed only when Start could have added them; if ConsoleManager no longer
        // exists, removal still runs.
        if (ConsoleManager._instacne && !ConsoleManager._instacne.OpenActivity)
        {
            return;
        }

        EventDispatcher.RemoveEventListener(GlobalEvents.ActivityConfigLoadFinish, ActivityJsonLoadFinish);
        EventDispatcher.RemoveEventListener(GlobalEvents.ServerTimeGetFinished, ServerTimeGetFinished);
        EventDispatcher.RemoveEventListener(GlobalEvents.ClaimCoinDialogClose, ClaimCoinDialogClosed);
        EventDispatcher.RemoveEventListener(GlobalEvents.ActivitysRewardDialogClose, FlushAutoDialog);
        EventDispatcher.RemoveEventListener<int,bool>(GlobalEvents.SliderEventState, SliderNormal);

    }


    /// <summary>
    /// Adds (addOrDelete true) or removes a countdown listener for one activity type. On add, the
    /// listener gets the last formatted time at once, an empty string before the first tick, so it
    /// need not wait up to a second. Types other than Coin, Combo and Level are ignored.
    /// </summary>
    public void AddAction(ActivityEnum type, Action<string> TimeAction, bool addOrDelete)
    {
        switch (type)
        {
            case ActivityEnum.Coin:
                if (addOrDelete)
                {
                    coinTimeAction += TimeAction;
                    TimeAction?.Invoke(coinTime);
                }
                else
                {
                    coinTimeAction -= TimeAction;
                }

                break;
            case ActivityEnum.Combo:
                if (addOrDelete)
                {
                    combTimeAction += TimeAction;
                    TimeAction?.Invoke(CombTime);
                }
                else
                {
                    combTimeAction -= TimeAction;
                }

                break;
            case ActivityEnum.Level:
                if (addOrDelete)
                {
                    levelTimeAction += TimeAction;
                    TimeAction?.Invoke(LevelTime);
                }
                else
                {
                    levelTimeAction -= TimeAction;
                }

                break;
        }
    }

    /// <summary>
    /// After the claim-coin dialog closes, time is fetched again through ServerTimeGet, so rewards
    /// that are now due are detected and shown.
    /// </summary>
    void ClaimCoinDialogClosed()
    {
        
        WaitingPanel.SetActive(GetNeedShowRewardPanel());
        configLoadUtils_ClaimCoinDialogClosed = new ConfigLoadUtils(this.gameObject);
        configLoadUtils_ClaimCoinDialogClosed.GetServerConfigWithTimeOut("http://game.timeserver.example/api/game/checkCurTime", ServerTimeGet, 3.0f);
    }

    void ActivityJsonLoadFinish()
    {
    }

    void ServerTimeGetFinished()
    {
    }

    /// <summary>
    /// Handles the time response without reward handling. A response counts as success only when
    /// okOrNot is true and the text is longer than 23 characters; otherwise the sync flag is
    /// cleared and, if any activity icon has been shown, an offline toast appears.
    /// </summary>
    private void ServerTimeGet_NoReward(bool okOrNot, string text)
    {
        if (WaitingPanel)
        {
            WaitingPanel.SetActive(false);
        }

        if (this.gameObject == null)
        {
            return;
        }

        if (okOrNot && text.Length > 23)
        {
            ServerTimeData data = JsonConvert.DeserializeObject<ServerTimeData>(text);

            // data.data.time is taken as Unix time and converted; every other map timer reads this
            // shared ServerTime.
            AppFacade.Instance.GetDataManager().CurrentActivityData.ServerTime = CUtils.UnixToDateTime(data.data.time);
            AppFacade.Instance.GetDataManager().CurrentActivityData.ServerTimeSynchroed = true;
            ServerTimeReachAble(true);
            Log.Info("Map界面获取时间成功");
            if (TimeCoroutine != null)
            {
                StopCoroutine(TimeCoroutine);
            }

            // Restarting the coroutine recomputes all three remaining spans from the newly synced
            // ServerTime.
            TimeCoroutine = StartCoroutine(ShowTime());
        }
        else
        {
            Log.Info("获取服务器时间失败");
            AppFacade.Instance.GetDataManager().CurrentActivityData.ServerTimeSynchroed = false;
            ServerTimeReachAble(false);
        }
        // Valid activities are recomputed and icons refreshed on failure as well;
        // FlushActivityButton returns at once while the time is unsynced.
        AppFacade.Instance.GetDataManager().CurrentActivityData.HandleValidActivitys();
        FlushActivityButton();
        if (!okOrNot || text.Length <= 23)
        {
            if (HasActivitysInMap)
            {
                Toast.instance.ShowMessage("No network connection detected,\n try again later.", 3f, ToastPositionEnum.middle);
            }
        }


        // A second refresh 0.1 s later picks up activity state that changes after the immediate
        // refresh.
        StartCoroutine(WaitForFlushButton());
    }

    /// <summary>
    /// Same flow as ServerTimeGet_NoReward, but on success it first collects activities with
    /// finished, unrewarded gears and opens their reward panels through DoGiftRewardAnim.
    /// </summary>
    private void ServerTimeGet(bool okOrNot, string text)
    {
        if (WaitingPanel)
        {
            WaitingPanel.SetActive(false);
        }

        if (this.gameObject == null)
        {
            return;
        }

        if (okOrNot && text.Length > 23)
        {
            ServerTimeData data = JsonConvert.DeserializeObject<ServerTimeData>(text);

            AppFacade.Instance.GetDataManager().CurrentActivityData.ServerTime = CUtils.UnixToDateTime(data.data.time);
            AppFacade.Instance.GetDataManager().CurrentActivityData.ServerTimeSynchroed = true;
            CheckActivitysNeedRewardGifts();
            DoGiftRewardAnim();
            ServerTimeReachAble(true);
            Log.Info("Map界面获取时间成功");
            if (TimeCoroutine != null)
            {
                StopCoroutine(TimeCoroutine);
            }

            TimeCoroutine = StartCoroutine(ShowTime());
        }
        else
        {
            Log.Info("获取服务器时间失败");
            AppFacade.Instance.GetDataManager().CurrentActivityData.ServerTimeSynchroed = false;
            ServerTimeReachAble(false);
        }
        AppFacade.Instance.GetDataManager().CurrentActivityData.HandleValidActivitys();
        FlushActivityButton();
        if (!okOrNot || text.Length <= 23)
        {
            if (HasActivitysInMap)
            {
                Toast.instance.ShowMessage("No network connection detected,\n try again later.", 3f, ToastPositionEnum.middle);
            }
        }


        StartCoroutine(WaitForFlushButton());
    }

    IEnumerator WaitForFlushButton()
    {
        yield return new WaitForSeconds(0.1f);
        FlushActivityButton();
    }

    /// <summary>
    /// Handler for the refetch on regaining focus; unlike the other handlers it shows the offline
    /// toast on every failure and does no delayed second refresh.
    /// </summary>
    private void BackHomeServerTimeGet(bool okOrNot, string text)
    {
        if (this.gameObject == null)
        {
            return;
        }

        if (WaitingPanel)
        {
            WaitingPanel.SetActive(false);
        }

        if (okOrNot && text.Length > 23)
        {
            ServerTimeData data = JsonConvert.DeserializeObject<ServerTimeData>(text);

            AppFacade.Instance.GetDataManager().CurrentActivityData.ServerTime = CUtils.UnixToDateTime(data.data.time);
            AppFacade.Instance.GetDataManager().CurrentActivityData.ServerTimeSynchroed = true;
            ServerTimeReachAble(true);
            if (TimeCoroutine != null)
            {
                StopCoroutine(TimeCoroutine);
            }

            TimeCoroutine = StartCoroutine(ShowTime());
        }
        else
        {
            Log.Info("获取服务器时间失败");

            AppFacade.Instance.GetDataManager().CurrentActivityData.ServerTimeSynchroed = false;
            ServerTimeReachAble(false);
            Toast.instance.ShowMessage("No network connection detected,\n try again later.", 3f, ToastPositionEnum.middle);
        }
        AppFacade.Instance.GetDataManager().CurrentActivityData.HandleValidActivitys();
        FlushActivityButton();
    }

    /// <summary>
    /// Recounts the visible activity icons while server time is synced. An icon counts when the
    /// activity reports showIcon or the matching ProcessData flag is already set, so once shown it
    /// stays until SetActivityButtonDisable clears the flag. For example, a Coin item whose
    /// showIcon is false but whose CoinIconShow is true still sets ShowCoinItem and adds 1 to
    /// ActivitysNum.
    /// </summary>
    private void FlushActivityButton()
    {
        if (!AppFacade.Instance.GetDataManager().CurrentActivityData.ServerTimeSynchroed)
        {
            return;
        }

        // The count is reset before the loop so repeated refreshes do not accumulate.
        AppFacade.Instance.GetDataManager().CurrentActivityData.ActivitysNum = 0;

        Dictionary<string, ActivityItemData> itemDic = AppFacade.Instance.GetDataManager().CurrentActivityData.ActivityData.activitys;
        foreach (ActivityItemData item in itemDic.Values)
        {
            if (item.GetActivitysProgress().showIcon || AppFacade.Instance.GetDataManager().ProcessData.CoinIconShow)
            {
                if (item.activityType == ActivityEnum.Coin.ToString())
                {

                    HasActivitysInMap = true;
                    AppFacade.Instance.GetDataManager().CurrentActivityData.ShowCoinItem = true;
                    AppFacade.Instance.GetDataManager().CurrentActivityData.ActivitysNum++;
                    AppFacade.Instance.GetDataManager().ProcessData.CoinIconShow = true;
                    // continue skips the Combo and Level checks, which could not match a Coin item
                    // anyway.
                    continue;
                }
            }

            if (item.GetActivitysProgress().showIcon || AppFacade.Instance.GetDataManager().ProcessData.ComboIconShow)
            {
                if (item.activityType == ActivityEnum.Combo.ToString())
                {
                    HasActivitysInMap = true;
                    AppFacade.Instance.GetDataManager().CurrentActivityData.ShowCombItem = true;
                    AppFacade.Instance.GetDataManager().ProcessData.ComboIconShow = true;
                    AppFacade.Instance.GetDataManager().CurrentActivityData.ActivitysNum++;
                    continue;
                }
            }

            if (item.GetActivitysProgress().showIcon || AppFacade.Instance.GetDataManager().ProcessData.LevelIconShow)
            {
                if (item.activityType == ActivityEnum.Level.ToString())
                {
                    HasActivitysInMap = true;
                    AppFacade.Instance.GetDataManager().CurrentActivityData.ShowLevelItem = true;
                    AppFacade.Instance.GetDataManager().ProcessData.LevelIconShow = true;
                    AppFacade.Instance.GetDataManager().CurrentActivityData.ActivitysNum++;
                }
            }
        }

        // Listeners are told the flags and ActivitysNum are up to date.
        EventDispatcher.TriggerEvent(GlobalEvents.MapSliderButtonFlushedButtons);
    }

    /// <summary>
    /// Opens at most one automatic dialog per call, in priority order: Halloween, then the gift
    /// package, then the activity intro dialogs. Each choice appends its marker to
    /// AutoShowActivitysDialogIDs so later calls skip it. Nothing shows while the Show13UserGuid
    /// flag is set.
    /// </summary>
    private void FlushAutoDialog()
    {
        if (AppFacade.Instance.GetDataManager().ProcessData.Show13UserGuid)
        {
            return;
        }

        if (AppFacade.Instance.GetDataManager().BigActivitysdata.bigActivityOpen &&
            !AppFacade.Instance.GetDataManager().ProcessData.AutoShowActivitysDialogIDs.Contains("Halloween") &&
            AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.isCanPlayHalloween())
        {
            // The marker is appended before the dialog opens, so the Halloween dialog is
            // auto-shown only once per saved marker string.
            AppFacade.Instance.GetDataManager().ProcessData.AutoShowActivitysDialogIDs += "Halloween";
            DialogController.instance.ShowDialog(DialogType.HalloweenDialog, DialogShow.DONT_SHOW_IF_OTHERS_SHOWING);
        }
        else if (!AppFacade.Instance.GetDataManager().ProcessData.AutoShowActivitysDialogIDs.Contains("GiftPackge") &&
            ShowGiftPackge())
        {
            AppFacade.Instance.GetDataManager().ProcessData.AutoShowActivitysDialogIDs += "GiftPackge";
            // The gift package dialog needs loaded config with a store and an active package; the
            // marker is still recorded when either is missing.
            UserConfigData configData = AppFacade.Instance.GetDataManager().BusinessData.ConfigData;
            if (configData != null && configData.IapStore != null)
            {
                IapItem activeItem = configData.IapStore.GetActivePackage();
                if (activeItem != null)
                {
                    String player = AppFacade.Instance.GetDataManager().BusinessData.PlayerTag;
                    String iapGroup = AppFacade.Instance.GetDataManager().ShopData.GroupId;

                    // int.Parse throws if productCoins is not an integer string.
                    DialogController.instance.ShowDialog(DialogType.GiftPackageActivityDialog, DialogShow.REPLACE_CURRENT,
                        new DialogData(int.Parse(activeItem.productCoins), activeItem));
                }
            }
        }
        else
        {

            bool hasShowContinueDialog = false;
            Dictionary<string, ActivityItemData> itemDic =
                AppFacade.Instance.GetDataManager().CurrentActivityData.ActivityData.activitys;


            // Each activity type is appended as a marker after AutoShowDialog has checked it, so
            // each activity's intro dialog is queued at most once; an activity without showIcon is
            // marked without being shown.
            foreach (ActivityItemData item in itemDic.Values)
            {
                if (item.GetActivitysProgress().showIcon &&
                    item.activityType == ActivityEnum.Combo.ToString())
                {
                    hasShowContinueDialog = AutoShowDialog(item, DialogType.ActivityCombDesDialog);
                }
                else if (item.GetActivitysProgress().showIcon &&
                         item.activityType == ActivityEnum.Level.ToString())
                {
                    hasShowContinueDialog = AutoShowDialog(item, DialogType.ActivityLevelDesDialog);
                }
                else if (item.GetActivitysProgress().showIcon &&
                         item.activityType == ActivityEnum.Coin.ToString())
                {
                    hasShowContinueDialog = AutoShowDialog(item, DialogType.ActivityCoinDesDialog);
                }
                
                AppFacade.Instance.GetDataManager().ProcessData.AutoShowActivitysDialogIDs += item.activityType;
            }
            foreach (var item in itemDic.Values)
            {
                if (!AppFacade.Instance.GetDataManager().ProcessData.AutoShowActivitysDialogIDs.Contains(item.activityType))
                {
                    AppFacade.Instance.GetDataManager().ProcessData.AutoShowActivitysDialogIDs += item.activityType;
                }
            }

        }
    }

    /// <summary>
    /// True only when config and its store are loaded and the store reports an unpurchased package.
    /// </summary>
    bool ShowGiftPackge()
    {
        UserConfigData configData = AppFacade.Instance.GetDataManager().BusinessData.ConfigData;
        if (configData != null && configData.IapStore != null && configData.IapStore.HasPackageUnpurchased())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Adds each activity with at least one finished, unrewarded gear to NeedRewardItemDatas
    /// exactly once; the Contains check stops an activity with several such gears from being added
    /// twice.
    /// </summary>
    private void CheckActivitysNeedRewardGifts()
    {
        //检测哪些活动的哪些奖励需要展示
        ActivityData data = AppFacade.Instance.GetDataManager().CurrentActivityData.ActivityData;

        foreach (ActivityItemData item in data.activitys.Values)
        {
            foreach (ActivityItemNativeData subItem in item.SelfProgress.GearDictionary.Values)
            {
                if (subItem.Finish && !subItem.rewarded)
                {
                    Log.Info("需要弹出面板给奖励");
                    if (!NeedRewardItemDatas.Contains(item))
                    {
                        NeedRewardItemDatas.Add(item);
                        Log.Info("完成大活动次数:" + NeedRewardItemDatas.Count);
                    }
                    else
                    {
                        Log.Info("完成了多个");
                    }

                    
                }
            }
        }
    }    
    
    /// <summary>
    /// Same test as CheckActivitysNeedRewardGifts but returns on the first match without collecting
    /// anything; it decides whether the waiting panel is shown.
    /// </summary>
    private bool GetNeedShowRewardPanel()
    {
        //检测哪些活动的哪些奖励需要展示
        ActivityData data = AppFacade.Instance.GetDataManager().CurrentActivityData.ActivityData;

        foreach (ActivityItemData item in data.activitys.Values)
        {
            foreach (ActivityItemNativeData subItem in item.SelfProgress.GearDictionary.Values)
            {
                if (subItem.Finish && !subItem.rewarded)
                {
                    return true;
                    
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Opens the reward panel of each collected activity, counts one ActivityGifts increment per
    /// call no matter how many activities qualified, and then empties the list so the next fetch
    /// starts fresh.
    /// </summary>
    private void DoGiftRewardAnim()
    {
        //领取奖励
        bool UnLockActivityButton = true;
        if (NeedRewardItemDatas.Count > 0)
        {
            for (int i = 0; i < NeedRewardItemDatas.Count; i++)
            {
                // Enum.Parse throws if an activityType string does not name an ActivityEnum
                // member.
                switch ((ActivityEnum)Enum.Parse(typeof(ActivityEnum), NeedRewardItemDatas[i].activityType))
                {
                    case ActivityEnum.Combo:
                        UnLockActivityButton = false;
                        Log.Info("comb面板有奖励需要弹出");
                        mapActivityCanvas.ShowPanel(ActivityEnum.Combo, true);
                        break;
                    case ActivityEnum.Coin:
                        UnLockActivityButton = false;
                        Log.Info("coin面板有奖励需要弹出");
                        mapActivityCanvas.ShowPanel(ActivityEnum.Coin, true);
                        break;
                    case ActivityEnum.Level:
                        UnLockActivityButton = false;
                        Log.Info("level面板有奖励需要弹出");
                        mapActivityCanvas.ShowPanel(ActivityEnum.Level, true);
                        break;
                }
            }

            Log.Info("活动奖励次数" + NeedRewardItemDatas[0].activityType + ":" + NeedRewardItemDatas[0].SelfProgress.GearDictionary.Count);
            AppFacade.Instance.GetDataManager().ProcessData.ActivityGifts++;
        }

        NeedRewardItemDatas.Clear();
    }

    /// <summary>
    /// Entry point for automatic dialogs: a subscription reminder, if the store asks for one and it
    /// has not been shown, takes priority and is shown only once; otherwise it falls through to
    /// FlushAutoDialog.
    /// </summary>
    public void ShowAnyDialog()
    {
        if (AppFacade.Instance.GetDataManager().ProcessData.Show13UserGuid)
        {
            return;
        }
        
        bool isNeedSunscriptionRemind = false;
        // ConfigData may still be null before the user config has loaded, as in FlushAutoDialog.
        IapStore iapStore = AppFacade.Instance.GetDataManager().BusinessData.ConfigData?.IapStore;
        IapItem iapItem = null;

        if (iapStore != null)
        {
            isNeedSunscriptionRemind = iapStore.MapSlideShowSunscription(out iapItem);
        }

        if (isNeedSunscriptionRemind && iapItem != null &&
            !AppFacade.Instance.GetDataManager().ProcessData.AutoShowActivitysDialogIDs.Contains("Sunscription"))
        {
            AppFacade.Instance.GetDataManager().ProcessData.AutoShowActivitysDialogIDs += "Sunscription";
            int currentLevel = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel;
            String player = AppFacade.Instance.GetDataManager().BusinessData.PlayerTag;
            String iapGroup = AppFacade.Instance.GetDataManager().ShopData.GroupId;
            
            // Records that the subscription dialog was opened from the activity path before the
            // dialog reads it.
            AppFacade.Instance.GetDataManager().ShopData.SubDialogOpenStyle = PurchaseData.SubscriptionDialogOpenStype.e_activity;
            
            DialogController.instance.ShowDialog(DialogType.SubscriptionDialog, DialogShow.REPLACE_CURRENT,
                new DialogData(int.Parse(iapItem.productCoins), iapItem));
        }
        else
        {
            FlushAutoDialog();
        }
    }

    /// <summary>
    /// Counts down all three activities. Remaining spans are computed once from each end time minus
    /// ServerTime, then reduced by one second per tick rather than re-read from a clock. For
    /// example, end 12:00:10 with ServerTime 12:00:00 gives 10 s, and the first tick after one
    /// second shows 9 s. A missing activity uses the 1970 fallback, so its span starts negative.
    /// </summary>
    IEnumerator ShowTime()
    {
        // DateTime.Parse throws if endTime is not a date string in the current culture; the
        // fallback string is produced with DateTime.ToString in that same culture, so it parses
        // back.
        DateTime levelendTime = DateTime.Parse(GetActivityItemData(ActivityEnum.Level));
        DateTime coinendTime = DateTime.Parse(GetActivityItemData(ActivityEnum.Coin));
        DateTime combendTime = DateTime.Parse(GetActivityItemData(ActivityEnum.Combo));
        Log.Info("显示时间:" + levelendTime);
        Log.Info("显示时间:" + coinendTime);
        Log.Info("显示时间:" + combendTime);

        var secondSpan = new TimeSpan(0, 0, 0, 1);


        TimeSpan levelcdSpan = levelendTime - AppFacade.Instance.GetDataManager().CurrentActivityData.ServerTime;
        TimeSpan coincdSpan = coinendTime - AppFacade.Instance.GetDataManager().CurrentActivityData.ServerTime;
        TimeSpan combcdSpan = combendTime - AppFacade.Instance.GetDataManager().CurrentActivityData.ServerTime;

        Log.Info("服务器时间:" + AppFacade.Instance.GetDataManager().CurrentActivityData.ServerTime);

        while (true)
        {
            yield return new WaitForSeconds(1.0f);
            levelcdSpan = levelcdSpan.Subtract(secondSpan);

            // The same formatted text goes to registered listeners and to any bound Text field in
            // the shared activity data.
            LevelTime = CUtils.GetFormatTime(levelcdSpan);

            levelTimeAction?.Invoke(LevelTime);

            if (AppFacade.Instance.GetDataManager().CurrentActivityData.LevelText)
            {
                AppFacade.Instance.GetDataManager().CurrentActivityData.LevelText.text = LevelTime;
            }


            coincdSpan = coincdSpan.Subtract(secondSpan);
            coinTime = CUtils.GetFormatTime(coincdSpan);
            coinTimeAction?.Invoke(coinTime);
            if (AppFacade.Instance.GetDataManager().CurrentActivityData.CoinText)
            {
                AppFacade.Instance.GetDataManager().CurrentActivityData.CoinText.text = coinTime;
            }

            combcdSpan = combcdSpan.Subtract(secondSpan);
            CombTime = CUtils.GetFormatTime(combcdSpan);
            combTimeAction?.Invoke(CombTime);
            if (AppFacade.Instance.GetDataManager().CurrentActivityData.CombText)
            {
                AppFacade.Instance.GetDataManager().CurrentActivityData.CombText.text = CombTime;
            }

            // When a formatted time equals "00:00:00" exactly, its icon flags are cleared; the
            // change appears on the next FlushActivityButton.
            if (coinTime.Equals("00:00:00"))
            {
                SetActivityButtonDisable(ActivityEnum.Coin);
            }

            if (LevelTime.Equals("00:00:00"))
            {
                SetActivityButtonDisable(ActivityEnum.Level);
            }

            if (CombTime.Equals("00:00:00"))
            {
                SetActivityButtonDisable(ActivityEnum.Combo);
            }
        }
    }

    /// <summary>
    /// Clears both the sticky ProcessData flag and the current show flag for one type, so
    /// FlushActivityButton no longer counts that icon unless the activity reports showIcon again.
    /// </summary>
    private void SetActivityButtonDisable(ActivityEnum type)
    {
        switch (type)
        {
            case ActivityEnum.Coin:

                AppFacade.Instance.GetDataManager().ProcessData.CoinIconShow = false;
                AppFacade.Instance.GetDataManager().CurrentActivityData.ShowCoinItem = false;

                break;
            case ActivityEnum.Level:

                AppFacade.Instance.GetDataManager().ProcessData.LevelIconShow = false;
                AppFacade.Instance.GetDataManager().CurrentActivityData.ShowLevelItem = false;
                break;
            case ActivityEnum.Combo:
                AppFacade.Instance.GetDataManager().ProcessData.ComboIconShow = false;
                AppFacade.Instance.GetDataManager().CurrentActivityData.ShowCombItem = false;
                break;
        }
    }

    /// <summary>
    /// Returns the endTime string of the first activity whose type matches, or the 1970-01-01
    /// string when none does.
    /// </summary>
    private string GetActivityItemData(ActivityEnum typEnum)
    {
        foreach (ActivityItemData item in AppFacade.Instance.GetDataManager().CurrentActivityData.ActivityData.activitys
            .Values)
        {
            if (item.activityType == typEnum.ToString())
            {
                return item.endTime;
            }
        }

        return new DateTime(1970, 1, 1, 0, 0, 0, 0).ToString();
    }

    /// <summary>
    /// Queues an intro dialog when the activity allows auto-show, has no marker yet, and still has
    /// at least one unrewarded gear, showing it at once if no queued dialog is open. Returns true
    /// only when it queued one.
    /// </summary>
    bool AutoShowDialog(ActivityItemData current, DialogType dialogtype)
    {
        if (current.AutoShowDialog &&
            !AppFacade.Instance.GetDataManager().ProcessData.AutoShowActivitysDialogIDs.Contains(
                current.activityType))
        {
            bool hasUnRewarded = false;
            foreach (ActivityItemNativeData subItem in current.SelfProgress.GearDictionary.Values)
            {
                if (!subItem.rewarded)
                {
                    hasUnRewarded = true;
                }
            }

            if (dialogtype == DialogType.ButterflyDialog)
            {
                hasUnRewarded = true;
            }

            if (hasUnRewarded)
            {
                dialogQueue.Enqueue(new DialogInfo(dialogtype, current.activityType));
                if (!dialogShowing)
                {
                    ShowDialog();
                    dialogShowing = true;
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Shows the next queued dialog, records its activity marker, and stacks it with DialogClosed
    /// and ClickGo callbacks; with an empty queue nothing happens.
    /// </summary>
    void ShowDialog()
    {
        if (dialogQueue.Count > 0)
        {
            DialogInfo curInfo = dialogQueue.Dequeue();

            AppFacade.Instance.GetDataManager().ProcessData.AutoShowActivitysDialogIDs += curInfo.currentType;
            DialogData dialogData = new DialogData(
                DialogClosed,
                ClickGo);
            DialogController.instance.ShowDialog(curInfo.type, DialogShow.STACK, dialogData);
        }
    }

    /// <summary>
    /// Closing a queued dialog opens the next, so the queued dialogs appear one after another.
    /// </summary>
    private void DialogClosed()
    {
        dialogShowing = false;
        ShowDialog();
    }

    /// <summary>
    /// Pressing Go drops every remaining queued dialog.
    /// </summary>
    void ClickGo()
    {
        dialogQueue.Clear();
    }

    /// <summary>
    /// Reports time-server reachability to the MapSidebar found in the scene and stores it in
    /// ProcessData for other screens.
    /// </summary>
    void ServerTimeReachAble(bool reach)
    {
        Log.Info("map ser time :" + reach);
        
        
        
        MapSidebar bar = FindObjectOfType<MapSidebar>();
        bar.ServerTimeReachable(reach);
        AppFacade.Instance.GetDataManager().ProcessData.TimeServerReachAble = reach;
    }

    void OnApplicationFocus(bool focus)
    {
        // Only a map that has shown an activity icon refetches time on regaining focus, because
        // the countdowns depend on ServerTime.
        if (focus && HasActivitysInMap)
        {
            Log.Info(" 获取焦点 请求网络时间");

            configLoadUtils = new ConfigLoadUtils(this.gameObject);
            configLoadUtils.GetServerConfig("http://game.timeserver.example/api/game/checkCurTime",
                BackHomeServerTimeGet, this.gameObject);
        }
    }
}
