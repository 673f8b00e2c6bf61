// Stand-in for Unity IAP (UnityEngine.Purchasing; the billing library is not available here): Google Play's extension (no member is called).
namespace UnityEngine.Purchasing
{
    public interface IGooglePlayStoreExtensions : IStoreExtension
    {
    }
}
