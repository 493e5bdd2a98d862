using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Defines the functionality that must be implemented to have the MobileAds class
    /// to function properly.
    /// </summary>
    public interface IMobileAdsClient
    {
        /// <summary>
        /// Initializes the mobile ads service with the given application ID. This must be
        /// called prior to any ad service.
        /// </summary>
        void Initialize(string appId);
    }
}
