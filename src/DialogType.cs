/// <summary>
/// All dialog kinds. Members have no set numbers, so a new one should go at the end to keep the
/// positions of the others.
/// </summary>
public enum DialogType
{
    Pause,
    Shop,
    HowtoPlay,
    ExtraWord,
    Win,
    rate,
    email,
    Gift,
    ShopSuccess,
    RewardVideoDialog,                  //看广告
    NoAdsOnSaleDialog,                  //折扣弹窗
    DailyRewardDialog,                  //每日等级礼物弹窗
    DailyRewardWinDialog,               //每日胜利弹窗
    DailyRewardCoinDialog,              //金币不足弹窗
    DailyRewardCostLessDialog,          //每日次数用完弹窗
    SettingDialog,                      //设置弹窗
    FBLoginGift,                        //关联FB奖励框
    InviteFriends,                      //邀请FB好友弹窗
    Friends,                            //FB好友列表
    FBSignIn,                           //绑定FB
    PromptForPublishDialog,             //Firebase分享弹窗
    Inbox,                              //Firebase分享消息
    PromotionIphoneX,                   //IphoneX折扣弹窗
    DailyWinDialog,
    StoneDialog,                        //版本修复弹窗
    ShopSuccessDialog,                  //重绘购买成功plus
    AnswerDialog,                       //重绘单词解释
    BackDialog,                         //重绘回退弹窗
    ShareScoreDialog,                   //分享得分
    ShareRankDialog,                    //分享排名
    FBLoginFail,                        //关联FB失败对话框
    PromotionNormal,                    //折扣重绘
    PromotionNoAds,                     //无广告折扣重绘(已废弃，直接转UseNoAdsUse)
    PromotionHalfHint,                  //半价hint折扣重绘(已废弃,改为UseHalfHintUI)
    PromotionFreeHint,                  //8送1折扣重绘(已废弃,改为UseFreeHintUI)
    LimitSale,                          // 倒计时 Special offer
    SpecialOfferGift, // 倒计时 Gift special offer
    SevenDialog,                        //7周年老玩家奖励
    LuckyDialog,                        //七夕华丽的分割彩蛋
    ConsoleDialog,                      //日志
    DailyGiftWheel,                     //daily轮盘反复刷新逻辑界面
    DailySignHelp,                      //DailySign好友同做下，弹出协助窗口
    DailySignHint3Guide,                //第三次hint的时候引导
    ActivityReward,                     //活动奖励框
    MultiHintGuideDialog,               //多hint更改为定向hint的引导
    ActivityCombDesDialog,              //ActivityCombo描述
    ActivityCoinDesDialog,              //活动金币描述
    ActivityLevelDesDialog,             //活动关卡描述
    ActivityHelpDialog,                 //活动帮助框
    WaitDialog, //等待弹窗
    QuitDialog,   // 退出提示窗口
    SubscriptionDialog,                        // 订阅界面
    SubscriptionPrivilegeDialog,        // 订阅特权界面
    ChooseSyncDataDialog,               //存档选择弹窗(进入游戏时)
    ChooseSyncDataTipDialog,            //存档选择二阶tip(进入游戏时)
    SubscriptionSuccessDialog,          // 订阅成功界面
    SelectHowToPlayDialog,              // hint界面的说明界面//替换了原HowToPlayDialog
    ShopPiggyBankDialog,                //shop里的小猪扑满界面
    CommentText,                        //微信传来的评论文字
    PushDialog,                         //弹出push推送相关弹窗(第一阶段)
    PushDisAbleDialog,                  //push推送权限未启用
    PushContinueDialog,                 //（第六阶段）提示push保底老方案不能用了，新方案可以继续
    ShopAccountSuccessDialog,           //绑定成功的大弹窗
    PiggyBankAccountDialog,             //绑定弹窗
    PromoteVideoDialog,                 //进关减分的 视频弹窗
    HintRewardDialog,                   //领分奖励弹窗
    RateGiftDialog,                     //分哈分弹窗
    WinVideoRewardDialog,               // win不足3分弹窗
    SpecialLevelDialog,                 //进度条发光时触发弹窗（改需求加的特殊关卡）
    BonusWordDialog,                    //bonus word
    PiggyBankWinDialog,                 //练习猪扑满不足3分的弹窗
    HowToPlayGoodScoreDialog,           //练习猪扑满好分弹窗
    OldRateDialog,                      //老版评价分享弹窗
    EmailGiftDialog,                    //email邮箱领奖励输入邮箱弹窗
    EmailCodeDialog,                    //email验证邮箱弹窗
    BuyLifeDialog,                      //单词花园的buyLife弹窗
    PromoteSmallDialog,                 //小挽留
    PromoteLargeDialog,                 //大挽留
    ButterflyDialog,                    //单词花园butterfly的弹窗
    GiftLifeDialog,                     //单词花园免费领体力弹窗
    PrivacyPolicyDialog,                //PrivacyPolicy
    WrongWordRewardVideoDialog,         //错词不足3分需要看视频的弹窗
    PiggyBankRewardVideoDialog,         //小猪扑满看广告代替功能
    GiftPackageActivityDialog,          //礼包活动
    WinParentVhildSuitDialog,           //W棋盘模式下的赢的弹窗
    WebDialog,                          //新外链
    HalloweenDialog,                    //Halloween主界面
    HalloweenGiftLifeDialog,            //Halloween分享获得生命
    HalloweenBuyLifeDialog,             //Halloween购买生命
    NoAdsSuccessDialog,                 // NoAds购买成功界面
    TipSyncDataChooseDialog,            //存档选择-修改(TIP2)
    SyncFbFullTipDialog,                //FB存档用光提示
    CollectionCollectedDialog,          //Collection Collected弹窗
    CollectionBuyDialog,                //Collection Buy弹窗
    CollectionDialog,                   //Collection皮肤收集界面
    CollectionGiftDialog,               //Collection每日赠送界面
    consoledialognew,                   //控制台
    SkinPickDialog,                     //Skin选择方块 父节点
    PurchaseSkinSuccessDialog,          // 皮肤购买成功提示窗口
    SkinVideoDialog,                    // Skin弃用弹窗
    LifeFullDialog,                     // 生命体力已满弹窗
    LifeBuyDialog,                      // 购买生命
    LifeCollectShowDialog,              // 生命体力收集展示
    RetryDialog,                        // 用户未连接重试弹窗
    SkinNoConnectedDialog,              // 获取皮肤300星界面
}
