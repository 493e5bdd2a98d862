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
            // Banner placed at x 50 and 50 above the screen's bottom, in density-independent units.
            GlobalVars.Banner = new BannerView(adUnitId, AdSize.Banner, 50, (int)(Screen.height * 160 / Screen.dpi) - 50);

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
