using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// A reward that is granted to the user who watched the ad.
    /// </summary>
    public class Reward : EventArgs
    {
        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets the amount.
        /// </summary>
        public double Amount { get; set; }
    }
}
