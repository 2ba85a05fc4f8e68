/*
 * Fetches the server time and the activity configuration from the backend when the console switch
 * allows activities, and stores both in the shared data manager. Start launches two coroutines:
 * one sends the time request after one frame, and the other posts the activity form after 0.2
 * seconds. Each response callback parses JSON and applies the result through
 * Loom.QueueOnMainThread, setting the ServerTimeSynchroed or GetActivityConfig flags that other
 * code reads. The activity path raises ActivityConfigLoadFinish whether or not it succeeded.
 */
using UnityEngine;
using System;
using System.Collections;
using EventUtil;
using UnityEngine.Networking;
using BetaLog;
using System.Collections.Generic;

public class ActivitysManager : MonoBehaviour
{

    void Start()
    {
        // With activities switched off, neither request is made, so the synchronised and loaded
        // flags keep whatever values they already had.
        if (!ConsoleManager._instacne.OpenActivity)
        {
            return; 
        }
        StartCoroutine(ConnetToGetTime());
        StartCoroutine(ConnetVersion());
    }

    private IEnumerator ConnetToGetTime()
    {
        yield return null;
        ConfigLoadUtils cfu = new ConfigLoadUtils(this.gameObject);
        cfu.GetServerConfig("http://api.gamehost.example/api/wordMania/checkCurTime", ServerTimeGet, this.gameObject);
    }

    private IEnumerator ConnetVersion()
    {
        // This delays only the config request relative to Start; the two requests are independent,
        // so their responses can still arrive in either order.
        yield return new WaitForSeconds(0.2f);
        LoadSerConfig();
    }


    public void LoadSerConfig()
    {
        Log.Info("请求活动配置");
        ConfigLoadUtils cfu = new ConfigLoadUtils(this.gameObject);
        cfu.PostServerConfig(WWWFormUtils.GetActivityForm(),OnLocalConfigLoaded);
    }

    private void OnLocalConfigLoaded(bool okOrNot, string content)
    {
        Log.Info("活动配置获取成功:" + content);
        // A response of 23 characters or fewer is handled like a false okOrNot. The event fires on
        // both branches, so listeners must read GetActivityConfig to tell success from failure.
        if (okOrNot && content.Length > 23)
        {
            JsonActivityData ActivityData = Newtonsoft.Json.JsonConvert.DeserializeObject<JsonActivityData>(content);
            // On success the data manager is updated before the event is raised, all inside one
            // queued action, so listeners already find the new data stored.
            Loom.QueueOnMainThread(() => {
                Log.Info("活动数量:" + ActivityData.data.activitys.Count);
                AppFacade.Instance.GetDataManager().ProcessData.ActivityData = ActivityData.data;
                AppFacade.Instance.GetDataManager().CurrentActivityData.ChangeActivityData(ActivityData.data);
                AppFacade.Instance.GetDataManager().ProcessData.GetActivityConfig = true;
                EventDispatcher.TriggerEvent(GlobalEvents.ActivityConfigLoadFinish);
            });
        }
        else
        {
            AppFacade.Instance.GetDataManager().ProcessData.GetActivityConfig = false;
            // On failure the event is raised at once rather than queued.
            EventDispatcher.TriggerEvent(GlobalEvents.ActivityConfigLoadFinish);
        }
    }


    private void ServerTimeGet(bool okOrNot, string text)
    {
        // The same 23-character threshold applies here; parsing runs through Loom.RunAsync and
        // only the result is posted back to the main thread.
        if (okOrNot && text.Length > 23)
        {
            Loom.RunAsync(() => {
                if (string.IsNullOrEmpty(text))
                {
                    return;
                }
                ServerTimeData std = Newtonsoft.Json.JsonConvert.DeserializeObject<ServerTimeData>(text);
                Loom.QueueOnMainThread(() => {
                    // A null parse result leaves the previously stored time and flag untouched.
                    if (std == null)
                    {
                        return;
                    }
                    AppFacade.Instance.GetDataManager().CurrentActivityData.ServerTime = CUtils.UnixToDateTime(std.data.time);
                    AppFacade.Instance.GetDataManager().CurrentActivityData.ServerTimeSynchroed = true;
                });
            });
        }
        else
        {
            Log.Info("获取服务器时间失败");
            // Clearing the flag lets code that depends on server time see that it was not
            // refreshed.
            AppFacade.Instance.GetDataManager().CurrentActivityData.ServerTimeSynchroed = false;
        }

    }

    /// <summary>
    /// Builds sample activity data whose two keys point to the same item, which itself holds the
    /// same gear entry twice, then logs the serialised JSON; no stored state changes.
    /// </summary>
    private void MakeJson()
    {
        ActivityItemGearData aigd = new ActivityItemGearData();
        aigd.gearType = 1;
        aigd.gear = 20;
        aigd.gearReward1 = 1;
        aigd.gearReward1Num = 5;
        ActivityItemData aid = new ActivityItemData();
        aid.activeRule = "rule";
        aid.activityID = "101";
        aid.activityType = "coin";
        aid.startTime = System.DateTime.Today.ToString();
        aid.gearItems.Add(aigd);
        aid.gearItems.Add(aigd);
        ActivityData ad = new ActivityData();
        ad.activitys["id001"] = (aid);
        ad.activitys["id002"] = (aid);
        Log.Info(Newtonsoft.Json.JsonConvert.SerializeObject(ad));
    }


}
