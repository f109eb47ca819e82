// Stand-in for Unity IAP (not the real package): a plain store in place of the billing service. It answers a
// purchase unpaid (payment declined) on the next frame; only a test's own call to StoreStandIn.SetPaid makes
// it pay, and then it writes a receipt for the product and hands it to ProcessPurchase.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing
{
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
    }

    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum AndroidStore { GooglePlay, AmazonAppStore }
    public enum FakeStoreUIMode { Default, StandardUser, DeveloperUser }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, Unknown }
    public enum PurchaseProcessingResult { Complete, Pending }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    /// <summary>A product's id in each store.</summary>
    public class IDs : IEnumerable
    {
        internal readonly Dictionary<string, string> m_ids = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
            {
                m_ids[store] = id;
            }
        }

        public IEnumerator GetEnumerator() => m_ids.GetEnumerator();
    }

    public class ProductDefinition
    {
        public string id;
        public string storeSpecificId;
        public ProductType type;
    }

    public class ProductMetadata
    {
        public string localizedPriceString;
        public string localizedTitle;
        public string localizedDescription;
        public string isoCurrencyCode;
        public decimal localizedPrice;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase;
        public string transactionID;
        public string receipt;
    }

    public class ProductCollection
    {
        public Product[] all;

        public Product WithID(string id) => Array.Find(all, p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public class StandardPurchasingModule
    {
        static readonly StandardPurchasingModule s_instance = new StandardPurchasingModule();

        public AndroidStore androidStore = AndroidStore.GooglePlay;
        public FakeStoreUIMode useFakeStoreUIMode;

        public static StandardPurchasingModule Instance() => s_instance;
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_products = new List<ProductDefinition>();
        StandardPurchasingModule m_module;

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder { m_module = module };

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string store = m_module.androidStore.ToString();
            string storeId = storeIDs.m_ids.TryGetValue(store, out string specific) ? specific : id;
            m_products.Add(new ProductDefinition { id = id, storeSpecificId = storeId, type = type });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Builds the builder's products, each with a plain price, and hands the store to the listener.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<Product> products = builder.m_products.ConvertAll(d => new Product
            {
                definition = d,
                availableToPurchase = true,
                metadata = new ProductMetadata { localizedTitle = d.id, localizedDescription = d.id, isoCurrencyCode = "EUR", localizedPrice = 0.99m, localizedPriceString = "0,99 €" },
            });
            StoreStandIn store = new StoreStandIn(listener, new ProductCollection { all = products.ToArray() });
            listener.OnInitialized(store, store);
        }
    }

    public class StoreStandIn : IStoreController, IExtensionProvider
    {
        static GooglePurchaseState? s_paidAs;
        static int s_transactions;

        readonly IStoreListener m_listener;

        public ProductCollection products { get; }

        internal StoreStandIn(IStoreListener listener, ProductCollection products)
        {
            m_listener = listener;
            this.products = products;
        }

        /// <summary>For a test's own call only: later purchases are paid, with receipts in this state (null: unpaid again).</summary>
        public static void SetPaid(GooglePurchaseState? state = GooglePurchaseState.Purchased) => s_paidAs = state;

        internal static void Reset() => s_paidAs = null;

        public void InitiatePurchase(Product product)
        {
            Engine.Later(() =>
            {
                if (s_paidAs == null)
                {
                    m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.transactionID = "GPA." + (++s_transactions);
                product.receipt = GooglePlayReceipt.Write(Application.bundleIdentifier, product.definition.storeSpecificId, product.transactionID, DateTime.UtcNow, s_paidAs.Value);
                m_listener.ProcessPurchase(new PurchaseEventArgs(product));
            });
        }
    }
}
