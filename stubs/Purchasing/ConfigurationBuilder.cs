// Stand-in for Unity IAP (UnityEngine.Purchasing; the billing library is not available here): the product list given to the store.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>The store-specific id is the one given for the stand-in's store, else the id itself.</summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeId = storeIDs.ForStore(StandInStore.StoreName) ?? id;
            products.Add(new ProductDefinition(id, storeId, type));
            return this;
        }

        /// <summary>The Apple configuration (the only one asked for); this store starts no promotional purchase.</summary>
        public T Configure<T>() where T : IStoreConfiguration
        {
            return (T)(object)new AppleConfiguration();
        }

        private sealed class AppleConfiguration : IAppleConfiguration
        {
            public void SetApplePromotionalPurchaseInterceptorCallback(Action<Product> callback)
            {
            }
        }
    }
}
