/*
 * Fills in a shop or promotion sale entry from its iapItem: coin count, bonus percentage, one
 * banner image picked by index, four hint-count labels with their companion objects, three
 * hint-sale widgets and the remove-ads decorations. Initialize runs the base setup first and then
 * drives InitHintText, InitHintSale and SetObjectsActive. Each of these turns GameObjects on or
 * off depending on whether the product data carries a value. InitilizeSource tags the purchase
 * with a pay type chosen by isShopItem. After a successful purchase it checks whether the bought
 * product is the next promotion item and, if so, advances the promotion popup progress.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopSaleItem : ShopBaseItem
{
    public Text textCoins;
    public Text textPercentMore;
    public GameObject[] removeAdsObjects;
    public GameObject[] normalHintObjects;
    public GameObject[] specificHintObjects;
    public GameObject[] multiHintObjects;
    public GameObject[] halfHintObjects;
    public Text m_NormalHintText;
    public Text m_SpecificlHintText;
    public Text m_MultiHintText;
    public Text m_halfiHintText;
    public Transform m_ListImgTrans;
    /// <summary>
    /// Selects the pay type set in InitilizeSource: true marks a shop sale, false a promotion sale.
    /// </summary>
    public bool isShopItem;
    public ShopHintSaleItem normalHintSale;
    public ShopHintSaleItem specificHintSale;
    public ShopHintSaleItem multiHintSale;

    protected override void Initialize()
    {
        base.Initialize();
        if (textCoins != null)
        {
            textCoins.text = iapItem.productCoins;
        }
        if (textPercentMore != null)
        {
            textPercentMore.text = iapItem.percentMore;
        }
        // imageType holds a child index under m_ListImgTrans, so "2" activates the third child. It
        // is parsed with int.Parse, so it must be numeric text, and an index at or beyond
        // childCount is ignored.
        if(!string.IsNullOrEmpty(iapItem.imageType) && m_ListImgTrans != null)
        {
            int iSet = int.Parse(iapItem.imageType);
            if (iSet < m_ListImgTrans.childCount)
            {
                m_ListImgTrans.GetChild(iSet).gameObject.SetActive(true);
            }        
        }
        // A hint label and its objects are shown only when both the Text and the hint string are
        // present; otherwise the objects are hidden.
        InitHintText(m_NormalHintText, iapItem.curHintProduct.productNormalHint, normalHintObjects);
        InitHintText(m_SpecificlHintText, iapItem.curHintProduct.productSpecificHint, specificHintObjects);
        InitHintText(m_MultiHintText, iapItem.curHintProduct.productMultiHint, multiHintObjects);
        InitHintText(m_halfiHintText, iapItem.curHintProduct.productHalfHint, halfHintObjects);
        // GetHintSale resolves the sale id for each hint kind, and a null result hides that sale
        // widget.
        InitHintSale(normalHintSale,iapItem.GetHintSale(iapItem.curHintProduct.productNormalHintSale));
        InitHintSale(specificHintSale,iapItem.GetHintSale(iapItem.curHintProduct.productSpecificHintSale));
        InitHintSale(multiHintSale,iapItem.GetHintSale(iapItem.curHintProduct.productMultiHintSale));
        // The remove-ads decorations stay visible only while isRemoveAds is false.
        SetObjectsActive(!isRemoveAds, removeAdsObjects);
    }
    protected override void InitilizeSource()
    {
        if (isShopItem)
        {
            iapItem.payType = PayType.shopsale;
        }
        else
        {
            iapItem.payType = PayType.promotionsale;
        }
    }
    /// <summary>
    /// A null Text hides the objects even when the hint string is non-empty, so a label must be
    /// wired for its hint to appear.
    /// </summary>
    public void InitHintText(Text text, string hint, GameObject[] objects)
    {
        if (text != null && !string.IsNullOrEmpty(hint))
        {
            text.text = hint;
            SetObjectsActive(true, objects);
        }
        else
        {
            SetObjectsActive(false, objects);
        }
    }
    /// <summary>
    /// A null hintSaleItem leaves everything untouched. Otherwise visibility follows whether
    /// hintSale exists, and SetDisplayInfo runs only for an existing sale.
    /// </summary>
    public void InitHintSale(ShopHintSaleItem hintSaleItem,HintProductSale hintSale)
    {
        if (hintSaleItem != null)
        {
            if (hintSale != null)
            {
                hintSaleItem.gameObject.SetActive(true);
                hintSaleItem.SetDisplayInfo(hintSale);
            }
            else
            {
                hintSaleItem.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// objects must be non-null and every entry assigned, because each element is dereferenced
    /// without a check.
    /// </summary>
    public void SetObjectsActive(bool active, GameObject[] objects)
    {
        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].SetActive(active);
        }
    }
    protected override void OnPurchaseSucceed(IapItem item)
    {
        base.OnPurchaseSucceed(item);
        IapStore pStore = AppFacade.Instance.GetDataManager().BusinessData.ConfigData.IapStore;
        // The base purchase handling runs first. The promotion popup progress advances only when
        // the bought product id equals the id of the next promotion item from the store config.
        IapItem nextPromote = PromoteController.Instance.GetNextPromoteItemType(pStore);
        if (nextPromote != null && item.productId.Equals(nextPromote.productId))
        {
            PromoteController.Instance.AddPopupProgress();
        }
    }
    protected override void ReportData()
    { 
        string configName = AppFacade.Instance.GetDataManager().BusinessData.ConfigData.GetCurrentUserConfig().ConfigName;
        string groupName = AppFacade.Instance.GetDataManager().ShopData.GroupId;
    }
}
