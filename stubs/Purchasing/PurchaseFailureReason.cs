// Stand-in for Unity IAP (UnityEngine.Purchasing; the billing library is not available here): why a purchase answered unpaid.
namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason
    {
        ProductUnavailable,
        UserCancelled,
    }
}
