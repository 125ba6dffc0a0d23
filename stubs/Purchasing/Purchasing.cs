// Stand-in for Unity IAP (UnityEngine.Purchasing). Not Unity IAP: a store that answers unpaid. Every
// purchase fails with PaymentDeclined unless a test's own call, StandInStore.PayNextPurchase, lets
// the next one succeed. Prices come back as text.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { PaymentDeclined }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
        public string id { get; }
        public ProductType type { get; }
    }
    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
        public decimal localizedPrice { get; internal set; }
    }
    public class Product
    {
        /// <summary>
        /// Every product here gets the fixed price text $0.99 and value 0.99, whereas Unity IAP
        /// fills metadata with the store's localized price.
        /// </summary>
        internal Product(ProductDefinition d) { definition = d; metadata = new ProductMetadata { localizedPriceString = "$0.99", localizedPrice = 0.99m }; }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase { get { return true; } }
        public bool hasReceipt { get; internal set; }
        public string transactionID { get; internal set; }
    }
    public class ProductCollection
    {
        internal readonly List<Product> list = new List<Product>();
        public Product WithID(string id) { return list.FirstOrDefault(p => p.definition.id == id); }
    }
    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
        public Product purchasedProduct { get; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }
    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IPurchasingModule { }
    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }
    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        /// <summary>
        /// The modules passed in are ignored in this stub, unlike Unity IAP, where they decide
        /// which store is used.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule module, params IPurchasingModule[] more) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type) { products.Add(new ProductDefinition(id, type)); return this; }
    }

    /// <summary>The store the stand-in answers for: unpaid unless a test pays.</summary>
    public static class StandInStore
    {
        private static int _paid;
        static StandInStore() { Engine.ResetHooks += () => _paid = 0; }
        /// <summary>Test only: the next purchase succeeds.</summary>
        public static void PayNextPurchase() { _paid++; }
        internal static bool TakePayment() { if (_paid == 0) return false; _paid--; return true; }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new Controller(listener);
            controller.products.list.AddRange(builder.products.Select(d => new Product(d)));
            // Initialization always succeeds here, one deferred call later; Unity IAP can instead
            // tell its listener that initialization failed.
            Deferred.Call(() => listener.OnInitialized(controller, controller));
        }

        private sealed class Controller : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener _listener;
            public Controller(IStoreListener listener) { _listener = listener; }
            public ProductCollection products { get; } = new ProductCollection();
            public void InitiatePurchase(Product product)
            {
                if (product == null) return;
                Debug.Log("Store: purchase of " + product.definition.id + " asked");
                Deferred.Call(() =>
                {
                    if (!StandInStore.TakePayment())
                    {
                        Debug.Log("Store: " + product.definition.id + " not paid");
                        _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                        return;
                    }
                    product.hasReceipt = product.definition.type != ProductType.Consumable;
                    product.transactionID = Guid.NewGuid().ToString();
                    Debug.Log("Store: " + product.definition.id + " paid");
                    _listener.ProcessPurchase(new PurchaseEventArgs(product));
                });
            }
            public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }
            /// <summary>
            /// Restoring replays ProcessPurchase for each product given a receipt in this run and
            /// always reports true, unlike Unity IAP, which asks the store.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback)
            {
                Deferred.Call(() =>
                {
                    foreach (var p in products.list.Where(p => p.hasReceipt)) _listener.ProcessPurchase(new PurchaseEventArgs(p));
                    callback(true);
                });
            }
        }
    }
}

// InAppRestore_CS names this namespace in its usings and nothing from it.
namespace UnityEngine.Purchasing.Security { internal class Namespace { } }
