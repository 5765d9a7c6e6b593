// Stand-in for UnityEngine.Purchasing products (ProductDefinition, Product, ProductCollection, PurchaseEventArgs): the builder's products and the receipts the billing stand-in gives them.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public string id { get; private set; }

        /// <summary>No store maps ids here, so it is the same as id.</summary>
        public string storeSpecificId { get; private set; }

        public ProductType type { get; private set; }

        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            storeSpecificId = id;
            this.type = type;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public bool availableToPurchase { get; internal set; }

        /// <summary>Null until a purchase of this product went through.</summary>
        public string receipt { get; internal set; }

        public bool hasReceipt
        {
            get { return !string.IsNullOrEmpty(receipt); }
        }

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }

    public class ProductCollection
    {
        private readonly Dictionary<string, Product> _byId = new Dictionary<string, Product>();

        internal ProductCollection(IEnumerable<ProductDefinition> definitions)
        {
            foreach (ProductDefinition definition in definitions)
            {
                _byId[definition.id] = new Product(definition);
            }
        }

        internal IEnumerable<Product> all
        {
            get { return _byId.Values; }
        }

        internal int count
        {
            get { return _byId.Count; }
        }

        /// <summary>Null for an id the builder did not add.</summary>
        public Product WithID(string id)
        {
            Product product;
            return id != null && _byId.TryGetValue(id, out product) ? product : null;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }
}
