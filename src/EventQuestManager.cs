/*
 * Owns the event, quest and daily quest controllers and creates them in Start. AddItemNum routes
 * progress to each controller the remote config marks as shown, then saves event items and
 * triggers a tips refresh. Coin balance changes arrive as COIN progress, and the LoadServerJson
 * event hands the server's item queue to the event controller. Start also compares a stored time
 * with now to set CanCreatItem. Most getters read straight from the controllers and so depend on
 * Start having run.
 */
using System;
using UnityEngine;
using EventUtil;
using System.Collections.Generic;

/// <summary>
/// 每日任务管理器
/// </summary>
public class EventQuestManager : MonoBehaviour
{
    private EventController EventController;
    private QuestController QuestController;
    private DailyQuestController DailyQuestController;
    /// <summary>
    /// Last stored time, filled by LoadTime.
    /// </summary>
    private DateTime time;
    public bool CanCreatItem = true;

    private void Start()
    {
        LoadTime();
        EventDispatcher.AddEventListener(GlobalEvents.LoadServerJson, LoadJson);
        EventController = new EventController();
        EventController.Init();
        QuestController = new QuestController();
        QuestController.Init();
        DailyQuestController = new DailyQuestController();
        DailyQuestController.Init();
        AppFacade.Instance.GetDataManager().CurrencyData.OnBalanceChanged += OnBalanceChanged;
    }
    private void LoadTime()
    {
        // A missing key yields the 1970 default and an unparsable one leaves time at
        // DateTime.MinValue, both in the past; the value is written and parsed with the current
        // culture.
        DateTime.TryParse(CPlayerPrefs.GetString("EventQuestPlayerLastTime", new DateTime(1970, 1, 1).ToString()), out time);
        if (DateTime.Now.Subtract(time).TotalSeconds > 0) //当前的时间比，存档时间大0，可以进行下一次投放任务
        {
            // Any stored time earlier than now sets the flag and stores now; only a stored time in
            // the future, such as after the clock is set back, clears it.
            CanCreatItem = true;
            CPlayerPrefs.SetString("EventQuestPlayerLastTime", DateTime.Now.ToString());
        }
        else
        {
            CanCreatItem = false;
        }
    }
    private void LoadJson()
    {
        SaveEventQueue(AppFacade.Instance.GetDataManager().SourceData.ItemQueue);
    }
    /// <summary>
    /// Any exception here, including one from a controller, is caught and logged, so progress can be lost
    /// but not silently.
    /// </summary>
    public void AddItemNum(Const.EventQuestType type, int num)
    {
        try
        {
            // With no config yet, progress is dropped rather than queued.
            if (AppFacade.Instance.GetDataManager().SourceData == null)
                return;
            if (DailyQuestController != null && AppFacade.Instance.GetDataManager().SourceData.DailyQuestShow)
            {
                DailyQuestController.AddItemNum(type, num);
            }
            if (EventController != null && AppFacade.Instance.GetDataManager().SourceData.EventShow)
            {
                ((CommonController)EventController).AddItemNum(type, num);
            }
            if (QuestController != null && AppFacade.Instance.GetDataManager().SourceData.QuestShow)
            {
                QuestController.AddItemNum(type, num);
            }
            // Saved and announced after every call, even when no controller is shown.
            SaveEventCurrentItems();
            EventDispatcher.TriggerEvent(GlobalEvents.ReflashTips);
            //解锁15级，重新判断event是否开启（这里开启的时候，重新投放一次事件列表
            if (AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel == Const.EventsOpenLevel)
            {
                // Runs on every call while the unlocked level equals Const.EventsOpenLevel, not
                // just once.
                RefreshItem();
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }
    /// <summary>
    /// Throws if called before Start has created the controllers, like most accessors here;
    /// HasFinished_Event and HasDailyFinished check for null instead.
    /// </summary>
    public int GetEventNum()
    {
        return EventController.CurrentItems.Count;
    }
    public bool HasNew_Event()
    {
        return EventController.hasAnyItemNeverShow;
    }
    public int HasFinished_Event()
    {
        if (EventController != null)
        {
            return EventController.FinishAndNotRewardCount();
        }
        return 0;
    }
    public Dictionary<string, EventItem> GetCurrentItem()
    {
        return EventController.CurrentItems;
    }
    private void SaveEventQueue(string queue)
    {
        EventController.SaveConfig(queue);
    }
    public void SaveEventCurrentItems()
    {
        EventController.SaveLocalConfig();
    }
    /// <summary>
    /// 手动创建
    /// </summary>
    public void RefreshItem()
    {
        EventController.CreatCurrentItems();
    }
    //----------------------Daily------------------------------
    public List<QuestItem> GetCurrentDailyQuest()
    {
        return DailyQuestController.ShowItems;
    }
    public bool HasDailyNotShowed()
    {
        return DailyQuestController.HasItemNeverShow();
    }
    public bool HasDailyFinished()
    {
        if (DailyQuestController == null)
            return false;
        return DailyQuestController.HasAnyItemFinished;
    }
    public bool HasQuestFinished()
    {
        return QuestController.HasAnyItemFinished;
    }

    //----------------------Quest------------------------------
    public List<QuestItem> GetDailyQuest()
    {
        return QuestController.ShowItems;
    }

    public void ItemShowed()
    {
        DailyQuestController.AllItemShowed();
        QuestController.AllItemShowed();
    }
    public void GoToMapScene()
    {
        DailyQuestController.GoToMapScene();
    }
    private void OnBalanceChanged(int value)
    {
        // Coin balance changes count as COIN progress through the same guarded path.
        AddItemNum(Const.EventQuestType.COIN, value);
    }
    private void OnDestroy()
    {
        EventDispatcher.RemoveEventListener(GlobalEvents.LoadServerJson, LoadJson);
        // Unsubscribing stops CurrencyData from calling into this destroyed component.
        AppFacade.Instance.GetDataManager().CurrencyData.OnBalanceChanged -= OnBalanceChanged;
    }
}
