/*
 * Singleton Android implementation of IMobileAdsClient that starts the Mobile Ads SDK through
 * Unity's Java bridge. Initialize looks up the current Unity activity and passes it, with the app
 * ID, to the static Java method MobileAds.initialize.
 */
using UnityEngine;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Android
{
    public class MobileAdsClient : IMobileAdsClient
    {
        /// <summary>
        /// The private constructor and the static field together make Instance the only object of
        /// this class.
        /// </summary>
        private MobileAdsClient() { }

        private static MobileAdsClient instance = new MobileAdsClient();

        public static MobileAdsClient Instance
        {
            get
            {
                return instance;
            }
        }
        public void Initialize(string appId)
        {
            
                AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>
                    ("currentActivity");

                AndroidJavaClass mobileAdsClass = new AndroidJavaClass(
                    "com.google.android.gms.ads.MobileAds");
                mobileAdsClass.CallStatic("initialize", activity, appId);
            
        }
    }
}
