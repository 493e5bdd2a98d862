using System;

using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Defines the events an IBannerClient object must invoke.
    /// </summary>
    public interface IBannerClient
    {
        /// <summary>
        /// Register handlers before LoadAd; these events are the only report of whether the banner
        /// loaded.
        /// </summary>
        event EventHandler<EventArgs> OnAdLoaded;

        /// <summary>
        /// Only the failure event carries details, in AdFailedToLoadEventArgs; the other events
        /// pass plain EventArgs.
        /// </summary>
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<EventArgs> OnAdOpening;

        event EventHandler<EventArgs> OnAdClosed;

        event EventHandler<EventArgs> OnAdLeavingApplication;

        /// <summary>
        /// Creates a BannerView object.
        /// </summary>
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

        /// <summary>
        /// Creates a BannerView object. The banner will be positioned at the designated
        /// coordinates within the activity.
        /// </summary>
        void CreateBannerView(string adUnitId, AdSize adSize, int x, int y);

        /// <summary>
        /// Loads an ad for the banner.
        /// </summary>
        void LoadAd(AdRequest request);

        /// <summary>
        /// Shows the banner on the screen if it was previously hidden.
        /// </summary>
        void ShowBannerView();

        /// <summary>
        /// Hides the banner if it is being shown.
        /// </summary>
        void HideBannerView();

        /// <summary>
        /// Destroys the banner.
        /// </summary>
        void DestroyBannerView();
    }
}
