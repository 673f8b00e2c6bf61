// Stand-in for Unity IAP (UnityEngine.Purchasing; the billing library is not available here): a delivered (paid or restored) purchase.
namespace UnityEngine.Purchasing
{
    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }
}
