/*
 * Builds a necklace drop. Init sets the title and bonus count from Rare, lets
 * GlobalVars.CreateBonusList flag bonuses among sixteen slots, then, for any Rare other than 3,
 * rolls each flagged one into its field. Each roll also adds a Special line, counts toward NbLines
 * and raises Price. Unlike helmets and shields it sets no Defense or Main, and it adds attack,
 * attack speed, life and mana steal and per-skill points. Rare 3 instead derives fixed values from
 * the level, which UpdateHerosObject recomputes from the hero sprite's level. Copy, Save and Load
 * carry the same fields, BonusSkill array included, between necklaces and ItemsDatas.
 */
using UnityEngine;

using System;

public class Necklace : Dropped {
	/// <summary>
	/// BonusSkill holds points per skill index 0 to 7 and is written only by the skill bonus.
	/// VolMana and VolLife are the percent of damage turned into mana or life.
	/// </summary>
	private int BonusAtt;
	private int BonusDef;
	private int DefFire;
	private int DefIce;
	private int DefLightning;
	private int DefPoison;
	private int BonusSpeed;
	private int BonusEsq;
	private int VolMana;
	private int VolLife;
	private int[] BonusSkill = new int[8];

	public Necklace():base()
	{
		
	}
	
	public override void Init(int level, int rare, int aspect, string type)
	{
		int NbBonus = 0;
		// Cumulative thresholds for 16 bonuses, in the order of the blocks below.
		int[] Proba = new int[] {15, 30, 45, 60, 64, 68, 72, 76, 78, 82, 86, 90, 94, 96, 99, 100};	// 0 DefFire, 1 DefIce, 2 DefLightning, 3 DefPoison, 4 BonusSpeed, 5 BonusExp, 6 BonusDef, 7 BonusEsq, 8 BonusStr, 9 BonusInt, 10 BonusDex, 11 BonusVit, 12 BonusAtt, 13 skill, 14 VolMana, 15 VolLife
	
		bool[] Bonus;
		int BonusVal = 0;
		
		Rare = rare;
		Type = type;
		Aspect = aspect;

		// Rare 0 matches none of these branches, so NbBonus stays 0 and Titre is not set here.
		if(Rare == 3)
		{
			NbBonus = 4;
			Titre = "Hero's " + Type;
		}
		else if(Rare == 2)
		{
			// Level 30 gives 4 + 30/12 = 6 bonuses with integer division; Rare 2 caps at 8 from
			// level 48, and Rare 1 caps at 6.
			NbBonus = 4 + Math.Min((int)Mathf.Floor(level / 12), 4);
			Titre = "Exceptional " + Type;
		}
		else if(Rare == 1)
		{
			NbBonus = 2 + Math.Min((int)Mathf.Floor(level / 12), 4);
			Titre = "Magical " + Type;
		}

		// Slot order must match the Proba comment and the Bonus[i] checks below.
		Bonus = new bool[16];
		GlobalVars.CreateBonusList(NbBonus, Proba, ref Bonus);
		
		if(Rare == 3)
		{
			Price = 5000;
				
			Special += "Evolves with the hero's level\n";
			NbLines++;
				
			// Level 5 gives every attribute 1 + 2 + 3 = 6, VolLife and VolMana 5 + 25 = 30 and
			// BonusAtt 5 + 5 = 10. Steal caps at 45 from level 8, and the attack addend caps at 7.
			BonusVal = 1 + (int)Math.Floor(level/2d) + 3;
			BonusStr = BonusVal;
			BonusInt = BonusVal;
			BonusDex = BonusVal;
			BonusVit = BonusVal;
			Special += "+" + BonusVal + " to all attributes\n";
			NbLines++;
				
			VolLife = 5 + Math.Min(5*level, 40);
			Special += "Each strike converts " + VolLife + "%\nof the degats into life\n";
            // Counts two lines because the message holds an embedded line break.
            NbLines += 2;
				
			VolMana = 5 + Math.Min(5*level, 40);
			Special += "Each strike converts " + VolMana + "%\nof the degats into mana\n";
            NbLines += 2;
				
			BonusAtt = level + Math.Min(level,7);
			Special += "Attack: +" + BonusAtt + "\n";
			NbLines++;
				
		}
		else
		{
			Price = level * (150*Rare + 50);
			
			if (Bonus[0])
			{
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
				// There is no random part: level 5 gives 1 + 2 = 3, capped at 5 from level 8.
				BonusSpeed = 1 + Math.Min((int)Mathf.Floor(level / 2), 4);
				Special += "Attack speed: +" + BonusSpeed + "\n";
				NbLines++;
				Price += 30*BonusSpeed;
			}
			if(Bonus[5])
			{
				BonusExp = 1 + Math.Min(level, 19) + UnityEngine.Random.Range(0, level + 1);
				Special += "Experience: +" + BonusExp + "\n";
				NbLines++;
				Price += 30*BonusExp;
			}
			if(Bonus[6])
			{
				BonusDef = 1 + level + UnityEngine.Random.Range(0, 6);
				Special += "Defense: +" + BonusDef + "\n";
				NbLines++;
				Price += 5*BonusDef;
			}
			if(Bonus[7])
			{
				BonusEsq = 1 + level + UnityEngine.Random.Range(0, 5);
				Special += "Dodge: +" + BonusEsq + "%\n";
				NbLines++;
				Price += 30*BonusEsq;
			}
			if(Bonus[8])
			{
				BonusStr = 1 + (int)Mathf.Floor(level / 2) + UnityEngine.Random.Range(0, 4);
				Special += "Strength: +" + BonusStr + "\n";
				NbLines++;
				Price += 60*BonusStr;
			}
			if(Bonus[9])
			{
				BonusInt = 1 + (int)Mathf.Floor(level / 2) + UnityEngine.Random.Range(0, 4);
				Special += "Intelligence: +" + BonusInt + "\n";
				NbLines++;
				Price += 60*BonusInt;
			}
			if(Bonus[10])
			{
				BonusDex = 1 + (int)Mathf.Floor(level / 2) + UnityEngine.Random.Range(0, 4);
				Special += "Dexterity: +" + BonusDex + "\n";
				NbLines++;
				Price += 60*BonusDex;
			}
			if(Bonus[11])
			{
				BonusVit = 1 + (int)Mathf.Floor(level / 2) + UnityEngine.Random.Range(0, 4);
				Special += "Vitality: +" + BonusVit + "\n";
				NbLines++;
				Price += 60*BonusVit;
			}
			
			if(Bonus[12])
			{
				// The upper bound is exclusive: level 3 rolls Range(1, 7), giving 1 to 6, and
				// level 10 gives 1 to 17.
				BonusAtt = UnityEngine.Random.Range(1, level + Math.Min(level+1, 8));
				Special += "Attack: +" + BonusAtt + "\n";
				NbLines++;
				Price += 80*BonusAtt;
			}
			if(Bonus[13])
			{
				
				// Maps 0..23 onto skill indexes with widths 4, 4, 3, 3, 4, 4, 1, 1, so skills 6
				// and 7 each come up once in 24; a roll of 12 gives skill 3.
				BonusVal = UnityEngine.Random.Range(0, 24);
				if(BonusVal < 4)
					BonusVal = 0;
				else if(BonusVal < 8)
					BonusVal = 1;
				else if(BonusVal < 11)
					BonusVal = 2;
				else if(BonusVal < 14)
					BonusVal = 3;
				else if(BonusVal < 18)
					BonusVal = 4;
				else if(BonusVal < 22)
					BonusVal = 5;
				else if(BonusVal < 23)
					BonusVal = 6;
				else 
					BonusVal = 7;
				// Every skill grants level points, but the price grows with the skill index, not
				// the points: skill 7 adds 140 and skill 0 adds nothing.
				Special += "Add " + (level) + " point(s) to\ncapacity " + GlobalVars.Inventory.GetSkillName(BonusVal) + "\n";
				NbLines+=2;
				Price += 20*(BonusVal);
				
				// Only one slot is written per Init; the other slots keep their values.
				BonusSkill[BonusVal] = level;
				
			}
			if(Bonus[14])
			{
				// Uses the same formula as the Rare 3 values: level 3 gives 20%, worth 200 in
				// price.
				VolMana = 5 + Math.Min(5*level, 40);
				Special += "Each strike converts " + VolMana + "%\nof the degats into mana\n";
                NbLines += 2;
				Price += 10*(VolMana);
			}
			if(Bonus[15])
			{
				VolLife = 5 + Math.Min(5*level, 40);
				Special += "Each strike converts " + VolLife + "%\nof the degats into life\n";
                NbLines += 2;
				Price += 10*(VolLife);
			}
		}
	}
	public override void Copy(Dropped Object)
	{
		// The source must carry a Necklace component. BonusSkill is an array, so the assignment
		// below leaves both necklaces sharing one array.
		Necklace Loot = Object.GetComponent<Necklace>();
		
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
		BonusAtt = Loot.GetBonusAtt();
		BonusDef = Loot.GetBonusDef();
		DefFire = Loot.GetBonusFire();
		DefIce = Loot.GetBonusIce();
		DefLightning = Loot.GetBonusLightning();
		DefPoison = Loot.GetBonusPoison();
		BonusSpeed = Loot.GetBonusSpeed();
		BonusEsq = Loot.GetBonusEsq();
		VolMana = Loot.GetVolMana();
		VolLife = Loot.GetVolLife();
		BonusSkill = Loot.GetBonusSkill();				
	}
	
	public override void Save(ref ItemsDatas data)
	{
		// data.BonusSkill receives this necklace's array reference, not a copy.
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
		data.BonusAtt = BonusAtt;
		data.BonusDef = BonusDef;
		data.DefFire = DefFire;
		data.DefIce = DefIce;
		data.DefLightning = DefLightning;
		data.DefPoison = DefPoison;
		data.BonusSpeed = BonusSpeed;
		data.BonusEsq = BonusEsq;
		data.VolMana = VolMana;
		data.VolLife = VolLife;
		data.BonusSkill = BonusSkill;
	}

	public override void Load(ItemsDatas data)
	{
		// Restores exactly what Save wrote, and BonusSkill again takes the record's array
		// reference.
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
		BonusAtt = data.BonusAtt;
		BonusDef = data.BonusDef;
		DefFire = data.DefFire;
		DefIce = data.DefIce;
		DefLightning = data.DefLightning;
		DefPoison = data.DefPoison;
		BonusSpeed = data.BonusSpeed;
		BonusEsq = data.BonusEsq;
		VolMana = data.VolMana;
		VolLife = data.VolLife;
		BonusSkill = data.BonusSkill;
	}
	
	public int GetBonusAtt()
	{
		return BonusAtt;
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
	public int GetBonusSpeed()
	{
		return BonusSpeed;
	}
	public int GetBonusEsq()
	{
		return BonusEsq;
	}
	public int GetVolMana()
	{
		return VolMana;
	}
	public int GetVolLife()
	{
		return VolLife;
	}
	/// <summary>
	/// Returns the live array, so callers that write to it change this necklace.
	/// </summary>
	public int[] GetBonusSkill()
	{
		return BonusSkill;
	}

	
	// Hero's necklace evolves with the hero's level	
	public void UpdateHerosObject()
	{
		// Hero level 20 gives lvl 6: attributes 1 + 3 + 3 = 7, steal 35% and BonusAtt 6 + 6 = 12.
		// Special is overwritten here rather than appended to.
		int lvl = (int)Mathf.Floor(GlobalVars.Sprite.GetLevel()/4 + 1);
		int BonusVal = 0;
		
		Price = 5000;
				
		Special = "Evolves with the hero's level\n";
		NbLines++;
			
		BonusVal = 1 + (int)Math.Floor(lvl/2d) + 3;
		BonusStr = BonusVal;
		BonusInt = BonusVal;
		BonusDex = BonusVal;
		BonusVit = BonusVal;
		Special += "+" + BonusVal + " to all attributes\n";
		NbLines++;
			
		VolLife = 5 + Math.Min(5*lvl, 40);
		Special += "Each strike converts " + VolLife + "%\nof the degats into life\n";
        NbLines += 2;
			
		VolMana = 5 + Math.Min(5*lvl, 40);
		Special += "Each strike converts " + VolMana + "%\nof the degats into mana\n";
        NbLines += 2;
			
		BonusAtt = lvl + Math.Min(lvl,7);
		Special += "Attack: +" + BonusAtt + "\n";
		NbLines++;
	}
}
