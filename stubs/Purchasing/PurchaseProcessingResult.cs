// Stand-in for Unity IAP (UnityEngine.Purchasing; the billing library is not available here): the listener's answer to a delivered purchase.
namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult
    {
        Complete,
    }
}
