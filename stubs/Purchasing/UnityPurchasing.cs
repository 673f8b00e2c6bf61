// Stand-in for Unity IAP (UnityEngine.Purchasing; the billing library is not available here): starts the stand-in store.
namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        /// <summary>On a later frame the listener gets OnInitialized with the configured products (or OnInitializeFailed without any).</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInStore.Start(listener, builder);
        }
    }
}
