/*
 * Builds, runs and persists one dungeon stage for a Unity scene. InitStage instantiates grid
 * prefabs, samples their pixel colours on a 0.2-unit cell lattice to fill the Map array, spawns
 * floor, wall, column, enemy and chest sprites under the board holder, paints a minimap texture,
 * then destroys the grid prefabs. Save and Load write or rebuild the same objects from a per-slot,
 * per-stage binary file plus PlayerPrefs counters. The board holder moves instead of the player,
 * so SetPlayerPos and GetMapValue share one isometric projection. Start must run before any
 * generation, because every sprite lookup indexes the texture arrays it loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class StageManager : MonoBehaviour 
{
    /// <summary>
    /// Enemy prefab paths by stage theme. The row is Type (0-7), and AddEnemy picks one of the four
    /// columns at random for ordinary enemies, prefixing "Enemies/". Rows 4-7 serve the stages
    /// whose Type is 4 or more; boss stages use the hard-coded prefabs in AddEnemy instead.
    /// </summary>
    private string[,] Enemies = new string[8, 4]{{"Pyramide/Chacal","Pyramide/Mummy","Pyramide/Beetle","Pyramide/Spitter"},
                                                {"Dungeon/Ghost","Dungeon/Zombie","Dungeon/SkeletWarrior","Dungeon/BowSkel"},
                                                 {"Grotte/Bat","Grotte/IceDaemon","Grotte/Ogre","Grotte/Shadow"},
                                                 {"Enfer/FireSpider","Enfer/LavaTroll","Enfer/Daemon","Enfer/FireSkelet"},
                                                 {"Pyramide/Beetle","Pyramide/Chacal","Pyramide/Snake","Pyramide/Scorpion"},
                                                 {"Dungeon/Viper","Dungeon/Zombie","Dungeon/SkeletWarrior","Dungeon/Spider"},
                                                 {"Grotte/Skelet","Grotte/IceDaemon","Grotte/Ogre","Grotte/Wolf"},
                                                 {"Enfer/BlackWolf","Enfer/LavaTroll","Enfer/FireScorpion","Enfer/FireSkelet"}
                                                 };



    /// <summary>
    /// Dimensions of Map, MMAlpha and the minimap, counted in cells of 0.2 grid units. InitStage
    /// derives them from the grid sprites and Load restores them from the save file.
    /// </summary>
    private int SizeI;
    private int SizeJ;
    /// <summary>
    /// Per-cell value read through GetMapValue. Generation writes 1 for cells sampled as the floor,
    /// enemy or column colour and 0 for the rest. It then clears wall-bordered cells and
    /// end-structure footprints back to 0. Indexed [i, j] like every cell coordinate in this class.
    /// </summary>
    private int[,] Map;

    /// <summary>
    /// Board position and stage number remembered by EnterTown while stage 0 is shown, and put back
    /// by LeaveTown.
    /// </summary>
    private Vector2 CurrentPos = Vector2.zero;
    private int CurrentStage;

    /// <summary>
    /// Boss is true on stages where CurrentStage % 5 == 4. Type picks the theme: 0-3 for ordinary
    /// and boss stages, 4-7 for stages where CurrentStage % 5 == 0. It offsets texture, enemy and
    /// grid indices throughout.
    /// </summary>
    private bool Boss;
    private int Type;
    private GameObject Background;
    private GameObject Stair;
    private GameObject EndStage;
    private GameObject Portal;
    private GameObject Achiev;
    /// <summary>
    /// Created by InitDecors only on Type 4 stages and null elsewhere, which GetCible and
    /// DeleteStage check before use.
    /// </summary>
    private SellerManager Blacksmith;
    private SellerManager Healer;

    /// <summary>
    /// Cell coordinates (i in x, j in y) chosen in InitStage. Vector2.zero doubles as "no objective
    /// chest", which is how boss stages skip them.
    /// </summary>
    private Vector2 Chest1 = Vector2.zero;
    private Vector2 Chest2 = Vector2.zero;
    private Vector2 StartPos = Vector2.zero;
    private Vector2 EndPos = Vector2.zero;

    private List<EnemyManager> EnemyList = new List<EnemyManager>();
    private List<ChestManager> ChestList = new List<ChestManager>();
    private List<GameObject> ColumnList = new List<GameObject>();
    private List<Dropped> DroppedList = new List<Dropped>();

    /// <summary>
    /// Row of the hard-coded grid layout and chest-position tables, drawn 0-3 per stage and saved
    /// with it.
    /// </summary>
    private int GrilleNb;
    /// <summary>
    /// Grid prefabs that exist only while InitStage samples them; they are destroyed once walls are
    /// placed.
    /// </summary>
    private List<GameObject> Grids = new List<GameObject>();
    /// <summary>
    /// Floor and wall sprites. Their names carry "path;index", which Save splits to store the
    /// texture group and index so Load can rebuild them.
    /// </summary>
    private List<GameObject> Elements = new List<GameObject>();
    /// <summary>
    /// Projectile slots handed out by AddProjectile; destroyed entries compare equal to null and
    /// are reused.
    /// </summary>
    private List<GameObject> Projectiles = new List<GameObject>();

    /// <summary>
    /// Parent of every stage object. The player prefab sits at the origin, so moving this transform
    /// scrolls the world around it.
    /// </summary>
    private Transform boardHolder;
    private Texture2D MiniMap;
    /// <summary>
    /// Per-cell minimap marker: 1 floor, 2 column, 3 objective chest, 4 stage end. Load treats a
    /// value of 10 or more as the same marker drawn opaque, with 10 subtracted.
    /// </summary>
    public int[,] MMAlpha;
    /// <summary>
    /// Frame counter for the achievement banner. 0 means idle; DisplayAchievement sets it to 1 and
    /// Update advances it.
    /// </summary>
    private int AchievTimer = 0;

    /// <summary>
    /// Sprite groups filled by Start with Resources.LoadAll. AddTile, AddColumn, AddWall and Load
    /// index them directly, so the numbers stored in element names only keep their meaning while
    /// each folder loads in the same order.
    /// </summary>
    private Object[] texFloors;
    private Object[] texColumns;
    private Object[] texMurBG;
    private Object[] texMurHG;
    private Object[] texMurHD;
    private Object[] texMurBD;
    private Object[] texCoinG;
    private Object[] texCoinD;
    private Object[] texCoinB;
    private Object[] texCoinH;
    private Object[] texCoinGBD;
    private Object[] texCoinGHD;
    private Object[] texCoinHD;
    private Object[] texCoinBD;
    private Object[] texCoinHG;
    private Object[] texCoinBG;

    /// <summary>
    /// Shared System.Random used only by Shuffle; every other draw here goes through
    /// UnityEngine.Random.
    /// </summary>
    private static System.Random rng = new System.Random();

    public AudioSource Bow;
    public AudioSource Electricity;
    public AudioSource Fireball;
    public AudioSource Magic;
    public AudioSource LevelUp;
    public AudioSource[] Punch = new AudioSource[3];
    public AudioSource[] Sword = new AudioSource[3];
    public AudioSource[] Chest = new AudioSource[2];

    private GameObject TutoPickUp;
    /// <summary>
    /// Set once HideTuto dismisses the first-drop tutorial marker. While false, DropObject forces
    /// the next drop. Persisted under the _TutoPickUp PlayerPrefs key.
    /// </summary>
    public bool TutoOK = false;
    /// <summary>
    /// Bias toward floor tile 1 in AddTile. With 24, the draw spans 0-47: draws 0-24 give tile 1
    /// (25 chances in 48) and draws 25-47 give tiles 2-24. Raising it makes the plain tile more
    /// frequent.
    /// </summary>
    public int CleanLvl = 24;

    void Awake()
    {
        QualitySettings.vSyncCount = 0;  // VSync must be disabled
        // Update counts frames rather than time, so the achievement fade and the Pause countdown
        // are tuned for this 30 fps target. At that rate the banner's 100 frames last about 3.3
        // seconds.
        Application.targetFrameRate = 30;

        // Registers this instance globally so other scripts can reach its public methods.
        GlobalVars.Stage = this;

        // The class choice lives in PlayerPrefs under the slot prefix. A loaded game reads it
        // back; a new game writes the current choice.
        if (GlobalVars.Load)
        {
            GlobalVars.Classe = PlayerPrefs.GetString(GlobalVars.Slot + "_Classe");
        }else
        {
            PlayerPrefs.SetString(GlobalVars.Slot + "_Classe", GlobalVars.Classe);
        }

        // The player prefab is named after the class under Resources/Sprites and placed at the
        // origin. Awake runs before Start, so GlobalVars.Sprite exists when Start calls its Load
        // or Init.
        Object resource = Resources.Load("Sprites/" + GlobalVars.Classe);
        GameObject go = Instantiate(resource, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
        GlobalVars.Sprite = go.GetComponent<PlayerManager>();
        GlobalVars.Sprite.Classe = GlobalVars.Classe;
    }

	void Start() 
    {
        // Each sound object must exist at these paths; if one is absent, GetComponent runs on null
        // and Start stops before the textures and the stage load. Magic0 feeds Magic and Magic1
        // feeds LevelUp.
        Bow = GameObject.Find("Sounds/Bow").GetComponent<AudioSource>();
        Electricity = GameObject.Find("Sounds/Electricity").GetComponent<AudioSource>();
        Fireball = GameObject.Find("Sounds/Fireball").GetComponent<AudioSource>();
        Magic = GameObject.Find("Sounds/Magic0").GetComponent<AudioSource>();
        LevelUp = GameObject.Find("Sounds/Magic1").GetComponent<AudioSource>();
        // The two chest-opening sounds, ChestOpen0 and ChestOpen1, fill the fixed-size Chest
        // array.
        for (int i = 0; i < 2; i++)
        {
            Chest[i] = GameObject.Find("Sounds/ChestOpen" + i.ToString()).GetComponent<AudioSource>();
        }
        // Three variants each for punches and sword hits; the loop bound must match the array
        // sizes of 3.
        for (int i = 0; i < 3; i++)
        {
            Punch[i] = GameObject.Find("Sounds/Punch" + i.ToString()).GetComponent<AudioSource>();
            Sword[i] = GameObject.Find("Sounds/Sword" + i.ToString()).GetComponent<AudioSource>();
        }

        // All texture groups must be loaded before InitStage or Load below, because every floor,
        // column and wall sprite is picked by index from these arrays.
        texFloors = Resources.LoadAll("Decors/Textures/Sol");
        texColumns = Resources.LoadAll("Decors/Textures/Columns");
        texMurBG = Resources.LoadAll("Decors/Textures/MurBG");
        texMurHG = Resources.LoadAll("Decors/Textures/MurHG");
        texMurHD = Resources.LoadAll("Decors/Textures/MurHD");
        texMurBD = Resources.LoadAll("Decors/Textures/MurBD");
        texCoinG = Resources.LoadAll("Decors/Textures/CoinG");
        texCoinD = Resources.LoadAll("Decors/Textures/CoinD");
        texCoinB = Resources.LoadAll("Decors/Textures/CoinB");
        texCoinH = Resources.LoadAll("Decors/Textures/CoinH");
        texCoinGBD = Resources.LoadAll("Decors/Textures/CoinGBD");
        texCoinGHD = Resources.LoadAll("Decors/Textures/CoinGHD");
        texCoinHD = Resources.LoadAll("Decors/Textures/CoinHD");
        texCoinBD = Resources.LoadAll("Decors/Textures/CoinBD");
        texCoinHG = Resources.LoadAll("Decors/Textures/CoinHG");
        texCoinBG = Resources.LoadAll("Decors/Textures/CoinBG");

        // Created fresh here. InitStage, Load and SetPlayerPos all assume it exists.
        boardHolder = new GameObject("Board").transform;

        if (GlobalVars.Load)
        {
            // A loaded game resumes at the highest stage reached.
            GlobalVars.MaxStage = GetSavedInt(GlobalVars.Slot + "_MaxStage");
            GlobalVars.CurrentStage = GlobalVars.MaxStage;

            // Each part of the load runs in its own try block, so a failing player or inventory
            // load still lets the stage load. The stack trace is appended to GlobalVars.Text.
            try
            {
                GlobalVars.Sprite.Load();
            }catch (System.Exception ex)
            {
                GlobalVars.Text += "Error: " + ex.StackTrace + "\n";
            }
            try
            {
                GlobalVars.Inventory.Load();
            }catch (System.Exception ex)
            {
                GlobalVars.Text += "Error: " + ex.StackTrace + "\n";
            }
            try
            {
                // A boss stage is not reopened directly. The previous stage is loaded instead, and
                // the board is centred on EndPos minus (0, -2), which is two cells further in j.
                // With EndPos (19, 25) the player lands on cell (19, 27).
                if (GlobalVars.CurrentStage % 5 == 4)
                {
                    GlobalVars.CurrentStage--;
                    Load();
                    SetPlayerPos(EndPos - new Vector2(0, -2));
                }
                else
                {
                    Load();
                }
            }
            catch (System.Exception ex)
            {
                GlobalVars.Text += "Error: " + ex.StackTrace + "\n";
            }
        }
        else
        {
            // A new game stores MaxStage as it stands, then resets both counters. Save below
            // writes MaxStage again, now as 0.
            PlayerPrefs.SetInt(GlobalVars.Slot + "_MaxStage", GlobalVars.MaxStage);
            GlobalVars.MaxStage = 0;
            GlobalVars.CurrentStage = 0;

            // Initialiser les differents scripts
            GlobalVars.Sprite.Init();
            // Stage 0 gives CurrentStage % 5 == 0, so InitStage builds a Type 4 camp. Saving
            // straight away creates the stage file that later StartStage and Load calls look for.
            InitStage();
            Save();
        }
	}

    void Update()
    {
        // Pause at exactly 10 freezes the whole Update, including the banner fade and column
        // sorting. Any other positive value counts down one per frame until 0.
        if (GlobalVars.Pause > 0)
        {
            if (GlobalVars.Pause == 10)
            {
                return;
            }

            GlobalVars.Pause--;
        }

        // Banner fade: frames 1-24 raise alpha by 0.05 per frame (frame 10 gives 0.5), and frames
        // 25-80 keep full alpha. Frames 81-99 fade out (frame 90 gives 0.05 * 10 = 0.5), and the
        // first frame past 100 destroys the banner and returns the timer to idle.
        if (AchievTimer > 0)
        {
            AchievTimer++;
            float Alpha = 1f;
            if (AchievTimer < 25)
            {
                Alpha = Mathf.Min(1, 0.05f * AchievTimer);
                Achiev.GetComponent<SpriteRenderer>().material.color = new Color(1, 1, 1, Alpha);
            }
            else if (AchievTimer > 80 && AchievTimer < 100)
            {
                Alpha = Mathf.Max(0, 0.05f * (100 - AchievTimer));
                Achiev.GetComponent<SpriteRenderer>().material.color = new Color(1, 1, 1, Alpha);
            }
            else if (AchievTimer > 100)
            {
                AchievTimer = 0;
                Destroy(Achiev.gameObject);
            }
        }

        // Columns are ranked by vertical band so lower ones draw over higher ones. The view height
        // CamS is cut into bands of CamS/15. A column at or above the top edge gets order 1, one
        // at or below the bottom edge gets 30, and the rest get their band number. With
        // orthographicSize 5, CamS is 10 and dx is 0.667, so y = 4 falls in band 2 (between 4.33
        // and 3.67). A y exactly on a band edge matches no band and keeps its previous order.
        float CamS = 2 * Camera.main.orthographicSize;
        float dx = CamS / 15;
        foreach (GameObject Column in ColumnList)
        {
            if (Column.transform.position.y >= CamS / 2)
            {
                Column.GetComponent<SpriteRenderer>().sortingOrder = 1;
            }else if (Column.transform.position.y <= -CamS/2)
            {
                Column.GetComponent<SpriteRenderer>().sortingOrder = 30;
            }else
            {
                for (int i = 1; i < 30; i++)
                {
                    float YMax = CamS / 2 - dx * (i - 1);
                    float YMin = CamS / 2 - dx * i;
                    if (Column.transform.position.y < YMax)
                    {
                        if (Column.transform.position.y > YMin)
                        {
                            Column.GetComponent<SpriteRenderer>().sortingOrder = i;
                            break;
                        }
                    }
                }
            }
        }
    }

    void OnApplicationQuit()
    {
        // Quitting only goes through while the pause menu is open, after a save. Otherwise the
        // quit is cancelled and the menu opened, so the first quit request shows the menu instead.
        if (GlobalVars.PauseMenu.IsOpen())
        {
            Save();
        }else
        {
            Application.CancelQuit();
            GlobalVars.PauseMenu.Open();
        }
    }

    // Initialiser les grilles du stage
    private void InitMatrix(int GrilleNb)
    {
        // Grid prefabs are parented to this object rather than to the board, so InitStage can
        // gather their SpriteRenderers with GetComponentsInChildren and later destroy them.
        Grids = new List<GameObject>();

        if (Boss) // Grille de Boss
        {
            Object resource = Resources.Load("Decors/Grilles/GrilleBoss");
            GameObject inst = Instantiate(resource, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
            inst.transform.SetParent(transform);
            Grids.Add(inst);
        }else if (Type < 4) // Grille pour l'aventure
        {
            // Layout names per GrilleNb row, read as a 3x3 block with index j + 3 * i. Each cell
            // loads a random variant 1-6, because Range's upper bound is exclusive. For example,
            // GrilleNb 2 at i = 1, j = 1 with variant 3 loads "Decors/Grilles/Croisement0003" at
            // (2.4, 2.4). Every name and variant combination must resolve to a prefab for
            // Instantiate to succeed.
            string[,] Matrices = new string[4, 9] {     {"Null", "Ligne HB", "Tourne BD", "Ligne HB", "Tourne BD", "Carrefour DBG", "Ligne HB", "Carrefour BGH", "Tourne BG"},
                                                        {"Tourne BD", "Null", "Tourne BD", "Carrefour DHG", "Ligne HB", "Carrefour DBG", "Tourne BG", "Null", "Tourne BG"},
                                                        {"Null", "Tourne BD", "Null", "Tourne HD", "Croisement", "Tourne BD", "Tourne BG", "Tourne BG", "Tourne BG"},
                                                        {"Tourne BD", "Ligne HB", "Tourne BD", "Carrefour DHG", "Ligne HB", "Carrefour DBG", "Tourne BG", "Ligne HB", "Tourne BG"}    };
            string[] Core = new string[9] {Matrices[GrilleNb, 0], Matrices[GrilleNb, 1], Matrices[GrilleNb, 2], Matrices[GrilleNb, 3], Matrices[GrilleNb, 4], Matrices[GrilleNb, 5], Matrices[GrilleNb, 6], Matrices[GrilleNb, 7], Matrices[GrilleNb, 8]};

            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    int GrilleVar = UnityEngine.Random.Range(1, 7);
                    string GrilleName = Core[j + 3 * i] + "000" + GrilleVar.ToString();

                    Object resource = Resources.Load("Decors/Grilles/" + GrilleName);
                    GameObject inst = Instantiate(resource, new Vector3(2.4f * i, 2.4f * j, 0), Quaternion.identity) as GameObject;
                    inst.transform.SetParent(transform);
                    Grids.Add(inst);
                }
            }
        }else // Grille spéciale camp ou hall du roi
        {
            // Types 4-7 map to BigGrille0 through BigGrille3, a single prefab covering the whole
            // stage.
            Object resource = Resources.Load("Decors/Grilles/BigGrille" + (Type - 4));
            GameObject inst = Instantiate(resource, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
            inst.transform.SetParent(transform);
            Grids.Add(inst);
        }
    }

    // Obtenir la couleur d'un pixel au global
    private Color GetColor(SpriteRenderer[] Renders, int posI, int posJ)
    {
        // Returns the first non-black colour found at global pixel (posI, posJ), checking
        // renderers in array order. Each sprite's world position becomes a pixel origin at 100
        // pixels per unit, so a renderer at x = 2.4 starts at pixel 240 and posI 250 samples its
        // column 10. Fully transparent pixels count as black. Black is returned when every
        // renderer yields black or transparent, or when the array is empty.
        Color Col = Color.black;
        for (int i = 0; i < Renders.Length; i++)
        {
            if (Renders[i].sprite == null) continue;

            int x = (int)(Mathf.Floor(Renders[i].transform.position.x * 100));
            int y = (int)(Mathf.Floor(Renders[i].transform.position.y * 100));

            Texture2D Tex = Renders[i].sprite.texture;
            Col = Tex.GetPixel(posI - x, posJ - y);

            if (Col.a == 0)
            {
                Col = Color.black;
            }

            if (Col != Color.black)
            {
                break;
            }
        }
        return Col;
    }

    // Obtenir la taille de la grille generee
    private Vector3 GetSize(SpriteRenderer[] Renders)
    {
        // Union of all renderer bounds, in world units. The ±1000 starting values assume every
        // bound lies within that range; with no renderers the result is (-2000, -2000).
        Vector3 Size = Vector3.zero;

        float XMax = -1000, XMin = 1000, YMax = -1000, YMin = 1000;
        for (int i = 0; i < Renders.Length; i++)
        {
            XMin = Mathf.Min(XMin, Renders[i].bounds.min.x);
            YMin = Mathf.Min(YMin, Renders[i].bounds.min.y);
            XMax = Mathf.Max(XMax,  Renders[i].bounds.max.x);
            YMax = Mathf.Max(YMax, Renders[i].bounds.max.y);
        }

        Size = new Vector3(XMax - XMin, YMax - YMin);

        return Size;
    }

    // Ajouter une case de sol
    private void AddTile(int PosI, int PosJ, bool Basic = false)
    {
        // Basic tiles (under columns and on the red colour) always use tile 1; other tiles use the
        // CleanLvl-biased draw. The group offset then adds 24 per Type, so tile 5 on Type 2
        // becomes index 53.
        int TileNb = UnityEngine.Random.Range(0, 24 + CleanLvl);

        if (Basic)
        {
            TileNb = 1;
        }else
        {
            TileNb = Mathf.Max(0, TileNb - CleanLvl) + 1;
        }
        
        TileNb = Type * 24 + TileNb;

        // Isometric projection used by every placement here: cell (i, j) sits at x = 0.64 (i + j),
        // y = 0.48 (i - j). Cell (3, 1) lands at (2.56, 0.96). GetMapValue(Vector3) inverts the
        // same formula.
        float XPos = PosI * 0.64f + 0.64f * PosJ;
        float YPos = PosI * 0.48f - 0.48f * PosJ;

        UnityEngine.Sprite ToAdd = texFloors[TileNb] as UnityEngine.Sprite;
        GameObject Inst = new GameObject();
        SpriteRenderer Render = Inst.AddComponent<SpriteRenderer>();
        Render.sprite = ToAdd;
        Render.sortingLayerName = "Floors";
        Render.sortingOrder = 0;
        Inst.transform.position = new Vector3(XPos, YPos, 0f);
        // Save parses this "path;index" name back into an ElementDatas, so both parts must stay in
        // this form.
        Inst.name = "Decors/Textures/Sol;" + TileNb;
        Inst.transform.SetParent(boardHolder);
        Elements.Add(Inst);
    }

    // Ajouter un ennemi
    private void AddEnemy(int PosI, int PosJ, bool General = false)
    {
        // Eviter les ennemis près du départ
        if (Mathf.Abs(PosI - StartPos.x) < 2 && Mathf.Abs(PosJ - StartPos.y) < 2)
        {
            // Skipped within the 3x3 cells centred on StartPos, objective guardians included, so
            // nothing spawns on or beside the player's arrival point.
            return;
        }

        Object resource = null;
        string TypeTxt = string.Empty;

        // Boss stages use fixed prefabs. On Types 0 and 2 only the general is placed and ordinary
        // cells stay empty, while Types 1 and 3 also fill ordinary cells with a minion prefab. Any
        // Type other than 0-2 falls into the last branch.
        if (Boss)
        {
            if (Type == 0)
            {
                if (!General)
                {
                    return;
                }
                TypeTxt = "Enemies/Pyramide/BeetleQueen";
                resource = Resources.Load(TypeTxt);
            }else if (Type == 1)
            {
                if (!General)
                {
                    TypeTxt = "Enemies/Dungeon/BowSkel";
                }else
                {
                    TypeTxt = "Enemies/Dungeon/SkeletKing";
                }
                resource = Resources.Load(TypeTxt);
            }else if (Type == 2)
            {
                if (!General)
                {
                    return;
                }
                TypeTxt = "Enemies/Grotte/Dragon";
                resource = Resources.Load(TypeTxt);
            }else
            {
                if (!General)
                {
                    TypeTxt = "Enemies/Enfer/Daemon";
                }else
                {
                    TypeTxt = "Enemies/Enfer/Diable";
                }
                resource = Resources.Load(TypeTxt);
            }
        }else
        {
            // Ordinary stages draw one of the four prefabs in the Type's row of Enemies.
            int EnemyNb = UnityEngine.Random.Range(0, 4);
            TypeTxt = "Enemies/" + Enemies[Type, EnemyNb];
            resource = Resources.Load(TypeTxt);
        }

        float XPos = PosI * 0.64f + 0.64f * PosJ;
        float YPos = PosI * 0.48f - 0.48f * PosJ;

        GameObject go = Instantiate(resource, new Vector3(XPos, YPos, 0), Quaternion.identity) as GameObject;
        EnemyManager em = go.GetComponent<EnemyManager>();
        // The prefab path is handed to the enemy with SetPath after Init; Load later instantiates
        // enemies from the path held in their saved data.
        em.Init(General);
        em.SetPath(TypeTxt);
        EnemyList.Add(em);
        em.transform.SetParent(boardHolder);
    }

    // Ajouter un coffre
    private void AddChest(int ChestType, int PosI, int PosJ, float Dir = 1)
    {
        // Chests of ChestType 0, which come from the wall pass, survive only one draw in ten;
        // ChestType 1 chests are always placed. ChestType 0 chests are also suppressed on the two
        // objective cells.
        if (UnityEngine.Random.Range(0, 10) > 0 && ChestType == 0)
        {
            return;
        }

        int Rare = 0;

        // Eviter les rares sur objectifs
        if (ChestType == 0 && Chest1.x == PosI && Chest1.y == PosJ)
        {
            return;
        }

        // Eviter les rares sur objectifs
        if (ChestType == 0 && Chest2.x == PosI && Chest2.y == PosJ)
        {
            return;
        }

        // Dans une salle 50% de rares
        if (ChestType == 0)
        {
            // ChestType 0 draws prefab 3 or 4, and ChestType 1 draws 0, 1 or 2. The number becomes
            // the "Game/Chest" suffix and the object name.
            Rare = 3 + UnityEngine.Random.Range(0, 2);
        }else // Objectif 30% de rares
        {
            Rare = UnityEngine.Random.Range(0, 3);
        }

        string RareTxt = "Chest" + Rare.ToString();

        Object resource = Resources.Load("Game/" + RareTxt);
        float XPos = PosI * 0.64f + 0.64f * PosJ;
        float YPos = PosI * 0.48f - 0.48f * PosJ;

        // Dir 1 shifts the chest by (0.30, 0.22); any other value shifts it by (-0.30, 0.22). The
        // floored Dir is also passed to ChestManager.Init.
        if (Dir == 1)
        {
            XPos += 0.30f;
            YPos += 0.22f;
        }else
        {
            XPos -= 0.30f;
            YPos += 0.22f;
        }

        GameObject go = Instantiate(resource, new Vector3(XPos, YPos, 0), Quaternion.identity) as GameObject;
        ChestList.Add(go.GetComponent<ChestManager>());
        go.name = "Game/" + RareTxt;
        go.GetComponent<ChestManager>().Init(ChestType, (int)System.Math.Floor(Dir));
        go.transform.SetParent(boardHolder);
    }

    // Ajouter une colonne
    private void AddColumn(int PosI, int PosJ)
    {
        // Column sprite index is 4 * Type + (1-4), so Type 3 uses 13-16. Columns go to ColumnList
        // rather than Elements so Update can re-sort them each frame. Save merges both lists into
        // one, and Load separates them again by path.
        int ColumnNb = UnityEngine.Random.Range(0, 4) + 1;
        float XPos = PosI * 0.64f + 0.64f * PosJ;
        float YPos = PosI * 0.48f - 0.48f * PosJ;

        UnityEngine.Sprite ToAdd = texColumns[4 * Type + ColumnNb] as UnityEngine.Sprite;
        GameObject Inst = new GameObject();
        SpriteRenderer Render = Inst.AddComponent<SpriteRenderer>();
        Render.sprite = ToAdd;
        Render.sortingLayerName = "Sprites";
        Render.sortingOrder = 0;
        Inst.transform.position = new Vector3(XPos, YPos, 0f);
        Inst.name = "Decors/Textures/Columns;" + (4 * Type + ColumnNb);
        Inst.transform.SetParent(boardHolder);
        ColumnList.Add(Inst);
    }

    // Ajouter un mur
    private void AddWall(string WallType, float PosI, float Dx, float PosJ, float Dy)
    {
        int Variance = 1;
        int Order = 0;
        string Layer = string.Empty;

        // WallType must be at least four characters long for Substring. The prefix picks the layer
        // and variant count: MurB* uses Roof with 4 variants and MurH* uses Walls with 6. CoinHD
        // and CoinHG use Roof at order 1, and any other corner uses Walls at order 1. Types 4 and
        // above move everything to Floors and raise the order by one.
        if (WallType.Substring(0, 4) == "MurB") // Mur en bas
        {
            Layer = "Roof";
            Variance = 4;
        }else if (WallType.Substring(0, 4) == "MurH") // Mur en haut
        {
            Layer = "Walls";
            Variance = 6;
        }else if (WallType == "CoinHD" || WallType == "CoinHG") // Coin Haut
        {
            Layer = "Roof";
            Order = 1;
            Variance = 1;
        }else
        {
            Layer = "Walls";
            Order = 1;
            Variance = 1;
        }

        if (Type >= 4) // Hall du roi / camp
        {
            Layer = "Floors";
            Order++;
        }

        // Num = Type * Variance + (1..Variance), so an MurHG on Type 2 gets 12 + (1..6), which is
        // 13-18. Dx and Dy shift the sprite off the cell centre by half a tile toward the wall
        // side.
        int Num = UnityEngine.Random.Range(0, Variance) + 1;
        Num = Type * Variance + Num;

        float XPos = PosI * 0.64f + 0.64f * PosJ + Dx;
        float YPos = PosI * 0.48f - 0.48f * PosJ + Dy;

        UnityEngine.Sprite ToAdd = null;

        // A WallType outside this list leaves the sprite null; the object is still created and
        // recorded.
        if (WallType == "MurBG")
        {
            ToAdd = texMurBG[Num] as UnityEngine.Sprite;
        }else if (WallType == "MurHG")
        {
            ToAdd = texMurHG[Num] as UnityEngine.Sprite;
        }else if (WallType == "MurHD")
        {
            ToAdd = texMurHD[Num] as UnityEngine.Sprite;
        }else if (WallType == "MurBD")
        {
            ToAdd = texMurBD[Num] as UnityEngine.Sprite;
        }else if (WallType == "CoinG")
        {
            ToAdd = texCoinG[Num] as UnityEngine.Sprite;
        }else if (WallType == "CoinD")
        {
            ToAdd = texCoinD[Num] as UnityEngine.Sprite;
        }else if (WallType == "CoinB")
        {
            ToAdd = texCoinB[Num] as UnityEngine.Sprite;
        }else if (WallType == "CoinH")
        {
            ToAdd = texCoinH[Num] as UnityEngine.Sprite;
        }else if (WallType == "CoinGBD")
        {
            ToAdd = texCoinGBD[Num] as UnityEngine.Sprite;
        }else if (WallType == "CoinGHD")
        {
            ToAdd = texCoinGHD[Num] as UnityEngine.Sprite;
        }else if (WallType == "CoinHD")
        {
            ToAdd = texCoinHD[Num] as UnityEngine.Sprite;
        }else if (WallType == "CoinBD")
        {
            ToAdd = texCoinBD[Num] as UnityEngine.Sprite;
        }else if (WallType == "CoinHG")
        {
            ToAdd = texCoinHG[Num] as UnityEngine.Sprite;
        }else if (WallType == "CoinBG")
        {
            ToAdd = texCoinBG[Num] as UnityEngine.Sprite;
        }

        GameObject Inst = new GameObject();
        SpriteRenderer Render = Inst.AddComponent<SpriteRenderer>();
        Render.sprite = ToAdd;
        Render.sortingLayerName = Layer;
        Render.sortingOrder = Order;
        Inst.transform.position = new Vector3(XPos, YPos, 0f);
        Inst.name = "Decors/Textures/" + WallType + ";" + Num;
        Inst.transform.SetParent(boardHolder);
        Elements.Add(Inst);
    }

    // Ajouter un point sur la minimap
    private void AddMiniMap(int PosI, int PosJ, int Type)
    {
        // The parameter Type here is the marker kind, and it hides the Type field. Colours are
        // light grey for 1 and anything unlisted, grey for 2, yellow for 3 and green for 4, all
        // with alpha 0, so cells start invisible.
        Color Col = new Color(0.8f, 0.8f, 0.8f, 0f);
        if (Type == 2)
        {
            Col = new Color(0.5f, 0.5f, 0.5f, 0f);
        }else if (Type == 3)
        {
            Col = new Color(1f, 0.92f, 0.01f, 0f);
        }else if (Type == 4)
        {
            Col = new Color(0f, 1f, 0f, 0f);
        }

        // Each cell is a 3x3 block. Texture x comes from PosJ and y from PosI, matching the 3 *
        // SizeJ by 3 * SizeI texture.
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                MiniMap.SetPixel(j + 3 * PosJ, i + 3 * PosI, Col);
            }
        }

        MMAlpha[PosI, PosJ] = Type;
    }

    // Initialiser le stage en cours
    private void InitStage()
    {
        // Candidate cells for StartPos, EndPos and both objective chests, one row per GrilleNb.
        // Shuffle below assigns the four entries of a row to the four roles in random order.
        Vector2[,] ChestsList = new Vector2[4, 4] {{new Vector2(7, 13), new Vector2(19, 1), new Vector2(19,25), new Vector2(31, 1)},
                                                    {new Vector2(7,  1), new Vector2(7, 25), new Vector2(31, 1), new Vector2(31, 25)},
                                                    {new Vector2(7, 13), new Vector2(31, 1), new Vector2(31, 13), new Vector2(31, 25)},
                                                    {new Vector2(7, 1), new Vector2(7, 13), new Vector2(31, 1), new Vector2(31, 13)}};

        // On nettoie la liste d'ennemis
        EnemyList = new List<EnemyManager>();
        // These lists are replaced, not emptied of objects, so any previous stage's objects must
        // already be destroyed; StartStage does this through DeleteStage first.
        ChestList = new List<ChestManager>();
        DroppedList = new List<Dropped>();
        ColumnList = new List<GameObject>();
        Elements = new List<GameObject>();
        Projectiles = new List<GameObject>();

        // Position initiale sur le board
        boardHolder.position = new Vector3(0, 0);
        // Generation works at the origin so GetColor's pixel arithmetic lines up with cell
        // indices; SetPlayerPos moves the board afterwards.
        transform.position = new Vector3(0, 0);

        Boss = false;

        // Every fifth stage starting at 0 is a camp, every stage number ending in 4 or 9 is a boss
        // hall, and the theme cycles every five stages. Stage 12 gives Type 2, stage 9 a Type 1
        // boss, stage 20 camp Type 4, and stage 25 camp Type 5.
        if (GlobalVars.CurrentStage % 5 == 0) // Camp de base
        {
            Type = 4 + (int)Mathf.Floor(GlobalVars.CurrentStage / 5) % 4;
        }else if (GlobalVars.CurrentStage % 5 == 4) // Hall du roi (Boss)
        {
            Type = (int)Mathf.Floor(GlobalVars.CurrentStage / 5) % 4;
            Boss = true;
        }else // Autres
        {
            Type = (int)Mathf.Floor(GlobalVars.CurrentStage / 5) % 4;
        }

        // On vient calculer la taille de la matrice

        int i, j;
        // Idx is shuffled so the four ChestsList entries of the chosen row go to random roles.
        int[] Idx = new int[4]{0,1,2,3};
        Color[] Tab = new Color[8];

        // On défini les couleurs par type
        Color Orange = new Color(1f, 1f, 0f, 1f);
        // Colours the grid prefabs are painted with. Orange holds (1, 1, 0). Green marks floor,
        // blue columns, Orange enemies, and red a tiled cell that stays at Map 0; black or
        // anything else lies outside the stage.
        Color Bleu = Color.blue;
        Color Rouge = Color.red;
        Color Vert = Color.green;
        Color Purple = Color.magenta;
        Color Cyan = Color.cyan;
        Color Noir = Color.black;

        GrilleNb = UnityEngine.Random.Range(0, 4);
        // On mélange les indices pour placer les éléments aléatoirement
        Shuffle(Idx);

        // On choisit les positions du joueur et des coffres aléatoirement
        if (Boss)
        {
            // Boss halls and camps use fixed cells. A boss hall has no end or objective chests, so
            // those stay at Vector2.zero.
            StartPos = new Vector2(7, 1);
            EndPos = Vector2.zero;
            Chest1 = Vector2.zero;
            Chest2 = Vector2.zero;
        }else if (Type < 4)
        {
            StartPos = ChestsList[GrilleNb, Idx[0]];
            EndPos = ChestsList[GrilleNb, Idx[1]];
            Chest1 = ChestsList[GrilleNb, Idx[2]];
            Chest2 = ChestsList[GrilleNb, Idx[3]];
        }else
        {
            StartPos = new Vector2(3, 3);
            EndPos = new Vector2(38, 32);
            Chest1 = new Vector2(2, 33);
            Chest2 = new Vector2(40, 5);
        }

        // On initialise la grille
        InitMatrix(GrilleNb);

        // On obtient la taille de la grille générée
        SpriteRenderer[] Renders = GetComponentsInChildren<SpriteRenderer>();
        Vector3 Size = GetSize(Renders);
        // One cell per 0.2 units, which is 20 pixels at the 100 pixels per unit GetColor assumes,
        // so an 8-unit-wide grid gives 40 cells. The minimap texture has 3 pixels per cell, with
        // its width taken from SizeJ and its height from SizeI.
        SizeI = (int)Mathf.Floor(Size.x / 0.2f);
        SizeJ = (int)Mathf.Floor(Size.y / 0.2f);
        Map = new int[SizeI, SizeJ];

        // Initialisation de la minimap
        MiniMap = new Texture2D(3 * SizeJ, 3 * SizeI, TextureFormat.ARGB32, false);
        MMAlpha = new int[SizeI, SizeJ];

        for (i = 0; i < SizeI; i++)
        {
            for (j = 0; j < SizeJ; j++)
            {
                // On défini la couleur de la minimap (transparente par défaut)
                for (int p = 0; p < 3; p++)
                {
                    for (int q = 0; q < 3; q++)
                    {
                        MiniMap.SetPixel(q + 3 * j, p + 3 * i, new Color(1, 1, 1, 0));
                    }
                }

                // Sampling at 20 * i + 10 reads the centre pixel of each 20-pixel cell.
                Color EltColor = GetColor(Renders, 20 * i + 10, 20 * j + 10);

                if (EltColor == Vert) // On défini le sol pour chaque couleur
                {
                    Map[i, j] = 1;
                    AddTile(i, j);
                    AddMiniMap(i, j, 1);
                }else if (EltColor == Bleu) // Et les colonnes
                {
                    Map[i, j] = 1;
                    AddTile(i, j, true);
                    AddColumn(i, j);
                    AddMiniMap(i, j, 2);
                }else if (EltColor == Orange) // Les ennemis
                {
                    Map[i, j] = 1;
                    AddTile(i, j);
                    // Enemy-coloured cells that hold an objective chest or the stage end get a
                    // floor tile but no enemy.
                    if (i != Chest1.x || j != Chest1.y)
                    {
                        if (i != Chest2.x || j != Chest2.y)
                        {
                            if (i != EndPos.x || j != EndPos.y)
                            {
                                AddEnemy(i, j);
                            }
                        }
                    }
                    AddMiniMap(i, j, 1);
                }else if (EltColor == Rouge) // La map
                {
                    Map[i, j] = 0;
                    AddTile(i, j, true);
                    AddMiniMap(i, j, 1);
                }else // Le reste on le défini comme inaccessible (noir)
                {
                    Map[i, j] = 0;
                }
            }
        }

        // Une fois l'ensemble de la map créé, on défini les murs et coins
        for (i = 0; i < SizeI; i++)
        {
            for (j = 0; j < SizeJ; j++)
            {
                // This second pass reads each cell and its eight neighbours. It runs after the
                // first pass so every floor tile exists, and before the grids are destroyed
                // because GetColor still reads them.
                Color EltColor = GetColor(Renders, 20 * i + 10, 20 * j + 10);
                Tab[0] = GetColor(Renders, 20 * (i - 1) + 10, 20 * j + 10);
                Tab[1] = GetColor(Renders, 20 * (i - 1) + 10, 20 * (j - 1) + 10);
                Tab[2] = GetColor(Renders, 20 * i + 10, 20 * (j - 1) + 10);
                Tab[3] = GetColor(Renders, 20 * (i + 1) + 10, 20 * (j - 1) + 10);
                Tab[4] = GetColor(Renders, 20 * (i + 1) + 10, 20 * j + 10);
                Tab[5] = GetColor(Renders, 20 * (i + 1) + 10, 20 * (j + 1) + 10);
                Tab[6] = GetColor(Renders, 20 * i + 10, 20 * (j + 1) + 10);
                Tab[7] = GetColor(Renders, 20 * (i - 1) + 10, 20 * (j + 1) + 10);

                if (EltColor == Vert || EltColor == Orange || EltColor == Bleu || EltColor == Rouge)
                {
                    // A lower-side wall (MurBG or MurBD) is skipped when the diagonal neighbour
                    // T[7] has the floor, enemy or column colour; otherwise it is placed and
                    // closes the cell in Map. Upper-side walls keep the cell open and may receive
                    // a ChestType 0 chest facing that wall. A corner goes in when all three
                    // neighbours on that side lack those colours.
                    if (Type < 4) // Murs classiques
                    {
                        /*    T[1] T[2] T[3]
                                \    |   /
                         *   T[0] E[0]  T[4]
                                /    |  \
                         *    T[7] T[6] T[5] */
                        // On défini les murs
                        if (Tab[0] == Noir && Tab[7] != Vert && Tab[7] != Orange && Tab[7] != Bleu)
                        {
                            AddWall("MurBG", i, -0.32f, j, -0.24f);
                            Map[i, j] = 0;
                        }
                        if (Tab[2] == Noir)
                        {
                            AddWall("MurHG", i, -0.32f, j, 0.24f);
                            AddChest(0, i, j, -1);
                        }
                        if (Tab[4] == Noir)
                        {
                            AddWall("MurHD", i, 0.32f, j, 0.24f);
                            AddChest(0, i, j, 1);
                        }
                        if (Tab[6] == Noir && Tab[7] != Vert && Tab[7] != Orange && Tab[7] != Bleu)
                        {
                            AddWall("MurBD", i, 0.32f, j, -0.24f);
                            Map[i, j] = 0;
                        }
                        // On défini les coins
                        if (Tab[0] != Vert && Tab[0] != Orange && Tab[0] != Bleu &&
                            Tab[1] != Vert && Tab[1] != Orange && Tab[1] != Bleu &&
                            Tab[2] != Vert && Tab[2] != Orange && Tab[2] != Bleu)
                        {
                            AddWall("CoinG", i, -0.64f, j, 0);
                        }
                        if (Tab[4] != Vert && Tab[4] != Orange && Tab[4] != Bleu &&
                            Tab[5] != Vert && Tab[5] != Orange && Tab[5] != Bleu &&
                            Tab[6] != Vert && Tab[6] != Orange && Tab[6] != Bleu)
                        {
                            AddWall("CoinD", i, 0.64f, j, 0);
                        }
                    }else // Murs Hall du roi
                    {
                        // Premièrement on défini les coins
                        if (Tab[0] == Noir && Tab[1] == Noir && Tab[2] == Noir)
                        {
                            AddWall("CoinG", i, -0.64f, j, 0);
                            Map[i, j] = 0;
                        }else if (Tab[4] == Noir && Tab[5] == Noir && Tab[6] == Noir)
                        {
                            AddWall("CoinD", i, 0.64f, j, 0);
                            Map[i, j] = 0;
                        }else if (Tab[6] == Noir && Tab[7] == Noir && Tab[0] == Noir)
                        {
                            AddWall("CoinB", i, 0, j, 0);
                            Map[i, j] = 0;
                        }else if (Tab[2] == Noir && Tab[3] == Noir && Tab[4] == Noir)
                        {
                            AddWall("CoinH", i, 0, j, 0);
                        }else if (Tab[2] != Noir && Tab[3] == Noir && Tab[4] != Noir)
                        {
                            AddWall("CoinGBD", i, 0, j, 0);
                        }else if (Tab[6] != Noir && Tab[7] == Noir && Tab[0] != Noir)
                        {
                            AddWall("CoinGHD", i, 0, j, 0);
                            Map[i, j] = 0;
                        }else
                        {
                            // On défini les murs
                            if (Tab[0] == Noir && Tab[7] != Vert && Tab[7] != Orange && Tab[7] != Bleu && Tab[7] != Rouge)
                            {
                                AddWall("MurBG", i, -0.32f, j, -0.24f);
                                Map[i, j] = 0;
                            }
                            if (Tab[2] == Noir)
                            {
                                AddWall("MurHG", i, -0.32f, j, 0.24f);
                                AddChest(0, i, j, -1);
                            }
                            if (Tab[4] == Noir)
                            {
                                AddWall("MurHD", i, 0.32f, j, 0.24f);
                                AddChest(0, i, j, 1);
                            }
                            if (Tab[6] == Noir && Tab[7] != Vert && Tab[7] != Orange && Tab[7] != Bleu && Tab[7] != Rouge)
                            {
                                AddWall("MurBD", i, 0.32f, j, -0.24f);
                                Map[i, j] = 0;
                            }
                        }
                    }
                }
                else // On inclut la bordure de murs
                {
                    // An outside cell whose neighbours 4, 5 and 6 all belong to the stage gets
                    // paired corner pieces, and the stage cell at i + 1 is closed in Map.
                    // Neighbours 0, 1 and 2 do the same with the cell at j - 1.
                    if ( (Tab[4] == Vert || Tab[4] == Orange || Tab[4] == Bleu || Tab[4] == Rouge )
                        && ( Tab[5] == Vert || Tab[5] == Orange || Tab[5] == Bleu || Tab[5] == Rouge )
                        && ( Tab[6] == Vert || Tab[6] == Orange || Tab[6] == Bleu || Tab[6] == Rouge ))
                    {
                        AddWall("CoinHD", i, 0.64f, j, 0);
                        AddWall("CoinBD", i, 0.64f, j, 0);
                        Map[i + 1, j] = 0;
                    }
                    if ((Tab[0] == Vert || Tab[0] == Orange || Tab[0] == Bleu || Tab[0] == Rouge)
                    && (Tab[1] == Vert || Tab[1] == Orange || Tab[1] == Bleu || Tab[1] == Rouge)
                    && (Tab[2] == Vert || Tab[2] == Orange || Tab[2] == Bleu || Tab[2] == Rouge))
                    {
                        AddWall("CoinHG", i, -0.64f, j, 0);
                        AddWall("CoinBG", i, -0.64f, j, 0);
                        Map[i, j - 1] = 0;
                    }
                }
            }
        }

        // On détruit toutes les grilles une fois la génération terminée
        foreach (GameObject Grille in Grids)
        {
            // DestroyImmediate removes the grids at once, before InitDecors adds the background
            // under this same object.
            DestroyImmediate(Grille.gameObject);
        }

        // On génère les coffres aux positions choisies
        if (Chest1 != Vector2.zero)
        {
            // Each objective cell gets a ChestType 1 chest, a general guarding it unless the cell
            // is within one cell of StartPos, and a yellow minimap marker.
            i = (int)Chest1.x;
            j = (int)Chest1.y;
            AddChest(1, i, j);
            AddEnemy(i, j, true);
            AddMiniMap(i, j, 3);
        }

        if (Chest2 != Vector2.zero)
        {
            i = (int)Chest2.x;
            j = (int)Chest2.y;
            AddChest(1, i, j);
            AddEnemy(i, j, true);
            AddMiniMap(i, j, 3);
        }

        if (Boss)
        {
            // The boss hall always gets one objective chest at the fixed cell (7, 16).
            AddChest(1, 7, 16);
            AddMiniMap(7, 16, 3);
        }

        // InitDecors must run before the minimap is applied, because it adds the green stage-end
        // marker.
        InitDecors();
        MiniMap.Apply();
        GameObject MM = GlobalVars.GameUI.GetCadreMap();
        MM.GetComponent<SpriteRenderer>().sprite = UnityEngine.Sprite.Create(MiniMap, new Rect(0, 0, MiniMap.width, MiniMap.height), new Vector2(0, 0), 100);
        // The minimap sprite uses 100 pixels per unit, so scaling by 80 divided by the longer side
        // makes that side 0.8 local units whatever the stage size. A 120 x 108 texture gets a
        // scale of 0.667, and 1.2 units times 0.667 is 0.8.
        float Coef = ( MiniMap.width > MiniMap.height ) ? 80.0f / MiniMap.width : 80.0f / MiniMap.height;
        MM.transform.localScale = new Vector3(Coef, Coef);
    }

    // Initialiser les decors du stage
    private void InitDecors()
    {
        // Places everything that is not kept in the stage file: the start structure, the sellers,
        // the boss or end structure and the background. Both Load and InitStage call it, which is
        // why DeleteStage destroys these objects separately.
        GameObject go;
        Object resource;

        float XPos = StartPos.x * 0.64f + 0.64f * StartPos.y;
        float YPos = StartPos.x * 0.48f - 0.48f * StartPos.y;

        // Only Type 4 uses the Camp structure and the two sellers; camp Types 5-7 get the ordinary
        // Start structure and no sellers.
        if (Type == 4)
        {
            resource = Resources.Load("Decors/Camp");
        }else
        {
            resource = Resources.Load("Decors/Start");
        }

        Stair = Instantiate(resource, new Vector3(XPos, YPos), Quaternion.identity) as GameObject;
        Stair.transform.SetParent(boardHolder);

        if (Type == 4)
        {
            XPos = (StartPos.x + 2) * 0.64f + 0.64f * (StartPos.y + 2.5f);
            YPos = (StartPos.x + 2) * 0.48f - 0.48f * (StartPos.y + 2.5f);
            resource = Resources.Load("Decors/Blacksmith");
            go = Instantiate(resource, new Vector3(XPos, YPos), Quaternion.identity) as GameObject;
            go.transform.SetParent(boardHolder);
            Blacksmith = go.GetComponent<SellerManager>();
            // Each seller's Type is the loaded prefab's name, "Blacksmith" or "Healer".
            Blacksmith.Type = resource.name;
            XPos = (StartPos.x + 1.5f) * 0.64f + 0.64f * StartPos.y;
            YPos = (StartPos.x + 1.5f) * 0.48f - 0.48f * StartPos.y;
            resource = Resources.Load("Decors/Healer");
            go = Instantiate(resource, new Vector3(XPos, YPos), Quaternion.identity) as GameObject;
            go.transform.SetParent(boardHolder);
            Healer = go.GetComponent<SellerManager>();
            Healer.Type = resource.name;
        }

        if (Boss)
        {
            // The boss spawns at cell (7, 8), which is also the cell AddEndStage uses for the exit
            // portal. Boss halls get no end structure here.
            AddEnemy(7, 8, true);
        }else
        {
            XPos = EndPos.x * 0.64f + 0.64f * EndPos.y;
            YPos = EndPos.x * 0.48f - 0.48f * EndPos.y;

            int x = (int)EndPos.x;
            int y = (int)EndPos.y;
            AddMiniMap(x, y, 4);

            // Camp stages close the cells covered by each end structure so Map reports them as 0.
            // With EndPos (38, 32) on Type 4, cells (38..40, 31), (38..40, 33), (39, 32) and (40,
            // 32) are closed. These indices require EndPos to leave that much room inside Map.
            if (Type == 4)
            {
                Map[x, y - 1] = 0;
                Map[x + 1, y - 1] = 0;
                Map[x + 2, y - 1] = 0;
                Map[x + 1, y] = 0;
                Map[x + 2, y] = 0;
                Map[x, y + 1] = 0;
                Map[x + 1, y + 1] = 0;
                Map[x + 2, y + 1] = 0;

                resource = Resources.Load("Decors/Pyramide");
            }else if (Type == 5)
            {
                Map[x - 2, y - 1] = 0;
                Map[x - 1, y - 1] = 0;
                Map[x, y - 1] = 0;
                Map[x + 1, y - 1] = 0;
                Map[x + 2, y - 1] = 0;
                Map[x + 1, y] = 0;
                Map[x + 2, y] = 0;
                Map[x - 2, y + 1] = 0;
                Map[x - 1, y + 1] = 0;
                Map[x, y + 1] = 0;
                Map[x + 1, y + 1] = 0;
                Map[x + 2, y + 1] = 0;

                resource = Resources.Load("Decors/Mausoleum");
            }else if (Type == 6)
            {
                Map[x, y - 1] = 0;
                Map[x + 1, y - 1] = 0;
                Map[x + 2, y - 1] = 0;
                Map[x + 1, y] = 0;
                Map[x + 2, y] = 0;
                Map[x, y + 1] = 0;
                Map[x + 1, y + 1] = 0;
                Map[x + 2, y + 1] = 0;

                resource = Resources.Load("Decors/Grotte");
            }else if (Type == 7)
            {
                Map[x + 2, y - 3] = 0;
                Map[x + 1, y - 2] = 0;
                Map[x + 2, y - 2] = 0;
                Map[x + 1, y - 1] = 0;
                Map[x + 2, y - 1] = 0;
                Map[x + 1, y] = 0;
                Map[x + 2, y] = 0;
                Map[x + 1, y + 1] = 0;
                Map[x + 2, y + 1] = 0;
                resource = Resources.Load("Decors/Volcano");
            }else
            {
                resource = Resources.Load("Decors/End");
            }
            

            EndStage = Instantiate(resource, new Vector3(XPos, YPos), Quaternion.identity) as GameObject;
            EndStage.transform.SetParent(boardHolder);
        }

        // Centres the board on the start cell. LeaveTown and the boss branch of Start move the
        // board again afterwards.
        SetPlayerPos(StartPos);

        // The backdrop is parented to this object, not the board, so it does not scroll.
        // DeleteStage destroys it under the same Type condition.
        if (Type < 4)
        {
            resource = Resources.Load("Decors/Fond");
            Background = Instantiate(resource, Vector3.zero, Quaternion.identity) as GameObject;
            Background.transform.SetParent(transform);
        }

        // This object must carry a Fading component.
        gameObject.GetComponent<Fading>().BeginFade(-1);
    }

    // Definit la position du joueur sur le board
    public void SetPlayerPos(Vector2 Pos)
    {
        // Moves the board by minus the projected cell position so that cell sits at the world
        // origin under the player. StartPos (7, 1) projects to (5.12, 2.88), so the board goes to
        // (-5.12, -2.88).
        float XPos = Pos.x * 0.64f + 0.64f * Pos.y;
        float YPos = Pos.x * 0.48f - 0.48f * Pos.y;
        boardHolder.position = new Vector3(-XPos, -YPos);
    }

    // Débloquer un succès
    public void UnlockAchievement(string id)
    {
        // Maps an achievement id to its banner index and sets its global flag. The banner is
        // requested before the flag is set, so DisplayAchievement's check sees the earlier state
        // and a repeated unlock shows nothing. Unknown ids do nothing, and "Hero's Item" uses
        // banner 0 with Achiev8.
        if (id == "Insecticide")
        {
            DisplayAchievement(1);
            GlobalVars.Achiev1 = true;
        }else if (id == "Daemon Lord")
        {
            DisplayAchievement(2);
            GlobalVars.Achiev2 = true;
        }else if (id == "Butcher")
        {
            DisplayAchievement(3);
            GlobalVars.Achiev3 = true;
        }else if (id == "Experienced")
        {
            DisplayAchievement(4);
            GlobalVars.Achiev4 = true;
        }else if (id == "Veteran")
        {
            DisplayAchievement(5);
            GlobalVars.Achiev5 = true;
        }else if (id == "Collector")
        {
            DisplayAchievement(6);
            GlobalVars.Achiev6 = true;
        }else if (id == "Millionaire")
        {
            DisplayAchievement(7);
            GlobalVars.Achiev7 = true;
        }else if (id == "Hero's Item")
        {
            DisplayAchievement(0);
            GlobalVars.Achiev8 = true;
        }
    }

    // Afficher l'affiche du succès dans le monde
    private void DisplayAchievement(int Achievement)
    {
        // Each guard skips the banner when that achievement was already unlocked.
        if (Achievement == 1 && GlobalVars.Achiev1)
        {
            return;
        }

        if (Achievement == 2 && GlobalVars.Achiev2)
        {
            return;
        }

        if (Achievement == 3 && GlobalVars.Achiev3)
        {
            return;
        }

        if (Achievement == 4 && GlobalVars.Achiev4)
        {
            return;
        }

        if (Achievement == 5 && GlobalVars.Achiev5)
        {
            return;
        }

        if (Achievement == 6 && GlobalVars.Achiev6)
        {
            return;
        }

        if (Achievement == 7 && GlobalVars.Achiev7)
        {
            return;
        }

        if (Achievement == 0 && GlobalVars.Achiev8)
        {
            return;
        }

        // The banner sits 1 unit in from the right and 0.4 down from the top of a view of this
        // size, measured from the world origin. It is not parented to the board.
        Camera Cam = Camera.main;
        float Height = 2 * Cam.orthographicSize;
        float Width = Height * Cam.aspect;
        float PosX = Width / 2 - 1.0f;
        float PosY = Height / 2 - 0.4f;

        // A newer banner replaces one still showing and restarts the timer.
        if (Achiev != null)
        {
            Destroy(Achiev.gameObject);
        }

        Object[] Tab = Resources.LoadAll("Game/Achievements");

        AchievTimer = 1;
        // Banner index n uses entry n + 1 of the Game/Achievements group. Its alpha starts at 0,
        // and Update fades it in.
        UnityEngine.Sprite ToAdd = Tab[Achievement + 1] as UnityEngine.Sprite;
        Achiev = new GameObject();
        SpriteRenderer Render = Achiev.AddComponent<SpriteRenderer>();
        Render.sprite = ToAdd;
        Render.sortingLayerName = "GUI";
        Render.sortingOrder = 30;
        Render.material.color = new Color(1, 1, 1, 0);
        Achiev.transform.localScale = new Vector3(0.6f, 0.6f);
        Achiev.transform.position = new Vector3(PosX, PosY, 0f);
    }

    // Détruire les éléments du monde
    public void DeleteStage()
    {
        // Destroys everything the stage lists track plus the decors InitDecors made, then replaces
        // the lists. DestroyImmediate clears the objects within this call, before a following Load
        // or InitStage builds the next stage.
        foreach (GameObject Elt in Elements)
        {
            DestroyImmediate(Elt.gameObject);
        }
        Elements = new List<GameObject>();

        foreach (EnemyManager Enemy in EnemyList)
        {
            DestroyImmediate(Enemy.gameObject);
        }
        EnemyList = new List<EnemyManager>();

        foreach (ChestManager Chest in ChestList)
        {
            DestroyImmediate(Chest.gameObject);
        }
        ChestList = new List<ChestManager>();

        foreach (Dropped Drop in DroppedList)
        {
            DestroyImmediate(Drop.gameObject);
        }
        DroppedList = new List<Dropped>();

        foreach (GameObject Column in ColumnList)
        {
            DestroyImmediate(Column.gameObject);
        }
        ColumnList = new List<GameObject>();

        foreach (GameObject Proj in Projectiles)
        {
            // A projectile may already be gone; destroyed entries compare equal to null and are
            // skipped.
            if (Proj != null)
            {
                DestroyImmediate(Proj);
            }
        }
        Projectiles = new List<GameObject>();

        // Stair is destroyed unconditionally, so InitDecors must have run for the current stage.
        DestroyImmediate(Stair.gameObject);
        if (EndStage != null)
        {
            DestroyImmediate(EndStage.gameObject);
        }
        if (Healer != null)
        {
            DestroyImmediate(Healer.gameObject);
        }
        if (Blacksmith != null)
        {
            DestroyImmediate(Blacksmith.gameObject);
        }
        if (Portal != null)
        {
            DestroyImmediate(Portal.gameObject);
        }
        if (Type < 4)
        {
            DestroyImmediate(Background.gameObject);
        }
    }

    // Dropper un objet sur le sol
    public void DropObject(Vector3 Position, int rare)
    {
        // Draws type 0-5 and an item level from 1 to level / 4. At level 9, Range(1, 3) gives 1 or
        // 2; below level 4 both bounds are 1 and Unity returns 1.
        int type = UnityEngine.Random.Range(0, 6);
        int lvl = UnityEngine.Random.Range(1, (GlobalVars.Sprite.GetLevel() / 4) + 1);
        Dropped Item;
        string Resource = string.Empty;
        string Kind = string.Empty;

        // While the tutorial is unfinished and no marker exists, the drop is forced to rarity-0
        // equipment and the pick-up marker appears at the same spot.
        if (!TutoOK && TutoPickUp == null) // Apparition obligatoire du premier drop
        {
            type = 1;
            rare = 0;
            TutoPickUp = Instantiate(Resources.Load("Game/TutoPickUp"), Position, Quaternion.identity) as GameObject;
            TutoPickUp.transform.SetParent(boardHolder);
        }

        // Only type 0 with rare 0 gives gold or potions, and only type 1 or rare above 0 gives
        // equipment, so types 2-5 at rare 0 drop nothing. Among consumables, 7 of the 9 draws give
        // gold, one a life potion and one a mana potion.
        if (type == 0 && rare == 0) // Monnaies et potions
        {
            int obj = UnityEngine.Random.Range(0, 9);
            if (obj == 7)
            {
                Resource = "Game/PotionLife";
                Kind = "PotionLife";
            }else if (obj == 8)
            {
                Resource = "Game/PotionMana";
                Kind = "PotionMana";
            }else
            {
                Resource = "Game/Gold";
                Kind = "Gold";
            }
            try
            {
                Object resource = Resources.Load(Resource);
                GameObject go = Instantiate(resource, Position, Quaternion.identity) as GameObject;
                Item = go.GetComponent<Dropped>();
                Item.transform.SetParent(boardHolder);
                Item.Init(lvl, 0, 1, Kind);
                DroppedList.Add(Item);

            }catch (System.Exception)
            {
                // A prefab that fails to load or set up is logged with its path and the drop is
                // skipped.
                UnityEngine.Debug.LogError(Resource);
            }
        }else if (type == 1 || rare > 0) // équipements
        {
            int EquipNb = 0;
            // Warriors draw from seven slots, which adds shields and axes; other classes draw from
            // the first five.
            if (GlobalVars.Sprite.Classe == "Warrior")
            {
                EquipNb = UnityEngine.Random.Range(0, 7);
            }else
            {
                EquipNb = UnityEngine.Random.Range(0, 5);
            }
            // Rarity draw out of 15: 0 gives 2, and 1-5 give 1. The remaining draws give 0, except
            // for necklaces, which get 1. The requested rare then acts as a minimum.
            int Rar = UnityEngine.Random.Range(0, 15);
            if (Rar == 0)
            {
                Rar = 2;
            }else if (Rar >= 1 && Rar < 6)
            {
                Rar = 1;
            }else if (EquipNb == 3)
            {
                Rar = 1;
            }else
            {
                Rar = 0;
            }
            if (Rar < rare)
            {
                Rar = rare;
            }

            // Item index by weight out of 19: indices 1 and 2 take 7 draws each, 3 and 4 take 2
            // each, and 5 takes 1.
            int EquipIdx = UnityEngine.Random.Range(0, 19);
            if (EquipIdx < 7)
            {
                EquipIdx = 1;
            }else if (EquipIdx < 14)
            {
                EquipIdx = 2;
            }else if (EquipIdx < 16)
            {
                EquipIdx = 3;
            }else if (EquipIdx < 18)
            {
                EquipIdx = 4;
            }else if (EquipIdx < 19)
            {
                EquipIdx = 5;
            }

            // The sprite index within the group is 5 * Rar + EquipIdx, so rarity 1 with index 3
            // uses entry 8. The axe shift of EquipIdx below comes after this and only changes the
            // value passed to Init.
            int Variation = 5 * Rar + EquipIdx;
            if (EquipNb == 0)
            {
                Resource = "Equipements/Armors";
                Kind = "Armor";
            }else if (EquipNb == 1)
            {
                Resource = "Equipements/Boots";
                Kind = "Boots";
            }else if (EquipNb == 2)
            {
                Resource = "Equipements/Helmets";
                Kind = "Helmet";
            }else if (EquipNb == 3)
            {
                Resource = "Equipements/Necklaces";
                Kind = "Necklace";
            }else if (EquipNb == 4)
            {
                // Weapons follow the class; a class other than these three leaves Resource empty.
                if (GlobalVars.Sprite.Classe == "Warrior")
                {
                    Resource = "Equipements/Swords";
                    Kind = "Sword";
                }else if (GlobalVars.Sprite.Classe == "Archer")
                {
                    Resource = "Equipements/Bows";
                    Kind = "Bow";
                }else if (GlobalVars.Sprite.Classe == "Wizard")
                {
                    Resource = "Equipements/Staffs";
                    Kind = "Staff";
                }
            }else if (EquipNb == 5)
            {
                Resource = "Equipements/Shields";
                Kind = "Shield";
            }else if (EquipNb == 6)
            {
                Resource = "Equipements/Axes";
                Kind = "Axe";
                EquipIdx += 6;
            }
            
            try
            {
                // A Variation past the group's end throws inside the try and is logged in the same
                // way as a load failure.
                Object[] Tab = Resources.LoadAll(Resource);

                UnityEngine.Sprite ToAdd = Tab[Variation] as UnityEngine.Sprite;
                GameObject MySprite = new GameObject();
                SpriteRenderer Render = MySprite.AddComponent<SpriteRenderer>();
                Render.sprite = ToAdd;
                Render.sortingLayerName = "Floors";
                Render.sortingOrder = 10;

                // Anything not listed, meaning swords, bows, staffs and axes, gets the generic
                // Arme component.
                if (Kind == "Armor")
                {
                    Item = MySprite.AddComponent<Armor>();
                }else if (Kind == "Boots")
                {
                    Item = MySprite.AddComponent<Boots>();
                }else if (Kind == "Helmet")
                {
                    Item = MySprite.AddComponent<Helmet>();
                }else if (Kind == "Necklace")
                {
                    Item = MySprite.AddComponent<Necklace>();
                }else if (Kind == "Shield")
                {
                    Item = MySprite.AddComponent<Shield>();
                }else
                {
                    Item = MySprite.AddComponent<Arme>();
                }
                Item.transform.position = Position;
                Item.transform.SetParent(boardHolder);
                Item.GetComponent<Dropped>().Init(lvl, Rar, EquipIdx, Kind);
                DroppedList.Add(Item);
            }catch (System.Exception)
            {
                UnityEngine.Debug.LogError(Resource);
            }
        }
    }

    // Retourne vrai si la ville est active
    public bool TownPortalAllowed()
    {
        // Blocks the town portal in boss halls. On stage 0 it is also blocked while Portal exists,
        // which is while EnterTown's return portal is up.
        return ( !Boss && ( GlobalVars.CurrentStage != 0 || Portal == null ) );
    }

    // Recommencer le stage en cours
    public void RestartStage()
    {
        // Recentres the board on the start cell, restarts only living enemies and resets the
        // player. Chests, drops and Map stay as they are.
        float XPos = StartPos.x * 0.64f + 0.64f * StartPos.y;
        float YPos = StartPos.x * 0.48f - 0.48f * StartPos.y;
        boardHolder.position = new Vector3(-XPos, -YPos);

        foreach (EnemyManager EnExist in EnemyList)
        {
            if (!EnExist.IsDead())
            {
                EnExist.Restart();
            }
        }

        GlobalVars.Sprite.Restart();
    }

    // Retourne le sprite visé
    public Sprite GetCible()
    {
        // Picks what lies under the mouse in priority order: living enemies, then the healer, the
        // blacksmith, unopened chests and items on the floor; the first hit wins. The return type
        // Sprite is a project type shared by these objects, not UnityEngine.Sprite, which is why
        // the engine type is written out in full elsewhere.
        Sprite Target = null;
        Vector3 posMouseScreen = Input.mousePosition;
        // z = 10 sets the distance from the camera for the conversion to world space.
        Vector3 posMouseWorld = Camera.main.ScreenToWorldPoint(new Vector3(posMouseScreen.x, posMouseScreen.y, 10));

        foreach (EnemyManager EnExist in EnemyList)
        {
            if (EnExist.GetBounds().Contains(posMouseWorld) && !EnExist.IsDead())
            {
                Target = EnExist;
                return Target;
            }
        }

        if (Healer != null)
        {
            if (Healer.GetBounds().Contains(posMouseWorld))
            {
                return Healer;
            }
        }

        if (Blacksmith != null)
        {
            if (Blacksmith.GetBounds().Contains(posMouseWorld))
            {
                return Blacksmith;
            }
        }

        foreach (ChestManager Chest in ChestList)
        {
            if (Chest.GetBounds().Contains(posMouseWorld) && !Chest.IsOpen())
            {
                Target = Chest;
                return Target;
            }
        }

        foreach (Dropped Item in DroppedList)
        {
            if (Item.GetBounds().Contains(posMouseWorld) && Item.IsFloor())
            {
                Target = Item;
                return Target;
            }
        }

        return Target;
    }

    // Cache le tutoriel du premier drop
    public void HideTuto()
    {
        // TutoOK only turns true when a marker was actually showing.
        if (TutoPickUp != null)
        {
            DestroyImmediate(TutoPickUp.gameObject);
            TutoOK = true;
        }
    }

    // Retourne le transform du board
    public Transform GetBoardHolder()
    {
        return boardHolder;
    }

    // Retourne la valeur de la map.
    public int GetMapValue(int i, int j)
    {
        // Cells outside Map read as 0.
        if (i < 0 || i >= SizeI || j < 0 || j >= SizeJ)
        {
            return 0;
        }
        return Map[i, j];
    }

    // Retourne la valeur de la map à partir de la position.
    public int GetMapValue(Vector3 Pos)
    {
        // Inverts the isometric projection on the position relative to the board. For an offset
        // (x, y), i = x / 1.28 + y / 0.96 and j = x / 1.28 - y / 0.96, both rounded. An offset of
        // (5.12, 2.88) gives i = 4 + 3 = 7 and j = 4 - 3 = 1.
        int i = (int)Mathf.Round(-(boardHolder.position - Pos).x / 1.28f - (boardHolder.position - Pos).y / 0.96f);
        int j = (int)Mathf.Round(-(boardHolder.position - Pos).x / 1.28f + (boardHolder.position - Pos).y / 0.96f);

        if (i < 0 || i >= SizeI || j < 0 || j >= SizeJ)
        {
            return 0;
        }
        return Map[i, j];
    }

    /// <summary>
    /// Returns the live list itself, so callers see and can change the stage's enemies.
    /// </summary>
    public List<EnemyManager> GetEnemyList()
    {
        return EnemyList;
    }

    public List<Dropped> GetDroppedList()
    {
        return DroppedList;
    }

    public void AddDroppedObj(Dropped Obj)
    {
        // Registers an item so GetCible can target it, Save ignores it, and DeleteStage destroys
        // it.
        DroppedList.Add(Obj);
    }

    public int AddProjectile(GameObject Obj)
    {
        // Fills the first slot whose projectile was destroyed before growing the list. The
        // returned index is the slot number.
        for (int i = 0; i < Projectiles.Count; i++)
        {
            if (Projectiles[i] ==  null)
            {
                Projectiles[i] = Obj;
                return i;
            }
        }

        Projectiles.Add(Obj);
        return Projectiles.Count - 1;
    }

    public Vector3 GetEndPos()
    {
        // EndPos is a cell coordinate, widened to a Vector3 with z set to 0.
        return EndPos;
    }

    public bool IsBoss()
    {
        return Boss;
    }

    public Rect GetPortalBound()
    {
        // Returns a zero-sized rectangle when no town portal exists.
        if (Portal == null)
        {
            return new Rect(Vector3.zero, Vector3.zero);
        }

        float XPos = Portal.transform.position.x;
        float YPos = Portal.transform.position.y;
        // A 0.73 x 1.0 box centred horizontally on the portal, with its bottom 0.5 below the
        // portal's position.
        Vector3 Pos = new Vector3(XPos - 0.365f, YPos - 0.5f);
        Vector3 Size = new Vector3(0.73f, 1.0f);
        Rect Bounds = new Rect(Pos, Size);
        return Bounds;
    }

    public void AddEndStage()
    {
        // Sets EndPos to cell (7, 8), the cell where InitDecors spawns the boss, so Save stores
        // it, and places a portal there. localPosition makes the portal follow the board.
        EndPos = new Vector2(7, 8);
        float XPos = EndPos.x * 0.64f + 0.64f * EndPos.y;
        float YPos = EndPos.x * 0.48f - 0.48f * EndPos.y;

        EndStage = Instantiate(Resources.Load("Effect/Portal"), Vector3.zero, Quaternion.identity) as GameObject;
        EndStage.transform.SetParent(boardHolder);
        EndStage.transform.localPosition = new Vector2(XPos, YPos);
    }

    public void StartStage()
    {
        UnityEngine.Debug.Log("StartStage");
        // Tears down the current stage first. A saved file for CurrentStage is reloaded; otherwise
        // a fresh stage is generated, which is not saved here.
        DeleteStage();

        string FileName = Application.persistentDataPath + "/" + GlobalVars.Slot + "_Stage_" + GlobalVars.CurrentStage + ".dat";
        if (File.Exists(FileName))
        {
            Load();
        }else
        {
            InitStage();
        }

        // Clearing Pause resumes full Update processing.
        GlobalVars.Pause = 0;
    }

    public void EnterTown()
    {
        UnityEngine.Debug.Log("EnterTown");
        // The current stage is saved before leaving. Stage 0 is then loaded with CurrentStage
        // temporarily set to 0, while the real stage number and board position wait in
        // CurrentStage and CurrentPos.
        Save();

        CurrentStage = GlobalVars.CurrentStage;
        CurrentPos = boardHolder.transform.position;
        DeleteStage();
        GlobalVars.CurrentStage = 0;
        Load();

        GlobalVars.Pause = 0;

        // The return portal sits at StartPos shifted by (0.5, 3.5) cells. With the camp start (3,
        // 3) that is (3.5, 6.5), which projects to (6.4, -1.44).
        float XPos = (StartPos.x + 0.5f) * 0.64f + 0.64f * (StartPos.y + 3.5f);
        float YPos = (StartPos.x + 0.5f) * 0.48f - 0.48f * (StartPos.y + 3.5f);

        Portal = Instantiate(Resources.Load("Effect/Portal"), Vector3.zero, Quaternion.identity) as GameObject;
        Portal.transform.SetParent(boardHolder);
        Portal.transform.localPosition = new Vector2(XPos, YPos);
    }

    public void LeaveTown()
    {
        UnityEngine.Debug.Log("LeaveTown");
        // Saves the town first so its state persists between visits, then reloads the remembered
        // stage.
        Save();
        DeleteStage();

        GlobalVars.CurrentStage = CurrentStage;
        Load();
        GlobalVars.Pause = 0;

        // Must follow Load, because Load centres the board on the start cell through InitDecors.
        boardHolder.transform.position = CurrentPos;
    }

    public void Save()
    {
        int i = 0;
        int nb = GlobalVars.CurrentStage;

        // Writes the slot's counters and flags to PlayerPrefs and the stage itself to
        // persistentDataPath/slot_Stage_n.dat, replacing any earlier file. Drops, projectiles and
        // decors are not written: Load rebuilds decors with InitDecors and starts with no drops.
        UnityEngine.Debug.Log("Save Stage: " + nb + " - type: " + Type);

        PlayerPrefs.SetInt("Sound", AudioListener.pause ? 1 : 0);
        GlobalVars.SaveGlobalData();

        PlayerPrefs.SetString(GlobalVars.Slot + "_Classe", GlobalVars.Classe);
        PlayerPrefs.SetInt(GlobalVars.Slot + "_MaxStage", GlobalVars.MaxStage);
        PlayerPrefs.SetInt(GlobalVars.Slot + "_killed", GlobalVars.Killed);
        PlayerPrefs.SetInt(GlobalVars.Slot + "_Boss", GlobalVars.Boss);
        PlayerPrefs.SetInt(GlobalVars.Slot + "_Dead", GlobalVars.Dead);
        PlayerPrefs.SetInt(GlobalVars.Slot + "_Objects", GlobalVars.Objects);
        PlayerPrefs.SetInt(GlobalVars.Slot + "_Chests", GlobalVars.Chests);
        PlayerPrefs.SetInt(GlobalVars.Slot + "_Experience", GlobalVars.Experience);
        PlayerPrefs.SetInt(GlobalVars.Slot + "_TutoShop", GlobalVars.Shop.TutoOK ? 1 : 0);
        PlayerPrefs.SetInt(GlobalVars.Slot + "_TutoPickUp", TutoOK ? 1 : 0);

        StageDatas Data = new StageDatas();
        Data.Elements = new List<ElementDatas>();
        // Every element name must hold "path;index", or split[1] and int.Parse fail.
        for (i = 0; i < Elements.Count; i++)
        {
            ElementDatas ed = new ElementDatas();
            string[] split = Elements[i].name.Split(';');
            ed.Path = split[0];
            ed.EltNb = int.Parse(split[1]);
            ed.PosX = Elements[i].transform.localPosition.x;
            ed.PosY = Elements[i].transform.localPosition.y;
            ed.Layer = Elements[i].GetComponent<SpriteRenderer>().sortingLayerName;
            ed.Order = Elements[i].GetComponent<SpriteRenderer>().sortingOrder;

            Data.Elements.Add(ed);
        }

        Data.Enemies = new List<EnemyDatas>();
        for (i = 0; i < EnemyList.Count; i++)
        {
            Data.Enemies.Add(EnemyList[i].Save());
        }

        Data.Chests = new List<ChestDatas>();
        for (i = 0; i < ChestList.Count; i++)
        {
            Data.Chests.Add(ChestList[i].Save());
        }

        // Columns are appended to the same Elements list; Load tells them apart by their path.
        for (i = 0; i < ColumnList.Count; i++)
        {
            ElementDatas ed = new ElementDatas();
            string[] split = ColumnList[i].name.Split(';');
            ed.Path = split[0];
            ed.EltNb = int.Parse(split[1]);
            ed.PosX = ColumnList[i].transform.localPosition.x;
            ed.PosY = ColumnList[i].transform.localPosition.y;
            ed.Layer = ColumnList[i].GetComponent<SpriteRenderer>().sortingLayerName;
            ed.Order = ColumnList[i].GetComponent<SpriteRenderer>().sortingOrder;

            Data.Elements.Add(ed);
        }

        // Map and MMAlpha are serialised as they stand at this moment, together with the stage's
        // positions and tables.
        Data.MMAlpha = MMAlpha;
        Data.StartPosX = StartPos.x;
        Data.StartPosY = StartPos.y;
        Data.EndPosX = EndPos.x;
        Data.EndPosY = EndPos.y;
        Data.Type = Type;
        Data.GrilleNb = GrilleNb;
        Data.SizeI = SizeI;
        Data.SizeJ = SizeJ;
        Data.Map = Map;
        Data.GUITutos = GlobalVars.GameUI.TutoState;
        Data.INVTutos = GlobalVars.Inventory.TutoState;

        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/" + GlobalVars.Slot + "_Stage_" + nb + ".dat");
        bf.Serialize(file, Data);
        file.Close();

        // The inventory and player save their own data after the stage file is closed.
        GlobalVars.Inventory.Save();
        GlobalVars.Sprite.Save();
    }

    public void Load()
    {
        // Restores the slot counters from PlayerPrefs, then rebuilds the stage from its file, or
        // generates a new one when no file exists. Lists are replaced without destroying objects,
        // so the callers here either start from an empty scene or call DeleteStage first.
        int i = 0;
        int j = 0;
        int nb = 0;
        string path = string.Empty;
        string Layer = string.Empty;
        float PosX = 0;
        float PosY = 0;


        GlobalVars.Killed = GetSavedInt(GlobalVars.Slot + "_killed");
        GlobalVars.Boss = GetSavedInt(GlobalVars.Slot + "_Boss");
        GlobalVars.Dead = GetSavedInt(GlobalVars.Slot + "_Dead");
        GlobalVars.Objects = GetSavedInt(GlobalVars.Slot + "_Objects");
        GlobalVars.Chests = GetSavedInt(GlobalVars.Slot + "_Chests");
        GlobalVars.Experience = GetSavedInt(GlobalVars.Slot + "_Experience");
        GlobalVars.Shop.TutoOK = GetSavedInt(GlobalVars.Slot + "_TutoShop") == 1 ? true : false;
        TutoOK = GetSavedInt(GlobalVars.Slot + "_TutoPickUp") == 1 ? true : false;

        EnemyList = new List<EnemyManager>();
        ChestList = new List<ChestManager>();
        DroppedList = new List<Dropped>();
        ColumnList = new List<GameObject>();
        Elements = new List<GameObject>();
        Projectiles = new List<GameObject>();

        // Position initiale sur le board
        boardHolder.position = new Vector3(0, 0);
        transform.position = new Vector3(0, 0);

        nb = GlobalVars.CurrentStage;
        // Boss is derived from the stage number, since the save file does not hold it.
        Boss = (nb % 5 == 4) ? true : false;

        string FileName = Application.persistentDataPath + "/" + GlobalVars.Slot + "_Stage_" + nb + ".dat";
        if (File.Exists(FileName))
        {
            BinaryFormatter bf = new BinaryFormatter();
            StageDatas Data;
            using (FileStream file = File.Open(FileName, FileMode.Open))
                Data = (StageDatas)bf.Deserialize(file);
            
            // Charger les variables du Stage
            StartPos = new Vector3(Data.StartPosX, Data.StartPosY);
            // The saved start and end are built as Vector3 values and narrowed back to Vector2 on
            // assignment. Chest1 and Chest2 are not restored.
            EndPos = new Vector3(Data.EndPosX, Data.EndPosY);
            Type = Data.Type;
            GrilleNb = Data.GrilleNb;
            SizeI = Data.SizeI;
            SizeJ = Data.SizeJ;
            Map = Data.Map;

            // A fresh minimap is built at the saved size. It is repainted from the saved MMAlpha
            // further down when one exists.
            MMAlpha = new int[SizeI, SizeJ];
            MiniMap = new Texture2D(3 * SizeJ, 3 * SizeI, TextureFormat.ARGB32, false);

            // Génération des éléments du Stage
            foreach (ElementDatas eltDatas in Data.Elements)
            {
                path = eltDatas.Path;
                // nb now takes each element's texture index, and j its sort order. The stage
                // number held in nb was only needed for the file name.
                nb = eltDatas.EltNb;
                PosX = eltDatas.PosX;
                PosY = eltDatas.PosY;
                Layer = eltDatas.Layer;
                j = eltDatas.Order;

                // Indexation minimap au chargement aussi
                Vector3 Pos = new Vector3(PosX, PosY);
                // The board is at the origin here, so this inverse projection turns each saved
                // position into its cell. Only floors and columns get markers from elements; walls
                // do not.
                int x = (int)Mathf.Round(-(boardHolder.position - Pos).x / 1.28f - (boardHolder.position - Pos).y / 0.96f);
                int y = (int)Mathf.Round(-(boardHolder.position - Pos).x / 1.28f + (boardHolder.position - Pos).y / 0.96f);

                if (path == "Decors/Textures/Columns")
                {
                    if (x >= 0 && x < SizeI && y >= 0 && y < SizeJ)
                    {
                        AddMiniMap(x, y, 2);
                    }
                }else if (path == "Decors/Textures/Sol")
                {
                    if (x >= 0 && x < SizeI && y >= 0 && y < SizeJ)
                    {
                        AddMiniMap(x, y, 1);
                    }
                }

                UnityEngine.Sprite ToAdd = null;

                // Same texture lookup as during generation: the saved index is a position in the
                // group loaded by Start.
                if (path == "Decors/Textures/Sol")
                {
                    ToAdd = texFloors[nb] as UnityEngine.Sprite;
                }else if (path == "Decors/Textures/Columns")
                {
                    ToAdd = texColumns[nb] as UnityEngine.Sprite;
                }else if (path == "Decors/Textures/MurBG")
                {
                    ToAdd = texMurBG[nb] as UnityEngine.Sprite;
                }else if (path == "Decors/Textures/MurHG")
                {
                    ToAdd = texMurHG[nb] as UnityEngine.Sprite;
                }else if (path == "Decors/Textures/MurHD")
                {
                    ToAdd = texMurHD[nb] as UnityEngine.Sprite;
                }else if (path == "Decors/Textures/MurBD")
                {
                    ToAdd = texMurBD[nb] as UnityEngine.Sprite;
                }else if (path == "Decors/Textures/CoinG")
                {
                    ToAdd = texCoinG[nb] as UnityEngine.Sprite;
                }else if (path == "Decors/Textures/CoinD")
                {
                    ToAdd = texCoinD[nb] as UnityEngine.Sprite;
                }else if (path == "Decors/Textures/CoinB")
                {
                    ToAdd = texCoinB[nb] as UnityEngine.Sprite;
                }else if (path == "Decors/Textures/CoinH")
                {
                    ToAdd = texCoinH[nb] as UnityEngine.Sprite;
                }else if (path == "Decors/Textures/CoinGBD")
                {
                    ToAdd = texCoinGBD[nb] as UnityEngine.Sprite;
                }else if (path == "Decors/Textures/CoinGHD")
                {
                    ToAdd = texCoinGHD[nb] as UnityEngine.Sprite;
                }else if (path == "Decors/Textures/CoinHD")
                {
                    ToAdd = texCoinHD[nb] as UnityEngine.Sprite;
                }else if (path == "Decors/Textures/CoinBD")
                {
                    ToAdd = texCoinBD[nb] as UnityEngine.Sprite;
                }else if (path == "Decors/Textures/CoinHG")
                {
                    ToAdd = texCoinHG[nb] as UnityEngine.Sprite;
                }else if (path == "Decors/Textures/CoinBG")
                {
                    ToAdd = texCoinBG[nb] as UnityEngine.Sprite;
                }

                GameObject go = new GameObject();
                SpriteRenderer render = go.AddComponent<SpriteRenderer>();
                render.sprite = ToAdd;
                render.sortingLayerName = Layer;
                render.sortingOrder = j;
                go.transform.position = new Vector3(PosX, PosY, 0);

                // The name is rebuilt as "path;index" so the next Save can parse it again.
                go.name = path + ";" + nb;
                go.transform.SetParent(boardHolder);

                if (path == "Decors/Textures/Columns")
                {
                    ColumnList.Add(go);
                }else
                {
                    Elements.Add(go);
                }
            }

            // Générer les ennemis
            foreach (EnemyDatas eD in Data.Enemies)
            {
                // Le boss du hall est remis par InitDecors
                if (eD.Boss == 2)
                    continue;
                // Enemies and chests are created at the origin and placed by their own Load from
                // the saved data.
                path = eD.Path;
                GameObject go = Instantiate(Resources.Load(path), Vector3.zero, Quaternion.identity) as GameObject;
                EnemyManager Enemy = go.GetComponent<EnemyManager>();
                EnemyList.Add(Enemy);
                go.transform.SetParent(boardHolder);
                Enemy.Load(eD);
            }

            // Générer les coffres
            foreach (ChestDatas eD in Data.Chests)
            {
                path = eD.Path;
                GameObject go = Instantiate(Resources.Load(path), Vector3.zero, Quaternion.identity) as GameObject;
                ChestList.Add(go.GetComponent<ChestManager>());
                go.transform.SetParent(boardHolder);
                go.GetComponent<ChestManager>().Load(eD);
            }

            GlobalVars.GameUI.TutoState = Data.GUITutos;
            GlobalVars.Inventory.TutoState = Data.INVTutos;

            // Re-creates the start structure, sellers, boss, end structure and background, and
            // centres the board on StartPos.
            InitDecors();

            // The saved markers replace those computed above. A value of 10 or more is drawn
            // opaque with 10 subtracted, so 13 paints an opaque yellow block and 3 a transparent
            // one; indices outside 1-4, including 0, paint transparent white.
            if (Data.MMAlpha != null)
            {
                MMAlpha = Data.MMAlpha;

                for (i = 0; i < SizeI; i++)
                {
                    for (j = 0; j < SizeJ; j++)
                    {
                        float Alpha = (MMAlpha[i, j] >= 10) ? 1.0f : 0.0f;
                        int Index = MMAlpha[i, j] - ((MMAlpha[i, j] >= 10) ? 10 : 0);
                        Color Col = new Color(1, 1, 1, 0);
                        if (Index == 1)
                        {
                            Col = new Color(0.7f, 0.7f, 0.7f, Alpha);
                        }else if (Index == 2)
                        {
                            Col = new Color(0.5f, 0.5f, 0.5f, Alpha);
                        }else if (Index == 3)
                        {
                            Col = new Color(1.0f, 0.92f, 0.01f, Alpha);
                        }else if (Index == 4)
                        {
                            Col = new Color(0, 1, 0, Alpha);
                        }

                        for (int p = 0; p < 3; p++)
                        {
                            for (int q = 0; q < 3; q++)
                            {
                                MiniMap.SetPixel(q + 3 * j, p + 3 * i, Col);
                            }
                        }
                    }
                }
            }

            // Same minimap sprite and 0.8-unit scaling as at the end of InitStage.
            MiniMap.Apply();
            GameObject MM = GlobalVars.GameUI.GetCadreMap();
            MM.GetComponent<SpriteRenderer>().sprite = UnityEngine.Sprite.Create(MiniMap, new Rect(0, 0, MiniMap.width, MiniMap.height), new Vector2(0, 0), 100);
            float Coef = ( MiniMap.width > MiniMap.height ) ? 80.0f / MiniMap.width : 80.0f / MiniMap.height;
            MM.transform.localScale = new Vector3(Coef, Coef);
        }else // Nouveau chargement du stage
        {
            // No file exists for this stage, so it is generated; the counters read above still
            // apply.
            InitStage();
        }
    }

    public Texture2D GetMiniMap()
    {
        return MiniMap;
    }

    public int[,] GetMMAlpha()
    {
        // Returns the live marker grid, so changes made by callers are included in the next Save.
        return MMAlpha;
    }

    public static void Shuffle<T>(IList<T> list)  
    {  
        // Fisher–Yates shuffle in place. For n from Count - 1 down to 1, the item at n is swapped
        // with one at a random index in 0..n. For four items, index 3 swaps first with any of 0-3,
        // then index 2 with any of 0-2, then index 1 with 0 or 1.
        int n = list.Count;  
        while (n > 1) {  
            n--;  
            int k = rng.Next(n + 1);  
            T value = list[k];  
            list[k] = list[n];  
            list[n] = value;  
        }  
    }

    private int GetSavedInt(string KeyName)
    {
        // Missing keys read as 0.
        if (PlayerPrefs.HasKey(KeyName))
        {
            return PlayerPrefs.GetInt(KeyName);
        }

        return 0;
    }
}
