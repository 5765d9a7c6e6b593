// Stand-in for UnityEngine.Purchasing.UnityPurchasing and its store: initializes with the builder's products; a purchase answers unpaid (OnPurchaseFailed) unless a test set StandardPurchasingModule.testPurchasesArePaid.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        /// <summary>
        /// Answers at once: OnInitializeFailed when the builder holds no product, else
        /// OnInitialized with a controller over exactly the builder's products.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            ProductCollection products = new ProductCollection(builder.products);
            if (products.count == 0)
            {
                Debug.Log("Billing: no products to initialize with");
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }

            StandInStore store = new StandInStore(listener, products);
            Debug.Log("Billing: initialized with " + products.count + " products");
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>The store behind the controller and the extensions.</summary>
    internal class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        // Receipts of the non-consumables this store account owns, kept until testPurchasesArePaid is set back to false.
        internal static readonly Dictionary<string, string> _ownedReceipts = new Dictionary<string, string>();

        private readonly IStoreListener _listener;
        private readonly ProductCollection _products;

        internal StandInStore(IStoreListener listener, ProductCollection products)
        {
            _listener = listener;
            _products = products;

            foreach (Product product in products.all)
            {
                product.availableToPurchase = true;
                string receipt;
                if (_ownedReceipts.TryGetValue(product.definition.id, out receipt))
                {
                    product.receipt = receipt;
                }
            }
        }

        public ProductCollection products
        {
            get { return _products; }
        }

        public void InitiatePurchase(Product product)
        {
            if (product == null || !product.availableToPurchase || _products.WithID(product.definition.id) != product)
            {
                Debug.Log("Billing: product unavailable");
                _listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }

            if (!StandardPurchasingModule.testPurchasesArePaid)
            {
                Debug.Log("Billing: purchase of '" + product.definition.id + "' not paid");
                _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }

            string transactionId = Guid.NewGuid().ToString("N");
            product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + transactionId + "\",\"Payload\":\"" + product.definition.id + "\"}";
            if (product.definition.type == ProductType.NonConsumable)
            {
                _ownedReceipts[product.definition.id] = product.receipt;
            }

            Debug.Log("Billing: purchase of '" + product.definition.id + "' paid, transaction " + transactionId);
            Deliver(product);
        }

        public T GetExtension<T>()
        {
            if (this is T)
            {
                return (T)(object)this;
            }
            return default(T);
        }

        /// <summary>Hands every owned non-consumable to ProcessPurchase again, then reports success.</summary>
        public void RestoreTransactions(Action<bool> callback)
        {
            foreach (Product product in _products.all)
            {
                if (_ownedReceipts.ContainsKey(product.definition.id))
                {
                    Deliver(product);
                }
            }
            callback(true);
        }

        /// <summary>The app receipt lists the owned non-consumables; with none there is no receipt to give.</summary>
        public void RefreshAppReceipt(Action<string> successCallback, Action errorCallback)
        {
            if (_ownedReceipts.Count == 0)
            {
                errorCallback();
                return;
            }
            successCallback("[" + string.Join(",", _ownedReceipts.Values) + "]");
        }

        private void Deliver(Product product)
        {
            PurchaseProcessingResult result = _listener.ProcessPurchase(new PurchaseEventArgs(product));
            Debug.Log("Billing: '" + product.definition.id + "' processed: " + result);
        }
    }
}
