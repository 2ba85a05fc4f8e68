/*
 * Holds the player's store state: promotion popup counters, limited-sale and subscription
 * timestamps, purchase records, a shop test group, and a list of product ids whose purchase is
 * pending. Initilize loads the persisted values from CPlayerPrefs or UPlayerPrefs. After that,
 * most property setters write through to the same store and key, so assigning a property also
 * saves it. Purchases are counted twice: in a lifetime record, and in a "once" record that
 * ResetOncePurchasedItems prunes for refreshable offers. StoreId, GroupId, SubDialogOpenStyle and
 * ServerProductList live only in memory.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
using System.Globalization;

public class PurchaseData : IData
{

    string m_StoreId;

    /// <summary>
    /// These three mirror P_PopupProgress, P_PopupTimes and P_PopupTimesPerDay, and they stay in
    /// sync with storage only when changed through their properties.
    /// </summary>
    int m_PromotePopupProgress = 0;

    int m_PromotePopupTimes = 0;

    int m_PromotePopupTimesPerDay = 0;

    /// <summary>
    /// Limited-sale times are 1970-01-01 when nothing was stored.
    /// </summary>
    DateTime m_LimitSaleLastBuyTime;

    bool m_LimitSaleIsActive = false;

    DateTime m_LimitSaleActiveTime;
    /// <summary>
    /// 购买记录（Shop over）
    /// </summary>
    Dictionary<string, int> m_PurchasedItems;
    /// <summary>
    /// 购买记录（Once a day）
    /// </summary>
    Dictionary<string, int> m_OncePurchasedItems;
    /// <summary>
    /// once记录刷新时间
    /// </summary>
    DateTime m_LastOnceOfferRefreshTime;
    /// <summary>
    /// The m_ purchase half our times.
    /// </summary>
    public int m_PurchaseHalfHourTimes = 0;
    /// <summary>
    /// The m_ purchase one our times.
    /// </summary>
    public int m_PurchaseOneHourTimes = 0;
    /// <summary>
    /// 是否显示购买去广告促销界面
    /// </summary>
    bool m_ShowNoAdsSale;
    /// <summary>
    /// 记录订阅的开始时间
    /// </summary>
    DateTime m_SubscriptionBeginTime;
    /// <summary>
    /// 订阅了的商品
    /// </summary>
    string m_SubscriptionItems;
    /// <summary>
    /// 记录活动订阅的开始时间
    /// </summary>
    DateTime m_SubscriptionActivityBegainTime;
    /// <summary>
    /// 活动订阅是否启动
    /// </summary>
    bool m_SubscriptionActivityIsStart;

    /// <summary>
    /// Shop group roll between 1 and 100, kept under group_purchase so it stays fixed once stored.
    /// </summary>
    int m_RandId;

    /// <summary>
    /// Not persisted: starts as "A" each time the object is created, unless it is assigned.
    /// </summary>
    private string m_GroupId = "A";

    /// <summary>
    /// Keys read as bools by Initilize; if any of them is true, PurchaseHalfHourTimes is set to 1.
    /// </summary>
    private string[] m_OldHalfHours = {
        "com.wordguess.go.wordpuzzle.ios.us.offer50",
        "com.wordguess.go.wordpuzzle.ios.us.offer50.a",
        "com.wordguess.go.wordpuzzle.ios.us.offer50.c",
    };

    /// <summary>
    /// Keys read the same way for PurchaseOneHourTimes.
    /// </summary>
    private string[] m_OldOneHours = {
        "com.wordguess.go.wordpuzzle.ios.us.offer100",
        "com.wordguess.go.wordpuzzle.ios.us.offer100.a",
        "com.wordguess.go.wordpuzzle.ios.us.offer100.c",
    };

    public PurchaseData()
    {

    }

    public void Initilize()
    {
        // Must run before the store data is used, because it fills the persisted fields. Until it
        // runs, only the pending list is non-null.
        m_LimitSaleIsActive = CPlayerPrefs.GetBool("LimitSaleIsActive", false);
        m_PromotePopupTimes = CPlayerPrefs.GetInt("P_PopupTimes", 0);
        m_PromotePopupProgress = CPlayerPrefs.GetInt("P_PopupProgress", 0);
        m_PromotePopupTimesPerDay = CPlayerPrefs.GetInt("P_PopupTimesPerDay", 0);
        m_PurchaseHalfHourTimes = CPlayerPrefs.GetInt("HalfHoursHalfHint");
        m_PurchaseOneHourTimes = CPlayerPrefs.GetInt("OneHoursHalfHint");
        // PurchaserSucceed saves these two records under the same keys, the lifetime record
        // through CPlayerPrefs and the once record through UPlayerPrefs.
        m_PurchasedItems = CUtils.GetPlayerDataPlayerPrefs<Dictionary<string, int>>("PurchasedItem");
        m_OncePurchasedItems = XUtils.GetPlayerDataPlayerPrefs<Dictionary<string, int>>("OncePurchasedItem");
        // Each timestamp falls back to 1970-01-01: its invariant-culture string is the default for
        // a missing key, and the same DateTime is also passed to ConvertTime.
        m_LimitSaleActiveTime = CUtils.ConvertTime(CPlayerPrefs.GetString("LimitSaleActiveTime",
        new DateTime(1970, 1, 1).ToString(CultureInfo.InvariantCulture)), new DateTime(1970, 1, 1));
        m_LimitSaleLastBuyTime = CUtils.ConvertTime(CPlayerPrefs.GetString("LimitSaleBuyTime",
        new DateTime(1970, 1, 1).ToString(CultureInfo.InvariantCulture)), new DateTime(1970, 1, 1));
        m_SubscriptionBeginTime = CUtils.ConvertTime(CPlayerPrefs.GetString("sub_begin_time",
            new DateTime(1970, 1, 1).ToString(CultureInfo.InvariantCulture)), new DateTime(1970, 1, 1));
        m_ShowNoAdsSale = CPlayerPrefs.GetBool("ShowNoAdsSale", false);
        m_SubscriptionItems = CPlayerPrefs.GetString("SubscriptionItem");
        m_SubscriptionActivityBegainTime = CUtils.ConvertTime(CPlayerPrefs.GetString("sub_a_1",
            new DateTime(1970, 1, 1).ToString(CultureInfo.InvariantCulture)), new DateTime(1970, 1, 1));
        m_SubscriptionActivityIsStart = CPlayerPrefs.GetBool("sub_a_2", false);
        m_ClickShopItem = UPlayerPrefs.GetBool("ClickShopItem", false);
        m_LastOnceOfferRefreshTime = CUtils.ConvertTime(UPlayerPrefs.GetString("LastOnceOfferRefreshTime",
            new DateTime(1970, 1, 1).ToString(CultureInfo.InvariantCulture)), new DateTime(1970, 1, 1));
        //这两个优惠必需兼容老版本的。
        if (m_OldHalfHours.Any(s => CPlayerPrefs.GetBool(s, false)))
        {
            // Set through the property so it is saved. This replaces the count loaded above, so
            // any true legacy flag yields exactly 1.
            PurchaseHalfHourTimes = 1;
        }
        if (m_OldOneHours.Any(s => CPlayerPrefs.GetBool(s, false)))
        {
            PurchaseOneHourTimes = 1;
        }

        //商城分组
        if (UPlayerPrefs.HasKey("group_purchase"))
        {
            // An existing roll is read straight into the field, so nothing is written back.
            m_RandId = UPlayerPrefs.GetInt("group_purchase");
        }
        else
        {
            // Random.Range with int arguments excludes the maximum, giving 1 to 100. Assigning the
            // property persists the roll, so later launches reuse it.
            RandId = UnityEngine.Random.Range(1, 101);//[1,101)
        }

        //商店意外掉单
        if (UPlayerPrefs.HasKey("ShopPendingListItem"))
        {
            // When the key is absent, the field keeps the empty list from its initializer.
            m_PendingProductList = JsonConvert.DeserializeObject<List<string>>(UPlayerPrefs.GetString("ShopPendingListItem"));
        }
    }

    public string StoreId
    {
        get
        {
            return m_StoreId;
        }
        set
        {
            m_StoreId = value;
        }

    }

    /// <summary>
    /// This setter and the ones that follow write through to storage under the key that Initilize
    /// reads.
    /// </summary>
    public int PromotePopupProgress
    {
        get
        {
            return m_PromotePopupProgress;
        }
        set
        {
            m_PromotePopupProgress = value;
            CPlayerPrefs.SetInt("P_PopupProgress", value);
        }

    }

    public int PromotePopupTimes
    {
        get
        {
            return m_PromotePopupTimes;
        }
        set
        {
            m_PromotePopupTimes = value;
            CPlayerPrefs.SetInt("P_PopupTimes", value);
        }

    }

    public int PromotePopupTimesPerDay
    {
        get
        {
            return m_PromotePopupTimesPerDay;
        }
        set
        {
            m_PromotePopupTimesPerDay = value;
            CPlayerPrefs.SetInt("P_PopupTimesPerDay", value);
        }

    }

    public DateTime LimitSaleLastBuyTime
    {
        get
        {
            return m_LimitSaleLastBuyTime;
        }
        set
        {
            m_LimitSaleLastBuyTime = value;
            // Uses the invariant culture, the same format Initilize uses for its default.
            CPlayerPrefs.SetString("LimitSaleBuyTime", value.ToString(CultureInfo.InvariantCulture));
        }

    }

    public bool LimitSaleIsActive
    {
        get
        {
            return m_LimitSaleIsActive;
        }
        set
        {
            m_LimitSaleIsActive = value;
            CPlayerPrefs.SetBool("LimitSaleIsActive", value);
        }

    }

    public DateTime LimitSaleActiveTime
    {
        get
        {
            return m_LimitSaleActiveTime;
        }
        set
        {
            m_LimitSaleActiveTime = value;
            CPlayerPrefs.SetString("LimitSaleActiveTime", value.ToString(CultureInfo.InvariantCulture));
        }

    }


    public Dictionary<string, int> PurchasedItems
    {
        get
        {
            // A null dictionary is replaced lazily, so the getter never returns null. The setter
            // does not save; the contents are saved by PurchaserSucceed and
            // ResetOncePurchasedItems.
            if (m_PurchasedItems == null)
            {
                m_PurchasedItems = new Dictionary<string, int>();
            }
            return m_PurchasedItems;
        }
        set
        {
            m_PurchasedItems = value;
        }
    }
    public Dictionary<string, int> OncePurchasedItems
    {
        get
        {
            if (m_OncePurchasedItems == null)
            {
                m_OncePurchasedItems = new Dictionary<string, int>();
            }
            return m_OncePurchasedItems;
        }
        set
        {
            m_OncePurchasedItems = value;
        }
    }
    /// <summary>
    /// 刷新只能购买一次的商品的购买信息
    /// </summary>
    public void ResetOncePurchasedItems()
    {
        // Any exception is logged and swallowed, so callers are not told that the refresh failed.
        try
        {
            // Keys are copied first, because removing entries while enumerating the dictionary's
            // Keys throws.
            List<string> keys = new List<string>();
            foreach (string key in OncePurchasedItems.Keys)
            {
                keys.Add(key);
            }

            foreach (string key in keys)
            {
                IapItem iapItem = AppFacade.Instance.GetDataManager().BusinessData.ConfigData.IapStore.GetIapItemById(key);
                // Offers missing from the IAP config, or with an empty RefreshEnable, stay
                // recorded.
                if (iapItem != null)
                {
                    if (!string.IsNullOrEmpty(iapItem.RefreshEnable))
                    {
                        // RefreshEnable must hold an integer. A nonzero value such as "1" removes
                        // the record, so IsPurchaserSucceed reports the offer as not bought, while
                        // "0" keeps it. A non-numeric value throws into the catch, leaving earlier
                        // removals done in memory but neither saved nor timestamped.
                        if (System.Convert.ToBoolean(int.Parse(iapItem.RefreshEnable)))
                        {
                            OncePurchasedItems.Remove(key);
                        }
                    }
                }
            }
            // Saved only after every key is checked, and the refresh time is updated only when the
            // whole pass succeeds.
            UPlayerPrefs.SetString("OncePurchasedItem", JsonConvert.SerializeObject(OncePurchasedItems));
            // Assigned through the property so the new time is also stored.
            LastOnceOfferRefreshTime = DateTime.Now;//存记录
            BetaLog.Log.Info("礼包刷新完成" + AppFacade.Instance.GetDataManager().BusinessData.PlayerTag);
        }
        catch (Exception ex)
        {
            BetaLog.Log.Exception(ex);
            BetaLog.Log.Error("礼包刷新异常");
        }

    }
    /// <summary>
    /// 记录once礼包上次刷新时间	
    /// </summary>
    public DateTime LastOnceOfferRefreshTime
    {
        get { return m_LastOnceOfferRefreshTime; }
        set
        {
            m_LastOnceOfferRefreshTime = value;
            // Written with the invariant culture, like the limited-sale times, so it is read back
            // correctly under any culture.
            UPlayerPrefs.SetString("LastOnceOfferRefreshTime", m_LastOnceOfferRefreshTime.ToString(CultureInfo.InvariantCulture));
        }
    }
    /// <summary>
    /// Gets or sets the m_ purchase half hour times.
    /// </summary>
    /// <value>The m_ purchase half hour times.</value>
    public int PurchaseHalfHourTimes
    {
        get
        {
            return m_PurchaseHalfHourTimes;
        }
        set
        {
            m_PurchaseHalfHourTimes = value;
            CPlayerPrefs.SetInt("HalfHoursHalfHint", m_PurchaseHalfHourTimes);
        }
    }
    /// <summary>
    /// Gets or sets the m_ purchase one hour times.
    /// </summary>
    /// <value>The m_ purchase one hour times.</value>
    public int PurchaseOneHourTimes
    {
        get
        {
            return m_PurchaseOneHourTimes;
        }
        set
        {
            m_PurchaseOneHourTimes = value;
            CPlayerPrefs.SetInt("OneHoursHalfHint", m_PurchaseOneHourTimes);
        }
    }
    /// <summary>
    /// Purchasers the succeed.
    /// </summary>
    /// <param name="productId">Product identifier.</param>
    public void PurchaserSucceed(string productId)
    {
        // The lifetime count is never cleared in this class and survives ResetOncePurchasedItems.
        if (PurchasedItems.ContainsKey(productId))
        {
            int val = PurchasedItems[productId];
            PurchasedItems[productId] = val + 1;
        }
        else
        {
            PurchasedItems.Add(productId, 1);
        }
        // Save Data
        CPlayerPrefs.SetString("PurchasedItem", JsonConvert.SerializeObject(PurchasedItems));


        // The once count is incremented alongside it, and ResetOncePurchasedItems may later remove
        // it.
        if (OncePurchasedItems.ContainsKey(productId))
        {
            int val = OncePurchasedItems[productId];
            OncePurchasedItems[productId] = val + 1;
        }
        else
        {
            OncePurchasedItems.Add(productId, 1);
        }
        // Save Data
        UPlayerPrefs.SetString("OncePurchasedItem", JsonConvert.SerializeObject(OncePurchasedItems));

        // Fired after both records are saved, so listeners read the updated counts.
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.PurchaseRecordChanged);
        BetaLog.Log.Info("send event PurchaseRecordChanged");

    }
    /// <summary>
    /// Ises the purchaser succeed.
    /// </summary>
    /// <returns><c>true</c>, if purchaser succeed was ised, <c>false</c> otherwise.</returns>
    /// <param name="productId">Product identifier.</param>
    public bool IsPurchaserSucceed(string productId)
    {
        // Checks only the once record, so after a refresh removes a refreshable offer this returns
        // false even though PurchasedItems still counts it.
        return OncePurchasedItems.ContainsKey(productId);
    }
    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="PurchaseData"/> show no ads sale.
    /// </summary>
    /// <value><c>true</c> if show no ads sale; otherwise, <c>false</c>.</value>
    public bool ShowNoAdsSale
    {
        get
        {
            return m_ShowNoAdsSale;
        }
        set
        {
            m_ShowNoAdsSale = value;
            CPlayerPrefs.SetBool("ShowNoAdsSale", m_ShowNoAdsSale);
        }
    }
    /// <summary>
    /// Gets or sets the subscription begin time.
    /// </summary>
    /// <value>The subscription begin time.</value>
    public DateTime SubscriptionBeginTime
    {
        get
        {
            return m_SubscriptionBeginTime;
        }
        set
        {
            m_SubscriptionBeginTime = value;
            // Saved with the current culture, unlike LastOnceOfferRefreshTime, so it is read back
            // correctly only under the same culture.
            CPlayerPrefs.SetString("sub_begin_time", value.ToString());
        }
    }
    /// <summary>
    /// Gets or sets the subscription items.
    /// </summary>
    /// <value>The subscription items.</value>
    public string SubscriptionItems
    {
        get
        {
            return m_SubscriptionItems;
        }
        set
        {
            m_SubscriptionItems = value;
            CPlayerPrefs.SetString("SubscriptionItem", value);
        }
    }
    /// <summary>
    /// Gets or sets the subscription activity begain time.
    /// </summary>
    /// <value>The subscription activity begain time.</value>
    public DateTime SubscriptionActivityBegainTime
    {
        get
        {
            return m_SubscriptionActivityBegainTime;
        }
        set
        {
            m_SubscriptionActivityBegainTime = value;
            // Uses the same current-culture format as sub_begin_time, while Initilize builds its
            // default for a missing key with the invariant culture.
            CPlayerPrefs.SetString("sub_a_1", value.ToString());
        }
    }
    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="PurchaseData"/> subscription activity is start.
    /// </summary>
    /// <value><c>true</c> if subscription activity is start; otherwise, <c>false</c>.</value>
    public bool SubscriptionActivityIsStart
    {
        get
        {
            return m_SubscriptionActivityIsStart;
        }
        set
        {
            m_SubscriptionActivityIsStart = value;
            CPlayerPrefs.SetBool("sub_a_2", value);
        }
    }

    public int RandId
    {
        get
        {
            return m_RandId;
        }
        set
        {
            m_RandId = value;
            // Persisted, so Initilize reuses this group instead of rolling again.
            UPlayerPrefs.SetInt("group_purchase", value);
        }
    }

    public string GroupId
    {
        get { return m_GroupId; }
        // Kept in memory only.
        set { m_GroupId = value; }
    }

    /// <summary>
    /// 当前打开订阅对话框的方式
    /// </summary>
    public enum SubscriptionDialogOpenStype { e_shop, e_activity, e_promotion }
    /// <summary>
    /// Not persisted.
    /// </summary>
    public SubscriptionDialogOpenStype SubDialogOpenStyle { get; set; }

    public bool ClickShopItem
    {
        get
        {
            return m_ClickShopItem;
        }
        set
        {
            m_ClickShopItem = value;
            UPlayerPrefs.SetBool("ClickShopItem", value);
        }
    }

    /// <summary>
    /// Loaded in Initilize from the ClickShopItem key.
    /// </summary>
    bool m_ClickShopItem;

    /// <summary>
    /// Assigned from outside; GetIapProduct treats null as having no products.
    /// </summary>
    public Dictionary<string, IapServerPruduct> ServerProductList { get; set; }

    /// <summary>
    /// 获取指定Id的付费产品信息
    /// </summary>
    public IapServerPruduct GetIapProduct(string id)
    {
        // Returns null when the list is unset or does not contain the id.
        if (ServerProductList != null && ServerProductList.ContainsKey(id))
        {
            return ServerProductList[id];
        }
        return null;
    }

    /// <summary>
    /// 掉单的productList
    /// </summary>
    public List<string> PendingProductList
    {
        get
        {
            return m_PendingProductList;
        }
    }
    /// <summary>
    /// Initialized here, so the pending-product methods work even when Initilize finds no stored
    /// list.
    /// </summary>
    List<string> m_PendingProductList = new List<string>();

    /// <summary>
    /// 添加掉单的ProductId
    /// </summary>
    /// <param name="productid"></param>
    public void AddPendingProduct(string productid)
    {
        // Duplicates are ignored, and storage is rewritten only when the list actually changes.
        if (!m_PendingProductList.Contains(productid))
        {
            m_PendingProductList.Add(productid);

            UPlayerPrefs.SetString("ShopPendingListItem", JsonConvert.SerializeObject(m_PendingProductList));
        }
    }

    /// <summary>
    /// 移除掉单的ProductId
    /// </summary>
    /// <param name="productid"></param>
    public void RemovePendingProduct(string productid)
    {
        // Each id is held at most once, so a single Remove clears it. Storage is rewritten only on
        // a change.
        if (m_PendingProductList.Contains(productid))
        {
            m_PendingProductList.Remove(productid);

            UPlayerPrefs.SetString("ShopPendingListItem", JsonConvert.SerializeObject(m_PendingProductList));
        }
    }

    public bool IsContainPendingProduct(string productid)
    {
        // Checks the in-memory list only.
        return m_PendingProductList.Contains(productid);
    }

    public void ClearPendingProducts()
    {
        // Saves the emptied list as an empty JSON array instead of deleting the key, so Initilize
        // still finds the key and loads an empty list.
        m_PendingProductList.Clear();

        UPlayerPrefs.SetString("ShopPendingListItem", JsonConvert.SerializeObject(m_PendingProductList));
    }
}
