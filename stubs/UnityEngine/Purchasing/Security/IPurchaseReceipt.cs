// Stand-in for UnityEngine.Purchasing.Security receipts (IPurchaseReceipt, GooglePlayReceipt, AppleInAppPurchaseReceipt): the parsed receipt shapes a validator would return; the refusing validator here returns none.
using System;

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public enum GooglePurchaseState
    {
        Purchased
    }

    /// <summary>
    /// This stub has no constructor, so each property stays at its default; the library's class
    /// takes these values in its constructor.
    /// </summary>
    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public string productID { get; private set; }
        public DateTime purchaseDate { get; private set; }
        public string transactionID { get; private set; }
        public GooglePurchaseState purchaseState { get; private set; }
    }

    public class AppleInAppPurchaseReceipt : IPurchaseReceipt
    {
        public string productID { get; private set; }
        public DateTime purchaseDate { get; private set; }
        public string transactionID { get; private set; }
        public string originalTransactionIdentifier { get; private set; }
        public int quantity { get; private set; }
    }
}
