// Stand-in for Unity IAP (namespace UnityEngine.Purchasing, the in-app purchase package), written for the app's
// purchase component (IAPManager, on the root object): ConfigurationBuilder.Instance(StandardPurchasingModule.Instance())
// with AddProduct, UnityPurchasing.Initialize(IStoreListener, builder), IStoreController.InitiatePurchase,
// IExtensionProvider.GetExtension<IAppleExtensions>().RestoreTransactions, Product and its definition/metadata/receipt.
// There is no store here and nothing is ever paid: initialising succeeds on the next frame with the configured products
// listed (available, no receipt, nothing owned); every purchase fails on the next frame with
// PurchaseFailureReason.PurchasingUnavailable; a restore completes with nothing restored. No receipt is ever made.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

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

	/// <summary>What the app implements to hear from the store.</summary>
	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);

		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

		void OnPurchaseFailed(Product i, PurchaseFailureReason p);

		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }

		void InitiatePurchase(Product product);

		void InitiatePurchase(string productId);

		void ConfirmPendingPurchase(Product product);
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
	}

	public interface IPurchasingModule
	{
	}

	public sealed class StandardPurchasingModule : IPurchasingModule
	{
		private static readonly StandardPurchasingModule s_instance = new StandardPurchasingModule();

		private StandardPurchasingModule()
		{
		}

		public static StandardPurchasingModule Instance()
		{
			return s_instance;
		}
	}

	public sealed class ProductDefinition
	{
		public ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = string.IsNullOrEmpty(storeSpecificId) ? id : storeSpecificId;
			this.type = type;
		}

		public ProductDefinition(string id, ProductType type)
			: this(id, id, type)
		{
		}

		public string id { get; private set; }

		public string storeSpecificId { get; private set; }

		public ProductType type { get; private set; }
	}

	/// <summary>What a store would say about a product; there is no store, so no price or text.</summary>
	public sealed class ProductMetadata
	{
		internal ProductMetadata()
		{
			localizedPriceString = string.Empty;
			localizedTitle = string.Empty;
			localizedDescription = string.Empty;
			isoCurrencyCode = string.Empty;
		}

		public string localizedPriceString { get; private set; }

		public string localizedTitle { get; private set; }

		public string localizedDescription { get; private set; }

		public string isoCurrencyCode { get; private set; }

		public decimal localizedPrice { get; private set; }
	}

	public sealed class Product
	{
		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
			metadata = new ProductMetadata();
		}

		public ProductDefinition definition { get; private set; }

		public ProductMetadata metadata { get; private set; }

		public bool availableToPurchase
		{
			get { return true; }
		}

		/// <summary>Never: nothing is bought here.</summary>
		public bool hasReceipt
		{
			get { return false; }
		}

		public string receipt
		{
			get { return null; }
		}

		public string transactionID
		{
			get { return null; }
		}
	}

	public sealed class ProductCollection
	{
		private readonly List<Product> m_products;

		internal ProductCollection(List<Product> products)
		{
			m_products = products;
		}

		public Product[] all
		{
			get { return m_products.ToArray(); }
		}

		public Product WithID(string id)
		{
			return m_products.Find(p => p.definition.id == id);
		}

		public Product WithStoreSpecificID(string id)
		{
			return m_products.Find(p => p.definition.storeSpecificId == id);
		}
	}

	public sealed class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}

		public Product purchasedProduct { get; private set; }
	}

	public class ConfigurationBuilder
	{
		private readonly HashSet<ProductDefinition> m_products = new HashSet<ProductDefinition>();

		private ConfigurationBuilder()
		{
		}

		public HashSet<ProductDefinition> products
		{
			get { return m_products; }
		}

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			m_products.RemoveWhere(p => p.id == id);
			m_products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		/// <summary>Answers on the next frame: OnInitialized with the configured products, none owned.</summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (listener == null)
			{
				throw new ArgumentNullException("listener");
			}
			List<Product> products = new List<Product>();
			if (builder != null)
			{
				foreach (ProductDefinition definition in builder.products)
				{
					products.Add(new Product(definition));
				}
			}
			StoreController controller = new StoreController(listener, new ProductCollection(products));
			Debug.Log("UnityPurchasing: no store in this stand-in; products are listed, nothing can be bought.");
			Player.Post(() => listener.OnInitialized(controller, new ExtensionProvider()));
		}

		private sealed class StoreController : IStoreController
		{
			private readonly IStoreListener m_listener;

			public StoreController(IStoreListener listener, ProductCollection products)
			{
				m_listener = listener;
				this.products = products;
			}

			public ProductCollection products { get; private set; }

			public void InitiatePurchase(Product product)
			{
				Debug.Log("UnityPurchasing: purchase of " + (product != null ? product.definition.id : "(none)") + " failed: purchasing unavailable.");
				Player.Post(() => m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable));
			}

			public void InitiatePurchase(string productId)
			{
				Product product = products.WithID(productId);
				if (product == null)
				{
					Debug.Log("UnityPurchasing: unknown product " + productId + ".");
					Player.Post(() => m_listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable));
					return;
				}
				InitiatePurchase(product);
			}

			public void ConfirmPendingPurchase(Product product)
			{
			}
		}

		private sealed class ExtensionProvider : IExtensionProvider
		{
			public T GetExtension<T>() where T : IStoreExtension
			{
				object extension = new AppleExtensions();
				return extension is T ? (T)extension : default(T);
			}
		}

		private sealed class AppleExtensions : IAppleExtensions
		{
			/// <summary>Completes on the next frame with nothing restored (no ProcessPurchase call).</summary>
			public void RestoreTransactions(Action<bool> callback)
			{
				Debug.Log("UnityPurchasing: restore finished, nothing to restore.");
				if (callback != null)
				{
					Player.Post(() => callback(true));
				}
			}
		}
	}
}
