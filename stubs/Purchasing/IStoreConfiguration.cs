// Stand-in for Unity IAP (UnityEngine.Purchasing; the billing library is not available here): marker of a store-specific configuration.
namespace UnityEngine.Purchasing
{
    public interface IStoreConfiguration
    {
    }
}
