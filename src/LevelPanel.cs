/*
 * Drives the level activity panel: a progress bar whose height grows through gear segments, one
 * row per reward gear, and a step-by-step climb from the last shown progress to the current one.
 * Start loads the activity data and takes the saved record of the highest gear as the player's
 * progress. It then builds the gear boundaries and collects every gear crossed since the last
 * display. The bar climbs to each crossed gear in turn, refreshing the rows and opening a reward
 * dialog that carries IncressNestSelfAndClose, which climbs to the next gear. When no crossed
 * gears remain, the bar climbs to the current progress and the panel closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Linq;
using BetaLog;
using EventUtil;
using DG.Tweening;

/// <summary>
/// 关卡活动
/// </summary>
public class LevelPanel : ActivityPanel {


    /// <summary>
    /// 进度
    /// </summary>
    public Image progressBar;

    //进度条
    private int[] progressbarGear = { 0, 40, 180, 320, 460, 600, 730,740 };
    /// <summary>
    /// 活动Item预制体
    /// </summary>
    public GameObject ActivityItmes;
    /// <summary>
    /// Reward prefabs indexed by a gear's reward type in ShowGiftDialog; a type past the end of the
    /// array leaves that reward without a prefab.
    /// </summary>
    public GameObject[] ActivityGiftItmes;
    //根据服务器数据计算真实进度
    private ActivityItemData ItemData;
    
    /// <summary>
    /// Saved record of the highest gear; its progress and LastDisplayProgress stand for the
    /// player's overall progress in this panel.
    /// </summary>
    private ActivityItemNativeData selfNativeData;

    /// <summary>
    /// Largest gear value; progress at or above it shows the max label instead of a level number.
    /// </summary>
    private int MaxGear;



    /// <summary>
    /// 活动Item内容节点
    /// </summary>
    public Transform ActivityItmes_content;
    public Text activityTime;
    public Text currentProgressText;
    private MapSlideButton button;
    /// <summary>
    /// 动态进度条高度
    /// </summary>
    private float currentHight;

    /// <summary>
    /// 最后显示的进度
    /// </summary>
    private int LastDisplayProgress;

    /// <summary>
    /// 活动档位进度长度
    /// </summary>
    private List<int> Progress_Gears = new List<int>();

    /// <summary>
    /// 横向活动Item列表
    /// </summary>
    private List<LevelPanelContent> LevelPanelContentList = new List<LevelPanelContent>();

    private int progress;


    public CanvasGroup cgroup;
    /// <summary>
    /// Set on the first Go click and never cleared, so later clicks only play the button sound.
    /// </summary>
    bool clickGo;
    public override void Start()
    {
        base.Start();
        EventDispatcher.TriggerEvent(GlobalEvents.ActivityPanelShowRubyState, false);

        //界面淡入
        cgroup.DOFade(1, 0.5f);

        // With no activity data, Start returns here and leaves the bar, rows and timer unset.
        ItemData = CUtils.GetNecessaryData(ActivityEnum.Level);


        if (ItemData == null)
        {
            return;
        }


        //初始化数据
        selfNativeData = GetSelfNativeData();

        MaxGear = GetMaxGear();

        ShowTime();

        //初始化活动档位
        SubProgressHight();

        //上次进度
        LastDisplayProgress = this.selfNativeData.LastDisplayProgress;

        // SubProgressHight must already have filled Progress_Gears, because every height is read
        // from it.
        currentHight = GetProgressBarHight(LastDisplayProgress);

        progress = this.selfNativeData.progress;

        // GetAllGearHight appends to the current list and returns it sorted, so it must run after
        // LastDisplayProgress and progress are read.
        gearTargetList = GetAllGearHight();

        SubGifts();
        RewardGifts();
        // BuildPanel waits a frame first, so the rows appear after IncressNestSelf below has
        // already started.
        StartCoroutine(BuildPanel());

        IncressNestSelf();
    }


    //检测有没有奖励没领取
    void SubGifts()
    {
        for (int i = 0; i < ItemData.gearItems.Count; i++)
        {
            // Any gear that is finished but not yet rewarded is flipped to rewarded here; the
            // change is saved after the loop.
            if (ItemData.GetActivitysProgress().GearDictionary[ItemData.gearItems[i].gearType].Finish && !ItemData.GetActivitysProgress().GearDictionary[ItemData.gearItems[i].gearType].rewarded)
            {
                ItemData.GetActivitysProgress().GearDictionary[ItemData.gearItems[i].gearType].rewarded = true;
            }
           
        }

        AppFacade.Instance.GetDataManager().CurrentActivityData.SaveActivityData();
    }

    /// <summary>
    /// 得到所有跨越档位
    /// </summary>
    /// <returns></returns>
    List<ActivityItemGearData> GetAllGearHight()
    {
        float lastProgress = LastDisplayProgress;

        for (int i = 0; i < ItemData.gearItems.Count; i++)
        {
            // Takes gears in the range (last shown, current]. Example: last 15, progress 45, gears
            // 10 to 60 gives 20, 30 and 40; gear 10 is left out because it was already shown.
            if (ItemData.gearItems[i].gear > lastProgress && ItemData.gearItems[i].gear <= progress)
            {
                gearTargetList.Add(ItemData.gearItems[i]);

                ItemData.SelfProgress.GearDictionary[ItemData.gearItems[i].gearType].rewarded = true;//跨域档位奖励置true
            }
        }

        AppFacade.Instance.GetDataManager().CurrentActivityData.SaveActivityData();
        //从小到大排序
        gearTargetList = gearTargetList.OrderBy(x => x.gear).ToList();

        return gearTargetList;
    }

    /// <summary>
    /// 活动进度条动态增长
    /// </summary>
    void IncressNestSelf()
    {
        SetProgressTextMAX(this.progress);

        // With no crossed gears, the bar either animates up to the current progress or is set
        // straight to that height if it is not below it.
        if (gearTargetList.Count == 0)
        {
            if (this.currentHight < GetProgressBarHight(this.progress))
            {
                StartCoroutine(IncreassToCurrentProgress(false));
            }
            else
            {
                float newSelfProgressHight = GetProgressBarHight(this.progress);

                progressBar.rectTransform.sizeDelta = new Vector2(28, newSelfProgressHight);
            }
          
          
        }
        else
        {
            StartCoroutine(IncressNestTarget());
        }



        // Saved before any animation finishes, so the next opening starts from the current
        // progress even if this one is closed midway. The LastDisplayProgress field keeps the old
        // value, which BuildPanel uses.
        selfNativeData.LastDisplayProgress = selfNativeData.progress;
        AppFacade.Instance.GetDataManager().CurrentActivityData.SaveActivityData();
    }

    /// <summary>
    /// Same steps as IncressNestSelf, but closes the panel after the final climb. It is the reward
    /// dialog's callback, so each run handles the next remaining crossed gear.
    /// </summary>
    void IncressNestSelfAndClose()
    {
        SetProgressTextMAX(this.progress);

        if (gearTargetList.Count == 0)
        {
            if (this.currentHight < GetProgressBarHight(this.progress))
            {
                StartCoroutine(IncreassToCurrentProgress(true));
            }
            else
            {
                float newSelfProgressHight = GetProgressBarHight(this.progress);

                progressBar.rectTransform.sizeDelta = new Vector2(28, newSelfProgressHight);

                ClosePanel(1f);
            }
        }
        else
        {
            StartCoroutine(IncressNestTarget());
        }



        selfNativeData.LastDisplayProgress = selfNativeData.progress;
        AppFacade.Instance.GetDataManager().CurrentActivityData.SaveActivityData();
    }
    IEnumerator IncressNestTarget()
    {
        if (gearTargetList.Count == 0)
            yield break;

        // Target is the lowest remaining crossed gear.
        float currentToHight = GetProgressBarHight(gearTargetList[0].gear);//获得最近的档位进度条高度


		SetProgressTextMAX(this.progress);

        progressBar.rectTransform.sizeDelta = new Vector2(28, this.currentHight);

        // currentHight is a field, so each climb continues from where the previous one stopped. It
        // grows by IncreaseDistance every IncreaseDistanceTime seconds and can pass the target by
        // up to one step.
        while (this.currentHight < currentToHight)
        {
            yield return new WaitForSeconds(IncreaseDistanceTime);
            this.currentHight += IncreaseDistance;
            progressBar.rectTransform.sizeDelta = new Vector2(28, this.currentHight);
        }
        yield return new WaitForEndOfFrame();

        // Rows update against the gear just reached.
        FlushButtonStates(gearTargetList[0].gear);

        Log.Info("读完一个进度");

        ShowGiftDialog(gearTargetList[0]);
        // Removed after the dialog is opened, so the next IncressNestSelfAndClose call targets the
        // following gear.
        gearTargetList.RemoveAt(0);
    }

    /// <summary>
    /// 刷新按钮状态
    /// </summary>
    void FlushButtonStates(int gear)
    {
        for (int i = 0; i < LevelPanelContentList.Count; i++)
        {
            LevelPanelContentList[i].ChangeButtonState(gear);
        }
    }

    /// <summary>
    /// When close is true, the panel fades out once the bar reaches the current progress.
    /// </summary>
    IEnumerator IncreassToCurrentProgress(bool close)
    {
        float currentToHight = GetProgressBarHight(this.progress);



		SetProgressTextMAX(this.progress);

        progressBar.rectTransform.sizeDelta = new Vector2(28, currentHight);

        while (this.currentHight < currentToHight)
        {
            yield return new WaitForSeconds(IncreaseDistanceTime);
            this.currentHight += IncreaseDistance;
            progressBar.rectTransform.sizeDelta = new Vector2(28, this.currentHight);
        }
        yield return new WaitForEndOfFrame();

        if (close)
            ClosePanel(1f);
     
    }

    /// <summary>
    /// The hide trigger fires at once; the fade starts after delay seconds, and only then does the
    /// canvas close and the sound play.
    /// </summary>
    void ClosePanel(float delay)
    {
        GetComponent<Animator>().SetTrigger("hide");
        cgroup.DOFade(0, 0.5f).OnComplete(() =>
        {
            MapActivityCanvas.ClosePanel();
			Sound.instance.Play (Sound.Others.PanelClose);
        }).SetDelay(delay);
    }


    void OnDestroy()
    {
        if (button)
        {
            // Repeats the ShowTime registration with the flag false.
            button.AddAction(ActivityEnum.Level, GetTime, false);
        }

        // Reverses the false ruby state sent in Start and raises the red dot event.
        EventDispatcher.TriggerEvent<bool>(GlobalEvents.ActivityPanelShowRubyState, true);
        EventDispatcher.TriggerEvent<bool>(GlobalEvents.RedDot, true);
    }

    /// <summary>
    /// 显示
    /// </summary>
    void ShowTime()
    {
        button = FindObjectOfType<MapSlideButton>();

        if (button)
        {
            // GetTime receives the time text the button supplies and writes it to activityTime.
            button.AddAction(ActivityEnum.Level, GetTime, true);
        }
    }
    void GetTime(string time)
    {
        activityTime.text = time;
    }

    IEnumerator BuildPanel()
    {
        yield return null;
        GameObject item = null;

       // Rows are built from the highest gear down.
       List<ActivityItemGearData> gearItems =  ItemData.gearItems.OrderByDescending(x => x.gear).ToList();

        for (int i = 0; i < gearItems.Count; i++)
        {
            item = Instantiate(ActivityItmes);
            // Yielding a plain object waits one frame, so one row is built per frame.
            yield return item;
            item.transform.SetParent(ActivityItmes_content, false);
            LevelPanelContent levelPanelContent = item.GetComponent<LevelPanelContent>();
            LevelPanelContentList.Add(levelPanelContent);
            // The last argument is true for gears above the old displayed progress.
            levelPanelContent.SetNecessaryElement(this, gearItems[i], ItemData.GetActivitysProgress().GearDictionary, LastDisplayProgress < gearItems[i].gear);
        }
    }
    public void ClickDes()
    {
        DialogController.instance.ShowDialog(DialogType.ActivityHelpDialog, DialogShow.STACK, new DialogData(ItemData.activeRuleTittle, ItemData.activeRule));
    }
    /// <summary>
    /// 进度增长
    /// </summary>
    /// <returns></returns>
    IEnumerator IncreaseProgeress()
    {

        float lastHight = GetProgressBarHight(LastDisplayProgress);
        float currentToHight = GetProgressBarHight(selfNativeData.progress);

        currentProgressText.text = selfNativeData.progress + "";
        List<ActivityItemGearData> getGiftsList = GetGiftsList(LastDisplayProgress, selfNativeData.progress);

        progressBar.rectTransform.sizeDelta = new Vector2(28, lastHight);

        while (lastHight < currentToHight)
        {
            yield return new WaitForSeconds(0.05f);
            lastHight += 2f;
            progressBar.rectTransform.sizeDelta = new Vector2(28, lastHight);
        }
        yield return new WaitForEndOfFrame();

        AppFacade.Instance.GetDataManager().CurrentActivityData.SaveActivityData();
    }

    /// <summary>
    /// 截取活动每个档位进度长度
    /// </summary>
    void SubProgressHight()
    {

        // A leading 0 makes the first segment run from no progress to the lowest gear.
        Progress_Gears.Add(0);

        for (int i = 0; i < ItemData.gearItems.Count; i++)
        {
            Progress_Gears.Add(ItemData.gearItems[i].gear);
        }

        Progress_Gears.Sort();

        // With six gears the list has seven entries here and eight after the sentinel, one for
        // each bar height. Fewer only logs an error and continues.
        if (Progress_Gears.Count < 7)
        {
            Log.Error("活动长度小于7");
        }

        // Adds a sentinel one unit above the top gear, so progress at the top gear still has a
        // segment above it.
        Progress_Gears.Add(Progress_Gears[Progress_Gears.Count - 1] + 1);
    }

    /// <summary>
    /// 自己的进度和档位奖励信息
    /// </summary>
    ActivityItemNativeData GetSelfNativeData()
    {
        int maxGearProgress = 0, MaxGearType = 0;
        for (int i = 0; i < ItemData.gearItems.Count; i++)
        {

            // Because the test is >=, a tie on the gear value picks the later item.
            if (ItemData.gearItems[i].gear >= maxGearProgress)
            {
                maxGearProgress = ItemData.gearItems[i].gear;
                MaxGearType = ItemData.gearItems[i].gearType;
            }
        }

        if (ItemData.GetActivitysProgress().GearDictionary.ContainsKey(MaxGearType))
        {
            return ItemData.GetActivitysProgress().GearDictionary[MaxGearType];
        }
        else
        {
            Log.Info("本地存档不存在这个档位");
            // A missing record yields a new empty one, which is not stored in the dictionary.
            return new ActivityItemNativeData();
        }
    }

    int GetMaxGear()
    {
        int maxGearProgress = 0;
        for (int i = 0; i < ItemData.gearItems.Count; i++)
        {

            if (ItemData.gearItems[i].gear >= maxGearProgress)
            {
                maxGearProgress = ItemData.gearItems[i].gear;
            }
        }

        return maxGearProgress;
    }

    /// <summary>
    /// 得到真实的高度
    /// </summary>
    /// <param name="progress"></param>
    /// <returns></returns>
    private float GetProgressBarHight(int progress)
    {
        // Example with gears 10 to 60: Progress_Gears is 0, 10, 20, 30, 40, 50, 60, 61. Progress
        // 25 falls in segment [2, 3], giving 5 / 10 × (320 − 180) + 180 = 250. Progress 60 gives
        // 730.
        int[] areaNum = GetAreaNum(progress);

        int finalHeight = progressbarGear[areaNum[0]];

        int maxHight = progressbarGear[areaNum[1]];

        int preDistanceHight = maxHight - finalHeight;

        int preAreaProgress = this.Progress_Gears[areaNum[1]] - this.Progress_Gears[areaNum[0]];

        int perfectDistance = progress - this.Progress_Gears[areaNum[0]];

        // Both indices are equal only when progress reaches the sentinel or beyond, which returns
        // the top height.
        if (areaNum[0] == areaNum[1])
        {
            return finalHeight;
        }
        else
        {
            return (float)perfectDistance / (float)preAreaProgress * preDistanceHight + finalHeight;
        }
    }
    /// <summary>
    /// 得到进度区间
    /// </summary>
    /// <param name="progressHight"></param>
    /// <returns></returns>
    private int[] GetAreaNum(int progressHight)
    {
        // The default [0, 1] stays for progress below the first entry.
        int[] areaNum = new int[2] { 0, 1 };

        for (int i = 0; i < this.Progress_Gears.Count; i++)
        {

            // The list is sorted, so the last entry not above progress becomes the segment start.
            if (progressHight >= this.Progress_Gears[i])
            {
                areaNum[0] = i;
            }


        }
        // At or past the last entry, both ends point to it; otherwise the segment ends at the next
        // entry.
        if (areaNum[0] >= (this.Progress_Gears.Count - 1))
        {
            areaNum[1] = areaNum[0];
        }
        else
        {
            areaNum[1] = areaNum[0] + 1;
        }
        return areaNum;
    }

    /// <summary>
    /// 得到升级经受到的档位
    /// </summary>
    List<ActivityItemGearData> GetGiftsList(int lastProgress, int currentProgress)
    {
        // Gears in the range (lastProgress, currentProgress], the same test GetAllGearHight uses,
        // but with no rewarded flags set.
        List<ActivityItemGearData> gifts = new List<ActivityItemGearData>();

        for (int i = 0; i < ItemData.gearItems.Count; i++)
        {
            if (ItemData.gearItems[i].gear > lastProgress && ItemData.gearItems[i].gear <= currentProgress)
            {
                gifts.Add(ItemData.gearItems[i]);
            }
        }

        return gifts;

    }

    void ShowGiftDialog(ActivityItemGearData GetGifts)
    {
        List<ActivityGiftData> GiftList = new List<ActivityGiftData>();

        GameObject[] goPrefab = new GameObject[2];
        int[] goNum = new int[2];
        int[] giftType = new int[2];

        // Raw reward types are copied, -1 included.
        giftType[0] = GetGifts.gearReward1;
        giftType[1] = GetGifts.gearReward2;

        // -1 marks an empty slot, which keeps a null prefab and a zero count.
        if (GetGifts.gearReward1 != -1)
        {
            if (ActivityGiftItmes.Length > GetGifts.gearReward1)
            {
                goPrefab[0] = ActivityGiftItmes[GetGifts.gearReward1];
            }
            goNum[0] = GetGifts.gearReward1Num;
        }

        if (GetGifts.gearReward2 != -1)
        {
            if (ActivityGiftItmes.Length > GetGifts.gearReward2)
            {
                goPrefab[1] = ActivityGiftItmes[GetGifts.gearReward2];
            }
            goNum[1] = GetGifts.gearReward2Num;
        }

        GiftList.Add(new ActivityGiftData(goPrefab, goNum, giftType));

        // The title formats the gear value into a localized string, and IncressNestSelfAndClose
        // goes with the dialog to continue the chain.
        DialogController.instance.ShowDialog(DialogType.ActivityReward, DialogShow.STACK, new DialogData(GiftList, string.Format(Language.Get("Quest_Lv_Des"), GetGifts.gear), IncressNestSelfAndClose, PropStatisticsData.RewardLocation.activity_level));


    }

    public void SetProgressTextMAX(int progress)
    {
		// At or above the highest gear, the localized max text is shown; otherwise the value
		// followed by "LV".
		if (progress >= MaxGear)
        {
            currentProgressText.text = Language.Get("Common_Text_Max");
        }
        else
        {
            currentProgressText.text = progress + "LV";
        }

    }

    public void Go()
    {

		Sound.instance.PlayButton (Sound.Button.Default);

        if (clickGo)
            return;

        clickGo = true;
        // After every level is passed, the position is set to fixed level and sub-world values in
        // the last world; otherwise to the unlocked position.
        if (AppFacade.Instance.GetDataManager().LevelData.HasPassAllLevel())
        {
            AppFacade.Instance.GetDataManager().LevelData.CurrentLevel = 17;
            AppFacade.Instance.GetDataManager().LevelData.CurrentSubWorld = 4;
            AppFacade.Instance.GetDataManager().LevelData.CurrentWorld = AppFacade.Instance.GetDataManager().WordData.wordLib.worldCount - 1;
        }
        else
        {
            AppFacade.Instance.GetDataManager().LevelData.CurrentLevel = AppFacade.Instance.GetDataManager().LevelData.UnlockedLevel;
            AppFacade.Instance.GetDataManager().LevelData.CurrentSubWorld = AppFacade.Instance.GetDataManager().LevelData.UnlockedSubWorld;
            AppFacade.Instance.GetDataManager().LevelData.CurrentWorld = AppFacade.Instance.GetDataManager().LevelData.UnlockedWorld;
        }

		AppFacade.Instance.GetDataManager ().LevelData.gameMode = LevelData.GameMode.Classic;

        AppFacade.Instance.GetSceneLoadManager().LoadScene("PlayScene");
    }


    public void CloseThisPanel()
    {
        GetComponent<Animator>().SetTrigger("hide");
		Sound.instance.Play (Sound.Others.PanelClose);
        // Closes without a fade: after the hide trigger, the canvas closes 0.5 s later.
        Timer.Schedule(this, 0.5f, () =>
        {
            MapActivityCanvas.ClosePanel();
        });

    }
}
