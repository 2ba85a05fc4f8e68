/*
 * A sale item for the limited-time offer: it tags purchases as limitsale and, on a success event,
 * disables its button and advances the promote popup progress.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using DG.Tweening;

public class ShopLimitSaleItem : ShopSaleItem
{
    protected override void Initialize()
    {
        base.Initialize();
    }

    protected override void InitilizeSource()
    {
        iapItem.payType = PayType.limitsale;
    }

    protected override void OnPurchaseSucceed(IapItem item)
    {
        // Expects a non-null item, and disables the Button on this object rather than one in a
        // child.
        if (item.productId.Equals(iapItem.productId))
        {
            PlayCoinAnimation();
        }
        GetComponent<Button>().interactable = false;
        PromoteController.Instance.AddPopupProgress();
    }

    protected override void BuyProduct()
    {
        base.BuyProduct();
    }

    protected override void BuyProduct(string productId)
    {
        base.BuyProduct(productId);
    }

    protected override void ReportData()
    {
        string userId = AppFacade.Instance.GetDataManager().BusinessData.ConfigData.GetCurrentUserConfig().ConfigName;

    }
}
