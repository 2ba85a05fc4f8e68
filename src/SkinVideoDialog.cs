/*
 * A dialog for one skin theme, passed in through the dialog parameters. Its single button changes
 * role with state: with no theme it applies the original skin. For a cached theme that is bought,
 * or unlocked by level, it applies that theme; otherwise it buys the theme with the balance in
 * CurrencyData. Applying a skin updates SkinData, reloads the main skin scene when in PlayScene,
 * sets the dialog mask and returns to the skin pick dialog. The dialog also listens for store
 * purchase events and shows a linked store product's price on the button.
 */
using BetaLog;
using EventUtil;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SkinVideoDialog : Dialog
{
    /// <summary>
    /// Set in Start and cleared in OnDestroy. Because it is static, it reflects only the most
    /// recent instance.
    /// </summary>
    public static bool IsOpen { get; private set; }

    public Transform ContentTrans;
    public GameObject skinPrefab;
    public Button BuyButton;
    public Button OkButton;
    public Text LabelCoin;
    public Text LabelBuy;
    public GameObject Node_buy;
    public Text text_use;

    /// <summary>
    /// Theme manifest data read in Start. Null means the dialog stands for the original skin.
    /// </summary>
    private SkinResourcesManifestData m_data = null;

    public SkinSystem SkSystem {
        get {
            return SystemManager.Instance().FindModule<SkinSystem>();
        }
    }

    public IapItem Item {
        get {
            // Looks up the store product by the theme's Productid. Returns null when there is no
            // theme, config or store.
            if (null == m_data) {
                return null;
            }
            UserConfigData config = AppFacade.Instance.GetDataManager().BusinessData.ConfigData;
            if (config != null && config.IapStore != null) {
                IapItem rItem = config.IapStore.GetIapItemById(m_data.Productid);
                return rItem;
            }

            return null;
        }
    }

    protected override void Start() {
        EventDispatcher.AddEventListener<IapItem>(GlobalEvents.PurchaseSuccessful, OnPurchaseSucceed);
        EventDispatcher.AddEventListener(GlobalEvents.PurchaseFailed, OnPurchaseFailed);
        // Read before Initilize and InitPrice, which both depend on it.
        m_data = (SkinResourcesManifestData)dialogParams.getExtraObject(DialogType.SkinVideoDialog.ToString(), null);
        base.Start();
        IsOpen = true;
        Initilize();
        InitPrice();
    }

    private void OnDestroy()
    {
        IsOpen = false;
        EventDispatcher.RemoveEventListener<IapItem>(GlobalEvents.PurchaseSuccessful, OnPurchaseSucceed);
        EventDispatcher.RemoveEventListener(GlobalEvents.PurchaseFailed, OnPurchaseFailed);
        var btn = BuyButton.onClick;
        btn.RemoveAllListeners();
        // Closing the dialog clears the selected skin, which SkinSystem.LoadAssetFromSkinPrefab
        // uses to build prefab paths.
        AppFacade.Instance.GetDataManager().SkinData.CurrentSelectedSkinName = null;
    }

    public virtual void Initilize()
    {
        if(null == m_data)
        {
            AppFacade.Instance.GetDataManager().SkinData.CurrentSelectedSkinName = "SkinOriginal";
            BuyButton.onClick.AddListener(() =>
            {
                SetCurrentSkin("SkinOriginal");
            });
            Node_buy.SetActive(false);
            text_use.gameObject.SetActive(true);
            return;
        }
        // An uncached theme gets no button listener and no preview here.
        bool isCachingSkin = SkSystem.IsCachingSkin(m_data.ThemeName);
        if (isCachingSkin) {
            bool isBought = AppFacade.Instance.GetDataManager().SkinData.GetBoughtSkinThemeStatus(m_data.ThemeName);
            int calOpenLevel = GD.ThemeConfig(Int32.Parse(m_data.ThemeName)).open_level;
            // A theme is usable when bought, or when the player's level reaches its open_level;
            // e.g. level 12 unlocks a theme with open_level 10.
            if (isBought || GD.Level >= calOpenLevel)
            {
                Node_buy.SetActive(false);
                text_use.gameObject.SetActive(true);
                LabelCoin.text = GD.ThemeConfig(Int32.Parse(m_data.ThemeName)).price.ToString();
                BuyButton.onClick.AddListener(OnUseButtonClick);
            }
            else
            {
                Node_buy.SetActive(true);
                text_use.gameObject.SetActive(false);
                LabelCoin.text = GD.ThemeConfig(Int32.Parse(m_data.ThemeName)).price.ToString();
                BuyButton.onClick.AddListener(OnBuyButtonClick);
            }
            AppFacade.Instance.GetDataManager().SkinData.CurrentSelectedSkinName = m_data.ThemeName;

            // For example, theme "5" loads the preview prefab "skin_05_preview" from that theme's
            // bundles.
            string theme = string.Format("{0:D2}", int.Parse(m_data.ThemeName));
            string assetFileId = "skin_" + theme + "_preview";
            AppFacade.Instance.GetResourceManager().getPrefabAssetBundle<GameObject>(m_data.ThemeName, assetFileId, OnLoadSuccess);
        }
    }

    void OnLoadSuccess(GameObject obj)
    {
        // The template object is hidden even when the load returned null.
        skinPrefab.SetActive(false);
        Log.Info("Prefab load success " + (obj != null ? obj.name : "null"));
        if (obj != null && ContentTrans != null)
        {
            var target = GameObject.Instantiate(obj, ContentTrans);
        }
    }

    public void OkCancleClick()
    {
        DialogController.instance.ShowDialog(DialogType.SkinPickDialog, DialogShow.REPLACE_CURRENT);
    }

    //------------------------------------------------------------------------------
    // 货币系统
    //------------------------------------------------------------------------------

    private void InitPrice()
    {
        if (Item == null) {
            return;
        }
        // Uses the store's price text and falls back to the dollar price, e.g. 1.99 shows as
        // "$1.99".
        BuyButton.GetComponentInChildren<Text>().text = Item.productPrice ?? string.Format("${0}", Item.productDollarPrice);
    }

    private void BuyProduct()
    {
        // Shows a toast and returns when there is no network, so no purchase starts.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Toast.instance.ShowMessage("Please check your connection and try again later", 1.5f);
            return;
        }
        AppFacade.Instance.GetDataManager().ShopData.ClickShopItem = true;
        AppFacade.Instance.GetPurchaserManager().BuyProductID(Item.productId);
        Sound.instance.PlayButton();
        CUtils.RecordPlayerClickIap(Item.productId);
        String configName = AppFacade.Instance.GetDataManager().BusinessData.ConfigData.GetCurrentUserConfig().ConfigName;
    }

    private void OnPurchaseSucceed(IapItem item)
    {
        if (item == null) {
            return;
        }
        IapItem current = Item;
        if (current != null && item.productId.Equals(current.productId)) {
        }
    }

    private void OnPurchaseFailed()
    {
    }

    //---------------------------------------------------------------------------------------------------------------
    // 皮肤业务处理
    //---------------------------------------------------------------------------------------------------------------
    void OnUseButtonClick() {
        SetCurrentSkin(m_data.ThemeName);
    }

    void SetCurrentSkin(string skinName)
    {
        string newSkin = skinName;
        string currentSkin = AppFacade.Instance.GetDataManager().SkinData.CurrentSkinName;
        // The scene reloads only when the skin actually changes and the current scene is
        // PlayScene. Choosing the skin already in use goes straight to the mask and logging.
        if (!string.IsNullOrEmpty(newSkin) && !newSkin.Equals(currentSkin))
        {
            AppFacade.Instance.GetDataManager().SkinData.CurrentSkinName = newSkin;
            if (AppFacade.Instance.GetSceneLoadManager().SceneName == "PlayScene")
            {
                SkSystem.LoadMainSkinScene(null);
            }
            Log.Info("you selected " + newSkin);
        }
        // Skin "1" and the default name both use the original mask and are logged as theme 1. A
        // numeric theme such as "3" loads "Skin03_BG_Tex_Blur".
        if(skinName == "1" || skinName == "SkinOriginal")
        {
            StaticUI.Instance.dialogMask = StaticUI.Instance.originalMask;
            GDLog.ThemeUsed(1);
        }
        else
        {
            string themeid = string.Format("{0:D2}", Int32.Parse(skinName));
            string assetFileId = "Skin" + themeid + "_BG_Tex_Blur";
            SkSystem.LoadAsset<Sprite>(SkinHelper.GetBlurTexturePath(assetFileId, skinName), assetFileId, texture =>
            {
                StaticUI.Instance.dialogMask = texture;
            }, null);
            XlsxTheme xlsxThemeData = GD.ThemeConfig(int.Parse(skinName));
            GDLog.ThemeUsed(xlsxThemeData.id);
        }

        // 返回选择界面
        DialogController.instance.ShowDialog(DialogType.SkinPickDialog, DialogShow.REPLACE_CURRENT);
    }

    void OnBuyButtonClick()
    {
        XlsxTheme xlsxThemeData = GD.ThemeConfig(Int32.Parse(m_data.ThemeName));
        int diamond = xlsxThemeData.price;
        // A balance equal to the price is enough. The debit, bought flag and logging all happen
        // before the skin is applied.
        if (AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance >= diamond)
        {
            AppFacade.Instance.GetDataManager().CurrencyData.DebitBalance(diamond);
            AppFacade.Instance.GetDataManager().SkinData.SetBoughtSkinThemeStatus(m_data.ThemeName, true);
            SetBoughtStatus();
            GDLog.ThemePurchased(xlsxThemeData.id);
            GDLog.BQConsumeCoinForTheme(xlsxThemeData.id);
        }
        else
        {
            // 提示砖石不够去充值
            StoreDialog.Source = StoreDialog.OpenSource.BuyLife;
            // With too little balance, the shop opens with BuyLife as its source.
            DialogController.instance.ShowDialog(DialogType.Shop, null);
        }

    }

    void SetBoughtStatus()
    {
        Node_buy.SetActive(false);
        text_use.gameObject.SetActive(true);
        LabelCoin.text = GD.ThemeConfig(Int32.Parse(m_data.ThemeName)).price.ToString();
        // Buying applies the skin at once, which also returns to the pick dialog.
        OnUseButtonClick();
    }
}
