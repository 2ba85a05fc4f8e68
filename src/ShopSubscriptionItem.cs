/*
 * Presents a weekly subscription product with a long legal description whose price placeholder is
 * filled in, and opens the support, privacy or terms page when the matching link in that text is
 * clicked. Initialize repeats the parent sale setup without the hint-sale widgets and without
 * calling base.Initialize. It then builds a price string and formats it into the description and
 * two further price labels, and sets a subscription pay type. The href listener is attached in
 * Start before the base Start and removed in OnDestroy before the base OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopSubscriptionItem : ShopSaleItem
{
    /// <summary>
    /// Href names used by the links in the description. OnHrefClick matches the same strings
    /// written as literals.
    /// </summary>
    private readonly string m_SupportKey = "supporturl";
    private readonly string m_PrivacyKey = "privacyurl";
    private readonly string m_TermsKey = "termsurl";
    private readonly string m_SupportUrl = "http://support.apple.com/kb/ht4098";
    private readonly string m_PrivacyUrl = "https://legal.example/privacy";
    private readonly string m_TermsUrl = "https://legal.example/terms";
    /// <summary>
    /// Composite format string whose {0} receives the price text built in Initialize. The href
    /// value of the embedded anchor is the name that LinkImageText passes to OnHrefClick.
    /// </summary>
    private readonly string m_SubscriptionDes = "Word Crossy is a paid auto-renewable subscription that allows you get exclusive rewards, instant boost and have 7day's privilege. \nSubscription price is {0} per week with 3-day free trial. \n\n\nEnd of free trial and subscription renewal \nWhen the trial period ends, Google Play automatically charges your account at the amount set for the weekly subscription, and continuing at the subscription interval.\nYou may cancel the free trial at any time, at the end of the trial period the subscription expires and Google Play doesn't charge your account.\n\n\nSubscription cancellation \nYou may cancel the subscription at any time. You can view the subscriptions and cancel them from the My Apps screen in the Play Store app or from the app's product details page in the Play Store app. For more information please visit the link \n<a href=supporturl> https://support.google.com/googleplay/answer/7018481 </a> \nIf you cancel subscription during a billing cycle Google Play doesn't offer a refund, instead it allows you to enjoy its benefits until the end of the current billing cycle. The cancellation comes into effect after the current billing period has passed. \n\n\nApp uninstallation \nIf you decide to uninstall the app having purchased a subscription then you will get a notification from Play Store app that you have an active subscription. If you still decide to uninstall the app the subscription remains active and recurring billing continues. \nYou can return to cancel associated subscriptions at any time in the My apps screen of the Play store app. If you choose to cancel the uninstallation, the app and subscriptions remain as they were.";
    public LinkImageText m_textPrice;
    public Text m_textPrice2;
    public Text m_textPrice3;

    protected override void Start()
    {
        m_textPrice.onHrefClick.AddListener(OnHrefClick);
        base.Start();
    }

    protected override void OnDestroy() {
        m_textPrice.onHrefClick.RemoveListener(OnHrefClick);
        base.OnDestroy();
    }

    /// <summary>
    /// Receives the href name of the clicked link. Names other than the three known ones fall
    /// through and do nothing.
    /// </summary>
    private void OnHrefClick(string hrefName)
    {
        switch (hrefName)
        {
            case ("supporturl"): { Application.OpenURL(m_SupportUrl); } break;
            case ("privacyurl"): { Application.OpenURL(m_PrivacyUrl); } break;
            case ("termsurl"): { Application.OpenURL(m_TermsUrl); } break;
        }
    }

    /// <summary>
    /// Replaces the ShopSaleItem setup entirely rather than extending it, so changes to the
    /// parent's Initialize are not picked up here.
    /// </summary>
    protected override void Initialize()
    {
        if (textCoins != null)
        {
            textCoins.text = iapItem.productCoins;
        }
        if (textPercentMore != null)
        {
            textPercentMore.text = iapItem.percentMore;
        }
        if (!string.IsNullOrEmpty(iapItem.imageType) && m_ListImgTrans != null)
        {
            int iSet = int.Parse(iapItem.imageType);
            if (iSet < m_ListImgTrans.childCount)
            {
                m_ListImgTrans.GetChild(iSet).gameObject.SetActive(true);
            }
        }
        InitHintText(m_NormalHintText, iapItem.curHintProduct.productNormalHint, normalHintObjects);
        InitHintText(m_SpecificlHintText, iapItem.curHintProduct.productSpecificHint, specificHintObjects);
        InitHintText(m_MultiHintText, iapItem.curHintProduct.productMultiHint, multiHintObjects);
        InitHintText(m_halfiHintText, iapItem.curHintProduct.productHalfHint, halfHintObjects);
        SetObjectsActive(!isRemoveAds, removeAdsObjects);

        // productPrice is used whenever it is non-null, even if empty; only a null falls back to a
        // dollar sign prefixed to productDollarPrice.
        string coins = iapItem.productPrice ?? string.Format("${0}", iapItem.productDollarPrice);
        // Appends the text after the first slash of SubscriptionPrice, which must therefore
        // contain a slash. For example, "$4.99" with "4.99/week" gives "$4.99/week".
        coins = string.Format("{0}/{1}",coins, iapItem.SubscriptionPrice.Split('/')[1]);
        m_textPrice.text = string.Format(m_SubscriptionDes, coins);
        // These two labels use their own current text as the format, so the {0} placeholder is
        // replaced in place. A second Initialize would find no placeholder left.
        m_textPrice2.text = string.Format(m_textPrice2.text, coins);
        m_textPrice3.text = string.Format(m_textPrice3.text, coins);
        // Assigned at the end of Initialize regardless of isShopItem.
        iapItem.payType = PayType.shopsubscription;
    }

    protected override void OnPurchaseSucceed(IapItem item)
    {
        base.OnPurchaseSucceed(item);
        int guide = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel;
        string tags = AppFacade.Instance.GetDataManager().BusinessData.PlayerTag;
        string groupName = AppFacade.Instance.GetDataManager().ShopData.GroupId;
        string subDailogOpenStyle = AppFacade.Instance.GetDataManager().ShopData.SubDialogOpenStyle.ToString();
        
    }
    protected override void BuyProduct()
    {
        base.BuyProduct();
    }
    protected override void BuyProduct(string productId)
    {
        base.BuyProduct(productId);
    }
}
