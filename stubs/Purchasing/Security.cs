// Stand-in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security) and its generated tangle
// classes. Placeholder bytes, no keys: every receipt is refused except those FakeStore issued for a test's paid purchase.
using System;

namespace UnityEngine.Purchasing.Security {
	public class IAPSecurityException : Exception {
		public IAPSecurityException(string message) : base(message) { }
	}

	public interface IPurchaseReceipt {
		string productID { get; }
		DateTime purchaseDate { get; }
		string transactionID { get; }
	}

	internal class FakeStoreReceipt : IPurchaseReceipt {
		public string productID { get; set; }
		public DateTime purchaseDate { get; set; }
		public string transactionID { get; set; }
	}

	public class CrossPlatformValidator {
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

		public IPurchaseReceipt[] Validate(string unityIAPReceipt) {
			if (unityIAPReceipt == null || !FakeStore.paidReceipts.TryGetValue(unityIAPReceipt, out IPurchaseReceipt receipt))
				throw new IAPSecurityException("Receipt not valid");
			return new IPurchaseReceipt[] { receipt };
		}
	}

	public static class GooglePlayTangle {
		public static byte[] Data() { return new byte[0]; }
	}

	public static class AppleTangle {
		public static byte[] Data() { return new byte[0]; }
	}
}
