/*
 * Character selection screen. Each class button stores the class name in GlobalVars.Classe, fades
 * out, resets the current-run counters and stages to zero and opens the intro scene. The back
 * button fades back to the main menu.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PersoMenu : MonoBehaviour
{
    private void Start()
    {
        GameObject.Find ("GooglePlay").SetActive (false);
    }

    public void SelectArcher()
    {
        // The class is stored at once, before the fade, while the counters are only reset after
        // it.
        GlobalVars.Classe = "Archer";
        StartCoroutine(StartGame());
    }

    public void SelectWarrior()
    {
        GlobalVars.Classe = "Warrior";
        StartCoroutine(StartGame());
    }

    public void SelectWizard()
    {
        GlobalVars.Classe = "Wizard";
        StartCoroutine(StartGame());
    }

    public IEnumerator StartGame()
    {
        float fadeTime = gameObject.GetComponent<Fading>().BeginFade(1);
        yield return new WaitForSeconds(fadeTime);

        // Only run counters and stages are reset; all-time totals in GlobalVars are left as they
        // are.
        GlobalVars.MaxStage = 0;
        GlobalVars.CurrentStage = 0;
        GlobalVars.Killed = 0;
        GlobalVars.Boss = 0;
        GlobalVars.Dead = 0;
        GlobalVars.Objects = 0;
        GlobalVars.Chests = 0;
        GlobalVars.Experience = 0;

        SceneManager.LoadScene("Intro1");
    }

    public void BackBtn()
    {
        StartCoroutine(Back());
    }

    public void GooglePlay()
    {
        Application.ExternalEval("window.open(\"https://play.google.com/store/apps/details?id=com.ForgottenDungeon.kor6kgames\",\"_blank\");");
    }

    public IEnumerator Back()
    {
        float fadeTime = gameObject.GetComponent<Fading>().BeginFade(1);
        yield return new WaitForSeconds(fadeTime);

        SceneManager.LoadScene("Main");
    }
}
