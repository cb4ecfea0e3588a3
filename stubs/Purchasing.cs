// Stand-in for Unity IAP (UnityEngine.Purchasing), the store and its billing: not Unity's code, no store is reached.
// Initialize hands the listener a controller with the products that the builder added, priced from this stand-in's
// own small price list. A purchase answers unpaid (OnPurchaseFailed); only a test may set StoreStandIn.approves, and
// then the purchase goes through ProcessPurchase.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum InitializationFailureReason { PurchasingUnavailable }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }

    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public class IDs : IEnumerable
    {
        readonly Dictionary<string, string> storeIds = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (var store in stores) storeIds[store] = id; }
        public IEnumerator GetEnumerator() => storeIds.GetEnumerator();
        internal string For(string store) => storeIds.TryGetValue(store, out var id) ? id : null;
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The store id is always the one given for GooglePlay, or else the product id,
            // whatever the platform, and the product type is dropped; Unity picks the id for the
            // store it runs on.
            products.Add(new ProductDefinition { id = id, storeSpecificId = storeIDs.For(GooglePlay.Name) ?? id });
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase => true;
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StoreStandIn(listener);
            foreach (var definition in builder.products)
                store.products.all.Add(new Product { definition = definition, metadata = new ProductMetadata { localizedPriceString = StoreStandIn.priceList[store.products.all.Count % StoreStandIn.priceList.Length] } });
            // OnInitialized comes at once, inside this call, whereas Unity's initialization is
            // asynchronous and the callback comes later.
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>Not Unity's: the store that the stand-in talks to.</summary>
    public class StoreStandIn : IStoreController, IExtensionProvider, IAppleExtensions
    {
        internal static readonly string[] priceList = { "$0.99", "$1.99", "$2.99", "$4.99", "$9.99" };
        /// <summary>Whether the store approves a purchase: false, an unpaid answer, unless a test sets it.</summary>
        public static bool approves;
        readonly IStoreListener listener;

        internal StoreStandIn(IStoreListener listener) { this.listener = listener; }
        public ProductCollection products { get; } = new ProductCollection();
        public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;
        /// <summary>
        /// The callback gets true at once and nothing is restored; in Unity the answer comes later,
        /// from the store.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback) => callback(true);

        public void InitiatePurchase(Product product)
        {
            if (approves) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }
    }
}
