// Stand-in for Unity IAP's SubscriptionManager / SubscriptionInfo: reads the subscription's state from the
// product's receipt (StubStore's Google Play shape: purchaseTime, expiryTimeMillis, autoRenewing,
// developerPayload) against the wall clock.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class SubscriptionManager
	{
		private readonly Product _product;
		private readonly string _introductoryPrice;

		public SubscriptionManager(Product product, string intro_json)
		{
			_product = product;
			_introductoryPrice = intro_json;
		}

		public SubscriptionInfo getSubscriptionInfo()
		{
			Dictionary<string, object> json = _purchaseJson(_product.receipt);
			DateTime purchase = _date(json, "purchaseTime");
			DateTime expire = _date(json, "expiryTimeMillis");
			bool autoRenewing = json.ContainsKey("autoRenewing") && (json["autoRenewing"] is bool) && (bool)json["autoRenewing"];
			bool freeTrial = false;
			if (json.ContainsKey("developerPayload"))
			{
				var developerPayload = MiniJson.JsonDecode(json["developerPayload"] as string) as Dictionary<string, object>;
				if (developerPayload != null && developerPayload.ContainsKey("is_free_trial") && developerPayload["is_free_trial"] is bool)
				{
					freeTrial = (bool)developerPayload["is_free_trial"];
				}
			}
			return new SubscriptionInfo(_product.definition.id, purchase, expire, autoRenewing, freeTrial, _introductoryPrice);
		}

		private static Dictionary<string, object> _purchaseJson(string receipt)
		{
			var wrapper = MiniJson.JsonDecode(receipt) as Dictionary<string, object>;
			if (wrapper != null && wrapper.ContainsKey("Payload"))
			{
				var payload = MiniJson.JsonDecode(wrapper["Payload"] as string) as Dictionary<string, object>;
				if (payload != null && payload.ContainsKey("json"))
				{
					var json = MiniJson.JsonDecode(payload["json"] as string) as Dictionary<string, object>;
					if (json != null)
					{
						return json;
					}
				}
			}
			return new Dictionary<string, object>();
		}

		private static DateTime _date(Dictionary<string, object> json, string key)
		{
			if (json.ContainsKey(key) && json[key] is long)
			{
				return DateTime.UnixEpoch.AddMilliseconds((long)json[key]).ToLocalTime();
			}
			return DateTime.MinValue;
		}
	}

	public class SubscriptionInfo
	{
		private readonly string _productId;
		private readonly DateTime _purchaseDate;
		private readonly DateTime _expireDate;
		private readonly bool _autoRenewing;
		private readonly bool _freeTrial;
		private readonly string _introductoryPrice;

		internal SubscriptionInfo(string productId, DateTime purchaseDate, DateTime expireDate, bool autoRenewing, bool freeTrial, string introductoryPrice)
		{
			_productId = productId;
			_purchaseDate = purchaseDate;
			_expireDate = expireDate;
			_autoRenewing = autoRenewing;
			_freeTrial = freeTrial;
			_introductoryPrice = introductoryPrice;
		}

		public string getProductId() { return _productId; }
		public DateTime getPurchaseDate() { return _purchaseDate; }
		public DateTime getExpireDate() { return _expireDate; }

		public Result isSubscribed() { return DateTime.Now < _expireDate ? Result.True : Result.False; }
		public Result isExpired() { return DateTime.Now >= _expireDate ? Result.True : Result.False; }
		public Result isCancelled() { return _autoRenewing ? Result.False : Result.True; }
		public Result isFreeTrial() { return _freeTrial ? Result.True : Result.False; }
		public Result isAutoRenewing() { return _autoRenewing ? Result.True : Result.False; }
		public Result isIntroductoryPricePeriod() { return Result.False; }

		public TimeSpan getRemainingTime()
		{
			TimeSpan remaining = _expireDate - DateTime.Now;
			return remaining > TimeSpan.Zero ? remaining : TimeSpan.Zero;
		}

		public string getIntroductoryPrice()
		{
			return string.IsNullOrEmpty(_introductoryPrice) ? "not available" : _introductoryPrice;
		}

		public TimeSpan getIntroductoryPricePeriod() { return TimeSpan.Zero; }
		public long getIntroductoryPricePeriodCycles() { return 0; }
	}
}
