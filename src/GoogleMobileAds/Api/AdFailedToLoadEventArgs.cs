using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Event data for a failed ad load, carrying the error text.
    /// </summary>
    public class AdFailedToLoadEventArgs : EventArgs
    {
        // Provides a human readable description of the ad error.
        public string Message { get; set; }
    }
}
