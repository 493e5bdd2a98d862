/*
 * In-game pause screen. It registers itself in GlobalVars.PauseMenu, waits at (10, 0) and is shown
 * by moving it to the origin. While open, it refreshes the run and all-time statistics from
 * GlobalVars every frame. Clicks come in through ManageClick, which hit-tests its buttons to
 * resume, save, toggle sound, or fade out to the main menu or quit. Open sets GlobalVars.Pause to
 * 10 and Close lowers it by one. Leaving for the menu or quitting saves the stage after the fade.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{
    private GameObject SoundON;
    private GameObject SoundOFF;
    private GameObject ResumeBtn;
    private GameObject SaveBtn;
    private GameObject MainMenuBtn;
    private GameObject QuitBtn;

    /// <summary>
    /// True between Open and Close; it gates the per-frame text refresh and is what IsOpen reports.
    /// </summary>
    private bool Opened;
    private int Delay;

    private TextMesh Killed;
    private TextMesh Boss;
    private TextMesh Dead;
    private TextMesh Objects;
    private TextMesh Chests;
    private TextMesh Experience;

    private TextMesh TotalKilled;
    private TextMesh TotalBoss;
    private TextMesh TotalDead;
    private TextMesh TotalObjects;
    private TextMesh TotalChests;
    private TextMesh TotalGold;
    private TextMesh SpriteLvlMax;
    private TextMesh ExpMax;

    private void Awake()
    {
        // Registered in Awake so the reference exists before any Start method in the scene runs.
        GlobalVars.PauseMenu = this;
    }

    private void Start()
    {
        ResumeBtn = GameObject.Find(name + "/ResumeBtn");
        SaveBtn = GameObject.Find(name + "/SaveBtn");
        MainMenuBtn = GameObject.Find(name + "/MainMenuBtn");
        QuitBtn = GameObject.Find(name + "/QuitBtn");
        SoundON = GameObject.Find(name + "/SoundON");
        SoundOFF = GameObject.Find(name + "/SoundOFF");
        // The icons reflect the mute state already in effect, such as the one restored by the main
        // menu.
        SoundON.SetActive(!AudioListener.pause);
        SoundOFF.SetActive(AudioListener.pause);

        // Starts at (10, 0), away from the origin where Open shows it.
        transform.position = new Vector3(10, 0);

        GameObject Temp;

        //Camera
        float height = 2f * Camera.main.orthographicSize;
        float width = height * Camera.main.aspect;

        //GameStatistics
        Temp = GameObject.Find(name + "/GameStatistics");
        // The run statistics block sits in the top-left corner, 0.2 in from both edges. With
        // orthographic size 5 and aspect 1.6 the view is 16 by 10, which puts it at (-7.8, 4.8).
        Temp.transform.localPosition = new Vector3(-width/2f + 0.2f, height / 2f - 0.2f);

        Temp = GameObject.Find(name + "/GameStatistics/Titre");
        // Every text goes to the "Menus" sorting layer at order 12 so all of them render together
        // on that layer.
        Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
        Temp.GetComponent<Renderer>().sortingOrder = 12;

        Temp = GameObject.Find(name + "/GameStatistics/Killed");
        Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
        Temp.GetComponent<Renderer>().sortingOrder = 12;
        Killed = Temp.GetComponent<TextMesh>();

        Temp = GameObject.Find(name + "/GameStatistics/Boss");
        Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
        Temp.GetComponent<Renderer>().sortingOrder = 12;
        Boss = Temp.GetComponent<TextMesh>();

        Temp = GameObject.Find(name + "/GameStatistics/Dead");
        Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
        Temp.GetComponent<Renderer>().sortingOrder = 12;
        Dead = Temp.GetComponent<TextMesh>();

        Temp = GameObject.Find(name + "/GameStatistics/Objects");
        Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
        Temp.GetComponent<Renderer>().sortingOrder = 12;
        Objects = Temp.GetComponent<TextMesh>();

        Temp = GameObject.Find(name + "/GameStatistics/Chests");
        Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
        Temp.GetComponent<Renderer>().sortingOrder = 12;
        Chests = Temp.GetComponent<TextMesh>();

        Temp = GameObject.Find (name + "/GameStatistics/Experience");
        Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
        Temp.GetComponent<Renderer>().sortingOrder = 12;
        Experience = Temp.GetComponent<TextMesh> ();

        //TotalStatistics
        Temp = GameObject.Find(name + "/TotalStatistics");
        // The all-time statistics start at the left edge, vertically centred.
        Temp.transform.localPosition = new Vector3(-width / 2f + 0.2f, 0);

        Temp = GameObject.Find(name + "/TotalStatistics/Titre");
        Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
        Temp.GetComponent<Renderer>().sortingOrder = 12;

        Temp = GameObject.Find(name + "/TotalStatistics/TotalKilled");
        Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
        Temp.GetComponent<Renderer>().sortingOrder = 12;
        TotalKilled = Temp.GetComponent<TextMesh>();

        Temp = GameObject.Find(name + "/TotalStatistics/TotalBoss");
        Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
        Temp.GetComponent<Renderer>().sortingOrder = 12;
        TotalBoss = Temp.GetComponent<TextMesh>();

        Temp = GameObject.Find(name + "/TotalStatistics/TotalDead");
        Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
        Temp.GetComponent<Renderer>().sortingOrder = 12;
        TotalDead = Temp.GetComponent<TextMesh>();

        Temp = GameObject.Find(name + "/TotalStatistics/TotalObjects");
        Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
        Temp.GetComponent<Renderer>().sortingOrder = 12;
        TotalObjects = Temp.GetComponent<TextMesh>();

        Temp = GameObject.Find(name + "/TotalStatistics/TotalChests");
        Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
        Temp.GetComponent<Renderer>().sortingOrder = 12;
        TotalChests = Temp.GetComponent<TextMesh>();

        Temp = GameObject.Find(name + "/TotalStatistics/TotalGold");
        Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
        Temp.GetComponent<Renderer>().sortingOrder = 12;
        TotalGold = Temp.GetComponent<TextMesh>();

        Temp = GameObject.Find(name + "/TotalStatistics/LevelMax");
        Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
        Temp.GetComponent<Renderer>().sortingOrder = 12;
        SpriteLvlMax = Temp.GetComponent<TextMesh>();

        Temp = GameObject.Find(name + "/TotalStatistics/ExpMax");
        Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
        Temp.GetComponent<Renderer>().sortingOrder = 12;
        ExpMax = Temp.GetComponent<TextMesh>();

        //Version
        Temp = GameObject.Find(name + "/Version");
        Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
        Temp.GetComponent<Renderer>().sortingOrder = 12;
        // Version label near the top-right corner, 0.5 from the right edge and 0.2 from the top.
        Temp.transform.localPosition = new Vector3(width/2f - 0.5f, height / 2f - 0.2f);
    }

    private void Update()
    {
        //Escape
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            GlobalVars.Pause = 0;
            GlobalVars.Button = true;
            StartCoroutine(MainMenu());
        }

        // Texts are rebuilt only while open, and then every frame, so values changed by gameplay
        // appear without a separate refresh.
        if (!Opened)
            return;

        Killed.text = "Enemies killed: " + GlobalVars.Killed;
        Boss.text = "Boss killed: " + GlobalVars.Boss;
        Dead.text = "Dead: " + GlobalVars.Dead;
        Objects.text = "Items picked up: " + GlobalVars.Objects;
        Chests.text = "Chests opened: " + GlobalVars.Chests;
        Experience.text = "Experience: " + GlobalVars.Experience;

        TotalKilled.text = "Enemies killed: : " + GlobalVars.TotalKilled;
        TotalBoss.text = "Boss killed: : " + GlobalVars.TotalBoss;
        TotalDead.text = "Dead: " + GlobalVars.TotalDead;
        TotalObjects.text = "Items picked up: " + GlobalVars.TotalObjects;
        TotalChests.text = "Chests opened: : " + GlobalVars.TotalChests;
        TotalGold.text = "Golds earned: " + GlobalVars.TotalGold;
        SpriteLvlMax.text = "Level max: " + GlobalVars.SpriteLvlMax;
        ExpMax.text = "Experience max: " + GlobalVars.ExpMax;
    }

    public void Open()
    {
        transform.position = Vector3.zero;
        // Pause is set to 10 rather than incremented, so opening twice does not stack.
        GlobalVars.Pause = 10;
        Opened = true;

        Delay++;
    }

    private void Close()
    {
        transform.position = new Vector3(10, 0);
        // Decremented rather than reset: after Open and then Close, GlobalVars.Pause is 9.
        GlobalVars.Pause--;
        Opened = false;

        GlobalVars.Button = true;

        // The player sprite is restarted through RePlay once the menu is moved away.
        GlobalVars.Sprite.RePlay();
    }

    public bool ManageClick()
    {
        float X = 0f;
        float Y = 0f;
        Vector3 mousePos = Input.mousePosition;
        // Depth 10 is passed to ScreenToWorldPoint; only x and y are compared afterwards.
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, 10.0f));

        X = ResumeBtn.transform.position.x;
        Y = ResumeBtn.transform.position.y;

        // Each button's hit area is 3.3 wide and 0.36 high around its centre. Buttons are tested
        // in order, and the first hit handles the click and returns true.
        if (worldPos.x > X - 1.65f && worldPos.x < X + 1.65f && worldPos.y > Y - 0.18f && worldPos.y < Y + 0.18f)
        {
            Close();
            GlobalVars.Button = true;
            Delay++;
            return true;
        }

        X = SaveBtn.transform.position.x;
        Y = SaveBtn.transform.position.y;

        if (worldPos.x > X - 1.65f && worldPos.x < X + 1.65f && worldPos.y > Y - 0.18f && worldPos.y < Y + 0.18f)
        {
            Save();
            GlobalVars.Button = true;
            Delay++;
            return true;
        }

        // The sound toggle is tested at SoundON's position even while that icon is hidden.
        X = SoundON.transform.position.x;
        Y = SoundON.transform.position.y;

        if (worldPos.x > X - 1.65f && worldPos.x < X + 1.65f && worldPos.y > Y - 0.18f && worldPos.y < Y + 0.18f)
        {
            SoundBtn();
            GlobalVars.Button = true;
            Delay++;
            return true;
        }

        X = MainMenuBtn.transform.position.x;
        Y = MainMenuBtn.transform.position.y;

        if (worldPos.x > X - 1.65f && worldPos.x < X + 1.65f && worldPos.y > Y - 0.18f && worldPos.y < Y + 0.18f)
        {
            // Pause is cleared before the fade starts; the coroutine saves before the scene
            // changes.
            GlobalVars.Pause = 0;
            GlobalVars.Button = true;
            StartCoroutine(MainMenu());
            Delay++;
            return true;
        }

        X = QuitBtn.transform.position.x;
        Y = QuitBtn.transform.position.y;

        if (worldPos.x > X - 1.65f && worldPos.x < X + 1.65f && worldPos.y > Y - 0.18f && worldPos.y < Y + 0.18f)
        {
            GlobalVars.Pause = 0;
            GlobalVars.Button = true;
            StartCoroutine(Quit());
            Delay++;
            return true;
        }

        // False tells the caller the click landed on no button.
        return false;
    }

    private void Save()
    {
        // Saving also closes the menu and returns to play.
        GlobalVars.Stage.Save();
        Close();
    }

    private void Resume()
    {
        Close();
    }

    private void SoundBtn()
    {
        AudioListener.pause = !AudioListener.pause;
        SoundON.SetActive(!AudioListener.pause);
        SoundOFF.SetActive(AudioListener.pause);
        // Stores 1 when muted, the same key and meaning the main menu reads at start.
        PlayerPrefs.SetInt("Sound", AudioListener.pause ? 1 : 0);
        PlayerPrefs.Save();
    }

    private IEnumerator MainMenu()
    {
        // The fade uses the Fading component on the stage object, and the scene only changes after
        // waiting the returned time.
        float fadeTime = GlobalVars.Stage.gameObject.GetComponent<Fading>().BeginFade(1);
        yield return new WaitForSeconds(fadeTime);

        // The banner is destroyed and cleared so GlobalVars keeps no reference to it; the stage is
        // then saved before DeleteStage runs.
        if (GlobalVars.Banner != null)
            GlobalVars.Banner.Destroy();
        GlobalVars.Banner = null;
        GlobalVars.Stage.Save();
        GlobalVars.Stage.DeleteStage();
        SceneManager.LoadScene("Main");
    }

    private IEnumerator Quit()
    {
        float fadeTime = GlobalVars.Stage.gameObject.GetComponent<Fading>().BeginFade(1);
        yield return new WaitForSeconds(fadeTime);

        // Same steps as going to the main menu, without deleting the stage, ending with
        // Application.Quit.
        if (GlobalVars.Banner != null)
            GlobalVars.Banner.Destroy();
        GlobalVars.Stage.Save();
        Application.Quit();
    }

    public bool IsOpen()
    {
        return Opened;
    }
}
