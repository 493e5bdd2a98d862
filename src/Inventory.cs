/*
 * Runs the character screen of a Unity game: six equipment slots, a 28-cell bag, live stat
 * readouts and a four-tab skill page, all children of this object. Awake publishes the instance
 * through GlobalVars. Start finds the children through GetRefObjects, spawns the eight skill icons
 * and shrinks the screen for narrow cameras. While the screen is open, Update redraws every stat
 * from GlobalVars.Sprite and the bonuses of the worn items, and ManageClick turns a click into a
 * bubble dismissal, a tab or page switch, a point purchase, an equip swap or a bag selection. Save
 * and Load write and rebuild the slots and the bag as one binary file per save slot.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class Inventory : MonoBehaviour {

	/// <summary>
	/// Text readouts of the character page. GetRefObjects fills them once, and Update rewrites them
	/// on every frame while Opened is true.
	/// </summary>
	private TextMesh LevelTxt;
	private TextMesh StrengthTxt;
	private TextMesh DexterityTxt;
	private TextMesh IntelligenceTxt;
	private TextMesh VitalityTxt;
	private TextMesh ExpTxt;
	private TextMesh HealthTxt;
	private TextMesh ManaTxt;
	private TextMesh DamageTxt;
	private TextMesh DefenseTxt;
	private TextMesh DodgeTxt;
	private TextMesh SpeedTxt;
	private TextMesh FireTxt;
	private TextMesh IceTxt;
	private TextMesh PoisonTxt;
	private TextMesh LightningTxt;
	private TextMesh GoldTxt;

	/// <summary>
	/// The two pages. Only one sits at local (0.75, 0) at a time; the other is parked at (10, 10).
	/// </summary>
	private GameObject InventoryMenu;
	private GameObject SkillsMenu;
	private GameObject InventoryBtn;
	private GameObject SkillsBtn;
	private GameObject PlusStr;
	private GameObject PlusDex;
	private GameObject PlusInt;
	private GameObject PlusVit;
	/// <summary>
	/// PlusBtn1 and PlusBtn2 spend a skill point on the upper and the lower skill of the current
	/// tab. LeftMagic and LeftCarac are the counters of unspent skill points and stat points.
	/// </summary>
	private GameObject PlusBtn1;
	private GameObject PlusBtn2;
	private GameObject LeftMagic;
	private GameObject LeftCarac;
	private TextMesh LeftMagicTxt;
	private TextMesh LeftCaracTxt;
	/// <summary>
	/// The six worn items, any of which may be null. Every bonus getter checks for null before
	/// adding. Right, the weapon, also supplies cadence, damage range, magic values and the result
	/// of Degats.
	/// </summary>
	private Arme Right;
	private Helmet Head;
	private Shield Left;
	private Boots Foots;
	private Necklace Neck;
	private Armor Chest;
	/// <summary>
	/// PlaceHere marks the equipment slot that the selected bag item would go into. Selected frames
	/// the chosen bag cell.
	/// </summary>
	private GameObject PlaceHere;
	private GameObject Selected;
	private GameObject CloseBtn;
	/// <summary>
	/// Texts of the upper (1) and lower (2) skill panels of the current tab, written by
	/// setDescCapa.
	/// </summary>
	private TextMesh Titre1;
	private TextMesh Titre2;
	private TextMesh Level1;
	private TextMesh Level2;
	private TextMesh Desc1;
	private TextMesh Desc2;
	private TextMesh Next1;
	private TextMesh Next2;
	private TextMesh Req1;
	private TextMesh Req2;
	/// <summary>
	/// ObjectInfo describes the clicked item and holds the trash button. EquippedInfo shows the
	/// item worn in the matching slot, so the two can be compared. Start counter-scales both.
	/// </summary>
	private ObjectInfo ObjectInfo;
	private ObjectInfo EquippedInfo;

	/// <summary>
	/// Gates Update. OpenInventory and OpenSkills set it, Close clears it, IsOpen reports it.
	/// </summary>
	private bool Opened = false;
	private int Delay = 0;

	/// <summary>
	/// Bubbles found by GetRefObjects in this order: TutoPoints, TutoSelect and TutoPlace.
	/// TutoState marks the bubbles already dismissed, which ShowTuto then never shows again.
	/// </summary>
	private GameObject[] Tutorials = new GameObject[3];
	public bool[] TutoState = new bool[3];

	/// <summary>
	/// Local positions of the six slots relative to this object. ManageClick also builds each
	/// slot's hit box from them, and Load puts rebuilt items there.
	/// </summary>
	private Vector3 RightPos = new Vector3(-1.14f, -0.18f);
	private Vector3 HeadPos = new Vector3(-0.53f, 1.36f);
	private Vector3 LeftPos = new Vector3(0.1f, -0.18f);
	private Vector3 FootsPos = new Vector3(-0.53f, -1.4f);
	private Vector3 NeckPos = new Vector3(0.09f, 1.06f);
	private Vector3 ChestPos = new Vector3(-0.53f, 0.51f);
	/// <summary>
	/// Centre of bag cell 0 relative to InventoryMenu. Cells are Ecart apart in 4 columns and 7
	/// rows, and cell N sits at column N%4 and row N/4. Example: N = 6 gives column 2 and row 1, so
	/// (0.38 + 0.972, 1.386 - 0.486) = (1.352, 0.9).
	/// </summary>
	private Vector3 FirstCase = new Vector3(0.38f, 1.386f);
	private float Ecart = 0.486f;

	/// <summary>
	/// Eight skill icons, two per tab. Index 2*(tab-1) is the upper icon and 2*(tab-1)+1 the lower
	/// one.
	/// </summary>
	private GameObject[] Capacities = new GameObject[8];
	/// <summary>
	/// SkillTabs are the clickable tab buttons. SkillTabUps are highlight sprites moved onto the
	/// active tab and parked at y = 10 otherwise.
	/// </summary>
	private GameObject[] SkillTabs = new GameObject[4];
	private GameObject[] SkillTabUps = new GameObject[4];
	/// <summary>
	/// The bag, indexed by cell number. Emptied cells stay as null entries so later items keep
	/// their cells. PickUp and Add stop growing it at 28 entries.
	/// </summary>
	private List<Dropped> Package = new List<Dropped>();
	/// <summary>
	/// Bag index of the selected item, or -1 when nothing is selected.
	/// </summary>
	private int SelectedObj = -1;

	/// <summary>
	/// Current skill tab, counted from 1 to 4.
	/// </summary>
	private int SkillTab = 1;
	/// <summary>
	/// Shrink factor for narrow screens, 1 otherwise. Every hit box in ManageClick is multiplied by
	/// it.
	/// </summary>
	private float Scale = 1f;

	void  Awake (){
		// Awake runs before any Start, so other objects can reach this instance through
		// GlobalVars.Inventory from their own Start.
		GlobalVars.Inventory = this;
	}

	// Use this for initialization
	void Start () {
		// Must come first: the icons below are parented to SkillsMenu, and the scaling further
		// down touches ObjectInfo and EquippedInfo, all found by GetRefObjects.
		GetRefObjects();

		for(int i = 0; i < 8; i++){
			// One icon prefab per skill, taken from the folder of the hero's class. Each icon is
			// parked at (10, 10) until setDescCapa places it.
			Capacities[i] = Instantiate(Resources.Load("Skills/" + GlobalVars.Sprite.Classe + "/Skills_" + i), Vector3.zero, Quaternion.identity) as GameObject;
			Capacities[i].transform.SetParent(SkillsMenu.transform);
			Capacities[i].GetComponent<Renderer>().sortingLayerName = "Menus";
			Capacities[i].GetComponent<Renderer>().sortingOrder = 15;
			Capacities[i].transform.localPosition = new Vector3(10, 10);
		}

		// The whole screen starts closed. This class mostly hides an element by moving it to x or
		// y = 10; only the tutorial bubbles are deactivated.
		transform.position = new Vector3(10, 0);

		// An orthographic camera shows 2*size units of height and height*aspect units of width.
		// The screen fits 6.7 units of width, so only narrower views shrink it. Example: size 3
		// and aspect 1 give a width of 6 and a Scale of about 0.896.
		float cameraHeight = 2f * Camera.main.orthographicSize;
		float cameraWidth = cameraHeight * Camera.main.aspect;
		Scale = Mathf.Min(1f, cameraWidth / 6.7f);

		if(Scale < 1f){
			transform.localScale = new Vector3(Scale, Scale);
			// The info panels are children of the shrunk screen, so the factor 1/Scale brings them
			// back to full size.
			ObjectInfo.transform.localScale = new Vector3(1f/Scale, 1f/Scale);
			EquippedInfo.transform.localScale = new Vector3(1f/Scale, 1f/Scale);
		}
	}

	// Update is called once per frame
	void Update () {
		if(!Opened)
			return;

		// Life and mana are rounded for display only.
		HealthTxt.text = Math.Round(GlobalVars.Sprite.GetLife()) + "/" + Math.Round(GlobalVars.Sprite.MaxLife);
		ManaTxt.text = Math.Round(GlobalVars.Sprite.GetMana()) + "/" + Math.Round(GlobalVars.Sprite.MaxMana);

		LevelTxt.text = "Level: " + GlobalVars.Sprite.GetLevel();
		// Each stat shows its base value plus the worn-item bonus. It turns green when gear adds
		// to it and otherwise uses the pale default colour (1, 0.9, 0.6).
		StrengthTxt.text = "" + (GlobalVars.Sprite.GetStrength() + GetBonusStr());
		if(GetBonusStr() > 0){
			StrengthTxt.color = Color.green;
		}
		else{
			StrengthTxt.color = new Color(1f, 0.9f, 0.6f, 1f);
		}

		DexterityTxt.text = "" + (GlobalVars.Sprite.GetDexterity() + GetBonusDex());
		if(GetBonusDex() > 0){
			DexterityTxt.color = Color.green;
		}
		else{
			DexterityTxt.color = new Color(1f, 0.9f, 0.6f, 1f);
		}

		IntelligenceTxt.text = "" + (GlobalVars.Sprite.GetIntelligence() + GetBonusInt());
		if(GetBonusInt() > 0){
			IntelligenceTxt.color = Color.green;
		}
		else{
			IntelligenceTxt.color = new Color(1f, 0.9f, 0.6f, 1f);
		}

		VitalityTxt.text = "" + (GlobalVars.Sprite.GetVitality() + GetBonusVit());
		if(GetBonusVit() > 0){
			VitalityTxt.color = Color.green;
		}
		else{
			VitalityTxt.color = new Color(1f, 0.9f, 0.6f, 1f);
		}

		ExpTxt.text = GlobalVars.Sprite.GetExperience() + "/" + GlobalVars.Sprite.GetNextLevel();

		double Mini = GlobalVars.Sprite.GetDegatsMin();
		double Maxi = GlobalVars.Sprite.GetDegatsMax();
		string TxtMin;
		string TxtMax;
		int BonusAtt = GetBonusAtt();

		// Damage under 10 keeps one decimal and larger damage none. Example: 4.5 stays "4.5" and
		// 12.4 becomes "12".
		if(Mini < 10){
			TxtMin = Mini.ToString("F1");
		}
		else{
			TxtMin = Mini.ToString("F0");
		}

		if(Maxi < 10){
			TxtMax = Maxi.ToString("F1");
		}
		else{
			TxtMax = Maxi.ToString("F0");
		}

		DamageTxt.text = TxtMin + "-" + TxtMax;
		// Green when the necklace or weapon gives attack or any item gives strength, although the
		// numbers shown come from GlobalVars.Sprite.
		if(BonusAtt > 0 || GetBonusStr() > 0){
			DamageTxt.color = Color.green;
		}
		else{
			DamageTxt.color = new Color(1f, 0.9f, 0.6f, 1f);
		}

		// GetTotalDef already includes GetBonusDef, and only that bonus decides the colour.
		DefenseTxt.text = "" + GetTotalDef();
		if(GetBonusDef() > 0){
			DefenseTxt.color = Color.green;
		}
		else{
			DefenseTxt.color = new Color(1f, 0.9f, 0.6f, 1f);
		}

		GoldTxt.text = "" + GlobalVars.Sprite.GetGold();

		// Dodge is the whole fifths of total dexterity plus the gear dodge bonus, capped at 75.
		// Example: 42 dexterity and a bonus of 3 give 8 + 3 = 11%.
		float Dodge = Mathf.Min(75, (Mathf.Floor((GlobalVars.Sprite.GetDexterity() + GetBonusDex())/5) + GetBonusEsq()));
		DodgeTxt.text = "" +  Dodge + "%";
		if(GetBonusEsq() > 0 || GetBonusDex() > 0){
			DodgeTxt.color = Color.green;
		}
		else{
			DodgeTxt.color = new Color(1f, 0.9f, 0.6f, 1f);
		}

		// The attack delay is the weapon cadence minus gear speed minus one per 5 dexterity,
		// floored at 1. Example: cadence 20, speed bonus 2 and 30 dexterity give 20 - 2 - 6 = 12,
		// shown as 26 - 12 = 14.
		int AttackDelay = (GetCadence() - GetBonusSpeed() - (GlobalVars.Sprite.GetDexterity() + GetBonusDex())/5);
		AttackDelay = Math.Max(1, AttackDelay);
		// A delay floored at 1 shows as "Max" instead of 25.
		if(AttackDelay == 1){
			SpeedTxt.text = "Max";
		}
		else{
			SpeedTxt.text = "" + (26 - AttackDelay);
		}

		// Only wizards get a second speed after a backslash: the cast delay is 15 minus one per 5
		// total intelligence, floored at 1, and is shown as 16 minus the delay. Example: 30
		// intelligence gives 15 - 6 = 9, shown as "\7". The class is read here from
		// GlobalVars.Classe.
		if(GlobalVars.Classe == "Wizard"){
			int CastDelay = (15 - (GlobalVars.Sprite.GetIntelligence() + GetBonusInt())/5);
			CastDelay = Math.Max(1, CastDelay);

			if(CastDelay == 1){
				SpeedTxt.text += "\\Max";
			}
			else{
				SpeedTxt.text += "\\" + (16 - CastDelay);
			}

			if(GetBonusInt() > 0 || GetBonusDex() > 0 || GetBonusSpeed() > 0){
				SpeedTxt.color = Color.green;
			}
			else{
				SpeedTxt.color = new Color(1f, 0.9f, 0.6f, 1f);
			}
		}
		else{
			if(GetBonusDex() > 0 || GetBonusSpeed() > 0){
				SpeedTxt.color = Color.green;
			}
			else{
				SpeedTxt.color = new Color(1f, 0.9f, 0.6f, 1f);
			}
		}

		// Resistance sums come straight from the worn items and keep their colour.
		FireTxt.text = "" +  GetBonusFire() + "%";
		IceTxt.text = "" +  GetBonusIce() + "%";
		PoisonTxt.text = "" +  GetBonusPoison() + "%";
		LightningTxt.text = "" +  GetBonusLightning() + "%";

		int LeftPoints = GlobalVars.Sprite.GetCaracPoints();
		// The four stat buttons and the points counter appear only while stat points remain;
		// otherwise they are parked off screen.
		if(LeftPoints > 0){
			PlusStr.transform.localPosition = new Vector3(-0.3f, 1.586f);
			PlusDex.transform.localPosition = new Vector3(-0.3f, 1.365f);
			PlusInt.transform.localPosition = new Vector3(-0.3f, 1.144f);
			PlusVit.transform.localPosition = new Vector3(-0.3f, 0.923f);
			LeftCarac.transform.localPosition = new Vector3(-1.07f, 0.7f);
		}
		else{
			PlusStr.transform.localPosition = new Vector3(10, 10);
			PlusDex.transform.localPosition = new Vector3(10, 10);
			PlusInt.transform.localPosition = new Vector3(10, 10);
			PlusVit.transform.localPosition = new Vector3(10, 10);
			LeftCarac.transform.localPosition = new Vector3(10, 10);
		}
		LeftCaracTxt.text = "" + LeftPoints;

		int Level = GlobalVars.Sprite.GetLevel();
		int LeftMagicPoints = GlobalVars.Sprite.GetMagicPoints();
		// The skill buttons need unspent points and a level of at least 4*(tab-1): 0 for tab 1, 4
		// for tab 2, 8 for tab 3 and 12 for tab 4. These match the "Requires Level" texts that
		// setDescCapa writes.
		if(LeftMagicPoints > 0 && Level >= (SkillTab - 1)*4){
			PlusBtn1.transform.localPosition = new Vector3(1.9f, 1.18f);
			PlusBtn2.transform.localPosition = new Vector3(1.9f, -0.4f);
			LeftMagic.transform.localPosition = new Vector3(1.12f, -1.9f);
		}
		else{
			PlusBtn1.transform.localPosition = new Vector3(10, 10);
			PlusBtn2.transform.localPosition = new Vector3(10, 10);
			LeftMagic.transform.localPosition = new Vector3(10, 10);
		}
		LeftMagicTxt.text = "" + LeftMagicPoints;
	}

	//Vérifie si on a cliqué sur un bouton de l'inventaire, retourne true si c'est le cas
	public bool  ManageClick (){
		float x;
		float y;
		int N;
		Rect r;
		Dropped tmp;
		Vector3 tmpPos;

		// The mouse is projected at depth 10. P is measured from this object, which is the frame
		// the scaled slot rectangles below are built in.
		Vector3 touchPos = Input.mousePosition;
		Vector3 Pos = Camera.main.ScreenToWorldPoint(new Vector3(touchPos.x, touchPos.y, 10));

		Vector3 P = Pos - transform.position;

		// Bubbles are checked first. A click within 0.12 units of an active bubble's centre
		// dismisses it for good and uses up the click; this box is not scaled.
		for(int i = 0; i < Tutorials.Length; i++){
			if(!Tutorials[i].activeSelf)
				continue;

			x = Tutorials[i].transform.position.x;
			y = Tutorials[i].transform.position.y;
			if(Pos.x > x - 0.12f && Pos.x < x + 0.12f && Pos.y > y - 0.12f && Pos.y < y + 0.12f){
				HideTuto(i);
				return true;
			}
		}

		// A hit on ObjectInfo's trash button discards the bag item at SelectedObj.
		if(ObjectInfo.CheckTrashBtn()){
			Remove(SelectedObj);
			return true;
		}

		for(int i = 0; i < 4; i++){
			x = SkillTabs[i].transform.position.x;
			y = SkillTabs[i].transform.position.y;
			// Tab hit boxes are 0.64 by 0.15 units before scaling. Buttons are found by their
			// world position, so the box sizes are multiplied by Scale to match the shrunk menu.
			if(Pos.x > x - Scale*2f*0.16f && Pos.x < x + Scale*2f*0.16f && Pos.y > y - Scale*0.15f/2f && Pos.y < y + Scale*0.15f/2f){
				// All icons and highlights are parked before the chosen tab's pair is placed.
				// Example: tab index 2 becomes SkillTab 3 and fills panels 5 and 6.
				for(int j = 0; j < 8; j++){
					Capacities[j].transform.localPosition = new Vector3(10, 10);
				}
				for(int j = 0; j < 4; j++){
					SkillTabUps[j].transform.localPosition = new Vector3(0, 10);
				}
				SkillTab = i + 1;
				SkillTabUps[i].transform.localPosition = SkillTabs[i].transform.localPosition;
				setDescCapa(2*i+1);
				setDescCapa(2*(i+1));
				return true;
			}
		}

		x = PlusStr.transform.position.x;
		y = PlusStr.transform.position.y;
		// Stat and skill buttons share a 0.19-unit square box, scaled by Scale.
		if(Pos.x > x - Scale*0.19f/2f && Pos.x < x + Scale*0.19f/2f && Pos.y > y - Scale*0.19f/2f && Pos.y < y + Scale*0.19f/2f){
			GlobalVars.Sprite.AddStrength();
			// Each point-spending click raises the Delay field. Nothing in this class reads it.
			Delay++;
			return true;
		}

		x = PlusDex.transform.position.x;
		y = PlusDex.transform.position.y;
		if(Pos.x > x - Scale*0.19f/2f && Pos.x < x + Scale*0.19f/2f && Pos.y > y - Scale*0.19f/2f && Pos.y < y + Scale*0.19f/2f){
			GlobalVars.Sprite.AddDexterity();
			Delay++;
			return true;
		}

		x = PlusInt.transform.position.x;
		y = PlusInt.transform.position.y;
		if(Pos.x > x - Scale*0.19f/2f && Pos.x < x + Scale*0.19f/2f && Pos.y > y - Scale*0.19f/2f && Pos.y < y + Scale*0.19f/2f){
			GlobalVars.Sprite.AddIntelligence();
			Delay++;
			return true;
		}

		x = PlusVit.transform.position.x;
		y = PlusVit.transform.position.y;
		if(Pos.x > x - Scale*0.19f/2f && Pos.x < x + Scale*0.19f/2f && Pos.y > y - Scale*0.19f/2f && Pos.y < y + Scale*0.19f/2f){
			GlobalVars.Sprite.AddVitality();
			Delay++;
			return true;
		}

		x = PlusBtn1.transform.position.x;
		y = PlusBtn1.transform.position.y;
		if(Pos.x > x - Scale*0.19f/2f && Pos.x < x + Scale*0.19f/2f && Pos.y > y - Scale*0.19f/2f && Pos.y < y + Scale*0.19f/2f){
			// Spell indices count from 0 while setDescCapa counts from 1, so the upper skill is
			// spell 2*(SkillTab-1) and panel 2*SkillTab-1. Example: on tab 3, PlusBtn1 raises
			// spell 4 and refreshes panel 5, and PlusBtn2 raises spell 5 and refreshes panel 6.
			GlobalVars.Sprite.AddSpellPoint(2*(SkillTab-1));
			setDescCapa(2*SkillTab - 1);
			Delay++;
			return true;
		}

		x = PlusBtn2.transform.position.x;
		y = PlusBtn2.transform.position.y;
		if(Pos.x > x - Scale*0.19f/2f && Pos.x < x + Scale*0.19f/2f && Pos.y > y - Scale*0.19f/2f && Pos.y < y + Scale*0.19f/2f){
			GlobalVars.Sprite.AddSpellPoint(2*SkillTab - 1);
			setDescCapa(2*SkillTab);
			Delay++;
			return true;
		}

		x = InventoryBtn.transform.position.x;
		y = InventoryBtn.transform.position.y;
		// The page buttons use a 0.3 by 0.4 box.
		if(Pos.x > x - Scale*0.3f/2f && Pos.x < x + Scale*0.3f/2f && Pos.y > y - Scale*0.4f/2f && Pos.y < y + Scale*0.4f/2f){
			InventoryMenu.transform.localPosition = new Vector3(0.75f, 0);
			SkillsMenu.transform.localPosition = new Vector3(10, 10);
			return true;
		}

		x = SkillsBtn.transform.position.x;
		y = SkillsBtn.transform.position.y;
		if(Pos.x > x - Scale*0.3f/2f && Pos.x < x + Scale*0.3f/2f && Pos.y > y - Scale*0.4f/2f && Pos.y < y + Scale*0.4f/2f){
			// Opening the skill page resets it to tab 1, with the same steps as OpenSkills.
			SkillTab = 1;
			InventoryMenu.transform.localPosition = new Vector3(10, 10);
			SkillsMenu.transform.localPosition = new Vector3(0.75f, 0);
			for(int i = 0; i < 8; i++){
				Capacities[i].transform.localPosition = new Vector3(10, 10);
			}
			for(int i = 0; i < 4; i++){
				SkillTabUps[i].transform.localPosition = new Vector3(0, 10);
			}
			SkillTabUps[0].transform.localPosition = SkillTabs[0].transform.localPosition;
			setDescCapa(1);
			setDescCapa(2);
			return true;
		}

		x = CloseBtn.transform.position.x;
		y = CloseBtn.transform.position.y;
		if(Pos.x > x - Scale*0.24f/2f && Pos.x < x + Scale*0.24f/2f && Pos.y > y - Scale*0.24f/2f && Pos.y < y + Scale*0.24f/2f){
			// Closing lowers GlobalVars.Pause by one, while both open methods set it to 10.
			Unselect();
			GlobalVars.Pause--;
			Close();
			return true;
		}

		// The class limits what the weapon and shield slots accept.
		string Classe = GlobalVars.Sprite.Classe;

		//Head
		r = new Rect(HeadPos.x - 0.52f/2f, HeadPos.y - 0.52f/2f, 0.52f, 0.52f);
		r = new Rect(Scale*r.x, Scale*r.y, Scale*r.width, Scale*r.height);
		if(r.Contains(P)){
			if(SelectedObj >= 0 && Package[SelectedObj].Type == "Helmet"){
				tmp = Head;
				// The swap keeps the bag cell: the new item is parented here at the slot position,
				// and the old one takes the cell's world position and index under InventoryMenu.
				tmpPos = Package[SelectedObj].transform.position;
				Head = Package[SelectedObj] as Helmet;
				Head.transform.SetParent(transform);
				Head.transform.localPosition = HeadPos;
				Package[SelectedObj] = tmp;
				// If the slot was empty, the bag cell becomes null, and PickUp and Add fill that
				// gap before appending.
				if(tmp != null){
					Package[SelectedObj].transform.position = tmpPos;
					Package[SelectedObj].transform.SetParent(InventoryMenu.transform);
				}
				Unselect();
			}
			else{
				if(Head != null){
					Unselect();
					Head.FillObjectInfo(ObjectInfo, P, false);
				}
				else{
					Unselect();
				}
			}
			HideTuto(2);
			return true;
		}

		//Neck
		r = new Rect(NeckPos.x - 0.52f/2f, NeckPos.y - 0.52f/2f, 0.52f, 0.52f);
		r = new Rect(Scale*r.x, Scale*r.y, Scale*r.width, Scale*r.height);
		if(r.Contains(P)){
			if(SelectedObj >= 0 && Package[SelectedObj].Type == "Necklace"){
				tmp = Neck;
				tmpPos = Package[SelectedObj].transform.position;
				Neck = Package[SelectedObj] as Necklace;
				Neck.transform.SetParent(transform);
				Neck.transform.localPosition = NeckPos;
				Package[SelectedObj] = tmp;
				if(tmp != null){
					Package[SelectedObj].transform.position = tmpPos;
					Package[SelectedObj].transform.SetParent(InventoryMenu.transform);
				}
				Unselect();
			}
			else{
				if(Neck != null){
					Unselect();
					Neck.FillObjectInfo(ObjectInfo, P, false);
				}
				else{
					Unselect();
				}
			}
			HideTuto(2);
			return true;
		}

		//Chest
		r = new Rect(ChestPos.x - 0.52f/2f, ChestPos.y - 0.52f/2f, 0.52f, 0.52f);
		r = new Rect(Scale*r.x, Scale*r.y, Scale*r.width, Scale*r.height);
		if(r.Contains(P)){
			if(SelectedObj >= 0 && Package[SelectedObj].Type == "Armor"){
				tmp = Chest;
				tmpPos = Package[SelectedObj].transform.position;
				Chest = Package[SelectedObj] as Armor;
				Chest.transform.SetParent(transform);
				Chest.transform.localPosition = ChestPos;
				Package[SelectedObj] = tmp;
				if(tmp != null){
					Package[SelectedObj].transform.position = tmpPos;
					Package[SelectedObj].transform.SetParent(InventoryMenu.transform);
				}
				Unselect();
			}
			else{
				if(Chest != null){
					Unselect();
					Chest.FillObjectInfo(ObjectInfo, P, false);
				}
				else{
					Unselect();
				}
			}
			HideTuto(2);
			return true;
		}

		//Weapon
		r = new Rect(RightPos.x - 0.52f/2f, RightPos.y - 0.52f/2f, 0.52f, 0.52f);
		r = new Rect(Scale*r.x, Scale*r.y, Scale*r.width, Scale*r.height);
		if(r.Contains(P)){
			// Warriors may wield a Sword or an Axe, archers a Bow and wizards a Staff. Any other
			// pairing falls through to showing the worn weapon.
			if(SelectedObj >= 0 && (((Package[SelectedObj].Type == "Sword" || Package[SelectedObj].Type == "Axe") && Classe == "Warrior") || (Package[SelectedObj].Type == "Bow" && Classe == "Archer") || (Package[SelectedObj].Type == "Staff" && Classe == "Wizard"))){
				tmp = Right;
				tmpPos = Package[SelectedObj].transform.position;
				Right = Package[SelectedObj] as Arme;
				Right.transform.SetParent(transform);
				Right.transform.localPosition = RightPos;
				Package[SelectedObj] = tmp;
				if(tmp != null){
					Package[SelectedObj].transform.position = tmpPos;
					Package[SelectedObj].transform.SetParent(InventoryMenu.transform);
				}
				Unselect();
			}
			else{
				if(Right != null){
					Unselect();
					Right.FillObjectInfo(ObjectInfo, P, false);
				}
				else{
					Unselect();
				}
			}
			HideTuto(2);
			return true;
		}

		//Shield
		r = new Rect(LeftPos.x - 0.52f/2f, LeftPos.y - 0.52f/2f, 0.52f, 0.52f);
		r = new Rect(Scale*r.x, Scale*r.y, Scale*r.width, Scale*r.height);
		if(r.Contains(P)){
			// Only warriors can put an item in the shield slot.
			if(SelectedObj >= 0 && Package[SelectedObj].Type == "Shield" && Classe == "Warrior"){
				tmp = Left;
				tmpPos = Package[SelectedObj].transform.position;
				Left = Package[SelectedObj] as Shield;
				Left.transform.SetParent(transform);
				Left.transform.localPosition = LeftPos;
				Package[SelectedObj] = tmp;
				if(tmp != null){
					Package[SelectedObj].transform.position = tmpPos;
					Package[SelectedObj].transform.SetParent(InventoryMenu.transform);
				}
				Unselect();
			}
			else{
				if(Left != null){
					Unselect();
					Left.FillObjectInfo(ObjectInfo, P, false);
				}
				else{
					Unselect();
				}
			}
			HideTuto(2);
			return true;
		}

		//Boots
		r = new Rect(FootsPos.x - 0.52f/2f, FootsPos.y - 0.52f/2f, 0.52f, 0.52f);
		r = new Rect(Scale*r.x, Scale*r.y, Scale*r.width, Scale*r.height);
		if(r.Contains(P)){
			if(SelectedObj >= 0 && Package[SelectedObj].Type == "Boots"){
				tmp = Foots;
				tmpPos = Package[SelectedObj].transform.position;
				Foots = Package[SelectedObj] as Boots;
				Foots.transform.SetParent(transform);
				Foots.transform.localPosition = FootsPos;
				Package[SelectedObj] = tmp;
				if(tmp != null){
					Package[SelectedObj].transform.position = tmpPos;
					Package[SelectedObj].transform.SetParent(InventoryMenu.transform);
				}
				Unselect();
			}
			else{
				if(Foots != null){
					Unselect();
					Foots.FillObjectInfo(ObjectInfo, P, false);
				}
				else{
					Unselect();
				}
			}
			HideTuto(2);
			return true;
		}

		// Bag cells are measured from InventoryMenu rather than from this object.
		P = Pos - InventoryMenu.transform.position;

		//Package
		for(int j = 0; j < 4; j++){
			for(int i = 0; i < 7; i++){
				N = 4*i + j;

				if(Package.Count <= N)
					break;

				// Empty cells cannot be selected. A click on one falls through to the deselect at
				// the end.
				if(Package[N] == null)
					continue;

				r = new Rect(FirstCase.x + Ecart*j - 0.52f/2f, FirstCase.y - Ecart*i - 0.52f/2f, 0.52f, 0.52f);
				r = new Rect(Scale*r.x, Scale*r.y, Scale*r.width, Scale*r.height);
				if(r.Contains(P)){
					// Selecting a cell frames it, shows the item's details at the click and
					// records its index. The branch for the item's type then marks the slot it
					// fits, shows the worn item there or hides EquippedInfo, and swaps bubble 1
					// for bubble 2. An item the class cannot wear only parks PlaceHere.
					Selected.transform.localPosition = new Vector3(FirstCase.x + Ecart*j, FirstCase.y - Ecart*i);
					Package[N].FillObjectInfo(ObjectInfo, Pos, true);
					SelectedObj = N;
					if(Package[N].Type == "Helmet"){
						PlaceHere.transform.localPosition = HeadPos;
						if(Head != null){
							Head.FillObjectInfo(EquippedInfo, HeadPos, false);
						}
						else{
							EquippedInfo.transform.localPosition = new Vector3(10, 0);
						}
						// Bubble 2 is placed at a fixed offset of (2.04, -0.16) from the marked
						// slot.
						Tutorials[2].transform.localPosition = PlaceHere.transform.localPosition + new Vector3(1.02f*2f, -0.08f*2f, 0);
						HideTuto(1);
						ShowTuto(2);
					}
					else if(Package[N].Type == "Necklace"){ 
						PlaceHere.transform.localPosition = NeckPos;
						if(Neck != null){
							Neck.FillObjectInfo(EquippedInfo, NeckPos, false);
						}
						else{
							EquippedInfo.transform.localPosition = new Vector3(10, 0);
						}
						Tutorials[2].transform.localPosition = PlaceHere.transform.localPosition + new Vector3(1.02f*2f, -0.08f*2f, 0);
						HideTuto(1);
						ShowTuto(2);
					}
					else if(Package[N].Type == "Armor"){ 
						PlaceHere.transform.localPosition = ChestPos;
						if(Chest != null){
							Chest.FillObjectInfo(EquippedInfo, ChestPos, false);
						}
						else{
							EquippedInfo.transform.localPosition = new Vector3(10, 0);
						}
						Tutorials[2].transform.localPosition = PlaceHere.transform.localPosition + new Vector3(1.02f*2f, -0.08f*2f, 0);
						HideTuto(1);
						ShowTuto(2);
					}
					else if((Package[N].Type == "Sword" || Package[N].Type == "Axe") && Classe == "Warrior"){
						PlaceHere.transform.localPosition = RightPos;
						if(Right != null){
							Right.FillObjectInfo(EquippedInfo, RightPos, false);
						}
						else{
							EquippedInfo.transform.localPosition = new Vector3(10, 0);
						}
						Tutorials[2].transform.localPosition = PlaceHere.transform.localPosition + new Vector3(1.02f*2f, -0.08f*2f, 0);
						HideTuto(1);
						ShowTuto(2);
					}
					else if(Package[N].Type == "Bow" && Classe == "Archer"){
						PlaceHere.transform.localPosition = RightPos;
						if(Right != null){
							Right.FillObjectInfo(EquippedInfo, RightPos, false);
						}
						else{
							EquippedInfo.transform.localPosition = new Vector3(10, 0);
						}
						Tutorials[2].transform.localPosition = PlaceHere.transform.localPosition + new Vector3(1.02f*2f, -0.08f*2f, 0);
						HideTuto(1);
						ShowTuto(2);
					}
					else if(Package[N].Type == "Staff" && Classe == "Wizard"){
						PlaceHere.transform.localPosition = RightPos;
						if(Right != null){
							Right.FillObjectInfo(EquippedInfo, RightPos, false);
						}
						else{
							EquippedInfo.transform.localPosition = new Vector3(10, 0);
						}
						Tutorials[2].transform.localPosition = PlaceHere.transform.localPosition + new Vector3(1.02f*2f, -0.08f*2f, 0);
						HideTuto(1);
						ShowTuto(2);
					}
					else if(Package[N].Type == "Shield" && Classe == "Warrior"){
						PlaceHere.transform.localPosition = LeftPos;
						if(Left != null){
							Left.FillObjectInfo(EquippedInfo, LeftPos, false);
						}
						else{
							EquippedInfo.transform.localPosition = new Vector3(10, 0);
						}
						Tutorials[2].transform.localPosition = PlaceHere.transform.localPosition + new Vector3(1.02f*2f, -0.08f*2f, 0);
						HideTuto(1);
						ShowTuto(2);
					}
					else if(Package[N].Type == "Boots"){
						PlaceHere.transform.localPosition = FootsPos;
						if(Foots != null){
							Foots.FillObjectInfo(EquippedInfo, FootsPos, false);
						}
						else{
							EquippedInfo.transform.localPosition = new Vector3(10, 0);
						}
						Tutorials[2].transform.localPosition = PlaceHere.transform.localPosition + new Vector3(1.02f*2f, -0.08f*2f, 0);
						HideTuto(1);
						ShowTuto(2);
					}
					else{
						PlaceHere.transform.localPosition = new Vector3(10, 0);
					}

					return true;
				}
			}
		}

		// The click hit no control: the selection and bubble 2 are cleared, and false tells the
		// caller the click was not handled here.
		Unselect();
		HideTuto(2);
		return false;
	}

	//Déselectionne un objet
	public void Unselect(){
		// Parks both info panels, the cell frame and the slot marker, and clears the selection
		// index. Tutorial bubbles are left as they are.
		ObjectInfo.transform.localPosition = new Vector3(10, 0);
		EquippedInfo.transform.localPosition = new Vector3(10, 0);
		Selected.transform.localPosition = new Vector3(10, 0);
		PlaceHere.transform.localPosition = new Vector3(10, 0);
		SelectedObj = -1;
	}

	//Ouvre l'inventaire
	public void  OpenInventory (){
		// Bubble 1 is offered only when bag cell 0 holds an item.
		if(Package.Count > 0 && Package[0] != null){
			ShowTuto(1);
		}

		transform.position = Vector3.zero;
		// Pause is set to 10 outright, not increased.
		GlobalVars.Pause = 10;
		Opened = true;
		InventoryMenu.transform.localPosition = new Vector3(0.75f, 0);
		SkillsMenu.transform.localPosition = new Vector3(10, 10);
		Unselect();
		Delay++;
	}

	//Ouvre le menu des skills et des caractéristiques
	public void  OpenSkills (){
		// Bubble 0 is offered only while stat points remain. The remaining steps match the
		// skill-page button in ManageClick.
		if(GlobalVars.Sprite.GetCaracPoints() > 0){
			ShowTuto(0);
		}

		transform.position = Vector3.zero;
		GlobalVars.Pause = 10;
		Opened = true;
		SkillTab = 1;
		InventoryMenu.transform.localPosition = new Vector3(10, 10);
		SkillsMenu.transform.localPosition = new Vector3(0.75f, 0);
		for(int i = 0; i < 8; i++){
			Capacities[i].transform.localPosition = new Vector3(10, 10);
		}
		for(int i = 0; i < 4; i++){
			SkillTabUps[i].transform.localPosition = new Vector3(0, 10);
		}
		SkillTabUps[0].transform.localPosition = SkillTabs[0].transform.localPosition;
		setDescCapa(1);
		setDescCapa(2);
		Unselect();
		Delay++;
	}

	//Ferme l'inventaire
	public void  Close (){
		// Hides bubble 0 and asks GlobalVars.GameUI to show its own bubble 1. Close does not touch
		// GlobalVars.Pause; the close button lowers it before calling here. UpdateAnimators runs
		// here, as after every other equipment change in this class, and RePlay follows.
		HideTuto(0);
		GlobalVars.GameUI.ShowTuto(1);
		transform.position = new Vector3(10, 0);
		Opened = false;
		Unselect();
		GlobalVars.Sprite.UpdateAnimators();
		GlobalVars.Sprite.RePlay();
	}

	//Ramasse un objet au sol
	public void  PickUp (Dropped Dropped){
		// The item goes into the first null cell, or is appended when there is none. With the bag
		// at 28 cells the method returns early, and the item stays on the ground untouched.
		int Pos = Package.Count;
		for(int i = 0; i < Package.Count; i++){
			if(Package[i] == null){
				Pos = i;
				break;
			}
		}

		if(Pos >= 28)
			return ;

		Dropped.SetFloor(false);
		int X = Pos%4;
		int Y = (int)Math.Floor((double)Pos/4);
		float x = FirstCase.x + Ecart*X;
		float y = FirstCase.y - Ecart*Y;
		// Passing false keeps the local values, so the local position set next lands the item
		// exactly on its grid cell.
		Dropped.transform.SetParent(InventoryMenu.transform, false);
		Dropped.transform.localPosition = new Vector3(x, y);
		Dropped.GetComponent<SpriteRenderer>().sortingLayerName = "Menus";
		Dropped.GetComponent<SpriteRenderer>().sortingOrder = 15;
		if(Pos == Package.Count)
			Package.Add(Dropped.GetComponent<Dropped>());
		else
			Package[Pos] = Dropped.GetComponent<Dropped>();

		// The item is removed by reference from the stage's list of ground items, so it stops
		// being handled as a ground item.
		List<Dropped> DroppedListBuf = GlobalVars.Stage.GetDroppedList();
		for(int i = 0; i < DroppedListBuf.Count; i++){
			if(DroppedListBuf[i] == Dropped){
				DroppedListBuf.RemoveAt(i);
				break;
			}
		}
	}

	//Jette un objet dans la poubelle
	public void  Remove (int Pos){
		// The cell is nulled rather than removed, so the items after it keep their indices.
		DestroyImmediate(Package[Pos].gameObject);
		Package[Pos] = null;
		Unselect();
	}

	//Ajoute un objet à l'inventaire
	public void Add(Dropped Object){
		Dropped Drop;

		// Same cell search and 28-cell limit as PickUp.
		int Pos = Package.Count;
		for(int i = 0; i < Package.Count; i++){
			if(Package[i] == null){
				Pos = i;
				break;
			}
		}

		if(Pos >= 28)
			return ;

		string Dir = string.Empty;
		int rare = Object.GetRare();
		int aspect = Object.GetAspect();
		// Sprite index: 5 per rarity step plus the aspect, where aspects above 6 drop by 6; rarity
		// 3 always uses index 16. Example: rarity 1 and aspect 8 give 5 + 2 = 7.
		int num = 5*rare + (aspect > 6 ? aspect - 6 : aspect);
		if(rare == 3)
			num = 16;

		if(Object.Type == "Armor")
			Dir = "Equipements/Armors";
		else if(Object.Type == "Axe")
			Dir = "Equipements/Axes";
		else if(Object.Type == "Boots")
			Dir = "Equipements/Boots";
		else if(Object.Type == "Bow")
			Dir = "Equipements/Bows";
		else if(Object.Type == "Helmet")
			Dir = "Equipements/Helmets";
		else if(Object.Type == "Necklace")
			Dir = "Equipements/Necklaces";
		else if(Object.Type == "Shield")
			Dir = "Equipements/Shields";
		else if(Object.Type == "Staff")
			Dir = "Equipements/Staffs";
		else if(Object.Type == "Sword")
			Dir = "Equipements/Swords";

		// The item type picks the sprite folder. The loaded array must hold more than num entries.
		UnityEngine.Object[] objs = Resources.LoadAll(Dir);
		UnityEngine.Sprite Sprite = objs[num] as UnityEngine.Sprite;
		GameObject GameObj = new GameObject();
		SpriteRenderer Render = GameObj.AddComponent<SpriteRenderer>();
		Render.sprite = Sprite;

		// Swords, axes, bows and staffs all get the Arme component.
		if(Object.Type == "Armor")
			Drop = GameObj.AddComponent<Armor>();
		else if(Object.Type == "Boots")
			Drop = GameObj.AddComponent<Boots>();
		else if(Object.Type == "Helmet")
			Drop = GameObj.AddComponent<Helmet>();
		else if(Object.Type == "Necklace")
			Drop = GameObj.AddComponent<Necklace>();
		else if(Object.Type == "Shield")
			Drop = GameObj.AddComponent<Shield>();
		else
			Drop = GameObj.AddComponent<Arme>();

		// Copy moves the source item's data onto the new object. Unlike PickUp, the source object
		// and the stage's list are left alone.
		Drop.Copy(Object);

		Drop.SetFloor(false);
		int X = Pos%4;
		int Y = (int)Math.Floor((double)Pos/4);
		float x = FirstCase.x + Ecart*X;
		float y = FirstCase.y - Ecart*Y;
		Drop.transform.SetParent(InventoryMenu.transform, false);
		Drop.transform.localPosition = new Vector3(x, y);
		Render.sortingLayerName = "Menus";
		Render.sortingOrder = 15;
		if(Pos == Package.Count)
			Package.Add(Drop.GetComponent<Dropped>());
		else
			Package[Pos] = Drop.GetComponent<Dropped>();
	}

	public bool IsFull(){
		// Fewer than 28 entries always leaves room. At 28 the bag is full only if no cell is null.
		if(Package.Count < 28)
			return false;

		for(int i = 0; i < Package.Count; i++){
			if(Package[i] == null)
				return false;
		}

		return true;
	}

	public float Degats(){
		// Reads Right without a null check, so a weapon must be worn.
		return Right.Degats();
	}

	private void setDescCapa(int num){
		// CapaBonus is a whole number: base intelligence divided by 8 and floored, without gear
		// bonus. Example: 20 intelligence gives 2.
		float CapaBonus = (int)Math.Floor(GlobalVars.Sprite.GetIntelligence()/8f);
		float Cost = 0f;
		float PowerInc = 0f;
		string Desc = "N/A";
		string Next = string.Empty;
		string Titre = string.Empty;
		float PowerUp = 0f;
		int Level = GlobalVars.Sprite.GetLevel();
		// num runs from 1 to 8. Odd numbers fill the upper panel and even numbers the lower one,
		// and Spells[num-1] is the current level. Desc stays "N/A" at level 0, while Next always
		// previews the following level.
		List<int> Spells = GlobalVars.Sprite.GetSpells();
		
		if(num == 1){
			if(GlobalVars.Sprite.Classe == "Wizard"){
				Titre = "Fire Ball";
				// Example for a wizard at level 3 with 20 intelligence: cost max(6 - 1.5, 3) = 4.5
				// and damage 2 + 3 + 2 = 7; the next level shows +9 and a cost of 4.
				Cost = Math.Max(6 - 0.5f*Spells[num-1], 3f);
				PowerInc = 2 + Spells[num-1] + CapaBonus;
				if(Spells[num-1] > 0){
					Desc = "Add fire damage: +" + PowerInc + " fire\n";
					Desc += "cost: " + Cost;
				}
				Next = "Add fire damage: +" + (PowerInc + 2) + " fire\n";
				Next += "cost: " + Math.Max(Cost - 0.5f, 3f);
			}
			else if(GlobalVars.Sprite.Classe == "Warrior"){
				Titre = "Fire Sword";
				Cost = Math.Max(5 - 0.2f*Spells[num-1], 3f);
				PowerInc = 2*Spells[num-1] + CapaBonus;
				if(Spells[num-1] > 0){
					Desc = "Add fire damage: +" + PowerInc + " fire\n";
					Desc += "cost: " + Cost;
				}
				Next = "Add fire damage: +" + (PowerInc + 2) + " fire\n";
				Next += "cost: " + Math.Max(Cost - 0.2f, 3f);
			}
			else if(GlobalVars.Sprite.Classe == "Archer"){
				Titre = "Fire Arrow";
				Cost = Math.Max(3 - 0.5f*Spells[num-1], 1f);
				PowerInc = 2*Spells[num-1] + CapaBonus;
				if(Spells[num-1] > 0){
					Desc = "Damage: bow + " + PowerInc + " fire\n";
					Desc += "cost: " + Cost;
				}
				Next = "Damage: bow + " + (PowerInc + 2) + " fire\n";
				Next += "cost: " + Math.Max(Cost - 0.5f, 1f);
			}

			// Tab 1 has no level requirement, so the requirement text is cleared and the icon is
			// not dimmed.
			Capacities[num-1].transform.localPosition = new Vector3(0.58f, 1.37f);
			Req1.text = "";
			Desc1.text = Desc;
			Next1.text = Next;
			Titre1.text = Titre;
			Level1.text = "Level " + Spells[num-1] + "\n" + "Next:";
		}
		else if(num == 2){
			if(GlobalVars.Sprite.Classe == "Wizard"){
				Titre = "Ice Ball";
				Cost = Math.Max(8 - 0.5f*Spells[num-1], 4f);
				PowerInc = 1.5f*Spells[num-1] + CapaBonus;
				if(Spells[num-1] > 0){
					Desc = "Add ice damage: +" + PowerInc + " ice\n";
					Desc += "cost: " + Cost;
				}
				Next = "Add ice damage: +" + (PowerInc + 1.5f) + " ice\n";
				Next += "cost: " + Math.Max(Cost - 0.5f, 4f);
			}
			else if(GlobalVars.Sprite.Classe == "Warrior"){
				Titre = "Charge";
				Cost = 9;
				// Charge damage rises 25% per level. Example: level 2 gives +125% and the next
				// level +150%.
				PowerUp = 75 + 25*Spells[num-1];
				if(Spells[num-1] > 0){
					Desc = "Charge an enemy\n";
					Desc += "Damage +" + PowerUp + "% - cost: " + Cost;
				}
				Next = "Charge an enemy\n";
				Next += "Damage +" + (PowerUp + 25) + "% - cost: " + Cost;
			}
			else if(GlobalVars.Sprite.Classe == "Archer"){
				Titre = "Ice Arrow";
				Cost = Math.Max(3 - 0.5f*Spells[1], 1f);
				PowerInc = 1.5f*Spells[num-1] + CapaBonus;
				if(Spells[num-1] > 0){
					Desc = "Damage: bow + " + PowerInc + " ice\n";
					Desc += "cost: " + Cost;
				}
				Next = "Damage: bow + " + (PowerInc + 1.5f) + " ice\n";
				Next += "cost: " + Math.Max(Cost - 0.5f, 1f);
			}
			
			Capacities[num-1].transform.localPosition = new Vector3(0.58f, -0.21f);
			Req2.text = "";
			Desc2.text = Desc;
			Next2.text = Next;
			Titre2.text = Titre;
			Level2.text = "Level " + Spells[num-1] + "\n" + "Next:";
		}
		else if(num == 3){
			if(GlobalVars.Sprite.Classe == "Wizard"){
				Titre = "Magic Up";
				PowerUp = 20 + 5*Spells[num-1];
				if(Spells[num-1] > 0){
					Desc = "Increase the power of spells\n";
					Desc += "by " + PowerUp + "% when activated";
				}
				Next = "Increase the power of spells\n";
				Next += "by " + (PowerUp+5) + "% when activated";
			}
			else if(GlobalVars.Sprite.Classe == "Warrior"){
				Titre = "Mana Ball";
				// Mana Ball cost is cut to a whole number. Example: level 1 gives 5.5, shown as 5.
				// The damage bonus stays 0 below level 3 and then adds 6 per level above 2, so
				// level 4 gives 12 and the next level 18.
				Cost = (int)Math.Max(6 - 0.5f*Spells[num-1], 3f);
				PowerUp = Spells[num-1] < 3 ? 0 : 6*(Spells[num-1]-2);
				if(Spells[num-1] > 0){
					Desc = "Throw mana ball Dmg +" + PowerUp + "%\n";
					Desc += "cost: " + Cost;
				}
				PowerUp = Spells[num-1] < 2 ? 0 : 6*(Spells[num-1]-1);
				Next = "Throw mana ball Dmg +" + PowerUp + "%\n";
				Next += "cost: " + Math.Max(Cost - 0.5f, 3f);
			}
			else if(GlobalVars.Sprite.Classe == "Archer"){
				Titre = "Multi Arrow";
				Cost = 4;
				// Arrows are 2*level + 1, capped at 5. Example: level 1 gives 3 arrows and level 2
				// gives 5.
				PowerInc = Math.Min(2*Spells[num-1] + 1, 5);
				PowerUp = Spells[num-1] < 3 ? 0 : 6*(Spells[num-1]-2);
				if(Spells[num-1] > 0){
					Desc = PowerInc + " arrows - damage +" + PowerUp + "%\n";
					Desc += "cost: " + Cost;
				}
				PowerInc = Math.Min(PowerInc + 2, 5);
				PowerUp = Spells[num-1] < 2 ? 0 : 6*(Spells[num-1]-1);
				Next = PowerInc + " arrows - damage +" + PowerUp + "%\n";
				Next += "cost: " + Cost;
			}

			Level1.text = "Level " + Spells[num-1] + "\n" + "Next:";
			Capacities[num-1].transform.localPosition = new Vector3(0.58f, 1.37f);
			// Tab 2 skills need hero level 4. Below it the icon drops to alpha 0.2 and the
			// requirement is shown, even though the skill text is filled in.
			if(Level < 4){
				Req1.text = "Requires Level 4";
				Capacities[num-1].GetComponent<SpriteRenderer>().material.color = new Color(1, 1, 1, 0.2f);
			}
			else{
				Req1.text = "";
				Capacities[num-1].GetComponent<SpriteRenderer>().material.color = new Color(1, 1, 1, 1);
			}
			Desc1.text = Desc;
			Next1.text = Next;
			Titre1.text = Titre;
		}
		else if(num == 4){
			if(GlobalVars.Sprite.Classe == "Wizard"){
				Titre = "Fire Wave";
				// Fire Wave cost grows by 6 per level, so the next-level preview adds 6.
				Cost = 24 + 6*Spells[num-1];
				PowerInc = 2 + Spells[num-1] + CapaBonus;
				if(Spells[num-1] > 0){
					Desc = "Add fire damage: +" + PowerInc + " fire\n";
					Desc += "cost: " + Cost;
				}
				Next = "Add fire damage: +" + (PowerInc + 2) + " fire\n";
				Next += "cost: " + (Cost + 6);
			}
			else if(GlobalVars.Sprite.Classe == "Warrior"){
				Titre = "Power Up";
				PowerUp = 20 + 5*Spells[num-1];
				if(Spells[num-1] > 0){
					Desc = "Increase your damage by\n";
					Desc += "" + PowerUp + "% when activated";
				}
				Next = "Increase your damage by\n";
				Next += "" + (PowerUp + 5) + "% when activated";
			}
			else if(GlobalVars.Sprite.Classe == "Archer"){
				Titre = "Pierce Arrow";
				Cost = 12 + 3*Spells[num-1];
				PowerUp = 50 + 25*Spells[num-1];
				if(Spells[num-1] > 0){
					Desc = "Arrow that passes through\n";
					Desc += "enemies\n";
					Desc += "dmg +" + PowerUp + "% - cost: " + Cost;
				}
				Next = "Arrow that passes through\n";
				Next += "enemies\n";
				Next += "dmg +" + (PowerUp + 25) + "% - cost: " + (Cost + 3);
			}

			Capacities[num-1].transform.localPosition = new Vector3(0.58f, -0.21f);
			if(Level < 4){
				Req2.text = "Requires Level 4";
				Capacities[num-1].GetComponent<SpriteRenderer>().material.color = new Color(1, 1, 1, 0.2f);
			}
			else{
				Req2.text = "";
				Capacities[num-1].GetComponent<SpriteRenderer>().material.color = new Color(1, 1, 1, 1);
			}
			Desc2.text = Desc;
			Next2.text = Next;
			Titre2.text = Titre;
			Level2.text = "Level " + Spells[num-1] + "\n" + "Next:";
		}
		else if(num == 5){
			if(GlobalVars.Sprite.Classe == "Wizard"){
				Titre = "Lightning";
				Cost = 24 + 6*Spells[num-1];
				// The Lightning bonus starts after level 4. Desc uses level-4 steps and Next uses
				// level-3 steps, so the preview shows one more step.
				PowerUp = Spells[num-1] < 5 ? 0 : 6*(Spells[num-1]-4);
				if(Spells[num-1] > 0){
					Desc = "8 lightnings - damage +" + PowerUp + "%\n";
					Desc += "cost: " + Cost;
				}
				PowerUp = Spells[num-1] < 4 ? 0 : 6*(Spells[num-1]-3);
				Next = "8 lightnings - damage +" + PowerUp + "%\n";
				Next += "cost: " + (Cost + 6);
			}
			else if(GlobalVars.Sprite.Classe == "Warrior"){
				Titre = "Zeal";
				Cost = 4;
				// Zeal strikes are level + 1, capped at 5. The damage bonus follows the same
				// thresholds as Lightning.
				PowerInc = Math.Min(Spells[num-1] + 1, 5);
				PowerUp = Spells[num-1] < 5 ? 0 : 6*(Spells[num-1]-4);
				if(Spells[num-1] > 0){
					Desc = PowerInc + " strikes - damage +" + PowerUp + "%\n";
					Desc += "sword only - cost: " + Cost;
				}
				PowerInc = Math.Min(Spells[num-1] + 2, 5);
				PowerUp = Spells[num-1] < 4 ? 0 : 6*(Spells[num-1]-3);
				Next = PowerInc + " strikes - damage +" + PowerUp + "%\n";
				Next += "sword only - cost: " + Cost;
			}
			else if(GlobalVars.Sprite.Classe == "Archer"){
				Titre = "Ring Arrow";
				Cost = 12 + Spells[num-1];
				PowerUp = 70 + 2*Spells[num-1];
				if(Spells[num-1] > 0){
					Desc = "Send 24 arrows around you\n";
					Desc += PowerUp + "% damage - cost: " + Cost;
				}
				Next = "Send 24 arrows around you\n";
				Next += "" + (PowerUp + 2) + "% damage - cost: " + (Cost + 1);
			}

			Capacities[num-1].transform.localPosition = new Vector3(0.58f, 1.37f);
			// Tab 3 skills need level 8, with the same dimming as tab 2.
			if(Level < 8){
				Req1.text = "Requires Level 8";
				Capacities[num-1].GetComponent<SpriteRenderer>().material.color = new Color(1, 1, 1, 0.2f);
			}
			else{
				Req1.text = "";
				Capacities[num-1].GetComponent<SpriteRenderer>().material.color = new Color(1, 1, 1, 1);
			}
			Desc1.text = Desc;
			Next1.text = Next;
			Titre1.text = Titre;
			Level1.text = "Level " + Spells[num-1] + "\n" + "Next:";
		}
		else if(num == 6){
			if(GlobalVars.Sprite.Classe == "Wizard"){
				Titre = "Ice Ring";
				Cost = 24 + 6*Spells[num-1];
				PowerUp = Spells[num-1] < 5 ? 0 : 6*(Spells[num-1]-4);
				if(Spells[num-1] > 0){
					Desc = "Ice damage +" + PowerUp + "%\n";
					Desc += "cost: " + Cost;
				}
				PowerUp = Spells[num-1] < 4 ? 0 : 6*(Spells[num-1]-3);
				Next = "Ice damage: +" + PowerUp + "%\n";
				Next += "cost: " + (Cost + 6);
			}
			else if(GlobalVars.Sprite.Classe == "Warrior"){
				Titre = "Jump";
				Cost = 12;
				PowerInc = 6*Spells[num-1];
				if(Spells[num-1] > 0){
					Desc = "Jump and hits all the\n";
					Desc += "monsters around\n";
					Desc += "dmg +" + PowerInc + "% - cost: " + Cost;
				}
				Next = "Jump and hits all the\n";
				Next += "monsters around\n";
				Next += "dmg +" + (PowerInc + 6) + "% - cost: " + Cost;
			}
			else if(GlobalVars.Sprite.Classe == "Archer"){
				Titre = "Power Up";
				PowerUp = 20 + 5*Spells[num-1];
				if(Spells[num-1] > 0){
					Desc = "Increase your damage by\n";
					Desc += "" + PowerUp + "% when activated";
				}
				Next = "Increase your damage by\n";
				Next += "" + (PowerUp + 5) + "% when activated";
			}

			Capacities[num-1].transform.localPosition = new Vector3(0.58f, -0.21f);
			if(Level < 8){
				Req2.text = "Requires Level 8";
				Capacities[num-1].GetComponent<SpriteRenderer>().material.color = new Color(1, 1, 1, 0.2f);
			}
			else{
				Req2.text = "";
				Capacities[num-1].GetComponent<SpriteRenderer>().material.color = new Color(1, 1, 1, 1);
			}
			Desc2.text = Desc;
			Next2.text = Next;
			Titre2.text = Titre;
			Level2.text = "Level " + Spells[num-1] + "\n" + "Next:";
		}
		else if(num == 7){
			if(GlobalVars.Sprite.Classe == "Wizard"){
				Titre = "Healing";
				// Healing cost drops 1 per level down to 12, and the restored share rises 5% per
				// level up to 100%. Example: level 4 costs 20 and heals 40%.
				Cost = Math.Max(24 - Spells[num-1], 12);
				PowerInc = Math.Min(20 + 5*Spells[num-1], 100);
				if(Spells[num-1] > 0){
					Desc = "Restore " + PowerInc + "% of the hero's\n";
					Desc += "life - cost: " + Cost;
				}
				Next = "Restore " + Math.Min(PowerInc + 5, 100) + "% of the hero's\n";
				Next += "life - cost: " + Math.Max(Cost - 1, 12);
			}
			else if(GlobalVars.Sprite.Classe == "Warrior"){
				Titre = "Mana Shield";
				PowerUp = 25 + 5*Spells[num-1];
				if(Spells[num-1] > 0){
					Desc = "Transfer " + PowerUp + "% of the damage\n";
					Desc += "taken to the mana when\n";
					Desc += "activated";
				}
				// Next is capped at 100% here; Desc is not capped.
				Next = "Transfer " + Math.Min(100, PowerUp + 5) + "% of the damage\n";
				Next += "taken to the mana when\n";
				Next += "activated";
			}
			else if(GlobalVars.Sprite.Classe == "Archer"){
				Titre = "Mana Leech";
				// The leech share is 5% per level plus 5%. Example: level 1 converts 10% and the
				// next level 15%.
				PowerUp = 5*(Spells[num-1]+1);
				if(Spells[num-1] > 0){
					Desc = "Each strike converts " + PowerUp + "%\n";
					Desc += "of the degats into mana\n";
					Desc += "when activated";
				}
				Next = "Each strike converts " + (PowerUp+5) + "%\n";
				Next += "of the degats into mana\n";
				Next += "when activated";
			}

			Capacities[num-1].transform.localPosition = new Vector3(0.58f, 1.37f);
			// Tab 4 skills need level 12.
			if(Level < 12){
				Req1.text = "Requires Level 12";
				Capacities[num-1].GetComponent<SpriteRenderer>().material.color = new Color(1, 1, 1, 0.2f);
			}
			else{
				Req1.text = "";
				Capacities[num-1].GetComponent<SpriteRenderer>().material.color = new Color(1, 1, 1, 1);
			}
			Desc1.text = Desc;
			Next1.text = Next;
			Titre1.text = Titre;
			Level1.text = "Level " + Spells[num-1] + "\n" + "Next:";
		}
		else if(num == 8){
			if(GlobalVars.Sprite.Classe == "Wizard"){
				Titre = "Mana Leech";
				PowerUp = 5*(Spells[num-1]+1);
				if(Spells[num-1] > 0){
					Desc = "Each strike converts " + PowerUp + "%\n";
					Desc += "of the degats into mana\n";
					Desc += "when activated";
				}
				Next = "Each strike converts " + (PowerUp+5) + "%\n";
				Next += "of the degats into mana\n";
				Next += "when activated";
			}
			else if(GlobalVars.Sprite.Classe == "Warrior"){
				Titre = "Life Leech";
				PowerUp = 5*(Spells[num-1]+1);
				if(Spells[num-1] > 0){
					Desc = "Each strike converts " + PowerUp + "%\n";
					Desc += "of the degats into life\n";
					Desc += "when activated";
				}
				Next = "Each strike converts " + (PowerUp+5) + "%\n";
				Next += "of the degats into life\n";
				Next += "when activated";
			}
			else if(GlobalVars.Sprite.Classe == "Archer"){
				Titre = "Life Leech";
				PowerUp = 5*(Spells[num-1]+1);
				if(Spells[num-1] > 0){
					Desc = "Each strike converts " + PowerUp + "%\n";
					Desc += "of the degats into life\n";
					Desc += "when activated";
				}
				Next = "Each strike converts " + (PowerUp+5) + "%\n";
				Next += "of the degats into life\n";
				Next += "when activated";
			}

			Capacities[num-1].transform.localPosition = new Vector3(0.58f, -0.21f);
			if(Level < 12){
				Req2.text = "Requires Level 12";
				Capacities[num-1].GetComponent<SpriteRenderer>().material.color = new Color(1, 1, 1, 0.2f);
			}
			else{
				Req2.text = "";
				Capacities[num-1].GetComponent<SpriteRenderer>().material.color = new Color(1, 1, 1, 1);
			}
			Desc2.text = Desc;
			Next2.text = Next;
			Titre2.text = Titre;
			Level2.text = "Level " + Spells[num-1] + "\n" + "Next:";
		}
	}

	public void ShowTuto(int Index){
		// A dismissed bubble never returns, even when its condition holds again.
		if(!TutoState[Index]){
			Tutorials[Index].SetActive(true);
		}
	}

	public void HideTuto(int Index){
		// The bubble is marked dismissed only if it was visible. Hiding a bubble never shown does
		// not use it up.
		if(Tutorials[Index].activeSelf){
			Tutorials[Index].SetActive(false);
			TutoState[Index] = true;
		}
	}

	/// <summary>
	/// num counts from 0, unlike setDescCapa, and the names match that method's titles. An unknown
	/// class or index gives an empty string.
	/// </summary>
	public string GetSkillName(int num){
		string Name = string.Empty;

		if(GlobalVars.Sprite.Classe == "Wizard"){
			if(num == 0){
				Name = "Fire Ball";
			}
			else if(num == 1){
				Name = "Ice Ball";
			}
			else if(num == 2){
				Name = "Magic Up";
			}
			else if(num == 3){
				Name = "Fire Wave";
			}
			else if(num == 4){
				Name = "Lightning";
			}
			else if(num == 5){
				Name = "Ice Ring";
			}
			else if(num == 6){
				Name = "Healing";
			}
			else if(num == 7){
				Name = "Mana Leech";
			}
		}
		else if(GlobalVars.Sprite.Classe == "Warrior"){
			if(num == 0){
				Name = "Fire Sword";
			}
			else if(num == 1){
				Name = "Charge";
			}
			else if(num == 2){
				Name = "Mana Ball";
			}
			else if(num == 3){
				Name = "Power Up";
			}
			else if(num == 4){
				Name = "Zeal";
			}
			else if(num == 5){
				Name = "Jump";
			}
			else if(num == 6){
				Name = "Mana Shield";
			}
			else if(num == 7){
				Name = "Life Leech";
			}
		}
		else if(GlobalVars.Sprite.Classe == "Archer"){
			if(num == 0){
				Name = "Fire Arrow";
			}
			else if(num == 1){
				Name = "Ice Arrow";
			}
			else if(num == 2){
				Name = "Multi Arrow";
			}
			else if(num == 3){
				Name = "Pierce Arrow";
			}
			else if(num == 4){
				Name = "Ring Arrow";
			}
			else if(num == 5){
				Name = "Power Up";
			}
			else if(num == 6){
				Name = "Mana Leech";
			}
			else if(num == 7){
				Name = "Life Leech";
			}
		}

		return Name;
	}

	public string GetArmeType(){
		string Type = string.Empty;
		if(Right != null){
			Type = Right.GetTypeStr();
		}
		return Type;
	}

	public int GetCadence(){
		// Without a weapon the cadence is 0, which Update's delay floor then lifts to 1.
		int Cadence = 0;
		if(Right != null){
			Cadence = Right.GetCadence();
		}
		return Cadence;
	}

	/// <summary>
	/// Strength, intelligence, dexterity, vitality and experience bonuses add up all six slots. The
	/// other getters below use only the slots they name.
	/// </summary>
	public int GetBonusStr(){
		int Bonus = 0;
		if(Head != null){
			Bonus += Head.GetBonusStr();
		}
		if(Neck != null){
			Bonus += Neck.GetBonusStr();
		}
		if(Chest != null){
			Bonus += Chest.GetBonusStr();
		}
		if(Right != null){
			Bonus += Right.GetBonusStr();
		}
		if(Left != null){
			Bonus += Left.GetBonusStr();
		}
		if(Foots != null){
			Bonus += Foots.GetBonusStr();
		}
		return Bonus;
	}

	public int GetBonusInt(){
		int Bonus = 0;
		if(Head != null){
			Bonus += Head.GetBonusInt();
		}
		if(Neck != null){
			Bonus += Neck.GetBonusInt();
		}
		if(Chest != null){
			Bonus += Chest.GetBonusInt();
		}
		if(Right != null){
			Bonus += Right.GetBonusInt();
		}
		if(Left != null){
			Bonus += Left.GetBonusInt();
		}
		if(Foots != null){
			Bonus += Foots.GetBonusInt();
		}
		return Bonus;
	}

	public int GetBonusDex(){
		int Bonus = 0;
		if(Head != null){
			Bonus += Head.GetBonusDex();
		}
		if(Neck != null){
			Bonus += Neck.GetBonusDex();
		}
		if(Chest != null){
			Bonus += Chest.GetBonusDex();
		}
		if(Right != null){
			Bonus += Right.GetBonusDex();
		}
		if(Left != null){
			Bonus += Left.GetBonusDex();
		}
		if(Foots != null){
			Bonus += Foots.GetBonusDex();
		}
		return Bonus;
	}

	public int GetBonusVit(){
		int Bonus = 0;
		if(Head != null){
			Bonus += Head.GetBonusVit();
		}
		if(Neck != null){
			Bonus += Neck.GetBonusVit();
		}
		if(Chest != null){
			Bonus += Chest.GetBonusVit();
		}
		if(Right != null){
			Bonus += Right.GetBonusVit();
		}
		if(Left != null){
			Bonus += Left.GetBonusVit();
		}
		if(Foots != null){
			Bonus += Foots.GetBonusVit();
		}
		return Bonus;
	}

	public int GetBonusAtt(){
		// Attack, speed, life steal and mana steal bonuses come only from the necklace and the
		// weapon.
		int Bonus = 0;

		if(Neck != null){
			Bonus += Neck.GetBonusAtt();
		}
		if(Right != null){
			Bonus += Right.GetBonusAtt();
		}

		return Bonus;
	}

	public int[] GetBonusSkill(){
		// Element-wise sum of the 8-entry skill bonus arrays of the necklace and the weapon. Each
		// array must hold at least 8 entries; with neither item worn the result is all zeros.
		int[] Bonus = new int[8];
		
		if(Neck != null){
			int[] BonusBuf = Neck.GetBonusSkill();
			for(int i = 0; i < 8; i++){
				Bonus[i] += BonusBuf[i];
			}
		}
		if(Right != null){
			int[] BonusBuf = Right.GetBonusSkill();
			for(int i = 0; i < 8; i++){
				Bonus[i] += BonusBuf[i];
			}
		}
		return Bonus;
	}

	public int GetBonusDef(){
		// Defense, resistance and dodge bonuses skip the weapon.
		int Bonus = 0;
		if(Head != null){
			Bonus += Head.GetBonusDef();
		}
		if(Neck != null){
			Bonus += Neck.GetBonusDef();
		}
		if(Chest != null){
			Bonus += Chest.GetBonusDef();
		}
		if(Left != null){
			Bonus += Left.GetBonusDef();
		}
		if(Foots != null){
			Bonus += Foots.GetBonusDef();
		}
		return Bonus;
	}

	public int GetTotalDef(){
		// Base defense of the helmet, armor, shield and boots, plus the defense bonus, which also
		// counts the necklace.
		int Defense = 0;
		if(Head != null){
			Defense += Head.GetDefense();
		}
		if(Chest != null){
			Defense += Chest.GetDefense();
		}
		if(Left != null){
			Defense += Left.GetDefense();
		}
		if(Foots != null){
			Defense += Foots.GetDefense();
		}
		Defense += GetBonusDef();
		return Defense;
	}

	public int GetBonusFire(){
		int Bonus = 0;
		if(Head != null){
			Bonus += Head.GetBonusFire();
		}
		if(Neck != null){
			Bonus += Neck.GetBonusFire();
		}
		if(Chest != null){
			Bonus += Chest.GetBonusFire();
		}
		if(Left != null){
			Bonus += Left.GetBonusFire();
		}
		if(Foots != null){
			Bonus += Foots.GetBonusFire();
		}
		return Bonus;
	}

	public int GetBonusIce(){
		int Bonus = 0;
		if(Head != null){
			Bonus += Head.GetBonusIce();
		}
		if(Neck != null){
			Bonus += Neck.GetBonusIce();
		}
		if(Chest != null){
			Bonus += Chest.GetBonusIce();
		}
		if(Left != null){
			Bonus += Left.GetBonusIce();
		}
		if(Foots != null){
			Bonus += Foots.GetBonusIce();
		}
		return Bonus;
	}

	public int GetBonusPoison(){
		int Bonus = 0;
		if(Head != null){
			Bonus += Head.GetBonusPoison();
		}
		if(Neck != null){
			Bonus += Neck.GetBonusPoison();
		}
		if(Chest != null){
			Bonus += Chest.GetBonusPoison();
		}
		if(Left != null){
			Bonus += Left.GetBonusPoison();
		}
		if(Foots != null){
			Bonus += Foots.GetBonusPoison();
		}
		return Bonus;
	}

	public int GetBonusLightning(){
		int Bonus = 0;
		if(Head != null){
			Bonus += Head.GetBonusLightning();
		}
		if(Neck != null){
			Bonus += Neck.GetBonusLightning();
		}
		if(Chest != null){
			Bonus += Chest.GetBonusLightning();
		}
		if(Left != null){
			Bonus += Left.GetBonusLightning();
		}
		if(Foots != null){
			Bonus += Foots.GetBonusLightning();
		}
		return Bonus;
	}

	public int GetBonusSpeed(){
		int Bonus = 0;
		if(Neck != null){
			Bonus += Neck.GetBonusSpeed();
		}
		if(Right != null){
			Bonus += Right.GetBonusSpeed();
		}
		return Bonus;
	}

	public int GetBonusEsq(){
		int Bonus = 0;
		if(Head != null){
			Bonus += Head.GetBonusEsq();
		}
		if(Neck != null){
			Bonus += Neck.GetBonusEsq();
		}
		if(Chest != null){
			Bonus += Chest.GetBonusEsq();
		}
		if(Left != null){
			Bonus += Left.GetBonusEsq();
		}
		if(Foots != null){
			Bonus += Foots.GetBonusEsq();
		}
		return Bonus;
	}

	public int GetBonusExp(){
		int Bonus = 0;
		if(Head != null){
			Bonus += Head.GetBonusExp();
		}
		if(Neck != null){
			Bonus += Neck.GetBonusExp();
		}
		if(Chest != null){
			Bonus += Chest.GetBonusExp();
		}
		if(Right != null){
			Bonus += Right.GetBonusExp();
		}
		if(Left != null){
			Bonus += Left.GetBonusExp();
		}
		if(Foots != null){
			Bonus += Foots.GetBonusExp();
		}
		return Bonus;
	}

	public int GetBonusMagic(){
		int Bonus = 0;
		if(Right != null){
			Bonus += Right.GetBonusMagic();
		}
		return Bonus;
	}

	public int GetMagicType(){
		int MagicType = 0;
		if(Right != null){
			MagicType = Right.GetMagicType();
		}
		return MagicType;
	}

	public int GetVolLife(){
		int Bonus = 0;
		if(Neck != null){
			Bonus += Neck.GetVolLife();
		}
		if(Right != null){
			Bonus += Right.GetVolLife();
		}
		return Bonus;
	}

	public int GetVolMana(){
		int Bonus = 0;
		if(Neck != null){
			Bonus += Neck.GetVolMana();
		}
		if(Right != null){
			Bonus += Right.GetVolMana();
		}
		return Bonus;
	}

	public int GetDegatMax(){
		int Degat = 0;
		if(Right != null){
			Degat = Right.GetDegatMax();
		}
		return Degat;
	}

	public int GetDegatMin(){
		int Degat = 0;
		if(Right != null){
			Degat = Right.GetDegatMin();
		}
		return Degat;
	}

	public List<Dropped> GetPackage(){
		// The live list itself is returned, so changes made by the caller change the bag.
		return Package;
	}

	public int GetAspect(string Part){
		// Accepted parts are "Right", "Head", "Left", "Foots", "Neck" and "Chest". An empty slot
		// or unknown part gives 0.
		int Aspect = 0;
		if(Part == "Right" && Right != null){
			Aspect = Right.GetAspect();
		}
		else if(Part == "Head" && Head != null){
			Aspect = Head.GetAspect();
		}
		else if(Part == "Left" && Left != null){
			Aspect = Left.GetAspect();
		}
		else if(Part == "Foots" && Foots != null){
			Aspect = Foots.GetAspect();
		}
		if(Part == "Neck" && Neck != null){
			Aspect = Neck.GetAspect();
		}
		else if(Part == "Chest" && Chest != null){
			Aspect = Chest.GetAspect();
		}
		return Aspect;
	}

	public void GetRefObjects(){
		// Every path starts with this object's name, so the child names below must stay as they
		// are.
		InventoryMenu = GameObject.Find(name + "/Inventory");
		InventoryBtn = GameObject.Find(name + "/Skills/InventoryBtn");
		PlaceHere = GameObject.Find(name + "/PlaceHere");
		PlaceHere.transform.localPosition = new Vector3(10, 10);
		Selected = GameObject.Find(name + "/Inventory/Selected");
		Selected.transform.localPosition = new Vector3(10, 10);
		Tutorials[0] = GameObject.Find(name + "/TutoPoints");
		Tutorials[1] = GameObject.Find(name + "/TutoSelect");
		Tutorials[2] = GameObject.Find(name + "/TutoPlace");
		for(int i = 0; i < Tutorials.Length; i++){
			// GameObject.Find returns only active objects, so the bubbles are found first and
			// switched off afterwards.
			Tutorials[i].SetActive(false);
		}

		// A new game, where GlobalVars.Load is false, receives a starter weapon for the hero's
		// class, using sprite 1 of that class's weapon folder. Right stays null for any other
		// class name.
		if(!GlobalVars.Load){
			if(GlobalVars.Sprite.Classe == "Warrior"){
				UnityEngine.Object[] objs = Resources.LoadAll("Equipements/Swords");
				UnityEngine.Sprite Sprite = objs[1] as UnityEngine.Sprite;
				GameObject GameObj = new GameObject();
				SpriteRenderer Render = GameObj.AddComponent<SpriteRenderer>();
				Render.sprite = Sprite;

				Right = GameObj.AddComponent<Arme>();
				Right.Init(1, 0, 1, "Sword");
			}
			else if(GlobalVars.Sprite.Classe == "Archer"){
				UnityEngine.Object[] objs = Resources.LoadAll("Equipements/Bows");
				UnityEngine.Sprite Sprite = objs[1] as UnityEngine.Sprite;
				GameObject GameObj = new GameObject();
				SpriteRenderer Render = GameObj.AddComponent<SpriteRenderer>();
				Render.sprite = Sprite;

				Right = GameObj.AddComponent<Arme>();
				Right.Init(1, 0, 1, "Bow");
			}
			else if(GlobalVars.Sprite.Classe == "Wizard"){
				UnityEngine.Object[] objs = Resources.LoadAll("Equipements/Staffs");
				UnityEngine.Sprite Sprite = objs[1] as UnityEngine.Sprite;
				GameObject GameObj = new GameObject();
				SpriteRenderer Render = GameObj.AddComponent<SpriteRenderer>();
				Render.sprite = Sprite;

				Right = GameObj.AddComponent<Arme>();
				Right.Init(1, 0, 1, "Staff");
			}

			// Passing false keeps the local values, so the starter weapon lands exactly on
			// RightPos.
			Right.transform.SetParent(transform, false);
			Right.transform.localPosition = RightPos;
			Right.GetComponent<SpriteRenderer>().sortingLayerName = "Menus";
			Right.GetComponent<SpriteRenderer>().sortingOrder = 15;
			GlobalVars.Sprite.UpdateAnimators();
		}
		CloseBtn = GameObject.Find(name + "/Close");
		ObjectInfo = GameObject.Find(name + "/ObjectInfo").GetComponent<ObjectInfo>();
		ObjectInfo.transform.localPosition = new Vector3(10, 10);
		EquippedInfo = GameObject.Find(name + "/EquippedInfo").GetComponent<ObjectInfo>();
		EquippedInfo.transform.localPosition = new Vector3(10, 10);
		// All readouts go on the "Menus" sorting layer: LevelTxt at order 1, most texts at 15 and
		// the stat-points counter at 22.
		GameObject Temp = GameObject.Find(name + "/Character/Texts/LevelTxt");
		Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
		Temp.GetComponent<Renderer>().sortingOrder = 1;
		LevelTxt = Temp.GetComponent<TextMesh>();
		Temp = GameObject.Find(name + "/Character/Texts/StrengthTxt");
		Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
		Temp.GetComponent<Renderer>().sortingOrder = 15;
		StrengthTxt = Temp.GetComponent<TextMesh>();
		Temp = GameObject.Find(name + "/Character/Texts/DexterityTxt");
		Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
		Temp.GetComponent<Renderer>().sortingOrder = 15;
		DexterityTxt = Temp.GetComponent<TextMesh>();
		Temp = GameObject.Find(name + "/Character/Texts/IntelligenceTxt");
		Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
		Temp.GetComponent<Renderer>().sortingOrder = 15;
		IntelligenceTxt = Temp.GetComponent<TextMesh>();
		Temp = GameObject.Find(name + "/Character/Texts/VitalityTxt");
		Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
		Temp.GetComponent<Renderer>().sortingOrder = 15;
		VitalityTxt = Temp.GetComponent<TextMesh>();
		Temp = GameObject.Find(name + "/Character/Texts/ExpTxt");
		Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
		Temp.GetComponent<Renderer>().sortingOrder = 15;
		ExpTxt = Temp.GetComponent<TextMesh>();
		Temp = GameObject.Find(name + "/Character/Texts/HealthTxt");
		Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
		Temp.GetComponent<Renderer>().sortingOrder = 15;
		HealthTxt = Temp.GetComponent<TextMesh>();
		Temp = GameObject.Find(name + "/Character/Texts/ManaTxt");
		Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
		Temp.GetComponent<Renderer>().sortingOrder = 15;
		ManaTxt = Temp.GetComponent<TextMesh>();
		Temp = GameObject.Find(name + "/Character/Texts/DamageTxt");
		Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
		Temp.GetComponent<Renderer>().sortingOrder = 15;
		DamageTxt = Temp.GetComponent<TextMesh>();
		Temp = GameObject.Find(name + "/Character/Texts/DefenseTxt");
		Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
		Temp.GetComponent<Renderer>().sortingOrder = 15;
		DefenseTxt = Temp.GetComponent<TextMesh>();
		Temp = GameObject.Find(name + "/Character/Texts/DodgeTxt");
		Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
		Temp.GetComponent<Renderer>().sortingOrder = 15;
		DodgeTxt = Temp.GetComponent<TextMesh>();
		Temp = GameObject.Find(name + "/Character/Texts/SpeedTxt");
		Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
		Temp.GetComponent<Renderer>().sortingOrder = 15;
		SpeedTxt = Temp.GetComponent<TextMesh>();
		Temp = GameObject.Find(name + "/Character/Texts/FireTxt");
		Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
		Temp.GetComponent<Renderer>().sortingOrder = 15;
		FireTxt = Temp.GetComponent<TextMesh>();
		Temp = GameObject.Find(name + "/Character/Texts/IceTxt");
		Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
		Temp.GetComponent<Renderer>().sortingOrder = 15;
		IceTxt = Temp.GetComponent<TextMesh>();
		Temp = GameObject.Find(name + "/Character/Texts/PoisonTxt");
		Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
		Temp.GetComponent<Renderer>().sortingOrder = 15;
		PoisonTxt = Temp.GetComponent<TextMesh>();
		Temp = GameObject.Find(name + "/Character/Texts/LightningTxt");
		Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
		Temp.GetComponent<Renderer>().sortingOrder = 15;
		LightningTxt = Temp.GetComponent<TextMesh>();
		Temp = GameObject.Find(name + "/Character/Texts/GoldTxt");
		Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
		Temp.GetComponent<Renderer>().sortingOrder = 15;
		GoldTxt = Temp.GetComponent<TextMesh>();
		PlusStr = GameObject.Find(name + "/Character/PlusStr");
		PlusDex = GameObject.Find(name + "/Character/PlusDex");
		PlusInt = GameObject.Find(name + "/Character/PlusInt");
		PlusVit = GameObject.Find(name + "/Character/PlusVit");
		LeftCarac = GameObject.Find(name + "/Character/LeftPoints");
		Temp = GameObject.Find(name + "/Character/LeftPoints/Text");
		Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
		Temp.GetComponent<Renderer>().sortingOrder = 22;
		LeftCaracTxt = Temp.GetComponent<TextMesh>();

		SkillsMenu = GameObject.Find(name + "/Skills");
		SkillsBtn = GameObject.Find(name + "/Inventory/SkillsBtn");
		SkillsMenu.transform.localPosition = new Vector3(10, 10);
		Temp = GameObject.Find(name + "/Skills/Titre1");
		Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
		Temp.GetComponent<Renderer>().sortingOrder = 15;
		Titre1 = Temp.GetComponent<TextMesh>();
		Temp = GameObject.Find(name + "/Skills/Titre2");
		Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
		Temp.GetComponent<Renderer>().sortingOrder = 15;
		Titre2 = Temp.GetComponent<TextMesh>();
		Temp = GameObject.Find(name + "/Skills/Level1");
		Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
		Temp.GetComponent<Renderer>().sortingOrder = 15;
		Level1 = Temp.GetComponent<TextMesh>();
		Temp = GameObject.Find(name + "/Skills/Level2");
		Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
		Temp.GetComponent<Renderer>().sortingOrder = 15;
		Level2 = Temp.GetComponent<TextMesh>();
		Temp = GameObject.Find(name + "/Skills/Desc1");
		Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
		Temp.GetComponent<Renderer>().sortingOrder = 15;
		Desc1 = Temp.GetComponent<TextMesh>();
		Temp = GameObject.Find(name + "/Skills/Desc2");
		Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
		Temp.GetComponent<Renderer>().sortingOrder = 15;
		Desc2 = Temp.GetComponent<TextMesh>();
		Temp = GameObject.Find(name + "/Skills/Next1");
		Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
		Temp.GetComponent<Renderer>().sortingOrder = 15;
		Next1 = Temp.GetComponent<TextMesh>();
		Temp = GameObject.Find(name + "/Skills/Next2");
		Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
		Temp.GetComponent<Renderer>().sortingOrder = 15;
		Next2 = Temp.GetComponent<TextMesh>();
		Temp = GameObject.Find(name + "/Skills/Req1");
		Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
		Temp.GetComponent<Renderer>().sortingOrder = 15;
		Req1 = Temp.GetComponent<TextMesh>();
		Temp = GameObject.Find(name + "/Skills/Req2");
		Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
		Temp.GetComponent<Renderer>().sortingOrder = 15;
		Req2 = Temp.GetComponent<TextMesh>();
		PlusBtn1 = GameObject.Find(name + "/Skills/PlusBtn1");
		PlusBtn2 = GameObject.Find(name + "/Skills/PlusBtn2");
		LeftMagic = GameObject.Find(name + "/Skills/LeftPoints");
		Temp = GameObject.Find(name + "/Skills/LeftPoints/Text");
		Temp.GetComponent<Renderer>().sortingLayerName = "Menus";
		Temp.GetComponent<Renderer>().sortingOrder = 15;
		LeftMagicTxt = Temp.GetComponent<TextMesh>();
		// Children Tab1 to Tab4 map to indices 0 to 3, matching SkillTab - 1.
		for(int i = 0; i < SkillTabs.Length; i++){
			SkillTabs[i] = GameObject.Find(name + "/Skills/Tab" + (i+1));
		}
		for(int i = 0; i < SkillTabUps.Length; i++){
			SkillTabUps[i] = GameObject.Find(name + "/Skills/TabUp" + (i+1));
			SkillTabUps[i].transform.localPosition = new Vector3(0, 10);
		}
	}

	public bool IsOpen(){
		return Opened;
	}

	public bool HasHerosObject(string Type){
		// Only the slot that fits Type is checked, and weapon types go to the weapon slot. Shield
		// and Axe have no slot check here. The bag is scanned in every case, and any rarity-3 item
		// of that type returns true.
		if(Right != null && (Type == "Staff" || Type == "Sword" || Type == "Bow")){
			if(Right.GetRare() == 3)
				return true;
		}
		else if(Head != null && Type == "Helmet"){
			if(Head.GetRare() == 3)
				return true;
		}
		else if(Chest != null && Type == "Armor"){
			if(Chest.GetRare() == 3)
				return true;
		}
		else if(Foots != null && Type == "Boots"){
			if(Foots.GetRare() == 3)
				return true;
		}
		else if(Neck != null && Type == "Necklace"){
			if(Neck.GetRare() == 3)
				return true;
		}

		foreach(Dropped Drop in Package){
			if(Drop == null)
				continue;

			if(Drop.GetRare() == 3 && Drop.Type == Type){
				return true;
			}
		}
		return false;
	}

	public void UpdateHerosObject(){
		// Calls UpdateHerosObject on every rarity-3 item worn in the weapon, helmet, armor, boots
		// or necklace slot.
		if(Right != null && Right.GetRare() == 3){
			Right.UpdateHerosObject();
		}
		if(Head != null && Head.GetRare() == 3){
			Head.UpdateHerosObject();
		}
		if(Chest != null && Chest.GetRare() == 3){
			Chest.UpdateHerosObject();
		}
		if(Foots != null && Foots.GetRare() == 3){
			Foots.UpdateHerosObject();
		}
		if(Neck != null && Neck.GetRare() == 3){
			Neck.UpdateHerosObject();
		}
		foreach(Dropped Drop in Package){
			if(Drop == null)
				continue;

			if(Drop.GetRare() == 3){
				// Bag items are cast by type before the call. Other types, such as Axe or Shield,
				// are not handled.
				if(Drop.Type == "Sword" || Drop.Type == "Staff" || Drop.Type == "Bow"){
					(Drop as Arme).UpdateHerosObject();
				}
				else if(Drop.Type == "Helmet"){
					(Drop as Helmet).UpdateHerosObject();
				}
				else if(Drop.Type == "Armor"){
					(Drop as Armor).UpdateHerosObject();
				}
				else if(Drop.Type == "Boots"){
					(Drop as Boots).UpdateHerosObject();
				}
				else if(Drop.Type == "Necklace"){
					(Drop as Necklace).UpdateHerosObject();
				}
			}
		}
	}

	public void Save(){
		ItemsDatas temp = null;
		// Each worn item fills its own field of data through a ref parameter, and an empty slot
		// leaves its field unset.
		InvDatas data = new InvDatas();
		if(Head != null)
			Head.Save(ref data.Head);
		if(Chest != null)
			Chest.Save(ref data.Chest);
		if(Foots != null)
			Foots.Save(ref data.Foots);
		if(Left != null)
			Left.Save(ref data.Left);
		if(Right != null)
			Right.Save(ref data.Right);
		if(Neck != null)
			Neck.Save(ref data.Neck);
		foreach(Dropped Drop in Package){
			// Bag entries are written in cell order with their nulls kept, so Load can put each
			// item back in the same cell.
			if(Drop == null){
				data.Package.Add(null);
				continue;
			}
			
			// temp is reused: each Save call fills it through ref before it is added.
			Drop.Save(ref temp);
			data.Package.Add(temp);
		}
		BinaryFormatter bin = new BinaryFormatter();
		// File.Create overwrites an existing file. Each save slot has its own file, named with
		// GlobalVars.Slot as a prefix.
		FileStream file = File.Create(Application.persistentDataPath + "/" + GlobalVars.Slot + "Inventory.dat");
		bin.Serialize(file, data);
		file.Close();	
	}

	public void Load(){
		// Found again here, so Load does not depend on GetRefObjects having run.
		InventoryMenu = GameObject.Find(name + "/Inventory");
		string ItemType = string.Empty;
		string Dir = string.Empty;
		int rare;
		int aspect;
		int num;
		int Pos = 0;
		string DataPath = Application.persistentDataPath + "/" + GlobalVars.Slot + "Inventory.dat";

		// With no file, nothing is loaded and the slots and bag stay as they are.
		if(File.Exists(DataPath)){
			BinaryFormatter bin = new BinaryFormatter();
			// The binder limits which types Deserialize may create. Any other type raises a
			// SerializationException, which leaves this method.
			bin.Binder = new InventoryBinder();
			InvDatas data;
			using(FileStream file = File.Open(DataPath, FileMode.Open))
				data = (InvDatas)bin.Deserialize(file);

			// Each saved slot is rebuilt the same way: sprite index as in Add, a new object with a
			// SpriteRenderer, the slot's component, this object as parent at the slot position,
			// the "Menus" sorting, then Load with the saved data.
			if(data.Head != null){
				rare = data.Head.Rare;
				aspect = data.Head.Aspect;
				num = 5*rare + (aspect > 6 ? aspect - 6 : aspect);
				if(rare == 3)
					num = 16;

				UnityEngine.Object[] objs = Resources.LoadAll("Equipements/Helmets");
				UnityEngine.Sprite Sprite = objs[num] as UnityEngine.Sprite;
				GameObject GameObj = new GameObject();
				SpriteRenderer Render = GameObj.AddComponent<SpriteRenderer>();
				Render.sprite = Sprite;

				Head = GameObj.AddComponent<Helmet>();
				Head.transform.SetParent(transform);
				Head.transform.localPosition = HeadPos;
				Head.GetComponent<SpriteRenderer>().sortingLayerName = "Menus";
				Head.GetComponent<SpriteRenderer>().sortingOrder = 15;
				Head.Load(data.Head);
			}

			if(data.Chest != null){
				rare = data.Chest.Rare;
				aspect = data.Chest.Aspect;
				num = 5*rare + (aspect > 6 ? aspect - 6 : aspect);
				if(rare == 3)
					num = 16;

				UnityEngine.Object[] objs = Resources.LoadAll("Equipements/Armors");
				UnityEngine.Sprite Sprite = objs[num] as UnityEngine.Sprite;
				GameObject GameObj = new GameObject();
				SpriteRenderer Render = GameObj.AddComponent<SpriteRenderer>();
				Render.sprite = Sprite;

				Chest = GameObj.AddComponent<Armor>();
				Chest.transform.SetParent(transform);
				Chest.transform.localPosition = ChestPos;
				Chest.GetComponent<SpriteRenderer>().sortingLayerName = "Menus";
				Chest.GetComponent<SpriteRenderer>().sortingOrder = 15;
				Chest.Load(data.Chest);
			}

			if(data.Foots != null){
				rare = data.Foots.Rare;
				aspect = data.Foots.Aspect;
				num = 5*rare + (aspect > 6 ? aspect - 6 : aspect);
				if(rare == 3)
					num = 16;

				UnityEngine.Object[] objs = Resources.LoadAll("Equipements/Boots");
				UnityEngine.Sprite Sprite = objs[num] as UnityEngine.Sprite;
				GameObject GameObj = new GameObject();
				SpriteRenderer Render = GameObj.AddComponent<SpriteRenderer>();
				Render.sprite = Sprite;

				Foots = GameObj.AddComponent<Boots>();
				Foots.transform.SetParent(transform);
				Foots.transform.localPosition = FootsPos;
				Foots.GetComponent<SpriteRenderer>().sortingLayerName = "Menus";
				Foots.GetComponent<SpriteRenderer>().sortingOrder = 15;
				Foots.Load(data.Foots);
			}

			if(data.Left != null){
				rare = data.Left.Rare;
				aspect = data.Left.Aspect;
				num = 5*rare + (aspect > 6 ? aspect - 6 : aspect);
				if(rare == 3)
					num = 16;

				UnityEngine.Object[] objs = Resources.LoadAll("Equipements/Shields");
				UnityEngine.Sprite Sprite = objs[num] as UnityEngine.Sprite;
				GameObject GameObj = new GameObject();
				SpriteRenderer Render = GameObj.AddComponent<SpriteRenderer>();
				Render.sprite = Sprite;

				Left = GameObj.AddComponent<Shield>();
				Left.transform.SetParent(transform);
				Left.transform.localPosition = LeftPos;
				Left.GetComponent<SpriteRenderer>().sortingLayerName = "Menus";
				Left.GetComponent<SpriteRenderer>().sortingOrder = 15;
				Left.Load(data.Left);
			}

			if(data.Neck != null){
				rare = data.Neck.Rare;
				aspect = data.Neck.Aspect;
				num = 5*rare + (aspect > 6 ? aspect - 6 : aspect);
				if(rare == 3)
					num = 16;

				UnityEngine.Object[] objs = Resources.LoadAll("Equipements/Necklaces");
				UnityEngine.Sprite Sprite = objs[num] as UnityEngine.Sprite;
				GameObject GameObj = new GameObject();
				SpriteRenderer Render = GameObj.AddComponent<SpriteRenderer>();
				Render.sprite = Sprite;

				Neck = GameObj.AddComponent<Necklace>();
				Neck.transform.SetParent(transform);
				Neck.transform.localPosition = NeckPos;
				Neck.GetComponent<SpriteRenderer>().sortingLayerName = "Menus";
				Neck.GetComponent<SpriteRenderer>().sortingOrder = 15;
				Neck.Load(data.Neck);
			}

			if(data.Right != null){
				// The weapon folder comes from the stored type; only Axe, Bow, Staff and Sword are
				// mapped.
				ItemType = data.Right.Type;
				rare = data.Right.Rare;
				aspect = data.Right.Aspect;
				num = 5*rare + (aspect > 6 ? aspect - 6 : aspect);
				if(rare == 3)
					num = 16;

				if(ItemType == "Axe"){
					Dir = "Equipements/Axes";
				}
				else if(ItemType == "Bow"){
					Dir = "Equipements/Bows";
				}
				else if(ItemType == "Staff"){
					Dir = "Equipements/Staffs";
				}
				else if(ItemType == "Sword"){
					Dir = "Equipements/Swords";
				}

				UnityEngine.Object[] objs = Resources.LoadAll(Dir);
				UnityEngine.Sprite Sprite = objs[num] as UnityEngine.Sprite;
				GameObject GameObj = new GameObject();
				SpriteRenderer Render = GameObj.AddComponent<SpriteRenderer>();
				Render.sprite = Sprite;

				Right = GameObj.AddComponent<Arme>();
				Right.transform.SetParent(transform);
				Right.transform.localPosition = RightPos;
				Right.GetComponent<SpriteRenderer>().sortingLayerName = "Menus";
				Right.GetComponent<SpriteRenderer>().sortingOrder = 15;
				Right.Load(data.Right);
			}

			// Saved entries are appended to Package in order, so Package should start empty. Pos
			// follows the cell number, nulls included. Example: the sixth entry has Pos 5, so
			// column 1 and row 1.
			foreach(ItemsDatas Data in data.Package){
				if(Data == null){
					Package.Add(null);
					Pos++;
					continue;
				}

				ItemType = Data.Type;
				rare = Data.Rare;
				aspect = Data.Aspect;
				num = 5*rare + (aspect > 6 ? aspect - 6 : aspect);
				if(rare == 3)
					num = 16;

				if(ItemType == "Armor"){
					Dir = "Equipements/Armors";
				}
				else if(ItemType == "Axe"){
					Dir = "Equipements/Axes";
				}
				else if(ItemType == "Boots"){
					Dir = "Equipements/Boots";
				}
				else if(ItemType == "Bow"){
					Dir = "Equipements/Bows";
				}
				else if(ItemType == "Helmet"){
					Dir = "Equipements/Helmets";
				}
				else if(ItemType == "Necklace"){
					Dir = "Equipements/Necklaces";
				}
				else if(ItemType == "Shield"){
					Dir = "Equipements/Shields";
				}
				else if(ItemType == "Staff"){
					Dir = "Equipements/Staffs";
				}
				else if(ItemType == "Sword"){
					Dir = "Equipements/Swords";
				}

				Dropped drop;
				UnityEngine.Object[] objs = Resources.LoadAll(Dir);
				UnityEngine.Sprite Sprite = objs[num] as UnityEngine.Sprite;
				GameObject GameObj = new GameObject();
				SpriteRenderer Render = GameObj.AddComponent<SpriteRenderer>();
				Render.sprite = Sprite;

				if(ItemType == "Armor"){
					drop = GameObj.AddComponent<Armor>();
				}
				else if(ItemType == "Boots"){
					drop = GameObj.AddComponent<Boots>();
				}
				else if(ItemType == "Helmet"){
					drop = GameObj.AddComponent<Helmet>();
				}
				else if(ItemType == "Necklace"){
					drop = GameObj.AddComponent<Necklace>();
				}
				else if(ItemType == "Shield"){
					drop = GameObj.AddComponent<Shield>();
				}
				else{
					drop = GameObj.AddComponent<Arme>();
				}

				int X = Pos%4;
				int Y = (int)Math.Floor((double)Pos/4);
				float x = FirstCase.x + Ecart*X;
				float y = FirstCase.y - Ecart*Y;

				// The item's data is loaded before it is added and placed on its grid cell.
				drop.Load(Data);

				Package.Add(drop);
				drop.transform.SetParent(InventoryMenu.transform, false);
				drop.transform.localPosition = new Vector3(x, y);
				Render.sortingLayerName = "Menus";
				Render.sortingOrder = 15;
				
				Pos++;
			}
			// Runs after the whole rebuild so the hero's look follows the loaded equipment.
			GlobalVars.Sprite.UpdateAnimators();
		}
	}

	//Limite les types lus dans la sauvegarde à ceux du jeu et aux types de base
	private class InventoryBinder : SerializationBinder {
		public override Type BindToType(string assemblyName, string typeName){
			// Builds an assembly-qualified name from the two parts. A type that does not resolve
			// or is not allowed raises a SerializationException, which stops the deserialization.
			Type type = Type.GetType(typeName + ", " + assemblyName);
			if(type == null || !IsAllowed(type))
				throw new SerializationException("Type not allowed in inventory save: " + typeName);
			return type;
		}

		private static bool IsAllowed(Type type){
			// Arrays are judged by their element type, and arrays of arrays by recursion.
			if(type.IsArray)
				return IsAllowed(type.GetElementType());
			// Generic types pass only from System.Collections.Generic, and only when every type
			// argument passes. Example: a List of a game type is accepted.
			if(type.IsGenericType){
				if(type.Namespace != "System.Collections.Generic")
					return false;
				foreach(Type arg in type.GetGenericArguments()){
					if(!IsAllowed(arg))
						return false;
				}
				return true;
			}
			// Otherwise only types from the assembly that defines InvDatas, string and value types
			// of the System namespace, such as Int32, are accepted.
			return type.Assembly == typeof(InvDatas).Assembly || type == typeof(string) || (type.IsValueType && type.Namespace == "System");
		}
	}
}
