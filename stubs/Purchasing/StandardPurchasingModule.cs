// Stand-in for Unity IAP (UnityEngine.Purchasing; the billing library is not available here): the module that provides the (stand-in) store.
namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() { return instance; }
    }
}
