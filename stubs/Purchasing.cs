// Stand-in for the Unity IAP store (UnityEngine.Purchasing), a billing service that can't be had here. It
// answers unpaid: a purchase fails and a restore finds nothing, unless a test's own call to
// Store.MarkOwned says the product is owned.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { NonConsumable }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { PaymentDeclined }

    public class ProductDefinition
    {
        internal ProductDefinition(string id) { this.id = id; }
        public string id { get; }
    }

    public class Product
    {
        internal Product(string id) { definition = new ProductDefinition(id); }
        public ProductDefinition definition { get; }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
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

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> products = new List<string>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(id);
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, builder.products);
            // Unity IAP initializes asynchronously and calls OnInitialized later, whereas this
            // stub calls it at once, inside Initialize.
            listener.OnInitialized(store, store);
        }
    }

    public class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        internal static readonly HashSet<string> owned = new HashSet<string>();
        readonly IStoreListener _listener;
        readonly List<string> _products;

        internal Store(IStoreListener listener, List<string> products)
        {
            _listener = listener;
            _products = products;
        }

        // For tests only: the account has paid for this product.
        public static void MarkOwned(string productId) => owned.Add(productId);

        public void InitiatePurchase(string productId)
        {
            Console.WriteLine("store: purchase " + productId);
            // The real store runs its own purchase flow and answers later. Here, ProcessPurchase
            // or OnPurchaseFailed runs before InitiatePurchase returns.
            if (owned.Contains(productId)) _listener.ProcessPurchase(new PurchaseEventArgs(new Product(productId)));
            else _listener.OnPurchaseFailed(new Product(productId), PurchaseFailureReason.PaymentDeclined);
        }

        public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

        public void RestoreTransactions(Action<bool> callback)
        {
            Console.WriteLine("store: restore");
            foreach (var id in _products)
                if (owned.Contains(id)) _listener.ProcessPurchase(new PurchaseEventArgs(new Product(id)));
            callback?.Invoke(true);
        }
    }
}
