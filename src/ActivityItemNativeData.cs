/*
 * Stores one reward tier's saved state, serialized to JSON under fixed keys. Progress builds up
 * toward the tier's gear target, and reaching the target sets Finish. Each change is saved through
 * the data manager's current activity data.
 */
using Newtonsoft.Json;
using UnityEngine;

public class ActivityItemNativeData
{
    [JsonProperty("Finish")] public bool Finish;

    [JsonProperty("progress")] public int progress;

    [JsonProperty("rewarded")] public bool rewarded;

    [JsonProperty("LastDisplayProgress")] public int LastDisplayProgress;

    public ActivityItemNativeData()
    {
        Finish = false;
        progress = 0;
        rewarded = false;
        LastDisplayProgress = 0;
    }

    public void IncreaseProgress(ActivityItemGearData ActivityItemGearData, int num)
    {
        // If progress has already reached the target, this only sets Finish and returns, with no add
        // and no save.
        if (progress >= ActivityItemGearData.gear)
        {
            BetaLog.Log.Info("此档位满足奖励条件了");
            Finish = true;
            return;
        }

        progress += num;
        if (progress >= ActivityItemGearData.gear)
        {
            Finish = true;
            BetaLog.Log.Info("此档位已经满足奖励条件");
        }

        AppFacade.Instance.GetDataManager().CurrentActivityData.SaveActivityData();
    }

    public void SetActivityRewarded()
    {
        rewarded = true;
        AppFacade.Instance.GetDataManager().CurrentActivityData.SaveActivityData();
    }
}
