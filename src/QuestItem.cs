/*
 * Quest variant of the shared item, with difficulty and a reward location. Finish callbacks are
 * combined with +=, and all of them run when the reward is claimed, before the reward dialog is
 * stacked. Its finish toast also passes the combo name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestItem : EventQuestItem
{
    public PropStatisticsData.RewardLocation type = PropStatisticsData.RewardLocation.quest;
    private DifficultyDegree difficultDegree;
    private Action<QuestItem> selfFinished;
    public QuestItem(Const.EventQuestType type, int subtaskCount)
        : base(type, subtaskCount)
    {
    }
    public void SetAction(Action<QuestItem> selfFinished)
    {
        // Each call adds another handler. Registering the same handler twice makes it run twice on
        // each claim.
        this.selfFinished += selfFinished;
    }
    public DifficultyDegree DifficultDegree
    {
        get { return difficultDegree; }
        set { difficultDegree = value; }
    }

    public override void ShowNotice()
    {
        Notice.instance.ShowMessage(this.FinishItemNotice, itemType.ToString(),
           ComboName.ToString(), ToastPositionEnum.low);
    }

    public void ShowUI()
    {
        showState = ShowingState.Showed;
    }

    public string ClickGetReward()
    {
        // The dictionary is built before the callbacks run, so the dialog shows the reward as it
        // was when the claim started.
        Dictionary<string, int> rewardDic = GetRewarDictionary();
        if (selfFinished != null)
        {
            selfFinished(this);
        }
        else
        {
            BetaLog.Log.Info(">>>> 无回调不能补充新数据");
        }
        DialogData dlgData = new DialogData(rewardDic
                , Language.Get("EventQuest_Text_RewardGift"), 1, null, type);
        DialogController.instance.ShowDialog(DialogType.ActivityReward, DialogShow.STACK, dlgData);

        // Always returns an empty string, where the event variant returns its item name.
        return string.Empty;
    }
}
