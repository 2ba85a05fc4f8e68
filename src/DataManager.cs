/*
 * Holds every game data model in a private field behind a property that creates and initializes it
 * on first access, so callers get a ready instance whether or not startup has run. Init is a
 * startup coroutine that eagerly builds most models in a fixed order. Between groups it yields
 * CUtils.SetLoadText with rising progress values, and it skips any model already created by an
 * earlier property read. WordData, ProcessData, FireBaseData, EconomicData, SkinData and BonusData
 * are only ever created lazily. GetGameLevel chooses between the base and attached word libraries
 * from business config and level state, and player prefs are saved on focus changes and on quit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using BetaLog;
using UnityEngine;


/// <summary>
/// 所有数据存储类
/// </summary>
public class DataManager : MonoBehaviour
{
    /// <summary>
    /// 初始化数据以及game中所有数据模型的数据初始化，必须在startup阶段去做
    /// </summary>
    public IEnumerator Init()
    {
        // The null checks stop a model already built through its property from being created and
        // initialized a second time.
        if (m_CurrentActivityData == null)
        {
            m_CurrentActivityData = new CurrentActivityData();
            m_CurrentActivityData.Initilize();
        }
        if (m_BusinessData == null)
        {
            m_BusinessData = new BusinessData();
            m_BusinessData.Initilize();
        }
        if (m_PurchaseData == null)
        {
            m_PurchaseData = new PurchaseData();
            m_PurchaseData.Initilize();
        }
        // Progress values rise through 8, 13, 20, 25, 30, 35 and 38 as groups finish; the models
        // created after 38 get no further progress update.
        yield return CUtils.SetLoadText(8);

        if (m_PlayerData == null)
        {
            m_PlayerData = new PlayerData();
            m_PlayerData.Initilize();
        }

        yield return CUtils.SetLoadText(13);

        if (m_SkillData == null)
        {
            m_SkillData = new SkillData();
            m_SkillData.Initilize();
        }

        yield return CUtils.SetLoadText(20);

        if (m_LevelData == null)
        {
            m_LevelData = new LevelData();
            m_LevelData.Initilize();
        }

        yield return CUtils.SetLoadText(25);

        if (m_AdData == null)
        {
            m_AdData = new AdvertisementData();
            m_AdData.Initilize();
        }
        yield return CUtils.SetLoadText(30);

        if (m_CurrencyData == null)
        {
            m_CurrencyData = new CurrencyData();
            m_CurrencyData.Initilize();
        }
        yield return CUtils.SetLoadText(35);

        if (m_PiggyBankData == null)
        {
            m_PiggyBankData = new PiggyBankData();
            m_PiggyBankData.Initilize();
        }
        yield return CUtils.SetLoadText(38);

        if (m_GatherData == null)
        {
            m_GatherData = new GatherData();
            m_GatherData.Init();
        }
        if (m_RankData == null)
        {
            m_RankData = new RankData();
            m_RankData.Init();
        }
        if (m_ScoreData == null)
        {
            m_ScoreData = new ScoreData();
            m_ScoreData.Initilize();
        }

        if (m_sliderData == null)
        {
            m_sliderData = new SliderData();
            m_sliderData.Init();
        }

        if (m_ButterflyData == null)
        {
            m_ButterflyData = new ButterflyData();
            m_ButterflyData.Initilize();
        }

        if (m_PropStatisticsData == null)
        {
            m_PropStatisticsData = new PropStatisticsData();
            m_PropStatisticsData.Initilize();
        }

        if (m_LocalInfo == null)
        {
            // LocalInfo is only constructed, with no Initilize call, both here and in its
            // property.
            m_LocalInfo = new LocalInfo();
        }

        if(m_bigActivitysData == null)
        {
            m_bigActivitysData = new BigActivitysData();
            // BigActivitysData is given this manager in Init, both here and in its property.
            m_bigActivitysData.Init(this);
        }
    }
    /// <summary>
    /// 玩家词库信息
    /// </summary>
    public WordData WordData
    {
        get
        {
            // WordData is not created by Init; its libraries are first built when GetGameLevel or
            // another caller reads this property.
            if (m_WordData == null)
            {
                m_WordData = new WordData();
                m_WordData.Initilize();
            }
            return m_WordData;
        }
    }

    private WordData m_WordData;
    /// <summary>
    /// 玩家当前活动数据
    /// </summary>
    public CurrentActivityData CurrentActivityData
    {
        get
        {
            if (m_CurrentActivityData == null)
            {
                m_CurrentActivityData = new CurrentActivityData();
                m_CurrentActivityData.Initilize();
            }
            return m_CurrentActivityData;
        }
    }

    CurrentActivityData m_CurrentActivityData;

    public BigActivitysData BigActivitysdata
    {
        get
        {
            if(m_bigActivitysData == null)
            {
                m_bigActivitysData = new BigActivitysData();
                m_bigActivitysData.Init(this);
            }
            return m_bigActivitysData;
        }
    }
    BigActivitysData m_bigActivitysData;

    /// <summary>
    /// 玩家积攒成语信息
    /// </summary>
    public GatherData GatherData
    {
        get
        {
            if (m_GatherData == null)
            {
                m_GatherData = new GatherData();
                m_GatherData.Init();
            }
            return m_GatherData;
        }
    }
    GatherData m_GatherData;


    /// <summary>
    /// 排行榜信息
    /// </summary>
    public RankData RankData
    {
        get
        {
            if (m_RankData == null)
            {
                m_RankData = new RankData();
                m_RankData.Init();
            }
            return m_RankData;
        }
    }
    RankData m_RankData;

    /// <summary>
    /// SourceData, NetData, ListBackgroundData, ListBackgroundEffectData and IapData are plain
    /// properties with no lazy creation, so they read null until some caller assigns them.
    /// </summary>
    public  IronSourceData SourceData { get; set; }
    /// <summary>
    /// 废弃代码，不要用
    /// </summary>
    private ReportWordData _reportWordData = null; //废弃代码,不要用
    public ReportWordData ReportWordData
    {
        get
        {
            if (_reportWordData == null)
            {
                _reportWordData = new ReportWordData();
            }
            return _reportWordData;
        }
        // The setter accepts null, after which the next read builds a new empty instance.
        set
        {
            _reportWordData = value;
        }
    }

   



    public NetSuperData NetData
    {
        get;
        set;
    }

    public OnlineBackgroundList ListBackgroundData
    {
        get;
        set;
    }

    /// <summary>
    /// 背景特效
    /// </summary>
    public LocalBackgroundEffectList ListBackgroundEffectData
    {
        get;
        set;
    }

    /// <summary>
    /// 玩家买点数据
    /// </summary>
    public PurchaseData ShopData
    {
        get
        {
            // Backed by m_PurchaseData, the same field Init fills; BusinessConfigManager writes
            // ServerProductList through this property.
            if (m_PurchaseData == null)
            {
                m_PurchaseData = new PurchaseData();
                m_PurchaseData.Initilize();
            }

            return m_PurchaseData;
        }
    }
    PurchaseData m_PurchaseData;

    /// <summary>
    /// 玩家信息
    /// </summary>
    public PlayerData PlayerData
    {
        get
        {
            if (m_PlayerData == null)
            {
                m_PlayerData = new PlayerData();
                m_PlayerData.Initilize();
            }
            return m_PlayerData;
        }
    }
    PlayerData m_PlayerData;


    LocalInfo m_LocalInfo;

    /// <summary>
    /// 本地信息，因为某些特殊需求，不能放在playerprefs里面，所以需要拷贝一份存储
    /// </summary>
    public LocalInfo Localinfo
    {
        get
        {
            if (m_LocalInfo == null)
            {
                m_LocalInfo = new LocalInfo();
            }
            return m_LocalInfo;
        }
    }

    /// <summary>
    /// 得分数据
    /// </summary>
    public ScoreData ScoreData
    {
        get
        {
            if (m_ScoreData == null)
            {
                m_ScoreData = new ScoreData();
                m_ScoreData.Initilize();
            }
            return m_ScoreData;
        }
    }

    private ScoreData m_ScoreData;



    private BusinessData m_BusinessData;

    public BusinessData BusinessData
    {
        get
        {
            // BusinessData carries the player tag, business URLs, request state and ConfigData
            // read by BusinessConfigManager and GetGameLevel.
            if (m_BusinessData == null)
            {
                m_BusinessData = new BusinessData();
                m_BusinessData.Initilize();
            }
            return m_BusinessData;
        }
    }

    /// <summary>
    /// 玩家游戏中间状态信息
    /// </summary>
    public LevelData LevelData
    {
        get
        {
            if (m_LevelData == null)
            {
                m_LevelData = new LevelData();
                m_LevelData.Initilize();
            }
            return m_LevelData;
        }
    }

    private LevelData m_LevelData;

    public SkillData SkillData
    {
        get
        {
            if (m_SkillData == null)
            {
                m_SkillData = new SkillData();
                m_SkillData.Initilize();
            }
            return m_SkillData;
        }
    }

    SkillData m_SkillData;

    public AdvertisementData AdData
    {
        get
        {
            if (m_AdData == null)
            {
                m_AdData = new AdvertisementData();
                m_AdData.Initilize();
            }
            return m_AdData;
        }
    }

    AdvertisementData m_AdData;

    public CurrencyData CurrencyData
    {
        get
        {
            if (m_CurrencyData == null)
            {
                m_CurrencyData = new CurrencyData();
                m_CurrencyData.Initilize();
            }
            return m_CurrencyData;
        }
    }

    CurrencyData m_CurrencyData;

    public ProcessData ProcessData
    {
        get
        {
            // Created only on first access; Init does not touch it.
            if (m_processdata == null)
            {
                m_processdata = new ProcessData();
                m_processdata.Initilize();
            }
            return m_processdata;
        }
    }

    ProcessData m_processdata;

    public FireBaseData FireBaseData
    {
        get
        {
            // Created only on first access; Init does not touch it.
            if (m_firebasedata == null)
            {
                m_firebasedata = new FireBaseData();
                m_firebasedata.Initilize();
            }
            return m_firebasedata;
        }
    }

    FireBaseData m_firebasedata;



    public PiggyBankData PiggyBankData
    {
        get
        {
            if (m_PiggyBankData == null)
            {
                m_PiggyBankData = new PiggyBankData();
                m_PiggyBankData.Initilize();
            }
            return m_PiggyBankData;
        }
    }

    PiggyBankData m_PiggyBankData;



    /// <summary>
    /// 动态难度的测试接口
    /// </summary>
    /// <param name="worldIndex"></param>
    /// <param name="subWorldIndex"></param>
    /// <param name="levelIndex"></param>
    /// <returns></returns>
    public ClassicGameLevel GetGameLevel(int worldIndex, int subWorldIndex, int levelIndex)
    {
        // Reset on every call, so IsDynamicLevel is true only when this call returns a level from
        // the attached library.
        AppFacade.Instance.GetDataManager().LevelData.IsDynamicLevel = false;
        // Without a user config or its difficulty settings, the base library is used and the level
        // type is forced to Easy.
        if (BusinessData.ConfigData == null || BusinessData.ConfigData.GetCurrentUserConfig() == null ||BusinessData.ConfigData.LevelDifficultyConfig == null)
        {
            BetaLog.Log.Info("用户分层数据空，加载默认关卡", null);
            LevelData.CurrentLevelType = LevelData.LevelType.Easy;
            return WordData.wordLib.GetGameLevel(worldIndex, subWorldIndex, levelIndex);
        }

        // Also falls back to the base library and Easy when no attached library is loaded.
        if (WordData.AttatchWordLib == null)
        {

            BetaLog.Log.Info("动态关卡数据空，加载默认关卡", null);
            LevelData.CurrentLevelType = LevelData.LevelType.Easy;
            return WordData.wordLib.GetGameLevel(worldIndex, subWorldIndex, levelIndex);
        }

        switch (LevelData.CurrentLevelType)
        {
            case LevelData.LevelType.Default:

                // Default switches to the attached library when the balance reaches
                // LevelDifficultyAdjustCoins and at least LevelDifficultyAdjustIndex levels were
                // unlocked since DynamicLevel. For example, a balance of 500 against 300 required
                // coins, with unlock level 40 and DynamicLevel 25, gives a gap of 15, which passes
                // an index of 10.
                if (CurrencyData.CurrentBalance >= BusinessData.ConfigData.LevelDifficultyConfig.LevelDifficultyAdjustCoins
                    && (LevelData.CurrentAbsUnlockLevel - LevelData.DynamicLevel) >= BusinessData.ConfigData.LevelDifficultyConfig.LevelDifficultyAdjustIndex)
                {
                    ClassicGameLevel level = WordData.AttatchWordLib.GetGameLevel(worldIndex,subWorldIndex,levelIndex);
                    if (level != null)
                    {
                        BetaLog.Log.Info("第一次进入动态关卡", null);
                        // DynamicLevel records the unlock level at which a dynamic level was
                        // served; it is the base for the next gap check.
                        LevelData.DynamicLevel = LevelData.CurrentAbsUnlockLevel;
                        LevelData.CurrentLevelType = LevelData.LevelType.Hard;
                        AppFacade.Instance.GetDataManager().LevelData.IsDynamicLevel = true;
                        return level;
                    }
                }
                break;
            case LevelData.LevelType.Easy:
                // Easy returns the base library level directly without changing the type; nothing
                // in this method moves Easy back to Default or Hard.
                return WordData.wordLib.GetGameLevel(worldIndex, subWorldIndex, levelIndex);
            case LevelData.LevelType.Hard:
                // Hard keeps serving attached-library levels while they exist; a null level falls
                // through to Easy below.
                ClassicGameLevel hardlevel = WordData.AttatchWordLib.GetGameLevel(worldIndex, subWorldIndex, levelIndex);
                if (hardlevel != null)
                {
                    BetaLog.Log.Info("再次进入动态关卡", null);
                    LevelData.DynamicLevel = LevelData.CurrentAbsUnlockLevel;
                    LevelData.CurrentLevelType = LevelData.LevelType.Hard;
                    AppFacade.Instance.GetDataManager().LevelData.IsDynamicLevel = true;
                    return hardlevel;
                }
                break;
            default:
                break;
        }
        // Reached when Default fails its thresholds or finds no attached level, or when Hard finds
        // none; the type becomes Easy.
        LevelData.CurrentLevelType = LevelData.LevelType.Easy;
        return WordData.wordLib.GetGameLevel(worldIndex, subWorldIndex, levelIndex);
    }

    public string GetMaxPriceIapItem()
    {
        // Returns null when no user config is loaded but an empty string when no purchased key
        // matches a server product, so callers can tell the two cases apart.
        if (BusinessData.ConfigData == null || BusinessData.ConfigData.GetCurrentUserConfig() == null)
        {
            return null;
        }

        Dictionary<string, IapServerPruduct> serverPrudoctList = AppFacade.Instance.GetDataManager().ShopData.ServerProductList;
        IapServerPruduct service = null;

        // Walks the purchased item keys in dictionary order and keeps the last one that exists in
        // the server product list; that product's id is returned.
        foreach (string key in ShopData.PurchasedItems.Keys)
        {
            if (serverPrudoctList.ContainsKey(key))
            {
                IapServerPruduct temp = serverPrudoctList[key];
                if (service == null)
                {
                    service = temp;
                }

                service = temp;
            }
        }

        if (service == null)
        {
            return string.Empty;
        }
        
        return service.id;
    }

    private IapEncryptData m_IapEncryptData;
    public IapEncryptData IapEncryptData
    {
        get
        {
            // Returns an empty instance rather than null before BusinessConfigManager assigns
            // loaded data.
            if (m_IapEncryptData == null)
            {
                m_IapEncryptData = new IapEncryptData();
            }

            return m_IapEncryptData;
        }
        set
        {
            m_IapEncryptData = value;
        }
    }

    public NetIapData IapData
    {
        get;
        set;
    }
    private void OnApplicationFocus(bool focus)
    {
        // Saves on both gaining and losing focus, as well as on quit.
        CPlayerPrefs.Save();
    }

    private void OnApplicationQuit()
    {
        CPlayerPrefs.Save();
    }

    #region 新引导配置
    SliderData m_sliderData;
    /// <summary>
    /// 轮次数据
    /// </summary>
    public SliderData sliderData
    {
        get
        {
            if(m_sliderData == null)
            {
                m_sliderData = new SliderData();
                m_sliderData.Init();
            }
            return m_sliderData;
        }
    }
    #endregion

    #region 蝴蝶
    ButterflyData m_ButterflyData;

    public ButterflyData ButterflyData
    {
        get
        {
            if (m_ButterflyData == null)
            {
                m_ButterflyData = new ButterflyData();
                m_ButterflyData.Initilize();
            }
            return m_ButterflyData;
        }
    }

    #endregion

    #region 道具使用统计
    PropStatisticsData m_PropStatisticsData;
    /// <summary>
    /// 道具使用记录
    /// </summary>
    public PropStatisticsData PropStatisticsData
    {
        get
        {
            if (m_PropStatisticsData == null)
            {
                m_PropStatisticsData = new PropStatisticsData();
                m_PropStatisticsData.Initilize();
            }
            return m_PropStatisticsData;
        }
    }

    #endregion

    #region 经济系统数据
    private EconomicData m_EconomicData;
    public EconomicData EconomicData
    {
        get
        {
            if (m_EconomicData == null)
            {
                // Constructed with no initialization call and never created by Init.
                m_EconomicData = new EconomicData();
            }
            return m_EconomicData;
        }
    }

    SkinData m_skinData;
    public SkinData SkinData
    {
        get
        {
            if (m_skinData == null)
            {
                // Created only on first access; Init does not create it.
                m_skinData = new SkinData();
                m_skinData.Initilize();
            }
            return m_skinData;
        }
    }

    BonusData m_BonusData;
    public BonusData BonusData
    {
        get
        {
            if(m_BonusData == null)
            {
                // The setter may replace the instance; assigning null makes the next read create
                // an empty one.
                m_BonusData = new BonusData();
            }
            return m_BonusData;
        }

        set
        {
            m_BonusData = value;
        }
    }
    #endregion
}
