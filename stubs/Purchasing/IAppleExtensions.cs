// Stand-in for Unity IAP (UnityEngine.Purchasing; the billing library is not available here): Apple's extension.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
        void RegisterPurchaseDeferredListener(Action<Product> callback);
        Dictionary<string, string> GetIntroductoryPriceDictionary();
        void ContinuePromotionalPurchases();
        void SetStorePromotionVisibility(Product product, AppleStorePromotionVisibility visible);
    }
}
