/*
 * Runs an in-game shop screen that stays parked off-screen until Open is called with "Blacksmith"
 * or another type, which is handled as the healer. Open generates random stock for that type and
 * lays it out on a 7-column grid. It then rebuilds Package as display copies of the player's
 * inventory on a 4-column grid. ManageClick maps each world-space click to the video, tutorial,
 * buy, sell, sell-all or close actions, or to a tile selection. Buy and Sell move objects between
 * the two lists by reusing the first null slot, and Close destroys everything shown, so each Open
 * starts from fresh stock.
 */
using UnityEngine;
using System.Collections.Generic;
using GoogleMobileAds.Api;

public class Shop : MonoBehaviour {

	/// <summary>
	/// Set by Open and cleared by Close; Update skips every UI refresh while it is false.
	/// </summary>
	private bool Opened;
	/// <summary>
	/// ManageClick, Sell and Buy pick HealerLst only for "Healer" and BlacksmithLst otherwise,
	/// while CreateArticles and Open test for "Blacksmith", so any other value gets healer stock.
	/// </summary>
	private string Type = string.Empty;
	private int Delay;

	private GameObject CloseBtn;
	private GameObject Healer;
	private GameObject Blacksmith;
	private GameObject Selected;
	private GameObject SellAll;
	/// <summary>
	/// Index of the selected tile: into Package when picked from the inventory grid, into the
	/// current stock list when picked from the stock grid, and -1 when nothing is selected.
	/// </summary>
	private int SelectedObj = -1;

	private ArticleInfo ArticleInfo;

	/// <summary>
	/// Entries are set to null when bought rather than removed, so an index stays tied to one grid
	/// cell and a later Sell can refill the gap.
	/// </summary>
	private List<Dropped> HealerLst = new List<Dropped>();
	private List<Dropped> BlacksmithLst = new List<Dropped>();

	/// <summary>
	/// Original local position of the header, read from Healer in Start; Open moves the active
	/// header here and parks the other one.
	/// </summary>
	private Vector3 HeadPos;
	/// <summary>
	/// Local centre of the top-left stock cell; stock cells step right and down by Ecart over 7
	/// columns and 5 rows.
	/// </summary>
	private Vector3 ShopCase = new Vector3(-2.604f, .41f);
	/// <summary>
	/// Local centre of the top-left inventory cell, with 4 columns and 7 rows.
	/// </summary>
	private Vector3 FirstCase = new Vector3(1.156f, 1.386f);
	private float Ecart = .486f;

	private TextMesh GoldTxt;

	private RewardBasedVideoAd Video;
	private GameObject VideoBtn;
	private GameObject VideoDeact;
	private bool VideoReady=false;
	private bool Watched=false;
	/// <summary>
	/// One entry per inventory slot, in the same order as GlobalVars.Inventory.GetPackage(), with
	/// null for empty slots.
	/// </summary>
	private List<Dropped> Package;
	/// <summary>
	/// Uniform shop scale, at most 1; world-space hit boxes are multiplied by it so they shrink
	/// with the shop.
	/// </summary>
	private float Scale = 1;

	private GameObject TutoShop;
	/// <summary>
	/// Set once the player closes the tutorial bubble; Update then keeps TutoShop hidden.
	/// </summary>
	public bool TutoOK = false;

	void Awake () {
		GlobalVars.Shop = this;
	}

	// Use this for initialization
	void Start () {
		// (10, 0) is the off-screen rest position that Close also uses; Open moves the shop to the
		// origin.
		transform.position = new Vector3 (10, 0);
		CloseBtn = GameObject.Find (name + "/Close");
		Blacksmith = GameObject.Find (name + "/Blacksmith");
		Healer = GameObject.Find (name + "/Healer");
		SellAll = GameObject.Find (name + "/SellAll");
		// Must be read before the next lines move Healer away.
		HeadPos = Healer.transform.localPosition;
		Blacksmith.transform.localPosition = new Vector3 (10, 10);
		Healer.transform.localPosition = new Vector3 (10, 10);
		ArticleInfo = GameObject.Find (name + "/ArticleInfo").GetComponent<ArticleInfo> ();
		ArticleInfo.transform.position = new Vector3 (10, 10);

		Selected = GameObject.Find (name + "/Selected");
		Selected.transform.position = new Vector3 (10, 10);

		GameObject GoldTxtObj = GameObject.Find (name + "/GoldTxt");
		GoldTxtObj.GetComponent<Renderer> ().sortingLayerName = "Menus";
		GoldTxtObj.GetComponent<Renderer> ().sortingOrder = 15;
		GoldTxt = GoldTxtObj.GetComponent<TextMesh> ();

		TutoShop = GameObject.Find (name + "/TutoShop");

		VideoBtn = GameObject.Find (name + "/VideoTxt");
		VideoDeact = GameObject.Find (name + "/VideoDeact");
		VideoDeact.GetComponent<SpriteRenderer> ().material.color = new Color (.7f, .7f, .7f, .2f);

		// Example: an orthographic size of 3 gives a height of 6, an aspect of 0.5625 gives a
		// width of 3.375, and the scale becomes 3.375 / 6.7 ≈ 0.504; screens at least 6.7 wide
		// keep scale 1.
		float height = 2f * Camera.main.orthographicSize;
		float width = height * Camera.main.aspect;
		Scale = Mathf.Min (1, width / 6.7f);

		if (Scale < 1) {
			transform.localScale = new Vector3 (Scale, Scale);
			// ArticleInfo is a child of the shop, so the inverse scale keeps the info panel at its
			// unscaled size.
			ArticleInfo.transform.localScale = new Vector3 (1 / Scale, 1 / Scale);
		}

		LoadVideo ();
	}

	// Update is called once per frame
	void Update () {
		// Polled every frame because loading finishes asynchronously. The handler is attached when
		// VideoReady first turns true, and after a reward Watched stays true, so this block cannot
		// run again for this shop.
		if (!VideoReady && !Watched && Video.IsLoaded ()) {
			Video.OnAdRewarded += HandleVideoRewarded;

			GlobalVars.Text += "Video Ready!\n";

			VideoReady = true;
		}

		// Everything below only matters while the shop is shown.
		if (!Opened)
			return;

		if (TutoShop.activeSelf && TutoOK) {
			TutoShop.SetActive (false);
		}

		GoldTxt.text = GlobalVars.Sprite.GetGold ().ToString ();

		if (!VideoReady) {
			VideoBtn.SetActive (false);
			VideoDeact.SetActive (true);
		} else {
			VideoBtn.SetActive (true);
			VideoDeact.SetActive (false);
		}
	}

	/// <summary>
	/// Returns true when a click is consumed. Checks run in a fixed priority: video, tutorial, the
	/// ArticleInfo buy and sell buttons, sell-all, close, inventory tiles, then stock tiles. A miss
	/// clears the selection and returns false.
	/// </summary>
	public bool ManageClick(){
		float X = 0;
		float Y = 0;

		Vector3 Click = Input.mousePosition;
		// The z of 10 is the distance from the camera given to ScreenToWorldPoint. Pos is the
		// world click, and Pos2 is the same point relative to the shop origin, used for the tile
		// rectangles.
		Vector3 Pos = Camera.main.ScreenToWorldPoint (new Vector3 (Click.x, Click.y, 10));
		Vector3 Pos2 = Pos - transform.position;

		int m = 0;

		Rect Tile;

		List<Dropped> List;

		if (Type == "Healer")
			List = HealerLst;
		else
			List = BlacksmithLst;

		if (VideoReady) {
			X = VideoBtn.transform.position.x;
			Y = VideoBtn.transform.position.y;

			// Half-width 0.95 and half-height 0.13 are scaled; at Scale 0.5 the button accepts x
			// within ±0.475 of its centre.
			if (Pos.x > X - Scale * .95f && Pos.x < X + Scale * .95f && Pos.y > Y - Scale * .13f && Pos.y < Y + Scale * .13f) {
				WatchVideo ();
				return true;
			}
		}

		if (TutoShop.activeSelf) {
			X = TutoShop.transform.position.x;
			Y = TutoShop.transform.position.y;

			// Unlike the other buttons, the tutorial box is not scaled.
			if (Pos.x > X - .12f && Pos.x < X + .12f && Pos.y > Y - .12f && Pos.y < Y + .12f) {
				TutoShop.SetActive (false);
				TutoOK = true;
				return true;
			}
		}

		// Both buttons act on whatever tile was last selected, through SelectedObj.
		if (ArticleInfo.CheckBuyBtn ()) {
			Buy (SelectedObj);
			return true;
		}

		if (ArticleInfo.CheckSellBtn ()) {
			Sell (SelectedObj);
			return true;
		}

		X = SellAll.transform.position.x;
		Y = SellAll.transform.position.y;
		if (Pos.x > X - Scale * .17f && Pos.x < X + Scale * .17f && Pos.y > Y - Scale * .09f && Pos.y < Y + Scale * .09f) {
			// Sell sets Package[i] to null instead of removing it, so Count stays fixed and this
			// loop visits every slot.
			for (int i = 0; i < Package.Count; i++) {
				if (Package [i] == null)
					continue;
				else {
					Sell (i);
				}
			}
			return true;
		}

		X = CloseBtn.transform.position.x;
		Y = CloseBtn.transform.position.y;
		if (Pos.x > X - Scale * .12f && Pos.x < X + Scale * .12f && Pos.y > Y - Scale * .12f && Pos.y < Y + Scale * .12f) {
			// Open sets Pause to 10; closing through this button lowers it by one before Close
			// runs.
			GlobalVars.Pause--;
			Close ();
			return true;
		}

		//Package
		for (int i = 0; i < 4; i++) {
			// Cell index m = 4 * j + i, so i is the column and j the row. With 6 items, column 0
			// checks m = 0 and 4, then m = 8 breaks out to the next column.
			for (int j = 0; j < 7; j++) {
				m = 4 * j + i;

				if (Package.Count <= m)
					break;
				else {
					if (Package [m] == null)
						continue;

					// Tiles are 0.52 wide around a centre spaced Ecart apart, then scaled with the
					// whole shop, because Pos2 is a world offset from the scaled shop.
					Tile = new Rect (FirstCase.x + Ecart * i - .26f, FirstCase.y - Ecart * j - .26f, .52f, .52f);
					Tile = new Rect (Scale * Tile.x, Scale * Tile.y, Scale * Tile.width, Scale * Tile.height);

					if (Tile.Contains (Pos2)) {
						Selected.transform.localPosition = new Vector3 (FirstCase.x + Ecart * i, FirstCase.y - Ecart * j);
						// Passes false here and true for stock tiles; that flag is the only
						// difference ArticleInfo receives between the two grids.
						ArticleInfo.SetInfo (Package [m], Pos, false);
						SelectedObj = m;
						return true;
					}
				}
			}
		}

		//Articles
		for (int i = 0; i < 7; i++) {
			// Index m = 7 * j + i over 7 columns and 5 rows gives 35 cells, the same limit Sell
			// uses.
			for (int j = 0; j < 5; j++) {
				m = 7 * j + i;

				if (List.Count <= m)
					break;
				else {
					if (List [m] == null)
						continue;

					// Example: i = 2 and j = 1 give a centre at (-1.632, -0.076), so the tile
					// spans x from -1.892 to -1.372 before scaling.
					Tile = new Rect (ShopCase.x + Ecart * i - .26f, ShopCase.y - Ecart * j - .26f, .52f, .52f);
					Tile = new Rect (Scale * Tile.x, Scale * Tile.y, Scale * Tile.width, Scale * Tile.height);

					if (Tile.Contains (Pos2)) {
						Selected.transform.localPosition = new Vector3 (ShopCase.x + Ecart * i, ShopCase.y - Ecart * j);
						ArticleInfo.SetInfo (List [m], Pos, true);
						SelectedObj = m;
						return true;
					}
				}
			}
		}

		Unselect ();
		return false;
	}

	void WatchVideo(){
		// Only starts playback; the gold arrives later through HandleVideoRewarded.
		if (VideoReady && !Watched) {
			GlobalVars.Text += "Watch Video...\n";
			Video.Show ();
		}
	}

	void LoadVideo(){
		string AdUnitId = "ca-app-pub-0000000000000000/0000000000";

		// Failures are written to GlobalVars.Text with their stack trace and are not rethrown.
		try {
			GlobalVars.Text += "Load Video...\n";

			Video = RewardBasedVideoAd.Instance;

			AdRequest request = new AdRequest.Builder().Build();
			Video.LoadAd (request, AdUnitId);
		} catch (System.Exception ex) {
			GlobalVars.Text += "Error: " + ex.StackTrace + "\n";
		}
	}

	void HandleVideoRewarded(object sender, Reward args){
		// Pays 5000 gold once, then clears VideoReady so the guard rejects any further reward
		// call.
		if (VideoReady) {
			GlobalVars.Sprite.AddGold (5000);

			GlobalVars.Text += "Video Watched!\n";

			VideoReady = false;
			Watched = true;
		}
	}

	// Le magasin détruit avec sa scène ne reçoit plus la récompense de la vidéo partagée
	void OnDestroy(){
		if (Video != null)
			Video.OnAdRewarded -= HandleVideoRewarded;
	}

	public void Unselect(){
		// Parks the info panel and the highlight outside the shop and forgets the selection.
		ArticleInfo.transform.localPosition = new Vector3 (10, 0);
		Selected.transform.localPosition = new Vector3 (10, 0);
		SelectedObj = -1;
	}

	void CreateArticles(){
		int rnd;
		int rd;
		int c;
		int nb;

		// Example: level 9 gives 9 / 4 = 2, so Floor = 3. The random item level on the lines using
		// Random.Range(1, level / 4 + 1) ranges from 1 to 2, and below level 4 the range collapses
		// so it returns 1.
		int Floor = (int)Mathf.Floor (GlobalVars.Sprite.GetLevel () / 4) + 1;

		if (Type == "Blacksmith") {
			//Create 14 to 27 Articles

			nb = Random.Range (14, 28);

			for (int i = 0; i < nb; i++) {
				rnd = 0;
				// Item kind depends on class: Warrior draws 0–5 (all six kinds), Archer 0–3 (no
				// shield or axe), Wizard 0–2; other classes keep 0, which is armor.
				if (GlobalVars.Sprite.Classe == "Warrior") {
					rnd = Random.Range (0, 6);
				} else if (GlobalVars.Sprite.Classe == "Archer") {
					rnd = Random.Range (0, 4);
				} else if (GlobalVars.Sprite.Classe == "Wizard") {
					rnd = Random.Range (0, 3);
				}

				// One roll in ten gives rarity 2; otherwise rarity is 1.
				rd = Random.Range (0, 10);
				if (rd == 0)
					rd = 2;
				else
					rd = 1;

				// Roll 1–20 maps to aspect 1 (30%), 2 (30%), 3 (15%), 4 (15%) or 5 (10%).
				c = Random.Range (0, 20) + 1;
				if (c <= 6)
					c = 1;
				else if (c <= 12)
					c = 2;
				else if (c <= 15)
					c = 3;
				else if (c <= 18)
					c = 4;
				else if (c <= 20)
					c = 5;

				// Sprite index in the folder: rarity 1 uses 6–10 and rarity 2 uses 11–15. It is
				// computed before the axe shift below, so an axe still uses these sprites while
				// Init receives c from 7 to 11.
				int asp = 5 * rd + c;

				string Folder = string.Empty;
				string Form = string.Empty;
				if (rnd == 0) {
					Folder = "Equipements/Armors";
					Form = "Armor";
				} else if (rnd == 1) {
					Folder = "Equipements/Boots";
					Form = "Boots";
				} else if (rnd == 2) {
					Folder = "Equipements/Helmets";
					Form = "Helmet";
				} else if (rnd == 3) {
					if (GlobalVars.Sprite.Classe == "Warrior") {
						Folder = "Equipements/Swords";
						Form = "Sword";
					} else if (GlobalVars.Sprite.Classe == "Archer") {
						Folder = "Equipements/Bows";
						Form = "Bow";
					}
				} else if (rnd == 4) {
					Folder = "Equipements/Shields";
					Form = "Shield";
				} else if (rnd == 5) {
					Folder = "Equipements/Axes";
					Form = "Axe";
					c += 6;
				}

				int l = Random.Range (1, GlobalVars.Sprite.GetLevel () / 4 + 1);

				Dropped OutPut = CreateObj (Form, Folder, asp);
				OutPut.Init (l, rd, c, Form);
				OutPut.transform.localScale = new Vector3 (1, 1);
				BlacksmithLst.Add (OutPut);
			}

			// One hero item (rarity 3, aspect 6, sprite 16, level Floor) is added for each hero
			// slot the inventory lacks. The total stays at most 27 + 4 = 31, inside the 35 stock
			// cells.
			if (GlobalVars.Sprite.Classe == "Warrior" && !GlobalVars.Inventory.HasHerosObject ("Sword")) {
				string Form = "Sword";
				Dropped OutPut = CreateObj (Form, "Equipements/Swords", 16);
				OutPut.Init (Floor, 3, 6, Form);
				OutPut.transform.localScale = new Vector3 (1, 1);
				BlacksmithLst.Add (OutPut);
			}

			if (GlobalVars.Sprite.Classe == "Archer" && !GlobalVars.Inventory.HasHerosObject ("Bow")) {
				string Form = "Bow";
				Dropped OutPut = CreateObj (Form, "Equipements/Bows", 16);
				OutPut.Init (Floor, 3, 6, Form);
				OutPut.transform.localScale = new Vector3 (1, 1);
				BlacksmithLst.Add (OutPut);
			}

			if (!GlobalVars.Inventory.HasHerosObject ("Helmet")) {
				string Form = "Helmet";
				Dropped OutPut = CreateObj (Form, "Equipements/Helmets", 16);
				OutPut.Init (Floor, 3, 6, Form);
				OutPut.transform.localScale = new Vector3 (1, 1);
				BlacksmithLst.Add (OutPut);
			}

			if (!GlobalVars.Inventory.HasHerosObject ("Armor")) {
				string Form = "Armor";
				Dropped OutPut = CreateObj (Form, "Equipements/Armors", 16);
				OutPut.Init (Floor, 3, 6, Form);
				OutPut.transform.localScale = new Vector3 (1, 1);
				BlacksmithLst.Add (OutPut);
			}

			if (!GlobalVars.Inventory.HasHerosObject ("Boots")) {
				string Form = "Boots";
				Dropped OutPut = CreateObj (Form, "Equipements/Boots", 16);
				OutPut.Init (Floor, 3, 6, Form);
				OutPut.transform.localScale = new Vector3 (1, 1);
				BlacksmithLst.Add (OutPut);
			}
		} else {
			// Healer equipment: 8 to 15 items, necklaces only, except that wizards may also get
			// staffs.
			nb = Random.Range (8, 16);

			for (int i = 0; i < nb; i++) {
				rnd = 0;
				if (GlobalVars.Sprite.Classe == "Wizard") {
					rnd = Random.Range (0, 2);
				}

				rd = Random.Range (0, 10);
				if (rd == 0)
					rd = 2;
				else
					rd = 1;

				c = Random.Range (0, 20) + 1;
				if (c <= 6)
					c = 1;
				else if (c <= 12)
					c = 2;
				else if (c <= 15)
					c = 3;
				else if (c <= 18)
					c = 4;
				else if (c <= 20)
					c = 5;

				int asp = 5 * rd + c;

				string Folder = string.Empty;
				string Form = string.Empty;
				if (rnd == 0) {
					Folder = "Equipements/Necklaces";
					Form = "Necklace";
				} else if (rnd == 1) {
					Folder = "Equipements/Staffs";
					Form = "Staff";
				}

				int l = Random.Range (1, GlobalVars.Sprite.GetLevel () / 4 + 1);

				Dropped OutPut = CreateObj (Form, Folder, asp);
				OutPut.Init (l, rd, c, Form);
				OutPut.transform.localScale = new Vector3 (1, 1);
				HealerLst.Add (OutPut);
			}

			// Then 6 to 11 life or mana potions at even odds, plus four fixed potions and up to
			// two hero items: at most 32 entries, inside the 35 cells.
			nb = Random.Range (6, 12);

			for (int i = 0; i < nb; i++) {
				rnd = Random.Range (0, 2);

				string Folder = string.Empty;
				string Form = string.Empty;
				if (rnd == 0) {
					Folder = "Game/PotionLife";
					Form = "PotionLife";
				} else {
					Folder = "Game/PotionMana";
					Form = "PotionMana";
				}

				// Potions come from prefabs rather than CreateObj, so parenting, sorting and
				// parking are done here by hand.
				Dropped Potion = Instantiate (Resources.Load (Folder) as GameObject).GetComponent<Dropped> ();
				Potion.transform.SetParent (transform);
				Potion.GetComponent<SpriteRenderer>().sortingLayerName = "Menus";
				Potion.GetComponent<SpriteRenderer>().sortingOrder = 15;
				Potion.transform.localPosition = new Vector3 (10, 10);
				Potion.Init (Floor, 0, 1, Form);
				Potion.transform.localScale = new Vector3 (1, 1);
				HealerLst.Add (Potion);
			}

			Dropped Potions = Instantiate (Resources.Load ("Game/PotionCarac") as GameObject).GetComponent<Dropped> ();
			Potions.transform.SetParent (transform);
			Potions.GetComponent<SpriteRenderer>().sortingLayerName = "Menus";
			Potions.GetComponent<SpriteRenderer>().sortingOrder = 15;
			Potions.transform.localPosition = new Vector3 (10, 10);
			Potions.Init (Floor, 0, 1, "PotionCarac");
			Potions.transform.localScale = new Vector3 (1, 1);
			HealerLst.Add (Potions);

			Potions = Instantiate (Resources.Load ("Game/PotionCarac") as GameObject).GetComponent<Dropped> ();
			Potions.transform.SetParent (transform);
			Potions.GetComponent<SpriteRenderer>().sortingLayerName = "Menus";
			Potions.GetComponent<SpriteRenderer>().sortingOrder = 15;
			Potions.transform.localPosition = new Vector3 (10, 10);
			Potions.Init (Floor, 0, 1, "PotionCarac");
			Potions.transform.localScale = new Vector3 (1, 1);
			HealerLst.Add (Potions);

			Potions = Instantiate (Resources.Load ("Game/PotionMagic") as GameObject).GetComponent<Dropped> ();
			Potions.transform.SetParent (transform);
			Potions.GetComponent<SpriteRenderer>().sortingLayerName = "Menus";
			Potions.GetComponent<SpriteRenderer>().sortingOrder = 15;
			Potions.transform.localPosition = new Vector3 (10, 10);
			Potions.Init (Floor, 0, 1, "PotionMagic");
			Potions.transform.localScale = new Vector3 (1, 1);
			HealerLst.Add (Potions);

			Potions = Instantiate (Resources.Load ("Game/PotionReset") as GameObject).GetComponent<Dropped> ();
			Potions.transform.SetParent (transform);
			Potions.GetComponent<SpriteRenderer>().sortingLayerName = "Menus";
			Potions.GetComponent<SpriteRenderer>().sortingOrder = 15;
			Potions.transform.localPosition = new Vector3 (10, 10);
			Potions.Init (Floor, 0, 1, "PotionReset");
			Potions.transform.localScale = new Vector3 (1, 1);
			HealerLst.Add (Potions);

			if (GlobalVars.Sprite.Classe == "Wizard" && !GlobalVars.Inventory.HasHerosObject ("Staff")) {
				string Form = "Staff";
				Dropped OutPut = CreateObj (Form, "Equipements/Staffs", 16);
				OutPut.Init (Floor, 3, 6, Form);
				OutPut.transform.localScale = new Vector3 (1, 1);
				HealerLst.Add (OutPut);
			}

			if (!GlobalVars.Inventory.HasHerosObject ("Necklace")) {
				string Form = "Necklace";
				Dropped OutPut = CreateObj (Form, "Equipements/Necklaces", 16);
				OutPut.Init (Floor, 3, 6, Form);
				OutPut.transform.localScale = new Vector3 (1, 1);
				HealerLst.Add (OutPut);
			}
		}
	}

	/// <summary>
	/// Appends one entry per inventory slot, so the Package index equals the inventory index. An
	/// empty slot stays null and keeps the later entries aligned.
	/// </summary>
	void Place(Dropped Object){
		if (Object == null) {
			Package.Add (null);
			return;
		}

		int i = Package.Count;

		string Folder = string.Empty;
		Dropped Pill;
		int rare = Object.GetRare ();
		int asp = Object.GetAspect ();
		// Aspects above 6 are first reduced by 6, undoing the shift CreateArticles adds for axes.
		// If the aspect read back is the c given to Init, a rarity-1 axe stored as 9 maps to
		// sprite 8, as at creation.
		int aspWithRare = 5 * rare + (asp > 6 ? asp - 6 : asp);
		if (rare == 3)
			aspWithRare = 16; //HeroItems Sprites
		if (Object.Type == "Armor") {
			Folder = "Equipements/Armors";
		} else if (Object.Type == "Axe") {
			Folder = "Equipements/Axes";
		} else if (Object.Type == "Boots") {
			Folder = "Equipements/Boots";
		} else if (Object.Type == "Bow") {
			Folder = "Equipements/Bows";
		} else if (Object.Type == "Helmet") {
			Folder = "Equipements/Helmets";
		} else if (Object.Type == "Necklace") {
			Folder = "Equipements/Necklaces";
		} else if (Object.Type == "Shield") {
			Folder = "Equipements/Shields";
		} else if (Object.Type == "Staff") {
			Folder = "Equipements/Staffs";
		} else if (Object.Type == "Sword") {
			Folder = "Equipements/Swords";
		}

		// The sprite is picked by index from everything loaded in the type's folder.
		Object[] o = Resources.LoadAll (Folder);
		UnityEngine.Sprite s = o [aspWithRare] as UnityEngine.Sprite;
		GameObject g = new GameObject ();
		SpriteRenderer r = g.AddComponent<SpriteRenderer> ();
		r.sprite = s;
		if (Object.Type == "Armor") {
			Pill = g.AddComponent<Armor> ();
		} else if (Object.Type == "Boots") {
			Pill = g.AddComponent<Boots> ();
		} else if (Object.Type == "Helmet") {
			Pill = g.AddComponent<Helmet> ();
		} else if (Object.Type == "Necklace") {
			Pill = g.AddComponent<Necklace> ();
		} else if (Object.Type == "Shield") {
			Pill = g.AddComponent<Shield> ();
		} else {
			Pill = g.AddComponent<Arme> ();
		}

		Pill.Copy (Object);
		Pill.SetFloor (false);

		// Example: slot 5 gives column 1 and row 1, so local (1.642, 0.9).
		int x = i % 4;
		int y = (int)System.Math.Floor ((float)i / 4);
		float Xpos = FirstCase.x + Ecart * x;
		float Ypos = FirstCase.y - Ecart * y;
		// Passing false keeps the next local position relative to the shop, not to where the
		// object was created.
		Pill.transform.SetParent (transform, false);
		Pill.transform.localPosition = new Vector3 (Xpos, Ypos);
		r.sortingLayerName = "Menus";
		r.sortingOrder = 15;
		Package.Add (Pill);
	}

	/// <summary>
	/// Removes inventory slot Num and moves its display object into the first null stock slot, or
	/// onto the end of the stock list. The player is paid the plain GetPrice, while Buy charges ten
	/// times that.
	/// </summary>
	void Sell(int Num){
		List<Dropped> List;

		if (Type == "Healer")
			List = HealerLst;
		else
			List = BlacksmithLst;
		
		Dropped Pill;
		
		int w = List.Count;
		for (int i = 0; i < List.Count; i++) {
			if (List [i] == null) {
				w = i;
				break; //just the first one to null
			}
		}
		
		GlobalVars.Inventory.Remove (Num);
		Pill = Package [Num];

		// 35 is the 7 × 5 stock grid; with no free cell the sold object is destroyed, but it is
		// still paid for below.
		if (w >= 35) {
			DestroyImmediate (Package [Num].gameObject);
			Package [Num] = null;
		} else {
			if (w < List.Count)
				List [w] = Pill;
			else
				List.Add (Pill);
			Package [Num] =null;
			
			int x = w % 7;
			int y = (int)System.Math.Floor ((float)w / 7);
			float Xpos = ShopCase.x + Ecart * x;
			float Ypos = ShopCase.y - Ecart * y;
			List [w].transform.localPosition = new Vector3 (Xpos, Ypos);
		}

	// Pill was captured before its slot was cleared, so the payment works in both branches.
	GlobalVars.Sprite.AddGold(Pill.GetPrice ());
		
		Unselect ();
	}

	/// <summary>
	/// Charges ten times GetPrice. With too little gold it returns and nothing changes, not even
	/// the selection. Potions are applied and destroyed at once; equipment moves into the first
	/// free inventory slot.
	/// </summary>
	void Buy(int Num){
		List<Dropped> List;

		if (Type == "Healer")
			List = HealerLst;
		else
			List = BlacksmithLst;

		Dropped Pill = List[Num];
		int Price = 10 * Pill.GetPrice();

		if (GlobalVars.Sprite.GetGold () < Price)
			return;

		if (Pill.Type == "PotionLife") {
			GlobalVars.Sprite.RemoveGold (Price);
			DestroyImmediate (Pill.gameObject);
			List [Num] = null;
			GlobalVars.Sprite.AddPotionLife ();
		}
		else if (Pill.Type == "PotionMana") {
			GlobalVars.Sprite.RemoveGold (Price);
			DestroyImmediate (Pill.gameObject);
			List [Num] = null;
			GlobalVars.Sprite.AddPotionMana ();
		} 
		else if (Pill.Type == "PotionCarac") {
			GlobalVars.Sprite.RemoveGold (Price);
			DestroyImmediate (Pill.gameObject);
			List [Num] = null;
			GlobalVars.Sprite.AddCaracPoints ();
		} else if (Pill.Type == "PotionMagic") {
			GlobalVars.Sprite.RemoveGold (Price);
			DestroyImmediate (Pill.gameObject);
			List [Num] = null;
			GlobalVars.Sprite.AddMagicPoints (1);
		} else if (Pill.Type == "PotionReset") {
			GlobalVars.Sprite.RemoveGold (Price);
			DestroyImmediate (Pill.gameObject);
			List [Num] = null;
			int value=0;
			foreach(int point in GlobalVars.Sprite.GetSpells()){
				value+=point;
			}//Spells can now be at 0 so we must calcul total points
			value--;//The spell IceWave(by default) dont' count
			GlobalVars.Sprite.ResetSpells ();
			GlobalVars.Sprite.AddMagicPoints (value);
		} 
		else {
			int w = Package.Count;
			for (int i = 0; i < Package.Count; i++) {
				if (Package [i] == null) {
					w = i;
					break; //just the first one
				}
			}

			// 28 is the 4 × 7 inventory grid; with no free cell nothing is charged or moved.
			if (w >= 28)
				return;

			GlobalVars.Inventory.Add (Pill);
			GlobalVars.Sprite.RemoveGold (Price);

			if (Pill.GetRare () == 3) {
				GlobalVars.Stage.UnlockAchievement ("Hero's Item");
			}
			
			// The same object moves from stock to inventory, and its stock slot becomes null so
			// that a later Sell can reuse it.
			if (w < Package.Count)
				Package [w] = Pill;
			else
				Package.Add (Pill);
			List [Num] = null;
			
			int x = w % 4;
			int y = (int)System.Math.Floor((float)w / 4);
			float Xpos = FirstCase.x + Ecart * x;
			float Ypos = FirstCase.y - Ecart * y;
			Package[w].transform.localPosition = new Vector3 (Xpos, Ypos);
		}
		Unselect ();
	}

	/// <summary>
	/// Hides the shop, resumes play through RePlay, destroys every displayed object and replaces
	/// all three lists, so the next Open regenerates stock and rebuilds Package.
	/// </summary>
	public void Close(){
		transform.position = new Vector3 (10, 0);
		Opened = false;
		GlobalVars.Sprite.RePlay ();

		foreach (Dropped i in Package) {
			if (i == null)
				continue;

			DestroyImmediate (i.gameObject);
		}
		foreach (Dropped i in BlacksmithLst) {
			if (i == null)
				continue;
			
			DestroyImmediate (i.gameObject);
		}
		foreach (Dropped i in HealerLst) {
			if (i == null)
				continue;
			
			DestroyImmediate (i.gameObject);
		}
		
		Package = new List<Dropped> ();
		BlacksmithLst = new List<Dropped> ();
		HealerLst = new List<Dropped> ();

		Unselect ();
	}

	public void Open(string ShopType){
		Type = ShopType;

		// CreateArticles appends to the lists that Close emptied.
		CreateArticles ();

		transform.position = Vector3.zero;
		// Only the close button in ManageClick lowers this again before calling Close.
		GlobalVars.Pause = 10;
		if (Type == "Blacksmith") {
			Blacksmith.transform.localPosition = HeadPos;
			Healer.transform.localPosition = new Vector3 (10, 10);

			for (int i = 0; i < BlacksmithLst.Count; i++) {
				if (BlacksmithLst [i] == null)
					continue;

				// Freshly generated lists have no gaps, so cell i lands at column i % 7 and row i
				// / 7.
				int x = i % 7;
				int y = (int)System.Math.Floor ((float)i / 7);
				float Xpos = ShopCase.x + Ecart * x;
				float Ypos = ShopCase.y - Ecart * y;
				BlacksmithLst [i].transform.localPosition = new Vector3 (Xpos, Ypos);
			}
		} else {
			Blacksmith.transform.localPosition = new Vector3 (10, 10);
			Healer.transform.localPosition = HeadPos;

			for (int i = 0; i < HealerLst.Count; i++) {
				if (HealerLst [i] == null)
					continue;
				
				int x = i % 7;
				int y = (int)System.Math.Floor ((float)i / 7);
				float Xpos = ShopCase.x + Ecart * x;
				float Ypos = ShopCase.y - Ecart * y;
				HealerLst [i].transform.localPosition = new Vector3 (Xpos, Ypos);
			}
		}

		// Rebuilt after the stock is placed, mirroring the current inventory through Place.
		Package = new List<Dropped> ();

		foreach (Dropped i in GlobalVars.Inventory.GetPackage()) {
			Place (i);
		}

		Opened = true;
		Delay++;
	}

	public bool IsOpen(){
		return Opened;
	}

	/// <summary>
	/// Creates a new GameObject showing sprite number Aspect from Path. Armor, Boots, Helmet,
	/// Necklace and Shield get their own component, and every other type gets Arme. The object is
	/// parented to the shop and parked until Open positions it.
	/// </summary>
	public Dropped CreateObj(string DroppedType, string Path, int Aspect){
		Dropped output;

		Object[] o = Resources.LoadAll (Path);
		UnityEngine.Sprite s = o [Aspect] as UnityEngine.Sprite;
		GameObject g = new GameObject ();
		SpriteRenderer r = g.AddComponent<SpriteRenderer> ();
		r.sprite = s;
		if (DroppedType == "Armor") {
			output = g.AddComponent<Armor> ();
		} else if (DroppedType == "Boots") {
			output = g.AddComponent<Boots> ();
		} else if (DroppedType == "Helmet") {
			output = g.AddComponent<Helmet> ();
		} else if (DroppedType == "Necklace") {
			output = g.AddComponent<Necklace> ();
		} else if (DroppedType == "Shield") {
			output = g.AddComponent<Shield> ();
		} else {
			output = g.AddComponent<Arme> ();
		}
		output.transform.SetParent (transform);
		r.sortingLayerName = "Menus";
		r.sortingOrder = 15;
		output.transform.localPosition = new Vector3 (10, 10);

		return output;
	}
}
