// Stand-in for Unity IAP (UnityEngine.Purchasing): the catalogue, listener and controller types the game uses.
// The store behind them is FakeStore, which answers unpaid.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing {
	/// <summary>
	/// Only Consumable exists here, unlike Unity IAP, which also has NonConsumable and
	/// Subscription.
	/// </summary>
	public enum ProductType { Consumable }
	public enum PurchaseProcessingResult { Complete }
	public enum PurchaseFailureReason { PaymentDeclined }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public class ProductDefinition {
		public string id { get; private set; }
		public ProductDefinition(string id) { this.id = id; }
	}

	public class ProductMetadata {
		public string localizedPriceString { get; internal set; } = "";
		public string localizedTitle { get; internal set; } = "";
		public string localizedDescription { get; internal set; } = "";
		public string isoCurrencyCode { get; internal set; } = "";
		public decimal localizedPrice { get; internal set; }
	}

	public class Product {
		public ProductDefinition definition { get; internal set; }
		public ProductMetadata metadata { get; internal set; }
		public bool availableToPurchase { get; internal set; }
		public string receipt { get; internal set; }
	}

	public class ProductCollection {
		public Product[] all { get; internal set; }
	}

	public class PurchaseEventArgs {
		public Product purchasedProduct { get; private set; }
		internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
	}

	public interface IStoreController {
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider {
		T GetExtension<T>();
	}

	public interface IAppleExtensions {
		void RegisterPurchaseDeferredListener(Action<Product> callback);
	}

	public interface IGooglePlayConfiguration {
		void SetPublicKey(string key);
	}

	public interface IStoreListener {
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	// A product's ids in other stores: { { "id.mac", "MacAppStore" } }.
	public class IDs : IEnumerable {
		Dictionary<string, string> byStore = new Dictionary<string, string>();

		public void Add(string id, params string[] stores) {
			foreach (string store in stores)
				byStore[store] = id;
		}

		public IEnumerator GetEnumerator() { return byStore.GetEnumerator(); }
	}

	public class StandardPurchasingModule {
		static StandardPurchasingModule instance = new StandardPurchasingModule();
		public static StandardPurchasingModule Instance() { return instance; }
	}

	public class ConfigurationBuilder {
		internal List<string> productIds = new List<string>();
		internal FakeStore store = new FakeStore();

		/// <summary>
		/// The module argument is ignored, and each call gives a new builder with a store of its
		/// own.
		/// </summary>
		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

		public T Configure<T>() { return (T)(object)store; }

		/// <summary>
		/// Only the id is recorded; the type and the store ids are ignored, unlike Unity IAP, which
		/// keeps them with the product.
		/// </summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs) {
			productIds.Add(id);
			return this;
		}
	}

	public static class UnityPurchasing {
		// Answers at once: the listener is initialized with the builder's products before this returns.
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
			builder.store.Initialize(listener, builder.productIds);
		}
	}
}
