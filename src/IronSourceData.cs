/*
 * Holds remote configuration for ads, promotions, business grouping and feature switches, read
 * with Newtonsoft.Json. The constructor gives every string property a default and creates most of
 * the nested config objects. Json.NET builds the object with this constructor and then sets only
 * the properties present in the JSON, so any key the payload omits keeps its default. Most
 * switches and counts are stored as text such as "true" or "60" and must be parsed by the reader.
 * EventShow, QuestShow, DailyQuestShow, ReportProbability, PlayerClickItemTimes and
 * FacebookLoginCoin are typed values.
 */
using Newtonsoft.Json;

public class IronSourceData
{	
	[JsonProperty("WrongTimes")]
	public string WrongTimes { get; set; }   
	
	[JsonProperty("IdleTime")]
	public string IdleTime { get; set; }   
	
	[JsonProperty("GameRewardVideoWaitTime")]
	public string GameRewardVideoWaitTime { get; set; }   
	
	[JsonProperty("GameVideoShowTimes")]
	public string GameVideoShowTimes { get; set; }   
	
	[JsonProperty("ShopRewardVideoWaitTime")]
	public string ShopRewardVideoWaitTime { get; set; }   
	
	[JsonProperty("ShopVideoShowTimes")]
	public string ShopVideoShowTimes { get; set; }   
	
	[JsonProperty("WinRewardVideoWaitTime")]
	public string WinRewardVideoWaitTime { get; set; }   
	
	[JsonProperty("WinVideoShowTimes")]
	public string WinVideoShowTimes { get; set; }   
	
	[JsonProperty("ExtraRewardVideoWaitTime")]
	public string ExtraRewardVideoWaitTime { get; set; }   
	
	[JsonProperty("ExtraVideoShowTimes")]
	public string ExtraVideoShowTimes { get; set; }   

	[JsonProperty("IsShowWordSwipe")]
	public string IsShowWordSwipe { get; set; }
	
	[JsonProperty("TimeLessOnSale")]
	public string TimeLessOnSale  { get; set; }      // 独立促销是否显示 true or false
	
	[JsonProperty("PromotionIphoneX")]
	public string PromotionIphoneX  { get; set; }    // 独立促销全白名单开关 true or false

	[JsonProperty("ShowBanner")]
	public string ShowBanner  { get; set; }    // 横幅全白名单开关 true or false

	[JsonProperty("ShowRecommendation")]
	public string ShowRecommendation  { get; set; }    // 请求推荐来源游戏 true or false
	
	[JsonProperty("BusinessTags")]
	public string BusinessTags  { get; set; }      // 商业化分组
	
	[JsonProperty("UserFreeCondition")]
	public string UserFreeCondition  { get; set; }   // 非以上组 免广告条件
	
	[JsonProperty("CampaignToFreeCondition")]
	public string CampaignToFreeCondition  { get; set; }   // 分组campaign 免广告条件
	
	[JsonProperty("HighiapToCampaign")]
	public string HighiapToCampaign  { get; set; }   // userHighIap 投入campaign条件
	
	[JsonProperty("SuperhighiapToCampaign")]
	public string SuperhighiapToCampaign  { get; set; }    // userSuperHighIap 投入 campaign 条件
	
	[JsonProperty("LowcampaignToFreeCondition")]
	public string LowcampaignToFreeCondition  { get; set; }    // userLowCampaign 免广告条件
	
	[JsonProperty("AppsflyerGroupIdsInDouble1")]
	public string AppsflyerGroupIdsInDouble1 { get; set; }    //用户付费campaign  开门后，出现一个icon，开始加速进度
	
	[JsonProperty("AppsflyerGroupIdsInDouble2")]
	public string AppsflyerGroupIdsInDouble2{ get; set; }    //用户付费campaign  开门后，出现一个icon，开始加速进度
	
	[JsonProperty("RecommendationURL")]
	public string RecommendationURL { get; set; }    // 请求推荐来源游戏清算URL 
	
	[JsonProperty("FileInit")]
	public UpLevelData FileInit { get; set; }	// 初始化加载的文件

	[JsonProperty("OpenDaily")]
	public string OpenDaily { get; set; } // 过期每日任务

	[JsonProperty("PlayerClickItemTimes")]
	public int PlayerClickItemTimes { get; set; } // 新玩家免费使用次数

	/// <summary>
	/// The JSON key is DailyRewardData while the property name starts in lower case; the attribute
	/// ties the two together.
	/// </summary>
	[JsonProperty("DailyRewardData")]
	public DailyRewardData dailyRewardData { get; set; } //每日任务

	/// <summary>
	/// This has no JsonProperty, so Json.NET matches it by its own name. The constructor leaves it
	/// null until a payload or a caller sets it, and the same holds for storeData.
	/// </summary>
	public ChannelAdsList listChannelAdsData { get; set; }  //广告管理器

	[JsonProperty("ShopData")]
	public ShopData ShopData { get; set; }  //商店状态

	[JsonProperty("facebookScoreData")]
	public FacebookScoreData facebookScoreData { get; set; }

	public IapStoreList storeData { get; set; }

	[JsonProperty("DeskImageCircle")]
	public string DeskImageCircle { get; set; }   // 圆形icon头像开关

	[JsonProperty("IsRateGiveCoins")]
	public string IsRateGiveCoins { get; set; }   // rate 赠送金币开关

	[JsonProperty("FacebookPanelPopTimes")]
	public string FacebookPanelPopTimes { get; set; }    // 游戏启动时 facebook登录panel弹出次数

	[JsonProperty("AppsflyerGroupIdsInHighIap")]
	public string AppsflyerGroupIdsInHighIap { get; set; }    //用户付费campaign  开大门后 ，开启 构成 fever进度游戏

	[JsonProperty("AppsflyerGroupIdsInSuperHighIap")]
	public string AppsflyerGroupIdsInSuperHighIap{ get; set; }    //用户付费campaign  开大门后 ，开启 构成 fever进度游戏

	[JsonProperty("AppsflyerGroupIdsInLowCampaign")]
	public string AppsflyerGroupIdsInLowCampaign{ get; set; }    //用户付费campaign  开大门后 ，开启 构成 fever进度游戏

	[JsonProperty("NormalHint")]
	public string NormalHint { get; set; }  //初级hint替换数量

	[JsonProperty("SpecificHint")]
	public string SpecificHint { get; set; }  //稀缺hint替换数量

	[JsonProperty("RankRewardCoins")]
	public string RankRewardCoins { get; set; }  // rank奖励城堡币配置。 54321 & 最高水平用户

	[JsonProperty("ExtraWordData")]
	public ExtraWordData extraWordData { get; set; }  // 放多宝开关

	[JsonProperty("ItemQueue")]
	public string ItemQueue { get; set; }  // 道具显示队列 排序

	[JsonProperty("EmailCode")]
	public EmailCodeConfig EmailCode { get; set; }	// 邮件发送来源配置

	[JsonProperty("EventShow")]
	public bool EventShow { get; set; }	// 活动开关

	[JsonProperty("QuestShow")]
	public bool QuestShow { get; set; }	// 活动入口

	[JsonProperty("DailyQuestShow")]
	public bool DailyQuestShow { get; set; }	// 每日里程碑入口

	[JsonProperty("ReportProbability")]
	public float ReportProbability { get; set; }	// 上报游戏概率

	[JsonProperty("IsShowFaq")]
	public string IsShowFaq { get; set; }	// 是否显示 faq

	[JsonProperty("FacebookLoginCoin")]
	public int FacebookLoginCoin { get; set; }   // 绑定FB金额

	public IronSourceData()
	{
		WrongTimes = "3";
		IdleTime = "30";

		// The four reward-video wait times share one default and the four show counts share
		// another, so every placement starts with equal limits until the server sends different
		// ones.
		GameRewardVideoWaitTime = "60";
		ShopRewardVideoWaitTime = "60";
		WinRewardVideoWaitTime = "60";
		ExtraRewardVideoWaitTime = "60";

		GameVideoShowTimes = "20";
		ShopVideoShowTimes = "20";
		WinVideoShowTimes = "20";
		ExtraVideoShowTimes = "20";

		FacebookPanelPopTimes = "3";
        // Group-id lists are comma-separated text. The high-IAP list and both Double lists default
        // to empty, while the other two start with two entries each.
        AppsflyerGroupIdsInHighIap = "";
        AppsflyerGroupIdsInSuperHighIap = "-10,-20";
        AppsflyerGroupIdsInLowCampaign = "-10,-20";

		// Boolean switches are held as the text "true" or "false". Among the ones set here, only
		// TimeLessOnSale defaults to "true".
		IsShowWordSwipe = "false";
		
		TimeLessOnSale = "true";
		PromotionIphoneX = "false";
		OpenDaily = "false";
		ShowBanner = "false";
		ShowRecommendation = "false";

		// Each condition is a run of semicolon-terminated name:value pairs over the same three
		// names. For example, the high-IAP rule here reads level 150, installDays 7 and
		// openShopTimes 40.
		HighiapToCampaign = "level:150;installDays:7;openShopTimes:40;";		//userHighIap 投入 campaign 条件
		SuperhighiapToCampaign = "level:610;installDays:30;openShopTimes:150;"; 	/// userSuperHighIap 投入campaign 条件
		UserFreeCondition = "level:110;installDays:5;openShopTimes:30;"; 		/// 非以上分组用户免广告条件
		CampaignToFreeCondition = "level:70;installDays:3;openShopTimes:20;";	//投入后 誰也不是 5组 的免广告条件  以及其他组 统一免广告条件 
		// The low-campaign rule starts out equal to CampaignToFreeCondition, but the two are
		// separate settings and the server can change either one alone.
		LowcampaignToFreeCondition = "level:70;installDays:3;openShopTimes:20;";/// userLowCampaign免广告条件
				
		// Each group is name:low,high followed by a semicolon, so pay_mid spans 15 to 40. Adjacent
		// groups share their bounds, which means the reader's comparison decides which group gets
		// an edge value.
		BusinessTags = "pay_low:0,15;pay_mid:15,40;pay_high:40,99999;";		/// 商业化中内签分组 
		RecommendationURL = "https://itunes.apple.com/app/id0000000000?mt=8";
		// Nested sections are created here so that code reading them before a payload arrives gets
		// an object rather than null.
		FileInit = new UpLevelData();
		dailyRewardData = new DailyRewardData();
		ShopData = new ShopData();
		facebookScoreData = new FacebookScoreData();
		extraWordData = new ExtraWordData();


		DeskImageCircle = "false";
		IsRateGiveCoins = "false";

		// Hint counts are numeric text that the reader must parse, while PlayerClickItemTimes is a
		// real int.
		this.NormalHint = "50";
		this.SpecificHint = "100";
		this.PlayerClickItemTimes = 999;

		// Eight entries separated by '|', each made of two numbers joined by ':'.
		RankRewardCoins = "3:10|3:7|3:5|3:3|3:2|3:1|1:2|6:1";
		// Three orderings separated by '|', each a comma list of the same three numbers in a
		// different order.
		ItemQueue = "123,125,124|124,123,125|125,124,123";
		EmailCode = new EmailCodeConfig();

		AppsflyerGroupIdsInDouble1 = "";
        AppsflyerGroupIdsInDouble2 = "";

		// Unlike the text switches above, these three are real bools and all default to on.
		EventShow = true;
		QuestShow = true;
		DailyQuestShow = true;

		ReportProbability = 0.3f;
		IsShowFaq = "false";

        FacebookLoginCoin = 50;
	}

}
