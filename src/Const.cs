/*
 * Collects the game's fixed settings as compile-time constants: grid spacing, coin costs and
 * rewards, life limits, level unlock points, server addresses, asset folder and file names, hint
 * and analytics keys, and a quest-type enum. It holds no state and no logic. Other code reads
 * these values directly. Because most members are `const`, their values are copied into the code
 * that uses them when it is compiled.
 */
using UnityEngine;

/// <summary>
/// Has only `const` and `static` members and no instance state. Its settings are read straight from
/// the type, as in `Const.HINT_COST`.
/// </summary>
public class Const 
 {
	/// <summary>
	/// These three addresses are `static readonly`, not `const`. They are set when the type is
	/// first initialized and are read from the field at run time, not copied into the code that
	/// uses them.
	/// </summary>
	internal static readonly string CODE_CLAIM_GIFT_URL = "http://report.puzzle-api.example/words/insert/checkCode";
    internal static readonly string REPORT_START_URL = "http://report.puzzle-api.example/words/insert/updateLogin";
    internal static readonly string GATHER_EMAIL_URL = "http://report.puzzle-api.example/words/insert/userEmail";
	

	///////// Grid //////////
	public const float CELL_GAP_COEF = 0.02f;
	public const float COL_GAP_COEF = 0.4f;
	
	////////// currency ///////
	public const int DEFAULT_CURRENCY = 200;
	/// <summary>
	/// Three hint costs, rising from 50 to 100 to 280. With DEFAULT_CURRENCY at 200, a new player
	/// can pay for four basic hints (4 × 50 = 200) or two specific hints (2 × 100 = 200). They
	/// cannot yet afford a multi hint.
	/// </summary>
	public const int HINT_COST = 50;
	public const int SPECIFIC_HINT_COST = 100;
	public const int MULTI_HINT_COST = 280;
	
	/// <summary>
	/// Reward amounts, in the same units as DEFAULT_CURRENCY and the hint costs.
	/// </summary>
	public const int PER_STAR_REWARD = 1;
	public const int RATE_REWARD = 25;
	public const int FBLogin_REWARD = 500;
	public const int VIDEO_REWARD = 25;
	public const int EXTRA_WORD_REWARD = 25;
	public const int SUBLEVEL_REWARD = 25;
	
	public const int DAILY_REWARD = 15;

	public const int NUM_SUBWORLD = 5;
	public const int NUM_FIRSTLEVEL = 12;
	public const int NUM_LEVEL = 18;

	/// <summary>
	/// LifeCountInfinity (999) is far above LifeMaxCount (5), so the two values cannot be confused.
	/// </summary>
	public const int LifeMaxCount = 5;
	public const int LifeCountInfinity = 999;
	
    // 蝴蝶飞到的坐标地点消耗的金币
	public const int ButterFlyMoveCoin = 280;
    //南瓜头坐标地点消耗的金币
    public const int HalloweenMoveCoin = 280;
	
	public const int ExtraTarget = 5;
	
	/// <summary>
	/// 解锁Event界面的关数
	/// </summary>
	public const int EventsOpenLevel = 15;

    // 前几天安装需要默认下载广告库的天数
    public const int InstallAppMaxDays = 5;

    // 开启商店 CD 次数
    public const int OpenShopMaxTimes = 30;

    public const int CompleteMaxLevel = 110;

    // App store ID 
    public const string AppName = "com.wordguess.go.wordpuzzle.ios.us.";

    // 默认的上报标签
    public const string DefaultTag = "campaign";
	/// <summary>
	/// 外国词库标签		ABC 分别代表 外国，阿拉伯，印度
	/// </summary>
	public const string WordGroups = "ABC";
	/// <summary>
	/// 默认词库
	/// </summary>
	public const string DefaultWordGroups = "Default";

	/// <summary>
	/// 强制关闭DE 和 FR 的词库
	/// </summary>
	public const bool DEAndFRForceGroup = true;
    /// <summary>
    /// "A" is one of the letters in WordGroups ("ABC"), so this names one of those groups.
    /// </summary>
    public const string DEAndFRForceGroupName = "A";

	public const int AppVersionCodeInEditor = 999;
	public const int RewardVideoResetPerHours = 8; //视频资源恢复每天更新
	public const int SubscriptionRewardMultiHintTime = 6; //订阅成功后赠送的提示次数

	public const string APP_EMAIL = "support@puzzle-app.example";
	public const string FACEBOOKMAINURL = "https://www.facebook.com/434318770297972/";
	public const string APPSTORE_URL = "https://play.google.com/store/apps/details?id=com.connect.crossword.scramble.word.garden.games";

	///////// Downloads //////////
	public const string ServiceURL = "http://cdn.puzzle-images.example/word/puzzlebg/";
	public const string OnLineBundleURL = "http://files.puzzle-cdn.example/wordpuzzle/AssetBundles/";
	public const string OnLinBGURL = "http://online.puzzle-api.example/api/wordMania/onlineimg?platform=android";
	public const string ServerTimeURL = "http://online.puzzle-api.example/api/wordMania/checkCurTime";
    //正式环境初始化配置接口
    public const string OFFICIALURL = "http://online.puzzle-api.example/api/wordMania/initConfig";
    //压力测试接口
    public const string TEXTURL = "http://sandbox.puzzle-api.example/api/wordMania/initConfig";
    //南瓜头图片使用压力测试环境
    public const string HalloweenBGSandBox = "http://sandbox.puzzle-api.example/api/wordMania/activebg";
    //南瓜头图片使用正式环境
    public const string HalloweenBG = "http://online.puzzle-api.example/api/wordMania/activebg";
    //正式环境上报接口
    public const string OFFICIAL_REPORT_WORD_URL = "http://online.puzzle-api.example/api/wordMania/getListWordInit";
    //压力测试接口
    public const string TEXT_REPORT_WORD_URL = "http://sandbox.puzzle-api.example/api/wordMania/getListWordInit";

	/// <summary>
	/// This endpoint and the IAP endpoint below come as an online and a sandbox address with the
	/// same path, like the initConfig and report pairs above. A path change to one should be
	/// repeated in its twin.
	/// </summary>
	public const string NetSurperUrl = "http://online.puzzle-api.example/api/wordMania/initConfigV4";
	public const string NetSurperUrlSandbox = "http://sandbox.puzzle-api.example/api/wordMania/initConfigV4";

	public const string NetIapUrl = "http://online.puzzle-api.example/api/wordMania/parameterInit";
	public const string NetIapUrlSandbox = "http://sandbox.puzzle-api.example/api/wordMania/parameterInit";

    public const string AssetDir = "StreamingAssets";
	/// <summary>
	/// The extension includes its leading dot, so it can be appended straight to a bare name.
	/// </summary>
	public const string ExtName = ".unity3d";
	public const string SubWordIconFolder = "icons";
	public const string SoundBundleFolder = "Sound";
	public const string MusicBundleFolder = "Music";
    public const string ActivitysBundleFolder = "Activitys";
	public const string BackgroundFolder = "bg";
    public const string MapLevelTag = "MapLevel";

    public const string BackgroundEffectFolder = "bgeffect";
    public const string ConfigBundleFolder = "config";
    public const string ConfigFBcache = "fb.jpg";
    ////AddPurchaser addv/////
    public const string ProductTextAsset = "iap_android";
    public const string LocalEffectTextAsset = "bgeffect";
    /// <summary>
    /// A full project path with its extension, given from the project root rather than relative to
    /// a Resources folder.
    /// </summary>
    public const string WordAttatchAssetPath = "Assets/Resources/data/wordlib_en_hard.asset";
    /// <summary>
    /// The two values "local" and "online" are a matched pair of bundle location names.
    /// </summary>
    public  const string assetBundleLocalPath = "local";
    public  const string assetBundleOnlinePath = "online";
    public  const string IapEncryptAssetName = "iapencrypt";
    /// <summary>
    /// 用于解锁全屏上报的显示日常模式的关卡，
    /// </summary>
    public const int DailyUnlockLevel = 31;
    /// <summary>
    /// 词库的父URL
    /// </summary>
    public const string WordBankURL = "http://files.puzzle-cdn.example";

	public const string ServerWordFolderName = "WordCrossy_ABC_Android";
    /// <summary>
    /// Starts and ends with a slash, while WordBankURL ends without one. Joining them gives a
    /// single slash between host and folder.
    /// </summary>
    public const string OnLineActivitysAssetFolder = "/WordCrossyAssets/Android/online/halloween/";
    public const string LocalMainConfigFileName = "AdsConfig";
    public const string LocalActivityConfigFileName = "ActivityConfig";
    public const string LocalButterflyConfigFileName = "butterflyconfig";

    /// <summary>
    /// Evaluates at compile time to 21600 (6 × 60 × 60).
    /// </summary>
    public const int SubscriptionLoopTime = 6 * 60 * 60;

	public const string PrivacyPolicyUrl = "https://sites.google.com/view/wordcrossypp";
	public const string TermsOfServiceUrl = "https://sites.google.com/view/wordcrossytms";
	/// <summary>
	/// 新玩家关卡任务的存钱罐开启关卡
	/// </summary>
	public const int PiggyBankLevel = 4;
	/// <summary>
	/// 老玩家的存钱罐开启关卡
	/// </summary>
	public const int PiggyBankActiveLevel = 13;
    /// <summary>
    /// A suffix and a prefix applied to background names, so they are added at opposite ends of a
    /// name.
    /// </summary>
    public const string BackGroundBlurWorldSuffix = "_b";
    public const string BackGroundFirstWorldPrefix = "1_";
    /// <summary>
    /// Another online and sandbox pair with identical paths.
    /// </summary>
    public const string ECNOMIC_URL_SANDBOX = "http://sandbox.puzzle-api.example/api/wordMania/wordsConfigNs";
    public const string ECNOMIC_URL = "http://online.puzzle-api.example/api/wordMania/wordsConfigNs";
    public const string EconomicTag = "test_price";

    public const string BonusFolder = "extraword";

    // lose result
    public const int DONTWIN = 0;
    /// <summary>
    /// DONTWIN (0), WIN (1) and FAIL (2) are outcome codes and must stay distinct.
    /// </summary>
    public const int WIN = 1;
    public const int FAIL = 2;

    /// <summary>
    /// Each hint kind has two keys, a coin key ("hint1"–"hint3") and a count key
    /// ("hint11"–"hint13"). All six strings must stay distinct.
    /// </summary>
    public const string NormalHintCostCoin = "hint1";
    public const string SpecificHintCostCoin = "hint2";
    public const string MultiHintCostCoin = "hint3";
    public const string NormalHintCostCount = "hint11";
    public const string SpecificHintCostCount = "hint12";
    public const string MultiHintCostCount = "hint13";

    /// <summary>
    /// ADS 统计打点用key值
    /// </summary>
    public const string Rebirth = "Rebirth";
    /// <summary>
    /// The Holiday_ keys are the plain Rebirth and BuyLife keys with a "Holiday_" prefix.
    /// </summary>
    public const string BuyLife = "BuyLife";
    public const string Holiday_Rebirth = "Holiday_Rebirth";
    public const string Holiday_BuyLife = "Holiday_BuyLife";

    // rankPanel loading 图片
    public const float RankPanelWaitloading = 0.2f;
    // UAC Campaign ID
    public static string[] UAC_CampaignID = {
        "981712930","933218056","1057701118", "952562603", "991449248" , "1006287044" , "1045016287" , "1070582628" , "1070547079" , "1332231990"
    };
    /// <summary>
    /// The members take implicit values 0 through 5 in declaration order. Inserting or reordering
    /// members changes the numbers of every member after that point.
    /// </summary>
    public enum EventQuestType
    {
        COIN,
		LEVEL,
		COMBO,
		SCORE,
		BOUNS,
		INVITEDFRIENDS,
    }
}
