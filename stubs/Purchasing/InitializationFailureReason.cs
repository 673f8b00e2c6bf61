// Stand-in for Unity IAP (UnityEngine.Purchasing; the billing library is not available here): why the store did not start.
namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
    }
}
