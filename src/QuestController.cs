/*
 * Tracks side quests arranged as chains, where each list in QuestLists is one chain, keeps the
 * current item of each chain in showItems, and persists progress in CPlayerPrefs. Init calls
 * LoadConfig, which reads the saved finished and shown items plus the bundled quest table,
 * deserialises them in the background and rebuilds state on the main thread. Gameplay hooks
 * inherited from CommonController add progress to the first matching in-progress shown item and
 * record finishes in finishedQuestItems. When the player claims an item, UserClaimed swaps in the
 * next item of its chain. questCounts keeps the highest progress per quest class, so a successor
 * starts where its predecessor stopped.
 */
using System;
using System.Collections.Generic;
using EventUtil;
using UnityEngine;

public class QuestController : CommonController {

    /// <summary>
    /// Each inner list is one chain in config order; GetSameQuestItems identifies a chain only by
    /// the class key of its first element.
    /// </summary>
    private List<List<QuestItem>> QuestLists = new List<List<QuestItem>>();

    /// <summary>
    /// 当前正在显示的event列表
    /// </summary>
    private List<QuestItem> showItems = new List<QuestItem>();

    /// <summary>
    /// 是否有任何一项已完成未领取奖励
    /// </summary>
    public bool HasAnyItemFinished
    {
        // Only shown items are checked, and the loop stops at the first one in the Finished state;
        // an empty list yields false.
        get
        {
            bool re = false;
            foreach (QuestItem qt in showItems)
            {
                if (qt.ItemState == EventQuestItem.EventQuestItemState.Finished)
                {
                    re = true;
                    break;
                }
            }
            return re;
        }
    }

    /// <summary>
    /// 已经完成任务的临时记录，用于存储此项完成的次数
    /// </summary>
    private Dictionary<string, QuestItem> finishedQuestItems = new Dictionary<string, QuestItem>();


    /// <summary>
    /// Counts are kept per class key from GetItemClassKey, not per item, so every item of a chain
    /// shares one running total.
    /// </summary>
    private Dictionary<string, int> questCounts = new Dictionary<string, int>();

    /// <summary>
    /// Stores the larger of the saved count and the item's count. Example: with 30 saved under the
    /// COIN key, an item at 20 leaves 30 stored, while an item at 45 replaces it with 45. Remove
    /// followed by Add works as an overwrite, so Add never meets a duplicate key.
    /// </summary>
    public void UpdateItemCurrentFinishCount(QuestItem qt)
    {
        string key = GetItemClassKey(qt);
        int currentCount = 0;
        if (questCounts.ContainsKey(key))
        {
            currentCount = questCounts[key];
            questCounts.Remove(key);
        }

        if (qt.CurrentSubTaskFinishCount > currentCount)
        {
            currentCount = qt.CurrentSubTaskFinishCount;
        }

        questCounts.Add(key, currentCount);
    }

    /// <summary>
    /// 所有任务显示
    /// </summary>
    public void AllItemShowed()
    {
        // needSave keeps prefs from being rewritten when no item changed.
        bool needSave = false;
        foreach (QuestItem qt in showItems)
        {
            if (qt.showState == EventQuestItem.ShowingState.NotShowed)
            {
                qt.showState = EventQuestItem.ShowingState.Showed;
                needSave = true;
            }
        }

        if (needSave)
        {
            SaveShowItems();
        }
    }


    /// <summary>
    /// Until the queued part of LoadConfig runs, showItems is the empty default, so progress hooks
    /// fired in that window change nothing.
    /// </summary>
    public override void Init()
    {
        base.Init();
        LoadConfig();
    }


    public List<QuestItem> ShowItems
    {
        get
        {
            return showItems;
        }
    }

    /// <summary>
    /// Combo quests are split further by combo name: the key is the type name followed by the combo
    /// name, so each combo kind forms its own class.
    /// </summary>
    private string ComboMapKey(Const.EventQuestType itemType, ComboTypeName comboName)
    {
        return itemType.ToString() + comboName.ToString();
    }
    
    private string CommonMapKey(Const.EventQuestType itemType)
    {
        return itemType.ToString();
    }

    private string LoadConfigByBundle()
    {

        string assetResKey = string.Format("{0}/{1}", "config", "Quests");
        TextAsset file = AppFacade.Instance.GetResourceManager().LoadLocalAsset<TextAsset>(assetResKey, "Quests");
        return file.text;
    }

    private void LoadConfig()
    {
        // Both prefs strings and the config text are read here on the calling thread; only the
        // JSON parsing is handed to Loom.RunAsync.
        string fromDisk = CPlayerPrefs.GetString("mapSideQuestsFinished");
        String diskshow = CPlayerPrefs.GetString("mapSideQuestCurrentShow");
        String config = LoadConfigByBundle();
        Loom.RunAsync(()=> {
            Dictionary<string, QuestItem> loadedFinished = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, QuestItem>>(fromDisk);
            List<QuestItem> loadedShow = Newtonsoft.Json.JsonConvert.DeserializeObject<List<QuestItem>>(diskshow);
            List<List<QuestItem>> loadedQuests = Newtonsoft.Json.JsonConvert.DeserializeObject<List<List<QuestItem>>>(config);
            Loom.QueueOnMainThread(()=> {
            // A null parse result is replaced with an empty collection so the loops below can run.
            finishedQuestItems = loadedFinished;
            if (finishedQuestItems == null)
            {
                finishedQuestItems = new Dictionary<string, QuestItem>();
            }
            showItems = loadedShow;
            if (showItems == null)
            {
                showItems = new List<QuestItem>();
            }

            QuestLists = loadedQuests;
            // For each saved finished entry, the first chain holding a config item with the same
            // item key gets the saved state copied onto that item, and its count is merged into
            // questCounts. Saved entries that match no config item are skipped.
            foreach (KeyValuePair<string,QuestItem> kvp  in finishedQuestItems)
            {
                foreach (List<QuestItem> tempList in QuestLists)
                {
                    QuestItem tempItem = tempList.Find((QuestItem obj) => {
                        return GetItemKey(obj) == kvp.Key;
                    });

                    if (tempItem != null)
                    {
                        UpdateItemCurrentFinishCount(kvp.Value);
                        tempItem.CopyItemState(kvp.Value);
                        break;
                    }
                }
            }
    
            // An empty list means a first run or that every chain was used up. The first NotClaim
            // item of each chain is set to Claimed, the state the hooks add progress to. Example:
            // with chains [[A, B], [C]] all NotClaim, A and C become shown.
            if (showItems.Count == 0)
            {
                BetaLog.Log.Info(">>>>本地没有显示项（都已完成或第一次初始化）从配置表中获取数据");
                int i = 0;
                foreach (List<QuestItem> tempList in QuestLists)
                {
                    foreach (QuestItem qt in tempList)
                    {
                        if (qt.itemState == EventQuestItem.EventQuestItemState.NotClaim)
                        {
                            qt.ItemState = EventQuestItem.EventQuestItemState.Claimed;
                            showItems.Add(qt);
                            break;
                        }
                    }
                    i++;
                }
            }

            // Every shown item, whether restored or newly picked, gets UserClaimed as its claim
            // callback.
            foreach (QuestItem qt in showItems)
            {
                qt.SetAction(UserClaimed);
            }

            BetaLog.Log.Info("");
            });
        }
        );
    }

    /// <summary>
    /// Only a shown COMBO item with the same combo name and in the Claimed state moves forward, by
    /// one. The break limits each event to one item, and shown items are saved even when the quest
    /// is not yet finished.
    /// </summary>
    protected override void FinishAcombo(ComboTypeName typeName)
    {
        base.FinishAcombo(typeName);
        foreach (QuestItem qt in showItems)
        {
            if (qt.itemType == Const.EventQuestType.COMBO)
            {
                if (qt.ComboName == typeName
                    && qt.itemState == EventQuestItem.EventQuestItemState.Claimed)
                {
                    qt.addSubTaskCount(1);
                    UpdateItemCurrentFinishCount(qt);
                    if (qt.EventQuestItemFinished())
                    {
                        HasFinishedQuest(qt);
                    }
                    SaveShowItems();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Same pattern as combos: the first Claimed LEVEL item gains one per passed level.
    /// </summary>
    protected override void PassedLevel()
    {
        base.PassedLevel();
        foreach (QuestItem qt in showItems)
        {
            if (qt.itemType == Const.EventQuestType.LEVEL)
            {
                if (qt.itemState == EventQuestItem.EventQuestItemState.Claimed)
                {
                    qt.addSubTaskCount(1);
                    UpdateItemCurrentFinishCount(qt);
                    if (qt.EventQuestItemFinished())
                    {
                        HasFinishedQuest(qt);
                    }
                    SaveShowItems();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// The first Claimed BOUNS item gains one per bonus.
    /// </summary>
    protected override void GetBonus()
    {
        base.GetBonus();
        foreach (QuestItem qt in showItems)
        {
            if (qt.itemType == Const.EventQuestType.BOUNS)
            {
                if (qt.itemState == EventQuestItem.EventQuestItemState.Claimed)
                {
                    qt.addSubTaskCount(1);
                    UpdateItemCurrentFinishCount(qt);
                    if (qt.EventQuestItemFinished())
                    {
                        HasFinishedQuest(qt);
                    }
                    SaveShowItems();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Progress grows by the collected amount. Example: an item at 40 that receives 15 coins
    /// reaches 55 before the finish check.
    /// </summary>
    protected override void GetCoin(int coinCount)
    { 
        base.GetCoin(coinCount);
        foreach (QuestItem qt in showItems)
        {
            if (qt.itemType == Const.EventQuestType.COIN)
            {
                if (qt.itemState == EventQuestItem.EventQuestItemState.Claimed)
                {
                    qt.addSubTaskCount(coinCount);
                    UpdateItemCurrentFinishCount(qt);
                    if (qt.EventQuestItemFinished())
                    {
                        HasFinishedQuest(qt);
                    }
                    SaveShowItems();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Progress grows by the scored amount, in the same way as coins.
    /// </summary>
    protected override void GetScore(int scoreCount)
    {
        base.GetScore(scoreCount);
        foreach (QuestItem qt in showItems)
        {
            if (qt.itemType == Const.EventQuestType.SCORE)
            {
                if (qt.itemState == EventQuestItem.EventQuestItemState.Claimed)
                {
                    qt.addSubTaskCount(scoreCount);
                    UpdateItemCurrentFinishCount(qt);
                    if (qt.EventQuestItemFinished())
                    {
                        HasFinishedQuest(qt);
                    }
                    SaveShowItems();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// The first Claimed INVITEDFRIENDS item gains one per call.
    /// </summary>
    protected override void InviteFriend(int count)
    {
        base.InviteFriend(count);
        foreach (QuestItem qt in showItems)
        {
            if (qt.itemType == Const.EventQuestType.INVITEDFRIENDS)
            {
                if (qt.itemState == EventQuestItem.EventQuestItemState.Claimed)
                {
                    qt.addSubTaskCount(1);
                    UpdateItemCurrentFinishCount(qt);
                    if (qt.EventQuestItemFinished())
                    {
                        HasFinishedQuest(qt);
                    }
                    SaveShowItems();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Only the first QuestItem stored under a key is kept, but prefs are rewritten on every call.
    /// </summary>
    public void HasFinishedQuest(QuestItem qt)
    {
        string key = GetItemKey(qt);
        if (!finishedQuestItems.ContainsKey(key))
        {
            finishedQuestItems.Add(key, qt);
        }
        SaveFinish();
    }

    public void UserClaimed(QuestItem qt)
    {
        // Runs as the claim callback set on every shown item.
        SupplementShowList(qt);
    }


    private void SaveFinish()
    {
        CPlayerPrefs.SetString("mapSideQuestsFinished", Newtonsoft.Json.JsonConvert.SerializeObject(finishedQuestItems));
    }

    /// <summary>
    /// Serialisation runs on the calling main thread and the write to prefs is queued to it, so saved
    /// data can lag a frame behind showItems.
    /// </summary>
    private void SaveShowItems()
    {
        String showItemstr = Newtonsoft.Json.JsonConvert.SerializeObject(showItems);
        Loom.QueueOnMainThread(()=> {
            CPlayerPrefs.SetString("mapSideQuestCurrentShow", showItemstr);
        });
    }


    private string GetItemClassKey(QuestItem qt)
    {
        string key;
        if (qt.itemType == Const.EventQuestType.COMBO)
        {
            key = ComboMapKey(qt.itemType, qt.ComboName);
        }
        else
        {
            key = CommonMapKey(qt.itemType);
        }
        return key;
    }

    /// <summary>
    /// Appends the item ID to the class key. Example: class LEVEL and ID lv_3 give LEVELlv_3. This
    /// key indexes finishedQuestItems and matches config items in LoadConfig.
    /// </summary>
    private string GetItemKey(QuestItem qt)
    {
        string key = GetItemClassKey(qt);
        key += qt.itemID;
        return key;
    }

    /// <summary>
    /// 获取配置表中同一类的任务（类型及类型之下相同子类型的任务）
    /// </summary>
    private List<QuestItem> GetSameQuestItems(QuestItem qt)
    {
        // Returns the first chain whose head shares the class key, or null when none matches or
        // QuestLists is null.
        List<QuestItem> re = null;
        string sameClass = GetItemClassKey(qt);
        if (QuestLists != null)
        {
            for (int i = 0; i < QuestLists.Count; i++)
            {
                List<QuestItem> tempList = QuestLists[i];
                if (tempList.Count > 0)
                {
                    QuestItem temp = tempList[0];
                    string key = GetItemClassKey(temp);

                    if (key.Equals(sameClass))
                    {
                        re = tempList;
                    }
                }
                if (re != null)
                {
                    break;
                }
            }
        }

        return re;
    }

    private void DeleteItemFromShowItems(QuestItem qt)
    {
        // Matches by item key rather than by reference, so a deserialised copy with the same key
        // is removed too, along with any duplicates.
        List<QuestItem> tempItemInShow = showItems.FindAll((QuestItem x) => {
            return GetItemKey(x).Equals(GetItemKey(qt));
        });
        for (int i=0;i< tempItemInShow.Count; i++)
        {
            showItems.Remove(tempItemInShow[i]);
        }
    }

    private void SupplementShowList(QuestItem qt)
    {
        // The index is taken before deletion so the successor fills the claimed item's slot. It is
        // -1 when qt is not shown, and then no successor is inserted.
        int insertPos = showItems.IndexOf(qt);
        DeleteItemFromShowItems(qt);
        // Saving right after removal persists the slot as empty, which is the final state when the
        // chain has ended.
        SaveShowItems();
        // Removing several entries with the same key can shrink the list below the saved index, so
        // the index is clamped to the end of the list.
        if (insertPos > showItems.Count)
        {
            insertPos = showItems.Count;
        }
        List<QuestItem> sameClassList = GetSameQuestItems(qt);
        QuestItem needShow = null;
        if (sameClassList != null)
        {
            foreach (QuestItem q in sameClassList)
            {
                // IDs are compared by the number after their last '_' (the whole ID if it has none)
                // when both have one, else as strings; the first entry in the chain that sorts
                // after the claimed one is picked; if none does, the chain has ended and the slot
                // stays empty.
                int qId, qtId;
                // Example: a chain with IDs q_1, q_2 and q_10 where q_2 was claimed compares 1, 2
                // and 10 against 2 and picks q_10. A plain string comparison would have ordered
                // q_10 before q_2.
                if ((int.TryParse(q.itemID.Substring(q.itemID.LastIndexOf('_') + 1), out qId)
                     && int.TryParse(qt.itemID.Substring(qt.itemID.LastIndexOf('_') + 1), out qtId))
                    ? qId > qtId
                    : String.Compare(q.itemID, (qt.itemID)) > 0)
                {
                    needShow = q;
                    break;
                }
            }
        }
        if (needShow != null)
        {
            if (insertPos >= 0)
            {
                // The successor starts Claimed and takes the class count. Example: a coin chain at
                // 45 shows 45 on its next item at once.
                needShow.ItemState = EventQuestItem.EventQuestItemState.Claimed;
                string key = GetItemClassKey(needShow);
                if (questCounts.ContainsKey(key))
                {
                    needShow.CurrentSubTaskFinishCount = questCounts[key];
                }
                needShow.SetAction(UserClaimed);
                showItems.Insert(insertPos, needShow);
                SaveShowItems();
            }

        }
    }
}
