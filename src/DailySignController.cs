/*
 * Builds and drives the daily sign-in reward list for the current gift round. Start runs Init,
 * which creates one item per day and marks each as claimed, waiting, claimable or not yet reached,
 * using the player's claim count and the time since the last claim. Init then scrolls the list
 * toward today's item. When the scroll ends, or when the panel is destroyed, GetRewardGift claims
 * the item stored by SetCurrentGiftPosition if that item is claimable, through OnClaimClicked.
 * Coroutines run a per-second countdown for a waiting item and refresh every state each 30 seconds
 * while isShowing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using BetaLog;
using EventUtil;
using Newtonsoft.Json;
using Com.BDFramework.BeatyEliminate;

public class DailySignController : MonoBehaviour
{
    public GameObject DailySignItemPrefabs;
    public GameObject GiftDialog;
    public GameObject Hint3UnlockDialog;

    public ScrollRect scrollRect;
    public GameObject ScrollViewContent;

    /// <summary>
    /// Scroll tween started by SmoothScroll; Update kills it on any input, and its completion
    /// callback sets it back to null.
    /// </summary>
    Tweener tweener;
    /// <summary>
    /// Set by any key or mouse press; SmoothScroll then moves to the target in 0.1 seconds instead
    /// of easing over the full duration.
    /// </summary>
    bool stopScroll;

    //已经创建的高度，这个是变化的
    int totalItemHeight = 0;
    //每个item的高度，这个变量默认是第一个被算出来的
    int ItemHeight = 0;

    /// <summary>
    /// Indexed by day index and filled in Init; UpdateItemState and SetTomorrowItem read it, so
    /// they rely on Init having run.
    /// </summary>
    DailySignItem[] itemArr;
    WaitDialog wait;

    /// <summary>
    /// True from Start until OnDestroy; this ends the AutoUpdateItemState loop.
    /// </summary>
    bool isShowing = false;

    private static TimeSpan localDetaTime = new TimeSpan(0, 0, 0);
    public  Transform[] IphonexTransforms;
    /// <summary>
    /// Set once GetRewardGift has claimed; OnDestroy claims only when this is still false.
    /// </summary>
    bool playerGetGifted=false;

    //判断当前获取奖励的Item（即countDown到0的Item）
    DailySignItem currentRewardGiftItem;
    //当前的Item往后顺延，获取他的下一个SignItem对象
    DailySignItem tomorrowItem;

    public CanvasGroup CurrentCanvasGroup;

    public RectTransform scrollRectcontent;
    void Start()
    {
        Log.Info(">>>>DailySignController start");
        ReViewIphoneX();
        isShowing = true;
        localDetaTime = new TimeSpan(0, 0, 0);
        StartCoroutine(Init());
        // Paired with the removal in OnDestroy so the static dispatcher does not keep calling a
        // destroyed controller.
        EventDispatcher.AddEventListener<bool>(GlobalEvents.DailySignParticleSystemVisible, OnParticleSystemChange);
        // The red dot is hidden while the panel is open, and OnDestroy raises it again.
        EventDispatcher.TriggerEvent(GlobalEvents.RedDot, false);
    }
    void ReViewIphoneX()
    {
        // On iPhone X screens every listed transform moves down 30 units at once (duration 0). The
        // scroll content loses 30 units of height and moves down by the same amount.
        if (CUtils.IsIphoneX())
        {
            for (int i = 0; i < IphonexTransforms.Length;i++) {
                IphonexTransforms[i].DOBlendableLocalMoveBy(new Vector3(0, -30, 0), 0, false);
            }
            scrollRectcontent.sizeDelta = new Vector2(scrollRectcontent.sizeDelta.x, scrollRectcontent.sizeDelta.y - 30);
            scrollRectcontent.localPosition += new Vector3(0, -30,0);
        }
    }
    void OnDestroy()
    {
        EventDispatcher.RemoveEventListener<bool>(GlobalEvents.DailySignParticleSystemVisible, OnParticleSystemChange);
        Log.Info(">>>>DailySignController destroy");
        isShowing = false;
        // Claims the pending reward here when the scroll did not finish and claim it before the
        // panel closed.
        if(!playerGetGifted)
            GetRewardGift();

        EventDispatcher.TriggerEvent(GlobalEvents.RedDot, true);
    }

    void Update()
    {
        if(Input.anyKeyDown)
        {
            stopScroll = true;
            if (null != tweener)
            {
                // Kill(true) completes the tween first, so its onComplete still runs and
                // SmoothScrollComplete still claims.
                tweener.Kill(true);
            }
        }
    }

    void OnParticleSystemChange(bool bShow)
    {
    }

    //----------tools------------
    public static bool IsValid()
    {
        // True only when the whole config chain down to DailySign exists; GetCurDailyGiftRoundData
        // reads that chain without null checks.
        BusinessData businessData = AppFacade.Instance.GetDataManager().BusinessData;
        return businessData != null
            && businessData.ConfigData != null
            && businessData.ConfigData.RewardConfig != null
            && businessData.ConfigData.RewardConfig.DailySign != null;
    }
    public static bool IsDailySignMustShow()
    {
        int showTimes = CUtils.GetIntPlayerPrefs("PlayerDailySignPanelShowTimes");
        return isCanClaim();
    }
    //距离claim还剩的时间间隔
    static TimeSpan GetClaimTimeSpan()
    {
        // Positive before the next midnight after the last claim, negative after it; a claim at
        // 23:00 gives +1 hour an hour later.
        return GetDailySignAvalibleStartDateTime() - DateTime.Now;
    }
    //是否可以点击claim按钮
    public static bool isCanClaim()
    {
        // Claimable only once strictly past that midnight; a span of exactly zero counts as not
        // claimable here.
        return GetClaimTimeSpan().TotalSeconds < 0;
    }
    //初始化item列表，并遍历对应item的领取状态
    IEnumerator Init()
    {
        //每日call参数列表
        UserConfigDailyGiftItem[] configItems = GetCurDailyGiftRoundData().Items;
        //距离领取窗口开启时间的时间差
        TimeSpan ClaimTimeSpan = GetClaimTimeSpan();
        // Sizes are read before any item is added so the final content height can reuse the
        // original width.
        Vector2 contentSize = ScrollViewContent.GetComponent<RectTransform>().sizeDelta;
        int scrollHeight = (int)scrollRect.GetComponent<RectTransform>().rect.height;

        int contenLocalY = 0;
        int targetItemY = 0;
        // Indices below this count are claimed, and the index equal to it is today's item.
        int signDayCount = AppFacade.Instance.GetDataManager().PlayerData.DailySignClaimCount;
        itemArr = new DailySignItem[configItems.Length];
        // Items are built from the last day down to the first, so when today's item is built,
        // totalItemHeight holds the heights of today and all later days. With 7 items of 101 units
        // and a count of 2, today's targetItemY is 505.
        for (int i = configItems.Length - 1; i >= 0; i--)
        {
            UserConfigDailyGiftItem configItem = configItems[i];

            DailySignItem item = addDailySignItemToScrollView(configItems.Length, i);

            // A plain object yielded from a coroutine resumes the next frame, so items are created
            // one per frame.
            yield return item;

            // Stops building if the prefab has no DailySignItem; lower indices of itemArr then
            // stay null.
            if (null == item)
                break;

            item.Init(this, i, configItem, configItems.Length);


            // The last claimed item shows the today image only while the next claim is not yet
            // open, meaning today's reward is already taken.
            if (i < signDayCount)
            {
                //统计已经领取的item
                item.SetState(SignItemState.claimed);

                //判断是否是昨日，如果是则显示今日的png

                if (i == (signDayCount - 1) && !isCanClaim())
                    item.SetTodayImage();
            }
            else if (i == signDayCount)
            {
                //对当前日期 item再判断，如果当前时间离领取时间还差 ClaimTimeSpan
                if (ClaimTimeSpan.TotalSeconds > 0)
                {
                    // The countdown coroutine turns this item to to_claim when the span reaches
                    // zero.
                    item.SetState(SignItemState.wait_claim);
                    //判断当前Item是否正在等待领取
                    SetGetedGiftState();
                    StartCoroutine(UpdateClaimCountdown(item, ClaimTimeSpan));
                }
                else
                {
                    item.SetState(SignItemState.to_claim);
                }
                //遍历到每一项的时候，super果每一项的Y中心位置大于滚动文本上方，则记录下来这个值为目标滚动位置
                targetItemY = totalItemHeight;
            }
            else
            {
                item.SetState(SignItemState.none);
            }

            itemArr[i] = item;
        }

        ScrollViewContent.GetComponent<RectTransform>().sizeDelta = new Vector2(contentSize.x, totalItemHeight);

        // Half of the viewport height left over beside one item; a viewport of 800 and an item of
        // 101 give 349.
        int padding = (scrollHeight - ItemHeight) / 2;

        //滚动到相应位置，地段item显示在scrollrect高度1/3的位置
        if (targetItemY + padding > totalItemHeight)
        {
            // Target too near the end, so the content is pinned to its bottom. With 7 items (707),
            // a target of 505 and a padding of 349, 854 exceeds 707 and gives 707 − 800 = −93,
            // which the check below clamps to 0.
            contenLocalY = totalItemHeight - scrollHeight;
        }
        else
        {
            // With 30 items (3030) and a target of 1515, this gives 1515 − 800 + 349 = 1064.
            contenLocalY = targetItemY - scrollHeight + padding;
        }

        //top 防止链接内容太少，不能充满scrollRect时，会意外滚动
        if (contenLocalY < 0)
        {
            contenLocalY = 0;
        }

        if (contenLocalY > 0)
        {
            // The content first jumps to seven items short of the target, clamped at 0, and the
            // tween covers only the last stretch. For example, 1064 − 707 gives 357.
            int topTargetHeight = contenLocalY - ItemHeight * 7;

            if (topTargetHeight < 0)
            {
                topTargetHeight = 0;
            }

            ScrollViewContent.transform.SetLocalY(topTargetHeight);
            CurrentCanvasGroup.alpha = 1;
            StartCoroutine(SmoothScroll(contenLocalY, 1f));
        }
        else
        {
            int x = 0;
            // No scroll is needed, so a 0.5-second dummy tween acts as a timer before the list is
            // shown and the reward is claimed.
            DG.Tweening.DOTween.To(() => x, y => x = y, 100, 0.5f).OnComplete(() =>
            {
                CurrentCanvasGroup.alpha = 1;
                SmoothScrollComplete();
            });
        }
        StartCoroutine(AutoUpdateItemState());
        //修改今日Call-in逻辑，如果今日的call-in是可以获取的状态不再计入记数
        int showTimes = CUtils.GetIntPlayerPrefs("PlayerDailySignPanelShowTimes");
        CPlayerPrefs.SetInt("PlayerDailySignPanelShowTimes", isCanClaim() ? showTimes + 1 : 0);
        if (showTimes == 0)
        {
            EventDispatcher.TriggerEvent(GlobalEvents.DailySignMustClaim);
        }
    }

    IEnumerator SmoothScroll(int contenLocalY, float duration)
    {
        // The one-second delay gives a key press the chance to set stopScroll before the tween
        // begins; both branches end in SmoothScrollComplete.
        yield return new WaitForSeconds(1);
        if (!stopScroll)
        {
            tweener = ScrollViewContent.transform.DOLocalMoveY(contenLocalY, duration).SetEase(Ease.InOutQuad);

            tweener.onComplete += delegate ()
            {
                tweener = null;
                SmoothScrollComplete();
            };
        }
        else
        {
            tweener = ScrollViewContent.transform.DOLocalMoveY(contenLocalY, 0.1f).SetEase(Ease.Linear);
            tweener.onComplete += delegate ()
            {
                tweener = null;
                SmoothScrollComplete();
            };
        }
    }

    void SmoothScrollComplete()
    {
        GetRewardGift();
    }

    void GetRewardGift()
    {
        // Claims only when an item was set through SetCurrentGiftPosition and it is still
        // to_claim, so a repeat call after claiming does nothing.
        if (currentRewardGiftItem != null && currentRewardGiftItem.itemState == SignItemState.to_claim)
        {
            OnClaimClicked(currentRewardGiftItem);
            playerGetGifted = true;
            Debug.LogError("SmoothScrollComplete");
        }
    }
    private IEnumerator AutoUpdateItemState()
    {
        while (isShowing)
        {
            yield return new WaitForSeconds(30);
            UpdateItemState();
        }
    }

    //向滚动列表中添加gift信息，（背景图符号与信息生成）,每次成功之后重新计算scrollview的大小，以便保证下一个item压缩到正确位置
    DailySignItem addDailySignItemToScrollView(int totalDays, int dayIndex)
    {
        // worldPositionStays is false, so the item keeps the prefab's local layout under the
        // content.
        GameObject obj = GameObject.Instantiate(DailySignItemPrefabs);
        obj.transform.SetParent(ScrollViewContent.transform, false);

        // Adds the rect height plus 1, truncated; a 100.6-unit item adds 101.
        totalItemHeight += (int)(obj.GetComponent<RectTransform>().rect.height + 1);

        if (ItemHeight == 0)
        {
            // The first item sets ItemHeight, including the extra 1 unit.
            ItemHeight = totalItemHeight;
        }

        DailySignItem item = obj.GetComponent<DailySignItem>();

        return item;
    }

    /// <summary>
    /// 根据已领取的Call-in数量来计算当前Item的状态
    /// </summary>
    public void UpdateItemState()
    {
        // Applies the same state rules as Init, without the today image or a countdown; any
        // exception, including one from itemArr being unset, is ignored.
        try
        {
            TimeSpan ClaimTimeSpan = GetClaimTimeSpan();
            int signDayCount = AppFacade.Instance.GetDataManager().PlayerData.DailySignClaimCount;
            for (int i = itemArr.Length - 1; i >= 0; i--)
            {

                DailySignItem item = itemArr[i];

                if (i < signDayCount)
                {
                    item.SetState(SignItemState.claimed);
                }
                else if (i == signDayCount)
                {
                    if (ClaimTimeSpan.TotalSeconds > 0)
                        item.SetState(SignItemState.wait_claim);
                    else
                        item.SetState(SignItemState.to_claim);
                }
                else
                {
                    item.SetState(SignItemState.none);
                }
            }
        }
        catch (System.Exception e)
        {

        }
    }

    #region  ---------------逻辑处理------------
    /// <summary>
    /// 获取每日领取时间
    /// </summary>
    /// <returns></returns>
    public static System.DateTime GetDailySignAvalibleStartDateTime()
    {
        //从上次领取时间开始加一天
        System.DateTime claimedDateTime = AppFacade.Instance.GetDataManager().PlayerData.LastDailySignClaimDate;
        // Midnight of the day after the last claim, so a claim at 23:59 becomes available one
        // minute later.
        claimedDateTime = claimedDateTime.AddDays(1);

        return new System.DateTime(claimedDateTime.Year, claimedDateTime.Month, claimedDateTime.Day);
    }
    public static System.DateTime ConvertToStandTime(System.DateTime dateTime)
    {
        // The shift equals the local UTC offset plus 8 hours, so the result is the same instant in
        // UTC−8; on a UTC+0 device it subtracts 8 hours.
        TimeSpan timeSpan = TimeZone.CurrentTimeZone.GetUtcOffset(System.DateTime.Now) - new TimeSpan(-8, 0, 0);

        return dateTime - timeSpan;
    }
    private static int curRoundIndex = 1;
    /// <summary>
    /// Static cache shared by every controller instance; it is filled from PlayerPrefs on first
    /// use.
    /// </summary>
    private static UserConfigDailyGiftRound curUserConfigDailyGiftRound;

    public static UserConfigDailyGiftRound GetCurDailyGiftRoundData()
    {
        int signIndex = AppFacade.Instance.GetDataManager().PlayerData.DailySignClaimCount;

        if (curUserConfigDailyGiftRound == null) {
            // A stored −1 means no round has been saved yet; the first round is DailyGifts[0], and
            // its index and JSON copy are stored.
            curRoundIndex = CPlayerPrefs.GetInt("PlayerDailySignRoundConfig", -1);
            //第一次轮配置
            if (curRoundIndex < 0) {
                curRoundIndex = 0;
                curUserConfigDailyGiftRound = AppFacade.Instance.GetDataManager().BusinessData.ConfigData.RewardConfig.DailySign.DailyGifts[curRoundIndex];
                CPlayerPrefs.SetInt("PlayerDailySignRoundConfig", curRoundIndex);
                CPlayerPrefs.SetString("PlayerDailySignRoundData", JsonConvert.SerializeObject(curUserConfigDailyGiftRound));
                return curUserConfigDailyGiftRound;
            }

            var str = CPlayerPrefs.GetString("PlayerDailySignRoundData");
            // Later loads use the saved JSON copy of the round, not the current config.
            curUserConfigDailyGiftRound = JsonConvert.DeserializeObject<UserConfigDailyGiftRound>(str);
        }

        //已经完成一轮配置，直接调换另外一个配置
        if (signIndex == curUserConfigDailyGiftRound.Items.Length)
        {
            var configs = AppFacade.Instance.GetDataManager().BusinessData.ConfigData.RewardConfig.DailySign.DailyGifts;
            curRoundIndex = 1;
            curUserConfigDailyGiftRound = configs[curRoundIndex];
            //DailySignIndex设置为object类型，唯一一个object类型的参数
            AppFacade.Instance.GetDataManager().PlayerData.DailySignClaimCount = 0;
            CPlayerPrefs.SetInt("PlayerDailySignRoundConfig", curRoundIndex);
            CPlayerPrefs.SetString("PlayerDailySignRoundData", JsonConvert.SerializeObject(curUserConfigDailyGiftRound));
        }
        return curUserConfigDailyGiftRound;
    }
    #endregion

    #region  ------设置gift飞行声音,明天item的状态改变也在这个里面设置--------
    public void SetCurrentGiftPosition(DailySignItem item)
    {
        // Records the item that GetRewardGift will claim and looks up the next day for the
        // tomorrow tag.
        currentRewardGiftItem = item;
        SetTomorrowItem(currentRewardGiftItem);
    }
    //获取下一个Item======检查空指针异常
    //修改明天item的背景图
    void SetTomorrowItem(DailySignItem item)
    {
        // The next day is found by dayIndex + 1; on the last day tomorrowItem keeps its earlier
        // value.
        int todayIndex = item.dayIndex;
        //3号item无法获取下一个item
        if (itemArr.Length > todayIndex + 1)
        {
            tomorrowItem = itemArr[todayIndex + 1];
        }
        else
        {
            Log.Info("不存在明天的奖励");
            //明天的奖励不用修改背景图，因为这就是最后一个奖励了
        }
    }

    public void SetTodayImage(int dayIndex)
    {
    }
    public void ShowGetGiftAnim()
    {
        // currentRewardGiftItem may be null; the exception is swallowed, which
        // also skips closing the sidebar. tomorrowItem is null on the last day.
        try {
            currentRewardGiftItem.ShowGetGiftAnim();
            if (tomorrowItem != null)
                tomorrowItem.SetTomorrowTag();
            StartCoroutine(AutoSliderBack());
        }
        catch (Exception)
        {
        }
    }

    private IEnumerator AutoSliderBack()
    {
        // After half a second the MapSidebar is hidden and its layer closed, if one exists in the
        // scene.
        yield return new WaitForSeconds(0.5f);
        MapSidebar mapSidebar = FindObjectOfType<MapSidebar>();
        if (mapSidebar)
        {
            mapSidebar.HidePanel();
            mapSidebar.CloseLayer();
        }
    }
    public void SetGetedGiftState()
    {
    }

    //click claim按钮
    public void OnClaimClicked(DailySignItem item)
    {
        DateTime availableStart, curDate;
        curDate = System.DateTime.Now;
        availableStart = DailySignController.GetDailySignAvalibleStartDateTime();
        //校验时间切换
        if (curDate > availableStart)
        {
            try
            {
                // Storing now as the last claim date pushes the next available start to the
                // following midnight. Raising the count from 3 to 4 makes UpdateItemState mark
                // index 3 claimed and index 4 waiting.
                AppFacade.Instance.GetDataManager().PlayerData.LastDailySignClaimDate = curDate;
                AppFacade.Instance.GetDataManager().PlayerData.DailySignClaimCount += 1;
                //领取奖励
                item.OnClaim();
                CPlayerPrefs.SetInt("PlayerDailySignPanelShowTimes", 0);
                EventDispatcher.TriggerEvent(GlobalEvents.DailySignStateChanged);

                AppFacade.Instance.GetDataSyncManager().OnDailySignClaimed();
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
            }
        }
        else
        {
            try
            {
                Toast.instance.ShowMessage("There was a problem with the system time,\n please correct it and try again.", 3, ToastPositionEnum.middle);
                item.SetState(SignItemState.wait_claim);
                EventDispatcher.TriggerEvent(GlobalEvents.DailySignStateChanged);
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
            }
        }
        // Fires whether or not the claim succeeded.
        EventDispatcher.TriggerEvent(GlobalEvents.DailySignClaimClicked);
    }
    #endregion

    #region  -------点击help弹窗------------
    public void OnHelpClicked()
    {
        DialogController.instance.ShowDialog(DialogType.DailySignHelp, null);
    }
    #endregion

    #region  ------控制item状态-------
    IEnumerator UpdateClaimCountdown(DailySignItem item, TimeSpan ClaimTimeSpan)
    {
        // The span is read again each second rather than decremented, so clock changes take
        // effect. The initial span from Init is positive, so the loop runs at least once.
        while (ClaimTimeSpan.TotalSeconds > 0)
        {
            yield return new WaitForSeconds(1.0f);
            ClaimTimeSpan = GetClaimTimeSpan();
            item.UpdateCountdown(ClaimTimeSpan);
        }
        item.SetState(SignItemState.to_claim);
        EventDispatcher.TriggerEvent(GlobalEvents.DailySignStateChanged);
    }
    #endregion

    #region  ---------waitDialog----------------
    void startWait()
    {
        if (wait == null)
        {
            // The WaitDialog is fetched lazily; endWait clears it, so the next startWait fetches
            // it again.
            wait = (WaitDialog)DialogController.instance.GetDialog(DialogType.WaitDialog);
        }

        if (wait != null)
        {
            wait.StartWait(null);
        }
    }

    void endWait()
    {
        if (wait != null)
        {
            wait.EndWait();
            wait = null;
        }
    }
    #endregion
}
