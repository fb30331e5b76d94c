// Stand-in for the Unity IAP package (UnityEngine.Purchasing): no store is reached, so no real-money purchase ever completes.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
		NoProductsAvailable,
		AppNotKnown
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ExistingPurchasePending,
		ProductUnavailable,
		SignatureInvalid,
		UserCancelled,
		PaymentDeclined,
		DuplicateTransaction,
		Unknown
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending
	}

	public class ProductDefinition
	{
		public string id { get; private set; }

		public ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			// The storeSpecificId and type arguments are dropped in this stub, while Unity IAP's
			// ProductDefinition keeps both as properties.
			this.id = id;
		}
	}

	public class ProductMetadata
	{
		public string localizedTitle { get; private set; }

		public ProductMetadata(string localizedTitle)
		{
			this.localizedTitle = localizedTitle;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		// Listed by the store, so a purchase can be started; it is then always declined.
		public bool availableToPurchase { get { return true; } }
		// No purchase ever completes, so there is never a receipt.
		public bool hasReceipt { get { return false; } }
		public string receipt { get { return null; } }

		public Product(ProductDefinition definition)
		{
			this.definition = definition;
			// The title is the product id here, where Unity IAP fills the localized metadata from
			// the store.
			this.metadata = new ProductMetadata(definition.id);
		}
	}

	public class ProductCollection
	{
		private readonly List<Product> products_ = new List<Product>();

		public Product WithID(string id)
		{
			return products_.Find(p => p.definition.id == id);
		}

		internal void Add(ProductDefinition definition)
		{
			if (WithID(definition.id) == null)
			{
				products_.Add(new Product(definition));
			}
		}
	}

	public interface IPurchasingModule
	{
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		private static readonly StandardPurchasingModule instance_ = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance()
		{
			return instance_;
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition(id, id, type));
			return this;
		}
	}

	public interface IExtensionProvider
	{
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
		void FetchAdditionalProducts(HashSet<ProductDefinition> products, Action successCallback, Action<InitializationFailureReason> failCallback);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		public PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}
	}

	public static class UnityPurchasing
	{
		// Initialization always succeeds with the products of the builder; they can be listed and a
		// purchase started, but the purchase is declined (unpaid).
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			NullStoreController controller = new NullStoreController(listener);
			foreach (ProductDefinition definition in builder.products)
			{
				controller.products.Add(definition);
			}
			// This stub reports success synchronously, inside this call, whereas Unity IAP reports
			// initialization later, asynchronously.
			listener.OnInitialized(controller, new NullExtensionProvider());
		}

		private class NullExtensionProvider : IExtensionProvider
		{
		}

		private class NullStoreController : IStoreController
		{
			private readonly IStoreListener listener_;

			public ProductCollection products { get; private set; }

			public NullStoreController(IStoreListener listener)
			{
				listener_ = listener;
				products = new ProductCollection();
			}

			public void InitiatePurchase(Product product)
			{
				Debug.LogFormat("Purchasing: {0} declined, no store is reached", product.definition.id);
				listener_.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			}

			public void FetchAdditionalProducts(HashSet<ProductDefinition> products, Action successCallback, Action<InitializationFailureReason> failCallback)
			{
				foreach (ProductDefinition definition in products)
				{
					this.products.Add(definition);
				}
				// The failCallback is never called in this stub, and no store is queried, unlike
				// Unity IAP.
				successCallback();
			}
		}
	}
}
