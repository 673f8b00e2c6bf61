// Stand-in for Unity IAP (UnityEngine.Purchasing; the billing library is not available here): a three-way answer of SubscriptionInfo.
namespace UnityEngine.Purchasing
{
    public enum Result
    {
        True,
        False,
    }
}
