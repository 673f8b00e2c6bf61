// Stand-in for Unity IAP (UnityEngine.Purchasing; the billing library is not available here): product kinds.
namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Subscription,
    }
}
