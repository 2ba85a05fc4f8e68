/*
 * Holds the skin-bundle manifest and a set of plain settings types for ads, store, rewards, daily
 * sign-in, level difficulty and rating prompts. SkinResouresManifest keeps a version number and a
 * list of per-theme entries. It fills itself either from a file through XUtils.ReadFromFile or
 * from text fetched by the download manager, and it answers lookups by theme name. UserConfigData
 * wraps a single UserConfig and exposes each of its sections, returning null for all of them until
 * SetUserConfigData has been called. The other classes only hold fields, apart from
 * UserConfigDailySign, which builds a start time.
 */
using System;
using UnityEngine;

public class SkinResouresManifest
{
    /// <summary>
    /// Stored by WwwLoad and called from OnLocalCallback after parsing; only the most recent
    /// callback is kept.
    /// </summary>
    Action<SkinResouresManifest> callback;
    uint m_Version;
    System.Collections.Generic.List<SkinResourcesManifestData> m_Data;

    public SkinResouresManifest()
    {
        m_Data = new System.Collections.Generic.List<SkinResourcesManifestData>();
    }
    public uint Version {
        get {
            return m_Version;
        }
        set {
            m_Version = value;
        }
    }

    /// <summary>
    /// The getter recreates the list if it was set to null, so the lookups below can read
    /// Data.Count without a null check; IsNewVersion still reads m_Data directly and can see null.
    /// </summary>
    public System.Collections.Generic.List<SkinResourcesManifestData> Data {
        get {
            if(m_Data == null)
            {
                m_Data = new System.Collections.Generic.List<SkinResourcesManifestData>();
            }
            return m_Data;
        }
        set {
            m_Data = value;
        }
    }

    /// <summary>
    /// Appends without checking for an entry with the same theme, so duplicates can exist and every
    /// lookup returns the first match.
    /// </summary>
    public void Add(string skinName, SkinResourcesManifestData data)
    {
        m_Data.Add(data);
    }


    /// <summary>
    /// Compares the full ThemeName, unlike the bundle and version lookups below, which compare only
    /// the part before the first '/'; returns the first match or null.
    /// </summary>
    public SkinResourcesManifestData GetDataBySkinName(string skinname)
    {
        for(int i = 0 ; i < Data.Count ; i++)
        {
            if(Data[i].ThemeName.Equals(skinname))
            {
                return Data[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Reads into a fresh instance and copies its version and list into this one only on success,
    /// so a failed read leaves the current contents untouched; the list reference is shared, not
    /// copied.
    /// </summary>
    public bool Load(string file_name)
    {
        SkinResouresManifest mainfest = null;
        bool result = XUtils.ReadFromFile(ref mainfest, file_name);
        if (result)
        {
            Version = mainfest.Version;
            Data = mainfest.Data;
        }
        return result;
    }

    /// <summary>
    /// Asynchronous counterpart to Load: the text arrives in OnLocalCallback, which updates this
    /// instance before invoking the callback.
    /// </summary>
    public void WwwLoad(string file_name , Action<SkinResouresManifest> callback)
    {
        this.callback = callback;
        AppFacade.Instance.GetDownloadManager().GetString(file_name, OnLocalCallback);
    }

    void OnLocalCallback(string text, System.Collections.Generic.Dictionary<string, string> responseHeaders) {
        // Drops a leading U+FEFF byte order mark (65279) so the parser starts at the first real
        // character.
        if(text.Length > 0 && text[0] == 65279)
        {
            text = text.Substring(1 , text.Length - 1);
        }
        SkinResouresManifest mainfest = new SkinResouresManifest();
        XUtils.ReadFromString(ref mainfest, text);  
        // There is no success flag here, unlike Load: this instance takes whatever the parse
        // produced (an empty manifest when the text does not parse), and the callback receives
        // the parsed manifest rather than this one.
        Version = mainfest.Version;
        Data = mainfest.Data;

        if(callback != null)
        {
            callback(mainfest);
        }
    }

    public bool Save(string file_name)
    {
        return XUtils.WriteToFile(this, file_name);
    }

    /// <summary>
    /// True only when both lists exist and this version is strictly greater; for example 5 against
    /// 3 gives true, and 4 against 4 gives false.
    /// </summary>
    public bool IsNewVersion(SkinResouresManifest other)
    {
        if(m_Data == null || other.m_Data == null)
        {
            return false;
        }

        if (Version > other.Version)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Matches on the theme name up to the first '/', so an entry named "Forest/hd" answers a
    /// request for "Forest"; entries with a null ThemeName are skipped, and null means nothing
    /// matched.
    /// </summary>
    public string[] GetBundlesNameBySkinName(string skinName)
    {
        for (int i = 0 ; i < Data.Count ; i++)
        {
            if (Data[i].ThemeName != null)
            {
                string themeName = Data[i].ThemeName.Split ('/')[0];
                if (skinName.Equals (themeName))
                {
                    return Data[i].GetBundlesName ();
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Uses the same prefix match; returning 0 for no match makes an unknown skin look the same as
    /// an entry whose bundles total zero.
    /// </summary>
    public ulong GetBundlesTotalSizeBySkinName(string skinName)
    {
        for (int i = 0 ; i < Data.Count ; i++)
        {
            string themeName = Data[i].ThemeName.Split('/')[0];
            if (skinName.Equals(themeName))
            {

                return Data[i].GetBundlesTotalSize ();
            }
        }
        return 0;
    }

    /// <summary>
    /// Uses the same prefix match; null means no theme matched.
    /// </summary>
    public ulong[] GetBundlesSizeBySkinName(string skinName)
    {
        for (int i = 0 ; i < Data.Count ; i++)
        {
            string themeName = Data[i].ThemeName.Split('/')[0];
            if (skinName.Equals(themeName))
            {
                return Data[i].GetBundlesSize ();
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the matched entry's own Version, not the manifest's, or 0 when nothing matches.
    /// </summary>
    public uint GetVersionBySkinName(string skinName)
    {
        for (int i = 0 ; i < Data.Count ; i++)
        {
            if (Data[i].ThemeName != null)
            {
                string themeName = Data[i].ThemeName.Split('/')[0];
                if (skinName.Equals(themeName))
                {
                    return Data[i].Version;
                }
            }

        }

        return 0;
    }

    /// <summary>
    /// 检查皮肤列表
    /// </summary>
    public bool CheckSkinListWithName(string name)
    { 
        // Needs an exact match on the full name and skips entries without a ThemeName.
        bool result = false;
        for (int i = 0 ; i < Data.Count ; i++)
        {
            if (Data[i].ThemeName != null && Data[i].ThemeName.Equals (name))
            {
                result = true;
                break;
            }
        }

        return result;
    }

    public SkinResourcesManifestData GetSkinDataByThemeName (string name)
    {
        SkinResourcesManifestData skinData = null;
        for (int i = 0; i < Data.Count; i++)
        {
            if (Data[i].ThemeName.Equals(name))
            {
                skinData = Data[i];
                break;
            }
        }
        return skinData;
    }

    /// <summary>
    /// Walks theme ids from 1 to GD.GetThemeCount() inclusive. Each id serves both as a one-based index
    /// into Data and, through GD.ThemeDataById, as the way to find an entry by its unityId. When the
    /// indexed item's ThemeQuality equals the requested quality, the name lookup's result is added,
    /// and that result is null if no entry has that name.
    /// </summary>
    public System.Collections.Generic.List<SkinResourcesManifestData> GetSkinListByQuality(SKinResourcesQuality quality)
    {
        System.Collections.Generic.List<SkinResourcesManifestData> skinList = new System.Collections.Generic.List<SkinResourcesManifestData>();
        for(int nThemeId = 1; nThemeId <= GD.GetThemeCount(); nThemeId++)
        {
            if(Data[nThemeId - 1].ThemeQuality == (uint)quality)
            {
                SkinResourcesManifestData skinData = GetSkinDataByThemeName(GD.ThemeDataById(nThemeId).unityId.ToString());
                skinList.Add(skinData);
            }
        }

        return skinList;
    }
}

/// <summary>
/// 用户等级下的配置表:广告 充值项等等
/// </summary>
public class UserConfigData
{
    /// <summary>
    /// Null until SetUserConfigData runs; every section property reads it through
    /// GetCurrentUserConfig and returns null in that state.
    /// </summary>
    private UserConfig _userLevelConfigData;
    public void Initilize()
    {
        
    }


    public UserConfig GetCurrentUserConfig()
    {
        return _userLevelConfigData;
    }

    /// <summary>
    /// 获取广告配置
    /// </summary>
    public UserConfigADs ADsConfig
    {
        get {
            UserConfig config = GetCurrentUserConfig();
            if (config == null)
            {
                return null;
            }
            return config.ConfigADs;
        }
    }

    /// <summary>
    /// 获取 物品列表的配置
    /// </summary>
    public IapStore IapStore
    {

        get {
            UserConfig config = GetCurrentUserConfig();
            if (config == null)
            {
                return null;
            }
            return config.ConfigStoreData;   
        }
    }

    public UserConfigGiftReward RewardConfig
    {
        get{
            UserConfig config = GetCurrentUserConfig();
            if (config == null)
            {
                return null;
            }
            return config.ConfigGiftReward;
        }
    }

    public UserConfigLevelDifficulty LevelDifficultyConfig
    {
        get{
            UserConfig config = GetCurrentUserConfig();
            if (config == null)
            {
                return null;
            }
            return config.ConfigLevelDifficulty;
        }
    }

    public ConfigRateDialog ConfigRateDialog
    {
        get{
            UserConfig config = GetCurrentUserConfig();
            if (config == null)
            {
                return null;
            }
            return config.ConfigRateDialog;
        }
    }



    /// <summary>
    /// Stores the config and at once passes hintDouble to its store data, so both config and
    /// config.ConfigStoreData must be non-null.
    /// </summary>
    public void SetUserConfigData(UserConfig config,int hintDouble)
    {
        _userLevelConfigData = config;
        _userLevelConfigData.ConfigStoreData.ConvertIapType(hintDouble);
    }

    /// <summary>
    /// Runs the conversion again on the stored store data; SetUserConfigData must have been called
    /// first.
    /// </summary>
    public void ConvertIapType(int hintDouble)
    {
        _userLevelConfigData.ConfigStoreData.ConvertIapType(hintDouble);
    }
}

/// <summary>
/// Holds the config sections, one for each section property of UserConfigData.
/// </summary>
public class UserConfig
{
    public string ConfigName;
    /// <summary>
    /// 广告配置
    /// </summary>
    public UserConfigADs ConfigADs;

    /// <summary>
    /// Store 的数据
    /// </summary>
    public IapStore ConfigStoreData;

    public UserConfigGiftReward ConfigGiftReward;

    public UserConfigLevelDifficulty ConfigLevelDifficulty;
    /// <summary>
    /// 引导五星好评弹框配置
    /// </summary>
    public ConfigRateDialog ConfigRateDialog;
}

/// <summary>
/// Holds one reward-video section per ad placement, plus global caps and starting levels for
/// interstitial and banner ads.
/// </summary>
public class UserConfigADs
{
    /// <summary>
    /// 切换皮肤广告配置
    /// </summary>
    public ShopRewardVideoConfig ShopRewardVideoConfig;
    /// <summary>
    /// 游戏最大道具广告配置
    /// </summary>
    public GamePlayRewardVideoConfig GamePlayRewardVideoConfig;
    /// <summary>
    /// 金币不足广告配置
    /// </summary>
    public LackCoinRewardVideoConfig LackCoinRewardVideoConfig;
    /// <summary>
    /// 奖励词广告配置
    /// </summary>
    public BonusWordRewardVideoConfig BonusWordRewardVideoConfig;
    /// <summary>
    /// 完成子集广告配置
    /// </summary>
    public SubworldRewardVideoConfig SubworldRewardVideoConfig;
    /// <summary>
    /// 蝴蝶生命视频
    /// </summary>
    public ButterFlyRewardVideoConfig ButterFlyRewardVideoConfig;
    /// <summary>
    /// 蝴蝶游戏视频
    /// </summary>
    public ButterFlyGameRewardVideoConfig ButterFlyGameRewardVideoConfig;
    /// <summary>
    /// 错词视频
    /// </summary>
    public WrongWordRewardVideoConfig WrongWordRewardVideoConfig;
    /// <summary>
    /// 存钱罐视频
    /// </summary>
    public PiggyBankRewardVideoConfig PiggyBankRewardVideoConfig;
    /// <summary>
    /// 万圣节视频
    /// </summary>
    public HalloweenLifeRewardVideoConfig HolidayLifeRewardVideoConfig;
    public HalloweenGameRewardVideoConfig HolidayGameRewardVideoConfig;
    /// <summary>
    /// 视频周期
    /// </summary>
    public int VideoCycleHours;
    /// <summary>
    /// 视频周期内最大播放数量
    /// </summary>
    public int VideoMaxCount;
    /// <summary>
    /// 展示插屏广告的商店开启次数
    /// </summary>
    public int InterstitialShopOpenTimes;
    /// <summary>
    /// 完成游戏后等待插屏广告的时间(秒)
    /// </summary>
    public int InterstitialCompleteWaitTime;
    /// <summary>
    /// 插屏广告的最小关卡数
    /// </summary>
    public int InterstitialBeginLevel;
    /// <summary>
    /// 插屏广告的最大播放数量
    /// </summary>
    public int InterstitialMaxCount;
    /// <summary>
    /// Banner广告的最小关卡数
    /// </summary>
    public int BannerBeginLevel;

    /// <summary>
    /// 蝴蝶插屏广告的最小关卡数
    /// </summary>
    public int ButterflyInterstitialBeginLevel;
    /// <summary>
    /// 蝴蝶Banner广告的最小关卡数
    /// </summary>
    public int ButterflyBannerBeginLevel;
    /// <summary>
    /// 万圣节插屏广告的最小关卡数
    /// </summary>
    public int HolidayInterstitialBeginLevel;
    /// <summary>
    /// 万圣节Banner广告的最小关卡数
    /// </summary>
    public int HolidayBannerBeginLevel;
    /// <summary>
    /// 特惠礼包 完成后是否播放插屏
    /// </summary>
    public bool offerShowInterstitial;
}

/// <summary>
/// Fields shared by every reward-video section; the subclasses below only add placement-specific
/// fields and have empty constructors.
/// </summary>
public class BaseRewardVideoConfig
{
    /// <summary>
    /// 是否显示视频
    /// </summary>
    public bool IsShown;
    /// <summary>
    /// 出现视频的最低关卡
    /// </summary>
    public int BeginLevel;
    //视频广告奖励数量
    public int RewardCoin;
    //验证奖励数量的提示
    public bool RewardHint;
    //关闭后再次弹出广告的时间秒
    public int VideoWaitTime;
}
public class ShopRewardVideoConfig : BaseRewardVideoConfig
{
    public ShopRewardVideoConfig()
    {
        
    }

}
public class GamePlayRewardVideoConfig : BaseRewardVideoConfig
{
    /// <summary>
    /// 训练视频出现最小的错误字母个数
    /// </summary>
    public int WrongTimes;

    public GamePlayRewardVideoConfig()
    {
        
    }
}

public class LackCoinRewardVideoConfig : BaseRewardVideoConfig
{
    public int LackCoins;

    public int CloseTimes;
    public LackCoinRewardVideoConfig()
    {
        
    }

}


public class BonusWordRewardVideoConfig : BaseRewardVideoConfig
{

    public BonusWordRewardVideoConfig ()
    {

    }

}

public class SubworldRewardVideoConfig : BaseRewardVideoConfig
{

    public SubworldRewardVideoConfig ()
    {

    }

}

public class ButterFlyRewardVideoConfig : BaseRewardVideoConfig
{
    public string RewardTime;
    public ButterFlyRewardVideoConfig ()
    {

    }

}

public class ButterFlyGameRewardVideoConfig : BaseRewardVideoConfig
{

    public ButterFlyGameRewardVideoConfig ()
    {

    }

}

public class HalloweenLifeRewardVideoConfig : BaseRewardVideoConfig
{
    public string RewardTime;
    public HalloweenLifeRewardVideoConfig ()
    {

    }

}

public class HalloweenGameRewardVideoConfig : BaseRewardVideoConfig
{

    public HalloweenGameRewardVideoConfig ()
    {

    }

}


public class WrongWordRewardVideoConfig : BaseRewardVideoConfig
{
    public int MinCoin;
    public int FirstWrongTimes;
    public int RepeatInterval;
    public int MaxShowTimesPerLevel;
    public int CloseTimes;

    public WrongWordRewardVideoConfig ()
    {

    }

}

public class PiggyBankRewardVideoConfig : BaseRewardVideoConfig
{

    public PiggyBankRewardVideoConfig ()
    {

    }

}

public class UserConfigGiftReward
{
	/// <summary>
	/// The lucky wheel counts and probabilities are kept here as raw strings.
	/// </summary>
	public string LuckyWheelRewadCount;
	public string LuckyWheelProbability;
	public UserConfigDailySign DailySign;
}

public class UserConfigDailySign
{
    /// <summary>
    /// Defaults to 3, so with DailyStartMinutes left at 0, GetStartTimeSpan gives 03:00:00.
    /// </summary>
    public int DailyStartHour = 3;
    public int DailyStartMinutes;
    public UserConfigDailyGiftRound[] DailyGifts;

    /// <summary>
    /// Builds a time of day from the hour and minute fields with zero seconds; for example 5 and 30
    /// give 05:30:00, and an hour of 25 becomes one day and one hour instead of failing.
    /// </summary>
    public TimeSpan GetStartTimeSpan()
    {
        TimeSpan start_time = new TimeSpan(DailyStartHour,DailyStartMinutes,0);
        return start_time;
    }
}

public class UserConfigDailyGiftRound
{
	public int Round;
	public UserConfigDailyGiftItem[] Items;
}

public class UserConfigDailyGiftItem
{
	public int Coins;
	public int WheelTimes;
	public int Hint1Count;
	public int Hint2Count;
	public int Hint3Count;
	public bool Hint3Unlock;
    public int Hint1SaleDuration;
    public int Hint2SaleDuration;
    public int Hint3SaleDuration;
}

public class UserConfigLevelDifficulty
{
    public int LevelDifficultyAdjustCoins;
    public int LevelDifficultyAdjustIndex;
}

/// <summary>
/// 好评弹框，配置
/// </summary>
public class ConfigRateDialog
{
    /// <summary>
    /// true 是显示
    /// </summary>
    public bool IsShown;
    /// <summary>
    /// 第一次出现好评弹窗的关卡数
    /// </summary>
    public int FirstBeginLevel;
    /// <summary>
    /// 第二次出现好评弹窗的关卡数
    /// </summary>
    public int SecondBeginLevel;
    /// <summary>
    /// true 过滤其他评论
    /// </summary>
    public bool IsFilterComment;
    /// <summary>
    /// 打星奖励，按Sale 给钱
    /// </summary>
    public int RewardCoin;
}

public class ConfigFAQDilog
{
    /// <summary>
    /// 是否显示
    /// </summary>
    public bool IsShown;
}
