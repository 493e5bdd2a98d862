/*
 * Builds and drives the in-game HUD: life, mana and experience bars, potion counts, eight skill
 * icons, an enemy info panel, a minimap with fog-of-war, tutorial hints and a banner ad. Awake
 * registers the component in GlobalVars and finds the minimap frame. Start finds the child objects
 * by path, anchors the panels to the screen edges and creates the skill icons. Update reads the
 * player, stage and inventory through GlobalVars every frame to refresh the HUD. ManageClick
 * hit-tests the pointer against the HUD and reports whether the click was used.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Api;

public class GameUI : MonoBehaviour {
	/// <summary>
	/// Slot i here is the same index passed to Activate(i), read from GetSpells()[i] and passed to
	/// Enable, so icon order must match the class's skill numbering.
	/// </summary>
	private GameObject[] Capacities = new GameObject[8];
	private GameObject Aptitudes, SelectAttack, SelectAura, Mana, Life, Experience, EnemyInfo, EnemyLife, EnemyDesc;
	private GameObject Buttons, ManaBtn, LifeBtn, InventoryBtn, SkillsBtn, TownBtn, PauseBtn;
	private GameObject MiniMap, MMCadre, MMSprite, NextLevel, YesBtn, NoBtn, Plus, Full;
	/// <summary>
	/// Fixed hint indices: 0 move, 1 experience, 2 magic, 3 level-up, 4 inventory, 5 town, 6
	/// potion.
	/// </summary>
	private GameObject[] Tutorials = new GameObject[7];
	/// <summary>
	/// TutoState[i] becomes true once hint i is dismissed, and ShowTuto never shows that hint
	/// again; the field is public, so other code can read or preset it.
	/// </summary>
	public bool[] TutoState = new bool[7];
	/// <summary>
	/// Tracks whether the banner is currently shown, so Show and Hide are called only when the
	/// state changes rather than every frame.
	/// </summary>
	private bool Show;
	private TextMesh LvlTxt, LifeTxt, ManaTxt, EnemyTxt, EnemyDescTxt;
	private Camera Cam;
	private int Delay;
	private void Awake() {
		GlobalVars.GameUI = this;
		// Found in Awake rather than Start so that it is set before Start parents the minimap
		// marker to it.
		MMCadre = GameObject.Find(name + "/MiniMap/Cadre");
	}
	void Start() {
		GlobalVars.GameUI = this;
		Vector3 v;
		float y = 0, size, width, height;
		Cam = Camera.main;
		// An orthographic size is half the view height, so size is the full height in world units.
		// With size 2.4 and aspect 16/9, width is about 8.53, so Aptitudes sits at x ≈ -4.25 and
		// Buttons at x ≈ 4.25.
		size = 2.0F * Cam.orthographicSize;
		width = size * Cam.aspect;
		height = size;
		GameObject o;
		// Hide Unuse capacities
		if(GlobalVars.Classe != "Archer")
			GameObject.Find(name + "/Aptitudes/Archer").SetActive(false);
		if(GlobalVars.Classe != "Wizard")
			GameObject.Find(name + "/Aptitudes/Wizard").SetActive(false);
		if(GlobalVars.Classe != "Warrior")
			GameObject.Find(name + "/Aptitudes/Warrior").SetActive(false);
		// Set Aptitudes menu
		Aptitudes = GameObject.Find(name + "/Aptitudes");
		Life = GameObject.Find(name + "/Aptitudes/Life");
		Mana = GameObject.Find(name + "/Aptitudes/Mana");
		Experience = GameObject.Find(name + "/Aptitudes/ExpBar");
		SelectAttack = GameObject.Find(name + "/Aptitudes/SelectAttack");
		SelectAura = GameObject.Find(name + "/Aptitudes/SelectAura");
		// Local position (10,10) is the parked, off-screen spot for the selection markers; Enable
		// moves a marker onto an icon and Disable parks it again.
		SelectAttack.transform.localPosition = new Vector3(10, 10);
		SelectAura.transform.localPosition = new Vector3(10, 10);
		// Set Buttons menu
		ManaBtn = GameObject.Find(name + "/Buttons/ManaBtn");
		LifeBtn = GameObject.Find(name + "/Buttons/LifeBtn");
		InventoryBtn = GameObject.Find(name + "/Buttons/InventoryBtn");
		SkillsBtn = GameObject.Find(name + "/Buttons/SkillsBtn");
		Plus = GameObject.Find(name + "/Buttons/Plus");
		Full = GameObject.Find(name + "/Buttons/Full");
		TownBtn = GameObject.Find(name + "/Buttons/TownBtn");
		o = GameObject.Find(name + "/Aptitudes/LvlTxt");
		// Text meshes go on the GUI sorting layer with explicit orders (12, 5, 10) so they draw
		// above the sprites of their panels.
		o.GetComponent<Renderer>().sortingLayerName = "GUI"; o.GetComponent<Renderer>().sortingOrder = 12;
		LvlTxt = o.GetComponent<TextMesh>();
		o = GameObject.Find(name + "/Buttons/LifeTxt");
		o.GetComponent<Renderer>().sortingLayerName = "GUI"; o.GetComponent<Renderer>().sortingOrder = 5;
		LifeTxt = o.GetComponent<TextMesh>();
		o = GameObject.Find(name + "/Buttons/ManaTxt");
		o.GetComponent<Renderer>().sortingLayerName = "GUI"; o.GetComponent<Renderer>().sortingOrder = 5;
		ManaTxt = o.GetComponent<TextMesh>();
		// Set Enemy infos
		EnemyInfo = GameObject.Find(name + "/EnemyInfo");
		EnemyLife = GameObject.Find(name + "/EnemyInfo/EnemyLife");
		EnemyDesc = GameObject.Find(name + "/EnemyInfo/EnemyDesc");
		// The description box stays hidden until an enemy with a non-empty description is hovered
		// or targeted.
		EnemyDesc.gameObject.SetActive(false);
		o = GameObject.Find(name + "/EnemyInfo/EnemyTxt");
		o.GetComponent<Renderer>().sortingLayerName = "GUI"; o.GetComponent<Renderer>().sortingOrder = 10;
		o.GetComponent<Renderer>().transform.localScale = new Vector3(0.075F, 0.075F);
		EnemyTxt = o.GetComponent<TextMesh>();
		o = GameObject.Find(name + "/EnemyInfo/EnemyDescTxt");
		o.GetComponent<Renderer>().sortingLayerName = "GUI"; o.GetComponent<Renderer>().sortingOrder = 10;
		o.GetComponent<Renderer>().transform.localScale = new Vector3(0.075F, 0.075F);
		EnemyDescTxt = o.GetComponent<TextMesh>();
		// Place Ui elements
		y = Aptitudes.transform.position.y;
		// Only x is changed: the panel's left edge sits 0.02 units inside the screen edge, and the
		// scene's y is kept.
		Aptitudes.transform.position = new Vector3(-width/2 + 0.02F, y);
		Buttons = GameObject.Find(name + "/Buttons");
		y = Buttons.transform.position.y;
		Buttons.transform.position = new Vector3(width/2 - 0.02F, y);
		NextLevel = GameObject.Find(name + "/NextLevel");
		YesBtn = GameObject.Find(name + "/NextLevel/YesBtn");
		NoBtn = GameObject.Find(name + "/NextLevel/NoBtn");
		NextLevel.SetActive(false);
		PauseBtn = GameObject.Find(name + "/MiniMap/PauseBtn");
		MiniMap = GameObject.Find(name + "/MiniMap");
		// The minimap pivot is put on the top-right corner of the view.
		MiniMap.transform.position = new Vector3(width/2, height/2);
		// The player marker is a child of the map frame, so the localPosition set in Update is
		// measured on the map.
		MMSprite = Instantiate(Resources.Load("Game/MMSprite"), new Vector3(), Quaternion.identity) as GameObject;
		MMSprite.transform.SetParent(MMCadre.transform);
		// Load skill available in Game
		for(int i = 0; i < 8; i++) {
			// Icons are stacked 0.38 apart from +1.52 above the panel's centre: slot 0 is at +1.52
			// and slot 7 at -1.14. ManageClick uses the same grid for hit-testing.
			v = new Vector3(Aptitudes.transform.position.x + 0.19F, (Aptitudes.transform.position.y + 1.52F) - (i * 0.38F));
			Capacities[i] = Instantiate(Resources.Load("Skills/"+GlobalVars.Sprite.Classe+"/Skills_"+i), v, Quaternion.identity) as GameObject;
			Capacities[i].transform.SetParent(Aptitudes.transform);
		}
		// Tutorials
		Tutorials[0] = GameObject.Find(name+"/TutoMove");
		Tutorials[1] = GameObject.Find(name+"/Aptitudes/TutoExp");
		Tutorials[2] = GameObject.Find(name+"/Aptitudes/TutoMagie");
		Tutorials[3] = GameObject.Find(name+"/Buttons/TutoLevelUp");
		Tutorials[4] = GameObject.Find(name+"/Buttons/TutoInv");
		Tutorials[5] = GameObject.Find(name+"/Buttons/TutoTown");
		Tutorials[6] = GameObject.Find(name+"/Buttons/TutoPotion");
		// All hints start hidden; ShowTuto later reveals only those not yet dismissed.
		for(int i = 0; i < Tutorials.Length; i++) {
			Tutorials[i].SetActive(false);
		}
	}
	/// <summary>
	/// The banner is handled before the pause check, so it keeps toggling while the game is paused.
	/// Pause value 10 hides it, and any other value shows it.
	/// </summary>
	void Update() {
		// Load banner ads
		if(GlobalVars.Pause == 10) {
			if(Show) {
				Show = false;
				GlobalVars.Banner.Hide();
			}
		}
		else {
			// The banner is created lazily. LoadBannerAds hides it at once, and then the check
			// below shows it on the same frame.
			if(GlobalVars.Banner == null)
				LoadBannerAds();
			if(!Show && GlobalVars.Banner != null) {
				Show = true;
				GlobalVars.Banner.Show();
			}
		}
		// Appearance of the Move Joystick
		ShowTuto(0);
		// While Pause is above zero, the bars, notifications, enemy panel and minimap keep their
		// last state.
		if(GlobalVars.Pause > 0) return;
		// Get Town Portal availability
		if(GlobalVars.Stage.TownPortalAllowed())
			TownBtn.GetComponent<SpriteRenderer>().material.color = new UnityEngine.Color(1, 1, 1, 1);
		else
			TownBtn.GetComponent<SpriteRenderer>().material.color = new UnityEngine.Color(1, 1, 1, 0.2F);
		float val;
		// Update Life Bar
		val = 0.75F*(GlobalVars.Sprite.GetLife() / GlobalVars.Sprite.MaxLife);
		Life.transform.localScale = new Vector3(val, 0.75F);
		if(val < 0.15F)
			ShowTuto(6);
		// Update Mana Bar
		val = 0.75F*(GlobalVars.Sprite.GetMana() / GlobalVars.Sprite.MaxMana);
		Mana.transform.localScale = new Vector3(val, 0.75F);
		// Update Experience
		float exp = GlobalVars.Sprite.GetExperience() - GlobalVars.Sprite.GetStartLevel();
		float next = GlobalVars.Sprite.GetNextLevel() - GlobalVars.Sprite.GetStartLevel();
		val = 0.75F * exp / next;
		Experience.transform.localScale = new Vector3(val, 0.75F);
		// Update Potions
		LifeTxt.text = ": "+GlobalVars.Sprite.GetPotionLife();
		ManaTxt.text = ": "+GlobalVars.Sprite.GetPotionMana();
		// Update Current Level
		LvlTxt.text = "Level: "+GlobalVars.Sprite.GetLevel();
		// Update skills available
		List<int> list = GlobalVars.Sprite.GetSpells();
		UnityEngine.Color c;
		for(int idx = 0; idx < list.Count; idx++) {
			c = Capacities[idx].GetComponent<SpriteRenderer>().material.color;
			if(list[idx] == 0)
				Capacities[idx].GetComponent<SpriteRenderer>().material.color = new UnityEngine.Color(1, 1, 1, 0.2F);
			else
				Capacities[idx].GetComponent<SpriteRenderer>().material.color = new UnityEngine.Color(c.r, c.g, c.b, 1);
		}
		// The selection markers are rebuilt every frame from the player's current attack and aura.
		UpdateAptitudeMenu();
		// Update notifications
		if(GlobalVars.Inventory.IsFull()) {
			ShowTuto(5);
			Full.gameObject.SetActive(true);
		}
		else
			Full.gameObject.SetActive(false);
		int points = GlobalVars.Sprite.GetCaracPoints() + GlobalVars.Sprite.GetMagicPoints();
		if(points > 0) {
			Plus.gameObject.SetActive(true);
		}
		else
			Plus.gameObject.SetActive(false);
		// Show Enemy info
		Vector3 pos = Input.mousePosition;
		// A z of 10 is the distance from the camera used to turn the screen point into world
		// space.
		Vector3 ourPos = Camera.main.ScreenToWorldPoint(new Vector3(pos.x, pos.y, 10));
		bool Hover = false;
		string Desc = string.Empty;
		EnemyDesc.gameObject.SetActive(false);
		List<EnemyManager> enemies = GlobalVars.Stage.GetEnemyList();
		// Dead enemies are skipped, and the first live enemy whose bounds contain the pointer
		// fills the panel.
		foreach(EnemyManager enemy in enemies) {
			if(enemy.IsDead()) continue;
			if(enemy.GetBounds().Contains(ourPos)) {
				val = enemy.GetLife() / enemy.GetMaxLife();
				EnemyLife.transform.localScale = new Vector3(val, 1F);
				EnemyTxt.text = enemy.name+" (Level "+enemy.GetLevel()+")";
				Desc = enemy.GetDesc();
				EnemyDescTxt.text = Desc;
				EnemyDesc.gameObject.SetActive(Desc != string.Empty);
				Hover = true;
				break;
			}
		}
		// With no hover, as on touch screens, the panel falls back to the player's current target
		// if it is an enemy.
		if(!Hover) {
			Sprite target = GlobalVars.Sprite.GetCible();
			if(target != null && target.Type == "Enemy") { // Not mobile but tap on enemy
				val = (target as EnemyManager).GetLife() / (target as EnemyManager).GetMaxLife();
				EnemyLife.transform.localScale = new Vector3(val, 1F);
				EnemyTxt.text = target.name+" (Level "+(target as EnemyManager).GetLevel()+")";
				Desc = (target as EnemyManager).GetDesc();
				EnemyDescTxt.text = Desc;
				EnemyDesc.gameObject.SetActive(Desc != string.Empty);
				Hover = true;
			}
		}
		// The panel is shown at a fixed point, or parked at (10,10) when nothing is hovered or
		// targeted.
		if(Hover)
			EnemyInfo.transform.position = new Vector3(0.4F, 1.8F);
		else
			EnemyInfo.transform.position = new Vector3(10, 10);
		// Update MiniMap
		Transform Board = GlobalVars.Stage.GetBoardHolder();
		// The board's offset becomes minimap cell indices. A board at (-2.56, 0.96) gives 2 and 1,
		// so i = 1 and j = 3, and the marker goes to local (0.09, 0.03).
		int i = (int)Mathf.Round((-Board.position.x / 1.28F) - (Board.position.y / 0.96F));
		int j = (int)Mathf.Round((-Board.position.x / 1.28F) + (Board.position.y / 0.96F));
		MMSprite.transform.localPosition = new Vector3(0.03F*j, 0.03F*i);
		// Discover map
		Texture2D MMap = GlobalVars.Stage.GetMiniMap();
		// Mask values: 0 means nothing to draw, 1–4 is an unrevealed cell type, and 10 plus the
		// type marks a revealed cell, which is never painted again.
		int[,] mask = GlobalVars.Stage.GetMMAlpha();
		int n = mask.GetLength(0);
		int m = mask.GetLength(1);
		bool Reload = false;
		for(int y = 0; y < n; y++) {
			for(int x = 0; x < m; x++) {
				if(mask[y, x] == 0 || mask[y, x] >= 10)
					continue;
				// Cells less than 6 cells from the player's cell (i, j) are revealed.
				float dist = Mathf.Sqrt((i-y)*(i-y) + (j-x)*(j-x));
				if(dist >= 6)
					continue;
				int type = mask[y, x];
				// Types 2, 3 and 4 get grey, yellow and green; any other type gets light grey.
				UnityEngine.Color c1 = new UnityEngine.Color(0.7F, 0.7F, 0.7F, 1);
				if(type == 2)
					c1 = new UnityEngine.Color(0.5F, 0.5F, 0.5F, 1);
				else if(type == 3)
					c1 = new UnityEngine.Color(1F, 0.92F, 0.01F, 1);
				else if(type == 4)
					c1 = new UnityEngine.Color(0, 1F, 0, 1);
				// Each mask cell becomes a 3×3 pixel block whose corner is at (3x, 3y) in the
				// texture.
				for(int k = 0; k < 3; k++) {
					for(int l = 0; l < 3; l++) {
						MMap.SetPixel(l + 3*x, k + 3*y, c1);
						mask[y, x] = 10 + type;
						Reload = true;
					}
				}
			}
		}
		// Apply uploads the painted pixels, and the sprite is rebuilt only on frames that revealed
		// something. The scale fits the longest side to 80 units; for example, a width of 120
		// gives about 0.667.
		if(Reload) {
			MMap.Apply();
			MMCadre.GetComponent<SpriteRenderer>().sprite = UnityEngine.Sprite.Create(MMap, new Rect(0, 0, MMap.width, MMap.height), new Vector2());
			float scale = MMap.width > MMap.height ? 80.0F / MMap.width : 80.0F / MMap.height;
			MMCadre.transform.localScale = new Vector3(scale, scale);
		}
	}
	/// <summary>
	/// Checks in priority order, and the first hit wins: visible hints, skill icons, pause, mana,
	/// life, inventory, skills, town portal, then the next-level dialog. Otherwise it returns true
	/// only when the pointer is inside the Buttons panel's bounds. Buttons use a square hit box
	/// reaching 0.12 from the centre, and skill icons reach 0.18.
	/// </summary>
	public bool ManageClick() {
		float x = 0, y = 0;
		// Detect click on Tuto
		Vector3 pos = Input.mousePosition;
		Vector3 ourPos = Camera.main.ScreenToWorldPoint(new Vector3(pos.x, pos.y, 10));
		for(int i = 0; i < Tutorials.Length; i++) {
			// Inactive hints are skipped, so a click on a dismissed hint's spot passes through to
			// the controls below it.
			if(!Tutorials[i].activeSelf) continue;
			x = Tutorials[i].transform.position.x;
			y = Tutorials[i].transform.position.y;
			if(ourPos.x > x - 0.12F && ourPos.x < x + 0.12F && ourPos.y > y - 0.12F && ourPos.y < y + 0.12F) {
				HideTuto(i);
				GlobalVars.Button = true;
				Delay++;
				return true;
			}
		}
		// Detect click on skill icon
		for(int i = 0; i < 8; i++) {
			// These centres follow the same grid as the icons created in Start, offset by 0.2
			// instead of 0.19.
			x = Aptitudes.transform.position.x + 0.2F;
			y = (Aptitudes.transform.position.y + 1.52F) - (i * 0.38F);
			if(ourPos.x > x-0.18F && ourPos.x < x+0.18F && ourPos.y > y-0.18F && ourPos.y < y+0.18F) { // Click on Button
				GlobalVars.Sprite.Activate(i);
				Delay++;
				return true;
			}
		}
		// Detect click on button
		x = PauseBtn.transform.position.x;
		y = PauseBtn.transform.position.y;
		if(ourPos.x > x-0.12F && ourPos.x < x+0.12F && ourPos.y > y-0.12F && ourPos.y < y+0.12F) { // Pause
			GlobalVars.PauseMenu.Open();
			GlobalVars.Button = true;
			Delay++;
			return true;
		}
		x = ManaBtn.transform.position.x;
		y = ManaBtn.transform.position.y;
		if(ourPos.x > x-0.12F && ourPos.x < x+0.12F && ourPos.y > y-0.12F && ourPos.y < y+0.12F) { // Mana Potion
			GlobalVars.Sprite.DrinkMana();
			GlobalVars.Button = true;
			Delay++;
			Instantiate(Resources.Load("Effect/Mana"), new Vector3(0, 0.2F), Quaternion.identity);
			return true;
		}
		x = LifeBtn.transform.position.x;
		y = LifeBtn.transform.position.y;
		if(ourPos.x > x-0.12F && ourPos.x < x+0.12F && ourPos.y > y-0.12F && ourPos.y < y+0.12F) { // Life Potion
			HideTuto(6);
			GlobalVars.Sprite.DrinkLife();
			GlobalVars.Button = true;
			Delay++;
			Instantiate(Resources.Load("Effect/Healing"), new Vector3(0, 0.2F), Quaternion.identity);
			return true;
		}
		x = InventoryBtn.transform.position.x;
		y = InventoryBtn.transform.position.y;
		if(ourPos.x > x-0.12F && ourPos.x < x+0.12F && ourPos.y > y-0.12F && ourPos.y < y+0.12F) { // Open Inventory
			HideTuto(4);
			GlobalVars.Inventory.OpenInventory();
			GlobalVars.Button = true;
			Delay++;
			return true;
		}
		x = SkillsBtn.transform.position.x;
		y = SkillsBtn.transform.position.y;
		if(ourPos.x > x-0.12F && ourPos.x < x+0.12F && ourPos.y > y-0.12F && ourPos.y < y+0.12F) { // Open Skills
			HideTuto(3);
			GlobalVars.Inventory.OpenSkills();
			GlobalVars.Button = true;
			Delay++;
			return true;
		}
		x = TownBtn.transform.position.x;
		y = TownBtn.transform.position.y;
		if(ourPos.x > x-0.12F && ourPos.x < x+0.12F && ourPos.y > y-0.12F && ourPos.y < y+0.12F) { // Town Portal
			// While the portal is disallowed, the click is reported as not used.
			if(!GlobalVars.Stage.TownPortalAllowed()) return false;
			HideTuto(5);
			Object prefab = Resources.Load("Effect/TownPortal");
			GameObject o = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
			// The portal effect is parented to the HUD object.
			o.transform.SetParent(this.transform);
			StartCoroutine(GlobalVars.Sprite.EnterTown());
			GlobalVars.Button = true;
			Delay++;
			return true;
		}
		// Yes starts the stage change and closes the dialog. No closes it and sets Pause to 0, so
		// the HUD resumes updating.
		if(NextLevel.activeSelf) {
			x = YesBtn.transform.position.x;
			y = YesBtn.transform.position.y;
			if(ourPos.x > x-0.12F && ourPos.x < x+0.12F && ourPos.y > y-0.12F && ourPos.y < y+0.12F) {
				StartCoroutine(GlobalVars.Sprite.ChangeStage());
				NextLevel.SetActive(false);
				return true;
			}
			x = NoBtn.transform.position.x;
			y = NoBtn.transform.position.y;
			if(ourPos.x > x-0.12F && ourPos.x < x+0.12F && ourPos.y > y-0.12F && ourPos.y < y+0.12F) {
				NextLevel.SetActive(false);
				GlobalVars.Pause = 0;
				return true;
			}
		}
		// Any click inside the Buttons panel is used even if it misses every button.
		Rect rect = new Rect(Buttons.GetComponent<Renderer>().bounds.min, Buttons.GetComponent<Renderer>().bounds.size);
		return rect.Contains(ourPos);
	}
	public void NextLvlPannel() {
		NextLevel.SetActive(true);
	}
	/// <summary>
	/// Type 0 moves the attack marker; any other value moves the aura marker onto the icon in that
	/// slot. Selecting a skill also dismisses hint 2.
	/// </summary>
	public void Enable(int Capacity, int type) {
		HideTuto(2);
		if(type == 0)
			SelectAttack.transform.localPosition = Capacities[Capacity].transform.localPosition;
		else
			SelectAura.transform.localPosition = Capacities[Capacity].transform.localPosition;
	}
	/// <summary>
	/// Both markers are parked whatever slot is passed.
	/// </summary>
	public void Disable(int Capacity) {
		SelectAttack.transform.localPosition = new Vector3(10, 10);
		SelectAura.transform.localPosition = new Vector3(10, 10);
	}
	/// <summary>
	/// Maps the player's attack, arrow and aura ids to icon slots for each class. For example, a
	/// Warrior with Attack 2 marks slot 1. An id with no match leaves its marker parked.
	/// </summary>
	private void UpdateAptitudeMenu() {
		int Attack = GlobalVars.Sprite.GetAttackType();
		int Aura = GlobalVars.Sprite.GetAuraType();
		int Fleche = GlobalVars.Sprite.GetFlecheType();
		if(GlobalVars.Sprite.Classe == "Warrior") {
			for(int i = 0; i < 8; i++)
				Disable(i);
			if(Attack == 1) // Bouclier d'onde
				Enable(4, 0);
			else if(Attack == 2) // Frappe sauvage
				Enable(1, 0);
			else if(Attack == 3) // Coup puissant
				Enable(0, 0);
			if(Aura == 3) // Aigle Noir
				Enable(6, 1);
			else if(Aura == 4) // Barbare
				Enable(3, 1);
			else if(Aura == 5) // Lame
				Enable(7, 1);
		}
		else if(GlobalVars.Sprite.Classe == "Archer") {
			for(int i = 0; i < 8; i++)
				Disable(i);
			if(Fleche == 1) // Flèche perçante
				Enable(0, 0);
			else if(Fleche == 2) // Gel
				Enable(1, 0);
			else if(Fleche == 3) // Explosive
				Enable(2, 0);
			else if(Fleche == 4) // Poison
				Enable(3, 0);
			else if(Fleche == 5) // Multiple
				Enable(4, 0);
			if(Aura == 4) // Stauro
				Enable(5, 1);
			else if(Aura == 2) // Froid
				Enable(6, 1);
			else if(Aura == 5) // Lame
				Enable(7, 1);
		}
		else if(GlobalVars.Sprite.Classe == "Wizard") {
			for(int i = 0; i < 8; i++)
				Disable(i);
			if(Attack == 4) // Boule de feu
				Enable(0, 0);
			else if(Attack == 5) // Decate
				Enable(1, 0);
			else if(Attack == 6) // Feu
				Enable(3, 0);
			if(Aura == 1) // Electro
				Enable(2, 1);
			else if(Aura == 2) // Froid
				Enable(7, 1);
		}
	}
	// Tutorial
	public void ShowTuto(int Index) {
		// Called every frame for hint 0, so it reappears until the player dismisses it.
		if(!TutoState[Index])
			Tutorials[Index].SetActive(true);
	}
	public void HideTuto(int Index) {
		// Only a visible hint can be dismissed, and dismissing it is recorded in TutoState.
		// Dismissing hint 1 shows hint 2 in its place.
		if(Tutorials[Index].activeSelf) {
			Tutorials[Index].SetActive(false);
			TutoState[Index] = true;
			if(Index == 1) // Substract tuto skill exp => show other tuto
				ShowTuto(2);
		}
	}
	// For Joystick bounds
	public Rect GetBtnBounds() {
		Bounds bounds = Buttons.GetComponent<Renderer>().bounds;
		// Turns the panel's world bounds into a Rect from its min corner and size.
		Rect rect = new Rect(bounds.min, bounds.max - bounds.min);
		return rect;
	}
	public Rect GetAptBounds() {
		Bounds bounds = Aptitudes.GetComponent<Renderer>().bounds;
		Rect rect = new Rect(bounds.min, bounds.max - bounds.min);
		return rect;
	}
	// For Minimap alpha effect
	public GameObject GetCadreMap() {
		return MMCadre;
	}
	// Create banner Ads
	private void LoadBannerAds() {
		string unitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
		try {
			// Positions are in density-independent units: height × 160 / dpi turns pixels into dp.
			// For example, 1920 px at 480 dpi gives 640, so the banner's top sits at 590, 50 dp
			// above the bottom.
			GlobalVars.Banner = new BannerView(unitId, AdSize.Banner, 50, (int)(Screen.height*160/Screen.dpi)-50);
			AdRequest request = new AdRequest.Builder().Build();
			GlobalVars.Banner.LoadAd(request);
			GlobalVars.Banner.Hide();
		}catch(System.Exception e) {
			GlobalVars.Text += "Error: " + e.StackTrace + "\n";
		}
	}
}
