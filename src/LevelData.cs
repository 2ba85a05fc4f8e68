/*
 * Holds the player's level progress for the classic, daily and butterfly modes and keeps it in
 * player prefs. Initilize reads the stored values into private fields and writes 0 first for some
 * absent keys, so it must run before the properties are read. After that, most setters write both
 * the field and prefs, while the getters read only the field. Classic progress is a world,
 * sub-world and level triple that CurrentAbsLevel and CurrentAbsUnlockLevel turn into one absolute
 * number. Butterfly progress is kept per sub-world in two dictionaries saved as JSON strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 玩家关卡进度信息
/// </summary>
public class LevelData : IData
{
    #region Field
    public enum GameMode
    {
        Classic,
        Daily,
        ButterFly,
    }
    
    /// <summary>
    /// CurrentLevelType saves this as its int value, so member order defines what stored values
    /// mean.
    /// </summary>
    public enum LevelType
    {
        Default,    //普通关卡，根据对应皮肤的属性获得配置 
        Easy,       //易关卡，就概率给与最简单题库
        Hard,       //难关卡，就概率给与最难的关卡
    }
    
    /// <summary>
    /// Held only in memory by butterflyModeQuitType, so each new instance starts at None.
    /// </summary>
    public enum ButterflyModeQuitType
    {
        None,
        Win,
        Lose,
        GiveUp,
    }

    /// <summary>
    /// Current classic position as zero-based world, sub-world and level indices; CurrentAbsLevel
    /// and IsLastLevel read them as one triple.
    /// </summary>
    private int m_CurrentWorld;
    private int m_CurrentSubWorld;
    private int m_CurrentLevel;
    private int m_DailyLevelIndex;
    private ButterflyModeQuitType m_butterflyModeQuitType;
    private int m_lastLevelButterflyCatchedCount;

    //---------------蝴蝶模式-----------------
    private int m_ButterFlyLevelIndex;
    /// <summary>
    /// Unlocked butterfly level index; IsLastButterflyLevel compares ButterFlyLevelIndex against
    /// it.
    /// </summary>
    private int m_ButterFlyUnLockedLevel;
    private int m_ButterFlyTotalUnLockedLevel;
    public const int BUTTERFLY_GUIDE_LEVEL = 4;
    /// <summary>
    /// Loaded with -1 as the default when no value is saved.
    /// </summary>
    private int m_ButterFlyClaimedBoxIndex;

    /// <summary>
    /// Furthest unlocked classic position, laid out like the current triple; CurrentAbsUnlockLevel
    /// and IsLastLevel read it.
    /// </summary>
    private int m_UnLockedWorld;
    private int m_UnlockedSubWorld;
    private int m_UnlockedLevel;
    /// <summary>
    /// Set by Initilize to CurrentAbsUnlockLevel - 1 rather than read from its own prefs key.
    /// </summary>
    private int m_UnlockedMapLevel;

    /// <summary>
    /// Created by Initilize, or lazily by gameLevelData; LoadGameLevel uses the field directly, so
    /// Initilize must run first.
    /// </summary>
    private GameLevelData m_gameLevelData;

    private GameMode m_gameMode;

    private int m_DynamicLevel;
    private bool m_IsDynamicLevel;

    LevelType m_CurrentLevelType;

    //蝴蝶模式<<
    //蝴蝶模式当前子世界
    private int _ButterflyCurrentSubworld;
    /// <summary>
    /// Loaded as -1 when unsaved; ButterflyCurrentNeedPlaySubworld then scans no sub-world and
    /// returns the current one.
    /// </summary>
    private int _ButterflyUnlockSubworld;
    /// <summary>
    /// Cache for ButterflyTotalSubworlds: the library level count last counted and the sub-world
    /// total worked out from it.
    /// </summary>
    private int _ButterflyTotalLevelCount;
    private int _ButterflyTotalSubworlds;
    #endregion

    #region Method

    /// <summary>
    /// Butterfly level indices that make UserFinishedButterflyGuide false outside the Halloween
    /// variant.
    /// </summary>
    private readonly List<int> ButterflyGuideLevel = new List<int>() { 0, 1, 2, 3 };
    /// <summary>
    /// Map sub-world index to unlocked level count and to claimed box index; each change rewrites
    /// the whole dictionary to prefs as JSON.
    /// </summary>
    private Dictionary<int, int> butterflyUnlockLevelDic = new Dictionary<int, int>();
    private Dictionary<int, int> butterflyClaimBoxDic = new Dictionary<int, int>();

    /// <summary>
    /// Classic keys go through CPlayerPrefs and butterfly keys through UPlayerPrefs. Several
    /// classic keys get 0 written first when absent, so later HasKey checks find them.
    /// </summary>
    public void Initilize()
    {
        if (!CPlayerPrefs.HasKey("unlocked_world"))
            CPlayerPrefs.SetInt("unlocked_world", 0);
        m_UnLockedWorld = CPlayerPrefs.GetInt("unlocked_world", 0);
        if (!CPlayerPrefs.HasKey("unlocked_sub_world"))
            CPlayerPrefs.SetInt("unlocked_sub_world", 0);
        m_UnlockedSubWorld = CPlayerPrefs.GetInt("unlocked_sub_world", 0);
        if (!CPlayerPrefs.HasKey("unlocked_level"))
            CPlayerPrefs.SetInt("unlocked_level", 0);
        m_UnlockedLevel = CPlayerPrefs.GetInt("unlocked_level", 0);

        // Unlike current_level, these two keys are read with a default of 0 but not written when
        // absent.
        m_CurrentWorld = CPlayerPrefs.GetInt("current_world", 0);
        m_CurrentSubWorld = CPlayerPrefs.GetInt("current_sub_world", 0);
        if (!CPlayerPrefs.HasKey("current_level"))
            CPlayerPrefs.SetInt("current_level", 0);
        m_CurrentLevel = CPlayerPrefs.GetInt("current_level", 0);

        m_DailyLevelIndex = CPlayerPrefs.GetInt("Daily_level_index", 0);
        // Loaded with -9999 when no value is saved.
        m_DynamicLevel = CPlayerPrefs.GetInt("DynamicLevel", -9999);
        if (!CPlayerPrefs.HasKey("IsDynamicLevel"))
            CPlayerPrefs.SetBool("IsDynamicLevel",false);
        m_IsDynamicLevel = CPlayerPrefs.GetBool("IsDynamicLevel", false);

        // Needs the three unlocked fields loaded above. Example: unlocked world 0, sub-world 0,
        // level 5 gives CurrentAbsUnlockLevel 6, so UnlockedMapLevel becomes 5, and its setter
        // also writes that to prefs.
        UnlockedMapLevel = CurrentAbsUnlockLevel - 1;
        
        m_gameLevelData = new GameLevelData();
        UserId = IronSourceAgent.GetIDFA();
        
        // The saved int is cast back to LevelType; an absent key gives 0, which is Default.
        m_CurrentLevelType = (LevelType)CPlayerPrefs.GetInt("LevelType", 0);

        m_ButterFlyUnLockedLevel = UPlayerPrefs.GetInt("ButterFlyUnLockedLevel", 0);
        m_ButterFlyTotalUnLockedLevel = UPlayerPrefs.GetInt("ButterFlyTotalUnLockedLevel", 0);
        m_ButterFlyClaimedBoxIndex = UPlayerPrefs.GetInt("ButterFlyClaimedBoxIndex", -1);
        _ButterflyUnlockSubworld = UPlayerPrefs.GetInt("ButterflyUnlockSubworld", -1);
        // Json.NET turns the string keys of the saved JSON object back into int sub-world indices.
        if (UPlayerPrefs.HasKey("ButterflyUnlockLevel"))
            butterflyUnlockLevelDic = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<int, int>>(UPlayerPrefs.GetString("ButterflyUnlockLevel"));
        if (UPlayerPrefs.HasKey("ButterflySubworldClaimBox"))
            butterflyClaimBoxDic = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<int, int>>(UPlayerPrefs.GetString("ButterflySubworldClaimBox"));

        _ButterflyCurrentSubworld = UPlayerPrefs.GetInt("ButterflyCurrentSubworld", 0);

        if (UPlayerPrefs.HasKey("new_unlocked_world"))
        {
            _ = UPlayerPrefs.GetInt("new_unlocked_world");
        }
        
        if (UPlayerPrefs.HasKey("new_unlocked_sub_world"))
        {
            _ = UPlayerPrefs.GetInt("new_unlocked_sub_world");
        }
        
        if (UPlayerPrefs.HasKey("new_unlocked_level"))
        {
            _ = UPlayerPrefs.GetInt("new_unlocked_level");
        }
    }

    /// <summary>
    /// 当前世界
    /// </summary>
    public int CurrentWorld
    {
        get { return m_CurrentWorld; }
        // The persisted setters write prefs on every assignment, even when the value doesn't
        // change.
        set
        {
            m_CurrentWorld = value;
            CPlayerPrefs.SetInt("current_world", value);
        }
    }

    public int CurrentSubWorld
    {
        set
        {
            m_CurrentSubWorld = value;
            CPlayerPrefs.SetInt("current_sub_world", value);
        }
        get { return m_CurrentSubWorld; }
    }

    public int CurrentLevel
    {
        get { return m_CurrentLevel; }
        set
        {
            m_CurrentLevel = value;
            CPlayerPrefs.SetInt("current_level", value);
        }
    }

    /// <summary>
    /// Zero-based; GetCurrentLevelNum reports it plus one in the daily scene.
    /// </summary>
    public int DailyLevelIndex
    {
        get { return m_DailyLevelIndex; }
        set
        {
            m_DailyLevelIndex = value;
            CPlayerPrefs.SetInt("Daily_level_index", value);
        }
    }

    public ButterflyModeQuitType butterflyModeQuitType
    {
        get { return m_butterflyModeQuitType; }
        set { m_butterflyModeQuitType = value; }
    }

    public int LastLevelButterflyCatchedCount
    {
        get { return m_lastLevelButterflyCatchedCount; }
        set
        {
            m_lastLevelButterflyCatchedCount = value;
        }
    }

    /// <summary>
    /// Neither saved nor loaded, so it is 0 on each new instance, a guide index, until something
    /// sets it.
    /// </summary>
    public int ButterFlyLevelIndex
    {
        get { return m_ButterFlyLevelIndex; }
        set { m_ButterFlyLevelIndex = value; }
    }
    
    public int ButterFlyUnLockedLevel
    {
        get { return m_ButterFlyUnLockedLevel; }
        set
        {
            m_ButterFlyUnLockedLevel = value;
            UPlayerPrefs.SetInt("ButterFlyUnLockedLevel", value);
        }
    }
    public int CatchedButterflyCount { get; set; }
    
    public int ButterFlyTotalUnLockedLevel
    {
        get { return m_ButterFlyTotalUnLockedLevel; }
        set
        {
            m_ButterFlyTotalUnLockedLevel = value;
            UPlayerPrefs.SetInt("ButterFlyTotalUnLockedLevel", value);
        }
    }

    /// <summary>
    /// True in the Halloween variant; otherwise false exactly while ButterFlyLevelIndex is 0 to 3,
    /// so index 4 gives true.
    /// </summary>
    public bool UserFinishedButterflyGuide
    {
        get
        {
            if (CUtils.IsHalloweenGame())
                return true;
            return !ButterflyGuideLevel.Contains(ButterFlyLevelIndex);
        }
    }
    
    public int ButterFlyClaimedBoxIndex
    {
        get { return m_ButterFlyClaimedBoxIndex; }
        set
        {
            m_ButterFlyClaimedBoxIndex = value;
            UPlayerPrefs.SetInt("ButterFlyClaimedBoxIndex", value);
        }
    }
    /// <summary>
    /// The three unlocked setters also write a copy under a new_unlocked_* key and call
    /// UPlayerPrefs.Save; none of them updates UnlockedMapLevel.
    /// </summary>
    public int UnlockedWorld
    {
        get { return m_UnLockedWorld; }
        set
        {
            m_UnLockedWorld = value;
            CPlayerPrefs.SetInt("unlocked_world", value);
            UPlayerPrefs.SetInt("new_unlocked_world", value);
            UPlayerPrefs.Save();
        }
    }

    public int UnlockedSubWorld
    {
        get { return m_UnlockedSubWorld; }
        set
        {
            m_UnlockedSubWorld = value;
            CPlayerPrefs.SetInt("unlocked_sub_world", value);
            UPlayerPrefs.SetInt("new_unlocked_sub_world", value);
            UPlayerPrefs.Save();
        }
    }

    public int UnlockedLevel
    {
        get { return m_UnlockedLevel; }
        set
        {
            m_UnlockedLevel = value;
            CPlayerPrefs.SetInt("unlocked_level", value);
            UPlayerPrefs.SetInt("new_unlocked_level", value);
            UPlayerPrefs.Save();
        }
    }

    //解锁菜单按钮
    public int UnlockedMapLevel
    {
        get { return m_UnlockedMapLevel; }
        // Writes prefs, but Initilize recomputes the value instead of reading this key back.
        set
        {
            m_UnlockedMapLevel = value;
            CPlayerPrefs.SetInt("unlocked_maplevel", value);
        }
    }

    /// <summary>
    /// No cached field: each get and set goes to CryptoPlayerPrefsX, so every read fetches the
    /// stored array again.
    /// </summary>
    public string[] DailyLevelProgress
    {
        get { return CryptoPlayerPrefsX.GetStringArray("Daily_level_progress"); }

        set { CryptoPlayerPrefsX.SetStringArray("Daily_level_progress", value); }
    }

    public string[] LevelProgress
    {
        get { return CryptoPlayerPrefsX.GetStringArray("level_progress"); }

        set { CryptoPlayerPrefsX.SetStringArray("level_progress", value); }
    }

    public GameLevelData gameLevelData
    {
        // Creates the data object on first use when Initilize hasn't.
        get { return m_gameLevelData ?? (m_gameLevelData = new GameLevelData()); }
    }

    public GameMode gameMode
    {
        get { return m_gameMode; }
        set { m_gameMode = value; }
    }

    public int DynamicLevel
    {
        get { return m_DynamicLevel; }
        set
        {
            m_DynamicLevel = value;
            CPlayerPrefs.SetInt("DynamicLevel", value);
        }
    }

    public bool IsDynamicLevel
    {
        get { return m_IsDynamicLevel; }
        set
        {
            m_IsDynamicLevel = value;
            CPlayerPrefs.SetBool("IsDynamicLevel", value);
        }
    }

    /// <summary>
    /// 关卡难度类型
    /// </summary>
    public LevelType CurrentLevelType
    {
        get { return m_CurrentLevelType; }
        set
        {
            m_CurrentLevelType = value; 
            CPlayerPrefs.SetInt("LevelType",(int)value);
        }
    }

    /// <summary>
    /// Only butterfly mode loads anything here, by the current butterfly index; it reads
    /// m_gameLevelData directly, not through gameLevelData.
    /// </summary>
    public void LoadGameLevel()
    {
        if (m_gameMode == GameMode.ButterFly)
        {
            m_gameLevelData.LoadButterFlyGameLevel(ButterFlyLevelIndex);
        }
    }

    //获取当前关卡数
    public int CurrentAbsLevel
    {
        get
        {
            // The opening sub-world is counted alone: its level index plus one. Past it, each
            // earlier sub-world adds NUM_LEVEL on top of the NUM_FIRSTLEVEL opening levels; e.g.
            // world 0, sub-world 1, level 0 gives NUM_FIRSTLEVEL + 1.
            if (m_CurrentWorld == 0 && m_CurrentSubWorld == 0)
                return m_CurrentLevel + 1;

            return ((m_CurrentWorld * Const.NUM_SUBWORLD +
                     m_CurrentSubWorld - 1) * Const.NUM_LEVEL + Const.NUM_FIRSTLEVEL + m_CurrentLevel) + 1;
        }
    }

    /// <summary>
    /// 获取总共解锁的关卡数
    /// </summary>
    public int CurrentAbsUnlockLevel
    {
        get
        {
            // Same formula as CurrentAbsLevel, applied to the unlocked triple.
            if (m_UnLockedWorld == 0 && m_UnlockedSubWorld == 0)
                return m_UnlockedLevel + 1;

            return ((m_UnLockedWorld * Const.NUM_SUBWORLD +
                     m_UnlockedSubWorld - 1) * Const.NUM_LEVEL + Const.NUM_FIRSTLEVEL + m_UnlockedLevel) + 1;
        }
    }

    public int NextSubworldAbsUnlockLevel
    {
        get
        {            
            // Past the opening sub-world, the result is NUM_LEVEL above the start offset that
            // CurrentAbsUnlockLevel uses, one full sub-world on; the opening sub-world returns the
            // fixed 18.
            if (m_UnLockedWorld == 0 && m_UnlockedSubWorld == 0)
                return 18;
            return (m_UnLockedWorld * Const.NUM_SUBWORLD+m_UnlockedSubWorld) * Const.NUM_LEVEL + Const.NUM_FIRSTLEVEL;           
        }
    }

    public bool IsLastLevel()
    {
        return CurrentWorld == UnlockedWorld && CurrentSubWorld == UnlockedSubWorld &&
               CurrentLevel == UnlockedLevel;
    }

    public bool IsLastButterflyLevel()
    {
        return ButterFlyLevelIndex == ButterFlyUnLockedLevel;
    }

    public bool IsFinalLevel()
    {
        // 17 is the same last-level index IsSubWorldLastLevel uses, and the world must be the last
        // zero-based one in the word library.
        return CurrentLevel == 17 && CurrentSubWorld == 4 &&
               CurrentWorld == AppFacade.Instance.GetDataManager().WordData.wordLib.worldCount - 1;
    }

    //是否通关当前全部关卡
    public bool HasPassAllLevel()
    {
        // True only once UnlockedWorld reaches worldCount, one past the last zero-based world
        // index.
        return (UnlockedWorld >= AppFacade.Instance.GetDataManager().WordData.wordLib.worldCount);
    }

    //当前关卡是否为子世界最后一关
    public bool IsSubWorldLastLevel()
    {
        // The opening sub-world ends at level index 11; every other sub-world ends at 17.
        return (CurrentWorld == 0 && CurrentSubWorld == 0) ? CurrentLevel == 11 : CurrentLevel == 17;
    }

    public int TotalSubWordIndex
    {
        // One-based running sub-world number; e.g. world 1, sub-world 2 gives NUM_SUBWORLD + 3.
        get { return CurrentWorld * Const.NUM_SUBWORLD + CurrentSubWorld + 1; }
    }
    
    public string UserId { get; set; }

    /// <summary>
    /// These three butterfly values have no backing field and are read from prefs on each access.
    /// </summary>
    public string LastButterflyActivityID
    {
        get { return UPlayerPrefs.GetString("ButterFlyLastID"); }
        set { UPlayerPrefs.SetString("ButterFlyLastID", value); }
    }
    
    public int CurrentButterflyActivityWordlibIndex
    {
        get { return UPlayerPrefs.GetInt("ButterFlyWordLibIndex", 1); }
        set { UPlayerPrefs.SetInt("ButterFlyWordLibIndex", value); }
    }

    public int ButterflyLevelFailedTimes
    {
        get { return UPlayerPrefs.GetInt("ButterflyLevelFailedTimes", 0); }
        set { UPlayerPrefs.SetInt("ButterflyLevelFailedTimes", value); }
    }

    #region 蝴蝶模式MyRegion

    /// <summary>
    /// 蝶飞当前子世界
    /// </summary>
    public int ButterflyCurrentSubworld
    {
        get => _ButterflyCurrentSubworld;
        set
        {
            _ButterflyCurrentSubworld = value;
            UPlayerPrefs.SetInt("ButterflyCurrentSubworld", value);
        }
    }

    /// <summary>
    /// 蝶飞当前需要进行的子世界，子世界进入依次进行，解锁也要依次解锁
    /// </summary>
    public int ButterflyCurrentNeedPlaySubworld
    {
        // Scans from the current sub-world up to the unlocked one and returns the first whose
        // unlocked level is below its levelCount, stopping at an index the config lacks. Otherwise
        // it returns the current sub-world. Example: current 0, unlocked 2, unlocked levels {0:10,
        // 1:4} and levelCount 10 each gives 1.
        get
        {
            var configer = AppFacade.Instance.GetDataManager().ButterflyData;
            for (int i = _ButterflyCurrentSubworld; i <= ButterflyUnlockSubworld; i++)
            {
                var subworld = configer.GetSubworld(i);
                if (subworld == null)
                    break;
                if (GetButterflyUnlockLevel(i) < subworld.levelCount)
                    return i;
            }
            return _ButterflyCurrentSubworld;
        }
    }

    /// <summary>
    /// 当前蝴蝶模式关卡
    /// </summary>
    public int ButterflyCurrentLevel { get; set; }
    
    /// <summary>
    /// 各个子世界已解锁关卡,key为子世界index
    /// </summary>
    public Dictionary<int, int> ButterflyUnlockLevelDic
    {
        // Returns the live dictionary; edits made through it reach prefs only when the setter or
        // SetButterflyUnlockLevel next serialises it.
        get => butterflyUnlockLevelDic;
        set
        {
            butterflyUnlockLevelDic = value;
            var number =
                Newtonsoft.Json.JsonConvert.SerializeObject(butterflyUnlockLevelDic);
            UPlayerPrefs.SetString("ButterflyUnlockLevel", number);
        }
    }

    /// <summary>
    /// 设置蝴蝶模式子世界已解锁最大关卡
    /// </summary>
    public void SetButterflyUnlockLevel(int SubworldIndex, int level)
    {
        // Adds or overwrites, so a lower level replaces a higher one, then saves the whole
        // dictionary.
        if (!butterflyUnlockLevelDic.ContainsKey(SubworldIndex))
            butterflyUnlockLevelDic.Add(SubworldIndex, level);
        else
            butterflyUnlockLevelDic[SubworldIndex] = level;
        
        var number = Newtonsoft.Json.JsonConvert.SerializeObject(butterflyUnlockLevelDic);
        UPlayerPrefs.SetString("ButterflyUnlockLevel", number);
    }

    /// <summary>
    /// 获取蝴蝶模式子世界已解锁最大关卡
    /// </summary>
    /// <param name="SubworldIndex"></param>
    /// <returns></returns>
    public int GetButterflyUnlockLevel(int SubworldIndex)
    {
        // A sub-world with no entry counts as 0 unlocked levels.
        if (butterflyUnlockLevelDic.ContainsKey(SubworldIndex))
            return butterflyUnlockLevelDic[SubworldIndex];
        else
            return 0;
    }

    /// <summary>
    /// 当前子世界已解锁最大关卡
    /// </summary>
    /// <returns></returns>
    public int GetCurrentUnlockLevel()
    {
        return GetButterflyUnlockLevel(ButterflyCurrentSubworld);
    }

    /// <summary>
    /// 解锁新关卡，用来解锁当前子世界的下一关
    /// </summary>
    public void UnlockButterflyNewLevel()
    {
        // Stores ButterflyCurrentLevel + 1 for the current sub-world; e.g. on level 3 it records
        // 4. Once this reaches the sub-world's levelCount, ButterflyCurrentNeedPlaySubworld moves
        // past it.
        SetButterflyUnlockLevel(ButterflyCurrentSubworld, ButterflyCurrentLevel + 1);
    }

    /// <summary>
    /// 蝶飞解锁至
    /// </summary>
    public int ButterflyUnlockSubworld
    {
        get => _ButterflyUnlockSubworld;
        set
        {
            _ButterflyUnlockSubworld = value;
            UPlayerPrefs.SetInt("ButterflyUnlockSubworld", value);
        }
    }

    /// <summary>
    /// 子世界礼包，key：子世界索引，value：领取的礼包索引，如果没领取为-1
    /// </summary>
    public Dictionary<int, int> ButterflyClaimBoxDic
    {
        get => butterflyClaimBoxDic;
        set
        {
            butterflyClaimBoxDic = value;
            var number =
                Newtonsoft.Json.JsonConvert.SerializeObject(butterflyClaimBoxDic);
            UPlayerPrefs.SetString("ButterflySubworldClaimBox", number);
        }
    }

    /// <summary>
    /// 设置子世界领取礼包数据
    /// </summary>
    public void SetButterflyClaimBox(int SubworldIndex, int boxIndex)
    {
        // Same add-or-overwrite and full JSON save as SetButterflyUnlockLevel.
        if (!butterflyClaimBoxDic.ContainsKey(SubworldIndex))
            butterflyClaimBoxDic.Add(SubworldIndex, boxIndex);
        else
            butterflyClaimBoxDic[SubworldIndex] = boxIndex;
        
        var number = Newtonsoft.Json.JsonConvert.SerializeObject(butterflyClaimBoxDic);
        UPlayerPrefs.SetString("ButterflySubworldClaimBox", number);
    }
    
    /// <summary>
    /// 获取子世界领取礼包数据
    /// </summary>
    public int GetButterflyClaimBox(int SubworldIndex)
    {
        // Returns -1 for a sub-world with no entry.
        if (butterflyClaimBoxDic.ContainsKey(SubworldIndex))
            return butterflyClaimBoxDic[SubworldIndex];
        else
            return -1;
    }
    
    /// <summary>
    /// 蝶飞子世界总数
    /// </summary>
    public int ButterflyTotalSubworlds
    {
        get
        {
            // Subtracts each config sub-world's levelCount in order from the library's level count
            // and counts those that still leave zero or more. For example, 25 levels over
            // sub-worlds of 10, 10 and 10 gives 2. The count is cached and redone only when it is
            // 0 or the library count changes.
            var totalSubworlds = AppFacade.Instance.GetDataManager().WordData.ButterFlyWordLib.GetGameLevelCount();
            if (_ButterflyTotalSubworlds == 0 || _ButterflyTotalLevelCount != totalSubworlds)
            {
                _ButterflyTotalSubworlds = 0;
                _ButterflyTotalLevelCount = totalSubworlds;
                var config = AppFacade.Instance.GetDataManager().ButterflyData;
                foreach (var subworldData in config.Gift)
                {
                    totalSubworlds -= subworldData.levelCount;
                    if (totalSubworlds >= 0)
                        _ButterflyTotalSubworlds++;
                }
            }
            
            return _ButterflyTotalSubworlds;
        }
    }

    #endregion

    public int GetCurrentLevelNum()
    {
        // Picks the one-based number from the active scene name. Classic scenes use
        // CurrentAbsLevel, daily and butterfly scenes add 1 to their zero-based index, Halloween
        // scenes ask the Halloween activity data, and any other scene gives -1.
        Scene scene = SceneManager.GetActiveScene();
        int levelNum = -1;
        switch (scene.name)
        {
            case "PlayScene":
                levelNum = CurrentAbsLevel;
                break;
            case "DailyGameScene":
                levelNum = DailyLevelIndex + 1;
                break;
            case "ButterFlyGameScene":
                levelNum = ButterFlyLevelIndex + 1;
                break;
            case "Map":
                levelNum = CurrentAbsLevel;
                break;
            case "ButterFlyGameMap":
                levelNum = ButterFlyLevelIndex + 1;
                break;
            case "Login":
                levelNum = CurrentAbsLevel;
                break;
            case "HalloweenMap":
                levelNum = AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.GetCurrentBQLevelNum();
                break;
            case "HalloweenGameScene":
                levelNum = AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.GetCurrentBQLevelNum();
                break;
        }
        return levelNum;
    }

    #endregion
}
