/*
 * Exposes static SDK initialization and forwards it to a platform client, which is looked up by
 * reflection once, when the class is first used.
 */
using System;
using System.Reflection;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    using GoogleMobileAds.Common;

    public class MobileAds
    {
        // Singleton instance.
        private static readonly IMobileAdsClient client = GetMobileAdsClient();

        private static IMobileAdsClient GetMobileAdsClient()
        {
            // The factory is found by name in Assembly-CSharp, and its static MobileAdsInstance
            // method is then called with no target and no arguments.
            var type = Type.GetType("GoogleMobileAds.GoogleMobileAdsClientFactory,Assembly-CSharp");
            var method = type.GetMethod("MobileAdsInstance",
                BindingFlags.Static | BindingFlags.Public);
            return (IMobileAdsClient) method.Invoke(null, null);
        }

        // Initializes the Google Mobile Ads SDK.
        public static void Initialize(string appId)
        {
            client.Initialize(appId);
        }
    }
}
