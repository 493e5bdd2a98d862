using System;

using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Defines the events an INativeExpressAdClient object must invoke.
    /// </summary>
    public interface INativeExpressAdClient
    {
        /// <summary>
        /// Same events as IBannerClient; attach handlers before LoadAd so the load result is not
        /// missed.
        /// </summary>
        event EventHandler<EventArgs> OnAdLoaded;

        /// <summary>
        /// Failure details come in AdFailedToLoadEventArgs; the other events carry plain EventArgs.
        /// </summary>
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>
        /// The view is placed either by an AdPosition or by x and y coordinates, depending on which
        /// CreateNativeExpressAdView overload created it.
        /// </summary>
        event EventHandler<EventArgs> OnAdOpening;

        event EventHandler<EventArgs> OnAdClosed;

        event EventHandler<EventArgs> OnAdLeavingApplication;

        /// <summary>
        /// Creates a NativeExpressAdView object.
        /// </summary>
        void CreateNativeExpressAdView(string adUnitId, AdSize adSize,
                                       AdPosition position);

        /// <summary>
        /// Creates a NativeExpressAdView object. The banner will be positioned at the designated
        /// coordinates within the activity.
        /// </summary>
        void CreateNativeExpressAdView(string adUnitId, AdSize adSize, int x, int y);

        /// <summary>
        /// Loads an ad for the NativeExpressAdView.
        /// </summary>
        void LoadAd(AdRequest request);

        /// <summary>
        /// Shows the NativeExpressAdView on the screen if it was previously hidden.
        /// </summary>
        void ShowNativeExpressAdView();

        /// <summary>
        /// Hides the NativeExpressAdView if it is being shown.
        /// </summary>
        void HideNativeExpressAdView();

        /// <summary>
        /// Destroys the NativeExpressAdView.
        /// </summary>
        void DestroyNativeExpressAdView();
    }
}
