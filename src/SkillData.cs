/*
 * Tracks the player's three hint items: how many of each they hold, their coin prices, and timed
 * price cuts kept by a PropSaleManager. Counts, stored prices and dates persist in CPlayerPrefs,
 * while the economic base prices persist in UPlayerPrefs. Each price getter picks a base price,
 * which is the stored one for players DataHepler marks as old and the economic one for others. It
 * then scales that price by the sale discount when a sale for that item is running. The Add
 * methods change a count or start a sale, then fire a GlobalEvents event so listeners can refresh.
 */
using System;

/// <summary>
/// 道具信息
/// </summary>
public class SkillData : IData
{
    /// <summary>
    /// Holds the active sales; every sale check and discount below is read from here, not from the
    /// HalfTime date fields.
    /// </summary>
    private PropSaleManager propSaleManager = new PropSaleManager();

    //铃铛数量
    private int m_NormalHintRemainCount;
    //魔法棒数量
    private int m_SpecificHintRemainCount;
    //复数解锁
    private bool m_MultiHintUnlock;
    //复数提示数量
    private int m_MultiHintRemainCount;

    private DateTime m_HintHalfTime;
    private DateTime m_SpecificHintHalfTime;
    private DateTime m_MultiHintHalfTime;
    private DateTime m_PurchaseHintHalfTime;

    private int m_MultiHintCost;
    private int m_SpecificHintCost;
    private int m_NormalHintCost;

    private int m_SubscriptionMultiHintCount = 0;
    private DateTime m_SubscriptionMultiHintBeginTime;

    private int m_EcnomicNormlHint;
    private int m_EcnomicSpecificHint;
    private int m_EcnomicMultiHint;

    /// <summary>
    /// Cached once in Initilize, this flag decides whether the cost getters keep the stored prices
    /// or replace them with the economic ones.
    /// </summary>
    private bool  m_IsHasHintDoubleKey;
    


    public void Initilize()
    {
        // The economic prices default to 50, 100 and 280, the same numbers used by the stored-cost
        // defaults and the original-cost getters.
        m_EcnomicNormlHint = UPlayerPrefs.GetInt("EconomicNormalHint_V1", 50);
        m_EcnomicSpecificHint = UPlayerPrefs.GetInt("EconomicSpecificHint_V1", 100);
        m_EcnomicMultiHint = UPlayerPrefs.GetInt("EconomicMultiHint_V1", 280);

        m_IsHasHintDoubleKey = DataHepler.IsOldHintPlayer();

        

        this.m_NormalHintRemainCount = CPlayerPrefs.GetInt("normalhint_remain_count", 0);
        this.m_SpecificHintRemainCount = CPlayerPrefs.GetInt("specifichint_remain_count", 0);
        this.m_MultiHintRemainCount = CPlayerPrefs.GetInt("multihint_remain_count", 0);
        m_MultiHintCost = CPlayerPrefs.GetInt("multihint_cost", 280);
        m_SpecificHintCost = CPlayerPrefs.GetInt("specifichint_cost", 100);
        m_NormalHintCost = CPlayerPrefs.GetInt("normalhint_cost", 50);
        m_SubscriptionMultiHintCount = CPlayerPrefs.GetInt("multihintsubcount", 0);
        // A missing sale date falls back to the Unix epoch, which is long past. The purchase and
        // subscription times fall back to the current time instead.
        m_HintHalfTime = CUtils.ConvertTime(CPlayerPrefs.GetString("hint_half_time", new DateTime(1970, 1, 1).ToString(System.Globalization.CultureInfo.InvariantCulture)), new DateTime(1970, 1, 1));
        m_SpecificHintHalfTime = CUtils.ConvertTime(CPlayerPrefs.GetString("specifichint_half_time", new DateTime(1970, 1, 1).ToString(System.Globalization.CultureInfo.InvariantCulture)), new DateTime(1970, 1, 1));
        m_MultiHintHalfTime = CUtils.ConvertTime(CPlayerPrefs.GetString("multihint_half_time", new DateTime(1970, 1, 1).ToString(System.Globalization.CultureInfo.InvariantCulture)), new DateTime(1970, 1, 1));
        m_MultiHintUnlock = CPlayerPrefs.GetBool("multihintunlock", false);
        m_PurchaseHintHalfTime = CUtils.ConvertTime(CPlayerPrefs.GetString("PurchaseHintHalfTime", DateTime.Now.ToString()), DateTime.Now);
        m_SubscriptionMultiHintBeginTime = CUtils.ConvertTime(CPlayerPrefs.GetString("sub_multihint_begin_time", DateTime.Now.ToString()), DateTime.Now);

        propSaleManager.Init();
    }

    /// <summary>
    ///  铃铛道具数量
    /// </summary>
    public int NormalHintRemainCount
    {
        get { return m_NormalHintRemainCount; }
        set
        {
            m_NormalHintRemainCount = value;
            CPlayerPrefs.SetInt("normalhint_remain_count", value);
        }
    }
    public void AddNormalHintCount(int count)
    {
        // The setter persists the new count before the event fires, so listeners read the updated
        // value.
        NormalHintRemainCount += count;
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.AddNormalHintCount);
    }

    /// <summary>
    /// 魔法棒 道具数量
    /// </summary>
    public int SpecificHintRemainCount
    {
        get { return m_SpecificHintRemainCount; }
        set
        {
            m_SpecificHintRemainCount = value;
            CPlayerPrefs.SetInt("specifichint_remain_count", value);
        }
    }
    public void AddSpecificHintCount(int count)
    {
        SpecificHintRemainCount += count;
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.AddSpecificHintCount);
    }

    /// <summary>
    ///  解锁标记
    /// </summary>
    public bool MultiHintUnlock
    {
        get { return m_MultiHintUnlock; }
        // This setter persists, like the others. The "multihintunlock" value loaded at
        // start is written back here.
        set
        {
            m_MultiHintUnlock = value;
            CPlayerPrefs.SetBool("multihintunlock", value);
        }
    }
    /// <summary>
    ///  解锁 眼睛
    /// </summary>
    public void UnlockMultiHint()
    {
        MultiHintUnlock = true;
    }
    public void AddMultiHintCount(int count)
    {
        // Adding any amount of this item unlocks it first, so receiving one is enough to make it
        // usable.
        if (!MultiHintUnlock)
        {
            UnlockMultiHint();
        }
        MultiHintRemainCount += count;
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.AddMultiHintCount);
    }
    //使用一个 复数道具的时候
    public void RemoveMultiHintCount(int count)
    {
        this.MultiHintRemainCount -= count;

        // Using the item while a subscription count is above 0 zeroes that count, stamps the start
        // time as now and fires SubscriptionBeginTimer. With no count, the subscription is left
        // alone.
        if (SubscriptionMultiHintCount > 0)
        {
            SubscriptionMultiHintCount = 0;
            SubscriptionMultiHintBeginTime = DateTime.Now;
            EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.SubscriptionBeginTimer);
        }
    }

    /// <summary>
    ///  复数提示数量
    /// </summary>
    public int MultiHintRemainCount
    {
        get { return m_MultiHintRemainCount; }
        set
        {
            m_MultiHintRemainCount = value;
            CPlayerPrefs.SetInt("multihint_remain_count", value);
        }
    }
    /// <summary>
    /// 限时特价
    /// </summary>
    public DateTime HintHalfTime
    {
        get { return m_HintHalfTime; }
        set
        {
            m_HintHalfTime = value;
            // Written with the current culture's ToString and read back in Initilize through
            // CUtils.ConvertTime, with the epoch as fallback.
            CPlayerPrefs.SetString("hint_half_time", value.ToString());
        }
    }

    public DateTime GetNormalHintSaleEndTime()
    {
        return propSaleManager.CheckToGetSaleEndTime(PropType.normalHint);
    }

    /// <summary>
    ///  添加 铃铛 优惠的 时间
    /// </summary>
    public void AddHintHalfTime(int hours, int minutes = 0)
    {
        // Hours and minutes become whole minutes at a fixed 0.5 discount, so 2 hours 30 minutes
        // starts a 150-minute half-price sale. AddSpecificHintHalfTime and AddMultiHintHalfTime do
        // the same for their items.
        TimeSpan timeSpan = new TimeSpan(hours, minutes, 0);
        AddHintSale(0.5f, (int)timeSpan.TotalMinutes);
    }

    public void AddHintSale(float discount, int minutes)
    {
        propSaleManager.AddPropSale(PropType.normalHint, discount, minutes);
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.AddHintHalfTime);
    }

    /// <summary>
    /// 铃铛优惠 线上线下是 特价 还是全价
    /// </summary>
    public bool IsHintHalfTime()
    {
        return this.propSaleManager.IsDuringSale(PropType.normalHint);
    }

    /// <summary>
    /// 提示道具 特价时间
    /// </summary>
    public DateTime SpecificHintHalfTime
    {
        get { return m_SpecificHintHalfTime; }
        set
        {
            m_SpecificHintHalfTime = value;
            CPlayerPrefs.SetString("specifichint_half_time", value.ToString());
        }
    }

    public DateTime GetSpecificHintSaleEndTime()
    {
        return propSaleManager.CheckToGetSaleEndTime(PropType.specificHint);
    }

    public void AddSpecificHintHalfTime(int hours, int minutes = 0)
    {
        TimeSpan timeSpan = new TimeSpan(hours, minutes, 0);
        AddSpecificHintSale(0.5f, (int)timeSpan.TotalMinutes);
    }

    public void AddSpecificHintSale(float discount, int minutes)
    {
        propSaleManager.AddPropSale(PropType.specificHint, discount, minutes);
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.AddSpecificHintHalfTime);
    }

    /// <summary>
    /// 魔法棒优惠 特价
    /// </summary>
    public bool IsSpecificHintHalfTime()
    {
        return propSaleManager.IsDuringSale(PropType.specificHint);
    }

    /// <summary>
    /// 复数提示 道具 特价时间
    /// </summary>
    public DateTime MultiHintHalfTime
    {
        get { return m_MultiHintHalfTime; }
        set
        {
            m_MultiHintHalfTime = value;
            CPlayerPrefs.SetString("multihint_half_time", value.ToString());
        }
    }

    public DateTime GetMultiHintSaleEndTime()
    {
        return propSaleManager.CheckToGetSaleEndTime(PropType.multiHint);
    }

    public void AddMultiHintHalfTime(int hours, int minutes = 0)
    {
        TimeSpan timeSpan = new TimeSpan(hours, minutes, 0);
        AddMultiHintSale(0.5f, (int)timeSpan.TotalMinutes);
    }

    public void AddMultiHintSale(float discount, int minutes)
    {
        propSaleManager.AddPropSale(PropType.multiHint, discount, minutes);
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.AddMultiHintHalfTime);
    }

    /// <summary>
    ///  复数提示优惠
    /// </summary>
    public bool IsMultiHintHalfTime()
    {
        return this.propSaleManager.IsDuringSale(PropType.multiHint);
    }

    /// <summary>
    /// 提示道具 购买促销时间
    /// </summary>
    public DateTime PurchaseHintHalfTime
    {
        get { return m_PurchaseHintHalfTime; }
        set
        {
            m_PurchaseHintHalfTime = value;
            CPlayerPrefs.SetString("PurchaseHintHalfTime", value.ToString());
        }
    }

    /// <summary>
    /// 复数提示 价格
    /// </summary>
    public int MultiHintCost
    {
        get
        {
            // The starting 280 is always replaced by one of the two branches below.
            int cost = 280;
            // For non-old players the economic price is copied into the field on every read. This
            // happens in memory only, and the stored multihint_cost is not changed.
            if (!m_IsHasHintDoubleKey)
            {
                m_MultiHintCost = this.EcnomicMultiHint;
            }

            if (this.IsMultiHintHalfTime())
            {
                // Rounds the discounted price to an int: 280 at 0.5 gives 140, and 280 at 0.35
                // gives 98. Mathf.RoundToInt rounds an exact .5 to the even number, so 25 at 0.5
                // (12.5) gives 12.
                cost = UnityEngine.Mathf.RoundToInt(this.m_MultiHintCost * this.propSaleManager.GetPropDiscount(PropType.multiHint));
            }
            else
            {
                cost = m_MultiHintCost;
            }
            return cost;
        }
        set
        {
            m_MultiHintCost = value;
            CPlayerPrefs.SetInt("multihint_cost", value);
        }
    }

    /// <summary>
    /// 魔法棒 价格
    /// </summary>
    public int SpecificHintCost
    {
        get
        {
            if (!m_IsHasHintDoubleKey)
            {
                // Same in-memory replacement as for MultiHintCost, so the discount below is
                // applied to the economic price for non-old players.
                m_SpecificHintCost = this.EcnomicSpecificHint;
            }
            if (this.IsSpecificHintHalfTime())
            {
                return UnityEngine.Mathf.RoundToInt(this.m_SpecificHintCost * this.propSaleManager.GetPropDiscount(PropType.specificHint));
            }
            return m_SpecificHintCost;
        }
        set
        {
            m_SpecificHintCost = value;
            CPlayerPrefs.SetInt("specifichint_cost", value);
        }
    }

    /// <summary>
    /// 降价之后的价格
    /// </summary>
    public int NormalHintCost
    {
        get
        {
            if (!m_IsHasHintDoubleKey)
            {
                m_NormalHintCost = this.EcnomicNormlHint;
            }

            if (IsHintHalfTime())
            {
                // Same rounding as MultiHintCost: 50 at 0.5 gives 25.
                return UnityEngine.Mathf.RoundToInt(this. m_NormalHintCost* this.propSaleManager.GetPropDiscount(PropType.normalHint));
            }
            return m_NormalHintCost;
        }
        set
        {
            m_NormalHintCost = value;
            CPlayerPrefs.SetInt("normalhint_cost", value);
        }
    }
    public int NormalHintUseCountCostValue
    {
        get
        {
            if (IsHintHalfTime())
            {
                // Divides the discounted price by the discount to get back to the full price, so
                // 25 at 0.5 gives 50, and the cast drops any fraction. Outside a sale the field is
                // returned directly. It holds the economic price only once the NormalHintCost
                // getter has run for a non-old player.
                return (int)(NormalHintCost / this.propSaleManager.GetPropDiscount(PropType.normalHint));
            }
            else
            {
                return this.m_NormalHintCost;
            }
        }
    }

    public int SpecificUseCountHintCostValue
    {
        get
        {
            if (IsSpecificHintHalfTime())
            {
                // Same recovery as NormalHintUseCountCostValue, using the specific hint's price
                // and discount.
                return (int)(SpecificHintCost / this.propSaleManager.GetPropDiscount(PropType.specificHint));
            }
            else
            {
                return this.m_SpecificHintCost;
            }
        }
    }

    public int MultiHintUseCountCostValue
    {
        get
        {
            if (IsMultiHintHalfTime())
            {
                // Same recovery as NormalHintUseCountCostValue, using the multi hint's price and
                // discount.
                return (int)(MultiHintCost / this.propSaleManager.GetPropDiscount(PropType.multiHint));
            }
            else
            {
                return this.m_MultiHintCost;
            }
        }
    }

    public int SubscriptionMultiHintCount
    {
        get
        {
            return this.m_SubscriptionMultiHintCount;
        }

        set
        {
            this.m_SubscriptionMultiHintCount = value;
            // Persisted at once. RemoveMultiHintCount sets this to 0 when the item is used during
            // a subscription.
            CPlayerPrefs.SetInt("multihintsubcount", value);
        }
    }

    public DateTime SubscriptionMultiHintBeginTime
    {
        get
        {
            return m_SubscriptionMultiHintBeginTime;
        }

        set
        {
            this.m_SubscriptionMultiHintBeginTime = value;
            // Written with ToString and read back in Initilize with the current time as fallback.
            CPlayerPrefs.SetString("sub_multihint_begin_time", value.ToString());
        }
    }

    public float GetNormalHintDiscount()
    {
        return propSaleManager.GetPropDiscount(PropType.normalHint);
    }

    public float GetSpecificHintDiscount()
    {
        return propSaleManager.GetPropDiscount(PropType.specificHint);
    }

    public float GetMultiHintDiscount()
    {
        return propSaleManager.GetPropDiscount(PropType.multiHint);
    }

    public int PropTotalcoin
    {
        get
        {
            // Values the held items at current, possibly discounted, prices: 3 normal at 50, 1
            // multi at 280 and 2 specific at 100 make 630.
            return NormalHintRemainCount * NormalHintCost + MultiHintRemainCount * MultiHintCost + SpecificHintRemainCount * SpecificHintCost;
        }
    }

    public int EcnomicNormlHint
    {
        get
        {
            return m_EcnomicNormlHint;
        }

        set
        {
            m_EcnomicNormlHint = value;
            // Each economic setter writes to UPlayerPrefs under the _V1 key that Initilize reads.
            UPlayerPrefs.SetInt("EconomicNormalHint_V1", value);
        }
    }

    public int EcnomicSpecificHint
    {
        get
        {
            return m_EcnomicSpecificHint;
        }

        set
        {
            m_EcnomicSpecificHint = value;
            UPlayerPrefs.SetInt("EconomicSpecificHint_V1", value);
        }
    }

    public int EcnomicMultiHint
    {
        get
        {
            return m_EcnomicMultiHint;
        }

        set
        {
            m_EcnomicMultiHint = value;
            UPlayerPrefs.SetInt("EconomicMultiHint_V1", value);
        }
    }

    public int NormalHintOriginalCost
    {
        get
        {
            // Calls DataHepler each time instead of using the cached flag. Old players get the
            // fixed prices 50, 100 and 280 whatever the economic values are.
            if (DataHepler.IsOldHintPlayer())
            {
                return 50;
            }
            return EcnomicNormlHint;
        }
    }

    public int SpecificHintOriginalCost
    {
        get
        {
            if (DataHepler.IsOldHintPlayer())
            {
                return 100;
            }
            return EcnomicSpecificHint;
        }
    }

    public int MultiHintOriginalCost
    {
        get
        {
            if (DataHepler.IsOldHintPlayer())
            {
                return 280;
            }
            return EcnomicMultiHint;
        }
    }
}
