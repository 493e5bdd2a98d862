/*
 * Rolls a shield drop: Init derives the title and bonus count from the rarity and flags bonuses
 * through GlobalVars.CreateBonusList. For Rare 0 to 2 it then rolls each flagged stat into its
 * field, a Special line, NbLines and Price, and finally computes Defense from aspect and rarity
 * into Main. Copy, Save and Load carry the same set of values between shields and ItemsDatas, so a
 * field added here belongs in all three and in the getters Copy calls.
 */
using UnityEngine;

using System;

/// <summary>
/// Shield loot. It uses the same rolls as Helmet, but more bonuses at Rare 1 and 2 and no
/// level-scaling Rare 3 branch.
/// </summary>
public class Shield : Dropped
{
	/// <summary>
	/// The Def* fields and BonusEsq are percentages, as the Special text shows. Defense is the
	/// total shown in Main and includes BonusDef.
	/// </summary>
	private int Defense;
	private int BonusDef;
	private int DefFire;
	private int DefIce;
	private int DefLightning;
	private int DefPoison;
	private int BonusEsq;

	public Shield():base()
	{
		
	}

	public override void Init (int level, int rare, int aspect, string type)
	{
		int NbBonus = 0;

		int[] Proba = new int[] {15, 30, 45, 60, 71, 82, 92, 94, 96, 98, 100};	// 0 DefFire, 1 DefIce, 2 DefLightning, 3 DefPoison, 4 BonusExp, 5 BonusDef, 6 BonusEsq, 7 BonusStr, 8 BonusInt, 9 BonusDex, 10 BonusVit
		
		bool[] Bonus;
		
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
			// Level 25 gives 4 + 2 = 6 flagged bonuses, capped at 8 from level 40; Rare 1 reaches
			// 6 at most.
			NbBonus = 4 + Math.Min((int)Mathf.Floor(level / 10), 4);
			Titre = "Exceptional " + Type;
		}
		else if(Rare == 1)
		{
			NbBonus = 2 + Math.Min((int)Mathf.Floor(level / 10), 4);
			Titre = "Magical " + Type;
		}
		else
		{
			Titre = "Basic " + Type;
		}

		// Slot order must match the Proba comment and the Bonus[i] checks below.
		Bonus = new bool[11];
		GlobalVars.CreateBonusList(NbBonus, Proba, ref Bonus);	
		
		// Pas de shield qui evolue
		if(Rare == 3) 
		{
        }
		else
		{
	
			// Level 8 at Rare 2 starts at 8 * 350 = 2800 before bonus surcharges.
			Price = level * (150*Rare + 50);
			
			if (Bonus[0])
			{
				// Unity's int Range excludes its upper bound: level 4 gives 6 to 13%, and each
				// point adds 5 to Price.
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
				// Level 25 gives 1 + 19 plus 0 to 25, so 20 to 45; the fixed part stops growing at
				// level 19.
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
				// Level 4 gives 5 to 9%, at 30 per point.
				BonusEsq = 1 + level + UnityEngine.Random.Range(0, 5);
				Special += "Dodge: +" + BonusEsq + "%\n";
				NbLines++;
				Price += 30*BonusEsq;
			}
			if(Bonus[7])
			{
				// level / 2 is integer division: level 7 gives 1 + 3 + 0..3, so 4 to 7, at 60 per
				// point.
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

			// Aspects outside 1 to 4 fall to the last branch, and any Rare other than 0 or 1 takes
			// the top multiplier. Aspect 5, Rare 0, level 6 gives 120 + 0..23 + BonusDef.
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
		// The source must carry a Shield component; each stored field comes from its getter and
		// nothing is re-rolled.
		Shield Loot = Object.GetComponent<Shield>();
		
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
		// A new ItemsDatas replaces the caller's record, so fields shields don't use stay at their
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
}
