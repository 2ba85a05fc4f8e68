/*
 * Shows a reward popup for an activity. On start it blocks lobby input by firing the
 * activity-panel event with false, plays a completion sound, sets the title from the dialog data
 * and fills the content area with reward items in a coroutine. A RewardType of 0 takes the list
 * path (SetGift); any other value takes the dictionary path (SetGift_Event), which also records
 * each reward for statistics under the stored location. Close fires the same event with true to
 * restore lobby input, then runs the dialog data's close callback if one is set.
 */
using System.Collections.Generic;
using BetaLog;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ActivitysRewardDialog : Dialog
{
    //奖品显示区域
    public Transform content;
    //标题内容
    public Text TittleText;

    //奖励地区，用于统计
    PropStatisticsData.RewardLocation location;
    //初始化
    protected override void Start()
    {
        base.Start();
        //关闭大厅的input，防止通过此界面点击其他按钮
        EventUtil.EventDispatcher.TriggerEvent<bool>(GlobalEvents.ActivityPanelShow, false);

        BetaLog.Log.Error(this.dialogData.RewardType + "奖励dialog的类型");
        if (dialogData.RewardType == 0)
        {
            List<ActivityGiftData> giftList = dialogData.giftList;

            Sound.instance.Play(Sound.Others.missionconpleted);

            // StartCoroutine runs SetGift only up to its first yield return null, so the rest of
            // Start finishes before any reward item is created.
            StartCoroutine(SetGift(giftList));

            TittleText.text = dialogData.RewardDes;
        }
        else
        {
            Dictionary<string, int> RewardDict = dialogData.RewarDictionary;

            Sound.instance.Play(Sound.Others.missionconpleted);

            StartCoroutine(SetGift_Event(RewardDict));

            TittleText.text = dialogData.RewardDes;
        }
        // This is assigned after the coroutines start but still in time: both coroutines wait one
        // frame first, so SetGift_Event reads the assigned location when it reports each reward.
        location = dialogData.location;
    }

    /// <summary>
    /// 新版奖励dialog
    /// </summary>
    private IEnumerator SetGift_Event(Dictionary<string, int> giftList)
    {
        yield return null;

        GameObject gameObjectGift1 = null;

        // Each key is a reward id written as an integer string and each value is its amount.
        // int.Parse throws on any other key, which ends the coroutine. Each pair becomes an item
        // built by RewardUtils, placed under content and reported through CUtils.
        foreach (string key in giftList.Keys)
        {
            gameObjectGift1 = RewardUtils.Instance.GetRewardObj(int.Parse(key), giftList[key]);
            // Yielding a plain object only waits one frame before the item is parented.
            yield return gameObjectGift1;
            // With worldPositionStays set to false, the item keeps its local values and follows
            // the content area's layout instead of keeping its world position.
            gameObjectGift1.transform.SetParent(content, false);
            CUtils.ActivitysRewardGifts(int.Parse(key), giftList[key], location);
        }
        yield break;
    }

    /// <summary>
    /// 旧版奖励dialog
    /// </summary>
    private IEnumerator SetGift(List<ActivityGiftData> giftList)
    {
        yield return null;

        GameObject gameObjectGift1 = null;
        GameObject gameObjectGift2 = null;
        int giftsNum = 0;

        // Only a null list ends early. The code below indexes element 0 and slots 0 and 1 of its
        // arrays, so the list needs at least one entry with two-slot types, nums and GameObjects.
        if (giftList == null)
        {
            yield break;
        }

        // A type of -1 marks an empty slot. Otherwise the slot's prefab is cloned, labelled with
        // its count and counted in giftsNum.
        if (giftList[0].types[0] != -1)
        {
            gameObjectGift1 = Instantiate(giftList[0].GameObjects[0]);
            yield return gameObjectGift1;
            gameObjectGift1.GetComponent<GiftItem>().SetText(giftList[0].nums[0] + string.Empty);
            gameObjectGift1.transform.SetParent(content, false);
            giftsNum += 1;
        }

        if (giftList[0].types[1] != -1)
        {
            gameObjectGift2 = Instantiate(giftList[0].GameObjects[1]);
            yield return gameObjectGift2;
            gameObjectGift2.GetComponent<GiftItem>().SetText(giftList[0].nums[1] + string.Empty);
            gameObjectGift2.transform.SetParent(content, false);
            giftsNum += 1;
        }

        // Whichever of the two items exist are reset to unit scale. With giftsNum at 0, nothing is
        // shown or scaled.
        if (giftsNum == 1)
        {
            if (gameObjectGift1 != null)
            {
                gameObjectGift1.transform.localScale = new Vector3(1f, 1f, 1f);
            }
            if (gameObjectGift2 != null)
            {
                gameObjectGift2.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }
        else if (giftsNum == 2)
        {
            if (gameObjectGift1 != null)
            {
                gameObjectGift1.transform.localScale = new Vector3(1f, 1f, 1f);
            }
            if (gameObjectGift2 != null)
            {
                gameObjectGift2.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }

        // This list is the same object held by dialogData, so removing the shown entry changes
        // that shared list and moves the next entry to index 0.
        giftList.RemoveAt(0);
    }

    /// <summary>
    /// 界面关闭
    /// </summary>
    public override void Close()
    {
        base.Close();
        // Restores the lobby input that Start turned off, then hands control to the caller's
        // callback.
        EventUtil.EventDispatcher.TriggerEvent<bool>(GlobalEvents.ActivityPanelShow, true);
        if (dialogData.ondialogclosed != null)
        {
            dialogData.ondialogclosed();
        }
    }
}
