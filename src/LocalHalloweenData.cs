/*
 * Stores the player's Halloween event progress as a turn, which indexes bainfo.levelGropuIndex,
 * and a count of levels played in that turn, which runs to five per turn. Each wrapper setter
 * writes the value to its m_ backing member and then saves through
 * BigActivitysdata.SaveLocalHalloweenData. Only the m_ members go into JSON, so bainfo must be
 * supplied again through SetInfo after loading. CheckNewInfo and CheckLevel move to the next turn
 * once five levels are done, and GetCurrentLevelIndex maps turn and playedLevel through levelGroup
 * to a clamped game level index.
 */
using Newtonsoft.Json;

/// 万圣节包数据
public class LocalHalloweenData
{
    public LocalHalloweenData()
    {
        m_turn = 0; //轮次
        m_rewardBoxIndex = -1; //领取奖励的索引
        bainfo = new BAInfo();
    }
    /// <summary>
    /// 设置活动信息
    /// </summary>
    /// <param name="bainfo"></param>
    public void SetInfo(BAInfo bainfo)
    {
        this.bainfo = bainfo;
    }

    public void CheckNewInfo()
    {
        // A turn moves forward only if a later group exists: with three entries, turn 1 can become
        // 2, but turn 2 stays.
        if (bainfo.levelGropuIndex.Length > (turn + 1))
        {
            string sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

            //当前是否为初始化状态
            if (sceneName == "Init" || sceneName == "Login")
            {

                if (playedLevel > 4)
                {
                    turn += 1;
                    playedLevel = 0;
                }
            }
        }
        
    }
    [JsonProperty("m_turn")]
    public int m_turn { get; set; }
    [JsonIgnore]
    public int turn
    {
        get
        {
            return m_turn;
        }

        set
        {
            // Extra words are cleared only when the turn actually changes, but every assignment is
            // saved.
            if (m_turn != value)
                AppFacade.Instance.GetDataManager().BigActivitysdata.ClearHolidayExtraword(); //系列变化清除
            m_turn = value;
            AppFacade.Instance.GetDataManager().BigActivitysdata.SaveLocalHalloweenData();
        }
    }
    [JsonProperty("m_playedLevel")]
    private int m_playedLevel;
    /// <summary>
    /// 玩了多少关卡
    /// </summary>
    [JsonIgnore]
    public int playedLevel
    {
        get
        {
            return m_playedLevel;
        }

        set
        {
            m_playedLevel = value;
            AppFacade.Instance.GetDataManager().BigActivitysdata.SaveLocalHalloweenData();
        }
    }
    /// <summary>
    /// 是否能玩
    /// </summary>
    public bool isCanPlayHalloween()
    {
        // With three groups, turns 0 and 1 are always playable, turn 2 is playable while
        // playedLevel is below 5, and later turns are not.
        if (turn < bainfo.levelGropuIndex.Length-1)
        {
            return true;
        }
        else if (turn == bainfo.levelGropuIndex.Length-1)
        {
            if(playedLevel < 5)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 根据不同情况重置数据
    /// </summary>
    public void resetPlayedLevel()
    {
        // After the last turn is finished, playedLevel keeps its value, so isCanPlayHalloween
        // stays false.
        if (isCanPlayHalloween())
        {
            playedLevel = 0;
        }
    }
    /// <summary>
    /// 避免进度达到上限的问题
    /// </summary>
    public void CheckLevel()
    {
        // This does the same move to the next turn as CheckNewInfo, but in any scene and whenever
        // playedLevel is 5 or more.
        if(playedLevel >= 5 && (turn+1) < bainfo.levelGropuIndex.Length)
        {
            turn++;
            playedLevel = 0;
        }
    }
    /// <summary>
    /// 标记当前领取奖励的索引
    /// </summary>
    [JsonProperty("m_rewardBoxIndex")]
    public int m_rewardBoxIndex { get; set; }
    [JsonIgnore]
    public int rewardBoxIndex
    {
        get
        {
            return m_rewardBoxIndex;
        }
        set
        {
            m_rewardBoxIndex = value;
            AppFacade.Instance.GetDataManager().BigActivitysdata.SaveLocalHalloweenData();
        }
    }
    /// <summary>
    /// 本次活动消耗的金币个数
    /// </summary>
    [JsonProperty("m_spengCoin")]
    public int m_spendCoin { get; set; }

    /// <summary>
    /// spengCoin wraps m_spendCoin, which the JSON stores under the name m_spengCoin.
    /// </summary>
    [JsonIgnore]
    public int spengCoin
    {
        get
        {
            return m_spendCoin;
        }

        set
        {
            m_spendCoin = value;
            AppFacade.Instance.GetDataManager().BigActivitysdata.SaveLocalHalloweenData();
        }
    }
    /// <summary>
    /// 本次活动的具体信息
    /// </summary>
    [JsonIgnore]
    public BAInfo bainfo { get; set; }
    /// <summary>
    /// 万圣节活动根据服务区id获得对应level
    /// </summary>
    /// <returns></returns>
    public int GetCurrentLevelIndex()
    {
        // If any data needed for the lookup is missing, level index 0 is returned.
        if (bainfo == null)
        {
            return 0;
        }

        if (AppFacade.Instance.GetDataManager().BigActivitysdata == null)
        {
            return 0; 
        }

        if (AppFacade.Instance.GetDataManager().BigActivitysdata.bActivitysData == null)
        {
            return 0;
        }

        if (AppFacade.Instance.GetDataManager().BigActivitysdata.bActivitysData.data == null)
        {
            return 0;
        }

        if(AppFacade.Instance.GetDataManager().BigActivitysdata.bActivitysData.data.levelGroup == null)
        {
            return 0;
        }

        if (AppFacade.Instance.GetDataManager().WordData.HalloweenWordLib == null)
        {
            return 0;
        }

        int turnIndex = 0;
        int playedLevelIndex = 0;
        // If the turn is past the last group, group slot 0 is used and an error is logged.
        if (turn+1 <= bainfo.levelGropuIndex.Length)
        {
            turnIndex = turn;
        }
        else
        {
            turnIndex = 0;
            BetaLog.Log.Error("万圣节turn超出了最大限制", null);
        }

        // A playedLevel of 5 or more is clamped to 4, the fifth level of the group.
        if(playedLevel < 5)
        {
            playedLevelIndex = playedLevel;
        }
        else
        {
            playedLevelIndex = 4;
            BetaLog.Log.Error("万圣节超出了最大限制", null);
        }

        int levelgroupIndex = bainfo.levelGropuIndex[turnIndex];
        // The group number is clamped to the last levelGroup entry, but the inner index is not
        // checked here.
        if (levelgroupIndex >= AppFacade.Instance.GetDataManager().BigActivitysdata.bActivitysData.data.levelGroup.Count)
            levelgroupIndex = AppFacade.Instance.GetDataManager().BigActivitysdata.bActivitysData.data.levelGroup.Count - 1;
        int LevelIndex = AppFacade.Instance.GetDataManager().BigActivitysdata.bActivitysData.data.levelGroup[levelgroupIndex][playedLevelIndex];

        // A level index past the end of gamelevellist is replaced by the last valid index.
        if (AppFacade.Instance.GetDataManager().WordData.HalloweenWordLib.gamelevellist.Count <= LevelIndex)
        {
            BetaLog.Log.Error("万圣节超出了最大限制", null);
            return AppFacade.Instance.GetDataManager().WordData.HalloweenWordLib.gamelevellist.Count - 1;
        }

        return LevelIndex; 
    }

    /// <summary>
    /// 获得万圣节埋点的关卡数
    /// </summary>
    public int GetCurrentBQLevelNum()
    {
        // The ID is built as month, day, two-digit turn and two-digit level, so March 7 with turn
        // 0 and playedLevel 2 gives "370103". Month and day are not padded, and if parsing fails
        // the method returns 0.
        string levelIdstr = string.Empty;
        levelIdstr += AppFacade.Instance.GetDataManager().BigActivitysdata.ServerTime.Month.ToString();
        levelIdstr += AppFacade.Instance.GetDataManager().BigActivitysdata.ServerTime.Day.ToString();
        if (turn+1  < 10)
        {
            levelIdstr += "0";
        }
        levelIdstr += turn + 1;

        if(playedLevel+1 < 10)
        {
            levelIdstr += "0";
        }
        levelIdstr += playedLevel + 1;

        int levelNum = 0;
        int.TryParse(levelIdstr, out levelNum);
        return levelNum;
    }
}
