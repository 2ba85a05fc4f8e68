using UnityEngine;

  /// <summary>

  /// 充值对应的CODE
  /// </summary>
  public enum CodeType
  {
      coins = 0
	  
  }

  /// <summary>
  /// Tells the purchase layer which screen started a purchase.
  /// </summary>
  public enum GDPurchaseScene
  {
      Shop,
      Sale,
  }

/// <summary>
/// How a new dialog deals with the ones already open.
/// </summary>
public enum DialogShow
{
	/// <summary>
	/// 禁止弹出显示其他对话框
	/// </summary>
	DONT_SHOW_IF_OTHERS_SHOWING,
	
	/// <summary>
	/// 覆盖之前的对话框，类似于DialogManager.PopDialogsUntilLast
	/// </summary>
	REPLACE_CURRENT,
	
	/// <summary>
	/// 直接显示，不覆盖之前的对话框
	/// </summary>
	STACK,
	
	/// <summary>
	/// 显示此对话框的前一个对话框，类似于DialogManager.PopDialog
	/// </summary>
	SHOW_PREVIOUS,
	
	/// <summary>
	/// 由于这个窗口太重要，导致必须马上显示在最前，中文名：抢滩
	/// 强制覆盖在当前对话框上，并且下次弹出对话框时会先关闭此对话框
	/// </summary>
	OVER_CURRENT,
}

public enum ButterflyGamePeriod
{
	None,//不处在butterfly游戏中
	ItemInitPeriod,//道具初始化
	PreviewPeriod,//预览块
	InitialButterflyEnterPeriod,//蝴蝶入场
	PlayPeriod,//游戏中
	TriggerPeriod,//消除触发
	BalancePeriod,//消除触发等物理动画结束时，平衡一次
	ButterflyToIconPeriod,//前往目标块
	CheckResultPeriod,//检查结果
	PassLevelPeriod,//关卡完成
	InitNewLevelPeriod,//重新开始
}

public enum HW_LevelBtnState
{
	passed,
	current,	//只在当前关卡
	locked,
	none,
}

public enum BF_LevelBtnState
{
	passed,
	current,	//只在当前关卡
	locked,
	none,
}

/// <summary>
/// 用于WG的提示类型（NormalHint、SpecificHint、MultiHint）/（hint3 可以改定向词、定向hint）
/// </summary>
public enum HintType
{
	None,   //没有type
	NormalHint,
	SpecificHint,
	MultiHint,
}

/// <summary>
/// hint付钱类型 0-花钱 1-打折 2-免费
/// </summary>
public enum HintPayType
{
	COSTCOINS = 0,  //花钱
	SALE = 1,       //打折
	FREE = 2,       //免费
}

public enum BlurType
{
	Blur,
	DisBlur,
	BlurAtOnce,
	DisBlurAtOnce,
}



/// <summary>
/// 商品类型
/// </summary>
public enum IapType
{
	e_Normal = 0,
	e_NoAds = 1,
	e_Promotion = 2,
	e_Promotion_NoAds = 3,
	e_Promotion_HalfHint = 4,
	e_Promotion_FreeHint = 5,
	e_Subscription = 6,
	e_Promotion_1 = 7,
	e_Promotion_2 = 8,
	e_Promotion_3 = 9,
	e_Promotion_4 = 10,
	e_Promotion_5 = 11,
	e_Promotion_6 = 12,
	e_MaxSale = 50,
	e_MoreItemsSale = 51,
	e_PiggyBank = 99,
	e_LimitSale = 100,
	e_GiftPackageActivities=101,
}
