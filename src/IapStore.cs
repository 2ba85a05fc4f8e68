/*
 * Holds the store configuration read through Json.NET and decides which offers to show.
 * IapStoreList picks one IapStore for a campaign string. All of that store's queries read the same
 * flat item list through GetIapItems, where an entry may carry an attached variant in attacthItem.
 * Most queries parse the text type code with int.Parse, skip entries whose own or attached
 * purchase flag is set, and return either top-level entries or their attached variants.
 * ConvertIapType rewrites type codes and the current hint from hintProducts for a chosen index,
 * and GetOriginPrice turns a price string and a multiple into a display price.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;

public class IapStoreList
{
    /// <summary>
    /// 当请求活动无效时、或者出现错误找不到对应活动时，取用此默认store
    /// </summary>
    public string defaultStoreId
    {
        // Holds a number as text; GetIapStoreByCampaign converts it with Convert.ToInt32 and uses
        // it as an index into listStore.
        get;
        set;
    }

    /// <summary>
    /// List of Store!
    /// </summary>
    public List<IapStore> listStore
    {
        get;
        set;
    }

    /// <summary>
    /// Matching ignores case and checks whether the campaign text contains a store's iapCampaign;
    /// the first store in list order wins. For example, campaign "Summer_FB_2" matches a store
    /// whose iapCampaign is "fb". An empty campaign or no match falls back to the default index.
    /// </summary>
    public IapStore GetIapStoreByCampaign(string campaign)
    {
        IapStore iapStore = null;

        if (!string.IsNullOrEmpty(campaign))
        {
            iapStore = listStore.Find((x) =>
            {
                return campaign.ToLower().Contains(x.iapCampaign.ToLower());
            });
        }

        if (string.IsNullOrEmpty(campaign) || iapStore == null)
        {
            int index = Convert.ToInt32(defaultStoreId);
            // An index past the end is clamped to the last store, so defaultStoreId "5" with three
            // stores returns listStore[2].
            return listStore[index >= listStore.Count ? (listStore.Count - 1) : index];
        }

        return iapStore;
    }
}

public class IapStore
{
    public IapStore()
    {

    }

    /// <summary>
    /// Store tag!
    /// </summary>
    public string id
    {
        get;
        set;
    }

    public String iapCampaign
    {
        // Compared, ignoring case, as a substring of the requested campaign in
        // IapStoreList.GetIapStoreByCampaign.
        get;
        set;
    }


    /// <summary>
    /// 促销商品的触发顺序    (首次开启- Paysuccess-任务场景- VIP锁-地图)
    /// </summary>
    public String iapPopupOrder
    {
        get;
        set;
    }

    public String SpecialOfferPopupMaxTime
    {
        get;
        set;
    }

    public String SpecialOfferPopupBeginLevel
    {
        get;
        set;
    }

    public String SpecialOfferPopupDailyLevel
    {
        get;
        set;
    }

    public String SpecialOfferPopupCompleteLevel
    {
        get;
        set;
    }

    public String SpecialOfferPopupGapDay
    {
        get;
        set;
    }

    public String SpecialOfferPopupWrongTime
    {
        get;
        set;
    }

    public String SpecialOfferChangeAfterDays
    {
        get;
        set;
    }

    public String SpecialOfferChangePopupTimes
    {
        get;
        set;
    }


    /// <summary>
    /// 限时优惠持续时间
    /// </summary>
    public String LimitedOfferExistTime
    {
        get;
        set;
    }

    /// <summary>
    /// 限时优惠展示频率
    /// </summary>
    public String LimitedOfferGapTime
    {
        get;
        set;
    }

    public String DefaultLimitedOffer
    {
        // Holds a productId; GetDefaultLimitedOfferIapItem matches it against entries and their
        // attached items.
        get;
        set;
    }

    /// <summary>
    /// 卖点文案子弹展示关卡
    /// </summary>
    public String SaleSloganShowLevel
    {
        get;
        set;
    }

    /// <summary>
    /// IapItem!
    /// </summary>
    public IapItemList listStore
    {
        get;
        set;
    }

    public string[] PercentArray
    {
        get;
        set;
    }

    public string PiggyBankMaxCount
    {
        get;
        set;
    }

    public String IsFold
    {
        get;
        set;
    }

    public string PiggyBankBeginLevel
    {
        get;
        set;
    }


    /// <summary>
    /// 根据ID获取对应的IapItem项
    /// </summary>
    /// <param name="itemId"></param>
    public IapItem GetIapItemById(string itemId)
    {
        // Scans in list order and checks each entry's own productId before its attached item's, so
        // the first entry that matches either way wins; returns null when nothing matches.
        for (int i = 0; i < listStore.listItems.Count; i++)
        {
            IapItem iapItem = listStore.listItems[i];
            if (iapItem.productId.Equals(itemId))
            {
                return iapItem;
            }
            else if(iapItem.attacthItem != null && iapItem.attacthItem.productId.Equals(itemId))
            {
                return iapItem.attacthItem;
            }
        }

        return null;
    }

    /// <summary>
    /// Only the gift-package type is handled; any other type leaves the result null, which
    /// HasPackageUnpurchased and GetActivePackage both check for.
    /// </summary>
    public List<IapItem> GetIapItemsForDifferentType(IapType type = IapType.e_GiftPackageActivities)
    {
        List<IapItem> allItems = GetIapItems();
        List<IapItem> listItems = null;

        if (type == IapType.e_GiftPackageActivities)
        {
            listItems = allItems.FindAll(FindGiftPackage);
        }

        return listItems;
    }

    /// <summary>
    /// Used as the FindAll predicate; int.Parse throws if any entry's iapType is not integer text,
    /// so one malformed entry stops the whole filter.
    /// </summary>
    private static bool FindGiftPackage(IapItem item)
    {
        IapType type = (IapType)(int.Parse(item.iapType));
        if (type == IapType.e_GiftPackageActivities)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Looks only at the first unbought gift pack in list order. Returns true just when both of its
    /// dates pass XUtils.IsValidDate and the current UTC time lies strictly between them; a later
    /// unbought pack with an open window is not considered.
    /// </summary>
    public bool HasPackageUnpurchased()
    {
        List<IapItem> listActiveData = GetIapItemsForDifferentType(IapType.e_GiftPackageActivities);
        bool ret = false;
        if (listActiveData == null)
        {
            ret = false;
        }
        else
        {
            IapItem iapItem = listActiveData.Find((x) =>
            {
                return x.isPurchaserSucceed == false;
            });

            if (iapItem != null)
            {
                if (!XUtils.IsValidDate(iapItem.startTime) || !XUtils.IsValidDate(iapItem.endTime))
                {
                    ret = false;
                }
                else
                {
                    DateTime startTime = Convert.ToDateTime(iapItem.startTime);
                    DateTime endTime = Convert.ToDateTime(iapItem.endTime);

                    if (DateTime.UtcNow > startTime && DateTime.UtcNow < endTime)
                    {
                        ret = true;
                    }
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// 获得当前应弹出的礼包活动
    /// </summary>
    public IapItem GetActivePackage()
    {
        // Prefers the entry flagged with isActivePackage "1". If that entry is already bought, or
        // none is flagged, it falls back to the first unbought gift pack in list order. With packs
        // A (flag "1", bought) and B (unbought), B is returned. Returns null when every pack is
        // bought. Dates are not checked here.
        List<IapItem> listActiveData = GetIapItemsForDifferentType(IapType.e_GiftPackageActivities);
        IapItem iapItemCached = null;

        if (listActiveData != null)
        {
            iapItemCached = listActiveData.Find((x) =>
            {
                return x.isActivePackage != null && x.isActivePackage.Equals("1");
            });

            if (iapItemCached != null)
            {
                if (iapItemCached.isPurchaserSucceed)
                {
                    iapItemCached = listActiveData.Find((x) =>
                    {
                        return x.isPurchaserSucceed == false;
                    });
                }
            }
            else
            {
                iapItemCached = listActiveData.Find((x) =>
                {
                    return x.isPurchaserSucceed == false;
                });
            }
        }

        return iapItemCached;
    }

    public IapItemList GetIapItemListByIndex(int index)
    {
        return listStore;
    }

    /// <summary>
    ///  获取没有捆绑销售的商品
    /// </summary>
    public List<IapItem> GetNoAttatchItems()
    {
        // Only entries with type code 2 through 50 other than the subscription type are filtered;
        // subscriptions and codes outside that range are always kept whatever their purchase
        // state. A filtered entry is dropped when it or its attached item is bought. Top-level
        // entries are returned, unlike GetAttacthItems.
        List<IapItem> listItems = new List<IapItem>();
        List<IapItem> allItems = GetIapItems();
        for (int i = 0; i < allItems.Count; i++)
        {
            IapType type = (IapType)(int.Parse(allItems[i].iapType));
            if ((int)type >= 2 && (int)type <= 50 && type != IapType.e_Subscription)
            {
                if (allItems[i].isPurchaserSucceed)
                {
                    continue;
                }
                else
                {
                    if (allItems[i].attacthItem != null && allItems[i].attacthItem.isPurchaserSucceed)
                    {
                        continue;
                    }
                }
            }
            listItems.Add(allItems[i]);
        }

        return listItems;
    }

    /// <summary>
    ///  获取捆绑销售的商品
    /// </summary>
    public List<IapItem> GetAttacthItems()
    {
        // Uses the same filter as GetNoAttatchItems, so both lists have the same length and order;
        // each surviving entry is replaced by its attacthItem when it has one.
        List<IapItem> listItems = new List<IapItem>();
        List<IapItem> allItems = GetIapItems();
        for (int i = 0; i < allItems.Count; i++)
        {
            IapType type = (IapType)(int.Parse(allItems[i].iapType));
            if ((int)type >= 2 && (int)type <= 50 && type != IapType.e_Subscription)
            {
                if (allItems[i].isPurchaserSucceed)
                {
                    continue;
                }
                else
                {
                    if (allItems[i].attacthItem != null && allItems[i].attacthItem.isPurchaserSucceed)
                    {
                        continue;
                    }
                }
            }
            if (allItems[i].attacthItem != null)
            {
                listItems.Add(allItems[i].attacthItem);
            }
            else
            {
                listItems.Add(allItems[i]);
            }
        }

        return listItems;
    }

    /// <summary>
    /// 获取Sale类型的所有商品(ads)数量
    /// </summary>
    /// <returns></returns>
    public int GetSaleItemsCount(bool isSubscription)
    {
        // Counts only type codes 2 through 50. When isSubscription is false, subscription entries
        // are counted even if bought; otherwise a counted entry must be unbought, along with its
        // attached item. Example: a bought code 7, an unbought code 8 and a bought subscription
        // give 2 when isSubscription is false and 1 when true.
        int iCount = 0;
        List<IapItem> allItems = GetIapItems();
        for (int i = 0; i < allItems.Count; i++)
        {
            IapType type = (IapType)(int.Parse(allItems[i].iapType));
            if ((int)type >= 2 && (int)type <= 50)
            {
                if (!isSubscription && type == IapType.e_Subscription)
                {
                    iCount++;
                }
                else
                {
                    if (allItems[i].isPurchaserSucceed)
                    {
                        continue;
                    }
                    else
                    {
                        if (allItems[i].attacthItem != null && allItems[i].attacthItem.isPurchaserSucceed)
                        {
                            continue;
                        }
                    }
                    iCount++;
                }
            }
        }

        return iCount;
    }

    /// <summary>
    /// 获取Sale类型的所有商品折叠后展示数量
    /// </summary>
    /// <returns></returns>
    public int GetFoldSaleItemsCount(bool isSubscription)
    {
        // Counts like GetSaleItemsCount, but only entries whose IsFirstShown is set to a nonzero
        // integer; empty text or "0" leaves the entry out.
        int iCount = 0;
        List<IapItem> allItems = GetIapItems();
        for (int i = 0; i < allItems.Count; i++)
        {
            IapType type = (IapType)(int.Parse(allItems[i].iapType));
            if ((int)type >= 2 && (int)type <= 50)
            {
                if (string.IsNullOrEmpty(allItems[i].IsFirstShown))
                {
                    continue;
                }
                else
                {
                    // Convert.ToBoolean maps any nonzero int to true; int.Parse throws on text
                    // that is not an integer.
                    bool isFirstShow = Convert.ToBoolean(int.Parse(allItems[i].IsFirstShown));
                    if (isFirstShow == false)
                    {
                        continue;
                    }

                    if (!isSubscription && type == IapType.e_Subscription)
                    {
                        iCount++;
                    }
                    else
                    {
                        if (allItems[i].isPurchaserSucceed)
                        {
                            continue;
                        }
                        else
                        {
                            if (allItems[i].attacthItem != null && allItems[i].attacthItem.isPurchaserSucceed)
                            {
                                continue;
                            }
                        }
                        iCount++;
                    }
                }
            }
        }

        return iCount;
    }

    /// <summary>
    /// 获取Iap所有的item!
    /// </summary>
    public List<IapItem> GetIapItems()
    {
        // Every query in the class reads through here, so listStore and its listItems must be set
        // before any of them run. The live list is returned, so a caller that changes it changes
        // the store.
        return listStore.listItems;
    }

    /// <summary>
    /// 获取没有捆绑销售的特定Iap Type，推广用!
    /// </summary>
    /// <returns></returns>
    public IapItem GetPromoteNoAttatchItemsByIapType(IapType promotionType)
    {
        // Outside the limit-sale case, returns the first top-level entry of the requested type
        // that is not bought; attached items are never examined or returned.
        List<IapItem> allItems = GetIapItems();

        //LimitSale只有一种类型，直接返回
        if (promotionType == IapType.e_LimitSale)
        {
            // For the limit-sale type, the first entry whose type text equals the enum's number is
            // returned even if bought, and no other entry is parsed.
            return allItems.Find((x) =>
            {
                return x.iapType.Equals(Convert.ToString((int)promotionType));
            });
        }

        for (int i = 0; i < allItems.Count; i++)
        {
            IapType type = (IapType)(int.Parse(allItems[i].iapType));

            if (type == promotionType && !allItems[i].isPurchaserSucceed)
            {
                return allItems[i];
            }
        }

        return null;
    }

    /// <summary>
    /// 获取捆绑销售的特定Iap Type，推广用!
    /// </summary>
    /// <returns></returns>
    public IapItem GetPromoteAttatchItemsByIapType(IapType promotionType)
    {
        // When an entry has an attached item, only that item's type and purchase flag decide, and
        // the parent is neither checked nor returned; entries without one are judged on their own.
        List<IapItem> allItems = GetIapItems();

        //LimitSale只有一种类型，直接返回
        if (promotionType == IapType.e_LimitSale)
        {
            return allItems.Find((x) =>
            {
                return x.iapType.Equals(Convert.ToString((int)promotionType));
            });
        }

        for (int i = 0; i < allItems.Count; i++)
        {
            if (allItems[i].attacthItem != null)
            {
                IapType type = (IapType)(int.Parse(allItems[i].attacthItem.iapType));

                if (type == promotionType && !allItems[i].attacthItem.isPurchaserSucceed)
                {
                    return allItems[i].attacthItem;
                }
            }
            else
            {
                IapType type = (IapType)(int.Parse(allItems[i].iapType));

                if (type == promotionType && !allItems[i].isPurchaserSucceed)
                {
                    return allItems[i];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// 获取没有捆绑销售的推广商品!
    /// </summary>
    public IapItem GetPromoteNoAttatchItems(string itemId, bool isSubsciption)
    {
        //这里只从已有的几个里面找,不会自己从新产生商品~!
        List<IapItem> allItems = GetIapItems();
        // Matches on the store tag id, not productId. Type code 100 is returned whether bought or
        // not, and type code 6 whenever isSubsciption is false; any other match is returned only
        // when unbought. A bought match does not stop the scan, so a later entry with the same id
        // can still be returned.
        for (int i = 0; i < allItems.Count; i++)
        {
            if (allItems[i].id.Equals(itemId))
            {
                if (int.Parse(allItems[i].iapType) == 100)
                {
                    return allItems[i];
                }
                else if (int.Parse(allItems[i].iapType) == 6 && !isSubsciption)
                {
                    return allItems[i];
                }

                if (!allItems[i].isPurchaserSucceed)
                {
                    return allItems[i];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// 获取推广商品
    /// </summary>
    public IapItem GetPromoteItems(string itemId, bool isSubsciption)
    {
        //这里只从已有的几个里面找,不会自己从新产生商品~!
        List<IapItem> allItems = GetIapItems();
        // Uses the same id match and the same type 100 and 6 rules as GetPromoteNoAttatchItems.
        for (int i = 0; i < allItems.Count; i++)
        {
            if (allItems[i].id.Equals(itemId))
            {
                if (int.Parse(allItems[i].iapType) == 100)   //出现订阅促销，无论是否已经订阅,直接返回显示！
                {
                    return allItems[i];
                }
                else if (int.Parse(allItems[i].iapType) == 6 && !isSubsciption) //如果是订阅商品且没有订阅过，也不要跳过
                {
                    return allItems[i];
                }

                // The attached item is returned only when neither it nor its parent is bought;
                // otherwise the scan moves on to later entries.
                if (allItems[i].attacthItem != null) //订阅类的促销商品有自身Item, attachedItem!
                {
                    if (!allItems[i].attacthItem.isPurchaserSucceed && !allItems[i].isPurchaserSucceed) //都没买，显示铂金的
                    {
                        return allItems[i].attacthItem;
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    if (!allItems[i].isPurchaserSucceed)
                    {
                        return allItems[i];
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// 根据ConfiItem的productId获取对应ConfigItem的PreBuyId中包含的商品
    /// </summary>
    public IapItem GetIapItemContainsPurchasedItem(string productId)
    {
        // Returns the first entry whose preBuyId array holds an element equal to productId. Array
        // Contains compares whole strings, so "coins_1" does not match "coins_10".
        List<IapItem> allItems = GetIapItems();
        for (int i = 0; i < allItems.Count; i++)
        {
            if (allItems[i].preBuyId != null && allItems[i].preBuyId.Contains(productId))
            {
                return allItems[i];
            }
        }

        return null;
    }
    /// <summary>
    /// 获取默认的限时折扣的iap
    /// </summary>
    public IapItem GetDefaultLimitedOfferIapItem()
    {
        //这里只从已有的几个里面找,不会自己从新产生商品~!
        List<IapItem> allItems = GetIapItems();
        // Looks up DefaultLimitedOffer as a productId the same way GetIapItemById does, returning
        // the attached item when it is the match; null when no product has that id.
        for (int i = 0; i < allItems.Count; i++)
        {
            if (allItems[i].productId.Equals(DefaultLimitedOffer))
            {
                return allItems[i];
            }
            else if (allItems[i].attacthItem != null && allItems[i].attacthItem.productId.Equals(DefaultLimitedOffer))
            {
                return allItems[i].attacthItem;
            }
        }

        return null;
    }

    /// <summary>
    /// 根据piggyRound(轮次)获取对应的piggyBank
    /// </summary>
    public List<IapItem> GetPiggyBankIapItem(int level)
    {
        // Collects every entry with type code 99 whose piggyround equals level, keeping list
        // order; an empty list means no piggy bank for that round.
        List<IapItem> allItems = GetIapItems();
        List<IapItem> piggyBankItems = new List<IapItem>();
        for (int i = 0; i < allItems.Count; i++)
        {
            // Because && short-circuits, piggyround is parsed only for type 99 entries, so other
            // entries may leave it empty.
            if (int.Parse(allItems[i].iapType) == 99
                && int.Parse(allItems[i].piggyround) == level)
            {
                piggyBankItems.Add(allItems[i]);
            }
        }

        return piggyBankItems;
    }

    /// <summary>
    /// Reads the configured store from the data manager rather than this instance. Returns false
    /// with iapItem null when there is no store or the player already subscribes.
    /// </summary>
    public bool MapSlideShowSunscription(out IapItem iapItem)
    {
        var iapStore = AppFacade.Instance.GetDataManager().BusinessData.ConfigData.IapStore;
        var isSubscription = AppFacade.Instance.GetDataManager().PlayerData.IsSubscription;

        iapItem = null;

        if (iapStore == null || isSubscription)
        {
            return false;
        }

        bool isPurchase = false;

        string imaDataStoreId = AppFacade.Instance.GetDataManager().ShopData.StoreId;

        // Players with IsRemoveAd get the attached variants, others the top-level entries; both
        // lists keep subscription entries whatever their purchase state.
        var datas = AppFacade.Instance.GetDataManager().PlayerData.IsRemoveAd
           ? iapStore.GetAttacthItems()
           : iapStore.GetNoAttatchItems();

        // The loop does not stop at a hit, so when several subscription entries are inside their
        // date window, the last one in list order is returned.
        for (int i = 0; i < datas.Count; i++)
        {
            IapType type = (IapType)(int.Parse(datas[i].iapType));

            if (type != IapType.e_Subscription)
            {
                continue;
            }

            if (!XUtils.IsValidDate(datas[i].startTime) || !XUtils.IsValidDate(datas[i].endTime))
            {
                continue;
            }

            DateTime startTime = Convert.ToDateTime(datas[i].startTime);
            DateTime endTime = Convert.ToDateTime(datas[i].endTime);

            if (DateTime.UtcNow > startTime
                && DateTime.UtcNow < endTime)
            {
                iapItem = datas[i];
                isPurchase = true;
            }
        }

        return isPurchase;
    }

    /// <summary>
    /// Applies the same hint index to every entry and its attached item. Once a code 2 entry has
    /// been rewritten to a new code, a later call with another index no longer changes its code,
    /// while code 6 entries take the new hint on every call.
    /// </summary>
    public void ConvertIapType(int index)
    {
        List<IapItem> allItems = GetIapItems();
        for (int i = 0; i < allItems.Count; i++)
        {
            var iapItem = allItems[i];

            iapItem.ConvertIapType(index);

            if (iapItem.attacthItem != null)
            {
                iapItem.attacthItem.ConvertIapType(index);
            }
        }
    }
}

/// <summary>
/// 表示IapConfi
/// </summary>
public class IapItemList
{
    /// <summary>
    /// 对应的item list!
    /// </summary>
    public List<IapItem> listItems
    {
        get;
        set;
    }
}

/// <summary>
/// 对应的一个商品的相关信息
/// </summary>
public class IapItem
{
    public PayType payType = PayType.unknown;

    //只给资源包使用，用于计算原价
    public string originPriceMultiples;

    public IapItem()
    {

    }

    /// <summary>
    /// Type code 6 only takes the hint at index and its coin count. Type code 2 is first rewritten
    /// to 7 through 12 from GetUiCount, then takes the same hint; a count outside 1 to 6 leaves it
    /// as 2. Example: isNoAds "1" plus a hint with a normal hint text and a valid normal sale gives
    /// 1+1+1+1 = 4, so the code becomes "10". Other codes stay untouched.
    /// </summary>
    public void ConvertIapType(int index)
    {
        if (iapType.Equals("6"))
        {
            if (hintProducts == null
                || index >= hintProducts.Length)
            {
                return;
            }

            var hintProduct = hintProducts[index];

            // An empty productCoins in the hint keeps the item's existing coin count.
            if (!string.IsNullOrEmpty(hintProduct.productCoins))
            {
                productCoins = hintProduct.productCoins;
            }

            curHintProduct = hintProduct;
        }
        else if (iapType.Equals("2"))
        {
            // The code is rewritten even when index is out of range, because GetUiCount counts
            // isNoAds before it looks at the hints.
            var uiCount = GetUiCount(index);

            switch (uiCount)
            {
                case 1:
                    iapType = "7";
                    break;
                case 2:
                    iapType = "8";
                    break;
                case 3:
                    iapType = "9";
                    break;
                case 4:
                    iapType = "10";
                    break;
                case 5:
                    iapType = "11";
                    break;
                case 6:
                    iapType = "12";
                    break;
                default:
                    break;
            }

            if (hintProducts == null
                || index >= hintProducts.Length)
            {
                BetaLog.Log.Error("hint products out of array.", null);
                return;
            }

            var hintProduct = hintProducts[index];

            if (!string.IsNullOrEmpty(hintProduct.productCoins))
            {
                productCoins = hintProduct.productCoins;
            }

            curHintProduct = hintProduct;
        }
    }

    /// <summary>
    /// Store tag!
    /// </summary>
    public string id
    {
        get;
        set;
    }

    /// <summary>
    /// google Store product Id
    /// </summary>
    public string productId
    {
        get;
        set;
    }

    public string[] preBuyId
    {
        get;
        set;
    }

    /// <summary>
    /// the count of the game golds user can get!
    /// </summary>
    public string productCoins
    {
        get;
        set;
    }

    /// <summary>
    /// the exchange rate price of the productLocalizedPrice
    /// </summary>
    public string productPrice
    {
        get;
        set;
    }

    /// <summary>
    /// the exchange rate price of the product ProductDollarPrice
    /// </summary>
    public string productDollarPrice
    {
        get;
        set;
    }
    public string productType
    {
        get;
        set;
    }

    public string iapType
    {
        // Held as integer text. The store queries parse it with int.Parse and compare it to
        // IapType values, and ConvertIapType may overwrite it.
        get;
        set;
    }

    public string isNoAds
    {
        get;
        set;
    }

    /// <summary>
    /// 是否是最优推荐！
    /// deprecated
    /// </summary>
    public string isBestIap
    {
        get;
        set;
    }

    /// <summary>
    /// 是否是推荐！
    /// deprecated
    /// </summary>
    public string isPopularIap
    {
        get;
        set;
    }

    public string percentMore
    {
        get;
        set;
    }

    /// <summary>
    /// 是否已经购买
    /// </summary>
    public bool isPurchaserSucceed
    {
        // The store's filters and promotion lookups skip an entry, or swap away from it, when this
        // is set on it or on its attached item.
        get;
        set;
    }

    public bool isSubscription
    {
        get;
        set;
    }

    public string SubscriptionPeriod
    {
        get;
        set;
    }

    public string SubscriptionPrice
    {
        get;
        set;
    }


    public string isFestivalSale
    {
        get;
        set;
    }


    public string piggyround
    {
        // Integer text compared with the round passed to GetPiggyBankIapItem; parsed only on type
        // 99 entries.
        get;
        set;
    }

    public string piggybanklimitcoins
    {
        get;
        set;
    }

    public string piggybankadjustcoins
    {
        get;
        set;
    }

    public string piggybankinterval
    {
        get;
        set;
    }

    public string settlementinterval
    {
        get;
        set;
    }

    public string piggybankmultiple
    {
        get;
        set;
    }
    public string[] piggybankfreecd
    {
        get;
        set;
    }
    public string coinaccumulation
    {
        get;
        set;
    }

    public string accumulationlimit
    {
        get;
        set;
    }

    public string isSubscriptionActivity
    {
        get;
        set;
    }

    public string startTime
    {
        // Parsed with Convert.ToDateTime after XUtils.IsValidDate; together with endTime it forms
        // a window that excludes both ends and is checked against DateTime.UtcNow.
        get;
        set;
    }

    public string endTime
    {
        get;
        set;
    }

    /// <summary>
    /// Json.NET skips this property, so it is never read from or written to the config JSON;
    /// IapServerPruduct.ConvertToIapItem sets it.
    /// </summary>
    [JsonIgnore]
    public Product product
    {
        get;
        set;
    }

    //一个IapStore中有多个礼包时，设定该礼包为默认弹出的礼包（值为"1"）
    public string isActivePackage
    {
        get;
        set;
    }

    /// <summary>
    /// 该项是一类商品组赠送项，优惠项！ type = 2/6
    /// </summary>
    public IapItem attacthItem
    {
        get;
        set;
    }

    /// <summary>
    /// 折叠商品的第一项购买后续项推广时，后续项有IapPopOrder来推送
    /// </summary>
    public IapPopOrder nextIapPop
    {
        get;
        set;
    }

    public string IsFirstShown
    {
        // Integer text; GetFoldSaleItemsCount counts an entry only when this parses to a nonzero
        // value.
        get;
        set;
    }

    public string RefreshEnable
    {
        get;
        set;
    }

    /// <summary>
    /// 当前商店显示的内容
    /// </summary>
    public HintProduct curHintProduct
    {
        get;
        set;
    }

    /// <summary>
    /// iap内显示的内容集合，多语言、大优惠、中优惠、小优惠
    /// </summary>
    public HintProduct[] hintProducts
    {
        get;
        set;
    }

    /// <summary>
    /// 折叠内购项中的四种类型的显示样式，
    /// 0---产品改变视觉色值
    /// 1---产品在此基础上叠加贴图（主要关卡对的上，例如原来商品：关卡号选择框——>万圣节南瓜骨头贴图）
    /// 2---产品独立推荐样式，以上两种在弹出时出现（例如原来商品：猪头——>万圣节南瓜、真钞形象）
    /// 3---产品横竖屏独立样式
    /// </summary>
    public string imageType
    {
        get;
        set;
    }

    public string productSpecificHint
    {
        get;
        set;
    }

    public string productMultiHint
    {
        get;
        set;
    }

    /// <summary>
    /// Starts at 1 and adds one when isNoAds is "1". If index addresses a hint, it adds one for
    /// each non-empty hint text and one for each sale string that GetHintSale accepts, giving 1 to
    /// 9. An out-of-range index returns right after the isNoAds step.
    /// </summary>
    public int GetUiCount(int index)
    {
        int uiCount = 1;

        if (isNoAds.Equals("1"))
        {
            uiCount++;
        }

        if (hintProducts == null
            || index >= hintProducts.Length)
        {
            return uiCount;
        }

        var hintProduct = hintProducts[index];

        if (!string.IsNullOrEmpty(hintProduct.productNormalHint))
        {
            uiCount++;
        }

        if (!string.IsNullOrEmpty(hintProduct.productSpecificHint))
        {
            uiCount++;
        }

        if (!string.IsNullOrEmpty(hintProduct.productMultiHint))
        {
            uiCount++;
        }

        if (!string.IsNullOrEmpty(hintProduct.productHalfHint))
        {
            uiCount++;
        }

        var hintSale = GetHintSale(hintProduct.productNormalHintSale);

        if (hintSale != null)
        {
            uiCount++;
        }

        hintSale = GetHintSale(hintProduct.productSpecificHintSale);

        if (hintSale != null)
        {
            uiCount++;
        }

        hintSale = GetHintSale(hintProduct.productMultiHintSale);

        if (hintSale != null)
        {
            uiCount++;
        }

        return uiCount;
    }

    /// <summary>
    /// Expects "discount,minutes": "0.7,120" gives discount 0.7 and minutes 120. Parts after the
    /// second are ignored; fewer than two parts, or either parse failing, gives null.
    /// </summary>
    public HintProductSale GetHintSale(string hintSaleStr)
    {
        if (string.IsNullOrEmpty(hintSaleStr))
        {
            return null;
        }

        var strs = hintSaleStr.Split(',');

        if (strs == null
            || strs.Length < 2)
        {
            return null;
        }

        var hintSale = new HintProductSale();
        bool ret = float.TryParse(strs[0], out hintSale.discount);

        bool ret1 = int.TryParse(strs[1], out hintSale.minutes);

        if (ret && ret1)
        {
            return hintSale;
        }

        return null;
    }

    /// <summary>
    /// Strips every digit run from the price to leave the currency text, multiplies the first
    /// number by originPriceMultiples and formats it to one decimal. Example: "$4.99" with multiple
    /// "2" gives 9.98, shown as "$10.0". Without productPrice, the dollar price is used with a "$"
    /// prefix. Returns null when no number is found or no multiple is set.
    /// </summary>
    public string GetOriginPrice()
    {
        string originPrice = null;
        
        string rawStr = productPrice ?? $"${this.productDollarPrice}";

        string currencySymbol = Regex.Replace(rawStr, @"\d+(?:,\d{3})*\.?\d*", string.Empty);

        Match match = Regex.Match(rawStr, @"\d+(?:,\d{3})*\.?\d*");
        if (match.Success && originPriceMultiples != null)
        {
            // The N1 format rounds to one decimal and may add the current culture's group
            // separators, as in "1,234.5".
            originPrice = currencySymbol + string.Format("{0:N1}", float.Parse(match.ToString().Replace(",", string.Empty), CultureInfo.InvariantCulture) * float.Parse(originPriceMultiples, CultureInfo.InvariantCulture));
        }

        return originPrice;
    }
}

public class IapPopOrder
{
    public string id;
    public string[] chooseoffer;
}

/// <summary>
/// A value type, so reading it from hintProducts or assigning it to curHintProduct copies all of
/// its fields.
/// </summary>
public struct HintProduct
{
    public string productCoins { get; set; }

    public string productNormalHint { get; set; }

    public string productSpecificHint { get; set; }

    public string productMultiHint { get; set; }

    public string productHalfHint { get; set; }

    public string productNormalHintSale { get; set; }

    public string productSpecificHintSale { get; set; }

    public string productMultiHintSale { get; set; }
}

/// <summary>
/// Filled only by GetHintSale; discount and minutes are public fields so that TryParse can write
/// into them through out.
/// </summary>
public class HintProductSale
{
    public int minutes;

    public float discount;
}
