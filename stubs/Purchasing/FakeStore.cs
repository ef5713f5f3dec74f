// Stand-in for the app store behind Unity IAP. It sells nothing: every purchase is declined
// (OnPurchaseFailed) unless a test itself sets PaidForTest.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing {
	public class FakeStore : IStoreController, IExtensionProvider, IAppleExtensions, IGooglePlayConfiguration {
		// Host hook: the price the store shows for a product id.
		static Dictionary<string, ProductMetadata> prices = new Dictionary<string, ProductMetadata>();
		// Test hook only: while true, purchases are paid and their receipts pass validation.
		public static bool PaidForTest;
		// Receipts this store issued while PaidForTest was set, by receipt text.
		internal static Dictionary<string, IPurchaseReceipt> paidReceipts = new Dictionary<string, IPurchaseReceipt>();
		static int transactions;

		IStoreListener listener;

		public ProductCollection products { get; private set; }

		public static void SetPrice(string productId, string localizedPriceString, decimal price) {
			prices[productId] = new ProductMetadata { localizedPriceString = localizedPriceString, localizedPrice = price, isoCurrencyCode = "USD" };
		}

		internal void Initialize(IStoreListener listener, List<string> productIds) {
			this.listener = listener;
			List<Product> all = new List<Product>();
			foreach (string id in productIds) {
				prices.TryGetValue(id, out ProductMetadata price);
				all.Add(new Product { definition = new ProductDefinition(id), metadata = price ?? new ProductMetadata(), availableToPurchase = true });
			}
			products = new ProductCollection { all = all.ToArray() };
			listener.OnInitialized(this, this);
		}

		public void InitiatePurchase(Product product) {
			if (!PaidForTest) {
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			transactions++;
			product.receipt = "{\"Store\":\"FakeStore\",\"TransactionID\":\"" + transactions + "\",\"Payload\":\"" + product.definition.id + "\"}";
			paidReceipts[product.receipt] = new FakeStoreReceipt { productID = product.definition.id, purchaseDate = DateTime.UtcNow, transactionID = transactions.ToString() };
			listener.ProcessPurchase(new PurchaseEventArgs(product));
		}

		public T GetExtension<T>() { return (T)(object)this; }

		public void RegisterPurchaseDeferredListener(Action<Product> callback) { }

		public void SetPublicKey(string key) { }
	}
}
