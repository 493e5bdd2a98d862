using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

public class BannerAds : MonoBehaviour
{
    // Start is called before the first frame update
    private void Start()
    {
        // The banner lives in GlobalVars, so reloading the scene reuses it instead of creating a
        // second one.
        if (GlobalVars.Banner == null)
        {
            LoadBannerAds();
        }
    }

    private void LoadBannerAds()
    {
        string adUnitId = "ca-app-pub-0000000000000000/0000000000";

        try
        {
            // Banner placed at x 50 and y Screen.height - 50.
            GlobalVars.Banner = new BannerView(adUnitId, AdSize.Banner, 50, Screen.height - 50);

            var request = new AdRequest.Builder().Build();
            GlobalVars.Banner.LoadAd(request);
            // The advert is loaded but kept hidden until other code shows it.
            GlobalVars.Banner.Hide();
        }
        catch (System.Exception Error)
        {
            // Failures are appended to the shared text log rather than thrown.
            GlobalVars.Text = GlobalVars.Text + "Error: " + Error.StackTrace + "\n";
        }

    }
}
