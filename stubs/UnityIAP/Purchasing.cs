// Stand-in for Unity IAP (UnityEngine.Purchasing): the types src/CtrlIap.cs and src/ModelLogIap.cs use.
// The billing itself (what is owned, what a purchase answers) is in StubStore.cs.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		NonConsumable,
		Subscription,
	}

	public enum FakeStoreUIMode
	{
		StandardUser,
	}

	/// <summary>
	/// Has no values in this stub, while Unity IAP's enum names reasons such as
	/// PurchasingUnavailable and NoProductsAvailable; the stub store never reports a failed
	/// initialization.
	/// </summary>
	public enum InitializationFailureReason
	{
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
	}

	public enum PurchaseProcessingResult
	{
		Complete,
	}

	// CtrlIap compares with True/False, ModelLogIap with Available.
	public enum Result
	{
		True,
		False,
		Available,
	}

	public interface IPurchasingModule
	{
	}

	public abstract class AbstractPurchasingModule : IPurchasingModule
	{
	}

	public class StandardPurchasingModule : AbstractPurchasingModule
	{
		private static StandardPurchasingModule _instance;

		public FakeStoreUIMode useFakeStoreUIMode { get; set; }

		public static StandardPurchasingModule Instance()
		{
			if (_instance == null)
			{
				_instance = new StandardPurchasingModule();
			}
			return _instance;
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		private ConfigurationBuilder()
		{
		}

		/// <summary>
		/// Both module arguments are ignored in this stub; in Unity IAP they decide which store the
		/// configuration is built for.
		/// </summary>
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.RemoveAll(p => p.id == id);
			products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public class ProductDefinition
	{
		internal ProductDefinition(string id, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = id;
			this.type = type;
		}

		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }
	}

	public class ProductMetadata
	{
		internal ProductMetadata(string title, string description, string price)
		{
			localizedTitle = title;
			localizedDescription = description;
			localizedPriceString = price;
		}

		public string localizedTitle { get; private set; }
		public string localizedDescription { get; private set; }
		public string localizedPriceString { get; private set; }
	}

	public class Product
	{
		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
			// The store's catalogue (titles, prices) is not here: the title is the id, the rest empty.
			this.metadata = new ProductMetadata(definition.id, string.Empty, string.Empty);
		}

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		/// <summary>
		/// Always true in this stub; in Unity IAP it is set from the product list the store
		/// returns.
		/// </summary>
		public bool availableToPurchase { get { return true; } }
		public bool hasReceipt { get { return receipt != null; } }
		public string receipt { get; internal set; }
	}

	public class ProductCollection
	{
		internal ProductCollection(Product[] all)
		{
			this.all = all;
		}

		public Product[] all { get; private set; }

		public Product WithID(string id)
		{
			foreach (Product p in all)
			{
				if (p.definition.id == id)
				{
					return p;
				}
			}
			return null;
		}
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product product)
		{
			purchasedProduct = product;
		}

		public Product purchasedProduct { get; private set; }
	}

	public class PurchaseFailureDescription
	{
		internal PurchaseFailureDescription(string productId, PurchaseFailureReason reason, string message)
		{
			this.productId = productId;
			this.reason = reason;
			this.message = message;
		}

		public string productId { get; private set; }
		public PurchaseFailureReason reason { get; private set; }
		public string message { get; private set; }
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreExtension
	{
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
		Dictionary<string, string> GetIntroductoryPriceDictionary();
	}

	public interface IGooglePlayStoreExtensions : IStoreExtension
	{
	}

	public interface ITransactionHistoryExtensions : IStoreExtension
	{
		PurchaseFailureDescription GetLastPurchaseFailureDescription();
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			StubStore.Initialize(listener, builder.products);
		}
	}
}
