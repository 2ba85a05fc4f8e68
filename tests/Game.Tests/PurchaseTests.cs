/*
 * Drives one consumable coin pack through the shop's purchase flow and counts the failure and
 * success events it raises. StartStore gives the data manager a one-entry server product list
 * before PurchaserManager starts, then runs a frame so the store is initialized. The test buys
 * once with the paid flag off and once with it on. Both buys must end as failures, with no success
 * event, no pending entry left and the coin balance unchanged. Listeners are added before the
 * store starts and removed in a finally block.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    /// <summary>The shop's purchase job through PurchaserManager and the store stand-in, which never takes payment.</summary>
    public class PurchaseTests : EngineTest
    {
        /// <summary>
        /// The same id keys the server product list, is the entry's id and is passed to
        /// BuyProductID.
        /// </summary>
        const string CoinPack = "coins_pack_1";
        /// <summary>
        /// xUnit builds a new class instance for each test, so both counters start at zero.
        /// </summary>
        int failures, successes;

        void OnPurchaseFailed() { failures++; }
        void OnPurchaseSucceeded(IapItem item) { successes++; }

        PurchaserManager StartStore()
        {
            new GameObject("Toast").AddComponent<Toast>();
            AppFacade.Instance.AddManager<DataManager>("DataManager");
            // The product type is the integer value of ProductType.Consumable as a string, and the
            // coin amount is a string as well.
            AppFacade.Instance.GetDataManager().ShopData.ServerProductList = new Dictionary<string, IapServerPruduct>
            {
                { CoinPack, new IapServerPruduct { id = CoinPack, productType = ((int)ProductType.Consumable).ToString(), productCoins = "500" } }
            };
            PurchaserManager manager = AppFacade.Instance.AddManager<PurchaserManager>("PurchaserManager");
            manager.InitializePurchasing();
            // One frame lets initialization finish before the caller asserts IsInitialized.
            Engine.RunFrames(1);
            return manager;
        }

        [Fact]
        public void APurchaseIsRefusedUnpaidAndAPaidOneWhoseReceiptCannotBeValidatedCreditsNothing()
        {
            EventUtil.EventDispatcher.AddEventListener(GlobalEvents.PurchaseFailed, OnPurchaseFailed);
            EventUtil.EventDispatcher.AddEventListener<IapItem>(GlobalEvents.PurchaseSuccessful, OnPurchaseSucceeded);
            try
            {
                PurchaserManager manager = StartStore();
                Assert.True(manager.IsInitialized());
                PurchaseData shop = AppFacade.Instance.GetDataManager().ShopData;
                int coins = AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance;

                // Right after BuyProductID the pack is pending, and the failure arrives only after
                // a frame has run.
                manager.BuyProductID(CoinPack);
                Assert.True(shop.IsContainPendingProduct(CoinPack));
                Engine.RunFrames(1);
                Assert.Equal(1, failures);
                Assert.False(shop.IsContainPendingProduct(CoinPack));

                // The flag is set only around the second buy and reset in finally, so a failed
                // assertion cannot leave it on for later tests.
                UnityPurchasing.paid = true;
                try
                {
                    manager.BuyProductID(CoinPack);
                    Engine.RunFrames(1);
                }
                finally
                {
                    UnityPurchasing.paid = false;
                }
                // The paid buy still raises a failure (two in all), no success, and the balance
                // equals the value read before either buy.
                Assert.Equal(2, failures);
                Assert.Equal(0, successes);
                Assert.False(shop.IsContainPendingProduct(CoinPack));
                Assert.Equal(coins, AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance);
            }
            finally
            {
                // Removing the handlers keeps the event dispatcher from calling into this finished
                // test instance.
                EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.PurchaseFailed, OnPurchaseFailed);
                EventUtil.EventDispatcher.RemoveEventListener<IapItem>(GlobalEvents.PurchaseSuccessful, OnPurchaseSucceeded);
            }
        }
    }
}
