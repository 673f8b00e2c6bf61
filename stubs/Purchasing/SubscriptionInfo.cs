// Stand-in for Unity IAP (UnityEngine.Purchasing; the billing library is not available here): what a receipt says
// about a subscription, measured against the current (UTC) clock.
using System;

namespace UnityEngine.Purchasing
{
    public class SubscriptionInfo
    {
        private readonly string productId;
        private readonly DateTime purchaseDate;
        private readonly DateTime expireDate;
        private readonly bool autoRenewing;
        private readonly bool freeTrial;
        private readonly bool introductory;
        private readonly string introductoryPrice;
        private readonly long introductoryCycles;

        internal SubscriptionInfo(string productId, DateTime purchaseDate, DateTime expireDate, bool autoRenewing,
            bool freeTrial, bool introductory, string introductoryPrice, long introductoryCycles)
        {
            this.productId = productId;
            this.purchaseDate = purchaseDate;
            this.expireDate = expireDate;
            this.autoRenewing = autoRenewing;
            this.freeTrial = freeTrial;
            this.introductory = introductory;
            this.introductoryPrice = introductoryPrice;
            this.introductoryCycles = introductoryCycles;
        }

        private static Result Of(bool b) { return b ? Result.True : Result.False; }

        public string getProductId() { return productId; }
        public DateTime getPurchaseDate() { return purchaseDate; }
        public DateTime getExpireDate() { return expireDate; }
        public Result isSubscribed() { return Of(DateTime.UtcNow < expireDate); }
        public Result isExpired() { return Of(DateTime.UtcNow >= expireDate); }
        /// <summary>Cancelled: it will not renew, though it may still run until the expiry date.</summary>
        public Result isCancelled() { return Of(!autoRenewing); }
        public Result isFreeTrial() { return Of(freeTrial); }
        public Result isAutoRenewing() { return Of(autoRenewing); }
        public Result isIntroductoryPricePeriod() { return Of(introductory); }

        /// <summary>Zero once expired.</summary>
        public TimeSpan getRemainingTime()
        {
            TimeSpan left = expireDate - DateTime.UtcNow;
            return left > TimeSpan.Zero ? left : TimeSpan.Zero;
        }

        public string getIntroductoryPrice() { return introductoryPrice ?? "not available"; }
        /// <summary>
        /// This stub always returns zero, unlike Unity, which returns the introductory period read
        /// from the product's introductory price JSON.
        /// </summary>
        public TimeSpan getIntroductoryPricePeriod() { return TimeSpan.Zero; }
        public long getIntroductoryPricePeriodCycles() { return introductoryCycles; }
    }
}
