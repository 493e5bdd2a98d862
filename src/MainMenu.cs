/*
 * Drives the title screen. On start it disables loading when slot 0 has no save, restores the
 * saved mute state and loads global data. Its buttons set GlobalVars.Load and GlobalVars.Slot,
 * then fade out and switch scenes. A slot counts as saved when PlayerPrefs holds the slot number
 * followed by "_MaxStage".
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    private GameObject SoundON;
    private GameObject SoundOFF;

    private void Start()
    {
        GameObject loadG = GameObject.Find("LoadGame");
        // Without a slot 0 save, the Load button is dimmed to 10% alpha and its Button component
        // is removed, so it can no longer be clicked.
        if (PlayerPrefs.HasKey("0_MaxStage") == false)
        {
            loadG.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.1f);
            Destroy(loadG.GetComponent<Button>());
        }

        SoundON = GameObject.Find("SoundON");
        SoundOFF = GameObject.Find("SoundOFF");
        // "Sound" stores 1 when muted; with no key, the listener's current pause state is kept and
        // shown.
        if (PlayerPrefs.HasKey("Sound"))
            AudioListener.pause = (PlayerPrefs.GetInt("Sound") == 1);
        SoundON.SetActive(!AudioListener.pause);
        SoundOFF.SetActive(AudioListener.pause);

        GameObject.Find ("GooglePlay").SetActive (false);

        GlobalVars.LoadGlobalData();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            Application.Quit();
    }

    public void NewGame()
    {
        GlobalVars.Load = false;
        // Any existing save sends the player to slot selection; otherwise the new game goes
        // straight into slot 0.
        if (PlayerPrefs.HasKey("0_MaxStage"))
            StartCoroutine(SelectSlot());
        else
        {
            GlobalVars.Slot = 0;
            StartCoroutine(StartNewGame());
        }
    }

    public void LoadGame()
    {
        GlobalVars.Load = true;
        // Slot selection is only needed when slot 1 or 2 holds a save; otherwise slot 0 is loaded
        // directly.
        if (PlayerPrefs.HasKey("1_MaxStage") || PlayerPrefs.HasKey("2_MaxStage"))
            StartCoroutine(SelectSlot());
        else
        {
            GlobalVars.Slot = 0;
            StartCoroutine(StartLoadGame());
        }
    }

    public void SoundBtn()
    {
        AudioListener.pause = !AudioListener.pause;
        SoundON.SetActive(!AudioListener.pause);
        SoundOFF.SetActive(AudioListener.pause);
        PlayerPrefs.SetInt("Sound", AudioListener.pause ? 1 : 0);
        PlayerPrefs.Save();
    }

    public void EraseAll()
    {
        // Removes every PlayerPrefs key, including all slot keys and the sound setting.
        PlayerPrefs.DeleteAll();
    }

    public void Achievements()
    {
        StartCoroutine(GoAchievements());
    }

    public void GooglePlay()
    {
        Application.ExternalEval("window.open(\"https://play.google.com/store/apps/details?id=com.ForgottenDungeon.kor6kgames\",\"_blank\");");
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public IEnumerator StartNewGame()
    {
        float fadeTime = gameObject.GetComponent<Fading>().BeginFade(1);
        yield return new WaitForSeconds(fadeTime);

        SceneManager.LoadScene("Perso");
    }

    public IEnumerator StartLoadGame()
    {
        GlobalVars.Load = true;
        // The slot's highest stage is also used as the current stage, so loading resumes at the
        // furthest stage reached; for slot 2 the key read is "2_MaxStage".
        GlobalVars.MaxStage = PlayerPrefs.GetInt(GlobalVars.Slot + "_MaxStage");
        GlobalVars.CurrentStage = GlobalVars.MaxStage;

        // Each scene change starts a fade and waits fadeSpeed seconds before loading.
        float fadeTime = gameObject.GetComponent<Fading>().BeginFade(1);
        yield return new WaitForSeconds(fadeTime);

        SceneManager.LoadScene("Game");
    }

    public IEnumerator SelectSlot()
    {
        float fadeTime = gameObject.GetComponent<Fading>().BeginFade(1);
        yield return new WaitForSeconds(fadeTime);

        SceneManager.LoadScene("LoadSlot");
    }

    public IEnumerator GoAchievements()
    {
        float fadeTime = gameObject.GetComponent<Fading>().BeginFade(1);
        yield return new WaitForSeconds(fadeTime);

        SceneManager.LoadScene("Achievements");
    }
}
