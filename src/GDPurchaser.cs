/*
 * Connects Unity IAP with the game by registering each item's store ID as a consumable, starting
 * one purchase at a time, granting goods when the store reports a purchase, and logging paid
 * purchases after receipt validation. Before a purchase starts, its good ID and scene are saved to
 * player prefs under the product ID, so a purchase delivered later, even after a restart, can
 * still be matched and granted through the restore path. At grant time a validation record takes a
 * snapshot of the player. The record is saved while validation is pending and is used up by
 * LogAfterValidate, which clears it.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

using Newtonsoft.Json;

/// <summary>
/// Pending purchase data, stored by product ID until the store reports success or failure.
/// </summary>
public class GDPurchaseRecord
{
    public int goodId;
    public GDPurchaseScene scene;
}

/// <summary>
/// Snapshot of the player taken when a purchase is granted. It is kept until LogAfterValidate
/// reports it, and it is serialized to player prefs so a pending validation survives a restart.
/// </summary>
public class GDValidateRecord
{
    public int levelBefore;
    public int coinBefore;
    public int hint1Before;
    public int hint2Before;
    public int hint3Before;
    public int goodId;          // 商品ID(内购商铺or折扣包)
    public string channel;      // 买的渠道
    public bool isSale;         // 是否是折扣包
    public int payDayPass;      // 充值距离首次安装天数
    public string orderId;
    public string payload;
    public int localCent;       // 商店金额, 以分为单位
    public string localCurrency;    // 商店货币
}

public class GDPurchaser : IStoreListener
{
	private IStoreController controller;
	private IExtensionProvider extensions;
	private GDPurchaseCallback callback;

	private Dictionary<string, GDPurchaseRecord> recorder;    // 购买中恢复所用数据

    private const string GooglePlayPublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
    private CrossPlatformValidator validator;
    private GDValidateRecord validateRecord;

    /// <summary>
    /// Initialization is asynchronous, so controller stays null until OnInitialized runs and Buy
    /// fails with -1 until then. Pending records are loaded first so that ProcessPurchase can match
    /// purchases delivered after startup.
    /// </summary>
    public GDPurchaser()
	{
        InitRecord();

        var module = StandardPurchasingModule.Instance();
        var builder = ConfigurationBuilder.Instance(module);

        foreach (var iap in GD.GetAllItemsData())
        {
            builder.AddProduct(iap.play_id, ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);

        InitValidaor();
	}

	/// <summary>
	/// While a callback is stored, further calls return without invoking their own callback. The
	/// record is saved before InitiatePurchase so the grant can still be matched if the app stops
	/// mid-purchase.
	/// </summary>
	public void Buy(int goodId, GDPurchaseCallback callback, GDPurchaseScene scene) {
		if (controller == null)
		{
			callback(false, -1);
			return;
		}

		if (this.callback == null)
		{
            var iap = GD.GetItemData(goodId);
            var productId = iap.play_id;

            AddRecord(productId, new GDPurchaseRecord() {
				goodId = goodId, scene = scene,
			});
			this.callback = callback;
			controller.InitiatePurchase(productId);
		}
	}

    private void InitRecord()
    {
        recorder = JsonConvert.DeserializeObject<Dictionary<string, GDPurchaseRecord>>(UPlayerPrefs.GetString("SYLARIO_Purchaser_ProcessingGood", string.Empty));
        // 初始化RECORD
        if (recorder == null)
        {
            recorder = new Dictionary<string, GDPurchaseRecord>();
        }
    }

    private void AddRecord(string productId, GDPurchaseRecord data)
    {
        // An existing entry for the same product is replaced, and the whole dictionary is written
        // back to prefs.
        if (recorder.ContainsKey(productId))
        {
            GDDebug.Print("Purchase Failed On Last");
            recorder.Remove(productId);
        }
        recorder.Add(productId, data);
        UPlayerPrefs.SetString("SYLARIO_Purchaser_ProcessingGood", JsonConvert.SerializeObject(recorder));
    }

    private void ClearRecord(string productId)
    {
        recorder.Remove(productId);
        UPlayerPrefs.SetString("SYLARIO_Purchaser_ProcessingGood", JsonConvert.SerializeObject(recorder));
    }

    private void OnBuySuccess(Product product)
	{
        // The key is the product definition ID, not a transaction ID.
        string transactionId = product.definition.id;
        GDPurchaseRecord data;
		if (recorder.TryGetValue(transactionId, out data))
		{
            SetValidateRecord(data, product);
            GD.OnBuySuccess(data);
            ClearRecord(transactionId);

            // A stored callback marks a live purchase; without one, the purchase is granted
            // through the restore path and the item UI is refreshed instead.
            if (callback != null)
			{
				GDDebug.Print("Purchase Success");
				callback(true, 0);
				callback = null;
			}
			else
			{
				GDDebug.Print("Purchase Restore");
				GD.RefreshItemEvent(true);
			}

            StartValidate(product);
        }
		else
		{
			GDDebug.Print("Purchase Error");
		}
	}

	private void OnBuyFailure(Product product, PurchaseFailureReason reason)
	{
		GDDebug.Print("Purchase Failed: " + reason);
        // Dropping the record lets a retry start clean, and the waiting caller gets the store's
        // failure reason as an int.
        ClearRecord(product.definition.id);

        if (callback != null)
		{
			callback(false, (int)reason);
			callback = null;
		}
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		GDDebug.Print("Purchase Init Success");
		this.controller = controller;
		this.extensions = extensions;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		GDDebug.PrintWarning("Purchase Init Failed: " + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		// Goods are granted before the purchase is confirmed and reported Complete; an unmatched
		// product ID is only logged.
		OnBuySuccess(args.purchasedProduct);
		controller.ConfirmPendingPurchase (args.purchasedProduct);
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		OnBuyFailure(product, reason);
	}

    private void InitValidaor()
    {
        validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
        validateRecord = JsonConvert.DeserializeObject<GDValidateRecord>(UPlayerPrefs.GetString("SYLARIO_Purchaser_ProcessingValidate", string.Empty));
    }

    private void SetValidateRecord(GDPurchaseRecord data, Product product)
    {
        if (validateRecord != null)
        {
            LogAfterValidate(false);    // 以未对接TraceId的方式, 带上延后的valid结果, 来补打上次漏掉的charge
        }

        validateRecord = new GDValidateRecord()
        {
            levelBefore = GD.Level,
            coinBefore = GD.Coin,
            hint1Before = GD.Hint1,
            hint2Before = GD.Hint2,
            hint3Before = GD.Hint3,
            goodId = data.goodId,
            isSale = data.scene ==GDPurchaseScene.Sale,
            payDayPass = GD.UserLayer.PayDayPass,
            localCent = Decimal.ToInt32(product.metadata.localizedPrice * new Decimal(100)),
            localCurrency = product.metadata.isoCurrencyCode,
        };
    }

    private void StartValidate(Product p)
    {
        // This is the localized price in store units, not cents: 0.99 is sent as "0.99".
        float cent = Decimal.ToSingle(p.metadata.localizedPrice);

        UnifiedReceipt unifiedReceipt = JsonUtility.FromJson<UnifiedReceipt>(p.receipt);
        // Only receipts with a payload are sent; otherwise the snapshot stays in memory without an
        // order ID.
        if (unifiedReceipt != null && !String.IsNullOrEmpty(unifiedReceipt.Payload))
        {
            UnityChannelPurchaseReceipt purchaseReceipt = JsonUtility.FromJson<UnityChannelPurchaseReceipt>(unifiedReceipt.Payload);
            AppsFlyer.validateReceipt(GooglePlayPublicKey,
                    purchaseReceipt.json,
                    purchaseReceipt.signature,
                    cent.ToString(),
                    p.metadata.isoCurrencyCode,
                    null);
            validateRecord.orderId = unifiedReceipt.TransactionID;
            validateRecord.payload = unifiedReceipt.Payload;
            UPlayerPrefs.SetString("SYLARIO_Purchaser_ProcessingValidate", JsonConvert.SerializeObject(validateRecord));
            GDDebug.Print("Start Validate: " + validateRecord.orderId);
        }
    }

    public void LogAfterValidate(bool result)
    {
        // Every report sends the shop-type event with the result, and only a true result adds the
        // paid-purchase events, hint counts and running totals. The record is cleared in every
        // case, even when loading has not finished and nothing was logged.
        if (GD.IsLoadingFinish && validateRecord != null)
        {
            var v = validateRecord;

            var iap = GD.GetItemData(v.goodId);
            GDBQ_ShopType shopType = GDLog.GetShopType(iap.type, v.isSale);
            string channel = "Android";

            GDLog.BQPurchased(shopType, v, iap.cent, channel, result);
            if (result) {
                GDLog.SpecialPurchased(iap, v);
                GDLog.Purchased(v);
                GDLog.PurchasedOnFB(iap, v);
                // FirstPurchased fires only while this flag is unset.
                if (!UPlayerPrefs.GetBool("SYLARIO_Log_RealPayIndeed", false))
                {
                    GDLog.FirstPurchased(v);
                    UPlayerPrefs.SetBool("SYLARIO_Log_RealPayIndeed", true);
                }

                // Item IDs 30201, 30301 and 30401 are read as the three hint counts, and a missing
                // ID leaves 0.
                int hint1, hint2, hint3;
                iap.items.TryGetValue(30201, out hint1);
                iap.items.TryGetValue(30301, out hint2);
                iap.items.TryGetValue(30401, out hint3);
                GDLog.BQToPay(iap.cent);
                GDLog.BQRewardShop(GDBQ_RewardType.buy, iap.gold, hint1, hint2, hint3, iap.cent, shopType, v.orderId);

                int originCent = UPlayerPrefs.GetInt("SYLARIO_Log_RealPayTotalCent", 0);
                int afterCent = originCent + iap.cent;
                UPlayerPrefs.SetInt("SYLARIO_Log_RealPayTotalCent", afterCent);
                // Fires only on the purchase that crosses 500 cents: 400 plus a 199-cent item
                // gives 599 and fires, and a later purchase starting at 599 does not.
                if (originCent < 500 && afterCent >= 500)
                {
                    GDLog.FBPayTo5();
                }
            }
        }

        validateRecord = null;
        UPlayerPrefs.SetString("SYLARIO_Purchaser_ProcessingValidate", string.Empty);
    }
} // class
