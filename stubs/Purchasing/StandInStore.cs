// Stand-in for Unity IAP (UnityEngine.Purchasing; the billing library is not available here): the store itself,
// acting as a Google Play store whose user pays for nothing. It starts with the products the ConfigurationBuilder
// lists (price $0.99 USD, no receipts); every purchase answers OnPurchaseFailed(UserCancelled) and a restore finds
// what the account owns (nothing). Answers come on a later engine frame. Only a test's own call
// (GrantForTest) makes the account own a product; nothing in the game or the example calls it. A test may also make
// the store unreachable (Reachable = false), as without network or billing: the next start fails.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public sealed class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions, IGooglePlayStoreExtensions
    {
        public const string StoreName = GooglePlay.Name;
        public const string PriceString = "$0.99";
        public const decimal Price = 0.99m;
        public const string CurrencyCode = "USD";

        private sealed class Owned
        {
            public string transactionId;
            public string receipt;
        }

        // The store account (outside the app): product id -> what it owns. Kept across app restarts (Host.Reset).
        private static readonly Dictionary<string, Owned> owned = new Dictionary<string, Owned>();
        private static readonly List<string> purchaseRequests = new List<string>();
        private static int transactionCount;

        /// <summary>False: the store can't be reached, so a start answers OnInitializeFailed(PurchasingUnavailable).</summary>
        public static bool Reachable = true;

        private readonly IStoreListener listener;
        private readonly List<Product> productList = new List<Product>();

        public ProductCollection products { get; private set; }

        private StandInStore(IStoreListener listener, ConfigurationBuilder builder)
        {
            this.listener = listener;
            foreach (ProductDefinition d in builder.products)
            {
                var p = new Product(d, new ProductMetadata(PriceString, d.id, d.id, CurrencyCode, Price));
                ApplyOwned(p);
                productList.Add(p);
            }
            products = new ProductCollection(productList);
        }

        internal static void Start(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore(listener, builder);
            Defer(() =>
            {
                if (!Reachable)
                    listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
                else if (store.productList.Count == 0)
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else
                    listener.OnInitialized(store, store);
            });
        }

        // ---- IStoreController ----
        public void InitiatePurchase(Product product)
        {
            purchaseRequests.Add(product != null ? product.definition.id : null);
            Product p = product != null ? products.WithID(product.definition.id) : null;
            if (p == null)
            {
                Defer(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
                return;
            }
            Defer(() => listener.OnPurchaseFailed(p, PurchaseFailureReason.UserCancelled));
        }

        // ---- IExtensionProvider: this store is every extension ----
        public T GetExtension<T>() where T : IStoreExtension
        {
            return this is T ? (T)(object)this : default(T);
        }

        // ---- IAppleExtensions ----
        /// <summary>Delivers each owned product through ProcessPurchase, then callback(true) (the restore ran).</summary>
        public void RestoreTransactions(Action<bool> callback)
        {
            Defer(() =>
            {
                foreach (Product p in productList.ToArray())
                {
                    if (owned.ContainsKey(p.definition.id))
                    {
                        ApplyOwned(p);
                        listener.ProcessPurchase(new PurchaseEventArgs(p));
                    }
                }
                if (callback != null)
                    callback(true);
            });
        }

        /// <summary>This store never defers a purchase.</summary>
        public void RegisterPurchaseDeferredListener(Action<Product> callback)
        {
        }

        /// <summary>No product of this store has an introductory price.</summary>
        public Dictionary<string, string> GetIntroductoryPriceDictionary()
        {
            return new Dictionary<string, string>();
        }

        /// <summary>No promotional purchase is ever started by this store, so none waits to continue.</summary>
        public void ContinuePromotionalPurchases()
        {
        }

        /// <summary>This store has no promotions to show a product in.</summary>
        public void SetStorePromotionVisibility(Product product, AppleStorePromotionVisibility visible)
        {
        }

        // ---- receipts ----
        private static void ApplyOwned(Product p)
        {
            Owned o;
            if (owned.TryGetValue(p.definition.id, out o))
            {
                p.transactionID = o.transactionId;
                p.receipt = o.receipt;
            }
        }

        private static void Own(ProductDefinition d, TimeSpan validFor)
        {
            string tid = "standin." + (++transactionCount);
            owned[d.id] = new Owned { transactionId = tid, receipt = MakeReceipt(d.storeSpecificId, tid, DateTime.UtcNow, DateTime.UtcNow + validFor) };
        }

        /// <summary>
        /// Unity's receipt form {"Store","TransactionID","Payload"}; the Google payload {"json","signature"} whose purchase
        /// json carries productId, purchaseTime, autoRenewing, developerPayload and (a stand-in field) expiryTime, both in ms.
        /// </summary>
        private static string MakeReceipt(string productId, string tid, DateTime purchase, DateTime expiry)
        {
            string developerPayload = JsonSerializer.Serialize(new Dictionary<string, object>
            {
                { "is_free_trial", false }, { "has_introductory_price_trial", false },
            });
            string json = JsonSerializer.Serialize(new Dictionary<string, object>
            {
                { "orderId", tid }, { "productId", productId },
                { "purchaseTime", new DateTimeOffset(purchase).ToUnixTimeMilliseconds() },
                { "expiryTime", new DateTimeOffset(expiry).ToUnixTimeMilliseconds() },
                { "autoRenewing", true }, { "developerPayload", developerPayload },
            });
            string payload = JsonSerializer.Serialize(new Dictionary<string, object> { { "json", json }, { "signature", "" } });
            return JsonSerializer.Serialize(new Dictionary<string, object>
            {
                { "Store", StoreName }, { "TransactionID", tid }, { "Payload", payload },
            });
        }

        // ---- test hooks (called by tests only) ----
        /// <summary>The account owns productId for validFor (negative: an expired subscription); seen at the next start or restore.</summary>
        public static void GrantForTest(string productId, TimeSpan validFor)
        {
            Own(new ProductDefinition(productId, productId, ProductType.Subscription), validFor);
        }

        /// <summary>Product ids of every InitiatePurchase so far.</summary>
        public static IReadOnlyList<string> PurchaseRequests { get { return purchaseRequests; } }

        /// <summary>Empties the account, the request list and any pending answer; the store is reachable.</summary>
        public static void ResetForTest()
        {
            owned.Clear();
            purchaseRequests.Clear();
            Reachable = true;
            pending.Clear();
        }

        // ---- answers on a later engine frame ----
        private static readonly List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();
        private static Ticker ticker;

        private static void Defer(Action action)
        {
            if (ticker == null)
            {
                pending.Clear(); // the app was torn down (or never ran): nothing of it is answered
                var go = new GameObject("UnityPurchasing (stand-in)");
                Object.DontDestroyOnLoad(go);
                ticker = go.AddComponent<Ticker>();
            }
            pending.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
        }

        private sealed class Ticker : MonoBehaviour
        {
            private void Update()
            {
                List<KeyValuePair<int, Action>> due = pending.FindAll(x => x.Key < Time.frameCount);
                pending.RemoveAll(x => x.Key < Time.frameCount);
                foreach (var item in due)
                    item.Value();
            }

            private void OnDestroy()
            {
                if (ReferenceEquals(ticker, this))
                    pending.Clear();
            }
        }
    }
}
