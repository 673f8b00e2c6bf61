// Stand-in for Unity IAP (UnityEngine.Purchasing; the billing library is not available here): a module that provides stores.
namespace UnityEngine.Purchasing
{
    public interface IPurchasingModule
    {
    }
}
