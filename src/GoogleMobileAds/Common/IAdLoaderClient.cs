using System;

using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Defines the events an IAdLoaderClient object must invoke.
    /// </summary>
    public interface IAdLoaderClient
    {
        /// <summary>
        /// Attach handlers before calling LoadAd, otherwise the load result can be missed.
        /// </summary>
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

         /// <summary>
        /// Send a request to load an ad. Use this after registering to the 
        /// events if you have at least one.
        /// </summary>
        void LoadAd(AdRequest request);
    }
}
