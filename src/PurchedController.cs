/*
 * Handles successful in-app purchases announced through EventDispatcher. It updates the player's
 * purchase data, credits promotion hint time, advances the coin activity and sends analytics. For
 * a receipt with a payload it also asks AppsFlyer to validate it. Purchases are queued in
 * purchaseDictionary. onAppBillingResult and didFinishValidateReceipt each take a validation
 * result, log analytics for a queued purchase and remove that purchase from the queue.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using System;
using EventUtil;
using Newtonsoft.Json;
using UnityEngine.Purchasing.Security;

public class PurchedController : MonoBehaviour
{
    /// <summary>
    /// Static and never reset, so only the first instance ever to start registers
    /// OnPurchaseSucceed.
    /// </summary>
    private static bool purchedStarted = false;

    void Start()
    {
        if (!purchedStarted)
        {
            purchedStarted = true;

            EventDispatcher.AddEventListener<IapItem>(GlobalEvents.PurchaseSuccessful, OnPurchaseSucceed);
        }
    }

    void OnDestroy()
    {
        EventDispatcher.RemoveEventListener<IapItem>(GlobalEvents.PurchaseSuccessful, OnPurchaseSucceed);
    }

    /// <summary>
    /// Queue of purchases awaiting a validation result. onAppBillingResult removes from the front,
    /// while didFinishValidateReceipt removes by matching product id.
    /// </summary>
    private List<IapItem> purchaseDictionary = new List<IapItem>();
    private IapItem currentIap;

    /// <summary>
    /// PlayerPurcherSuccessful updates the purchase state first. The activity-progress call and the
    /// PostUserBuy_new call are each wrapped in try/catch, so an exception there is logged and does
    /// not stop the steps after it.
    /// </summary>
    void OnPurchaseSucceed(IapItem item)
    {
        purchaseDictionary.Add(item);
        currentIap = item;
        PlayerPurcherSuccessful(item);

        //整理一下从Iap上下来的购买发送的数据
        UnifiedReceipt unifiedReceipt = JsonUtility.FromJson<UnifiedReceipt>(item.product.receipt);
        // Only a receipt with a non-empty Payload is validated. The payload is parsed again to get
        // the signed json and its signature.
        if (unifiedReceipt != null && !string.IsNullOrEmpty(unifiedReceipt.Payload))
        {
            BetaLog.Log.Info($"android platform start validate receipt --{item.product.metadata.localizedPriceString}");
            UnityChannelPurchaseReceipt unityChannelPurchaseReceipt = JsonUtility.FromJson<UnityChannelPurchaseReceipt>(unifiedReceipt.Payload);
            float encryptCoefficient = GetEncryptCoefficient(item.product);
            // The reported price is the local price scaled by a coefficient between 0 and 1. For
            // example, 4.99 × 0.5 = 2.495 when no receipt is found.
            float price = decimal.ToSingle(item.product.metadata.localizedPrice) * encryptCoefficient;
            AppsFlyer.validateReceipt("YOUR_GOOGLE_PLAY_PUBLIC_KEY", unityChannelPurchaseReceipt.json, unityChannelPurchaseReceipt.signature, price.ToString(), item.product.metadata.isoCurrencyCode, null);
            Debug($"AppsFlyer validateReceipt price: {price.ToString()}");
        }

        if (item.iapType != null)
        {
            // iapType is a numeric string cast to the IapType enum, and int.Parse throws on
            // non-numeric text. Each promotion type increments its own purchase counter, calls
            // AddHintHalfTime with its own arguments and stamps the local purchase time.
            IapType iapType = (IapType) int.Parse(item.iapType);
            if (iapType == IapType.e_Promotion_HalfHint)
            {
                AppFacade.Instance.GetDataManager().ShopData.PurchaseHalfHourTimes += 1;
                AppFacade.Instance.GetDataManager().SkillData.AddHintHalfTime(0, 30);
                AppFacade.Instance.GetDataManager().SkillData.PurchaseHintHalfTime = DateTime.Now;
            }
            else if (iapType == IapType.e_Promotion_FreeHint)
            {
                AppFacade.Instance.GetDataManager().ShopData.PurchaseOneHourTimes += 1;
                AppFacade.Instance.GetDataManager().SkillData.AddHintHalfTime(1, 0);
                AppFacade.Instance.GetDataManager().SkillData.PurchaseHintHalfTime = DateTime.Now;
            }
        }

        try
        {
            // The price is rounded up, so 4.99 adds 5 to the coin activity.
            float price = AppFacade.Instance.GetDataManager().BusinessData.GetPrice(item.productId);
            AppFacade.Instance.GetDataManager().CurrentActivityData.PlayerIncreaseActivityProgress(ActivityEnum.Coin, Mathf.CeilToInt(price));
        }
        catch (Exception e)
        {
            BetaLog.Log.Info($"PlayerIncreaseActivityProgress {e.Message}");
        }

        try
        {
            BQAnalyse.PostUserBuy_new(item.productId);
        }
        catch (Exception e)
        {
            BetaLog.Log.Info($"PostUserBuy_new {e.Message}");
        }

    }

    /// <summary>
    /// Processes only the oldest queued purchase. On success it sends it to several analytics
    /// calls, and in either case it removes it from the queue. An empty queue does nothing.
    /// </summary>
    void onAppBillingResult(bool bSuccess, string msg)
    {
        BetaLog.Log.Info($"PurchedController::onAppBillingResult success = {bSuccess} data count = {purchaseDictionary.Count}" + "msg:" + msg);
        if (purchaseDictionary.Count > 0)
        {
            if (bSuccess)
            {
                Product product = purchaseDictionary[0].product;
                //获取加密系数
                float encryptCoefficient = GetEncryptCoefficient(product);
                float price = (float) product.metadata.localizedPrice * encryptCoefficient;
                CUtils.PostDataForLog("验证假单成功打点", product.definition.id);

                AuditAnalys.PlayerPurchase(product.metadata.localizedPrice.ToString(), product.metadata.isoCurrencyCode, currentIap.productCoins, string.Empty);
                BQAnalyse.PostPurchaseData(product.definition.storeSpecificId, AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString());
                Debug("fb validateReceipt price: " + price.ToString());
                ValrovanAnalyticsO.SendUserBuy(product.definition.id, product.transactionID);
                BQAnalyse.PostPurchaseData(product.definition.storeSpecificId, AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString());
            }
            purchaseDictionary.RemoveAt(0);
        }
    }

    /// <summary>
    /// Deserializes the validation reply in msg and matches it to a queued purchase by product id.
    /// It logs analytics for the first match and removes only that entry. A parse failure or a
    /// failed validation is logged together with the raw message.
    /// </summary>
    private void didFinishValidateReceipt(bool bSuccess, string msg)
    {

        BetaLog.Log.Info($"PurchedController::onFinishValidateReceiptResult success = {bSuccess} data count = {purchaseDictionary.Count}");
        if (bSuccess)
        {
            try
            {
                AppflyerPurcherData data = JsonConvert.DeserializeObject<AppflyerPurcherData>(msg);
                if(data != null)
                {
                    for (int i = 0; i < purchaseDictionary.Count; i++)
                    {
                        Product product = purchaseDictionary[i].product;
                        if (product.definition.id == data.product_id)
                        {
                            CUtils.PostDataForLog("验证假单成功打点", product.definition.id);
                            AuditAnalys.PlayerPurchase(product.metadata.localizedPrice.ToString(), product.metadata.isoCurrencyCode, currentIap.productCoins, data.transaction_id);
                            ValrovanAnalyticsO.SendUserBuy(product.definition.id, product.transactionID);
                            BQAnalyse.PostPurchaseData(product.definition.storeSpecificId, AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString());
                            purchaseDictionary.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                CUtils.PostDataForLog("假单测试成功_解析失败", msg);
            }
        }
        else
        {
            CUtils.PostDataForLog("假单测试失败", msg);
        }
    }


    /// <summary>
    /// Takes the product id from item.product.definition, not item.productId, for both the shop
    /// record and the last-paid product.
    /// </summary>
    private void PlayerPurcherSuccessful(IapItem item)
    {
        //判断玩家是否内购过
        AppFacade.Instance.GetDataManager().PlayerData.IsBuy = true;
        AppFacade.Instance.GetDataManager().BusinessData.SubPlayerPayDistance();
        AppFacade.Instance.GetDataManager().ShopData.PurchaserSucceed(item.product.definition.id);
        AppFacade.Instance.GetDataManager().BusinessData.theLastPayProductID = item.product.definition.id;

    }

    /// <summary>
    /// 获得玩家内购加密系数
    /// </summary>
    /// <returns></returns>
    private float GetEncryptCoefficient(Product p)
    {
        // Looks up the coefficient in IapEncryptData by the receipt's purchase month and day. If
        // the purchaser manager returns no receipt, the fallback is 0.5.
        IPurchaseReceipt purchaseReceipt = AppFacade.Instance.GetPurchaserManager().GetValidateRiceipt(p);
        if (purchaseReceipt != null)
        {
            IapEncryptData iapEncryptData = AppFacade.Instance.GetDataManager().IapEncryptData;
            var encryptCoefficient = iapEncryptData.GetHard(
                    purchaseReceipt.purchaseDate.Month,
                    purchaseReceipt.purchaseDate.Day);
            BetaLog.Log.Info($"iap Coefficient {encryptCoefficient}");
            // Clamping maps 1.3 to 1 and −0.2 to 0, so the scaled price is never more than the
            // local price.
            encryptCoefficient = Mathf.Clamp01(encryptCoefficient);
            return encryptCoefficient;
        }
        return 0.5f;
    }

    private const string logTag = "buy event";
    private const string iosCurrencyCode = "USD";

    private void Debug(string message)
    {
        BetaLog.Log.Info($"{logTag}{message}");
    }
}
