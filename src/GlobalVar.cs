using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using GoogleMobileAds.Api;

public static class GlobalVars
{
	public static BannerView		Banner;

	public static PlayerManager		Sprite;			// Player GameObject
	public static StageManager		Stage;			// Class du Board gérant les levels
	public static Inventory			Inventory;		// Class de l'inventaire
	public static Shop				Shop;			// Class du Shop
	public static PauseMenu			PauseMenu;		// Class du Board  du menu pause gérant les levels
	public static GameUI			GameUI;			// Class de l'interface

	public static string			Text = String.Empty;
	public static int				Pause;			// Pause Boolean
	public static int				CurrentStage;	// Current Stage
	public static int				MaxStage;		// Best Stage

	public static bool				Button;			// Button List Type
	public static bool				Load;			// New Game or Load : When you press it, affects mostly Inventory (items type) and load Player infos and Stage's
	public static int				Slot;			// Save Slot (Manual or Random seed)
	public static string			Classe = "Wizard";		// Player Class

	// Trophies
	public static DateTime 	Start;					// Used to calculate the time for the Speedrun
	public static bool 		Achiev1;
	public static bool 		Achiev2;
	public static bool 		Achiev3;
	public static bool 		Achiev4;
	public static bool 		Achiev5;
	public static bool 		Achiev6;
	public static bool 		Achiev7;
	public static bool 		Achiev8;

	// Stats
	public static int		Killed;				// Monsters killed
	public static int		Boss;				// Boss killed
	public static int		Dead;				// Dead
	public static int		Objects;			// Objets volés dans les coffres
	public static int 		Chests;				// Coffres ouverts
	public static int		Experience;			// Experience accumulated
	public static int		TotalKilled;		// Monsters killed
	public static int		TotalBoss;			// Boss killed
	public static int		TotalDead;			// Dead
	public static int		TotalObjects;		// Objets volés dans les coffres
	public static int 		TotalChests;		// Coffres ouverts
	public static int		TotalGold;			// Gold gained
	public static int		ExpMax;				// Max experience accumulated in a game
	public static int		SpriteLvlMax;		// Max level reached in a game

	/// <summary>
	/// Rolls 0..99 and flags the first index whose threshold in ranges is above the roll. It then
	/// recurses until nbBonus new flags are set. If the roll is at or above every threshold, it
	/// stops with fewer flags. bonus must be at least as long as ranges.
	/// </summary>
	public static void CreateBonusList (int nbBonus, int[] ranges, ref bool[] bonus)
	{
		int restBonus = nbBonus;
		int roll = UnityEngine.Random.Range (0, 100);

		for (int i = 0; i < ranges.Length && restBonus > 0; i++) {
			if (roll < ranges [i]) {
				// An index that is already flagged costs nothing and forces another roll.
				if (!bonus [i]) {
					bonus [i] = true;
					restBonus--;
				}
				if (restBonus > 0) {
					CreateBonusList (restBonus, ranges, ref bonus);
				}
				break;
			}
		}
	}

	/// <summary>
	/// A missing file leaves the current values as they are.
	/// </summary>
	public static void LoadGlobalData ()
	{
		string destination = Application.persistentDataPath + "/Stats.dat";

		if (File.Exists (destination))
		{
			GlobalDatas datas = null;
			try
			{
				datas = JsonUtility.FromJson<GlobalDatas> (File.ReadAllText (destination));
			}
			catch (ArgumentException)
			{
			}
			if (datas == null)
				return;

			Achiev1  = datas.Achiev1;
			Achiev2  = datas.Achiev2;
			Achiev3  = datas.Achiev3;
			Achiev4  = datas.Achiev4;
			Achiev5  = datas.Achiev5;
			Achiev6  = datas.Achiev6;
			Achiev7  = datas.Achiev7;
			Achiev8  = datas.Achiev8;

			TotalKilled  = datas.TotalKilled;
			TotalBoss  = datas.TotalBoss;
			TotalDead  = datas.TotalDead;
			TotalObjects  = datas.TotalObjects;
			TotalChests  = datas.TotalChests;
			TotalGold  = datas.TotalGold;
			ExpMax  = datas.ExpMax;
			SpriteLvlMax  = datas.SpriteLvlMax;
		}
	}
	/// <summary>
	/// Only trophies and lifetime totals are written. Per-game counters like Killed and Dead are
	/// not, and the whole file is replaced each time.
	/// </summary>
	public static void SaveGlobalData ()
	{
		GlobalDatas datas = new GlobalDatas ();

		datas.Achiev1 = Achiev1;
		datas.Achiev2 = Achiev2;
		datas.Achiev3 = Achiev3;
		datas.Achiev4 = Achiev4;
		datas.Achiev5 = Achiev5;
		datas.Achiev6 = Achiev6;
		datas.Achiev7 = Achiev7;
		datas.Achiev8 = Achiev8;

		datas.TotalKilled = TotalKilled;
		datas.TotalBoss = TotalBoss;
		datas.TotalDead = TotalDead;
		datas.TotalObjects = TotalObjects;
		datas.TotalChests = TotalChests;
		datas.TotalGold = TotalGold;
		datas.ExpMax = ExpMax;
		datas.SpriteLvlMax = SpriteLvlMax;

		File.WriteAllText (Application.persistentDataPath + "/Stats.dat", JsonUtility.ToJson (datas));
	}
}

/// <summary>
/// Field names must match GlobalVars so the JSON round trip keeps each value.
/// </summary>
[Serializable]
class GlobalDatas
{
	// Trophies
	public bool 	Achiev1;
	public bool 	Achiev2;
	public bool 	Achiev3;
	public bool 	Achiev4;
	public bool 	Achiev5;
	public bool 	Achiev6;
	public bool 	Achiev7;
	public bool 	Achiev8;

	// Stats!
	public int	TotalKilled;		// Monsters killed
	public int	TotalBoss;			// Boss killed
	public int	TotalDead;			// Dead
	public int	TotalObjects;		// Objets volés dans les coffres
	public int 	TotalChests;		// Coffres ouverts
	public int	TotalGold;			// Gold gained
	public int	ExpMax;				// Max experience accumulated in a game
	public int	SpriteLvlMax;		// Max level reached in a game
}
