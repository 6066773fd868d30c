// Stand-in for Unity IAP's SubscriptionManager / SubscriptionInfo, part of the billing stand-in: it grants no
// subscription, so no receipt carries a subscription period and the info reads as not subscribed and expired.
using System;

namespace UnityEngine.Purchasing
{
	public class SubscriptionManager
	{
		private readonly Product _product;

		public SubscriptionManager(Product product, string intro_json)
		{
			_product = product;
		}

		public SubscriptionInfo getSubscriptionInfo()
		{
			return new SubscriptionInfo(_product.definition.id);
		}
	}

	public class SubscriptionInfo
	{
		private readonly string _productId;

		internal SubscriptionInfo(string productId)
		{
			_productId = productId;
		}

		public string getProductId() { return _productId; }
		public DateTime getPurchaseDate() { return DateTime.MinValue; }
		public DateTime getExpireDate() { return DateTime.MinValue; }
		public Result isSubscribed() { return Result.False; }
		public Result isExpired() { return Result.True; }
		public Result isCancelled() { return Result.True; }
		public Result isFreeTrial() { return Result.False; }
		public Result isAutoRenewing() { return Result.False; }
		public Result isIntroductoryPricePeriod() { return Result.False; }
		public TimeSpan getRemainingTime() { return TimeSpan.Zero; }
		public string getIntroductoryPrice() { return "not available"; }
		public TimeSpan getIntroductoryPricePeriod() { return TimeSpan.Zero; }
		public long getIntroductoryPricePeriodCycles() { return 0; }
	}
}
