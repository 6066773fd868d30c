// Stand-in for Unity IAP's store (Google Play billing behind UnityPurchasing): the billing stand-in.
// It initializes on a later frame with the configured products, none owned and no receipts. A purchase
// stays open for PurchaseDialogSeconds of unscaled game time and then fails (PurchasingUnavailable).
// Only a test's own call, StubStore.GrantForTest(productId), makes a product owned (with a receipt);
// if that product's purchase is open, it completes through ProcessPurchase. State clears on WorldReset.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
	public static class StubStore
	{
		public const float PurchaseDialogSeconds = 1f;

		// Owned product id -> when it was bought.
		private static readonly Dictionary<string, DateTime> _owned = new Dictionary<string, DateTime>();
		private static StoreController _controller;
		private static Product _pending;
		private static StoreController _pendingController;
		private static float _pendingSeconds;
		private static PurchaseFailureDescription _lastFailure;
		private static int _transactionCount;
		private static int _generation;

		static StubStore()
		{
			StubHost.WorldReset += Reset;
		}

		private static void Reset()
		{
			_generation++;
			_owned.Clear();
			_controller = null;
			_pending = null;
			_pendingController = null;
			_lastFailure = null;
			_transactionCount = 0;
		}

		/// <summary>Test-only: the store records the product as bought (owned, with a receipt).</summary>
		public static void GrantForTest(string productId)
		{
			Debug.Log("[UnityIAP] GrantForTest: " + productId);
			_owned[productId] = DateTime.UtcNow;
			Product product = _controller != null ? _controller.products.WithID(productId) : null;
			if (product != null)
			{
				product.receipt = _createReceipt(product.definition, _owned[productId]);
			}
			if (_pending != null && _pending.definition.id == productId)
			{
				Product pending = _pending;
				StoreController controller = _pendingController;
				_pending = null;
				_pendingController = null;
				pending.receipt = _createReceipt(pending.definition, _owned[productId]);
				Debug.Log("[UnityIAP] purchase completed: " + productId);
				controller.listener.ProcessPurchase(new PurchaseEventArgs(pending));
			}
		}

		internal static void Initialize(IStoreListener listener, List<ProductDefinition> definitions)
		{
			Product[] products = new Product[definitions.Count];
			for (int i = 0; i < products.Length; i++)
			{
				products[i] = new Product(definitions[i]);
				DateTime bought;
				if (_owned.TryGetValue(definitions[i].id, out bought))
				{
					products[i].receipt = _createReceipt(definitions[i], bought);
				}
			}
			StoreController controller = new StoreController(new ProductCollection(products), listener);
			Debug.Log("[UnityIAP] Initialize: " + products.Length + " products");
			_later(() =>
			{
				_controller = controller;
				listener.OnInitialized(controller, new StoreExtensions());
			});
		}

		private static void InitiatePurchase(StoreController controller, Product product)
		{
			if (product == null)
			{
				return;
			}
			if (_pending != null)
			{
				// Fails on the next frame with PurchasingUnavailable in this stub; Unity IAP has
				// the reason ExistingPurchasePending for a purchase started while another is open.
				_fail(controller, product, "another purchase is in progress");
				return;
			}
			Debug.Log("[UnityIAP] purchase dialog opened: " + product.definition.id);
			_pending = product;
			_pendingController = controller;
			_pendingSeconds = 0f;
			int generation = _generation;
			Action tick = null;
			tick = () =>
			{
				if (generation != _generation || _pending != product)
				{
					StubHost.FrameTick -= tick;
					return;
				}
				_pendingSeconds += Time.unscaledDeltaTime;
				if (_pendingSeconds >= PurchaseDialogSeconds)
				{
					StubHost.FrameTick -= tick;
					_pending = null;
					_pendingController = null;
					_fail(controller, product, "the store is not available on this device");
				}
			};
			StubHost.FrameTick += tick;
		}

		internal static void RestoreTransactions(Action<bool> callback)
		{
			Debug.Log("[UnityIAP] RestoreTransactions: nothing to restore");
			_later(() => callback(true));
		}

		internal static PurchaseFailureDescription LastFailure
		{
			get { return _lastFailure; }
		}

		private static void _fail(StoreController controller, Product product, string message)
		{
			Debug.Log("[UnityIAP] purchase failed: " + product.definition.id + " (" + message + ")");
			_lastFailure = new PurchaseFailureDescription(product.definition.id, PurchaseFailureReason.PurchasingUnavailable, message);
			_later(() => controller.listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable));
		}

		// Runs the action on the next frame, unless the world was reset in between.
		private static void _later(Action action)
		{
			int generation = _generation;
			Action tick = null;
			tick = () =>
			{
				StubHost.FrameTick -= tick;
				if (generation == _generation)
				{
					action();
				}
			};
			StubHost.FrameTick += tick;
		}

		// Receipt in the Google Play shape CtrlIap reads: {"Store","TransactionID","Payload":{"json":{...},"signature"}}.
		private static string _createReceipt(ProductDefinition definition, DateTime bought)
		{
			_transactionCount++;
			string transactionId = "STUB." + _transactionCount;
			var json = new Dictionary<string, object>
			{
				{ "orderId", transactionId },
				{ "productId", definition.id },
				{ "purchaseTime", _toMillis(bought) },
				{ "purchaseState", 0 },
			};
			// The signature is empty in this stub; a Google Play receipt carries the store's
			// signature of the purchase JSON.
			var payload = new Dictionary<string, object>
			{
				{ "json", JsonSerializer.Serialize(json) },
				{ "signature", string.Empty },
			};
			var wrapper = new Dictionary<string, object>
			{
				{ "Store", "GooglePlay" },
				{ "TransactionID", transactionId },
				{ "Payload", JsonSerializer.Serialize(payload) },
			};
			return JsonSerializer.Serialize(wrapper);
		}

		private static long _toMillis(DateTime utc)
		{
			return (long)(utc - DateTime.UnixEpoch).TotalMilliseconds;
		}

		private class StoreController : IStoreController
		{
			public readonly IStoreListener listener;

			public StoreController(ProductCollection products, IStoreListener listener)
			{
				this.products = products;
				this.listener = listener;
			}

			public ProductCollection products { get; private set; }

			public void InitiatePurchase(Product product)
			{
				StubStore.InitiatePurchase(this, product);
			}
		}

		private class StoreExtensions : IExtensionProvider, IAppleExtensions, IGooglePlayStoreExtensions, ITransactionHistoryExtensions
		{
			public T GetExtension<T>() where T : IStoreExtension
			{
				if (this is T)
				{
					return (T)(object)this;
				}
				return default(T);
			}

			/// <summary>
			/// Answers success on the next frame and restores nothing in this stub; in Unity IAP on
			/// Apple stores, restored purchases are delivered through ProcessPurchase.
			/// </summary>
			public void RestoreTransactions(Action<bool> callback)
			{
				StubStore.RestoreTransactions(callback);
			}

			/// <summary>
			/// Always empty in this stub; in Unity IAP on Apple stores it maps product ids to their
			/// introductory price details.
			/// </summary>
			public Dictionary<string, string> GetIntroductoryPriceDictionary()
			{
				return new Dictionary<string, string>();
			}

			public PurchaseFailureDescription GetLastPurchaseFailureDescription()
			{
				return StubStore.LastFailure;
			}
		}
	}
}
