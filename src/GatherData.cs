using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// 收集系统方式
/// </summary>
public class GatherData
{
    /// <summary>
    /// 关卡数据
    /// </summary>
    public BigItem bigItem;
    public LittleItem littleItem;

    /// <summary>
    /// 玩家现有物品数据
    /// </summary>
    public Dictionary<string, int> SelfItemDictionary = new Dictionary<string, int>();

    public void Init()
    {
        // Both tables are loaded from Resources; a missing asset gives null and the following
        // bytes access throws.
        TextAsset ui = Resources.Load<TextAsset>("Data/shopdecoration");
        TextAsset up = Resources.Load<TextAsset>("Data/collectionmaterial");
        // An empty asset yields empty tables instead of a parse failure. The tables are read with
        // Json.NET, which fills their Dictionary fields.
        bigItem = ui.bytes.Length == 0 ? new BigItem() : JsonConvert.DeserializeObject<BigItem>(ui.text);
        littleItem = up.bytes.Length == 0 ? new LittleItem() : JsonConvert.DeserializeObject<LittleItem>(up.text);
    }
    

    public class LittleItem
    {
        public Dictionary<string,LittleItemInfo> LittleItems= new Dictionary<string, LittleItemInfo>();
    }

    public class BigItem
    {
        public Dictionary<string,BigItemInfo> BigItems = new Dictionary<string, BigItemInfo>();
    }

    public class LittleItemInfo
    {
        /// <summary>
        /// 物品名称id
        /// </summary>
        public string name = string.Empty;
        /// <summary>
        /// 给于的金币
        /// </summary>
        public int Coin;
        /// <summary>
        /// 小组件物品预制体
        /// </summary>
        public string imgPath = string.Empty;

        /// <summary>
        /// Coin starts at 9999, so an entry built without a Coin value keeps that amount rather
        /// than zero.
        /// </summary>
        public LittleItemInfo()
        {
            name = string.Empty;
            Coin = 9999;
            imgPath = string.Empty;
        }
    }

    public class BigItemInfo
    {
        /// <summary>
        /// 物品名称id
        /// </summary>
        public string name = string.Empty;
        /// <summary>
        /// 物品需要的组件1
        /// </summary>
        public string combo1 = string.Empty;
        /// <summary>
        /// 物品需要的组件2
        /// </summary>
        public string combo2 = string.Empty;
        /// <summary>
        /// 大组件物品图片
        /// </summary>
        public string itemPath = string.Empty;
        /// <summary>
        /// 奖励数量
        /// </summary>
        public string rewardNumber = string.Empty;

        /// <summary>
        /// All fields start empty; rewardNumber is text, so callers must parse it themselves.
        /// </summary>
        public BigItemInfo()
        {
            name = string.Empty;
            combo1 = string.Empty;
            combo2 = string.Empty;
            itemPath = string.Empty;
            rewardNumber = string.Empty;
        }
    }
}
