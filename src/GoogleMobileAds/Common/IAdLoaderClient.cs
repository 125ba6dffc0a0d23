using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // An interface representing a client for AdLoader.
    public interface IAdLoaderClient
    {
        /// <summary>
        /// Subscribe to both events before calling LoadAd, so neither outcome is missed.
        /// </summary>
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        // Requests a new ad from the network.
        void LoadAd(AdRequest request);
    }
}
