/*
 * Menu tests that drive scenes through Play: each test calls Start with a scene, feeds Run string
 * commands (frames, button sends, keys, moves, clicks), then checks object state, GlobalVars,
 * PlayerPrefs and the active Scene. PlayerPrefs set before a Start, and any Stats.dat written into
 * Data, are read by that scene, so tests seed them first. Most flows need a "frames 1" before the
 * first send, and a Fade after a button before the new scene is active. Tests run one at a time,
 * and the Play constructor resets the shared static state before each.
 */
using System.IO;
using System.Linq;
using GoogleMobileAds.Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
	/// <summary>
	/// Long enough for a scene change: a NewGame test is still in Main after 20 frames and reaches
	/// Perso after 6 more, 26 in all.
	/// </summary>
	const string Fade = "frames 26";

	[Fact]
	public void TitleScreenWithoutSave()
	{
		PlayerPrefs.SetInt("Sound", 1);
		// Stats are read from the GAME_DATA folder at start, so the 12 kills and Achiev4 turn up
		// in GlobalVars without a play session.
		File.WriteAllText(Path.Combine(Data, "Stats.dat"), "{\"TotalKilled\":12,\"Achiev4\":true}");
		Start("Main");
		Run("frames 1");

		GameObject load = Obj("LoadGame");
		// With no slot saved, the LoadGame button is dimmed to alpha 0.1.
		Assert.Equal(0.1f, load.GetComponent<Image>().color.a, 3);
		Assert.False(Obj("GooglePlay").activeSelf);
		// A stored Sound of 1 starts the menu muted: listener paused, SoundOFF shown.
		Assert.True(AudioListener.pause);
		Assert.True(Obj("SoundOFF").activeSelf);
		Assert.False(Obj("SoundON").activeSelf);
		Assert.Equal(12, GlobalVars.TotalKilled);
		Assert.True(GlobalVars.Achiev4);
		var banner = (LocalBannerClient)GlobalVars.Banner.Client;
		Assert.True(banner.Loaded);
		Assert.False(banner.Shown);
		// The screen fades in at 0.8 a second, whatever the GUI events of a frame.
		Run("frames 14");
		Assert.Equal(0.6f, GUI.color.a, 2);
	}

	[Fact]
	public void SoundToggleIsKeptForTheNextStart()
	{
		Start("Main");
		Run("frames 1", "send Menu SoundBtn");
		Assert.True(AudioListener.pause);
		Assert.True(Obj("SoundOFF").activeSelf);
		Assert.False(Obj("SoundON").activeSelf);

		// The toggle survives Host.Reset, so the stored Sound preference outlives it; pressing
		// again unmutes and stores 0.
		Host.Reset();
		Start("Main");
		Run("frames 1");
		Assert.True(AudioListener.pause);
		Run("send Menu SoundBtn");
		Assert.False(AudioListener.pause);
		Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
	}

	[Fact]
	public void NewGameGoesToClassChoiceOrToTheSlots()
	{
		Start("Main");
		Run("frames 1", "send Menu NewGame", "frames 20");
		Assert.Equal("Main", Scene);
		Run("frames 6");
		Assert.Equal("Perso", Scene);
		Assert.False(GlobalVars.Load);

		// A slot-0 save turns NewGame into a trip to the slot list instead of class choice.
		PlayerPrefs.SetInt("0_MaxStage", 2);
		Start("Main");
		Run("frames 1", "send Menu NewGame", Fade);
		Assert.Equal("LoadSlot", Scene);
	}

	[Fact]
	public void LoadGameResumesSlotZeroOrGoesToTheSlots()
	{
		PlayerPrefs.SetInt("0_MaxStage", 3);
		Start("Main");
		Run("frames 1", "send Menu LoadGame", Fade);
		Assert.Equal("Game", Scene);
		Assert.True(GlobalVars.Load);
		Assert.Equal(0, GlobalVars.Slot);
		Assert.Equal(3, GlobalVars.MaxStage);

		// Slot 0 is resumed directly only while it is the sole save; adding slot 2 sends LoadGame
		// to the slot list.
		PlayerPrefs.SetInt("2_MaxStage", 1);
		Start("Main");
		Run("frames 1", "send Menu LoadGame", Fade);
		Assert.Equal("LoadSlot", Scene);
	}

	[Fact]
	public void ClassChoiceResetsTheRunAfterTheFade()
	{
		GlobalVars.Killed = 5;
		GlobalVars.MaxStage = 7;
		Start("Perso");
		Run("frames 1", "send Menu SelectArcher", "frames 1");
		Assert.Equal("Archer", GlobalVars.Classe);
		// One frame after the choice, the run's counters are still intact; they are cleared only
		// once the fade reaches Intro1.
		Assert.Equal(5, GlobalVars.Killed);
		Run(Fade);
		Assert.Equal("Intro1", Scene);
		Assert.Equal(0, GlobalVars.Killed);
		Assert.Equal(0, GlobalVars.MaxStage);

		Start("Perso");
		Run("frames 1", "send Menu BackBtn", Fade);
		Assert.Equal("Main", Scene);
	}

	[Fact]
	public void IntroNextThenSkip()
	{
		Start("Intro1");
		Run("frames 1", "send Menu NextBtn", Fade);
		Assert.Equal("Intro2", Scene);
		Run("frames 1", "send Menu SkipBtn", Fade);
		Assert.Equal("Game", Scene);
	}

	[Fact]
	public void AchievementsShowLockOrPicture()
	{
		GlobalVars.Achiev2 = true;
		GlobalVars.Achiev8 = true;
		Start("Achievements");
		Run("frames 1");
		for (int i = 1; i <= 8; i++)
		{
			// Only the two flags set above count as won; each other index must show its lock.
			bool won = i == 2 || i == 8;
			Assert.Equal(won, Obj("Achiev" + i).activeSelf);
			Assert.Equal(!won, Obj("Lock" + i).activeSelf);
		}
		Run("send Menu BackBtn", Fade);
		Assert.Equal("Main", Scene);
	}

	[Fact]
	public void EraseAllThenQuitAndEscape()
	{
		PlayerPrefs.SetInt("0_MaxStage", 2);
		Start("Main");
		Run("frames 1", "send Menu EraseAll");
		Assert.Equal(1f, Obj("LoadGame").GetComponent<Image>().color.a);
		// EraseAll deletes the slot keys; LoadGame is dimmed again only after a fresh Start.
		Assert.False(PlayerPrefs.HasKey("0_MaxStage"));
		Start("Main");
		Run("frames 1");
		Assert.Equal(0.1f, Obj("LoadGame").GetComponent<Image>().color.a, 3);

		Run("send Menu QuitGame", "frames 1");
		Assert.True(Host.Quitted);
		Start("Main");
		Run("frames 1", "key Escape");
		Assert.True(Host.Quitted);
	}

	static AudioSource[] Music()
	{
		// Collects every root object named MenuMusic, duplicates included.
		return Host.RootObjects.Where(o => o.name == "MenuMusic").Select(o => o.GetComponent<AudioSource>()).ToArray();
	}

	[Fact]
	public void MenuMusicPlaysOnceAcrossMenusAndStopsInGame()
	{
		Start("Main");
		Run("frames 1", "send Menu Achievements", Fade);
		Assert.Equal("Achievements", Scene);
		Assert.Equal(1, Music().Count(a => a.isPlaying));
		// Returning through menus leaves two MenuMusic objects, yet only one plays.
		Assert.Equal(2, Music().Length);

		Run("send Menu BackBtn", Fade, "send Menu NewGame", Fade, "send Menu SelectWarrior", Fade, "send Menu SkipBtn", Fade, "frames 1");
		Assert.Equal("Game", Scene);
		Assert.DoesNotContain(Music(), a => a.isPlaying);

		// Loads Main through SceneManager rather than Start; after the game scene, the menu music
		// resumes with one source playing.
		UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
		Run("frames 1");
		Assert.Equal(1, Music().Count(a => a.isPlaying));
	}

	[Fact]
	public void PreviewScenesStepByTaps()
	{
		Start("TestEnemies");
		// The move commands place the preview buttons at world points, and each click taps one of
		// those points, 20 frames apart.
		Run("frames 1", "move TestEnemies/Down 0 -3", "move TestEnemies/Right 2 0", "move TestEnemies/Left -2 0",
			"click 0 -3", "frames 20", "click 2 0");
		Assert.Equal("WalkingSE", Obj("Ghost(Clone)").GetComponent<Animator>().state);
		Run("frames 20", "click -2 0", "frames 20", "click -2 0");
		Assert.Equal("Dead", Obj("Ghost(Clone)").GetComponent<Animator>().state);

		Start("TestPersos");
		Run("frames 1", "move TestPersos/Down 0 -3", "move TestPersos/Right 3 0", "click 0 -3", "frames 20", "click 3 0");
		Assert.Equal("AttackSE2", Obj("Warrior/Chest").GetComponent<Animator>().state);
		Assert.Equal("AttackSE2", Obj("Warrior/Head").GetComponent<Animator>().state);
	}
}
