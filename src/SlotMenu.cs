/*
 * Runs the save-slot selection menu for three slots, 0 to 2. Start checks each slot's "_MaxStage"
 * key in PlayerPrefs: used slots get equipment pictures from a binary inventory file and skill
 * icons from a JSON player file, while empty slots hide their picture. The SelectSlot methods
 * store the chosen slot in GlobalVars.Slot and start StartGame, which waits for the fade and then
 * opens the Game scene, after zeroing the run counters, or the Perso scene, depending on
 * GlobalVars.Load. BackBtn fades back to the Main scene the same way.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Gestion du menu de sélection de personnage.
/// </summary>
public class SlotMenu : MonoBehaviour
{
    /// <summary>
    /// Au démarrage, charge les informations sur les sauvegardes.
    /// </summary>
    private void Start()
    {
        GameObject Chest;
        GameObject Left;
        GameObject Head;
        GameObject Foots;
        GameObject Right;
        GameObject Skill;
        GameObject Hide;
        GameObject HideBkg;
        // Sprite index shift chosen from the saved class, added to each equipment aspect and later
        // to each skill index.
        int Offset = 0;
        // Aspect of the equipment piece being drawn; 0 when that piece is missing.
        int Aspect = 0;
        string Classe = string.Empty;

        // Sprites are picked by aspect plus class offset, so the order of these loaded arrays must
        // match those offsets.
        Object[] ChestTab = Resources.LoadAll("Menu/Chest");
        Object[] LeftTab = Resources.LoadAll("Menu/Left");
        Object[] HeadTab = Resources.LoadAll("Menu/Head");
        Object[] FootsTab = Resources.LoadAll("Menu/Foots");
        Object[] RightTab = Resources.LoadAll("Menu/Right");
        Object[] SpellTab = Resources.LoadAll("Skills/AllSkills");

        GameObject.Find("GooglePlay").SetActive(false);

        // GameObject.Find returns only active objects, so each slot's lookups run before anything
        // in that slot is hidden; the scene must hold Slot0 to Slot2 with these child paths.
        for (int i = 0; i < 3; i++)
        {
            Hide = GameObject.Find("Slot" + i + "/Empty");
            HideBkg = GameObject.Find("Slot" + i + "/SlotBkg");

            Chest = GameObject.Find("Slot" + i + "/SlotBkg/Chest");
            Left = GameObject.Find("Slot" + i + "/SlotBkg/Left");
            Head = GameObject.Find("Slot" + i + "/SlotBkg/Head");
            Foots = GameObject.Find("Slot" + i + "/SlotBkg/Foots");
            Right = GameObject.Find("Slot" + i + "/SlotBkg/Right");

            // A slot counts as used when its key exists, e.g. "1_MaxStage" for slot 1.
            if (PlayerPrefs.HasKey(i + "_MaxStage"))
            {
                Hide.SetActive(false);

                Classe = PlayerPrefs.GetString(i + "_Classe");
                // Equipment offset per class: Wizard 8, Warrior 15, any other class 1; a Wizard
                // head piece with aspect 2 uses HeadTab[10].
                if (Classe == "Wizard")
                    Offset = 8;
                else if (Classe == "Warrior")
                    Offset = 15;
                else
                    Offset = 1;


                // Inventory is stored per slot under the persistent data path, e.g.
                // "0Inventory.dat" for slot 0.
                string Path = Application.persistentDataPath + "/" + i + "Inventory.dat";
                if (File.Exists(Path))
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    InvDatas data;
                    // The using block closes the file once deserialised, even if Deserialize
                    // throws; the exception itself is not caught here.
                    using (FileStream file = File.Open(Path, FileMode.Open))
                        data = (InvDatas)bf.Deserialize(file);
                    // A missing piece falls back to aspect 0, the sprite at index Offset for this
                    // class.
                    if (data.Head == null)
                        Aspect = 0;
                    else
                        Aspect = data.Head.Aspect;
                    Head.GetComponent<Image>().sprite = HeadTab[Aspect + Offset] as UnityEngine.Sprite;
                    if (data.Chest == null)
                        Aspect = 0;
                    else
                        Aspect = data.Chest.Aspect;
                    Chest.GetComponent<Image>().sprite = ChestTab[Aspect + Offset] as UnityEngine.Sprite;
                    if (data.Foots == null)
                        Aspect = 0;
                    else
                        Aspect = data.Foots.Aspect;
                    Foots.GetComponent<Image>().sprite = FootsTab[Aspect + Offset] as UnityEngine.Sprite;
                    if (data.Right == null)
                        Aspect = 0;
                    else
                        Aspect = data.Right.Aspect;
                    Right.GetComponent<Image>().sprite = RightTab[Aspect + Offset] as UnityEngine.Sprite;
                    if (data.Left == null)
                        Aspect = 0;
                    else
                        Aspect = data.Left.Aspect;
                    // The left piece ignores the class and always adds 1 to its aspect.
                    Left.GetComponent<Image>().sprite = LeftTab[Aspect + 1] as UnityEngine.Sprite;
                }

                // Skill icons use a second per-class offset: Wizard 9, Warrior 17, otherwise 1.
                if (Classe == "Wizard")
                    Offset = 9;
                else if (Classe == "Warrior")
                    Offset = 17;
                else
                    Offset = 1;

                // Eight zero levels are kept when no player file exists, so all eight icons appear
                // dimmed.
                List<int> Spells = new List<int>() { 0, 0, 0, 0, 0, 0, 0, 0 };

                Path = Application.persistentDataPath + "/" + i + "Player.dat";
                if (File.Exists(Path))
                {
                    // Player data is JSON, unlike the binary inventory; its Spells list replaces
                    // the default, and its length sets how many Skill objects are looked up.
                    PlayerDatas data = JsonUtility.FromJson<PlayerDatas>(File.ReadAllText(Path));
                    Spells = data.Spells;
                }

                for (int j = 0; j < Spells.Count; j++)
                {
                    Skill = GameObject.Find("Slot" + i + "/SlotBkg/Skill" + j);
                    // Icon index is offset plus skill position: Skill3 of a Warrior uses
                    // SpellTab[20].
                    Skill.GetComponent<Image>().sprite = SpellTab[Offset + j] as UnityEngine.Sprite;
                    // Skills at level 0 are drawn at 20 percent opacity.
                    if (Spells[j] == 0)
                        Skill.GetComponent<CanvasRenderer>().SetAlpha(0.2f);
                }

            }
            else
            {
                // The background and the five equipment pictures are hidden, while the Empty cover
                // stays visible.
                HideBkg.SetActive(false);

                Chest.SetActive(false);
                Left.SetActive(false);
                Head.SetActive(false);
                Foots.SetActive(false);
                Right.SetActive(false);
            }
        }

        // A stored 1 pauses the audio listener, any other stored value unpauses it; without the
        // key the current state is kept.
        if (PlayerPrefs.HasKey("Sound"))
                AudioListener.pause = PlayerPrefs.GetInt("Sound") == 1;
    }

    /// <summary>
    /// Séléctionne la première sauvegarde et charge le jeu.
    /// </summary>
    public void SelectSlot0()
    {
        // The slot is accepted when it has a save or when GlobalVars.Load is false; with Load true
        // an empty slot does nothing.
        if (PlayerPrefs.HasKey("0_MaxStage") || !GlobalVars.Load)
        {
            GlobalVars.Slot = 0;
            StartCoroutine(StartGame());
        }
    }

    /// <summary>
    /// Séléctionne la deuxième sauvegarde et charge le jeu.
    /// </summary>
    public void SelectSlot1()
    {
        if (PlayerPrefs.HasKey("1_MaxStage") || !GlobalVars.Load)
        {
            GlobalVars.Slot = 1;
            StartCoroutine(StartGame());
        }
    }

    /// <summary>
    /// Séléctionne la troisième sauvegarde et charge le jeu.
    /// </summary>
    public void SelectSlot2()
    {
        if (PlayerPrefs.HasKey("2_MaxStage") || !GlobalVars.Load)
        {
            GlobalVars.Slot = 2;
            StartCoroutine(StartGame());
        }
    }

    /// <summary>
    /// Charge la scène du jeu.
    /// </summary>
    public IEnumerator StartGame ()
    {
        // Effet de fondu.
        float fadeTime = gameObject.GetComponent<Fading>().BeginFade(1);

        // Attend la fin du fondu pour charger le jeu.
        yield return new WaitForSeconds(fadeTime);

        // On repasse toute les variables de jeu à 0.
        if (GlobalVars.Load)
        {
            // Clears the run counters listed here before a loaded game, so the Game scene starts
            // from zero.
            GlobalVars.MaxStage = 0;
            GlobalVars.CurrentStage = 0;
            GlobalVars.Killed = 0;
            GlobalVars.Boss = 0;
            GlobalVars.Dead = 0;
            GlobalVars.Objects = 0;
            GlobalVars.Chests = 0;
            GlobalVars.Experience = 0;

            SceneManager.LoadScene("Game");
        }
        else
            SceneManager.LoadScene("Perso");
    }

    /// <summary>
    /// Retourne au menu.
    /// </summary>
    public void BackBtn()
    {
        // Runs as a coroutine so the fade can finish before Main loads.
        StartCoroutine(Back());
    }

    /// <summary>
    /// Redirige vers le jeu sur le Google Play Store.
    /// </summary>
    public void GooglePlay()
    {
        // Evaluates JavaScript in the page hosting the build, opening the game's store page in a
        // new browser tab.
        Application.ExternalEval("window.open(\"https://play.google.com/store/apps/details?id=com.ForgottenDungeon.bellatix\",\"_blank\");");
    }


    /// <summary>
    /// Charge le menu.
    /// </summary>
    public IEnumerator Back()
    {
        // Effet de fondu.
        float fadeTime = gameObject.GetComponent<Fading>().BeginFade(1);

        // Attend la fin du fondu pour charger le menu.
        yield return new WaitForSeconds(fadeTime);

        // Loaded only after the wait, so the fade-out is seen first.
        SceneManager.LoadScene("Main");
    }
}
