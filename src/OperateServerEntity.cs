/*
 * Plain data holders for remote ad and economy settings. Ad settings are kept as strings, so
 * levels, counts, hours and wait times all arrive as text, and ChannelAdsData groups the
 * interstitial and reward video settings under one channel. EconomicData carries the coin amounts
 * for each hint type and for the two move types, and its constructor defaults stay in place for
 * any field that Json.NET leaves unset.
 */
using UnityEngine;

public class ChannelAdsData
{
    public string id;//store包名
    public string channelKey;//热更渠道key
    public string BannerBeginLevel;//展示横幅条件关卡

    public string GameVideoOpenOrClose;

    public ChannelInterstitialData interstitialData;
    public ChannelRewardVideoData rewardVideoData;
}

public class ChannelInterstitialData
{
    public string ShopOpenTimes;//插屏广告的添加在打开商店的时候限制出现万次点击

    public string BeginLevel;//开启关卡

    public string ShowTimes;//次数

    public string CompelteWaitTime;//点击关闭插屏广告按钮后等待时间
}

public class ChannelRewardVideoData
{
    public string BeginLevel;//游戏视频结束的条件 <=xlevel 就切换游戏视频，如果本次所有视频都为空，则切换为奖励视频
    public string GameVideoBeginLevel;

    public string CycleHours;//	刷新时长 单位/小时  每隔多少小时刷新广告池中的视频广告

    public string MaxCounts;//	最大次数  每个周期（上个刷新时刻到下个刷新时刻的最大次数）
    public string GameRewardVideoWaitTime;//游戏内奖励视频倒计时等待时间

    public string WinRewardVideoWaitTime;//过关视频等待时间
    public string ExtraRewardVideoWaitTime;//额外奖励视频等待时间
    public string ShopRewardVideoWaitTime;//商店内奖励视频等待时间
}

//配置：加币&钻石 ads
public class EconomicData
{
    public EconomicData()
    {
        // Default hint amounts rise from 50 to 100 to 280; both move amounts default to 280 and
        // RewardVideoRatio defaults to 1.
        NormalHint = 50;
        SpecificHint = 100;
        MultiHint = 280;
        RewardVideoRatio = 1f; 
        ProductHintIndex = 0;
        ButterflyMoveCoin = 280;
        HalloweenMoveCoin = 280;
    }
    public int NormalHint { get; set; }
    public int SpecificHint { get; set; }
    public int MultiHint { get; set; }
    public float RewardVideoRatio { get; set; }
    public int ProductHintIndex { get; set; }
    public int ButterflyMoveCoin { get; set; }
    public int HalloweenMoveCoin { get; set; }
}



//{ "code":0, "msg":null, "source":0,
// "data":
//{ "tid":"1","gid":"3", 
//"data":"{"NormalHint":"50","SpecificHint":100,"MultiHint":280,"RewardVideoRatio":1.0,ProductHintIndex:0,IAPRestoreType:2}"
// },

// "time":null, "sign":null}

public class EconomicServerEntities
{
    public string tid;
    public string gid;
    /// <summary>
    /// Holds the settings as a JSON string, as the sample above shows, rather than as a nested
    /// object.
    /// </summary>
    public string data;
    public int code;
    //{ { "id":1, "gid":"1", "tid":"3", "desc":"Settings", "data":{"NormalHint":"50","SpecificHint":100,"MultiHint":280,"RewardVideoRatio":1.0,ProductHintIndex:0,IAPRestoreType:2} } }
}
