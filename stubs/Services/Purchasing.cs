// Billing stand-in, Unity IAP-shaped: knows the products the game registers, prices from StorePrices; every
// purchase fails as unpaid unless a test calls UnityPurchasing.SetPaidForTests(true).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Unity IAP also has Subscription; this stub has only these two product types.
    /// </summary>
    public enum ProductType { Consumable, NonConsumable }

    /// <summary>
    /// Only Complete exists here; Unity IAP also has Pending, for a purchase the game finishes
    /// later.
    /// </summary>
    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { PaymentDeclined }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider { }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; }

        /// <summary>
        /// The type is dropped here, unlike Unity IAP, whose ProductDefinition keeps it as its type
        /// property.
        /// </summary>
        public ProductDefinition(string id, ProductType type) { this.id = id; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; }

        public ProductMetadata(string localizedPriceString) { this.localizedPriceString = localizedPriceString; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }

        internal Product(ProductDefinition definition, ProductMetadata metadata) { this.definition = definition; this.metadata = metadata; }
    }

    public class ProductCollection
    {
        public Product[] all { get; }

        internal ProductCollection(Product[] all) { this.all = all; }

        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public static class UnityPurchasing
    {
        // Host hook: the store's price per product id, as a store console would hold it.
        public static Dictionary<string, string> StorePrices = new Dictionary<string, string>();
        static bool paid = false;

        // Test hook: only a test's own call makes purchases pay.
        public static void SetPaidForTests(bool paid) { UnityPurchasing.paid = paid; }

        // Completes at once: OnInitialized with a controller that knows exactly the added products.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Product[] products = builder.products.Select(d => new Product(d,
                new ProductMetadata(StorePrices.TryGetValue(d.id, out string price) ? price : ""))).ToArray();
            listener.OnInitialized(new StoreController(listener, new ProductCollection(products)), new ExtensionProvider());
        }

        class ExtensionProvider : IExtensionProvider { }

        class StoreController : IStoreController
        {
            readonly IStoreListener listener;
            public ProductCollection products { get; }

            public StoreController(IStoreListener listener, ProductCollection products) { this.listener = listener; this.products = products; }

            public void InitiatePurchase(Product product)
            {
                if (!paid)
                {
                    Engine.Print("[billing] purchase " + product.definition.id + ": not paid");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                Engine.Print("[billing] purchase " + product.definition.id + ": paid");
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }
    }
}
