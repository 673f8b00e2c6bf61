// Stand-in for Unity IAP (UnityEngine.Purchasing; the billing library is not available here): marker of a store-specific extension.
namespace UnityEngine.Purchasing
{
    public interface IStoreExtension
    {
    }
}
