/*
 * Keeps one event quest per slot, with slots and their quest sequences defined by the configs
 * string: slots are separated by '|' and quest IDs within a slot by ','. Init loads the EventEasy
 * template dictionary, then restores the saved slot items and positions, and only then calls
 * CreatCurrentItems. The nesting ensures the template exists before slots are filled. Progress
 * hooks add counts to every slot item of the matching type. When an item ends, its slot is emptied
 * and refilled with the next ID in that slot's sequence.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;


/// <summary>
/// 活动任务管理器
/// </summary>
public class EventController:CommonController
{
    /// <summary>
    /// Template items keyed by quest ID; AddCurrentItem copies entries from it into the slots.
    /// </summary>
    Dictionary<string,EventItem> Easy1Dictionary = new Dictionary<string, EventItem>();

    public Dictionary<string, EventItem> CurrentItems = new Dictionary<string, EventItem>();
    public string configs = string.Empty;
    /// <summary>
    /// Maps each slot index to the position of the next quest ID to use in that slot's ID list.
    /// </summary>
    public Dictionary<int, int> itemPos = new Dictionary<int, int>();
    /// <summary>
    /// Returns true if any non-null slot item is NotShowed. The loop does not stop early, but the
    /// result is the same.
    /// </summary>
    public bool hasAnyItemNeverShow
    {
        get
        {
            bool res = false;
            foreach (var key in CurrentItems.Keys)
            {
                if (CurrentItems[key] != null && CurrentItems[key].showState == EventQuestItem.ShowingState.NotShowed)
                {
                    res = true;
                }
            }
            return res;
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init()
    {
        base.Init();
        LoadConfigByBundle(()=>{
            LoadLocalConfig(CreatCurrentItems);
        });// 非per文件
    }
    
    private void LoadLocalConfig(Action loadFinished)
    {
        string EventItempos = CPlayerPrefs.GetString("EventItempos");
        // When nothing is saved, the default gives three slots that rotate the same three IDs in
        // different orders.
        configs = CPlayerPrefs.GetString("EventItemQueue","123,124,125|124,125,123|125,123,124");
        string EventCurentItems = CPlayerPrefs.GetString("EventCurentItems", string.Empty);

        Loom.RunAsync(() =>
        {
            itemPos = JsonConvert.DeserializeObject<Dictionary<int,int>>(EventItempos);
            // With no saved positions, each of slots 0 to 2 starts at the first ID of its
            // sequence.
            if(itemPos == null)
            {
                itemPos = new Dictionary<int, int>();
                itemPos.Add(0, 0);
                itemPos.Add(1, 0);
                itemPos.Add(2, 0);
            }

            CurrentItems = JsonConvert.DeserializeObject<Dictionary<string,EventItem>>(EventCurentItems);
            if (CurrentItems == null)
            {
                CurrentItems = new Dictionary<string, EventItem>();
            }
            Loom.QueueOnMainThread(() =>
            {
                if (loadFinished != null)
                {
                    loadFinished();
                }
            });
        });
    }

    public void SaveConfig(string config)
    {
        CPlayerPrefs.SetString("EventItemQueue",config);
    }

    void SaveItemPos()
    {
        string EventItempos = JsonConvert.SerializeObject(itemPos);
        CPlayerPrefs.SetString("EventItempos",EventItempos);
    }

    public void SaveLocalConfig()
    {
        BetaLog.Log.Info("SaveLocalConfig");
        // The serializing runs on the calling main thread; the prefs write is queued onto it.
        string CurrentItemsStr = JsonConvert.SerializeObject(CurrentItems);
        Loom.QueueOnMainThread(() =>
        {
            CPlayerPrefs.SetString("EventCurentItems",CurrentItemsStr);
        });
    }

    private void LoadConfigByBundle( Action loadFinished)
    {
        string path = string.Format("{0}/{1}", "config", "EventEasy");

        TextAsset configText = AppFacade.Instance.GetResourceManager().LoadLocalAsset<TextAsset>(path, "EventEasy");
        string config = configText.text;
        Loom.RunAsync(() =>
        {
            Easy1Dictionary = JsonConvert.DeserializeObject<Dictionary<string, EventItem>>(config);
            Loom.QueueOnMainThread(() =>
            {
                if (loadFinished != null) 
                {
                    loadFinished();
                }
            });
        });
    }

    public void CreatCurrentItems()
    {
        // Nothing is created below the unlock level, or when the event quest manager refuses; in
        // that case any emptied slot stays empty.
        if (AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel < Const.EventsOpenLevel)
        {
            return;
        }

        if (!AppFacade.Instance.GetEventQuestManager().CanCreatItem)
        {
            return;
        }
        string[] configss = configs.Split('|');
        // Empty segments, such as those left by a trailing '|', are skipped, but slot indices
        // still count them.
        for (int i = 0; i < configss.Length; i++)
        {
            if (!string.IsNullOrEmpty(configss[i]))
            {
                AddCurrentItem(configss,i);
            }
        }
        SaveItemPos();
        SaveLocalConfig();
        foreach (var key in CurrentItems.Keys)
        {
            if (CurrentItems[key] != null)
            {
                // Init is called on every slot item on each pass, including items that already
                // existed, and passes the slot key and the end callback.
                CurrentItems[key].Init(key,OnItemEnd);
            }
        }
    }

    /// <summary>
    /// Example for slot 0 "123,124,125" with position 0: a copy of template 123 is placed and the
    /// position becomes 1. The next empty fill uses 124 and sets position 2. After 125 the position
    /// is 3, which is not below the length, so it wraps to 0. An occupied slot keeps its item and
    /// position, and an ID missing from the template changes nothing.
    /// </summary>
    void AddCurrentItem(string[] itemsName,int i)
    {
        string[] arr = itemsName[i].Split(',');
        int pos = 0;
        if(itemPos.ContainsKey(i))
        {
            pos = itemPos[i];
        }
        else
        {
            pos = 0;
        }

        if (arr.Length <= pos)
        {
            pos = 0;
            BetaLog.Log.Info("从0开始");
        }

        if (Easy1Dictionary.ContainsKey(arr[pos]))
        {
            if(CurrentItems.ContainsKey(i.ToString()))
            {
                if(CurrentItems[i.ToString()] != null)
                {
                    itemPos[i] = pos;
                    BetaLog.Log.Info("存在KEY"+i);
                }
                else
                {
                    // The JSON round trip creates a separate EventItem, so progress made on the
                    // slot item does not touch the template entry.
                    EventItem item = JsonConvert.DeserializeObject<EventItem>(JsonConvert.SerializeObject(Easy1Dictionary[arr[pos]])); 
                    item.CreatTime = DateTime.Now.ToString();
                    CurrentItems[i.ToString()] = item;
                    itemPos[i] = pos+1;
                    BetaLog.Log.Info("替换任务"+i.ToString());
                }
            }
            else
            {
                EventItem item = JsonConvert.DeserializeObject<EventItem>(JsonConvert.SerializeObject(Easy1Dictionary[arr[pos]])); 
                item.CreatTime = DateTime.Now.ToString();
                CurrentItems.Add(i.ToString(),item);
                itemPos[i] = pos+1;
                BetaLog.Log.Info("添加任务"+i.ToString());
            }
        }
        else
        {
            BetaLog.Log.Info("不存在这个任务ID"+arr[pos]);
        }
    }

    /// <summary>
    /// Removing the key first makes AddCurrentItem take its add branch, which advances this slot to
    /// its next quest ID.
    /// </summary>
    void OnItemEnd(string itemName)
    {
        if (CurrentItems.ContainsKey(itemName))
        {
            CurrentItems.Remove(itemName);
            BetaLog.Log.Info("活动结束 添加新任务"+itemName);
            CreatCurrentItems();
        }
        else
        {
            BetaLog.Log.Info("不存在这条任务 无法完成");
        }
    }
    
    protected override void FinishAcombo(ComboTypeName typeName)
    {
        base.FinishAcombo(typeName);
    }

    public int FinishAndNotRewardCount()
    {
        int count = 0;
        foreach (var key in CurrentItems.Keys)
        {
            // Counts slot items in the Finished state, which are done but not yet collected.
            if (CurrentItems[key] != null && CurrentItems[key].itemState == EventQuestItem.EventQuestItemState.Finished)
            {
                count++;
            }
        }
        return count;
    }
    
    protected override void GetBonus()
    {
        base.GetBonus();
        AddItemNum(Const.EventQuestType.BOUNS,1);
    }
    
    protected override void GetCoin(int coinCount)
    {
        base.GetCoin(coinCount);
        AddItemNum(Const.EventQuestType.COIN,coinCount);
    }

    protected override void PassedLevel()
    {
        base.PassedLevel();
        AddItemNum(Const.EventQuestType.LEVEL,1);
    }

    protected override void InviteFriend(int count)
    {
        base.InviteFriend(count);
        AddItemNum(Const.EventQuestType.INVITEDFRIENDS,count);
    }

    /// <summary>
    /// Adds num to every non-null slot item of the given type, then saves all slots whether or not
    /// any item matched.
    /// </summary>
    private void AddItemNum(Const.EventQuestType type,int num)
    {
        foreach (var key in CurrentItems.Keys)
        {
            if(CurrentItems[key] != null)
            {
                if(CurrentItems[key].itemType == type)
                {
                    CurrentItems[key].addSubTaskCount(num);
                }
            }
        }
        SaveLocalConfig();
    }

}
