/*
 * Runs the Combo activity panel. On start it loads the activity's data and, if any exists, builds
 * one CombPanelContent per gear family. It then claims every finished but unclaimed gear: each is
 * marked rewarded, saved, granted as items and queued in activityItemGearDatas. Each call to
 * IncreaseAndGiveGifts or IncreaseAndGiveGiftsAndClose hands the front queued gear type to every
 * content and removes it. Start and OnDestroy pair up the ActivityPanelShow listener, the
 * ruby-state event and the time callback given to the MapSlideButton.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BetaLog;
using DG.Tweening;
using EventUtil;
using UnityEngine;
using UnityEngine.UI;

public class CombPanel : ActivityPanel
{
    public GameObject effects;
    public List<ActivityGiftData> giftList = new List<ActivityGiftData>();
    /// <summary>
    /// Set in Start; null when there is no Combo data, in which case no content is built.
    /// </summary>
    ActivityItemData ItemData;
    /// <summary>
    /// One entry per built gear family, in build order; an entry's index here is what DoMoveBottom
    /// uses to pick the scroll height.
    /// </summary>
    private List<CombPanelContent> CombPanelContentList = new List<CombPanelContent>();
    public UnityEngine.GameObject[] Comb_imageItem;

    public UnityEngine.GameObject[] Gift_Item; //礼物盒奖励道具 

    public GameObject Comb_imageItem_content; //硬币界面

    public Transform CombPanelContent; //硬币界面

    public Text activityTime;

    /// <summary>
    /// Queue of gears claimed by SubGifts, front at index 0; each IncreaseAndGiveGifts or
    /// IncreaseAndGiveGiftsAndClose call with a non-empty queue removes one.
    /// </summary>
    List<ActivityItemGearData> activityItemGearDatas = new List<ActivityItemGearData>();

    private int giftDialogShowTimes = 0;

    private MapSlideButton button;

    public Transform ContentTransform;

    public CanvasGroup cgroup;

    public override void Start()
    {
        base.Start();
        EventDispatcher.AddEventListener<bool>(GlobalEvents.ActivityPanelShow, EffectShow);
        // Hides the ruby display while this panel is open; OnDestroy sends true to show it again.
        EventDispatcher.TriggerEvent<bool>(GlobalEvents.ActivityPanelShowRubyState,false);
        cgroup.DOFade(1, 0.5f);
        ResetIphonexView();
        // Without Combo data Start stops after this, so no content is built and no time callback
        // is handed to the button, while the listener added above is still removed in OnDestroy.
        ItemData = CUtils.GetNecessaryData(ActivityEnum.Combo);

        if (ItemData == null)
            return;
        // Runs as a coroutine because BuildPanelElement waits a frame before building and between
        // instantiations.
        StartCoroutine(BuildPanelElement());

        ShowTime();
    }

    private void EffectShow(bool show)
    {
        effects.SetActive(show);
    }

    /// <summary>
    /// Mirrors Start: makes the button call again with false for GetTime, sends true for the ruby
    /// state, removes the listener and sends true for the red dot.
    /// </summary>
    void OnDestroy()
    {
        if (button)
            button.AddAction(ActivityEnum.Combo, GetTime, false);
        EventDispatcher.TriggerEvent<bool>(GlobalEvents.ActivityPanelShowRubyState, true);
        EventDispatcher.RemoveEventListener<bool>(GlobalEvents.ActivityPanelShow, EffectShow);
        EventDispatcher.TriggerEvent(GlobalEvents.RedDot, true);
    }

    public void ClickDes()
    {
        Log.Info("===>" + ItemData.activeRule);
        DialogController.instance.ShowDialog(DialogType.ActivityHelpDialog,
            DialogShow.STACK, new DialogData(ItemData.activeRuleTittle, ItemData.activeRule));
    }
    /// <summary>
    /// Finds the scene's MapSlideButton and hands it GetTime for the Combo activity, so
    /// activityTime shows the strings it passes; the button is kept for the matching call in
    /// OnDestroy.
    /// </summary>
    void ShowTime()
    {
        button = FindObjectOfType<MapSlideButton>();
        if (button)
            button.AddAction(ActivityEnum.Combo, GetTime, true);
    }

    void GetTime(string time)
    {
        activityTime.text = time;
    }
    /// <summary>
    /// Resets every content first. With an empty queue each content advances on its own; otherwise
    /// every content gets the front queued gear type, and any that returns true makes the holder
    /// scroll to it. The front gear is then dropped, so three claimed gears take three calls to
    /// show.
    /// </summary>
    public void IncreaseAndGiveGifts()
    {
        for (int i = 0; i < CombPanelContentList.Count; i++)
        {
            CombPanelContentList[i].SetResetState();
        }
        if (activityItemGearDatas.Count == 0)
        {
            for (int i = 0; i < CombPanelContentList.Count; i++)
            {
                if (CombPanelContentList[i].gameObject)
                {
                    CombPanelContentList[i].IncreaseAndShowDialog();
                }
            }
        }
        else
        {
            for (int i = 0; i < CombPanelContentList.Count; i++)
            {
                if (CombPanelContentList[i].gameObject)
                {
                    var moveBottom = CombPanelContentList[i].IncreaseAndShowDialog(activityItemGearDatas[0].gearType);
                    if (moveBottom)
                    {
                        StartCoroutine(DoMoveBottom(i));
                    }
                }
            }
            activityItemGearDatas.RemoveAt(0);
        }
    }

    /// <summary>
    /// Scrolls the content holder to a local y chosen by content index in pairs over 0.5 s: 0 or 1
    /// gives 465, 2 or 3 gives 760, 4 or 5 gives 1000, and any other index leaves it in place. The
    /// coroutine yields one frame only; the tween keeps running after it ends.
    /// </summary>
    private IEnumerator DoMoveBottom(int id)
    {
        if (id == 0 || id == 1)
        {
            CombPanelContent.DOLocalMoveY(465,0.5f);
        }
        else if(id == 2 || id == 3)
        {
            CombPanelContent.DOLocalMoveY(760, 0.5f);
        }
        else if (id == 4 || id == 5)
        {
            CombPanelContent.DOLocalMoveY(1000, 0.5f);
        }
        
        yield return null;
    }
    
    
    private IEnumerator DoMoveScrowView(int itemID)
    {
        if (itemID<2)
            ContentTransform.DOMoveY(0, 0);   
        yield return new WaitForSeconds(0.1f);
    }
    /// <summary>
    /// Same steps as IncreaseAndGiveGifts, except that when no claimed gear is left it also starts
    /// ClosePanel.
    /// </summary>
    public void IncreaseAndGiveGiftsAndClose()
    {
        for (int i = 0; i < CombPanelContentList.Count; i++)
        {
            CombPanelContentList[i].SetResetState();
        }

        if (activityItemGearDatas.Count == 0)
        {
            for (int i = 0; i < CombPanelContentList.Count; i++)
            {
                if (CombPanelContentList[i].gameObject)
                {
                    CombPanelContentList[i].IncreaseAndShowDialog();
                }
            }
            StartCoroutine(ClosePanel());
        }
        else
        {
            for (int i = 0; i < CombPanelContentList.Count; i++)
            {
                if (CombPanelContentList[i].gameObject)
                {
                    var moveBottom = CombPanelContentList[i].IncreaseAndShowDialog(activityItemGearDatas[0].gearType);
                    if (moveBottom)
                    {
                        StartCoroutine(DoMoveBottom(i));
                    }
                }
            }
            activityItemGearDatas.RemoveAt(0);
        }
    }

    /// <summary>
    /// Plays the hide animation, then closes the panel one second later.
    /// </summary>
    private IEnumerator ClosePanel()
    {
        GetComponent<Animator>().SetTrigger("hide");
        yield return new WaitForSeconds(1);
        MapActivityCanvas.ClosePanel();
    }

    /// <summary>
    /// Waits a frame, picks one gear per family, builds a content for each one frame apart, resets
    /// them all and waits for end of frame before SubGifts claims rewards.
    /// </summary>
    IEnumerator BuildPanelElement()
    {
        yield return null;
        GameObject item = null;
        List<ActivityItemGearData> itemGearList = GetNeedBuildElement();
        // Sorts by family number gearType % 10 descending, so families 1, 2 and 3 are built as 3,
        // 2, 1.
        itemGearList = itemGearList.OrderByDescending(x => x.gearType % 10).ToList();

        for (int i = 0; i < itemGearList.Count; i++)
        {
            //创建一个礼物盒
            item = Instantiate(Comb_imageItem_content);
            yield return item;
            // Passing false keeps the prefab's local layout under the holder instead of its world
            // position.
            item.transform.SetParent(CombPanelContent, false);
            CombPanelContent combPanelContent = item.GetComponent<CombPanelContent>();
            CombPanelContentList.Add(combPanelContent);
            // Each content gets this panel, its gear and the shared progress dictionary.
            combPanelContent.SetNecessaryElement(this, itemGearList[i], ItemData.GetActivitysProgress().GearDictionary);
        }
        for (int i = 0; i < CombPanelContentList.Count; i++)
        {
            CombPanelContentList[i].SetResetState();
        }
        yield return new WaitForEndOfFrame();
        SubGifts();
    }

    /// <summary>
    /// For every gear copies progress into LastDisplayProgress, and flags and queues those that are
    /// finished but not yet rewarded. Data is saved before RewardGifts grants items and
    /// IncreaseAndGiveGifts starts showing them; because rewarded is now set, the same gear is not
    /// queued again on a later opening.
    /// </summary>
    private void SubGifts()
    {
        for (int i = 0; i < ItemData.gearItems.Count; i++)
        {
            ActivityItemNativeData d = ItemData.GetActivitysProgress().GearDictionary[ItemData.gearItems[i].gearType];
            if (d.Finish && !d.rewarded)
            {
                d.rewarded = true;
                activityItemGearDatas.Add(ItemData.gearItems[i]);
            }

            d.LastDisplayProgress = d.progress;
        }
        AppFacade.Instance.GetDataManager().CurrentActivityData.SaveActivityData();
        RewardGifts();
        IncreaseAndGiveGifts();
    }

    private void RewardGifts()
    {
        for (int i = 0; i < activityItemGearDatas.Count; i++)
        {
            // -1 marks an empty reward slot; each gear carries up to two reward slots, granted
            // separately.
            if (activityItemGearDatas[i].gearReward1 != -1)
                CUtils.ActivitysRewardGifts(activityItemGearDatas[i].gearReward1, activityItemGearDatas[i].gearReward1Num, PropStatisticsData.RewardLocation.activity_comb);
            if (activityItemGearDatas[i].gearReward2 != -1)
                CUtils.ActivitysRewardGifts(activityItemGearDatas[i].gearReward2, activityItemGearDatas[i].gearReward2Num, PropStatisticsData.RewardLocation.activity_comb);
        }
    }

    /// <summary>
    /// 获取需要构建元素
    /// </summary>
    List<ActivityItemGearData> GetNeedBuildElement()
    {
        // Gear types under 10 act as family heads; for each one, FindBrotherItem picks the gear to
        // show, and a head with no result adds nothing.
        List<ActivityItemGearData> list = new List<ActivityItemGearData>();
        for (int i = 0; i < ItemData.gearItems.Count; i++)
        {
            if (ItemData.gearItems[i].gearType < 10)
            {
                ActivityItemGearData d = FindBrotherItem(ItemData.gearItems[i].gearType);
                if (d != null)
                {
                    list.Add(d);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// 寻找兄弟节点
    /// </summary>
    ActivityItemGearData FindBrotherItem(int gearType)
    {
        // Family members share gearType % 10. For head 1 with gears 1, 11 and 21: if 1 is rewarded
        // and 11 is not, 11 is returned; if all three are rewarded, 21, the last after sorting, is
        // returned.
        List<ActivityItemGearData> list = ItemData.gearItems.FindAll(x => x.gearType % 10 == gearType).ToList();
        list = list.OrderBy(x => x.gearType).ToList();
        for (int i = 0; i < list.Count; i++)
        {
            // Needs an entry in GearDictionary for each gear type in the family.
            if (ItemData.GetActivitysProgress().GearDictionary[list[i].gearType].rewarded == false)
            {
                return list[i];
            }
        }
        if (list.Count > 0)
        {
            return list[list.Count - 1];
        }
        return null;
    }
    /// <summary>
    /// Plays hide and the close sound, then after the given delay fades the canvas group out over
    /// 0.5 s and closes the panel when the fade completes.
    /// </summary>
    public void CloseButton(float delay)
    {
        GetComponent<Animator>().SetTrigger("hide");
        Sound.instance.Play(Sound.Others.PanelClose, 1);
        cgroup.DOFade(0, 0.5f).OnComplete(() =>
        {
            MapActivityCanvas.ClosePanel();
        }).SetDelay(delay);
    }
    /// <summary>
    /// Like CloseButton but without a fade: the panel closes on a fixed 0.5 s timer.
    /// </summary>
    public void CloseThisPanel()
    {
        GetComponent<Animator>().SetTrigger("hide");
        Sound.instance.Play(Sound.Others.PanelClose, 1);
        Timer.Schedule(this, 0.5f, () =>
        {
            MapActivityCanvas.ClosePanel();
        });
    }
}

/// <summary>
/// Holds three parallel arrays of gift objects, counts and types; the constructor keeps the passed
/// arrays instead of copying them.
/// </summary>
public class ActivityGiftData
{
    public GameObject[] GameObjects;
    public int[] nums;
    public int[] types;

    public ActivityGiftData(GameObject[] GameObjects, int[] nums, int[] Type)
    {
        this.GameObjects = GameObjects;
        this.nums = nums;
        types = Type;
    }
}
