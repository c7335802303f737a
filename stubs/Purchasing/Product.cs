// Stand-in for the UnityEngine.Purchasing store's products (the package is not here): plain, built in public so a test can stock a store of its own; written from the game's callers.
using System;

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public string id;
    }

    public class ProductMetadata
    {
        public string localizedPriceString;
    }

    public class Product
    {
        public readonly ProductDefinition definition = new ProductDefinition();
        public readonly ProductMetadata metadata = new ProductMetadata();
        public readonly bool hasReceipt;
        public readonly bool availableToPurchase;

        public Product(string id, bool hasReceipt = false, bool availableToPurchase = true, string localizedPriceString = "")
        {
            definition.id = id;
            metadata.localizedPriceString = localizedPriceString;
            this.hasReceipt = hasReceipt;
            this.availableToPurchase = availableToPurchase;
        }
    }

    public class ProductCollection
    {
        public readonly Product[] all;

        public ProductCollection(Product[] all) => this.all = all;

        public Product WithID(string id) => Array.Find(all, product => product.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public readonly Product purchasedProduct;

        public PurchaseEventArgs(Product purchasedProduct) => this.purchasedProduct = purchasedProduct;
    }
}
