/*
 * Shows or hides the limited-sale shop button. Visibility is decided from
 * ShopData.LimitSaleIsActive and the hours since LimitSaleActiveTime, once at Start and again on
 * PurchaseInitSuccessful. LimitSaleStart shows the button, while LimitSaleEnd, LimitSaleTagChange
 * and a successful limit-sale purchase hide it and clear the flag. Clicking opens the LimitSale
 * dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopLimitSaleButton : MonoBehaviour
{
    public Button button;
    public ShopClockText clockText;

    void Start()
    {
        // Visibility is evaluated at start as well as on the init event.
        OnPurchaseInitSucceed();
    }

    void OnEnable()
    {
        // Listeners exist only while this component is enabled, so events raised while it is
        // disabled are not seen.
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.PurchaseInitSuccessful, OnPurchaseInitSucceed);
        EventUtil.EventDispatcher.AddEventListener<IapItem>(GlobalEvents.PurchaseSuccessful, OnPurchaseSucceed);
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.LimitSaleStart, OnLimitSaleStart);
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.LimitSaleEnd, OnLimitSaleEnd);
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.LimitSaleTagChange, OnLimitSaleEnd);
        button.onClick.AddListener(OnClick);
    }

    void OnDisable()
    {
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.PurchaseInitSuccessful, OnPurchaseInitSucceed);
        EventUtil.EventDispatcher.RemoveEventListener<IapItem>(GlobalEvents.PurchaseSuccessful, OnPurchaseSucceed);
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.LimitSaleStart, OnLimitSaleStart);
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.LimitSaleEnd, OnLimitSaleEnd);
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.LimitSaleTagChange, OnLimitSaleEnd);
        button.onClick.RemoveListener(OnClick);
    }

    void OnPurchaseSucceed(IapItem item)
    {
        // iapType must parse as an int; a successful purchase of any e_LimitSale product ends the
        // sale.
        IapType iapType = (IapType)int.Parse(item.iapType);
        if(iapType== IapType.e_LimitSale)
        {
            OnClockComplete();
        }
    }

    void OnPurchaseInitSucceed()
    {
        // Missing config, user config or store leaves the button as it is.
        if (AppFacade.Instance.GetDataManager().BusinessData.ConfigData == null)
        {
            return;
        }
        if (AppFacade.Instance.GetDataManager().BusinessData.ConfigData.GetCurrentUserConfig() == null)
        {
            return;
        }
        IapStore iapsStore= AppFacade.Instance.GetDataManager().BusinessData.ConfigData.IapStore;
        if (iapsStore == null)
        {
            return;
        }
        if (!AppFacade.Instance.GetDataManager().ShopData.LimitSaleIsActive)
        {
            button.gameObject.SetActive(false);
            return;
        }
        // LimitedOfferExistTime is in hours: if the sale was activated 30 hours ago and "24" is
        // configured, it has expired, so the flag is cleared and the button hidden.
        if ((DateTime.Now - AppFacade.Instance.GetDataManager().ShopData.LimitSaleActiveTime).TotalHours < Convert.ToInt32(iapsStore.LimitedOfferExistTime))
        {
            button.gameObject.SetActive(true);
        }
        else{
            AppFacade.Instance.GetDataManager().ShopData.LimitSaleIsActive = false;
            button.gameObject.SetActive(false);
        }
    }



    void OnClockComplete()
    {
        button.gameObject.SetActive(false);
        AppFacade.Instance.GetDataManager().ShopData.LimitSaleIsActive = false;
    }

    void OnClick()
    {
   
        DialogController.instance.ShowDialog(DialogType.LimitSale);
        Sound.instance.PlayButton(Sound.Button.Default);
    }

    void OnLimitSaleStart()
    {
        button.gameObject.SetActive(true);
    }

    void OnLimitSaleEnd()
    {
        OnClockComplete();
    }
}
