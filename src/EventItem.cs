/*
 * A countdown quest item. Init subscribes OneSecondUpdate to RewardUtils' one-second action. Each
 * tick works out the seconds left from CD minutes and the CreatTime string, writes them to an
 * optional Text, and at zero unsubscribes and reports itemName through the end callback, unless
 * the item is already Finished. ClickGetReward reports through the same callback before it stacks
 * the reward dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EventItem : EventQuestItem
{
    public int CD;
    public int lastCD;
    public string CreatTime;
    public string ButtonText;
    public bool EndWithFinish = false;
    private Action<string> SelfEnd;
    private string itemName;
    private Text TimeText;
    private Action save;
    /// <summary>
    /// Guards Init, so the tick handler is subscribed at most once per instance.
    /// </summary>
    private bool Inited ;
    public EventItem(Const.EventQuestType type, int subtaskCount)
        : base(type, subtaskCount)
    {
    }
    public void ShowUI()
    {
        showState = ShowingState.Showed;
    }
    public void Init(string itemName, Action<string> itemEnd)
    {
        if (Inited)
        {
            return;
        }
        Inited = true;
        SelfEnd = itemEnd;
        this.itemName = itemName;
        RewardUtils.Instance.OneSecondAction += OneSecondUpdate;

    }

    public void SetTimeText(Text timeText)
    {
        TimeText = timeText;
    }

    void OneSecondUpdate()
    {
        // Example: CD 30 with CreatTime 1000 s ago gives 1800 - 1000 = 800 s left. CreatTime must
        // parse with DateTime.Parse, or every tick throws.
        lastCD = CD * 60 - (int)DateTime.Now.Subtract(DateTime.Parse(CreatTime)).TotalSeconds;
        CheckEventEnd();
        ShowText();
    }



    void ShowText()
    {
        if (TimeText!=null)
        {
            TimeText.text = new TimeSpan(0, 0, lastCD).ToString();
        }
    }
    void CheckEventEnd()
    {
        if (lastCD <= 0)
        {
            // Unsubscribing comes first so later ticks cannot repeat the end callback. lastCD is
            // then clamped to 0, so the text shows zero instead of a negative span.
            Destroy();
            lastCD = 0;
            ShowText();
            if (SelfEnd != null && itemState != EventQuestItemState.Finished)
            {
                SelfEnd(itemName);
            }
        }
    }
    public void Destroy()
    {
        RewardUtils.Instance.OneSecondAction -= OneSecondUpdate;

    }

    public override void addSubTaskCount(int num = 1)
    {
        // Unlike the base version, a Finished item ignores the increment entirely.
        if (EventQuestItemFinished())
        {
            BetaLog.Log.Info("完成任务数大于总数", null);
            return;
        }
        this.CurrentSubTaskFinishCount = (CurrentSubTaskFinishCount + num);
    }

    public string ClickGetReward()
    {
        DialogData dlgData = new DialogData(GetRewarDictionary(), Language.Get("EventQuest_Text_RewardGift")
         , 1, null, PropStatisticsData.RewardLocation.activity_event);
        if (SelfEnd != null)
        {
            SelfEnd(itemName);
        }
        DialogController.instance.ShowDialog(DialogType.ActivityReward, DialogShow.STACK, dlgData);

        return itemName;
    }

}
