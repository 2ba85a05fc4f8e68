/*
 * Runs a daily quest board: it shows up to two normal and one special quest, taken from a backup
 * pool that is topped up from config quest lists at most once per calendar day. LoadConfig reads
 * the saved lists and refresh time from CPlayerPrefs and parses them on a Loom worker thread. It
 * then returns to the main thread to top up the pool and fill the board, and GoToMapScene repeats
 * that same pair of steps. Only Claimed board items of the matching type advance on each progress
 * hook. Finished ones are appended to per-difficulty finished lists, and claiming one removes it
 * from the board and refills the board from the pool.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// 每日任务管理器
/// </summary>
public class DailyQuestController:CommonController
{
    /// <summary>
    /// Stays at the default DateTime (year 1) until a saved value is loaded or SaveRefreshTime
    /// runs, and CanRefresh treats that year as "never refreshed".
    /// </summary>
    private DateTime refreshTime; // 刷新时间
    
    /// <summary>
    /// The setter writes straight through to prefs, so every assignment persists. LoadConfig
    /// assigns the backing field directly, so loading does not write the value back.
    /// </summary>
    public string DailyQuestBackList
    {
        get{ return _DailyQuestBackList; }
        set{
            _DailyQuestBackList = value;
            CPlayerPrefs.SetString("dailyQuestBackList", _DailyQuestBackList);
        }
    }
    private string _DailyQuestBackList = string.Empty;

    /// <summary>
    /// Serialized board list, written through to prefs under "currentShowDailyQuest" on every
    /// assignment.
    /// </summary>
    public string DailyQuestShowList
    {
        get{ return _DailyQuestShowList; }
        set{
            _DailyQuestShowList = value;
            CPlayerPrefs.SetString("currentShowDailyQuest", _DailyQuestShowList);
        }
    }
    private string _DailyQuestShowList = string.Empty;
    
    /// <summary>
    /// This cap limits both how many normal quests the backup pool is topped up to and how many
    /// normal quests the board holds.
    /// </summary>
    private const int selectNormalCount= 2; // 普通后备队列数量
    /// <summary>
    /// This cap limits special quests the same way, in both the backup pool and the board.
    /// </summary>
    private const int selctHardCount = 1; // 挑战后备队列数量
    
    private List<QuestItem> showItems; //已展示条目列表
    private List<QuestItem> backItems; // 后备条目列表

    /// <summary>
    /// The config quest lists are parsed lazily by LoadDatasIfneeded and then kept for the life of
    /// the controller.
    /// </summary>
    private List<QuestItem> normalQuestItems = null;
    private List<QuestItem> hardQuestItems = null;

    /// <summary>
    /// Quests recorded by HasFinishedQuest; these lists are persisted as JSON and used to sync
    /// state onto the config entries.
    /// </summary>
    private List<QuestItem> finishedNormalLists;
    private List<QuestItem> finishedSpecialLists;
    
    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init()
    {
        base.Init();
        LoadConfig(); // 非per文件
    }
    /// <summary>
    /// 拼接
    /// </summary>
    /// <param name="itemType"></param>
    /// <param name="comboName"></param>
    /// <returns></returns>
    private string ComboMapKey(Const.EventQuestType itemType,ComboTypeName comboName)
    {
        // Concatenates the two enum names with no separator, e.g. COMBO followed by the combo
        // name.
        return itemType.ToString()+comboName.ToString();
    }
    private string CommonMapKey(Const.EventQuestType itemType)
    {
        return itemType.ToString();
    }

    /// <summary>
    /// 加载相关配置信息
    /// </summary>
    private void LoadConfig()
    {
        // refreshTime is still unset when this line logs, because it is read from prefs further
        // down.
        BetaLog.Log.Info("time "+refreshTime + " -->" + refreshTime.Year);

        string finishedDailyQuestNormals = CPlayerPrefs.GetString("finishedDailyQuestNormals"); // 完成并领取奖励的普通任务
        string finishedDailyQuestSpecials = CPlayerPrefs.GetString("finishedDailyQuestSpecials"); // 完成并领取奖励的挑战任务

        _DailyQuestBackList = CPlayerPrefs.GetString("dailyQuestBackList"); // 后备队列
        _DailyQuestShowList = CPlayerPrefs.GetString("currentShowDailyQuest"); // 展示队列
        // Zero means no refresh time was saved, and the check below then leaves refreshTime at its
        // default.
        long savedBinary =  CPlayerPrefs.GetLong("refreshDailyQuestTime"); // 上次刷新时间
        
        // The prefs reads happen on the calling thread, while the JSON parsing runs on the worker.
        // The list fields are assigned only inside this lambda, so the main-thread refresh is
        // queued after all of them are set.
        Loom.RunAsync(() =>
        {
            finishedNormalLists = JsonConvert.DeserializeObject<List<QuestItem>>(finishedDailyQuestNormals);
            try
            {
                finishedSpecialLists = JsonConvert.DeserializeObject<List<QuestItem>>(finishedDailyQuestSpecials);
            }
            catch (Exception e)
            {
                BetaLog.Log.Info(e);
            }
            

            // A missing or unparsable entry is replaced with an empty list, so the later loops
            // never see null here.
            if(finishedNormalLists == null)
            {
                finishedNormalLists = new List<QuestItem>();
            }
            if(finishedSpecialLists == null)
            {
                finishedSpecialLists = new List<QuestItem>();
            }

            backItems = JsonConvert.DeserializeObject<List<QuestItem>>(_DailyQuestBackList); // 后备队列
            showItems = JsonConvert.DeserializeObject<List<QuestItem>>(_DailyQuestShowList); // 展示队列
            
            if (backItems == null)
            {
                backItems = new List<QuestItem>();
            }
            else
            {
                BetaLog.Log.Info(">>>> DQ从本地缓存获取后备队列 "+backItems.Count);
            }

            if (showItems == null)
            {
                showItems = new List<QuestItem>();
            }
            else
            {
                BetaLog.Log.Info(">>>> DQ从本地缓存获取展示条目");
                foreach (QuestItem item in showItems)
                {
                    item.SetAction(OnItemFinished); // 从本地展示队列加载数据的时候，没有赋值执行方法。在这里赋值
                }
            }


            // ToBinary/FromBinary round-trips the DateTime including its Kind, which
            // SaveRefreshTime relies on.
            if (savedBinary != 0)
            {
                refreshTime = DateTime.FromBinary(savedBinary);
            }
            Loom.QueueOnMainThread(() =>
            {
                // The order matters: the backup pool is topped up first, so that the board fill
                // that follows can draw from it.
                UpdateBackListWithSynchroState(true);
                SupplementShowListFromBackList();
            });
        });
        
        
    }
    
    /// <summary>
    /// Counts a finished combo only on board items whose combo name matches and whose state is
    /// Claimed. Each such item advances by one.
    /// </summary>
    protected override void FinishAcombo(ComboTypeName typeName)
    {
        base.FinishAcombo(typeName);

        // The show list is saved only when at least one item changed, which avoids a prefs write
        // on every event.
        bool isUpdated = false;
        foreach (QuestItem item in showItems)
        {
            if (item.itemType == Const.EventQuestType.COMBO && item.ComboName == typeName && item.itemState == EventQuestItem.EventQuestItemState.Claimed)
            {
                isUpdated = true;
                item.addSubTaskCount(1);
                // A finished item stays on the board; it is only recorded in the finished lists
                // here, and is removed when claimed through OnItemFinished.
                if (item.EventQuestItemFinished())
                {
                    HasFinishedQuest(item);
                }
            }
        }
        if(isUpdated)
        {
            SaveShowList();
        }

    }

    protected override void PassedLevel()
    {
        BetaLog.Log.Info(">>>> dailyquest PassedLevel");
        
        base.PassedLevel();
        
        bool isUpdated = false;
        foreach (QuestItem item in showItems)
        {
            if (item.itemType == Const.EventQuestType.LEVEL && item.itemState == EventQuestItem.EventQuestItemState.Claimed)
            {
                isUpdated = true;
                item.addSubTaskCount(1);
                if (item.EventQuestItemFinished())
                {
                    HasFinishedQuest(item);
                }
            }
        }
        if(isUpdated)
        {
            SaveShowList();
        }
    }

    protected override void GetBonus()
    {
        base.GetBonus();
        
        bool isUpdated = false;
        foreach (QuestItem item in showItems)
        {
            if (item.itemType == Const.EventQuestType.BOUNS && item.itemState == EventQuestItem.EventQuestItemState.Claimed)
            {
                isUpdated = true;
                item.addSubTaskCount(1);
                if (item.EventQuestItemFinished())
                {
                    HasFinishedQuest(item);
                }
            }
        }
        if(isUpdated)
        {
            SaveShowList();
        }

    }
    
    /// <summary>
    /// Unlike the level and bonus hooks, which add one, this hook adds the whole coin amount. For
    /// example, a Claimed COIN quest at 40 goes to 90 after GetCoin(50).
    /// </summary>
    protected override void GetCoin(int coinCount)
    {
        base.GetCoin(coinCount);
        bool isUpdated = false;
        foreach (QuestItem item in showItems)
        {
            if (item.itemType == Const.EventQuestType.COIN && item.itemState == EventQuestItem.EventQuestItemState.Claimed)
            {
                isUpdated = true;
                item.addSubTaskCount(coinCount);
                if (item.EventQuestItemFinished())
                {
                    HasFinishedQuest(item);
                }
            }
        }
        if(isUpdated)
        {
            SaveShowList();
        }
    }

    /// <summary>
    /// Adds the full score amount to each Claimed SCORE quest.
    /// </summary>
    protected override void GetScore(int scoreCount)
    {
        base.GetScore(scoreCount);
        bool isUpdated = false;
        foreach (QuestItem item in showItems)
        {
            if (item.itemType == Const.EventQuestType.SCORE && item.itemState == EventQuestItem.EventQuestItemState.Claimed)
            {
                isUpdated = true;
                item.addSubTaskCount(scoreCount);
                if (item.EventQuestItemFinished())
                {
                    HasFinishedQuest(item);
                }
            }
        }
        if(isUpdated)
        {
            SaveShowList();
        }

    }

    /// <summary>
    /// Each Claimed INVITEDFRIENDS quest advances by one per call, whatever the count passed in.
    /// </summary>
    protected override void InviteFriend(int count)
    {
        base.InviteFriend(count);
        bool isUpdated = false;
        foreach (QuestItem item in showItems)
        {
            if (item.itemType == Const.EventQuestType.INVITEDFRIENDS && item.itemState == EventQuestItem.EventQuestItemState.Claimed)
            {
                isUpdated = true;
                item.addSubTaskCount(1);
                if (item.EventQuestItemFinished())
                {
                    HasFinishedQuest(item);
                }
            }
        }
        if(isUpdated)
        {
            SaveShowList();
        }
    }

    /// <summary>
    /// Appends the quest to the finished list for its difficulty and rewrites that list's prefs
    /// entry with the whole list. A quest of any other difficulty is not recorded.
    /// </summary>
    public void HasFinishedQuest(QuestItem qt)
    {
        BetaLog.Log.Info(">>>> HasFinishedQuest "+qt);
        
        if (qt.DifficultDegree == EventQuestItem.DifficultyDegree.Normal)
        {
            finishedNormalLists.Add(qt);
            CPlayerPrefs.SetString("finishedDailyQuestNormals", JsonConvert.SerializeObject(finishedNormalLists));
        }
        
        if (qt.DifficultDegree == EventQuestItem.DifficultyDegree.Special)
        {
            finishedSpecialLists.Add(qt);
            CPlayerPrefs.SetString("finishedDailyQuestSpecials", JsonConvert.SerializeObject(finishedSpecialLists));
        }
    }

    public List<QuestItem> ShowItems
    {
        get
        {
            return showItems;
        }
    }
    
    /// <summary>
    /// Returns true as soon as one board item is still NotShowed; an empty board gives false.
    /// </summary>
    public bool hasAnyItemNeverShow
    {
        get
        {
            bool res = false;
            
            foreach (QuestItem item in showItems)
            {
                if (item.showState == EventQuestItem.ShowingState.NotShowed)
                {
                    res = true;
                    break;
                }
            }
            return res;
        }
    }

    /// <summary>
    /// Null entries are skipped, so a board holding nulls does not throw here.
    /// </summary>
    public bool HasAnyItemFinished
    {
        get
        {
            bool res = false;
            
            foreach (QuestItem item in showItems)
            {
                if(item == null) { continue; }
                if (item.ItemState == EventQuestItem.EventQuestItemState.Finished)
                {
                    res = true;
                    break;
                }
            }
            return res;
        }
    }

    // 还有未显示的
    public bool HasItemNeverShow()
    {
        bool res = false;
        foreach (QuestItem item in showItems)
        {
            if (item.showState == EventQuestItem.ShowingState.NotShowed)
            {
                res = true;
                break;
            }
        }
        return res;
    }

    // 所有条目已显示
    public void AllItemShowed()
    {
        bool updated = false;
        foreach (QuestItem item in showItems)
        {
            if (item.showState == EventQuestItem.ShowingState.NotShowed)
            {
                item.showState = EventQuestItem.ShowingState.Showed;
                updated = true;
            }
        }
        if (updated)
        {
            SaveShowList();  
        }
    }
    
    // 进入大地图会被调用
    public void GoToMapScene()
    {
        UpdateBackListWithSynchroState(true);
        SupplementShowListFromBackList();  
    }
    
    // 是否可以补后备池的条件
    private bool CanRefresh()
    {
        BetaLog.Log.Info(">>>>CanRefresh "+refreshTime);
        if (refreshTime.Year == 1) // 首次，需要刷新数据
        {
            return true;
        }
        
        if (refreshTime.Date != DateTime.Now.Date) // 时间不在同一天, 刷新后备队列
        {
            if ((( DateTime.Now - refreshTime).TotalSeconds  > 0)) // 当前时间晚于上次刷新时间，可以刷新后备队列
            {
                return true;
            }    
        }
        BetaLog.Log.Info(">>>> 不满足条件无法补充后备队列");
        return false;
    }

    /// <summary>
    /// Stores the time as a long so that LoadConfig can rebuild it with DateTime.FromBinary. Zero
    /// is reserved for "never saved".
    /// </summary>
    private void SaveRefreshTime()
    {
        refreshTime = DateTime.Now;
        BetaLog.Log.Info(">>>> save time "+refreshTime);
        long binary = refreshTime.ToBinary();
        CPlayerPrefs.SetLong("refreshDailyQuestTime",binary);
        BetaLog.Log.Info(">>>> save time "+DateTime.FromBinary(binary) + " " + binary);
    }

    private string LoadConfigByBundle(string fileName)
    {
        // Builds the resource path "config/<fileName>", for example "config/DailyQuestEasy".
        string path = string.Format("{0}/{1}", "config", fileName);

        TextAsset configText = AppFacade.Instance.GetResourceManager().LoadLocalAsset<TextAsset>(path, fileName);
        
        return configText.text;
    }
    
    /// <summary>
    /// With the sync flag set, each finished, board and backup item is matched by itemID to its
    /// entry in the config lists, and that entry receives the saved item's state via CopyItemState.
    /// This happens before UpdateBackListWithSynchroState filters config entries by NotClaim.
    /// </summary>
    private void LoadDatasIfneeded(bool needSynChroState)
    {
        if (normalQuestItems == null)
        {
            normalQuestItems = JsonConvert.DeserializeObject<List<QuestItem>>(LoadConfigByBundle("DailyQuestEasy"));
        }
        if (hardQuestItems == null)
        {
            hardQuestItems = JsonConvert.DeserializeObject<List<QuestItem>>(LoadConfigByBundle("DailyQuestHard"));
        }
        if (!needSynChroState)
        {
            return;
        }

        // Finished items are applied first and board and backup items afterwards, so for an ID
        // present in both, the later CopyItemState call is the last applied.
        foreach (QuestItem finishedQt in finishedNormalLists)
        {
            QuestItem qt = normalQuestItems.Find(obj => obj.itemID == finishedQt.itemID);
            // Like the special lookups, a saved normal ID missing from config is skipped.
            qt?.CopyItemState(finishedQt);
        }
        
        foreach (QuestItem finishedQt in finishedSpecialLists)
        {
            QuestItem qt = hardQuestItems.Find(obj => obj.itemID == finishedQt.itemID);
            qt?.CopyItemState(finishedQt);
        }

        // Items of any difficulty other than Normal or Special are not matched.
        foreach (QuestItem qt in showItems)
        {
            if (qt.DifficultDegree == EventQuestItem.DifficultyDegree.Normal)
            {
                QuestItem curQuestItem = normalQuestItems.Find(obj => obj.itemID == qt.itemID);
                curQuestItem?.CopyItemState(qt);
            }
            else if(qt.DifficultDegree == EventQuestItem.DifficultyDegree.Special)
            {
                QuestItem curQuestItem = hardQuestItems.Find(obj => obj.itemID == qt.itemID);
                curQuestItem?.CopyItemState(qt);
            }
        }


        foreach (QuestItem qt in backItems)
        {
            if (qt.DifficultDegree == EventQuestItem.DifficultyDegree.Normal)
            {
                QuestItem curQuestItem = normalQuestItems.Find(obj => obj.itemID == qt.itemID);
                curQuestItem?.CopyItemState(qt);
            }
            else if(qt.DifficultDegree == EventQuestItem.DifficultyDegree.Special)
            {
                QuestItem curQuestItem = hardQuestItems.Find(obj => obj.itemID == qt.itemID);
                curQuestItem?.CopyItemState(qt);
            }
        }
    }

    private void SaveBackList()
    {
        // Writing through the DailyQuestBackList property persists the serialized pool to prefs.
        string qtListJson = JsonConvert.SerializeObject(backItems);

        if (qtListJson == null)
        {
            qtListJson = string.Empty;
        }

        if (qtListJson != null)
        {
            DailyQuestBackList = qtListJson;
        }
    }
    
    /// <summary>
    /// Every board change reaches prefs through this method, using the DailyQuestShowList setter.
    /// </summary>
    private void SaveShowList()
    {
        string qtListJson = JsonConvert.SerializeObject(showItems);
        
        if (qtListJson == null)
        {
            qtListJson = string.Empty;
        }
        
        if (qtListJson != null)
        {
            DailyQuestShowList = qtListJson;
        }
    }
    
    // 填充展示队列
    private void SupplementShowList( int commonCount, int specialCount)
    {
        BetaLog.Log.Info(">>>> SupplementShowList "+commonCount + " "+specialCount);
        List<QuestItem> copyBackItems = new List<QuestItem>(backItems);
        foreach (var item in copyBackItems)
        {
            if (item.DifficultDegree == EventQuestItem.DifficultyDegree.Normal)
            {
                if (commonCount < selectNormalCount)
                {
                    if (item.ItemState == EventQuestItem.EventQuestItemState.NotClaim)
                    {
                        item.itemState = EventQuestItem.EventQuestItemState.Claimed;
                        showItems.Insert(commonCount, item);
                        // Items restored from the backup pool receive the claim callback only when
                        // they move onto the board.
                        item.SetAction(OnItemFinished);
                        backItems.Remove(item);
                        commonCount++;
                    }
                }
            }
            else if (item.DifficultDegree == EventQuestItem.DifficultyDegree.Special)
            {
                if (specialCount < selctHardCount)
                {
                    if (item.ItemState == EventQuestItem.EventQuestItemState.NotClaim)
                    {
                        item.itemState = EventQuestItem.EventQuestItemState.Claimed;
                        showItems.Insert(commonCount, item);
                        item.SetAction(OnItemFinished);
                        backItems.Remove(item);
                        specialCount++;
                    }
                }  
            }
        }
        
        // The board itself is saved by the caller, SupplementShowListFromBackList.
        SaveBackList(); // 因为界面上点击显示之后，backList里会移除显示出来的item，所以要存储。
    }
    
    // 获取展示列表中每种item的个数
    private void GetShowItemNumber(ref int commonCount, ref int specialCount)
    {
        commonCount = 0;
        specialCount = 0;
        foreach (QuestItem item in showItems)
        {            
            if (item.DifficultDegree == EventQuestItem.DifficultyDegree.Normal)
            {
                commonCount++;
            }
            else if (item.DifficultDegree == EventQuestItem.DifficultyDegree.Special)
            {
                specialCount++;
            }
        }
    }

    // 任务领取
    public void OnItemFinished(QuestItem qt)
    {
        UserClaimed(qt);
    }

    private void UserClaimed(QuestItem qt)
    {
        BetaLog.Log.Info(">>>> UserClaimed "+qt.itemID);
        // Removing the item frees a board slot; the refill below uses the per-difficulty counts,
        // so the freed slot is filled with a quest of the same difficulty if the pool has one.
        showItems.Remove(qt);
        
        SupplementShowListFromBackList(); // 领取完成之后，重新填充
    }
    
    /// <summary>
    /// 满足刷新条件时补充后备池
    /// </summary>
    /// <param name="synchroState">是否需要将已完成、展示和后备条目的状态同步到配置条目</param>
    private void UpdateBackListWithSynchroState(bool synchroState)
    {
        // When CanRefresh is false, nothing changes and the refresh time is not updated, so the
        // pool is topped up at most once per day.
        if (CanRefresh())
        {
            BetaLog.Log.Info(">>>> 可以刷新后备队列 "+backItems);
            if(backItems == null)
            {
                backItems = new List<QuestItem>();
            }
            // 如果刷新 
            int normalCount =0;
            int specialCount =0;
            // Counts what the pool already holds, so that only the shortfall up to the caps is
            // added. For example, a pool with one normal and no special receives one normal and
            // one special.
            foreach (QuestItem item in backItems)
            {
                if (item.DifficultDegree == EventQuestItem.DifficultyDegree.Normal)
                {
                    normalCount++;
                }
                else if (item.DifficultDegree == EventQuestItem.DifficultyDegree.Special)
                {
                    specialCount++;
                }
            }

            // The config lists must be loaded before the loops below iterate them.
            LoadDatasIfneeded(synchroState);

            foreach (QuestItem item in normalQuestItems)
            {
                // Config entries are taken in file order, and only entries still NotClaim after
                // syncing are eligible.
                if (item.DifficultDegree == EventQuestItem.DifficultyDegree.Normal && item.ItemState == EventQuestItem.EventQuestItemState.NotClaim && normalCount < selectNormalCount)
                {
                    backItems.Insert(normalCount, item);
                    item.ItemState = EventQuestItem.EventQuestItemState.NotClaim;
                    normalCount++;
                }
                if(normalCount == selectNormalCount) { break; }
            }
            
            foreach (QuestItem item in hardQuestItems)
            {
                if (item.DifficultDegree == EventQuestItem.DifficultyDegree.Special && item.ItemState == EventQuestItem.EventQuestItemState.NotClaim && specialCount < selctHardCount)
                {
                    // Specials are inserted at index normalCount, which places them after the
                    // pool's normals.
                    backItems.Insert(normalCount, item);
                    item.ItemState = EventQuestItem.EventQuestItemState.NotClaim;
                    specialCount++;
                }
                if(specialCount == selctHardCount) { break; }
            }
    
            SaveBackList(); // 因为界面上点击显示之后，backList里会移除显示出来的item，所以要存储。
            // The time is saved only after a successful top-up, and CanRefresh checks it on the
            // next call.
            SaveRefreshTime();
        }
    } 

    /// <summary>
    /// 后备列表更新时
    /// </summary>
    private void SupplementShowListFromBackList()
    {
        // The board is filled only when the pool is non-empty and at least one cap is unmet.
        if (backItems.Count > 0)
        {
            int commonCount = 0;
            int specialCount = 0;
            GetShowItemNumber(ref commonCount,ref specialCount);
            BetaLog.Log.Info(">>>> dailyQuest当前 common "+commonCount+" special "+ specialCount);
            
            if (commonCount < selectNormalCount || specialCount < selctHardCount)
            {
                SupplementShowList(commonCount,specialCount);
            }
        }
        
        // Runs even when nothing was added, so a removal made by UserClaimed is persisted.
        SaveShowList();
    }
}
