// Stand-in for the Unity in-app purchasing SDK (not the real thing): every purchase answers unpaid.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; this.type = type; }
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
    }

    /// <summary>
    /// Unlike Unity's ProductMetadata, this one carries no localized price, title, description or
    /// currency code.
    /// </summary>
    public class ProductMetadata { }

    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; }
        public ProductDefinition definition { get; private set; }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; private set; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    /// <summary>
    /// Unity's controller also exposes the product collection and ConfirmPendingPurchase. Here, a
    /// purchase the listener answers Pending is never finished.
    /// </summary>
    public interface IStoreController
    {
        void InitiatePurchase(string productId, string payload);
    }

    public interface IExtensionProvider { }

    public class ConfigurationBuilder
    {
        internal readonly List<IPurchasingModule> modules;
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        internal readonly Binder binder = new Binder();

        ConfigurationBuilder(IEnumerable<IPurchasingModule> modules) { this.modules = modules.ToList(); }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            var builder = new ConfigurationBuilder(new[] { first }.Concat(rest));
            foreach (var m in builder.modules) m.Configure(builder.binder);
            return builder;
        }

        public T Configure<T>() { return binder.configurations.OfType<T>().First(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type) { products.Add(new ProductDefinition(id, id, type)); return this; }
    }

    class Binder : IPurchasingBinder
    {
        internal readonly List<object> configurations = new List<object>();
        internal IStore store;

        /// <summary>
        /// The store name is ignored and each registration replaces the last, so the last module to
        /// register supplies the store. Unity instead picks a store by platform.
        /// </summary>
        public void RegisterStore(string name, IStore s) { store = s; }
        public void RegisterConfiguration<T>(T instance) { configurations.Add(instance); }
    }

    public static class UnityPurchasing
    {
        /// Sets the store up with the products; the listener hears OnInitialized or OnInitializeFailed.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new Controller(listener, builder.binder.store, builder.products);
            controller.store.Initialize(controller);
            controller.store.RetrieveProducts(new ReadOnlyCollection<ProductDefinition>(builder.products));
        }
    }

    class Controller : IStoreController, IStoreCallback, IExtensionProvider
    {
        readonly IStoreListener listener;
        internal readonly IStore store;
        readonly List<ProductDefinition> definitions;
        Product inProgress;

        public Controller(IStoreListener listener, IStore store, List<ProductDefinition> definitions)
        {
            this.listener = listener;
            this.store = store;
            this.definitions = definitions;
        }

        Product[] products = new Product[0];
        /// <summary>
        /// The flag is stored but never read. Unlike Unity's transaction log, nothing stops a
        /// transaction from reaching ProcessPurchase twice.
        /// </summary>
        public bool useTransactionLog { get; set; }

        public void OnProductsRetrieved(List<ProductDescription> found)
        {
            products = definitions.Where(d => found.Any(f => f.storeSpecificId == d.storeSpecificId)).Select(d => new Product(d)).ToArray();
            if (products.Length == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            else listener.OnInitialized(this, this);
        }

        public void InitiatePurchase(string productId, string payload)
        {
            var product = products.FirstOrDefault(p => p.definition.id == productId);
            if (product == null) { listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable); return; }
            if (inProgress != null) { listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending); return; }
            inProgress = product;
            store.Purchase(product.definition, payload);
        }

        Product Find(string storeSpecificId) { return products.FirstOrDefault(p => p.definition.storeSpecificId == storeSpecificId); }

        public void OnPurchaseSucceeded(string storeSpecificId, string receipt, string transactionIdentifier)
        {
            var product = Find(storeSpecificId);
            inProgress = null;
            if (product == null) return;
            // The receipt is the store's raw string. Unity wraps it in a JSON object that also
            // names the store and the transaction.
            product.receipt = receipt;
            product.transactionID = transactionIdentifier;
            if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
                store.FinishTransaction(product.definition, transactionIdentifier);
        }

        public void OnPurchaseFailed(PurchaseFailureDescription description)
        {
            var product = Find(description.productId) ?? inProgress;
            inProgress = null;
            listener.OnPurchaseFailed(product, description.reason);
        }
    }
}

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule
    {
        void Configure(IPurchasingBinder binder);
    }

    public interface IPurchasingBinder
    {
        void RegisterStore(string name, IStore store);
        void RegisterConfiguration<T>(T instance);
    }

    public interface IStore
    {
        void Initialize(IStoreCallback callback);
        void RetrieveProducts(ReadOnlyCollection<ProductDefinition> products);
        void Purchase(ProductDefinition product, string developerPayload);
        void FinishTransaction(ProductDefinition product, string transactionId);
    }

    public interface IStoreCallback
    {
        bool useTransactionLog { get; set; }
        void OnProductsRetrieved(List<ProductDescription> products);
        void OnPurchaseSucceeded(string storeSpecificId, string receipt, string transactionIdentifier);
        void OnPurchaseFailed(PurchaseFailureDescription desc);
    }

    public class ProductDescription
    {
        /// <summary>
        /// The metadata argument is dropped, whereas Unity keeps it on the description.
        /// </summary>
        public ProductDescription(string id, ProductMetadata metadata) { storeSpecificId = id; }
        public string storeSpecificId { get; private set; }
    }

    public class PurchaseFailureDescription
    {
        /// <summary>
        /// The message argument is dropped, whereas Unity exposes it as a property.
        /// </summary>
        public PurchaseFailureDescription(string productId, PurchaseFailureReason reason, string message)
        {
            this.productId = productId;
            this.reason = reason;
        }

        public string productId { get; private set; }
        public PurchaseFailureReason reason { get; private set; }
    }
}
