/*
 * Connects the game to Unity IAP and to its own shop data. On Start it builds a store
 * configuration from the server product list and initializes Unity Purchasing with this component
 * as listener; OnInitialized copies store-localized prices onto the server products, records the
 * first currency code, and checks whether the saved subscription transaction still has a receipt.
 * The business-config events mark IapItems already bought (directly or through an attached item),
 * and once both the store and the business data are ready, prices are copied onto the config items
 * and PurchaseInitSuccessful fires once; m_BusinessLoad and m_InitStore decide which arrival does
 * that. A purchase runs BuyProductID, the pending list, then ProcessPurchase, which validates the
 * receipt, resolves the IapItem and grants coins, hints, ad removal or subscription state by
 * product type.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing.Security;

/// <summary>
/// Implements IStoreListener, so Unity Purchasing calls OnInitialized, OnInitializeFailed,
/// ProcessPurchase and OnPurchaseFailed on this component after UnityPurchasing.Initialize is given
/// it.
/// </summary>
public class PurchaserManager : MonoBehaviour, IStoreListener
{
    public PurchaserManager() { }

    /// <summary>
    /// Success and failure of the business config request go to the same handler, so purchase flags
    /// and prices are refreshed even when the download fails and the local config is used. These
    /// subscriptions must stay paired with the removals in OnDestroy.
    /// </summary>
    private void Awake()
    {
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.BusinessConfigDataRequestSuccess, OnLoadBusinessData);
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.BusinessConfigDataRequestFail, OnLoadBusinessData);
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.LoadServerJson, OnLoadServerJson);
    }

    /// <summary>
    /// InitializePurchasing reads ShopData.ServerProductList, so that list has to be filled before
    /// this component starts.
    /// </summary>
    private void Start()
    {
        ReportDataManager.PurchaserManagerStart();
        InitializePurchasing();
    }

    private void OnDestroy()
    {
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.BusinessConfigDataRequestSuccess, OnLoadBusinessData);
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.BusinessConfigDataRequestFail, OnLoadBusinessData);
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.LoadServerJson, OnLoadServerJson);
    }

    /// <summary>
    /// Returns true only when the business request has finished (success or fail), the main config
    /// is loaded, both refresh times are set and parse, and the current time lies strictly inside
    /// the window while the last refresh is before its start. Example: window 10:00 to 12:00, last
    /// refresh yesterday, now 11:00 gives true; a last refresh at 10:30 gives false. Any exception
    /// gives false.
    /// </summary>
    private bool isNeedRefreshOnceOffer()
    {
        try
        {
            if (AppFacade.Instance.GetDataManager().BusinessData.RequestTextState != RequestState.RequestSuccess && AppFacade.Instance.GetDataManager().BusinessData.RequestTextState != RequestState.RequestFail)
            {
                BetaLog.Log.Error("未加载完商业化配置，不刷新", null);
                return false;
            }
            if (!AppFacade.Instance.GetDataManager().ProcessData.GetMainConfig || AppFacade.Instance.GetDataManager().SourceData == null)
            {
                BetaLog.Log.Error("未加载完主配置，不刷新", null);
                return false;
            }
            ShopData shopData = AppFacade.Instance.GetDataManager().SourceData.ShopData;
            if (shopData == null || shopData.RefreshStartTime == null || shopData.RefreshEndTime == null)
            {
                BetaLog.Log.Error("刷新时间段未配置，不刷新", null);
                return false;
            }
            // DateTime.TryParse uses the current culture, so the configured strings must be in a
            // form that culture accepts.
            bool parseStart = DateTime.TryParse(shopData.RefreshStartTime, out var dateTimeStart);
            bool parseEnd = DateTime.TryParse(shopData.RefreshEndTime, out var dateTimeEnd);
            if (!parseStart || !parseEnd)
            {
                BetaLog.Log.Error("刷新时间段格式错误，不刷新", null);
                return false;
            }
            DateTime lastRefreshTime = AppFacade.Instance.GetDataManager().ShopData.LastOnceOfferRefreshTime;
            DateTime now = DateTime.Now;
            // The comparisons are strict: a time exactly equal to the start or end does not count
            // as inside the window.
            if (now > dateTimeStart && now < dateTimeEnd && lastRefreshTime < dateTimeStart)
            {
                return true;
            }
            BetaLog.Log.Info("不满足刷新条件", null);
            return false;
        }
        catch (Exception)
        {
            BetaLog.Log.Error("出现异常，不刷新", null);
            return false;
        }
    }

    /// <summary>
    /// Runs only inside a refresh window. After resetting the once-purchased items it sets
    /// isPurchaserSucceed to true for items still recorded as bought; it never sets the flag to
    /// false.
    /// </summary>
    private void OnLoadServerJson()
    {
        if (isNeedRefreshOnceOffer())
        {
            AppFacade.Instance.GetDataManager().ShopData.ResetOncePurchasedItems();
            UserConfigData businessData = AppFacade.Instance.GetDataManager().BusinessData.ConfigData;
            if (businessData == null)
            {
                return;
            }
            List<IapItem> itemList = businessData.IapStore.GetIapItems();
            for (int i = 0; i < itemList.Count; ++i)
            {
                // An item counts as bought when either its own product id or the product id of its
                // attacthItem is recorded as succeeded.
                if (AppFacade.Instance.GetDataManager().ShopData.IsPurchaserSucceed(itemList[i].productId))
                {
                    itemList[i].isPurchaserSucceed = true;
                }
                else if (itemList[i].attacthItem != null && AppFacade.Instance.GetDataManager().ShopData.IsPurchaserSucceed(itemList[i].attacthItem.productId))
                {
                    itemList[i].isPurchaserSucceed = true;
                }
            }
        }
    }

    /// <summary>
    /// Handler for both outcomes of the business config request; with no ConfigData there is
    /// nothing to mark, so it returns before any refresh or pricing.
    /// </summary>
    private void OnLoadBusinessData()
    {
        UserConfigData businessData = AppFacade.Instance.GetDataManager().BusinessData.ConfigData;
        if (businessData == null)
        {
            return;
        }
        if (isNeedRefreshOnceOffer())
        {
            AppFacade.Instance.GetDataManager().ShopData.ResetOncePurchasedItems();
        }
        List<IapItem> itemList = businessData.IapStore.GetIapItems();
        for (int i = 0; i < itemList.Count; ++i)
        {
            // A true CPlayerPrefs bool stored under the product id is moved into ShopData and the
            // key deleted, so each such flag is carried over only once.
            if (CPlayerPrefs.GetBool(itemList[i].productId, false))
            {
                AppFacade.Instance.GetDataManager().ShopData.PurchaserSucceed(itemList[i].productId);
                //RemoveKey old plugin 
                CPlayerPrefs.DeleteKey(itemList[i].productId);
            }
            if (AppFacade.Instance.GetDataManager().ShopData.IsPurchaserSucceed(itemList[i].productId))
            {
                itemList[i].isPurchaserSucceed = true;
            }
            else if (itemList[i].attacthItem != null && AppFacade.Instance.GetDataManager().ShopData.IsPurchaserSucceed(itemList[i].attacthItem.productId))
            {
                itemList[i].isPurchaserSucceed = true;
            }
        }

        // Prices come from the store, so they can be copied only after OnInitialized; if the store
        // is not ready yet, OnInitialized does it later because m_BusinessLoad is set below.
        if (IsInitialized())
        {
            InitializeProductPrice();
        }

        // m_BusinessLoad is set the first time this handler gets past the ConfigData check;
        // OnInitialized reads it to decide whether to push prices itself.
        if(!m_BusinessLoad)
        {
            string tdConfigName = AppFacade.Instance.GetDataManager().BusinessData.ConfigData.GetCurrentUserConfig().ConfigName;
            string tdGroupId = AppFacade.Instance.GetDataManager().ShopData.GroupId;
            m_BusinessLoad = true;
        }
    }

    /// <summary>
    /// Copies productLocalizedPrice, filled from the store in OnInitialized, onto each config item
    /// with a matching server product; items without one keep their current price and are only
    /// logged.
    /// </summary>
    private void InitializeProductPrice()
    {
        UserConfigData businessData = AppFacade.Instance.GetDataManager().BusinessData.ConfigData;
        if (businessData == null || businessData.IapStore == null)
        {
            return;
        }
        List<IapItem> itemList = businessData.IapStore.GetIapItems();
        for (int i = 0; i < itemList.Count; ++i)
        {
            IapServerPruduct pruduct = AppFacade.Instance.GetDataManager().ShopData.GetIapProduct(itemList[i].productId);
            if (pruduct != null)
            {
                itemList[i].productPrice = pruduct.productLocalizedPrice;
            }
            else
            {
                DebugInfo(string.Format("local config no exist product {0}", itemList[i].productId));
            }
        }
        // Either OnLoadBusinessData or OnInitialized may reach this first; the flag makes
        // PurchaseInitSuccessful fire a single time for the component's lifetime.
        if(!m_InitStore)
        {
            EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.PurchaseInitSuccessful);
            m_InitStore = true;
        }
    }

    #region UnityPurchaser

    /// <summary>
    /// The controller and extension provider are handed in by OnInitialized; IsInitialized tests
    /// both, and being static they are shared by every instance of this component.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;
    public const string GooglePlayPublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
    private static IAppleExtensions m_AppleExtensions;
    /// <summary>
    /// Created in InitializePurchasing before the store starts; GetValidateRiceipt depends on it
    /// for every purchase on mobile and macOS.
    /// </summary>
    private CrossPlatformValidator m_Validator;

    /// <summary>
    /// Does nothing once the store is initialized. Initialization is asynchronous; the result
    /// arrives through OnInitialized or OnInitializeFailed.
    /// </summary>
    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        DebugInfo("Purchaser is initializing.");
        var module = StandardPurchasingModule.Instance();
        var builder = ConfigurationBuilder.Instance(module);
        Dictionary<string, IapServerPruduct> productList = AppFacade.Instance.GetDataManager().ShopData.ServerProductList;

        builder.Configure<IGooglePlayConfiguration>().SetPublicKey(GooglePlayPublicKey);
        foreach (IapServerPruduct product in productList.Values)
        {
            // productType is a numeric string cast to Unity's ProductType, where 0 is Consumable,
            // 1 NonConsumable and 2 Subscription; a non-numeric value makes int.Parse throw and
            // stops initialization.
            builder.AddProduct(product.id, (ProductType)int.Parse(product.productType));
        }
        
        // Built from the Google Play and Apple tangle data and the application identifier, before
        // Initialize, so it exists when the first ProcessPurchase arrives.
        m_Validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), UnityEngine.Application.identifier);
        UnityPurchasing.Initialize(this, builder);
    }

    public bool IsInitialized()
    {
        return (m_StoreController != null && m_StoreExtensionProvider != null);
    }

    /// <summary>
    /// Only forwards; how the purchase is handled later depends on the product's type in the store
    /// definition, not on this method.
    /// </summary>
    public void BuyConsumable(string productId)
    {
        BuyProductID(productId);
    }

    /// <summary>
    /// Requires an initialized store and an available product. The id is added to the pending list
    /// before InitiatePurchase; PurchaseNonConsumable uses that entry to tell a new purchase from a
    /// restore, and ProcessPurchase or OnPurchaseFailed removes it.
    /// </summary>
    public void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);
            if (product != null && product.availableToPurchase)
            {
                DebugInfo(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                AppFacade.Instance.GetDataManager().ShopData.AddPendingProduct(productId);
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.PurchaseFailed);
                Toast.instance.ShowMessage(Language.Get("Purchase_Failed_Des7"), 1.5f, ToastPositionEnum.low, 35);
                DebugInfo("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.PurchaseFailed);
            Toast.instance.ShowMessage(Language.Get("Purchase_Failed_Des1"), 1.5f, ToastPositionEnum.low, 35);
            DebugInfo("BuyProductID FAIL. Not initialized.");
        }
    }

    /// <summary>
    /// Only iOS and macOS run a restore; restored transactions come back through ProcessPurchase,
    /// and since they are not pending, non-consumables take the restore branch there. Elsewhere it
    /// only logs.
    /// </summary>
    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Toast.instance.ShowMessage(Language.Get("Purchase_Failed_Des3"), 1.5f, ToastPositionEnum.low, 35);
            DebugInfo("RestorePurchases FAIL. Not initialized.");
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            DebugInfo("RestorePurchases started ...");
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) =>
            {
                DebugInfo("RestorePurchases continuing: " + result +
                    ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            DebugInfo("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    /// <summary>
    /// 初始化完成
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // The controller and provider are stored first so IsInitialized is already true for
        // InitializeProductPrice and IsAndroidSubscriptionActive below.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        try
        {
            string countryCode = string.Empty;
            Dictionary<string, IapServerPruduct> productList = AppFacade.Instance.GetDataManager().ShopData.ServerProductList;
            foreach (IapServerPruduct product in productList.Values)
            {
                Product p = m_StoreController.products.WithID(product.id);
                if (p != null && !string.IsNullOrEmpty(p.metadata.localizedPriceString))
                {
                    // Removes every uppercase ASCII letter from the store string, e.g. "US$0.99"
                    // becomes "$0.99" and "CHF 1.00" becomes " 1.00".
                    string tempLocalizedPriceString = Regex.Replace(p.metadata.localizedPriceString, @"[A-Z]", string.Empty);
                    product.productLocalizedPrice = tempLocalizedPriceString;
                    // CountryCode receives the ISO currency code of the first product that has a
                    // price; it stays empty if none has one.
                    if (string.IsNullOrEmpty(countryCode))
                    {
                        countryCode = p.metadata.isoCurrencyCode;
                    }
                }
                else
                {
                    DebugInfo("缺少内购项配置：" + product.id);
                }
            }
            // If the business config arrived first, prices are pushed to its items now; otherwise
            // OnLoadBusinessData does it when the config arrives.
            if (m_BusinessLoad)
            {
                InitializeProductPrice();
            }
            AppFacade.Instance.GetDataManager().BusinessData.CountryCode = countryCode;
        }
        catch (Exception e)
        {
            // Exceptions are logged and swallowed so the subscription check below still runs.
            BetaLog.Log.Exception(e, null);
        }

        IsAndroidSubscriptionActive();
    }

    /// <summary>
    /// The controller stays null, so IsInitialized stays false and later BuyProductID and
    /// RestorePurchases calls take their not-initialized branches.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.PurchaseInitFailer);
        DebugInfo("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        ProductDefinition where = args.purchasedProduct.definition;
        DebugInfo("ProcessPurchase ." + where.id);
        // Receipts are validated only on Android, iOS and macOS; on other platforms, such as the
        // editor, purchases go straight to granting.
        if (Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            if (GetValidateRiceipt(args.purchasedProduct) == null)
            {
                EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.PurchaseFailed);
                AppFacade.Instance.GetDataManager().ShopData.RemovePendingProduct(where.id);
                Toast.instance.ShowMessage(Language.Get("Purchase_Failed_Des7"), 1.5f, ToastPositionEnum.low, 35);
                // A rejected receipt returns Complete, so the store closes the transaction without
                // any reward, and the pending entry is removed.
                return PurchaseProcessingResult.Complete;
            }
        }
        string orderId = args.purchasedProduct.transactionID;
        string orderInformation = string.Empty;
        Dictionary<string, string> dic = new Dictionary<string, string>();
        try
        {
            // The receipt is read as UnifiedReceipt JSON, and its Payload as a
            // UnityChannelPurchaseReceipt, to send the raw json and signature with the report; any
            // parse failure just leaves the dictionary without them.
            UnifiedReceipt unifieds = JsonConvert.DeserializeObject<UnifiedReceipt>(args.purchasedProduct.receipt);
            if (unifieds != null && !string.IsNullOrEmpty(unifieds.Payload))
            {
                UnityChannelPurchaseReceipt unityreceipt = JsonConvert.DeserializeObject<UnityChannelPurchaseReceipt>(unifieds.Payload);
                dic.Add("receipt", unityreceipt.json);
                dic.Add("signature", unityreceipt.signature);
            }
        }
        catch
        {
        }

        try
        {
            //获取服务器配置
            UserConfigData businessData = AppFacade.Instance.GetDataManager().BusinessData.ConfigData;
            // Returning Pending leaves the transaction open, so Unity IAP delivers it again
            // through ProcessPurchase, for example after the next initialization.
            if (businessData.IapStore == null)
            {
                DebugInfo("商业化数据异常.");
                Toast.instance.ShowMessage(Language.Get("Purchase_Failed_Des8"), 1.5f, ToastPositionEnum.low, 35);
                return PurchaseProcessingResult.Pending;
            }
            // The item is looked up in the business store first, then in the piggy bank's showing
            // list, and finally built from the server product; with no match at all the purchase
            // stays Pending.
            IapItem item = businessData.IapStore.GetIapItemById(where.id);
            if (item == null)
            {
                List<IapItem> showingIapItems = AppFacade.Instance.GetDataManager().PiggyBankData.ShowingIapList;
                if (showingIapItems != null)
                    item = showingIapItems.Find(x => x.productId == where.id);
                if (item == null)
                {
                    IapServerPruduct pruduct = AppFacade.Instance.GetDataManager().ShopData.GetIapProduct(where.id);
                    if (pruduct != null)
                        item = pruduct.ConvertToIapItem(args.purchasedProduct);
                    else
                    {
                        DebugInfo(string.Format("商业化配置表没有找到对应的内购id [{0}]", where.id));
                        return PurchaseProcessingResult.Pending;
                    }
                }
            }

            DebugInfo(string.Format("ProcessPurchase: PASS. Product: '{0}'", where.id));
            // The handlers below read item.product.definition.id for statistics, so it must be set
            // before the switch.
            item.product = args.purchasedProduct;
            switch (where.type)
            {
                case ProductType.Consumable:
                    PurchaseConsumable(item, orderId, JsonConvert.SerializeObject(dic));
                    break;
                case ProductType.NonConsumable:
                    PurchaseNonConsumable(item, orderId, JsonConvert.SerializeObject(dic));
                    break;
                case ProductType.Subscription:
                    PurchaseSubscription(item, args, orderId, JsonConvert.SerializeObject(dic));
                    break;
            }

            item.isPurchaserSucceed = true;
        }
        catch
        {
            EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.PurchaseFailed);
            return PurchaseProcessingResult.Complete;
        }
       
        // Reached only after the grant ran without an exception; the id leaves the pending list.
        AppFacade.Instance.GetDataManager().ShopData.RemovePendingProduct(where.id);

        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Every failure raises PurchaseFailed. A cancel or any of the listed store errors removes the
    /// pending entry; DuplicateTransaction leaves it in place; a reason not listed here throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.PurchaseFailed);

        switch (failureReason)
        {
            case PurchaseFailureReason.UserCancelled:
                AppFacade.Instance.GetDataManager().ShopData.RemovePendingProduct(product.definition.id);
                Toast.instance.ShowMessage(Language.Get("Purchase_Failed_Des5"), 1.5f, ToastPositionEnum.low, 35);
                break;
            case PurchaseFailureReason.DuplicateTransaction:
                Toast.instance.ShowMessage(Language.Get("Purchase_Failed_Des6"), 1.5f, ToastPositionEnum.low, 35);
                break;
            case PurchaseFailureReason.ExistingPurchasePending:
            case PurchaseFailureReason.PaymentDeclined:
            case PurchaseFailureReason.ProductUnavailable:
            case PurchaseFailureReason.PurchasingUnavailable:
            case PurchaseFailureReason.SignatureInvalid:
            case PurchaseFailureReason.Unknown:
                AppFacade.Instance.GetDataManager().ShopData.RemovePendingProduct(product.definition.id);
                Toast.instance.ShowMessage(Language.Get("Purchase_Failed_Des7"), 1.5f, ToastPositionEnum.low, 35);
                break;
            default:
                throw new ArgumentOutOfRangeException("failureReason", failureReason, null);
        }
        DebugInfo(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
    }

    void IsIosSubscriptionActive()
    {
    }

    /// <summary>
    /// Collects the transaction ids of all store products holding a receipt. If the saved
    /// subscription transaction is not among them, the subscription is treated as ended: the flag
    /// is cleared, EcnomicMultiHint is doubled, reversing the halving in PurchaseSubscription (4 to
    /// 2 on purchase, back to 4 here), the begin time is reset to the Unix epoch and the saved id
    /// is cleared. Called from OnInitialized on every platform.
    /// </summary>
    void IsAndroidSubscriptionActive()
    {
        List<string> transactionIds = new List<string>();
        foreach (Product product in m_StoreController.products.all)
        {
            if (product.hasReceipt)
            {
                transactionIds.Add(product.transactionID);
            }
        }
        string transactionId = AppFacade.Instance.GetDataManager().ShopData.SubscriptionItems;
        if (!string.IsNullOrEmpty(transactionId) && !transactionIds.Contains(transactionId))
        {
            //User has canceled subscription
            AppFacade.Instance.GetDataManager().PlayerData.IsSubscription = false;
            AppFacade.Instance.GetDataManager().SkillData.EcnomicMultiHint <<= 1;
            AppFacade.Instance.GetDataManager().SkillData.SubscriptionMultiHintCount = 0;
            AppFacade.Instance.GetDataManager().ShopData.SubscriptionBeginTime = new DateTime(1970, 1, 1);
            AppFacade.Instance.GetDataManager().ShopData.SubscriptionItems = string.Empty;
        }
    }

    /// <summary>
    /// Piggy bank items pay out the bank's balance times piggybankmultiple; all other items grant
    /// hints through PurchaseHint plus a fixed productCoins amount.
    /// </summary>
    private void PurchaseConsumable(IapItem item,string orderId, string orderInformation)
    {
        int hint1 = 0;
        int hint2 = 0;
        int hint3 = 0;
        IapType itemType = IapType.e_Normal;
        // iapType must be a numeric string: int.Parse checks that the value is defined in IapType
        // before Enum.Parse converts it; an empty or undefined value keeps e_Normal.
        if (!string.IsNullOrEmpty(item.iapType) && Enum.IsDefined(typeof(IapType), int.Parse(item.iapType)))
        {
            itemType = (IapType)Enum.Parse(typeof(IapType), item.iapType);
        }
        if (itemType == IapType.e_PiggyBank)
        {
            // Example: balance 300 and multiple 2 credit 600 coins, and productCoins becomes "600"
            // so PurchaseSuccessful listeners see the amount paid out.
            int multiple = Convert.ToInt32(item.piggybankmultiple);
            int tempCoins = AppFacade.Instance.GetDataManager().PiggyBankData.CurrencyBalance * multiple;
            item.productCoins = tempCoins.ToString();

            AppFacade.Instance.GetDataManager().CurrencyData.CreditBalance(tempCoins);
            AppFacade.Instance.GetDataManager().PiggyBankData.CurrencyBalance = 0;
            AppFacade.Instance.GetDataManager().PiggyBankData.CreditBalance = tempCoins;
            AppFacade.Instance.GetDataManager().PiggyBankData.ShowingIapList.Clear();
            AppFacade.Instance.GetDataManager().PiggyBankData.AccountLevel = 0;
            AppFacade.Instance.GetDataManager().PiggyBankData.PurchaseCount += 1;

            IapStore shopData = AppFacade.Instance.GetDataManager().BusinessData.ConfigData.IapStore;
            int PiggyBankMaxCount = Convert.ToInt32(shopData.PiggyBankMaxCount);
            // Example: with PiggyBankMaxCount 3 the bank is deactivated after the third purchase.
            if (AppFacade.Instance.GetDataManager().PiggyBankData.PurchaseCount >= PiggyBankMaxCount)
            {
                AppFacade.Instance.GetDataManager().PiggyBankData.IsActive = false;
            }

            EventUtil.EventDispatcher.TriggerEvent<IapItem>(GlobalEvents.PurchaseSuccessful, item);

            // The popup counters are reset after PurchaseSuccessful is raised, so listeners of
            // that event still see the old values.
            AppFacade.Instance.GetDataManager().PiggyBankData.Popuptimes = 0;
            AppFacade.Instance.GetDataManager().PiggyBankData.FullPopuptimes = 0;

            //打点
            AppFacade.Instance.GetDataManager().PropStatisticsData.AddReward(PropStatisticsData.RewardLocation.piggybank_buy,
                0, 0, 0, tempCoins, false, 0, 0, item.product.definition.id,
                AppFacade.Instance.GetDataManager().BusinessData.GetStringPrice(item.product.definition.id), item.payType.ToString());

            BQAnalyReport.PostUserBuyNew(item.productId, tempCoins, item.payType.ToString(), orderId, orderInformation);
        }
        else
        {
            PurchaseHint(item, out hint1, out hint2, out hint3);
            AppFacade.Instance.GetDataManager().CurrencyData.CreditBalance(int.Parse(item.productCoins));
            EventUtil.EventDispatcher.TriggerEvent<IapItem>(GlobalEvents.PurchaseSuccessful, item);

            //打点
            AppFacade.Instance.GetDataManager().PropStatisticsData.AddReward(PropStatisticsData.RewardLocation.buy,
                hint1, hint2, hint3, int.Parse(item.productCoins), false, 0, 0, item.product.definition.id,
                AppFacade.Instance.GetDataManager().BusinessData.GetStringPrice(item.product.definition.id), item.payType.ToString());

            BQAnalyReport.PostUserBuyNew(item.productId, int.Parse(item.productCoins), item.payType.ToString(), orderId, orderInformation);
        }
    }

    /// <summary>
    /// Ad removal is applied for every delivery of a non-consumable; coins and hints are granted
    /// only if the id is pending, meaning it was bought through BuyProductID. Otherwise it is
    /// treated as a restore: ads are disabled, a restore toast shows and the report carries 0 coins
    /// with pay type "restore".
    /// </summary>
    private void PurchaseNonConsumable(IapItem item, string orderId, string orderInformation)
    {
        AppFacade.Instance.GetDataManager().PlayerData.IsRemoveAd = true;
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.RemoveAd);

        if (AppFacade.Instance.GetDataManager().ShopData.IsContainPendingProduct(item.productId))
        {
            //add coins for normal IAP NonConsumable
            int hint1 = 0;
            int hint2 = 0;
            int hint3 = 0;
            PurchaseHint(item, out hint1, out hint2, out hint3);
            AppFacade.Instance.GetDataManager().CurrencyData.CreditBalance(int.Parse(item.productCoins));
            EventUtil.EventDispatcher.TriggerEvent<IapItem>(GlobalEvents.PurchaseSuccessful, item);

            //打点
            AppFacade.Instance.GetDataManager().PropStatisticsData.AddReward(PropStatisticsData.RewardLocation.buy,
                hint1, hint2, hint3, int.Parse(item.productCoins), false, 0, 0, item.product.definition.id,
                AppFacade.Instance.GetDataManager().BusinessData.GetStringPrice(item.product.definition.id), item.payType.ToString());

            BQAnalyReport.PostUserBuyNew(item.productId, int.Parse(item.productCoins), item.payType.ToString(), orderId, orderInformation);
        }
        else
        {
            AppFacade.Instance.GetAdManager().DisableAD();
            Toast.instance.ShowMessage(Language.Get("RESTORE_SUCCESSFUL"), 3f, ToastPositionEnum.low, 35);
            BQAnalyReport.PostUserBuyNew(item.productId, 0, "restore", orderId, orderInformation);
        }
    }

    /// <summary>
    /// hint3 starts at 1 to count the multi hint that is always added below. The coins, specific
    /// hints and multi hints from the config are granted only while the product is not yet recorded
    /// as succeeded. Example: productCoins "100" and productMultiHint "2" on a first purchase
    /// report 100 coins and 3 multi hints.
    /// </summary>
    private void PurchaseSubscription(IapItem item, PurchaseEventArgs args, string orderId, string orderInformation)
    {
        int hint1 = 0;
        int hint2 = 0;
        int hint3 = 1;

        if (!AppFacade.Instance.GetDataManager().ShopData.IsPurchaserSucceed(item.productId))
        {
            int specificHint = 0, multiHint = 0;
            if (!string.IsNullOrEmpty(item.curHintProduct.productSpecificHint))
            {
                specificHint = int.Parse(item.curHintProduct.productSpecificHint);
            }
            if (!string.IsNullOrEmpty(item.curHintProduct.productMultiHint))
            {
                multiHint = int.Parse(item.curHintProduct.productMultiHint);
            }

            AppFacade.Instance.GetDataManager().CurrencyData.CreditBalance(int.Parse(item.productCoins));
            AppFacade.Instance.GetDataManager().SkillData.AddSpecificHintCount(specificHint);
            AppFacade.Instance.GetDataManager().SkillData.AddMultiHintCount(multiHint);

            hint1 += int.Parse(item.productCoins);
            hint2 += specificHint;
            hint3 += multiHint;
        }

        // Halves EcnomicMultiHint; IsAndroidSubscriptionActive doubles it back when the
        // subscription ends.
        AppFacade.Instance.GetDataManager().SkillData.EcnomicMultiHint >>= 1;
        AppFacade.Instance.GetDataManager().SkillData.AddMultiHintCount(1);
        AppFacade.Instance.GetDataManager().SkillData.SubscriptionMultiHintCount = 1;
        AppFacade.Instance.GetDataManager().ShopData.SubscriptionBeginTime = DateTime.Now;
        // The transaction id saved here is what IsAndroidSubscriptionActive later searches for
        // among products holding a receipt.
        AppFacade.Instance.GetDataManager().ShopData.SubscriptionItems = args.purchasedProduct.transactionID;
        AppFacade.Instance.GetDataManager().PlayerData.IsSubscription = true;
        EventUtil.EventDispatcher.TriggerEvent<IapItem>(GlobalEvents.PurchaseSuccessful, item);

        //打点
        AppFacade.Instance.GetDataManager().PropStatisticsData.AddReward(PropStatisticsData.RewardLocation.buy,
            0, hint2, hint3, hint1, false, 0, 0, item.product.definition.id,
            AppFacade.Instance.GetDataManager().BusinessData.GetStringPrice(item.product.definition.id), item.payType.ToString());

        BQAnalyReport.PostUserBuyNew(item.productId, hint1, item.payType.ToString(), orderId, orderInformation);
    }

    /// <summary>
    /// Validates the receipt and returns its last entry, logging each entry's purchase date. An
    /// IAPSecurityException, or an empty result through LastOrDefault, gives null, which
    /// ProcessPurchase treats as an invalid receipt; other exceptions propagate to the caller.
    /// </summary>
    public IPurchaseReceipt GetValidateRiceipt(Product p)
    {
        try
        {
            var result = m_Validator.Validate(p.receipt);
            IPurchaseReceipt unified = result.LastOrDefault();
            for (int i = 0; i < result.Length; i++)
            {
                DebugInfo("Validate" + i + result[i].purchaseDate);
            }
            return unified;
        }
        catch (IAPSecurityException reason)
        {
            DebugInfo("Validate Invalid receipt, not unlocking content " + reason.Message);
            return null;
        }
    }

    /// <summary>
    /// Each hint field is optional: an empty string grants nothing and leaves the out value 0,
    /// while a non-empty one must parse as a number or the parse throws.
    /// </summary>
    private void PurchaseHint(IapItem item, out int hint1,out int hint2,out int hint3)
    {
        hint1 = 0;
        if (!string.IsNullOrEmpty(item.curHintProduct.productNormalHint))
        {
            int normalHint = int.Parse(item.curHintProduct.productNormalHint);
            AppFacade.Instance.GetDataManager().SkillData.AddNormalHintCount(normalHint);
            hint1 = normalHint;
        }

        hint2 = 0;
        if (!string.IsNullOrEmpty(item.curHintProduct.productSpecificHint))
        {
            int specificHint = int.Parse(item.curHintProduct.productSpecificHint);
            AppFacade.Instance.GetDataManager().SkillData.AddSpecificHintCount(specificHint);
            hint2 = specificHint;
        }

        hint3 = 0;
        if (!string.IsNullOrEmpty(item.curHintProduct.productMultiHint))
        {
            int multiHint = int.Parse(item.curHintProduct.productMultiHint);
            AppFacade.Instance.GetDataManager().SkillData.AddMultiHintCount(multiHint);
            hint3 = multiHint;
        }

        if (!string.IsNullOrEmpty(item.curHintProduct.productHalfHint))
        {
            float halfHint = float.Parse(item.curHintProduct.productHalfHint);
            // A value within 0.1 of 1.0, such as "1", buys one hour of half-price hints; any other
            // value, such as "0.5", buys 30 minutes.
            if (Math.Abs(halfHint - 1.0f) < 0.1f)
            {
                AppFacade.Instance.GetDataManager().ShopData.PurchaseOneHourTimes += 1;
                AppFacade.Instance.GetDataManager().SkillData.AddHintHalfTime(1, 0);
                AppFacade.Instance.GetDataManager().SkillData.PurchaseHintHalfTime = DateTime.Now;
                EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.AddHintHalfTime);
            }
            else
            {
                AppFacade.Instance.GetDataManager().ShopData.PurchaseHalfHourTimes += 1;
                AppFacade.Instance.GetDataManager().SkillData.AddHintHalfTime(0, 30);
                AppFacade.Instance.GetDataManager().SkillData.PurchaseHintHalfTime = DateTime.Now;
                EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.AddHintHalfTime);
            }
        }
        // Each sale key is resolved through GetHintSale; only a found sale applies its discount
        // for its minutes, and only the normal-hint sale also stamps PurchaseHintHalfTime.
        HintProductSale curSale = item.GetHintSale(item.curHintProduct.productNormalHintSale);
        if (curSale != null)
        {
            AppFacade.Instance.GetDataManager().SkillData.PurchaseHintHalfTime = DateTime.Now;
            AppFacade.Instance.GetDataManager().SkillData.AddHintSale(curSale.discount, curSale.minutes);
        }
        curSale = item.GetHintSale(item.curHintProduct.productSpecificHintSale);
        if (curSale != null)
        {
            AppFacade.Instance.GetDataManager().SkillData.AddSpecificHintSale(curSale.discount, curSale.minutes);
        }
        curSale = item.GetHintSale(item.curHintProduct.productMultiHintSale);
        if (curSale != null)
        {
            AppFacade.Instance.GetDataManager().SkillData.AddMultiHintSale(curSale.discount, curSale.minutes);
        }
    }

    #endregion

    /// <summary>
    /// Prefixes every message with m_LogTag so this component's log lines can be filtered.
    /// </summary>
    private void DebugInfo(string str)
    {
        BetaLog.Log.InfoFormat("{0}: {1}", m_LogTag, str);
    }

    private const string m_LogTag = "PurchaserManager";
    /// <summary>
    /// Set once the first business config has been handled; tells OnInitialized whether config
    /// items are ready to receive prices.
    /// </summary>
    private bool m_BusinessLoad = false;
    /// <summary>
    /// Guards PurchaseInitSuccessful so it is raised only once, whichever path prices the items
    /// first.
    /// </summary>
    private bool m_InitStore = false;
}
