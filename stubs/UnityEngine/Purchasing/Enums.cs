// Stand-in for UnityEngine.Purchasing enums (ProductType, InitializationFailureReason, PurchaseFailureReason, PurchaseProcessingResult): the values the billing stand-in and its callers use.
namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseFailureReason
    {
        ProductUnavailable,
        PaymentDeclined,
        UserCancelled
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }
}
