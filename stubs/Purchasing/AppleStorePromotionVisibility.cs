// Stand-in for Unity IAP (UnityEngine.Purchasing; the billing library is not available here): visibility of a product in the App Store's promotions.
namespace UnityEngine.Purchasing
{
    public enum AppleStorePromotionVisibility
    {
        Show,
    }
}
