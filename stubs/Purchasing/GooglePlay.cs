// Stand-in for Unity IAP (UnityEngine.Purchasing; the billing library is not available here): a store's name, used as a key of IDs and as a receipt's "Store".
namespace UnityEngine.Purchasing
{
    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }
}
