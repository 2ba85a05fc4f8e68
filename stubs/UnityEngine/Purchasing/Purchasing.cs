// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service, which is not rebuilt: the store initialises
// with the products the code configures, priced as the store's listing (StoreListing.json, the prices the seller set
// for each product) says, and answers on a later frame. Every purchase answers unpaid (OnPurchaseFailed with PaymentDeclined). Only the test assembly may
// switch it to paid (UnityPurchasing.paid); then a purchase reaches ProcessPurchase with a receipt.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using UnityEngine.Purchasing.Extension;

[assembly: InternalsVisibleTo("Game.Tests")]

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { NoProductsAvailable }
    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled,
        PaymentDeclined, DuplicateTransaction, Unknown
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IGooglePlayConfiguration : IStoreConfiguration
    {
        void SetPublicKey(string key);
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; } = "";
        public decimal localizedPrice { get; internal set; }
        public string isoCurrencyCode { get; internal set; } = "";
    }

    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        /// <summary>
        /// Always true in this stub; in Unity IAP it reflects whether the store actually offers the
        /// product.
        /// </summary>
        public bool availableToPurchase => true;
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);
    }

    public class ProductCollection
    {
        readonly Product[] products;
        internal ProductCollection(Product[] products) { this.products = products; }
        public Product[] all => products;
        public Product WithID(string id) => products.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() => instance;
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        readonly StoreConfiguration configuration = new StoreConfiguration();

        ConfigurationBuilder() { }
        /// <summary>
        /// The modules passed in are ignored; no store is picked from them as Unity IAP does.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, id, type));
            return this;
        }

        public T Configure<T>() where T : IStoreConfiguration => (T)(IStoreConfiguration)configuration;

        class StoreConfiguration : IGooglePlayConfiguration
        {
            string publicKey;
            public void SetPublicKey(string key) { publicKey = key; }
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>When true (only the test assembly can set it), purchases are paid and reach ProcessPurchase.</summary>
        internal static bool paid;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = builder.products.Select(d => new Product(d)).ToArray();
            using (var listing = new System.IO.StreamReader(typeof(UnityPurchasing).Assembly.GetManifestResourceStream("StoreListing.json")))
            {
                var store = JsonConvert.DeserializeObject<Listing>(listing.ReadToEnd());
                foreach (Product product in products)
                    if (store.prices.TryGetValue(product.definition.id, out decimal price))
                    {
                        product.metadata.localizedPrice = price;
                        // The price string is always "$" plus the invariant-culture number,
                        // whatever currency the listing names; Unity IAP takes a localized string
                        // from the store.
                        product.metadata.localizedPriceString = "$" + price.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        product.metadata.isoCurrencyCode = store.currency;
                    }
            }
            Engine.QueueOnMainThread(() =>
            {
                if (products.Length == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else
                {
                    var store = new Store(listener, new ProductCollection(products));
                    listener.OnInitialized(store, store);
                }
            });
        }

        class Listing
        {
            public string currency;
            public Dictionary<string, decimal> prices;
        }

        /// <summary>The store: answers each purchase on the next frame, unpaid unless the tests set paid.</summary>
        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            readonly HashSet<Product> pending = new HashSet<Product>();

            public Store(IStoreListener listener, ProductCollection products) { this.listener = listener; this.products = products; }

            public ProductCollection products { get; }

            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId);
                if (product == null) Debug.LogError("Unable to purchase unknown product with id: " + productId);
                InitiatePurchase(product ?? new Product(new ProductDefinition(productId, productId, ProductType.Consumable)));
            }

            public void InitiatePurchase(Product product)
            {
                Engine.QueueOnMainThread(() =>
                {
                    if (!products.all.Contains(product)) listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    else if (pending.Contains(product)) listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending);
                    else if (!paid) listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    else
                    {
                        product.transactionID = "GPA." + Guid.NewGuid().ToString("N");
                        product.receipt = Receipt(product);
                        if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending) pending.Add(product);
                    }
                });
            }

            public void ConfirmPendingPurchase(Product product) { pending.Remove(product); }

            public T GetExtension<T>() where T : IStoreExtension => (T)(IStoreExtension)this;

            /// <summary>
            /// Always reports false on a later frame and restores nothing, whereas Unity IAP
            /// reports the outcome of a real restore.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback) { Engine.QueueOnMainThread(() => callback(false)); }

            static string Receipt(Product product)
            {
                string purchase = JsonConvert.SerializeObject(new
                {
                    orderId = product.transactionID, packageName = Application.identifier, productId = product.definition.id,
                    purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), purchaseState = 0
                });
                // The signature is left empty, so the receipt is not signed as a Google Play
                // receipt would be.
                string payload = JsonConvert.SerializeObject(new UnityChannelPurchaseReceipt { json = purchase, signature = "" });
                return JsonConvert.SerializeObject(new UnifiedReceipt { Store = "GooglePlay", TransactionID = product.transactionID, Payload = payload });
            }
        }
    }

    /// <summary>The receipt that Product.receipt holds as JSON.</summary>
    public class UnifiedReceipt
    {
        public string Payload, Store, TransactionID;
    }

    /// <summary>A store receipt as the Payload of a UnifiedReceipt holds it: the purchase as JSON and its signature.</summary>
    public class UnityChannelPurchaseReceipt
    {
        public string json, signature;
    }
}

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
    public interface IStoreExtension { }
    public interface IStoreConfiguration { }
}
