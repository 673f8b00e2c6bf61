// Stand-in for Unity IAP (UnityEngine.Purchasing; the billing library is not available here): the product list given to the store.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        internal Action<Product> promotionalPurchaseInterceptor;
        private readonly AppleConfiguration apple;

        private ConfigurationBuilder()
        {
            apple = new AppleConfiguration(this);
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>The store-specific id is the one given for the stand-in's store, else the id itself.</summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeId = (storeIDs != null ? storeIDs.ForStore(StandInStore.StoreName) : null) ?? id;
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, storeId, type));
            return this;
        }

        public T Configure<T>() where T : IStoreConfiguration
        {
            if (apple is T)
                return (T)(object)apple;
            throw new ArgumentException("The stand-in store has no configuration " + typeof(T).Name);
        }

        private sealed class AppleConfiguration : IAppleConfiguration
        {
            private readonly ConfigurationBuilder owner;

            public AppleConfiguration(ConfigurationBuilder owner) { this.owner = owner; }

            public void SetApplePromotionalPurchaseInterceptorCallback(Action<Product> callback)
            {
                owner.promotionalPurchaseInterceptor = callback;
            }
        }
    }
}
