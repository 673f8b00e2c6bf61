// Stand-in for Unity IAP (UnityEngine.Purchasing; the billing library is not available here): the products of the started store.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ProductCollection
    {
        private readonly List<Product> list;

        internal ProductCollection(List<Product> products)
        {
            list = products;
        }

        public Product[] all { get { return list.ToArray(); } }

        /// <summary>By product id, else by store-specific id; null when the store has no such product.</summary>
        public Product WithID(string id)
        {
            Product p = list.Find(x => x.definition.id == id);
            return p ?? list.Find(x => x.definition.storeSpecificId == id);
        }
    }
}
