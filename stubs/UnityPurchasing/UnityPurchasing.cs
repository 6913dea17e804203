// Stand-in for UnityEngine.Purchasing (Unity IAP): the purchasing module, configuration builder and initialization, over a billing stand-in store.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// The purchasing module. No store is reached from here: the store it gives lists the products it is configured
    /// with, and answers every purchase unpaid unless a test has set <see cref="TestAnswersPaid"/>.
    /// </summary>
    public sealed class StandardPurchasingModule
    {
        private static StandardPurchasingModule _instance;

        private StandardPurchasingModule() { }

        public static StandardPurchasingModule Instance() { return _instance ?? (_instance = new StandardPurchasingModule()); }

        public FakeStoreUIMode useFakeStoreUIMode { get; set; }

        /// <summary>Stand-in only, for tests: when true, a purchase is answered paid (ProcessPurchase with a receipt); otherwise it fails unpaid.</summary>
        public static bool TestAnswersPaid { get; set; }
    }

    /// <summary>Collects the products to sell and the store settings that UnityPurchasing.Initialize uses.</summary>
    public sealed class ConfigurationBuilder
    {
        private readonly List<ProductDefinition> _products = new List<ProductDefinition>();
        private readonly GooglePlayConfiguration _googlePlay = new GooglePlayConfiguration();

        private ConfigurationBuilder(StandardPurchasingModule module) { Module = module; }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(module); }

        internal StandardPurchasingModule Module { get; private set; }

        internal IEnumerable<ProductDefinition> Products { get { return _products; } }

        /// <summary>Adds a product once; its store id is its id.</summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (_products.All(p => p.id != id)) _products.Add(new ProductDefinition(id, id, type));
            return this;
        }

        public T Configure<T>() where T : IStoreConfiguration
        {
            if (_googlePlay is T configuration) return configuration;
            throw new ArgumentException("No store configuration of type " + typeof(T).Name);
        }

        private sealed class GooglePlayConfiguration : IGooglePlayConfiguration
        {
            internal string PublicKey { get; private set; }
            public void SetPublicKey(string key) { PublicKey = key; }
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>On the next frame the listener hears OnInitialized with the configured products, or OnInitializeFailed(NoProductsAvailable) when there are none.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = builder.Products.ToArray();
            Store.NextFrame(() =>
            {
                if (products.Length == 0) { listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable); return; }
                var store = new Store(listener, products);
                listener.OnInitialized(store, store);
            });
        }
    }

    /// <summary>
    /// What the store's console lists for each product (title, description, price), by product id; a product not listed
    /// carries no store data beyond its id.
    /// </summary>
    public static class StoreListing
    {
        public static readonly Dictionary<string, ProductMetadata> Products = new Dictionary<string, ProductMetadata>();
    }

    /// <summary>
    /// The billing stand-in. Its products carry the store listing's data (<see cref="StoreListing"/>), or else only
    /// their ids: the title is the id, with no description, currency or price. A purchase is answered on the next frame;
    /// the store keeps a record of each transaction it answered paid.
    /// </summary>
    internal sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private readonly IStoreListener _listener;
        private Product _purchasing;
        private Action<Product> _deferredListener;
        private static readonly Dictionary<string, string> PaidTransactions = new Dictionary<string, string>();

        internal Store(IStoreListener listener, ProductDefinition[] definitions)
        {
            _listener = listener;
            products = new ProductCollection(definitions.Select(d => new Product(d, StoreListing.Products.TryGetValue(d.id, out var listed) ? listed
                : new ProductMetadata(string.Empty, d.id, string.Empty, string.Empty, 0m))).ToArray());
        }

        /// <summary>The store's own record, as the store's server API answers a server: the product of a transaction answered paid, or null.</summary>
        internal static string PaidProduct(string transactionId)
        {
            lock (PaidTransactions)
                return transactionId != null && PaidTransactions.TryGetValue(transactionId, out var product) ? product : null;
        }

        public ProductCollection products { get; private set; }

        /// <summary>Fails with ProductUnavailable for a product not sold here and ExistingPurchasePending while another is under way.</summary>
        public void InitiatePurchase(Product product)
        {
            if (product == null || !products.all.Contains(product) || !product.availableToPurchase)
            {
                NextFrame(() => _listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
                return;
            }
            if (_purchasing != null)
            {
                NextFrame(() => _listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending));
                return;
            }
            _purchasing = product;
            NextFrame(() =>
            {
                _purchasing = null;
                if (!StandardPurchasingModule.TestAnswersPaid)
                {
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                // A paid answer carries a receipt in Unity IAP's unified form, from this store and unsigned.
                product.transactionID = Guid.NewGuid().ToString();
                lock (PaidTransactions) PaidTransactions[product.transactionID] = product.definition.id;
                var payload = JsonConvert.SerializeObject(new { productId = product.definition.id, purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() });
                product.receipt = JsonConvert.SerializeObject(new { Store = "fake", TransactionID = product.transactionID, Payload = payload });
                _listener.ProcessPurchase(new PurchaseEventArgs(product));
            });
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            if (this is T extension) return extension;
            throw new ArgumentException("No store extension of type " + typeof(T).Name);
        }

        /// <summary>Kept for a deferred purchase; this store answers every purchase at once, so none is ever deferred.</summary>
        public void RegisterPurchaseDeferredListener(Action<Product> callback) { _deferredListener = callback; }

        internal static void NextFrame(Action action)
        {
            Action run = null;
            run = () =>
            {
                Engine.FrameUpdated -= run;
                try { action(); }
                catch (Exception e) { Debug.LogException(e); }
            };
            Engine.FrameUpdated += run;
        }
    }
}
