using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// Eight lock and reward images are toggled pairwise, so for each index exactly one of LockN or
/// AchievN is visible.
/// </summary>
public class AchievMenu : MonoBehaviour
{
    // Lock images
    private GameObject Lock1;
    private GameObject Achiev1;
    private GameObject Lock2;
    private GameObject Achiev2;
    private GameObject Lock3;
    private GameObject Achiev3;
    private GameObject Lock4;
    private GameObject Achiev4;
    private GameObject Lock5;
    private GameObject Achiev5;
    private GameObject Lock6;
    private GameObject Achiev6;
    private GameObject Lock7;
    private GameObject Achiev7;
    private GameObject Lock8;
    private GameObject Achiev8;

    // Use this for initialization
    void Start ()
    {
        // GameObject.Find only returns active objects, so every Lock and Achiev image must be
        // active in the scene when Start runs, or the SetActive calls below throw.
        Lock1 = GameObject.Find("Lock1");
        Achiev1 = GameObject.Find("Achiev1");
        Lock2 = GameObject.Find("Lock2");
        Achiev2 = GameObject.Find("Achiev2");
        Lock3 = GameObject.Find("Lock3");
        Achiev3 = GameObject.Find("Achiev3");
        Lock4 = GameObject.Find("Lock4");
        Achiev4 = GameObject.Find("Achiev4");
        Lock5 = GameObject.Find("Lock5");
        Achiev5 = GameObject.Find("Achiev5");
        Lock6 = GameObject.Find("Lock6");
        Achiev6 = GameObject.Find("Achiev6");
        Lock7 = GameObject.Find("Lock7");
        Achiev7 = GameObject.Find("Achiev7");
        Lock8 = GameObject.Find("Lock8");
        Achiev8 = GameObject.Find("Achiev8");

        //Disable or enable the images depending on the achievements unlock status.
        Lock1.SetActive(!GlobalVars.Achiev1);
        Achiev1.SetActive(GlobalVars.Achiev1);
        Lock2.SetActive(!GlobalVars.Achiev2);
        Achiev2.SetActive(GlobalVars.Achiev2);
        Lock3.SetActive(!GlobalVars.Achiev3);
        Achiev3.SetActive(GlobalVars.Achiev3);
        Lock4.SetActive(!GlobalVars.Achiev4);
        Achiev4.SetActive(GlobalVars.Achiev4);
        Lock5.SetActive(!GlobalVars.Achiev5);
        Achiev5.SetActive(GlobalVars.Achiev5);
        Lock6.SetActive(!GlobalVars.Achiev6);
        Achiev6.SetActive(GlobalVars.Achiev6);
        Lock7.SetActive(!GlobalVars.Achiev7);
        Achiev7.SetActive(GlobalVars.Achiev7);
        Lock8.SetActive(!GlobalVars.Achiev8);
        Achiev8.SetActive(GlobalVars.Achiev8);

        //No available on this platform.
        GameObject.Find("GooglePlay").SetActive(false);
    }

    /// <summary>
    /// The button does not load the scene at once; it starts a fade and waits fadeSpeed seconds
    /// first.
    /// </summary>
    public void BackBtn ()
    {
        StartCoroutine(Back());
    }

    //Open the google play store
    public void GooglePlay()
    {
        // ExternalEval runs the string as script in the hosting web page, so this only has an
        // effect in a browser build.
        Application.ExternalEval("window.open(\"https://play.google.com/store/apps/details?id=YOUR_APP_ID\",\"_blank\");");
    }

    public IEnumerator Back()
    {
        // BeginFade returns fadeSpeed, and the scene changes after that many seconds of fading.
        float fadeTime = gameObject.GetComponent<Fading>().BeginFade(1);
        yield return new WaitForSeconds(fadeTime);
        SceneManager.LoadScene("Main");
    }
}
