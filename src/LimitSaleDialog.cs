/*
 * Limited-sale promotion that chooses its IAP item in Init and closes itself when the LimitSaleEnd
 * event fires. The listener added in Start is removed in OnDestroy.
 */
using System;
public class LimitSaleDialog : PromoteDialog
{
    public ShopClockText clockText;

    protected override void Start()
    {
        base.Start();
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.LimitSaleEnd, OnLimitSaleEnd);
       
       
    }
    
    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.LimitSaleEnd, OnLimitSaleEnd);
    }

    protected override void Init()
    {
        var isRemoveAds = AppFacade.Instance.GetDataManager().PlayerData.IsRemoveAd;
        var iapStore = AppFacade.Instance.GetDataManager().BusinessData.ConfigData.IapStore;
        // Players who have bought something get the item looked up from GetMaxPriceIapItem's
        // result, or the default offer when no item matches. An empty result returns early and
        // leaves promotionItem unchanged.
        if (AppFacade.Instance.GetDataManager().PlayerData.IsBuy)
        {
            var maxPrivce = AppFacade.Instance.GetDataManager().GetMaxPriceIapItem();
            if (string.IsNullOrEmpty(maxPrivce))
            {
                return;
            }
            var purchasedDollarPrice= iapStore.GetIapItemContainsPurchasedItem(maxPrivce);
            if (purchasedDollarPrice ==null)
            {
                 promotionItem.iapItem = iapStore.GetDefaultLimitedOfferIapItem();
            }
            else
            {
                promotionItem.iapItem = purchasedDollarPrice;
            }
        }
        else
        {
            promotionItem.iapItem = iapStore.GetDefaultLimitedOfferIapItem();
        }
        var isNoAdds = Convert.ToInt32(promotionItem.iapItem.isNoAds);
        // isRemoveAds becomes true when the player has already removed ads or isNoAds converts to
        // 0, since Convert.ToBoolean is false only for zero.
        promotionItem.isRemoveAds = isRemoveAds || !Convert.ToBoolean(isNoAdds);
        promotionItem.dialog = this;
    }

    private void OnLimitSaleEnd()
    {
        Close();
    }
}
