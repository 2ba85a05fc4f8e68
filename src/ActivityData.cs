/*
 * Models server-driven activities and merges them into the player's saved activities while keeping
 * progress. The + operator walks the server's activities: known IDs take the server definition but
 * carry over the saved progress, and new IDs are added only if the player has never joined them
 * and their tags, start level and build version all match. Each activity holds gear tiers plus a
 * progress record per gearType. IncreaseProgress adds to every tier for ordinary activities, while
 * combo activities advance one tier at a time by combo size, and gear text comes from localized
 * templates picked by the last digit of gearType.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
using BetaLog;
// {
//   "data": {
//     "activitys": {
//       "1": {
//         "activityID": "1",
//         "activityType": "Level",
//         "startTime": "2019-01-07T14:08:50",
//         "endTime": "2019-08-07T14:19:37",
//         "activeRule": "活动规则待定\n",
//         "gearItems": [
//           {
//             "gearType": 11,
//             "gear": 500,
//             "gearReward1": 2,
//             "gearReward1Num": 1,
//             "gearReward2": 3,
//             "gearReward2Num": 1
//           },
//           {
//             "gearType": 21,
//             "gear": 1000,
//             "gearReward1": 2,
//             "gearReward1Num": 2,
//             "gearReward2": 3,
//             "gearReward2Num": 2
//           }
//         ]
//       }
//     }
//   },
//   "code": 0
// }

public class JsonActivityData
{
    public ActivityData data;
    public int code;
}

public class ActivityData
{
    public ActivityData()
    {
        // Starts with an empty dictionary, so a default-built instance can be merged and scanned
        // without null checks.
        activitys = new Dictionary<string, ActivityItemData>();
    }

    [JsonProperty("activitys")]
    public Dictionary<string, ActivityItemData> activitys { get; set; }
	
    /// <summary>
    /// 覆盖self中的信息  
    /// </summary>
    /// <param name="self"></param>
    /// <param name="other"></param>
    /// <returns></returns>
	public static ActivityData operator +(ActivityData self, ActivityData other)
    {
        // Modifies both operands in place and returns one of them: self when other has nothing,
        // other when self has no dictionary, and otherwise self with other's items merged in.
        // Saved activities that other lacks are kept, because only other's keys are visited.
        if (other == null||other.activitys==null) {
            return self;
        }
        if (self != null && self.activitys!=null)
        {
            //从服务器上读取活动
            foreach (string item in other.activitys.Keys)
            {
                //关联存档
                if (self.activitys.ContainsKey(item))
                {
                    // Progress is taken from the saved item before that item is replaced.
                    // GetActivitysProgress first adds entries for any saved gearType that lacks
                    // one, so the server item keeps the player's counts while all its other fields
                    // win.
                    other.activitys[item].SelfProgress = self.activitys[item].GetActivitysProgress();
                    self.activitys[item] = other.activitys[item];
                }
                else if (!AppFacade.Instance.GetDataManager().CurrentActivityData.Activitys_Player_everbeen.Contains(item))
                {
                    // The ID is recorded right after the activity is added, so a later merge
                    // cannot re-add this activity through this branch, even after it has left
                    // self.
                    if (IsTagMatchCondition(other.activitys[item].Tags)
                        &&IsLevelMatchCondition(other.activitys[item].StartLevel)
                        &&IsVersioncodeMatchCondition(other.activitys[item].SrartVersionCode,other.activitys[item].EndVersionCode))
                    {
                        //开始游戏后，新增活动
                        self.activitys.Add(item, other.activitys[item]);
                        AppFacade.Instance.GetDataManager().CurrentActivityData.RecordActivityID(item);
                    } else {
                        // The checks below only log which condition failed; they change no state.
                        Log.Info("活动ID" + other.activitys[item].activityType);
						
						//用户标签是否满足条件
                        if(!other.activitys[item].Tags.Contains(AppFacade.Instance.GetDataManager().BusinessData.PlayerTag)){
							Log.Info(AppFacade.Instance.GetDataManager().BusinessData.PlayerTag+"用户标签不满足参加活动的条件"+other.activitys[item].Tags);
						}
						
						//当前关卡是否满足参加活动的条件
                        if(AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel<other.activitys[item].StartLevel){
							Log.Info("用户关卡不满足参加活动的条件");
						}
						
						//服务器版本是否满足参加活动的条件
                        if(!IsVersioncodeMatchCondition(other.activitys[item].SrartVersionCode,other.activitys[item].EndVersionCode)){
							Log.Info("用户版本号不满足参加活动的条件");
						}
                    }
                }
                else
                {
                    Log.Info("参加过这个活动");
                }
            }
            
            return self;
        } 
        return other;
	}

    static bool IsTagMatchCondition(string tags){
        // Matches whole comma-separated entries of the Tags string; for example, Tags "A,B" with
        // PlayerTag "B" gives true.
        string playerTag = AppFacade.Instance.GetDataManager().BusinessData.PlayerTag;
        return !string.IsNullOrEmpty(playerTag) && tags.Split(',').Any(t => t.Trim() == playerTag);
    }


    /// <summary>
    /// 根据IronSourceAgent.BuildId获取versionCode <= 当前VersionCode <= 结束VersionCode 
    /// </summary>
    /// <param name="startVersioncode"></param>
    /// <returns></returns>
    public static bool IsVersioncodeMatchCondition(int startVersioncode, int EndVersioncode)
    {
        int assemblyVersionCode = 0;
        // A build ID that fails to parse leaves the version code at 0.
        int.TryParse(IronSourceAgent.GetBuildId(), out assemblyVersionCode);
        Log.Info(string.Format("当前版本号{0}开始版本号{1}结束版本号{2}", assemblyVersionCode, startVersioncode, EndVersioncode));

        // Both ends are inclusive: start 100 and end 120 accept builds 100 through 120 and reject
        // 121. With EndVersionCode left at its default of 0, every positive build is rejected.
        return startVersioncode <= assemblyVersionCode && !(EndVersioncode < assemblyVersionCode);
    }

    static bool IsLevelMatchCondition(int startLevel)
    {
        // The condition holds when the unlocked level is at or above startLevel, so the default
        // StartLevel of 99999 blocks an activity whose JSON omits StartLevel.
        return AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel >= startLevel;
    }
}

public class ActivityItemData
{
    public ActivityItemData()
    {
        activityID = string.Empty;
        activityType = string.Empty;
        Tags = string.Empty;
        // The default times are the current local time as text, formatted for the current culture.
        startTime = System.DateTime.Now.ToString();
        endTime = System.DateTime.Now.ToString();
        SrartVersionCode = 0;
        EndVersionCode = 0;
        posterImageURL = string.Empty;
        activeRule = string.Empty;
        activeRuleTittle = "RULE";
        StartLevel = 99999;
        gearItems = new List<ActivityItemGearData>();
        SelfProgress = new ActivitysProgress();
        AutoShowDialog = true;
        butterFlyGiftItems = new List<ButterFlyGiftItem>();
    }

    [JsonProperty("activityID")]
    public string activityID { get; set; }
	[JsonProperty("activityType")]
    public string activityType { get; set; }
	[JsonProperty("startTime")]
    public string startTime { get; set; }
	[JsonProperty("endTime")]
    public string endTime { get; set; }
    [JsonProperty("SrartVersionCode")]
    public int SrartVersionCode { get; set; }
    [JsonProperty("EndVersionCode")]
    public int EndVersionCode { get; set; }
    [JsonProperty("Tags")]
    public string Tags { get; set; }

    [JsonProperty("StartLevel")]
    public int StartLevel { get; set; }

    [JsonProperty("posterImageURL")]
    public string posterImageURL { get; set; }
    [JsonProperty("activeRuleTittle")]
    public string activeRuleTittle { get; set; }
    [JsonProperty("activeRule")]
    public string activeRule { get; set; }
    [JsonProperty("AutoShowDialog")]
    public bool AutoShowDialog { get; set; }
    [JsonProperty("gearItems")]
    public List<ActivityItemGearData> gearItems { get; set; }
    [JsonProperty("butterFlyGiftItems")]
    public List<ButterFlyGiftItem> butterFlyGiftItems  { get; set; }

    public ActivitysProgress SelfProgress { get; set; }
    /// <summary>
    /// 当类型多条的时候，有主活动ID分辨
    /// </summary>
    /// <value>The main activity I.</value>
    public string MainActivityID { get; set; }

    /// <summary>
    ///  获取自已的进度信息
    /// </summary>
    /// <returns></returns>
    public ActivitysProgress GetActivitysProgress()
    {
        // Set when any entry is added, which triggers a single save of all activity data; existing
        // entries are left untouched.
        bool added = false;
        if (SelfProgress == null)
        {
            SelfProgress = new ActivitysProgress();
        }
        for (int i = 0; i < this.gearItems.Count; i++)
        {
            if (!SelfProgress.GearDictionary.ContainsKey(this.gearItems[i].gearType))
            {
                SelfProgress.GearDictionary.Add(this.gearItems[i].gearType, new ActivityItemNativeData());
                added = true;
            }
        }
        if (added)
        {
            AppFacade.Instance.GetDataManager().CurrentActivityData.SaveActivityData();
        }
        return SelfProgress;
    }

    // (关卡活动中或许会出获取了明日奖励后再玩上一关就不算)
    public void IncreaseProgress(ActivityEnum activityenum, int progress)
    {
        if (activityenum == ActivityEnum.Combo || activityenum == ActivityEnum.Level)
        {
            // Level and combo progress count only while the player is on the newest unlocked
            // level, so replaying an earlier level adds nothing.
            if (AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel != AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel)
            {
                Log.Info("活动:不是最新关卡");
                return;
            }
        }

        //放在return的上面，虽然出现点击了过关动画，但是奖杯依然没有涨，相同数值相同配置的，没在开始的时候过滤掉，会出现空指针
        ActivitysProgress selfProgress = GetActivitysProgress();

        // Runs after GetActivitysProgress has ensured every gearType has an entry. Progress is
        // added only when progressIncress is set and the enum name equals activityType, for
        // example ActivityEnum.Level against "Level".
        if (selfProgress.progressIncress && activityenum.ToString().Equals(activityType))
        {
            //Combo 单独判断，都加一
            if (activityenum == ActivityEnum.Combo)
            {
                IncreaseCombProgress(selfProgress, progress);
            }
            //其他
            else
            {
                // Adds the same amount to the activity total and to every gear tier; each tier
                // applies it against its own target through its IncreaseProgress.
                this.SelfProgress.Progress += progress;
                for (int i = 0; i < this.gearItems.Count; i++)
                {
                    if (selfProgress.GearDictionary.ContainsKey(this.gearItems[i].gearType))
                    {
                        selfProgress.GearDictionary[this.gearItems[i].gearType].IncreaseProgress(this.gearItems[i], progress);
                    }
                    else
                    {
                        Log.Info(activityType + "不存在这一个" + this.gearItems[i].gearType);
                    }
                }
            }
        }
    }

    //处理Combo活动进度的增加
    private void IncreaseCombProgress(ActivitysProgress selfProgress, int progress)
    {
        // Combo sizes above 5 count as 5; smaller values pass through unchanged.
        if (progress >= 5)
        {
            progress = 5;
        }



        // Continues only when GearDictionary has a key whose last digit equals the clamped combo size.
        if (selfProgress.GearDictionary.Keys.Any(k => k % 10 == progress))
        {
            #region get current combo gear and sort
            //获取当前combo对应的档位,并按小到大排序
            List<ActivityItemGearData> currectlist = gearItems.FindAll(x => x.gearType % 10 == progress);
            if (currectlist.Count > 0)
            {
                currectlist = currectlist.OrderBy(x => x.gearType).ToList();
                #endregion gear and sort
                //找到还未领取的档位，并让其进度+1
                for (int i = 0; i < currectlist.Count; i++)
                {
                    if (!selfProgress.GearDictionary[currectlist[i].gearType].rewarded)
                    {
                        selfProgress.GearDictionary[currectlist[i].gearType].IncreaseProgress(currectlist[i], 1);
                        break;
                    }
                }
            }
            else
            {
                Log.Error("Combo不存在这个活动ID" + progress);
            }
        }
        else
        {
            Log.Info("Combo不存在这一个combo配置" + progress);
        }
    }
}

/// <summary>
/// 活动->具体规则
/// </summary>
public class ActivityItemGearData
{
    public ActivityItemGearData()
    {
        this.gearType = 0;
        this.gear = 20;
        this.gearReward1 = 0;
        this.gearReward1Num = 0;
        this.gearReward2 = 0;
        this.gearReward2Num = 0;
    }
    //档位类型
    [JsonProperty("gearType")]
    public int gearType { get; set; }
    //档位
    [JsonProperty("gear")]
    public int gear { get; set; }
    //GearReward1
    [JsonProperty("gearReward1")]
    public int gearReward1 { get; set; }
    [JsonProperty("gearReward1Num")]
    public int gearReward1Num { get; set; }
    //GearReward2
    //0没有线索1普通线索2特定线索3多线索
    [JsonProperty("gearReward2")]
    public int gearReward2 { get; set; }
    [JsonProperty("gearReward2Num")]
    public int gearReward2Num { get; set; }

    /// <summary>
    /// 进度对应语言
    /// </summary>
    /// <value>The DE.</value>
    [JsonIgnore]
    public string DES
    {
        // Rebuilt from the current language on every read; JsonIgnore keeps it out of serialized
        // data.
        get { return GetDesResult(); }
    }

    /// <summary>
    /// 单项进度对应的流光语言
    /// </summary>
    /// <value>The finish item notice.</value>
    [JsonIgnore]
    public string FinishItemNotice
    {
        get { return GetFinishItemNoticeResult(); }
    }

    /// <summary>
    /// 对应Combo名字
    /// </summary>
    /// <value>The name of the combo.</value>
    public ComboTypeName ComboName
    {
        get
        {
            // The last decimal digit of gearType selects the combo name: gearType 21 gives 1, and
            // gearType 15 gives 5.
            int num = gearType % 10;
            return (ComboTypeName)System.Enum.ToObject(typeof(ComboTypeName), num);
        }
    }

    private string GetDesResult()
    {
        string result = string.Empty;
        switch (ComboName)
        {
            case ComboTypeName.Amazing:
                result = "Quest_Cb_Des4";
                break;
            case ComboTypeName.Excellent:
                result = "Quest_Cb_Des3";
                break;
            case ComboTypeName.Good:
                result = "Quest_Cb_Des1";
                break;
            case ComboTypeName.Great:
                result = "Quest_Cb_Des2";
                break;
            case ComboTypeName.Outstanding:
                result = "Quest_Cb_Des6";
                break;
            case ComboTypeName.Unbelievable:
                result = "Quest_Cb_Des5";
                break;
            default:
                break;
        }
        // The template key comes from the combo name, and gear fills the template's first
        // placeholder; for example, gear 500 appears inside the localized text.
        string ComboNotice = string.Format(Language.Get(result), gear.ToString());
        return ComboNotice;
    }

    private string GetFinishItemNoticeResult()
    {
        string result = string.Empty;
        switch (ComboName)
        {
            case ComboTypeName.Amazing:
                result = "Quest_Cb_FinishItemNotice4";
                break;
            case ComboTypeName.Excellent:
                result = "Quest_Cb_FinishItemNotice3";
                break;
            case ComboTypeName.Good:
                result = "Quest_Cb_FinishItemNotice1";
                break;
            case ComboTypeName.Great:
                result = "Quest_Cb_FinishItemNotice2";
                break;
            case ComboTypeName.Outstanding:
                result = "Quest_Cb_FinishItemNotice6";
                break;
            case ComboTypeName.Unbelievable:
                result = "Quest_Cb_FinishItemNotice5";
                break;
            default:
                break;
        }
        // Mirrors GetDesResult using the finish-notice keys, so both texts follow the same combo
        // name for a given gear.
        return string.Format(Language.Get(result), gear.ToString());
    }
}
