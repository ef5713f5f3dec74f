/*
 * Event data that carries a CustomNativeTemplateAd to its event handlers.
 */
using System;

namespace GoogleMobileAds.Api
{
    public class CustomNativeEventArgs : EventArgs
    {
        // A nativeCustomTemplateAd object.
        public CustomNativeTemplateAd nativeAd { get; set; }
    }
}
