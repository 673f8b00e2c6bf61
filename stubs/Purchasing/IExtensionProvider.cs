// Stand-in for Unity IAP (UnityEngine.Purchasing; the billing library is not available here): access to the store-specific extensions.
namespace UnityEngine.Purchasing
{
    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }
}
