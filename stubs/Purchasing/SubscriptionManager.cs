// Stand-in for Unity IAP (UnityEngine.Purchasing; the billing library is not available here): reads a subscription
// out of a product's receipt (the Google form the stand-in store writes; see StandInStore.MakeReceipt).
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class SubscriptionManager
    {
        private readonly Product product;
        private readonly string introJson;

        public SubscriptionManager(Product product, string intro_json)
        {
            this.product = product;
            introJson = intro_json;
        }

        /// <summary>Throws when the product has no receipt or the receipt is not a Google Play purchase.</summary>
        public SubscriptionInfo getSubscriptionInfo()
        {
            if (product == null || string.IsNullOrEmpty(product.receipt))
                throw new InvalidOperationException("The product has no receipt");

            var receipt = Decode(product.receipt);
            // This stub reads only Google Play receipts and throws for any other store, unlike
            // Unity's SubscriptionManager, which also reads App Store receipts.
            if (receipt == null || !(receipt.TryGetValue("Store", out object store) && (string)store == GooglePlay.Name))
                throw new NotSupportedException("Only Google Play receipts are read");
            var payload = Decode(receipt["Payload"] as string);
            var json = payload != null ? Decode(payload["json"] as string) : null;
            if (json == null)
                throw new FormatException("The receipt holds no purchase json");
            var developerPayload = Decode(json.TryGetValue("developerPayload", out object dp) ? dp as string : null);

            var intro = Decode(introJson);
            return new SubscriptionInfo(
                json["productId"] as string,
                FromMs(json["purchaseTime"]),
                json.TryGetValue("expiryTime", out object expiry) ? FromMs(expiry) : DateTime.MinValue,
                json.TryGetValue("autoRenewing", out object renewing) && true.Equals(renewing),
                developerPayload != null && true.Equals(Get(developerPayload, "is_free_trial")),
                developerPayload != null && true.Equals(Get(developerPayload, "has_introductory_price_trial")),
                intro != null ? Get(intro, "introductoryPrice") as string : null,
                intro != null && Get(intro, "introductoryPriceNumberOfPeriods") != null ? Convert.ToInt64(Get(intro, "introductoryPriceNumberOfPeriods")) : 0);
        }

        private static Dictionary<string, object> Decode(string text)
        {
            return text == null ? null : MiniJson.MiniJson.JsonDecode(text) as Dictionary<string, object>;
        }

        private static object Get(Dictionary<string, object> d, string key)
        {
            object v;
            return d.TryGetValue(key, out v) ? v : null;
        }

        private static DateTime FromMs(object ms)
        {
            return DateTimeOffset.FromUnixTimeMilliseconds(Convert.ToInt64(ms)).UtcDateTime;
        }
    }
}
