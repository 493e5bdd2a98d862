using UnityEngine;

/// <summary>
/// The scene table: what each scene of the game holds at its root, with its scripts. The scenes'
/// other objects (buttons, texts, sounds) are made when a script looks them up.
/// </summary>
public static class Scenes
{
	public static readonly string[] Names = { "Main", "LoadSlot", "Perso", "Intro1", "Intro2", "Achievements", "Game", "TestEnemies", "TestPersos" };

	public static void Build(string scene)
	{
		switch (scene)
		{
			case "Main":
				Menu<MainMenu>();
				new GameObject("Banner").AddComponent<BannerAds>();
				break;
			case "LoadSlot":
				Menu<SlotMenu>();
				break;
			case "Perso":
				Menu<PersoMenu>();
				break;
			case "Intro1":
			case "Intro2":
				Menu<Intro>();
				break;
			case "Achievements":
				Menu<AchievMenu>();
				break;
			case "Game":
				Root("Inventory").AddComponent<Inventory>();
				GameObject stage = Root("Stage");
				stage.AddComponent<StageManager>();
				stage.AddComponent<Fading>();
				stage.AddComponent<InputManager>();
				Root("GameUI").AddComponent<GameUI>();
				Root("Shop").AddComponent<Shop>();
				Root("PauseMenu").AddComponent<PauseMenu>();
				break;
			case "TestEnemies":
				Root("TestEnemies").AddComponent<TestEnemies>();
				break;
			case "TestPersos":
				GameObject persos = Root("TestPersos");
				TestAnims anims = persos.AddComponent<TestAnims>();
				TestPersos test = persos.AddComponent<TestPersos>();
				test.Mouvments = anims.Mouvments;
				test.Sprite = anims.Sprite;
				break;
		}
	}

	static GameObject Root(string name)
	{
		return Host.SceneObject(name);
	}

	static void Menu<T>() where T : MonoBehaviour
	{
		GameObject menu = Root("Menu");
		menu.AddComponent<T>();
		menu.AddComponent<Fading>();
		Root("MenuMusic").AddComponent<MenuMusic>();
	}
}
