/*
 * Tracks live activities: it merges incoming ActivityData into a saved copy, prunes entries
 * outside their time window or version range once server time is known, and sets each entry's
 * progress and icon flags. The config is kept as JSON in CPlayerPrefs under PlayerActivityConfig,
 * beside the list of activity ids the player has entered. HandleValidActivitys compares against
 * ServerTime, so ServerTime must be set before ServerTimeSynchroed turns true, since that setter
 * runs the pass.
 */
using Firebase.Database;
using Facebook.Unity;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Newtonsoft.Json.Linq;
using System.Text;
using UnityEngine.UI;
using BetaLog;

public class CurrentActivityData
{

    ActivityData m_ActivityData;

    List<string> m_Activitys_Player_everbeen;

    /// <summary>
    /// False until set. While it is false, HandleValidActivitys turns every activity's progress and
    /// icon off instead of pruning.
    /// </summary>
    bool serverTimeSynchroed = false;
    DateTime serverTime;

    public bool ShowCombItem;
    public bool ShowLevelItem;
    public bool ShowCoinItem;

    public Text CombText;
    public Text LevelText;
    public Text CoinText;
    public Text ButterflyText;

    public int ActivitysNum;

    public CurrentActivityData()
    {

    }



    /// <summary>
    /// Prefs are read and parsed on the calling thread, so the saved config is in place before any
    /// getter or merge uses it; the lazy getters cover an empty save with empty objects.
    /// </summary>
    public void Initilize()
    {




        string PlayerActivityConfig = CUtils.GetStringPlayerPrefs("PlayerActivityConfig", string.Empty);
        string ActivitysPlayerEverBeen = CPlayerPrefs.GetString("ActivitysPlayerEverBeen");

        m_ActivityData = JsonConvert.DeserializeObject<ActivityData>(PlayerActivityConfig);
        m_Activitys_Player_everbeen = JsonConvert.DeserializeObject<List<string>>(ActivitysPlayerEverBeen);

        Log.Info("本地活动配置" + CUtils.GetStringPlayerPrefs("PlayerActivityConfig", string.Empty));

    }


    public ActivityData ActivityData
    {

        get
        {
            if (m_ActivityData == null)
                m_ActivityData = new ActivityData();
            return m_ActivityData;
        }

    }

    public List<string> Activitys_Player_everbeen
    {

        get
        {
            if (m_Activitys_Player_everbeen == null)
                m_Activitys_Player_everbeen = new List<string>();
            return m_Activitys_Player_everbeen;
        }

    }

    /// <summary>
    /// Every assignment, true or false, reruns HandleValidActivitys.
    /// </summary>
    public bool ServerTimeSynchroed
    {
        get
        {
            return serverTimeSynchroed;
        }
        set
        {
            serverTimeSynchroed = value;
            HandleValidActivitys();


        }
    }

    public DateTime ServerTime

    {

        get
        {
            return serverTime;
        }
        // Only stores, logs and fires ServerTimeGetFinished; activity validity is not rechecked
        // here.
        set
        {
            serverTime = value;
            Log.Info("校准服务器时间:" + serverTime.ToString());
            EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.ServerTimeGetFinished);



        }
    }






    /// <summary>
    /// Merges with ActivityData's + operator and stamps each entry's MainActivityID with its
    /// dictionary key. It then prunes, saves synchronously and rebuilds the butterfly word library
    /// from CUtils.
    /// </summary>
    public void ChangeActivityData(ActivityData ActivityDatas)
    {
        Log.Info("本地活动数据" + this.ActivityData);
        m_ActivityData = this.ActivityData + ActivityDatas;

        SetMainID();

        HandleValidActivitys();
        CPlayerPrefs.SetString("PlayerActivityConfig", JsonConvert.SerializeObject(this.ActivityData));

        AppFacade.Instance.GetDataManager().WordData.ButterFlyWordLib = CUtils.GetButterFlyWordLib();

    }

    void SetMainID()
    {
        var list = m_ActivityData.activitys.Keys;
        foreach (var item in list)
        {
            m_ActivityData.activitys[item].MainActivityID = item;
        }
    }

    /// <summary>
    /// Serializes on a worker thread while holding the ActivityData lock, which the removals in
    /// HandleValidActivitys also take, and writes the prefs on the main thread.
    /// </summary>
    public void SaveActivityData()
    {
        Loom.RunAsync(() =>
        {
            lock (ActivityData)
            {
                string str = JsonConvert.SerializeObject(ActivityData);
                Loom.QueueOnMainThread(() =>
                {
                    CPlayerPrefs.SetString("PlayerActivityConfig", str);
                });
            }

        });
    }


    public void HandleValidActivitys()
    {

        if (ServerTimeSynchroed == true)
        {

            // Expired keys are gathered here and removed after the loop, since removing from the
            // dictionary while enumerating its Keys throws.
            List<string> deleteactivetys = new List<string>();
            foreach (string key in ActivityData.activitys.Keys)
            {


                // A start or end time that cannot be parsed, under the current culture, marks the
                // entry for removal without touching its flags.
                if (!DateTime.TryParse(ActivityData.activitys[key].startTime, out DateTime startTime) || !DateTime.TryParse(ActivityData.activitys[key].endTime, out DateTime endTime))
                {
                    deleteactivetys.Add(key);
                    Log.Info("活动配置出问题  按照过期处理");
                    continue;
                }
                // Bounds are inclusive, so an entry whose start or end equals ServerTime stays
                // valid. Entries that fail have their flags and the matching ProcessData icon
                // turned off before removal.
                if (startTime > ServerTime || endTime < ServerTime || !ActivityData.IsVersioncodeMatchCondition(ActivityData.activitys[key].SrartVersionCode, ActivityData.activitys[key].EndVersionCode))
                {
                    ActivityData.activitys[key].GetActivitysProgress().progressIncress = false;
                    ActivityData.activitys[key].GetActivitysProgress().showIcon = false;
                    deleteactivetys.Add(key);
                    if (ActivityData.activitys[key].activityType == ActivityEnum.Coin.ToString())
                    {
                        AppFacade.Instance.GetDataManager().ProcessData.CoinIconShow = false;

                    }
                    else if (ActivityData.activitys[key].activityType == ActivityEnum.Level.ToString())
                    {
                        AppFacade.Instance.GetDataManager().ProcessData.LevelIconShow = false;

                    }
                    else if (ActivityData.activitys[key].activityType == ActivityEnum.Combo.ToString())
                    {
                        AppFacade.Instance.GetDataManager().ProcessData.ComboIconShow = false;
                    }

                    Log.Info("活动不在时间段内 或者版本号不满足条件");
                }
                else
                {

                    Log.Info("符合活动条件");
                    ActivityData.activitys[key].GetActivitysProgress().progressIncress = true;
                    ActivityData.activitys[key].GetActivitysProgress().showIcon = true;

                }

            }




            // A save is queued for each removed id, and each one serializes the data as it stands
            // when it runs.
            for (int i = 0; i < deleteactivetys.Count; i++)
            {
                Log.Info("清理掉过期活动ID" + deleteactivetys[i]);
                lock (ActivityData)
                {
                    ActivityData.activitys.Remove(deleteactivetys[i]);
                }
                SaveActivityData();
            }
        }
        else
        {
            Log.Info("服务器时间还没拿到");
            //如果服务器时间还没拿到，时间限制未知，所有的活动进度增长和icon显示一律为false
            foreach (var key in ActivityData.activitys.Keys)
            {

                ActivityData.activitys[key].GetActivitysProgress().progressIncress = false;
                ActivityData.activitys[key].GetActivitysProgress().showIcon = false;
            }

        }
    }



    /// <summary>
    /// Level and Combo gains go to the event quest counters whatever the console switch says; Coin
    /// adds none. When OpenActivity is set, every activity gets the same enum and amount. An
    /// exception from any step is swallowed, and activities after it get nothing.
    /// </summary>
    public void PlayerIncreaseActivityProgress(ActivityEnum activityenum, int progress)
    {
        try
        {
            switch (activityenum)
            {
                case ActivityEnum.Coin:
                    break;
                case ActivityEnum.Level:
                    AppFacade.Instance.GetEventQuestManager().AddItemNum(Const.EventQuestType.LEVEL, progress);
                    break;

                case ActivityEnum.Combo:
                    AppFacade.Instance.GetEventQuestManager().AddItemNum(Const.EventQuestType.COMBO, progress);
                    break;
            }



            if (!ConsoleManager._instacne.OpenActivity)
                return;


            foreach (var key in ActivityData.activitys.Keys)
            {
                ActivityData.activitys[key].IncreaseProgress(activityenum, progress);
            }




        }
        catch (Exception)
        {

        }


    }

    /// <summary>
    /// Ignores ids already recorded; a new id re-serializes and saves the whole list.
    /// </summary>
    public void RecordActivityID(string id)
    {

        if (!Activitys_Player_everbeen.Contains(id))
        {
            Activitys_Player_everbeen.Add(id);
            CPlayerPrefs.SetString("ActivitysPlayerEverBeen", JsonConvert.SerializeObject(Activitys_Player_everbeen));

        }

    }


    public bool ButterflyShow()
    {
        return false;

    }


}
