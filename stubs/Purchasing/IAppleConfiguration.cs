// Stand-in for Unity IAP (UnityEngine.Purchasing; the billing library is not available here): Apple's configuration.
namespace UnityEngine.Purchasing
{
    public interface IAppleConfiguration : IStoreConfiguration
    {
        void SetApplePromotionalPurchaseInterceptorCallback(System.Action<Product> callback);
    }
}
