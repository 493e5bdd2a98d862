/*
 * Builds a helmet drop from a level, rarity, aspect and type string. Init sets the title and bonus
 * count from Rare, lets GlobalVars.CreateBonusList flag which of eleven bonuses apply, then rolls
 * each flagged stat. Each rolled stat adds a line to Special, is counted in NbLines and raises
 * Price, and the final Defense ends up in Main. Rare 3 skips the rolls and derives fixed values
 * from the level, which UpdateHerosObject later recomputes from the hero sprite's level. Copy,
 * Save and Load move the same set of fields between helmets and ItemsDatas records.
 */
using UnityEngine;

using System;

public class Helmet : Dropped
{
	/// <summary>
	/// The Def* fields and BonusEsq are percentages, as the Special text shows. Defense is the
	/// total shown in Main and already includes BonusDef.
	/// </summary>
	private int Defense;
	private int BonusDef;
	private int DefFire;
	private int DefIce;
	private int DefLightning;
	private int DefPoison;
	private int BonusEsq;

	public Helmet():base()
	{
		
	}

	public override void Init(int level, int rare, int aspect, string type)
	{
		int NbBonus = 0;

		// Values climb to 100, and each gap from the previous value is one bonus's width: 15 per
		// element, 11 for BonusExp and BonusDef, 10 for BonusEsq and 2 per attribute.
		int[] Proba = new int[] {15, 30, 45, 60, 71, 82, 92, 94, 96, 98, 100};	// 0 DefFire, 1 DefIce, 2 DefLightning, 3 DefPoison, 4 BonusExp, 5 BonusDef, 6 BonusEsq, 7 BonusStr, 8 BonusInt, 9 BonusDex, 10 BonusVit
		
		bool[] Bonus;
		int BonusVal;
		Rare = rare;
		Type = type;
		Aspect = aspect;
		
		if(Rare == 3)
		{
			NbBonus = 5;
			Titre = "Hero's " + Type;
		}
		else if(Rare == 2)
		{
			// level / 10 is integer division, so level 25 gives 2 + 2 = 4 bonuses; Rare 2 stops at
			// 6 from level 40, and Rare 1 stops at 5.
			NbBonus = 2 + Math.Min((int)Mathf.Floor(level / 10), 4);
			Titre = "Exceptional " + Type;
		}
		else if(Rare == 1)
		{
			NbBonus = 1 + Math.Min((int)Mathf.Floor(level / 10), 4);
			Titre = "Magical " + Type;
		}
		else
		{
			Titre = "Basic " + Type;
		}
		
		// Slot order must match the Proba comment and the Bonus[i] checks below.
		Bonus = new bool[11];
		GlobalVars.CreateBonusList(NbBonus, Proba, ref Bonus);

		if(Rare == 3)
		{
			Price = 5000;
				
			Special += "Helm evolves with the hero's level\n";
			NbLines++;
				
			
			// Level 5 gives reductions of 14, BonusExp 1 + 5 + 5 = 11, BonusDef 14 and Defense 32
			// * 5 + 14 = 174. Price is a flat 5000, and the flagged Bonus list goes unread.
			BonusVal = level + 9;
			DefFire = BonusVal;
			DefIce = BonusVal;
			DefLightning = BonusVal;
			DefPoison = BonusVal;
			Special += "Magical damage reduced by " + BonusVal + "%\n";
			NbLines++;
				
			BonusExp = 1 + Math.Min(level, 19) + level;
			Special += "Experience: +" + BonusExp + "\n";
			NbLines++;
	
			BonusDef = 9 + level;
			Special += "Defense: +" + BonusDef + "\n";
			NbLines++;
			Defense = 32 * level + BonusDef;
			Main = "Defense: " + Defense;
		}
		else
		{
	
			// Level 10 at Rare 1 starts at 10 * 200 = 2000; each rolled bonus then adds 5, 30 or
			// 60 per point.
			Price = level * (150*Rare + 50);
			
			if (Bonus[0])
			{
				// Unity's int Range excludes its upper bound, so level 10 gives 12 to 19%.
				DefFire = 2 + level + UnityEngine.Random.Range(0, 8);
				Special += "Fire damage reduced by " + DefFire + "%\n";
                NbLines++;
				Price += 5*DefFire;
			}
			if(Bonus[1])
			{
				DefIce = 2 + level + UnityEngine.Random.Range(0, 8);
                Special += "Ice damage reduced by " + DefIce + "%\n";
                NbLines++;
				Price += 5*DefIce;
			}
			if(Bonus[2])
			{
				DefLightning = 2 + level + UnityEngine.Random.Range(0, 8);
                Special += "Ligthning damage reduced by " + DefLightning + "%\n"; 
                NbLines++;
				Price += 5*DefLightning;
			}
			if(Bonus[3])
			{
				DefPoison = 2 + level + UnityEngine.Random.Range(0, 8);
                Special += "Poison damage reduced by " + DefPoison + "%\n";
                NbLines++;
				Price += 5*DefPoison;
			}
			if(Bonus[4])
			{
				// The fixed part caps at 20 from level 19, while the random part, 0 to level,
				// keeps growing.
				BonusExp = 1 + Math.Min(level, 19) + UnityEngine.Random.Range(0, level + 1);
				Special += "Experience: +" + BonusExp + "\n";
				NbLines++;
				Price += 30*BonusExp;
			}
			if(Bonus[5])
			{
				// Must be rolled before the Defense block, which adds BonusDef into every formula.
				BonusDef = 1 + level + UnityEngine.Random.Range(0, 6);
				Special += "Defense: +" + BonusDef + "\n";
				NbLines++;
				Price += 5*BonusDef;
			}
			if(Bonus[6])
			{
				BonusEsq = 1 + level + UnityEngine.Random.Range(0, 5);
				Special += "Dodge: +" + BonusEsq + "%\n";
				NbLines++;
				Price += 30*BonusEsq;
			}
			if(Bonus[7])
			{
				BonusStr = 1 + (int)Mathf.Floor(level / 2) + UnityEngine.Random.Range(0, 4);
				Special += "Strength: +" + BonusStr + "\n";
				NbLines++;
				Price += 60*BonusStr;
			}
			if(Bonus[8])
			{
				BonusInt = 1 + (int)Mathf.Floor(level / 2) + UnityEngine.Random.Range(0, 4);
				Special += "Intelligence: +" + BonusInt + "\n";
				NbLines++;
				Price += 60*BonusInt;
			}
			if(Bonus[9])
			{
				BonusDex = 1 + (int)Mathf.Floor(level / 2) + UnityEngine.Random.Range(0, 4);
				Special += "Dexterity: +" + BonusDex + "\n";
				NbLines++;
				Price += 60*BonusDex;
			}
			if(Bonus[10])
			{
				BonusVit = 1 + (int)Mathf.Floor(level / 2) + UnityEngine.Random.Range(0, 4);
				Special += "Vitality: +" + BonusVit + "\n";
				NbLines++;
				Price += 60*BonusVit;
			}
		
			// Aspect 1-2, 3-4 and anything else pick base multipliers 10/12/14, 14/17/20 and
			// 20/24/28 for Rare 0, 1 and higher, plus a random spread below 2, 3 or 4 times level.
			// Aspect 3, Rare 1, level 10 gives 170 + 0..29 + BonusDef.
			if (Aspect == 1 || Aspect == 2)
			{
				if (Rare == 0)
				{
					Defense = (10 * level) + UnityEngine.Random.Range(0, 2*level) + BonusDef;
				}
				else if(Rare == 1)
				{
					Defense = (12 * level) + UnityEngine.Random.Range(0, 2*level) + BonusDef;
				}
				else
				{
					Defense = (14 * level) + UnityEngine.Random.Range(0, 2*level) + BonusDef;
				}
			}
			else if (Aspect == 3 || Aspect == 4)
			{
				if (Rare == 0)
				{
					Defense = (14 * level) + UnityEngine.Random.Range(0, 3*level) + BonusDef;
				}
				else if(Rare == 1)
				{
					Defense = (17 * level) + UnityEngine.Random.Range(0, 3*level) + BonusDef;
				}
				else
				{
					Defense = (20 * level) + UnityEngine.Random.Range(0, 3*level) + BonusDef;
				}
			}
			else
			{
				if (Rare == 0)
				{
					Defense = (20 * level) + UnityEngine.Random.Range(0, 4*level) + BonusDef;
				}
				else if(Rare == 1)
				{
					Defense = (24 * level) + UnityEngine.Random.Range(0, 4*level) + BonusDef;
				}
				else
				{
					Defense = (28 * level) + UnityEngine.Random.Range(0, 4*level) + BonusDef;
				}
			}
			Main = "Defense: " + Defense;
		}
	}
	public override void Copy(Dropped Object)
	{
		// The source must carry a Helmet component; every stored field is taken from its getters
		// and nothing is re-rolled.
		Helmet Loot = Object.GetComponent<Helmet>();
		
		Type = Loot.GetTypeStr();
		Titre = Loot.GetTitre();
		Special = Loot.GetSpecial();
		Main = Loot.GetMain();
		Price = Loot.GetPrice();
		
		Rare = Loot.GetRare();
		Aspect = Loot.GetAspect();
		BonusStr = Loot.GetBonusStr();
		BonusInt = Loot.GetBonusInt();
		BonusDex = Loot.GetBonusDex();
		BonusVit = Loot.GetBonusVit();
		BonusExp = Loot.GetBonusExp();
		BonusDef = Loot.GetBonusDef();
		DefFire = Loot.GetBonusFire();
		DefIce = Loot.GetBonusIce();
		DefLightning = Loot.GetBonusLightning();
		DefPoison = Loot.GetBonusPoison();
		BonusEsq = Loot.GetBonusEsq();
		Defense = Loot.GetDefense();				
	}
	public override void Save(ref ItemsDatas data)
	{
		// A new ItemsDatas replaces the caller's record, so fields helmets don't use stay at their
		// defaults.
		data = new ItemsDatas();
		
		data.Type = Type;
		data.Titre = Titre;
		data.Special = Special;
		data.Main = Main;
		data.Price = Price;
		
		
		data.Rare = Rare;
		data.Aspect = Aspect;
		data.BonusStr = BonusStr;
		data.BonusInt = BonusInt;
		data.BonusDex = BonusDex;
		data.BonusVit = BonusVit;
		data.BonusExp = BonusExp;
		data.BonusDef = BonusDef;
		data.DefFire = DefFire;
		data.DefIce = DefIce;
		data.DefLightning = DefLightning;
		data.DefPoison = DefPoison;
		data.BonusEsq = BonusEsq;
		data.Defense = Defense;
	}

	public override void Load(ItemsDatas data)
	{
		// Restores exactly what Save wrote, without recomputing text or stats.
		Type = data.Type;
		Titre = data.Titre;
		Special = data.Special;
		Main = data.Main;
		Price = data.Price;

		Rare = data.Rare;
		Aspect = data.Aspect;
		BonusStr = data.BonusStr;
		BonusInt = data.BonusInt;
		BonusDex = data.BonusDex;
		BonusVit = data.BonusVit;
		BonusExp = data.BonusExp;
		BonusDef = data.BonusDef;
		DefFire = data.DefFire;
		DefIce = data.DefIce;
		DefLightning = data.DefLightning;
		DefPoison = data.DefPoison;
		BonusEsq = data.BonusEsq;
		Defense = data.Defense;
	}
	
	public int GetBonusDef()
	{
		return BonusDef;
	}
	public int GetBonusFire()
	{
		return DefFire;
	}
	public int GetBonusIce()
	{
		return DefIce;
	}
	public int GetBonusLightning()
	{
		return DefLightning;
	}
	public int GetBonusPoison()
	{
		return DefPoison;
	}
	public int GetBonusEsq()
	{
		return BonusEsq;
	}
	public int GetDefense()
	{
		return Defense;
	}
	
	
	// Hero's helm evolves with the hero's level	
	public void UpdateHerosObject()
	{
		// Hero level 13 gives lvl floor(13/4 + 1) = 4: reductions 13, BonusExp 9, BonusDef 13 and
		// Defense 141. Special is overwritten here rather than appended to.
		int lvl = (int)Mathf.Floor(GlobalVars.Sprite.GetLevel()/4 + 1);
						
		int BonusVal;
		
		Price = 5000;
		Special = "Helm evolves with the hero's level\n";
		NbLines++;
		
		BonusVal = lvl + 9;
		DefFire = BonusVal;
		DefIce = BonusVal;
		DefLightning = BonusVal;
		DefPoison = BonusVal;
		Special += "Magical damage reduced by " + BonusVal + "%\n";
		NbLines++;
		
		BonusExp = 1 + Math.Min(lvl, 19) + lvl;
		Special += "Experience: +" + BonusExp + "\n";
		NbLines++;

		BonusDef = 9 + lvl;
		Special += "Defense: +" + BonusDef + "\n";
		NbLines++;
		
		Defense = 32*lvl + BonusDef;
		Main = "Defense: " + Defense;
	}
	
}
