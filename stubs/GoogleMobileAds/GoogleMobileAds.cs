// Stand-in for the Google Mobile Ads SDK's client side (GoogleMobileAds): the client factory MobileAds.cs
// looks up by name, and a client that only records that the SDK was started. No network.
using UnityEngine;

namespace GoogleMobileAds.Common {
	public interface IMobileAdsClient {
		void Initialize(string appId);
	}
}

namespace GoogleMobileAds.Api {
	public class CustomNativeTemplateAd {
	}
}

namespace GoogleMobileAds {
	using GoogleMobileAds.Common;

	public class GoogleMobileAdsClientFactory {
		public static IMobileAdsClient MobileAdsInstance() {
			return new MobileAdsClient();
		}
	}

	public class MobileAdsClient : IMobileAdsClient {
		// What a test checks: whether Initialize was reached, and with which app id.
		public static bool Initialized { get; private set; }
		public static string AppId { get; private set; }

		public void Initialize(string appId) {
			Initialized = true;
			AppId = appId;
			Debug.Log("Mobile ads initialized: " + appId);
		}
	}
}
