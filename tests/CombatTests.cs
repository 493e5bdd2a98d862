/*
 * Drives the Game scene's hero, enemies, projectiles, chests and drops, and checks combat, growth,
 * spending and records. Each test first calls NewGame, which resets shared GlobalVars counters and
 * starts a fresh camp. It then places enemies or chests around the hero at the origin and advances
 * the scene with frames, taps and animation events sent to the hero's Chest object. Events such as
 * Strike, Shoot, Cast and AttackEnd are sent by hand, so damage and state changes can be read
 * right after each one, from the managers, the stage lists and GlobalVars.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Fighting, level-up, skills, potions, chests, loot and achievements in the Game scene.</summary>
public class CombatTests : Play
{
	/// <summary>A new game of that class at the camp; the hero's body gets the AnimManager that the missing prefab holds.</summary>
	static PlayerManager NewGame(string classe)
	{
		GlobalVars.Classe = classe;
		// Load false asks for a new game rather than a saved one, Pause 0 lets the scene run, and
		// the counters are zeroed so that assertions such as Killed == 1 count only this test's
		// events.
		GlobalVars.Load = false;
		GlobalVars.Pause = 0;
		GlobalVars.Killed = GlobalVars.Dead = GlobalVars.Chests = GlobalVars.Objects = 0;
		Start("Game");
		// Two frames let the scene build the hero before AnimManager is added to its body; the
		// hero is then read back from GlobalVars.Sprite.
		Run("frames 2", "add " + classe + "(Clone)/Chest AnimManager");
		return GlobalVars.Sprite;
	}

	/// <summary>
	/// For example "Warrior(Clone)/Chest"; this object receives the animation events, and State
	/// reads its Animator.
	/// </summary>
	static string Hero { get { return GlobalVars.Classe + "(Clone)/Chest"; } }

	/// <summary>The first enemy of the stage, put at x, y (the hero stands at the origin).</summary>
	static EnemyManager Enemy(float x, float y, int index = 0)
	{
		// Index picks among the stage's enemies; the position is in world coordinates, so (0.3,
		// -0.3) sits right beside the hero at the origin.
		EnemyManager e = GlobalVars.Stage.GetEnemyList()[index];
		e.transform.position = new Vector3(x, y);
		return e;
	}

	static string State { get { return Obj(Hero).GetComponent<Animator>().state; } }

	/// <summary>
	/// The invariant culture makes 0.3 always print as "0.3", never "0,3", whatever the machine's
	/// locale.
	/// </summary>
	static string Tap(Vector3 p) { return FormattableString("click {0} {1}", p.x, p.y); }
	static string FormattableString(string f, params object[] a) { return string.Format(System.Globalization.CultureInfo.InvariantCulture, f, a); }

	[Fact]
	public void WarriorStrikesAndKillsAnEnemyThatGivesExperienceAndLoot()
	{
		PlayerManager hero = NewGame("Warrior");
		EnemyManager enemy = Enemy(0.3f, -0.3f);
		int drops = GlobalVars.Stage.GetDroppedList().Count;

		// The tap makes the enemy the hero's target, and one frame is enough for the attack
		// animation to start.
		Run("click 0.3 -0.3", "frames 1");
		Assert.Same(enemy, hero.GetCible());
		Assert.Equal("AttackSE1", State);

		float life = enemy.GetLife();
		// Strike applies one hit, which must fall within the hero's damage range; AttackEnd
		// returns the body to its stop state.
		Run("send " + Hero + " Strike", "send " + Hero + " AttackEnd");
		float damage = life - enemy.GetLife();
		Assert.InRange(damage, hero.GetDegatsMin(), hero.GetDegatsMax());
		Assert.Equal("StopSE1", State);

		// Only Strike is sent, so each pass is one more hit; the 2000 bound ends the loop if the
		// enemy never dies, and the assertion below then fails.
		for (int i = 0; i < 2000 && !enemy.IsDead(); i++)
			Run("send " + Hero + " Strike");
		Assert.True(enemy.IsDead());
		Assert.Equal(1, GlobalVars.Killed);
		// A single kill gives this level-1 hero 10 experience; drops are compared with the count
		// taken before the fight, because the stage may already hold some.
		Assert.Equal(10, hero.GetExperience());
		Assert.True(GlobalVars.Stage.GetDroppedList().Count > drops);
	}

	[Fact]
	public void EnemyChasesStrikesAndKillsTheHeroWhoRestartsTheStage()
	{
		PlayerManager hero = NewGame("Warrior");
		// The enemy starts about 1.17 units away (the square root of 1.0² + 0.6²); five frames
		// must bring it nearer, and twenty more must put it into an attack animation.
		EnemyManager enemy = Enemy(1.0f, -0.6f);
		float far = enemy.transform.position.magnitude;

		Run("frames 5");
		Assert.True(enemy.transform.position.magnitude < far);
		Run("frames 20");
		Assert.StartsWith("Attack", enemy.GetComponent<Animator>().state);

		// Enemies live under Board, so their events are sent through that path; each pass is one
		// hit followed by the end of that attack.
		string path = "Board/" + enemy.name;
		for (int i = 0; i < 1000 && !hero.IsDead(); i++)
			Run("send " + path + " Strike", "send " + path + " AttackEnd");
		Assert.True(hero.IsDead());
		Assert.Equal(1, GlobalVars.Dead);
		Assert.Equal("Dead1", State);

		// After 61 frames the dead hero stands again with life back at MaxLife.
		Run("frames 61");
		Assert.False(hero.IsDead());
		Assert.Equal(hero.MaxLife, hero.GetLife());
	}

	[Fact]
	public void ArcherShootsAnArrowThatFliesAndHits()
	{
		PlayerManager hero = NewGame("Archer");
		EnemyManager enemy = Enemy(2.0f, -1.0f);
		// The archer is aimed by the same tap as the warrior, but from two units away.
		Run("click 2 -1", "frames 1");
		Assert.Equal("AttackSE1", State);

		float life = enemy.GetLife();
		// Shoot spawns the arrow under Board. One frame must move it, and within ten more it must
		// have hit, leaving the board and lowering the enemy's life.
		Run("send " + Hero + " Shoot");
		Assert.NotNull(Obj("Board/Arrow(Clone)"));
		Vector3 start = Obj("Board/Arrow(Clone)").transform.position;
		Run("frames 1");
		Assert.NotEqual(start, Obj("Board/Arrow(Clone)").transform.position);
		Run("frames 10");
		Assert.Null(Obj("Board/Arrow(Clone)"));
		Assert.True(enemy.GetLife() < life);
	}

	[Fact]
	public void WizardThrowsFireBallsAndLightningThatTravelAndHit()
	{
		PlayerManager hero = NewGame("Wizard");
		EnemyManager enemy = Enemy(2.0f, -1.0f);
		// Activate(0) selects the first spell, so the tap casts instead of striking; the mana is
		// paid on the tap, between 5.4 and 5.5.
		hero.Activate(0);
		float mana = hero.GetMana();
		Run("click 2 -1", "frames 1");
		Assert.Equal("MagicSE1", State);
		Assert.InRange(mana - hero.GetMana(), 5.4f, 5.5f);

		float life = enemy.GetLife();
		Run("send " + Hero + " Cast");
		Vector3 start = Obj("Board/FireBall(Clone)").transform.position;
		Run("frames 1");
		Assert.NotEqual(start, Obj("Board/FireBall(Clone)").transform.position);
		Run("frames 15");
		Assert.Null(Obj("Board/FireBall(Clone)"));
		Assert.True(enemy.GetLife() < life);
		// MagicEnd and 20 frames let the first cast finish before the next spell is chosen.
		Run("send " + Hero + " MagicEnd", "frames 20");

		// Slot 4 gets a magic point before Activate(4) selects it; a single Cast then puts eight
		// Lightning clones on the board at once.
		hero.AddMagicPoints();
		hero.AddSpellPoint(4);
		hero.Activate(4);
		Run("frames 1");
		life = enemy.GetLife();
		Run("send " + Hero + " Cast");
		Assert.Equal(8, GlobalVars.Stage.GetBoardHolder().Cast<Transform>().Count(t => t.name == "Lightning(Clone)"));
		Run("frames 30");
		Assert.True(enemy.GetLife() < life);
	}

	/// <summary>Taps an object where it stands, then lets the input delay pass.</summary>
	static void TapOn(string path)
	{
		Run(Tap(Obj(path).transform.position), "frames 10");
	}

	[Fact]
	public void LavaTrollAndFireSkeletAreFireImmuneAndOtherEnemiesAreNot()
	{
		NewGame("Wizard");
		foreach (string path in new[] { "Enfer/LavaTroll", "Enfer/FireSkelet", "Enfer/FireSpider" })
		{
			// Each enemy is loaded from its resource path and placed at (20, 20), far from the
			// hero, so only the direct call below can hurt it.
			EnemyManager enemy = ((GameObject)Object.Instantiate(Resources.Load("Enemies/" + path), new Vector3(20, 20), Quaternion.identity)).GetComponent<EnemyManager>();
			enemy.Init(false);
			Run("frames 1");
			float life = enemy.GetLife();
			// Ten fire damage: an immune enemy keeps its life and reports "Fire immunity" as its
			// description, while FireSpider loses life.
			enemy.Touched(10, "Fire", true);
			bool immune = path != "Enfer/FireSpider";
			Assert.Equal(immune, enemy.GetLife() == life);
			Assert.Equal(immune, enemy.GetDesc() == "Fire immunity");
		}
	}

	[Fact]
	public void LevelUpGivesPointsThatTheCharacterAndSkillsPanelsSpend()
	{
		PlayerManager hero = NewGame("Warrior");
		// Twenty experience lifts the new hero to level 2, which grants the characteristic and
		// magic points spent below.
		hero.AddExp(20);
		Assert.Equal(2, hero.GetLevel());
		Assert.Equal(200, hero.GetNextLevel());
		Assert.Equal(13, hero.GetStrength());
		Assert.Equal(5, hero.GetCaracPoints());
		Assert.Equal(1, hero.GetMagicPoints());
		Run("frames 1");
		Assert.True(Obj("GameUI/Buttons/Plus").activeSelf);

		// The skills button is moved to (8, -2) and clicked there, which opens the inventory panel
		// with its character and skills pages.
		Run("move GameUI/Buttons/SkillsBtn 8 -2", "click 8 -2", "frames 10");
		Assert.True(GlobalVars.Inventory.IsOpen());
		// Each Plus tap spends one characteristic point: strength goes from 13 to 14, vitality
		// reaches 10, points drop from 5 to 3, and the strength text follows.
		TapOn("Inventory/Character/PlusStr");
		TapOn("Inventory/Character/PlusVit");
		Assert.Equal(14, hero.GetStrength());
		Assert.Equal(10, hero.GetVitality());
		Assert.Equal(3, hero.GetCaracPoints());
		Assert.Equal("14", Obj("Inventory/Character/Texts/StrengthTxt").GetComponent<TextMesh>().text);

		// PlusBtn2 spends the only magic point on the second spell, so that spell's entry becomes
		// 1 and its label then reads "Level 1".
		TapOn("Inventory/Skills/PlusBtn2");
		Assert.Equal(new[] { 1, 1, 0, 0, 0, 0, 0, 0 }, hero.GetSpells());
		Assert.Equal(0, hero.GetMagicPoints());
		Assert.Equal("Level 1\nNext:".Replace("\\n", "\n"), Obj("Inventory/Skills/Level2").GetComponent<TextMesh>().text);
	}

	/// <summary>
	/// Icon clones are named by slot, e.g. "GameUI/Aptitudes/Skills_3(Clone)".
	/// </summary>
	static string Icon(int i) { return "GameUI/Aptitudes/Skills_" + i + "(Clone)"; }

	[Fact]
	public void SkillIconsSwitchAttacksAndAurasAndCastSpellsForEachClassPayingMana()
	{
		PlayerManager hero = NewGame("Warrior");
		// With no point in slot 3 the aura icon does nothing and the aura type stays 0; icon 0
		// switches the attack type to 3 and moves the SelectAttack marker onto itself.
		TapOn(Icon(3));
		Assert.Equal(0, hero.GetAuraType());
		TapOn(Icon(0));
		Assert.Equal(3, hero.GetAttackType());
		Assert.Equal(Obj(Icon(0)).transform.localPosition, Obj("GameUI/Aptitudes/SelectAttack").transform.localPosition);
		Enemy(0.3f, -0.3f);
		Run("click 0.3 -0.3", "frames 10");
		float mana = hero.GetMana();
		// The special strike is paid on the Strike event, 4.8 mana, compared to three decimal
		// places.
		Run("send " + Hero + " Strike");
		Assert.Equal(mana - 4.8f, hero.GetMana(), 3);
		// Once a magic point goes into slot 3, the same icon turns on aura type 4 and a
		// YellowCircle appears.
		hero.AddMagicPoints();
		hero.AddSpellPoint(3);
		TapOn(Icon(3));
		Assert.Equal(4, hero.GetAuraType());
		Assert.NotNull(Obj("YellowCircle(Clone)"));

		// Each NewGame replaces the scene, so the archer and then the wizard start fresh within
		// the same test.
		hero = NewGame("Archer");
		TapOn(Icon(0));
		// For the archer, icon 0 selects arrow type 1, so Shoot spawns a FireArrow and costs 2.5
		// mana.
		Assert.Equal(1, hero.GetFlecheType());
		Enemy(2.0f, -1.0f);
		Run("click 2 -1", "frames 10");
		mana = hero.GetMana();
		Run("send " + Hero + " Shoot");
		Assert.NotNull(Obj("Board/FireArrow(Clone)"));
		Assert.Equal(mana - 2.5f, hero.GetMana(), 3);

		hero = NewGame("Wizard");
		hero.AddMagicPoints();
		hero.AddSpellPoint(6);
		// Touched(100, null) lowers the wizard's life first so the heal can show. The tap on icon
		// 6 pays between 22.9 and 23 mana, and Cast restores a quarter of MaxLife, e.g. 20 life
		// for a MaxLife of 80.
		hero.Touched(100f, null);
		float life = hero.GetLife();
		mana = hero.GetMana();
		TapOn(Icon(6));
		Assert.InRange(mana - hero.GetMana(), 22.9f, 23f);
		Assert.Equal("MagicSE1", State);
		Run("send " + Hero + " Cast");
		Assert.Equal(life + 0.25f * hero.MaxLife, hero.GetLife(), 3);

		// Queued while the magic cooldown runs, the spell waits for it, then casts.
		Run("send " + Hero + " MagicEnd");
		hero.Touched(100f, null);
		life = hero.GetLife();
		TapOn(Icon(6));
		// Waits at most 30 frames for the queued spell's Magic animation before sending Cast.
		for (int i = 0; i < 30 && !State.StartsWith("Magic"); i++)
			Run("frames 1");
		Run("send " + Hero + " Cast");
		Assert.True(hero.GetLife() > life);
	}

	/// <summary>A potion or gold on the floor at x, y, made as the stage drops one.</summary>
	static Dropped Drop(string kind, float x, float y)
	{
		// Loaded from "Game/" + kind, e.g. "Game/PotionLife"; it is parented under the board and
		// added to the dropped list so that a tap on it picks it up.
		GameObject go = Object.Instantiate(Resources.Load("Game/" + kind), new Vector3(x, y), Quaternion.identity) as GameObject;
		Dropped item = go.GetComponent<Dropped>();
		item.transform.SetParent(GlobalVars.Stage.GetBoardHolder());
		item.Init(1, 0, 1, kind);
		GlobalVars.Stage.AddDroppedObj(item);
		return item;
	}

	[Fact]
	public void PotionButtonsDrinkAndPotionsPickedUpCountUp()
	{
		PlayerManager hero = NewGame("Wizard");
		Drop("PotionLife", 0.5f, -0.4f);
		// Twenty frames after the tap, the potion at (0.5, -0.4) has been picked up and the life
		// potion count has reached 3.
		Run("click 0.5 -0.4", "frames 20");
		Assert.Equal(3, hero.GetPotionLife());

		// Casting at the enemy spends mana and Touched(100) takes life, so both potions have
		// something to restore.
		hero.Activate(0);
		Enemy(2.0f, -1.0f);
		Run("click 2 -1", "frames 10");
		hero.Touched(100f, null);
		float life = hero.GetLife(), mana = hero.GetMana();
		Assert.True(mana < hero.MaxMana);
		// The two buttons are moved apart so that each tap hits only one of them.
		Run("move GameUI/Buttons/LifeBtn 8 -1", "move GameUI/Buttons/ManaBtn 8 1");
		TapOn("GameUI/Buttons/LifeBtn");
		TapOn("GameUI/Buttons/ManaBtn");
		Assert.Equal(2, hero.GetPotionLife());
		Assert.Equal(1, hero.GetPotionMana());
		// The life potion restores a quarter of MaxLife and the mana potion fills mana to MaxMana;
		// each drink lowers its own count by one, and the life text shows ": 2".
		Assert.Equal(life + 0.25f * hero.MaxLife, hero.GetLife(), 3);
		Assert.Equal(hero.MaxMana, hero.GetMana());
		Assert.Equal(": 2", Obj("GameUI/Buttons/LifeTxt").GetComponent<TextMesh>().text);
	}

	static ChestManager Chest(float x, float y, int index)
	{
		// Index picks among the chests under the board in GetComponentsInChildren order; the chest
		// is moved beside the hero at the origin.
		ChestManager chest = GlobalVars.Stage.GetBoardHolder().GetComponentsInChildren<ChestManager>()[index];
		chest.transform.position = new Vector3(x, y);
		return chest;
	}

	[Fact]
	public void ATapOnAChestWalksToItAndOpensIt()
	{
		PlayerManager hero = NewGame("Warrior");
		int drops = GlobalVars.Stage.GetDroppedList().Count;
		ChestManager chest = Chest(0.6f, -0.45f, 0);
		// Thirty frames let the hero reach the chest and open it.
		Run("click 0.6 -0.45", "frames 30");
		Assert.True(chest.IsOpen());
		Assert.Equal("Open", chest.GetComponent<Animator>().state);
		Assert.Equal(1, GlobalVars.Chests);
		int dropped = GlobalVars.Stage.GetDroppedList().Count - drops;
		// An opened chest drops either one item or three.
		Assert.True(dropped == 1 || dropped == 3);

		chest = Chest(-0.6f, -0.45f, 1);
		// The second chest is set up with Init(0, 1); opening it counts if it adds either one
		// dropped item or any new child to the board, so both outcomes pass.
		chest.Init(0, 1);
		drops = GlobalVars.Stage.GetDroppedList().Count;
		int projectiles = GlobalVars.Stage.GetBoardHolder().childCount;
		Run("click -0.6 -0.45");
		// Polls for at most 30 frames until the chest reports open.
		for (int i = 0; i < 30 && !chest.IsOpen(); i++)
			Run("frames 1");
		Assert.True(chest.IsOpen());
		Assert.Equal(2, GlobalVars.Chests);
		Assert.True(GlobalVars.Stage.GetDroppedList().Count == drops + 1 || GlobalVars.Stage.GetBoardHolder().childCount > projectiles);
	}

	static Dropped DropLoot(float x, float y)
	{
		// DropObject adds a generated item; the test takes the last entry of the dropped list as
		// the one just made.
		GlobalVars.Stage.DropObject(new Vector3(x, y), 1);
		return GlobalVars.Stage.GetDroppedList().Last();
	}

	[Fact]
	public void GoldPotionsAndEquipmentOfTheClassArePickedUpOnTapUntilTheInventoryIsFull()
	{
		PlayerManager hero = NewGame("Wizard");
		Dropped item = DropLoot(0.5f, -0.4f);
		Run("click 0.5 -0.4", "frames 20");
		// Loot picked up by a wizard is one of the wizard's item kinds, with a rarity from 0 to 2,
		// and it counts in GlobalVars.Objects.
		Assert.Contains(item, GlobalVars.Inventory.GetPackage());
		Assert.Contains(item.Type, new[] { "Armor", "Boots", "Helmet", "Necklace", "Staff" });
		Assert.InRange(item.GetRare(), 0, 2);
		Assert.Equal(1, GlobalVars.Objects);

		Drop("Gold", 0.5f, -0.4f);
		Run("click 0.5 -0.4", "frames 20");
		Assert.InRange(hero.GetGold(), 1, 9);

		// PickUp fills the pack directly, without taps; one frame later the Full marker shows.
		while (!GlobalVars.Inventory.IsFull())
			GlobalVars.Inventory.PickUp(DropLoot(3f, 3f));
		Run("frames 1");
		Assert.True(Obj("GameUI/Buttons/Full").activeSelf);
		item = DropLoot(-0.5f, -0.4f);
		// With the pack full, the tap leaves the item on the floor and out of the package.
		Run("click -0.5 -0.4", "frames 20");
		Assert.True(item.IsFloor());
		Assert.DoesNotContain(item, GlobalVars.Inventory.GetPackage());
	}

	[Fact]
	public void AchievementsUnlockInPlayShowAndAreKeptInStats()
	{
		PlayerManager hero = NewGame("Warrior");
		// The three flags are cleared so each one must be earned here; TotalKilled 999 makes this
		// kill the thousandth, which unlocks Achiev3 and is saved as 1000.
		GlobalVars.Achiev3 = GlobalVars.Achiev4 = GlobalVars.Achiev7 = false;
		GlobalVars.TotalKilled = 999;
		EnemyManager enemy = Enemy(0.3f, -0.3f);
		Run("click 0.3 -0.3", "frames 1");
		for (int i = 0; i < 2000 && !enemy.IsDead(); i++)
			Run("send " + Hero + " Strike");
		Assert.True(GlobalVars.Achiev3);
		Run("frames 10");
		// Single fails unless exactly one root sprite on the GUI sorting layer shows ten frames
		// later, and that sprite must be Achievements_4.
		GameObject shown = Host.RootObjects.Single(o => o.GetComponent<SpriteRenderer>() != null && o.GetComponent<SpriteRenderer>().sortingLayerName == "GUI");
		Assert.Equal("Achievements_4", shown.GetComponent<SpriteRenderer>().sprite.name);

		// Repeated AddExp(40) reaches level 10, which unlocks Achiev4; 999999 gold then unlocks
		// Achiev7.
		while (hero.GetLevel() < 10)
			hero.AddExp(40);
		Assert.True(GlobalVars.Achiev4);
		hero.AddGold(999999);
		Assert.True(GlobalVars.Achiev7);

		// Sending Save to Stage writes Stats.dat in the data folder, where the flags and totals
		// appear as "key":value text.
		Run("send Stage Save");
		string stats = File.ReadAllText(Path.Combine(Data, "Stats.dat"));
		Assert.Contains("\"Achiev3\":true", stats);
		Assert.Contains("\"Achiev4\":true", stats);
		Assert.Contains("\"TotalKilled\":1000", stats);
	}
}
