// Stand-in for UnityEngine.Purchasing (Unity IAP, the billing plug-in) and its receipt validator:
// a store whose catalogue the host sets up (StandInStore.AddProduct). Purchases are unpaid
// (OnPurchaseFailed) unless a test's own call sets StandInStore.PayNext; only then the purchase is
// processed with a receipt that this stand-in issued, and the validator accepts only such receipts.
// Store answers come at the next frame (Host.Tick).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }
    public enum InitializationFailureReason { NoProductsAvailable }

    public static class StandInStore
    {
        class Entry { public string title, priceString; public decimal price; }

        static readonly Dictionary<string, Entry> catalogue = new Dictionary<string, Entry>();
        static readonly NextFrame pending = new NextFrame();
        internal static readonly Dictionary<string, IssuedReceipt> issued = new Dictionary<string, IssuedReceipt>();
        static int nextTransaction = 1;

        // Set only by a test's own call: the next InitiatePurchase pays, then it goes back to false.
        public static bool PayNext;

        static StandInStore()
        {
            Host.Resetting += () => { issued.Clear(); PayNext = false; };
        }

        public static void AddProduct(string id, string title, string priceString, decimal price)
        {
            catalogue[id] = new Entry { title = title, priceString = priceString, price = price };
        }

        internal static void Later(Action a) { pending.Add(a); }

        internal static Product MakeProduct(string id, ProductType type)
        {
            // The currency code is always USD here, whatever the catalogue entry says; in Unity
            // IAP it comes from the store for the player's locale.
            Product p = new Product { definition = new ProductDefinition { id = id, storeSpecificId = id, type = type }, metadata = new ProductMetadata { isoCurrencyCode = "USD" } };
            Entry e;
            if (catalogue.TryGetValue(id, out e))
            {
                p.availableToPurchase = true;
                p.metadata.localizedTitle = e.title;
                p.metadata.localizedPriceString = e.priceString;
                p.metadata.localizedPrice = e.price;
            }
            return p;
        }

        internal static void Purchase(IStoreListener listener, Product product)
        {
            bool pays = PayNext;
            PayNext = false;
            Debug.Log("Store: purchase of " + product.definition.id + (pays ? " paid" : " unpaid"));
            Later(() =>
            {
                if (!product.availableToPurchase) { listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable); return; }
                if (!pays) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
                IssuedReceipt r = new IssuedReceipt(product.definition.id, "standin-" + nextTransaction++, DateTime.UtcNow, Application.bundleIdentifier);
                string receipt = "{\"Store\":\"StandInStore\",\"TransactionID\":\"" + r.transactionID + "\",\"Payload\":\"" + r.productID + "\"}";
                issued[receipt] = r;
                product.receipt = receipt;
                product.hasReceipt = true;
                product.transactionID = r.transactionID;
                // The result that ProcessPurchase returns is ignored here, so Pending acts like
                // Complete. Unity IAP keeps a pending purchase open and delivers it to
                // ProcessPurchase again on a later initialization until it is confirmed.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            });
        }
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        /// <summary>
        /// The module argument is ignored here; in Unity IAP it decides which stores the
        /// configuration is built for.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(StandInStore.MakeProduct(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
        public string localizedTitle { get; internal set; }
        public decimal localizedPrice { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        public bool hasReceipt { get; internal set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        readonly Product[] products;
        internal ProductCollection(Product[] products) { this.products = products; }
        public Product[] all { get { return products; } }
        public Product WithID(string id) { return Array.Find(products, p => p.definition.id == id); }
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

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    class StoreController : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener listener;
        public ProductCollection products { get; private set; }

        public StoreController(IStoreListener listener, Product[] products)
        {
            this.listener = listener;
            this.products = new ProductCollection(products);
        }

        public void InitiatePurchase(Product product) { StandInStore.Purchase(listener, product); }

        public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }

        // Nothing was bought in an earlier install, so there is nothing to restore.
        public void RestoreTransactions(Action<bool> callback) { StandInStore.Later(() => callback(true)); }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Product[] products = builder.products.ToArray();
            StandInStore.Later(() =>
            {
                if (Array.Exists(products, p => p.availableToPurchase))
                {
                    StoreController c = new StoreController(listener, products);
                    listener.OnInitialized(c, c);
                }
                else listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            });
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    class IssuedReceipt : IPurchaseReceipt
    {
        public string productID { get; private set; }
        public DateTime purchaseDate { get; private set; }
        public string transactionID { get; private set; }
        public readonly string bundleId;

        public IssuedReceipt(string productID, string transactionID, DateTime purchaseDate, string bundleId)
        {
            this.productID = productID;
            this.transactionID = transactionID;
            this.purchaseDate = purchaseDate;
            this.bundleId = bundleId;
        }
    }

    public class CrossPlatformValidator
    {
        readonly string appBundleId;

        /// <summary>
        /// The Google public key and the Apple root certificate are both ignored here, while Unity
        /// IAP's validator checks each receipt's signature against them.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            this.appBundleId = appBundleId;
        }

        // Accepts only receipts that StandInStore issued for this app.
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            IssuedReceipt r;
            if (unityIAPReceipt == null || !StandInStore.issued.TryGetValue(unityIAPReceipt, out r))
                throw new IAPSecurityException("Receipt was not issued by the store");
            if (r.bundleId != appBundleId)
                throw new IAPSecurityException("Receipt was issued for " + r.bundleId + ", not " + appBundleId);
            return new IPurchaseReceipt[] { r };
        }
    }

    public static class GooglePlayTangle
    {
        public static byte[] Data() { return Encoding.ASCII.GetBytes("stand-in google play public key"); }
    }

    public static class AppleTangle
    {
        public static byte[] Data() { return Encoding.ASCII.GetBytes("stand-in apple root certificate"); }
    }
}
