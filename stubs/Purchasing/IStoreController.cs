// Stand-in for Unity IAP (UnityEngine.Purchasing; the billing library is not available here): the started store: its products and the purchase request.
namespace UnityEngine.Purchasing
{
    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }
}
