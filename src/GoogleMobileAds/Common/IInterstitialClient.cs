using System;

using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Defines the events an IInterstitialClient object must invoke.
    /// </summary>
    public interface IInterstitialClient
    {
        /// <summary>
        /// Wait for OnAdLoaded or check IsLoaded before ShowInterstitial, which must only be called
        /// once the ad is loaded.
        /// </summary>
        event EventHandler<EventArgs> OnAdLoaded;

        /// <summary>
        /// Attach handlers before LoadAd so neither the loaded nor the failed event is missed.
        /// </summary>
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<EventArgs> OnAdOpening;

        event EventHandler<EventArgs> OnAdClosed;

        event EventHandler<EventArgs> OnAdLeavingApplication;

        /// <summary>
        /// Creates an interstitial ad.
        /// </summary>
        /// <param name="adUnitId">Ad unit ID.</param>
        void CreateInterstitialAd(string adUnitId);

        /// <summary>
        /// Loads an interstitial ad.
        /// </summary>
        void LoadAd(AdRequest request);

        /// <summary>
        /// Checks if the interstitial ad is loaded and ready to show.
        /// </summary>
        bool IsLoaded();

        /// <summary>
        /// Shows the interstitial ad. This must only be called if the
        /// ad is loaded.
        /// </summary>
        void ShowInterstitial();

        /// <summary>
        /// Destroys the interstitial.
        /// </summary>
        void DestroyInterstitial();
    }
}
