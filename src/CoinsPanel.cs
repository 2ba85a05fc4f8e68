/*
 * Shows the coin activity's progress bar and gear rows, animates the bar from the progress shown
 * last time up to the saved progress, and gives a reward dialog for each gear passed in between.
 * Start loads the activity data, builds the mapping from progress to bar height, collects the
 * newly reached gears in ascending order, marks them rewarded and saves. IncressNestSelf then
 * grows the bar straight to the current progress or, if gears were reached, to the first of them.
 * Each reward dialog's action, IncressNestSelfAndclose, resumes with the next gear, and after the
 * last one the bar finishes and the panel closes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CoinsPanel : ActivityPanel
{
    /// <summary>
    /// Bar heights at eight anchor points. Entry i pairs with Progress_Gears[i], so the bar grows
    /// linearly between two consecutive gears.
    /// </summary>
    private int[] progressbarGear = new int[] { 0, 40, 180, 320, 460, 600, 730, 740 };
    /// <summary>
    /// Progress values at the anchors, built once by SubProgressHight: 0, every gear value sorted
    /// ascending, then the largest gear plus one.
    /// </summary>
    private List<int> Progress_Gears = new List<int>();
    public Image progressBar;
    public GameObject ActivityItmes;
    public GameObject[] ActivityGiftItmes;
    private ActivityItemData ItemData;
    private ActivityItemNativeData selfNativeData;
    private int MaxGear;
    public Transform ActivityItmes_content;
    public Text ActivityTimeText;
    public Text currentProgressText;
    MapSlideButton button;
    /// <summary>
    /// Bar height currently shown. The animation coroutines keep adding to it, so a later coroutine
    /// starts from where the last one stopped.
    /// </summary>
    private float currentHight;
    /// <summary>
    /// Progress already shown on an earlier opening. The gears above it, up to progress, are the
    /// ones rewarded now.
    /// </summary>
    private int LastDisplayProgress;
    private int progress;
    List<CoinPanelContent> CoinPanelContentList = new List<CoinPanelContent>();
    public CanvasGroup cgroup;

    /// <summary>
    /// Order matters here. Progress_Gears must be built before the first GetProgressBarHight call,
    /// and LastDisplayProgress and progress must be set before GetAllGearHight picks the gears
    /// between them.
    /// </summary>
    public override void Start()
    {
        base.Start();
        // Sends false while the panel is open; OnDestroy sends true again.
        EventUtil.EventDispatcher.TriggerEvent<bool>(GlobalEvents.ActivityPanelShowRubyState, false);
        cgroup.DOFade(1, 0.5f);
        ItemData = CUtils.GetNecessaryData(ActivityEnum.Coin);
        // With no coin activity data, the panel fades out at once and nothing else is set up.
        if (ItemData == null)
        {
            ClosePanel(0);
            return;
        }
        selfNativeData = GetSelfNativeData();
        MaxGear = GetMaxGear();
        ShowTime();
        SubProgressHight();
        LastDisplayProgress = selfNativeData.LastDisplayProgress;
        currentHight = GetProgressBarHight(LastDisplayProgress);
        progress = selfNativeData.progress;
        gearTargetList = GetAllGearHight();
        SubGifts();
        RewardGifts();
        StartCoroutine(BuildPanel());
        IncressNestSelf();
    }

    private void OnDestroy()
    {
        // AddAction with false pairs with the true call in ShowTime, which is made only if a
        // MapSlideButton was found.
        if (button)
            button.AddAction(ActivityEnum.Coin, GetTime, false);
        EventUtil.EventDispatcher.TriggerEvent<bool>(GlobalEvents.ActivityPanelShowRubyState, true);
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.RedDot, true);
    }

    /// <summary>
    /// Adds to gearTargetList each gear with LastDisplayProgress &lt; gear &lt;= progress, marks
    /// its saved entry rewarded, saves once, then sorts ascending so the bar climbs gear by gear.
    /// Example: last 150 and progress 420, with gears 100 to 600 in steps of 100, gives 200, 300
    /// and 400.
    /// </summary>
    private List<ActivityItemGearData> GetAllGearHight()
    {
        float lastdisplayHight = LastDisplayProgress;//上一次显示进度的高度
        for (int i = 0; i < ItemData.gearItems.Count; i++)
        {
            if (ItemData.gearItems[i].gear > lastdisplayHight)
            {
                if (ItemData.gearItems[i].gear <= progress)
                {
                    BetaLog.Log.Error("获得这一个奖励" + ItemData.gearItems[i].gear);
                    gearTargetList.Add(ItemData.gearItems[i]);
                    ItemData.SelfProgress.GearDictionary[ItemData.gearItems[i].gearType].rewarded = true;
                }
            }
        }

        AppFacade.Instance.GetDataManager().CurrentActivityData.SaveActivityData();

      
        gearTargetList = gearTargetList.OrderBy(x => x.gear).ToList();
        return gearTargetList;
    }

    private void SubGifts()
    {
    }

    /// <summary>
    /// Runs from Start. With no newly reached gear, it animates or sets the bar to the current
    /// progress and leaves the panel open; otherwise it starts the chain with the first gear.
    /// LastDisplayProgress moves to progress and is saved right away, before any animation ends, so
    /// GetAllGearHight skips these gears next time.
    /// </summary>
    private void IncressNestSelf()
    {

        SetProgressTextMAX(progress);
        BetaLog.Log.Info("--->coinsPanel15");
        if (gearTargetList.Count == 0)
        {
            BetaLog.Log.Info("--->coinsPanel16");
            // The bar only grows upward. If the shown height is already at or above the target, it
            // is set directly.
            if (currentHight < GetProgressBarHight(progress))
            {
                StartCoroutine(IncreassToCurrentProgress(false));
                BetaLog.Log.Info("--->coinsPanel17");
            }
            else
            {
                BetaLog.Log.Info("--->coinsPanel18");
                float hight = GetProgressBarHight(progress);
                // Width stays 28; only the height tracks progress.
                progressBar.rectTransform.sizeDelta = new Vector2(28, hight);

            }
            BetaLog.Log.Info("--->coinsPanel19");
        }
        else
        {
            BetaLog.Log.Info("--->coinsPanel20");
            StartCoroutine(IncressNestTarget());
        }
        BetaLog.Log.Info("--->coinsPanel21");
        selfNativeData.LastDisplayProgress = selfNativeData.progress;
        AppFacade.Instance.GetDataManager().CurrentActivityData.SaveActivityData();
    }

    /// <summary>
    /// Works like IncressNestSelf but is passed as the reward dialog's action. Once no gear is
    /// left, it closes the panel after the bar reaches the current progress, with a one-second
    /// delay when no animation is needed.
    /// </summary>
    private void IncressNestSelfAndclose()
    {
        SetProgressTextMAX(progress);
        if (gearTargetList.Count == 0)
        {
            if (currentHight < GetProgressBarHight(progress))
            {
                StartCoroutine(IncreassToCurrentProgress(true));
            }
            else
            {
                float hight = GetProgressBarHight(progress);
                if (progressBar)
                    progressBar.rectTransform.sizeDelta = new Vector2(28, hight);

                ClosePanel(1);
            }
        }
        else
        {
            StartCoroutine(IncressNestTarget());
        }
        selfNativeData.LastDisplayProgress = selfNativeData.progress;
        AppFacade.Instance.GetDataManager().CurrentActivityData.SaveActivityData();
    }

    /// <summary>
    /// Grows the bar by IncreaseDistance every IncreaseDistanceTime seconds until it reaches the
    /// height for progress, so the last step can overshoot by less than one increment. With close
    /// set, it then fades the panel out after one second.
    /// </summary>
    IEnumerator IncreassToCurrentProgress(bool close)
    {
        BetaLog.Log.Info("--->coinsPanel21");
        float currentToHight = GetProgressBarHight(progress);
        SetProgressTextMAX(progress);
        progressBar.rectTransform.sizeDelta = new Vector2(28, currentHight);
        BetaLog.Log.Info("--->coinsPanel22");
        while (currentHight < currentToHight)
        {
            yield return new WaitForSeconds(IncreaseDistanceTime);
            currentHight += IncreaseDistance;
            progressBar.rectTransform.sizeDelta = new Vector2(28, currentHight);
        }
        yield return new WaitForEndOfFrame();
        if (close)
            ClosePanel(1);
        BetaLog.Log.Info("--->coinsPanel23");
    }
    /// <summary>
    /// Plays the hide animation, then fades the canvas group to 0 over half a second after delay
    /// seconds. Once the fade ends, it closes through MapActivityCanvas and plays the close sound.
    /// </summary>
    private void ClosePanel(float delay)
    {
        GetComponent<Animator>().SetTrigger("hide");
        cgroup.DOFade(0, 0.5f).OnComplete(() =>
         {
             this.MapActivityCanvas.ClosePanel();
             Sound.instance.Play(Sound.Others.PanelClose);
         }).SetDelay(delay);
    }
    /// <summary>
    /// Animates to the first queued gear, updates every row's button for that gear, shows its
    /// reward dialog and drops the gear from the queue.
    /// </summary>
    IEnumerator IncressNestTarget()
    {
       
        if (gearTargetList.Count == 0)
        {
            yield break;
        }
        float currentToHight = GetProgressBarHight(gearTargetList[0].gear);
        SetProgressTextMAX(progress);
        progressBar.rectTransform.sizeDelta = new Vector2(28, currentHight);
        while (currentHight < currentToHight)
        {
            yield return new WaitForSeconds(IncreaseDistanceTime);
            currentHight += IncreaseDistance;
            progressBar.rectTransform.sizeDelta = new Vector2(28, currentHight);
        }
        yield return new WaitForEndOfFrame();
        
        FlushButtonStates(gearTargetList[0].gear);

        BetaLog.Log.Info("读完一个进度");
        ShowGiftDialog(gearTargetList[0]);
        // Removed after the dialog is requested, so the next IncressNestSelfAndclose call works on
        // the following gear.
        gearTargetList.RemoveAt(0);
    }

    public void ClickDes()
    {
        DialogController.instance.ShowDialog(DialogType.ActivityHelpDialog, DialogShow.STACK, new DialogData(ItemData.activeRuleTittle, ItemData.activeRule));
    }

    /// <summary>
    /// Registers GetTime with the map's MapSlideButton so the time text gets updated. With no
    /// button, the text is never set.
    /// </summary>
    void ShowTime()
    {
        button = FindObjectOfType<MapSlideButton>();
        if (button)
            button.AddAction(ActivityEnum.Coin, GetTime, true);
    }

    void GetTime(string time)
    {
        ActivityTimeText.text = time;
    }
    /// <summary>
    /// Waits a frame, then creates one row per gear, one per frame, from highest gear to lowest.
    /// The last argument tells each row whether its gear is above the progress already shown.
    /// </summary>
    IEnumerator BuildPanel()
    {
        yield return null;
        GameObject item = null;
        var gearItems = ItemData.gearItems.OrderByDescending(x => x.gear).ToList();
        for (var i = 0; i < gearItems.Count; i++)
        {           
            item = Instantiate(ActivityItmes);
            // Yielding a plain object pauses the coroutine until the next frame.
            yield return item;
            item.transform.SetParent(ActivityItmes_content, false);
            var coinPanelContent = item.GetComponent<CoinPanelContent>();
            CoinPanelContentList.Add(coinPanelContent);
            coinPanelContent.SetNecessaryElement(this, gearItems[i],ItemData.GetActivitysProgress().GearDictionary, LastDisplayProgress < gearItems[i].gear);
        }
    }
    /// <summary>
    /// Example: gears 100 to 600 in steps of 100 give 0,100,200,300,400,500,600,601, eight entries
    /// matching progressbarGear. The extra last entry gives progress equal to the top gear a
    /// segment to fall in.
    /// </summary>
    void SubProgressHight()
    {
        Progress_Gears.Add(0);
        for (var i = 0; i < ItemData.gearItems.Count; i++)
        {
            Progress_Gears.Add(ItemData.gearItems[i].gear);
        }
        Progress_Gears.Sort();
        if (Progress_Gears.Count < 7)
            BetaLog.Log.Error("活动长度小于7");
        Progress_Gears.Add(Progress_Gears[Progress_Gears.Count - 1] + 1);
    }
    /// <summary>
    /// Uses the saved entry of the highest gear (the later one on ties) as the panel's own progress
    /// record. If the save has no such entry, a new object is returned without being added to the
    /// dictionary.
    /// </summary>
    ActivityItemNativeData GetSelfNativeData()
    {
        var gear = 0;
        var geartype = 0;
        for (int i = 0; i < ItemData.gearItems.Count; i++)
        {
            if (ItemData.gearItems[i].gear >= gear)
            {
                gear = ItemData.gearItems[i].gear;
                geartype = ItemData.gearItems[i].gearType;
            }
        }

        if (ItemData.GetActivitysProgress().GearDictionary.ContainsKey(geartype))
            return ItemData.GetActivitysProgress().GearDictionary[geartype];
        else
        {
            BetaLog.Log.Info("本地存档不存在这个档位");
            return new ActivityItemNativeData();
        }
    }

    /// <summary>
    /// Largest gear value, or 0 when there are no gears.
    /// </summary>
    int GetMaxGear()
    {
        int gear = 0;
        for (int i = 0; i < ItemData.gearItems.Count; i++)
        {
            if (ItemData.gearItems[i].gear >= gear)
            {
                gear = ItemData.gearItems[i].gear;
            }
        }
        return gear;
    }

    /// <summary>
    /// 根据数据文档中的进度值，确定应该显示的进度条长度
    /// </summary>
    /// <param name="progress"></param>
    /// <returns></returns>
    float GetProgressBarHight(int progress)
    {

        // Trace with anchors 0,100,...,600,601: progress 250 gives num [2,3], heights 180 to 320
        // and values 200 to 300, so x is 50 and the result is 50/100*140+180 = 250. Progress 700
        // gives num [7,7] and returns 740.
        int[] num = GetAreaNum(progress);

        int a0 = progressbarGear[num[0]];
        int a1 = progressbarGear[num[1]];
        int a3 = a1 - a0;

        int b0 = Progress_Gears[num[0]];
        int b1 = Progress_Gears[num[1]];
        int b2 = b1 - b0;

        int x = progress - Progress_Gears[num[0]];

        if (num[0] == num[1])
            return a0;

        return (float)x / (float)b2 * (float)a3 + (float)a0;
    }
    /// <summary>
    /// 获取当前进度在进度条容器里面所在的区域
    /// </summary>
    /// <param name="progressHight"></param>
    /// <returns></returns>
    int[] GetAreaNum(int progressHight)
    {
        // Since the list is ascending, areanum[0] ends as the last index whose value is at most
        // the progress, and stays 0 if none is. areanum[1] is the next index, or the same one at
        // the end of the list.
        int[] areanum = new int[] { 0, 1 };
        for (int i = 0; i < Progress_Gears.Count; i++)
        {
            if (progressHight >= Progress_Gears[i])
            {
                areanum[0] = i;
            }
        }
        if (areanum[0] >= Progress_Gears.Count - 1)
            areanum[1] = areanum[0];
        else
            areanum[1] = areanum[0] + 1;
        return areanum;
    }
    /// <summary>
    /// Gears with lastProgress &lt; gear &lt;= currentProgress, in gearItems order.
    /// </summary>
    List<ActivityItemGearData> GetGiftsList(int lastProgress, int currentProgress)
    {
        List<ActivityItemGearData> list = new List<ActivityItemGearData>();
        for (int i = 0; i < ItemData.gearItems.Count; i++)
        {
            if (ItemData.gearItems[i].gear > lastProgress && ItemData.gearItems[i].gear <= currentProgress)
            {
                list.Add(ItemData.gearItems[i]);
            }
        }
        return list;
    }

    /// <summary>
    /// Each gear has two reward slots. A -1 leaves a slot with no prefab and a count of 0, and a
    /// prefab is picked only when the reward index is inside ActivityGiftItmes. GiftIDs keep the
    /// raw values, -1 included.
    /// </summary>
    void ShowGiftDialog(ActivityItemGearData GetGifts)
    {

        List<ActivityGiftData> MangedActivityGiftData = new List<ActivityGiftData>();
        GameObject[] Gifts = new GameObject[2];
        int[] GiftsNum = new int[2];
        int[] GiftIDs = new int[2];
        GiftIDs[0] = GetGifts.gearReward1;
        GiftIDs[1] = GetGifts.gearReward2;
        if (GetGifts.gearReward1 != -1)
        {
            if (ActivityGiftItmes.Length > GetGifts.gearReward1)
                Gifts[0] = ActivityGiftItmes[GetGifts.gearReward1];
            GiftsNum[0] = GetGifts.gearReward1Num;
        }
        if (GetGifts.gearReward2 != -1)
        {
            if (ActivityGiftItmes.Length > GetGifts.gearReward2)
                Gifts[1] = ActivityGiftItmes[GetGifts.gearReward2];
            GiftsNum[1] = GetGifts.gearReward2Num;
        }

        MangedActivityGiftData.Add(new ActivityGiftData(Gifts, GiftsNum, GiftIDs));

        // The message is formatted with the gear value, and IncressNestSelfAndclose is handed to
        // the dialog as its action.
        DialogController.instance.ShowDialog(DialogType.ActivityReward, DialogShow.STACK, new DialogData(MangedActivityGiftData, string.Format(Language.Get("Activity_Complete_Des"), GetGifts.gear),
            new System.Action(IncressNestSelfAndclose), PropStatisticsData.RewardLocation.activity_coin));
    }
    /// <summary>
    /// Tells every row created so far which gear was just reached; rows BuildPanel has not made yet
    /// are not updated.
    /// </summary>
    void FlushButtonStates(int gear)
    {
        for (var i = 0; i < CoinPanelContentList.Count; i++)
        {
            CoinPanelContentList[i].ChangeButtonState(gear);
        }
    }

    public void SetProgressTextMAX(int progress)
    {
        // Strictly greater, so progress equal to the top gear still shows the dollar amount.
        if (progress > MaxGear)
        {
            currentProgressText.text = "Max";
        }
        else
        {
            currentProgressText.text = "$" + progress;
        }
    }

    /// <summary>
    /// Opens the shop, recording the map as its source.
    /// </summary>
    public void Go()
    {
        Sound.instance.PlayButton(Sound.Button.Default);
        StoreDialog.Source = StoreDialog.OpenSource.Map;
        DialogController.instance.ShowDialog(DialogType.Shop);
    }
    #region  点击关闭键
    /// <summary>
    /// 点击关闭键
    /// </summary>
    public void CloseThisPanel()
    {
        // Unlike ClosePanel, this plays the close sound at once and closes after a fixed half
        // second without fading the canvas group.
        GetComponent<Animator>().SetTrigger("hide");
        Sound.instance.Play(Sound.Others.PanelClose);
        Timer.Schedule(this, 0.5f, () =>
        {

            this.MapActivityCanvas.ClosePanel();
        });
    }
    #endregion
}
