/*
 * Shared state for event and quest items. The finish counter's setter moves the item to Finished
 * once it reaches totalSubTaskCount and shows a finish toast at most once. The reward string is
 * parsed into a name-to-count dictionary. Description and notice texts are localized keys chosen
 * by itemType and, for combo items, by ComboName. Subclasses override addSubTaskCount and
 * ShowNotice. CopyItemState moves state, counter and showing state from another item, in an order
 * that matters to the setter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventQuestItem
{
    public enum DifficultyDegree
    {
        Normal,
        Special
    }

    public ComboTypeName ComboName;
    public Const.EventQuestType itemType;

    public enum EventQuestItemState
    {
        New,
        NotClaim,
        Claimed,
        Finished,
        ClaimedReward
    }
    /// <summary>
    /// The constructor sets New and the counter setter sets Finished. Any other state arrives
    /// through ItemState or CopyItemState.
    /// </summary>
    public EventQuestItemState itemState;

    public int totalSubTaskCount = 0;
    /// <summary>
    /// Writing this field directly bypasses the setter, so the item never becomes Finished and no
    /// toast is shown.
    /// </summary>
    private int _currentSubTaskFinishCount = 0;
    public string reward;
    public Dictionary<string, int> QuestFinishCount = new Dictionary<string, int>();

    public string itemID;
    public int ClickGoID;
    public string WindowsImageName;


    public enum ShowingState
    {
        NotShowed,
        Showed
    }
    public ShowingState showState = ShowingState.NotShowed;


    public EventQuestItem(Const.EventQuestType type, int subtaskCount)
    {
        itemType = type;
        itemState = EventQuestItemState.New;
        totalSubTaskCount = subtaskCount;
        _currentSubTaskFinishCount = 0;

    }
    /// <summary>
    /// Both texts are rebuilt on every read, with a fresh Language.Get and string.Format each time.
    /// </summary>
    public string DES { get { return GetDesResult(); } }
    public string FinishItemNotice{get { return GetFinishItemNoticeResult(); }}

    public int CurrentSubTaskFinishCount
    {
        get
        {
            return _currentSubTaskFinishCount;
        }
        set
        {
            _currentSubTaskFinishCount = value;
            // Example: with a total of 5, setting the counter to 5 or more turns New, NotClaim or
            // Claimed into Finished. ClaimedReward and Finished are left alone, so a claimed item
            // is not reopened.
            if (_currentSubTaskFinishCount >= totalSubTaskCount
                && itemState != EventQuestItemState.ClaimedReward && itemState != EventQuestItemState.Finished)
            {
                itemState = EventQuestItemState.Finished;
                // Once ShowNoticeed is true, reaching the total again shows no toast, even after
                // the state is changed back.
                if (!ShowNoticeed)
                {
                    if (FinishItemNotice != null)
                    {
                        ShowNotice();
                        ShowNoticeed = true;
                    }
                }
            }
        }
    }

    public bool ShowNoticeed;
    public virtual void ShowNotice()
    {
        Notice.instance.ShowMessage(FinishItemNotice, itemType.ToString(),
            String.Empty,ToastPositionEnum.low);
    }
    public bool EventQuestItemFinished()
    {
        return itemState == EventQuestItemState.Finished;
    }
    public EventQuestItemState ItemState
    {
        get { return itemState; }
        set { itemState = value; }
    }
    /// <summary>
    /// The base version only logs when the item is already Finished and still adds. The counter can
    /// pass the total while the state stays Finished.
    /// </summary>
    public virtual void addSubTaskCount(int num = 1)
    {
        if (EventQuestItemFinished())
        {
            BetaLog.Log.Info("完成任务数大于总数");
        }
        CurrentSubTaskFinishCount = (CurrentSubTaskFinishCount + num);
    }

    /// <summary>
    /// Parses entries separated by '|', each written as "name,count". Example: "coin,100|life,2|"
    /// gives {coin:100, life:2}. Empty segments are skipped and a repeated name keeps its first
    /// count. reward must be non-null, and each non-empty entry must contain a comma.
    /// </summary>
    public Dictionary<string, int> GetRewarDictionary()
    {
        Dictionary<string, int> rewardDic = new Dictionary<string, int>();
        int couner = 0;
        string[] totalRewardStrings = reward.Split('|');
        for (int i = 0; i < totalRewardStrings.Length; i++)
        {
            if (!String.IsNullOrEmpty(totalRewardStrings[i]))
            {
                string[] temp = totalRewardStrings[i].Split(',');
                if (!rewardDic.ContainsKey(temp[0]))
                {
                    // TryParse writes 0 when it fails, so a bad count becomes 0 instead of reusing
                    // the previous entry's value.
                    int.TryParse(temp[1], out couner);
                    rewardDic.Add(temp[0], couner);
                }
            }
        }
        return rewardDic;
    }
    /// <summary>
    /// State is copied before the counter so the setter sees the copied state. A copied
    /// ClaimedReward or Finished stays as it is. A copied New, NotClaim or Claimed with a full
    /// counter is turned into Finished and may show the toast.
    /// </summary>
    public void CopyItemState(EventQuestItem fromEQt)
    {
        ItemState = fromEQt.ItemState;
        CurrentSubTaskFinishCount = fromEQt.CurrentSubTaskFinishCount;
        showState = fromEQt.showState;
    }


    /// <summary>
    /// Only chooses a language key. The localized text is then formatted with totalSubTaskCount as
    /// argument {0}, so a total of 3 puts "3" into it. COIN and INVITEDFRIENDS choose no key.
    /// </summary>
    private string GetDesResult()
    {
        string des = string.Empty;
        switch (itemType)
        {
            case Const.EventQuestType.COMBO:
                {
                    switch (ComboName)
                    {
                        case ComboTypeName.Amazing:
                        {
                            des="Quest_Cb_Des4";
                            } break;
                        case ComboTypeName.Excellent:
                            {
                            des = "Quest_Cb_Des3";
                            } break;
                        case ComboTypeName.Good:
                            {
                            des = "Quest_Cb_Des1";
                            }
                            break;
                        case ComboTypeName.Great:
                            {
                            des = "Quest_Cb_Des2";
                            }
                            break;
                        case ComboTypeName.Outstanding:
                            {
                            des = "Quest_Cb_Des6";
                            }
                            break;
                        case ComboTypeName.Unbelievable:
                            {
                            des = "Quest_Cb_Des5";
                            }break;
                    }
                }break;
            case Const.EventQuestType.BOUNS:
                {
                    des = "Quest_Bonus_Des";
                } break;
            case Const.EventQuestType.COIN:
                break;
            case Const.EventQuestType.INVITEDFRIENDS:
                break;
            case Const.EventQuestType.LEVEL:
                {
                    des = "Quest_Lv_Des";
                } break;
            case Const.EventQuestType.SCORE:
                {
                    des = "Quest_Flo_Des";

                } break;
        }
        return string.Format ( Language.Get(des), totalSubTaskCount.ToString());
    }

    /// <summary>
    /// Same selection as GetDesResult, but with the finish-notice keys and the same argument.
    /// </summary>
    private string GetFinishItemNoticeResult()
    {
        string des = string.Empty;
        switch (itemType)
        {
            case Const.EventQuestType.COMBO:
                {
                    switch (ComboName)
                    {
                        case ComboTypeName.Amazing:
                            {
                                des = "Quest_Cb_FinishItemNotice4";
                            }
                            break;
                        case ComboTypeName.Excellent:
                            {
                                des = "Quest_Cb_FinishItemNotice3";
                            }
                            break;
                        case ComboTypeName.Good:
                            {
                                des = "Quest_Cb_FinishItemNotice1";
                            }
                            break;
                        case ComboTypeName.Great:
                            {
                                des = "Quest_Cb_FinishItemNotice2";
                            }
                            break;
                        case ComboTypeName.Outstanding:
                            {
                                des = "Quest_Cb_FinishItemNotice6";
                            }
                            break;
                        case ComboTypeName.Unbelievable:
                            {
                                des = "Quest_Cb_FinishItemNotice5";
                            }
                            break;
                    }
                }
                break;
            case Const.EventQuestType.BOUNS:
                {
                    des = "Quest_Bonus_FinishItemNotice";
                }
                break;
            case Const.EventQuestType.COIN:
                break;
            case Const.EventQuestType.INVITEDFRIENDS:
                break;
            case Const.EventQuestType.LEVEL:
                {
                    des = "Quest_Lv_FinishItemNotice";
                }
                break;
            case Const.EventQuestType.SCORE:
                {
                    des = "Quest_Flo_FinishItemNotice";

                }
                break;
        }
        return string.Format(Language.Get(des), totalSubTaskCount.ToString());
    }
}
