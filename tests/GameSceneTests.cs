/*
 * Exercises the Game scene as a whole: building a new camp, generating and changing stages, moving
 * by taps, the town portal, the pause menu, saving and loading slots, and the ad banner. Tests
 * start scenes by name, advance frames, and tap buttons that Tap first moves to a fixed point.
 * They then read the StageManager through GlobalVars.Stage, the names of the board's children, and
 * slot 0's files and PlayerPrefs. NextStage chains ToEnd with the next-level panel's Yes button,
 * so every stage change goes the way a player's does. Save and load tests run a scene twice, the
 * second time with GlobalVars.Load set.
 */
using System.IO;
using System.Linq;
using GoogleMobileAds.Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The Game scene: new game, stages, walking, town portal, pause menu, save and load, slots, banner.</summary>
public class GameSceneTests : Play
{
	static StageManager Stage { get { return GlobalVars.Stage; } }
	/// <summary>
	/// The board holder's world position shifts when the hero walks, so tests read movement and
	/// place from it.
	/// </summary>
	static Vector3 Board { get { return Stage.GetBoardHolder().position; } }
	/// <summary>
	/// Only the board's direct children are named; tests compare stage contents as these name
	/// lists.
	/// </summary>
	static string[] BoardNames { get { return Stage.GetBoardHolder().Cast<Transform>().Select(t => t.name).ToArray(); } }
	/// <summary>
	/// Save files live in the persistent data folder, e.g. "0_Stage_0.dat".
	/// </summary>
	static bool Saved(string file) { return File.Exists(Path.Combine(Application.persistentDataPath, file)); }

	/// <summary>A tap on a scene button, placed where the missing scene's layout would hold it.</summary>
	static void Tap(string button, float x, float y)
	{
		// Moving the button onto the click point makes the tap land on it whatever the layout; ten
		// frames let the press take effect.
		Run("move " + button + " " + x + " " + y, "click " + x + " " + y, "frames 10");
	}

	/// <summary>Puts the hero on the end tile: the next-level panel opens.</summary>
	static void ToEnd()
	{
		Stage.SetPlayerPos(Stage.GetEndPos());
		Run("frames 2");
	}

	static void NextStage()
	{
		ToEnd();
		// The Yes button is tapped at (2, -2), and 40 frames let the next stage be built.
		Tap("GameUI/NextLevel/YesBtn", 2, -2);
		Run("frames 40");
	}

	[Fact]
	public void NewGameBuildsTheCampOfTheChosenClassAndSavesIt()
	{
		Start("Perso");
		// Choosing the warrior and pressing SkipBtn, with frames in between, carries the Perso
		// scene over to Game.
		Run("send Menu SelectWarrior", "frames 40", "send Menu SkipBtn", "frames 40", "frames 2");
		Assert.Equal("Game", Scene);
		PlayerManager hero = Obj("Warrior(Clone)").GetComponent<PlayerManager>();
		Assert.Same(GlobalVars.Sprite, hero);
		Assert.Equal("Warrior", hero.Classe);
		Assert.Equal(1, hero.GetLevel());
		// The camp floor is a 42 by 34 grid, so there are 1428 floor tiles.
		Assert.Equal(42 * 34, BoardNames.Count(n => n.StartsWith("Decors/Textures/Sol;")));
		Assert.Equal("Blacksmith", Obj("Board/Blacksmith(Clone)").GetComponent<SellerManager>().Type);
		Assert.Equal("Healer", Obj("Board/Healer(Clone)").GetComponent<SellerManager>().Type);
		Assert.NotNull(Obj("Board/Camp(Clone)"));
		Assert.NotNull(Obj("Board/Pyramide(Clone)"));
		Assert.Equal(new Vector3(38, 32), Stage.GetEndPos());
		Assert.NotNull(Obj("GameUI/MiniMap/Cadre").GetComponent<SpriteRenderer>().sprite);
		// The new game goes to slot 0: its PlayerPrefs keys start with "0_", and its stage, player
		// and inventory files start with "0".
		Assert.Equal("Warrior", PlayerPrefs.GetString("0_Classe"));
		Assert.Equal(0, PlayerPrefs.GetInt("0_MaxStage", -1));
		Assert.True(Saved("0_Stage_0.dat") && Saved("0Player.dat") && Saved("0Inventory.dat"));
		Assert.DoesNotContain("Error", GlobalVars.Text);
	}

	/// <summary>The board position of a grid cell, as the stage places what stands on it.</summary>
	static Vector3 Cell(int i, int j) { return new Vector3(i * 0.64f + 0.64f * j, i * 0.48f - 0.48f * j); }

	/// <summary>An enemy's fire ball thrown at the hero from there.</summary>
	static MagicBall Cast(Vector3 from)
	{
		// The ball is parented under the board, as projectiles are, and InitEnemy aims it at the
		// origin, where the hero stands.
		MagicBall ball = ((GameObject)Object.Instantiate(Resources.Load("Projectiles/Sprite/FireBall"), from, Quaternion.identity)).GetComponent<MagicBall>();
		ball.transform.SetParent(Stage.GetBoardHolder());
		ball.InitEnemy(Vector3.zero, null);
		return ball;
	}

	[Fact]
	public void GridsGiveWallsAndEnemiesAndOnlyEnemiesOnTheScreenAct()
	{
		Start("Game");
		Run("frames 3");
		Assert.Contains(BoardNames, n => n.StartsWith("Decors/Textures/Mur"));
		// Enemies are found by their local grid position. Each step in i adds (0.64, 0.48) and
		// each in j adds (0.64, -0.48), so Cell(30, 12) is (26.88, 8.64) and Cell(20, 20) is
		// (25.6, 0). Single fails if no enemy, or more than one, stands there.
		EnemyManager far = Stage.GetEnemyList().Single(e => e.transform.localPosition == Cell(30, 12));
		EnemyManager near = Stage.GetEnemyList().Single(e => e.transform.localPosition == Cell(20, 20));
		// Only the near enemy is brought on screen, next to the hero.
		near.transform.position = new Vector3(1.5f, 0.2f);
		MagicBall[] balls = { Cast(far.transform.position), Cast(near.transform.position) };
		Run("frames 2");
		// Two frames later the far enemy's ball is gone while the near one's still flies; after
		// forty more, the far enemy has not moved and the near one is within 1.2 units.
		Assert.True(balls[0] == null && balls[1] != null);
		Run("frames 40");
		Assert.Equal(Cell(30, 12), far.transform.localPosition);
		Assert.True(near.transform.position.magnitude < 1.2f);

		// The next stage is generated with walls, corners and more than two enemies.
		NextStage();
		Assert.Contains(BoardNames, n => n.StartsWith("Decors/Textures/Mur"));
		Assert.Contains(BoardNames, n => n.StartsWith("Decors/Textures/Coin"));
		Assert.True(Stage.GetEnemyList().Count > 2);
	}

	[Fact]
	public void ATapMovesTheBoardTowardItAndTheMiniMapOpensAroundTheHero()
	{
		Start("Game");
		Run("frames 3");
		Vector3 start = Board;
		// The minimap alpha grid starts open around the hero: cell [3, 3] is at least 10, while
		// [12, 3] is still below 10.
		Assert.True(Stage.GetMMAlpha()[3, 3] >= 10);
		Assert.True(Stage.GetMMAlpha()[12, 3] < 10);
		// Tapping at (1, 0.5) moves the board the other way: after 2 frames the move has begun,
		// and 30 frames later the board has gone between 0.5 and 1.2 units further in x.
		Run("click 1 0.5", "frames 2");
		Vector3 early = Board;
		Run("frames 30");
		Assert.True(early.x < start.x && early.x > Board.x && Board.y < start.y);
		Assert.InRange(Board.x - start.x, -1.2f, -0.5f);
	}

	[Fact]
	public void TheEndTileAsksNoKeepsTheHeroYesBuildsTheNextStageAndSaves()
	{
		Start("Game");
		Run("frames 3");
		ToEnd();
		Assert.True(Obj("GameUI/NextLevel").activeSelf);
		Vector3 end = Board;
		// No closes the panel, unpauses the game and leaves the board, and so the hero, where it
		// was.
		Tap("GameUI/NextLevel/NoBtn", -2, -2);
		Assert.False(Obj("GameUI/NextLevel").activeSelf);
		Assert.Equal(0, GlobalVars.Pause);
		Assert.Equal(end, Board);
		// The stage save is deleted so that the check after the stage change shows it written
		// again; meanwhile the panel must not reopen while the hero stays on the end tile.
		File.Delete(Path.Combine(Application.persistentDataPath, "0_Stage_0.dat"));
		Run("frames 2");
		Assert.False(Obj("GameUI/NextLevel").activeSelf);

		// Stepping two units off the end tile lets the hero arrive on it again in NextStage, which
		// reopens the panel.
		Stage.SetPlayerPos(Stage.GetEndPos() - new Vector3(2, 0));
		Run("frames 1");
		NextStage();
		Assert.Equal(1, GlobalVars.CurrentStage);
		Assert.Equal(1, GlobalVars.MaxStage);
		// Stage 1 has start and end tiles and no camp, and both the current and the highest stage
		// become 1.
		Assert.Contains("Start(Clone)", BoardNames);
		Assert.Contains("End(Clone)", BoardNames);
		Assert.DoesNotContain("Camp(Clone)", BoardNames);
		Assert.True(Saved("0_Stage_0.dat"));
		Assert.Equal(0, GlobalVars.Pause);
	}

	[Fact]
	public void TheBossHallHoldsTheBossAndItsDeathOpensTheWayToTheNextCamp()
	{
		Start("Game");
		Run("frames 3");
		// With CurrentStage at 3, the next stage is 4, a boss hall.
		GlobalVars.CurrentStage = 3;
		NextStage();
		Assert.True(Stage.IsBoss());
		EnemyManager boss = Stage.GetEnemyList().Single(e => e.name == "BeetleQueen");
		// The hall has no End tile, so even after walking for 150 frames the next-level panel
		// stays shut.
		Assert.NotNull(boss.transform.Find("GreenCircle(Clone)"));
		Assert.DoesNotContain("End(Clone)", BoardNames);
		Run("click -5.12 -2.88", "frames 150");
		Assert.False(Obj("GameUI/NextLevel").activeSelf);

		// Killing the boss puts the end tile at (7, 8) and adds a portal; the stage after it is 5,
		// which holds a mausoleum.
		boss.Touched(1e6f);
		Assert.True(boss.IsDead());
		Assert.Equal(new Vector3(7, 8), Stage.GetEndPos());
		Assert.Contains("Portal(Clone)", BoardNames);
		NextStage();
		Assert.Equal(5, GlobalVars.CurrentStage);
		Assert.Contains("Mausoleum(Clone)", BoardNames);
	}

	[Fact]
	public void TappingTheExperienceHintShowsTheSkillHint()
	{
		Start("Game");
		Run("frames 3");
		// ShowTuto(1) shows the experience hint; a tap on it swaps it for the skill hint.
		GlobalVars.GameUI.ShowTuto(1);
		Tap("GameUI/Aptitudes/TutoExp", 3, 0);
		Assert.False(Obj("GameUI/Aptitudes/TutoExp").activeSelf);
		Assert.True(Obj("GameUI/Aptitudes/TutoMagie").activeSelf);
	}

	[Fact]
	public void TheTownPortalLeadsToTheCampAndBackToTheSameStageAndPlace()
	{
		Start("Game");
		Run("frames 3");
		NextStage();
		// Walking for 90 frames takes the hero away from the stage start, so the return place is
		// distinct.
		Run("click 1 0.5", "frames 90");
		Vector3 place = Board;
		string[] stage = BoardNames;
		// The town button at (8, -3) leads, 40 frames later, to the camp at stage 0 with a portal;
		// the town portal cannot be used from the camp itself.
		Tap("GameUI/Buttons/TownBtn", 8, -3);
		Run("frames 40");
		Assert.Equal(0, GlobalVars.CurrentStage);
		Assert.Contains("Camp(Clone)", BoardNames);
		Vector3 portal = Obj("Board/Portal(Clone)").transform.localPosition;
		Assert.False(Stage.TownPortalAllowed());

		// Moving the board to minus the portal's local position brings the portal to the origin,
		// where the hero stands; for a portal at (3, 2) the board goes to (-3, -2). The hero then
		// returns to stage 1 with the same children and board position.
		Run("move Board " + -portal.x + " " + -portal.y, "frames 40");
		Assert.Equal(1, GlobalVars.CurrentStage);
		Assert.Equal(string.Join(",", stage.OrderBy(n => n)), string.Join(",", BoardNames.OrderBy(n => n)));
		Assert.Equal(place, Board);
	}

	[Fact]
	public void ThePauseMenuResumesSavesTogglesSoundShowsStatisticsAndQuitsSaving()
	{
		Start("Game");
		Run("frames 3");
		// Killed is this game's count and TotalKilled the all-time count; the pause menu shows
		// them on separate pages.
		GlobalVars.Killed = 4;
		GlobalVars.TotalKilled = 9;
		Tap("GameUI/MiniMap/PauseBtn", 8.88f, 5);
		Assert.True(GlobalVars.PauseMenu.IsOpen());
		Assert.Equal("Enemies killed: 4", Obj("PauseMenu/GameStatistics/Killed").GetComponent<TextMesh>().text);
		Assert.StartsWith("Enemies killed: ", Obj("PauseMenu/TotalStatistics/TotalKilled").GetComponent<TextMesh>().text);
		Assert.EndsWith(" 9", Obj("PauseMenu/TotalStatistics/TotalKilled").GetComponent<TextMesh>().text);

		// SoundON pauses the audio listener, shows SoundOFF and stores Sound as 1.
		Tap("PauseMenu/SoundON", 0, -1);
		Assert.True(AudioListener.pause);
		Assert.True(Obj("PauseMenu/SoundOFF").activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
		Tap("PauseMenu/ResumeBtn", 0, 2);
		Assert.False(GlobalVars.PauseMenu.IsOpen());
		Assert.Equal(0, GlobalVars.Pause);

		Tap("GameUI/MiniMap/PauseBtn", 8.88f, 5);
		// Save closes the menu and writes this game's kill count to slot 0's "0_killed".
		Tap("PauseMenu/SaveBtn", 0, 1);
		Assert.False(GlobalVars.PauseMenu.IsOpen());
		Assert.Equal(4, PlayerPrefs.GetInt("0_killed"));

		// Killed is changed before quitting to show that Quit saves again: the stored value
		// becomes 6, not 4.
		GlobalVars.Killed = 6;
		Tap("GameUI/MiniMap/PauseBtn", 8.88f, 5);
		Tap("PauseMenu/QuitBtn", 0, -3);
		Run("frames 40");
		Assert.True(Host.Quitted);
		Assert.Equal(6, PlayerPrefs.GetInt("0_killed"));
	}

	[Fact]
	public void LoadGameResumesTheSavedSlot()
	{
		Start("Game");
		Run("frames 3");
		NextStage();
		int level = GlobalVars.Sprite.GetLevel(), strength = GlobalVars.Sprite.GetStrength(), items = GlobalVars.Inventory.GetPackage().Count;
		// Killing enemy 0 and opening chest 0 change the state that loading must bring back.
		Stage.GetEnemyList()[0].Touched(1e6f);
		Obj("Board").GetComponentsInChildren<ChestManager>()[0].Action();
		GlobalVars.Sprite.AddGold(123);
		GlobalVars.Killed = 5;
		// Only decor and chest names are compared, and each enemy is described by its name, local
		// position and death, so a dead enemy's entry ends in ")True".
		string[] stage = BoardNames.Where(n => n.StartsWith("Decors/") || n.StartsWith("Game/Chest")).ToArray();
		string enemies = string.Join(",", Stage.GetEnemyList().Select(e => e.name + e.transform.localPosition + e.IsDead()));
		Tap("GameUI/MiniMap/PauseBtn", 8.88f, 5);
		Tap("PauseMenu/MainMenuBtn", 0, -2);
		Run("frames 40");
		Assert.Equal("Main", Scene);

		// Killed is zeroed so that the 5 seen after loading can only come from the save.
		GlobalVars.Killed = 0;
		Run("send Menu LoadGame", "frames 40", "frames 2");
		Assert.Equal("Game", Scene);
		Assert.Equal(1, GlobalVars.CurrentStage);
		Assert.Equal(5, GlobalVars.Killed);
		Assert.Equal(123, GlobalVars.Sprite.GetGold());
		Assert.Equal(level, GlobalVars.Sprite.GetLevel());
		Assert.Equal(strength, GlobalVars.Sprite.GetStrength());
		Assert.Equal(items, GlobalVars.Inventory.GetPackage().Count);
		Assert.Equal(stage.OrderBy(n => n), BoardNames.Where(n => n.StartsWith("Decors/") || n.StartsWith("Game/Chest")).OrderBy(n => n));
		Assert.Equal(enemies, string.Join(",", Stage.GetEnemyList().Select(e => e.name + e.transform.localPosition + e.IsDead())));
		Assert.Contains(")True", enemies);
		Assert.True(Obj("Board").GetComponentsInChildren<ChestManager>()[0].IsOpen());
		Assert.DoesNotContain("Error", GlobalVars.Text);
	}

	[Fact]
	public void AGameLoadedFromItsFirstSaveStrikesWithTheClassWeapon()
	{
		// The first Start writes slot 0 for a warrior; the second, with Load set, builds the game
		// from that save.
		GlobalVars.Classe = "Warrior";
		Start("Game");
		Run("frames 3");
		GlobalVars.Load = true;
		Start("Game");
		Run("frames 3", "add Warrior(Clone)/Chest AnimManager");
		EnemyManager enemy = Stage.GetEnemyList()[0];
		enemy.transform.position = new Vector3(0.3f, -0.3f);
		float life = enemy.GetLife();
		// The strike must lower the enemy's life, so the loaded hero carries a working weapon.
		Run("click 0.3 -0.3", "frames 1", "send Warrior(Clone)/Chest Strike");
		Assert.True(enemy.GetLife() < life);
	}

	[Fact]
	public void ABossHallSaveResumesAtTheStageBefore()
	{
		Start("Game");
		Run("frames 3");
		// From stage 2, the first NextStage reaches 3, whose end tile is recorded, and the second
		// reaches the boss hall at 4.
		GlobalVars.CurrentStage = 2;
		NextStage();
		Vector3 end = Stage.GetEndPos();
		NextStage();
		Assert.True(Stage.IsBoss());
		Stage.Save();
		// Saving in the boss hall stores MaxStage 4, yet loading resumes at stage 3 with the same
		// end tile.
		Assert.Equal(4, PlayerPrefs.GetInt("0_MaxStage"));

		GlobalVars.Load = true;
		Start("Game");
		Run("frames 3");
		Assert.Equal(3, GlobalVars.CurrentStage);
		Assert.False(Stage.IsBoss());
		Assert.Equal(end, Stage.GetEndPos());
		Vector3 there = Board;
		Stage.SetPlayerPos(end + new Vector3(0, 2));
		Assert.Equal(Board, there);
		Assert.DoesNotContain("Error", GlobalVars.Text);
		// From the resumed stage, NextStage builds the boss hall again with exactly one
		// BeetleQueen.
		NextStage();
		Assert.Single(Stage.GetEnemyList(), e => e.name == "BeetleQueen");
	}

	[Fact]
	public void TheSlotScreenShowsSavedSlotsAndStartsThem()
	{
		GlobalVars.Classe = "Warrior";
		Start("Game");
		Run("frames 3");

		GlobalVars.Load = true;
		// With Load set, slot 0 shows the saved warrior's head and skills, with the first skill
		// fully opaque and the fourth at 0.2 alpha, while slot 1 shows as empty.
		Start("LoadSlot");
		Run("frames 2");
		Assert.False(Obj("Slot0/Empty").activeSelf);
		Assert.Equal("Head_15", Obj("Slot0/SlotBkg/Head").GetComponent<Image>().sprite.name);
		Assert.Equal("AllSkills_17", Obj("Slot0/SlotBkg/Skill0").GetComponent<Image>().sprite.name);
		Assert.Equal(1f, Obj("Slot0/SlotBkg/Skill0").GetComponent<CanvasRenderer>().GetAlpha());
		Assert.Equal(0.2f, Obj("Slot0/SlotBkg/Skill3").GetComponent<CanvasRenderer>().GetAlpha());
		Assert.True(Obj("Slot1/Empty").activeSelf);
		Assert.False(Obj("Slot1/SlotBkg").activeSelf);
		// Choosing an empty slot in load mode stays on the slot screen, while slot 0 starts the
		// game.
		Run("send Menu SelectSlot1", "frames 40");
		Assert.Equal("LoadSlot", Scene);
		Run("send Menu SelectSlot0", "frames 40");
		Assert.Equal("Game", Scene);
		Assert.Equal("Warrior", GlobalVars.Sprite.Classe);

		// With Load cleared, a slot leads to the class choice and sets GlobalVars.Slot; BackBtn
		// returns to Main.
		GlobalVars.Load = false;
		Start("LoadSlot");
		Run("frames 2", "send Menu SelectSlot2", "frames 40");
		Assert.Equal("Perso", Scene);
		Assert.Equal(2, GlobalVars.Slot);
		Start("LoadSlot");
		Run("frames 2", "send Menu BackBtn", "frames 40");
		Assert.Equal("Main", Scene);
	}

	[Fact]
	public void TheBannerShowsInPlayHidesInPauseAndGoesWithTheScene()
	{
		Start("Game");
		Run("frames 3");
		// The client is a LocalBannerClient, whose Loaded, Shown and Destroyed flags record the
		// calls made on it.
		LocalBannerClient banner = (LocalBannerClient)GlobalVars.Banner.Client;
		Assert.True(banner.Loaded && banner.Shown);
		Tap("GameUI/MiniMap/PauseBtn", 8.88f, 5);
		Assert.False(banner.Shown);
		Tap("PauseMenu/ResumeBtn", 0, 2);
		Assert.True(banner.Shown);

		// Leaving for the main menu destroys the banner; loading a game then creates a new client
		// that is shown.
		Tap("GameUI/MiniMap/PauseBtn", 8.88f, 5);
		Tap("PauseMenu/MainMenuBtn", 0, -2);
		Run("frames 40");
		Assert.True(banner.Destroyed);
		Run("send Menu LoadGame", "frames 40", "frames 3");
		Assert.Equal("Game", Scene);
		Assert.True(((LocalBannerClient)GlobalVars.Banner.Client).Shown);
	}
}
