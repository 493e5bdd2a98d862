/*
 * Builds and holds a weapon item. Init rolls rarity-driven bonuses, appends one display line per
 * bonus to Special while counting NbLines, and prices the item; it then sets the damage range and
 * attack delay from Type and Aspect. Hero's items (rarity 3) skip the random rolls and get fixed
 * level-scaled bonuses, which UpdateHerosObject later recomputes from the hero's current level.
 * Degats turns the stored range into one random hit value. Copy, Save and Load move the same set
 * of fields between items and ItemsDatas, so a new field must be added to all three to survive
 * cloning and saving.
 */
using UnityEngine;

public class Arme : Dropped
{
    private int DegatMax;
    private int DegatMin;
    private int Cadence; // retard avant la nouvelle attaque

    private int BonusMagic;
    private int MagicType; // 0=fire ; 1=ice

    private int BonusSpeed;
    private int BonusAtt; // ajout aux dégâts min et max de l'arme seulement

    private int VolMana; // taux de transformation des dégâts d'arme en mana
    private int VolLife; // taux de transformation des dégâts d'arme en points de vie

    /// <summary>
    /// Indexed by the skill number chosen in Init; a rolled skill bonus stores the item level in
    /// that one slot and leaves the others at zero.
    /// </summary>
    private int[] BonusSkill = new int[8]; // 8 = nb total de skills

    public override void Init(int level, int rare, int aspect, string type)
    {
        // Stays 0 for Basic items, which get no rolled bonuses.
        int nbBonus = 0; // nombre de bonus
        int i = 0;

        Rare = rare;
        Type = type;
        Aspect = aspect;

        if (Rare == 3)
        {
            nbBonus = 5;
            Titre = "Hero's "+ Type;
        }
        else if(Rare == 2)
        {
            // Integer division happens before FloorToInt, so level 25 gives 2 and nbBonus 6; the
            // extra count caps at 4, reached from level 40, for a maximum of 8.
            nbBonus = 4 + Mathf.Min(Mathf.FloorToInt(level / 10), 4);
            Titre = "Exceptional "+ Type;
        }
        else if (Rare == 1)
        {
            // Same scaling as Exceptional but two fewer: level 25 gives 4, and level 40 and above
            // gives 6.
            nbBonus = 2 + Mathf.Min(Mathf.FloorToInt(level / 10), 4);
            Titre = "Magical "+ Type;
        }
        else
        {
            Titre = "Basic "+Type;
        }

        // exist is read below as one flag per bonus block, index 0 for experience through index 10
        // for life conversion; the eleven values in max are passed alongside, one per slot.
        bool[] exist = new bool[11];
        int[] max = new int[11] { 15, 30, 40, 50, 70, 80, 87, 94, 96, 98, 100 };
        GlobalVars.CreateBonusList(nbBonus, max, ref exist);

        // Hero's items ignore exist and always get the same bonus set, each scaled by level.
        if (Rare == 3)
        {
            Price = 5000;

            // Special is appended to rather than reset, and NbLines tracks how many lines it
            // holds, so every append adds the number of newlines it writes.
            Special = Special + Type+ " evolves with the hero's level\n"; NbLines ++;

            // 5% plus 5 per level, capped at 40 extra: level 3 gives 20%, and level 8 and above
            // gives 45%.
            VolLife = 5 + Mathf.Min(5 * level, 40);
            Special = Special + "Each strike converts " + VolLife + "%\nof the degats into life\n"; NbLines = NbLines + 2;
            VolMana = 5 + Mathf.Min(5 * level, 40);
            Special = Special + "Each strike converts " + VolMana + "%\nof the degats into mana\n"; NbLines = NbLines + 2;

            // Level 10 gives 10 + 7 = 17; below level 7 it is simply twice the level.
            BonusAtt = level + Mathf.Min(level, 7);
            Special = Special + "Attack: +" + BonusAtt + "\n"; NbLines++;

            // Integer arithmetic: level 5 gives 5/2 = 2 plus 4, so BonusMagic is 7; a Hero's item
            // always deals fire.
            BonusMagic = 1 + Mathf.FloorToInt(level / 2 + level - 1);
            MagicType = 0;
            Special = Special + "+" + BonusMagic + " fire damage\n"; NbLines++;
        }
        else
        {
            // Base price grows with level and rarity: level 10 gives 500 for Basic and 2000 for
            // Magical; each bonus below adds its value times a per-bonus weight.
            Price = level * (150 * Rare + 50);
            
            if (exist[0])
            {
                // Integer Random.Range excludes its upper bound, so the random part is 0..level:
                // level 5 gives 6 to 11.
                BonusExp = 1 + Mathf.Min(level, 19) + Random.Range(0, level + 1);
                Special = Special + "Experience: +" + BonusExp + "\n"; NbLines++;
                Price += 30 * BonusExp;
            }

            if (exist[1])
            {
                // Level 7 gives 7/2 = 3 and a bonus of 4; from level 8 it stays at 5.
                BonusSpeed = 1 + Mathf.Min(Mathf.FloorToInt(level / 2), 4);
                Special = Special + "Attack speed: +" + BonusSpeed + "\n"; NbLines++;
                Price += 30 * BonusSpeed;
            }

            if (exist[2])
            {
                // Random.Range(0, 4) adds 0 to 3; the same formula feeds strength, intelligence,
                // dexterity and vitality.
                BonusStr = 1 + Mathf.FloorToInt(level / 2) + Random.Range(0, 4);
                Special = Special + "Strength: +" + BonusStr + "\n"; NbLines++;
                Price += 60*BonusStr;
            }

            if (exist[3])
            {
                BonusInt = 1 + Mathf.FloorToInt(level / 2) + Random.Range(0, 4);
                Special = Special + "Intelligence: +" + BonusInt + "\n"; NbLines++;
                Price += 60*BonusInt;
            }

            if (exist[4])
            {
                BonusDex = 1 + Mathf.FloorToInt(level / 2) + Random.Range(0, 4);
                Special = Special + "Dexterity: +" + BonusDex + "\n"; NbLines++;
                Price += 60*BonusDex;
            }

            if (exist[5])
            {
                BonusVit = 1 + Mathf.FloorToInt(level / 2) + Random.Range(0, 4);
                Special = Special + "Vitality: +" + BonusVit + "\n"; NbLines++;
                Price += 60*BonusVit;
            }

            if (exist[6])
            {
                // Rolls from 1 up to level + min(level + 1, 8) - 1: level 3 gives 1..6, and level
                // 10 gives 1..17.
                BonusAtt = Random.Range(1, level + Mathf.Min(level + 1, 8));
                Special = Special + "Attack: +" + BonusAtt + "\n"; NbLines++;
                Price += 80*BonusAtt;
            }

            if (exist[7])
            {
                // The random part is 0..level-1, and the element is a coin flip between fire (0)
                // and ice (1).
                BonusMagic = 1 + Mathf.FloorToInt(level / 2) + Random.Range(0, level);
                MagicType = Random.Range(0, 2);
                if (MagicType == 0)
                {
                    Special = Special + "+" + BonusMagic + " fire damage\n";
                }
                else
                {
                    Special = Special + "+" + BonusMagic + " ice damage\n";
                }
                NbLines++;
                Price += 80 * BonusMagic;
            }

            if (exist[8])
            {
                // Maps 24 equal outcomes onto the eight skills with weights 4,4,3,3,4,4,1,1, so
                // skills 6 and 7 each come up 1 time in 24.
                i = Random.Range(0, 24);
                if (i < 4)
                {
                    i = 0;
                }
                else if (i < 8)
                {
                    i = 1;
                }
                else if (i < 11)
                {
                    i = 2;
                }
                else if (i < 14)
                {
                    i = 3;
                }
                else if (i < 18)
                {
                    i = 4;
                }
                else if (i < 22)
                {
                    i = 5;
                }
                else if (i < 23)
                {
                    i = 6;
                }
                else
                {
                    i = 7;
                }
                Special = Special + "Add " + level + " point(s) to\ncapacity " + GlobalVars.Inventory.GetSkillName(i) + "\n";
                NbLines = NbLines + 2;
                // Adds 20 per skill index, so skill 5 adds 100 and skill 0 adds nothing.
                Price += 20 * i;
                BonusSkill[i] = level;
            }

            if (exist[9])
            {
                // Same 5%-per-level curve as the Hero's branch, capped at 45%; the price adds 10
                // per percent.
                VolMana = 5 + Mathf.Min(5 * level, 40);
                Special = Special + "Each strike converts " + VolMana + "%\nof the degats into mana\n"; NbLines = NbLines + 2;
                Price += 10 * VolMana;
            }

            if (exist[10])
            {
                VolLife = 5 + Mathf.Min(5 * level, 40);
                Special = Special + "Each strike converts " + VolLife + "%\nof the degats into life\n"; NbLines = NbLines + 2;
                Price += 10 * VolLife;
            }
        }

        // Damage is set for every rarity, as multiples of level chosen by Type and Aspect; aspects
        // outside the listed pairs fall into the strongest tier.
        if(Type == "Axe")
        {
            // Axe tiers key on aspects 7 to 10, while Staff and other types use 1 to 4.
            if(Aspect == 7 || Aspect == 8)
            {
                DegatMin = 4 * level;
                DegatMax = 5 * level;
            }
            else if (Aspect == 9 || Aspect == 10)
            {
                DegatMin = 5 * level;
                DegatMax = 6 * level;
            }
            else
            {
                DegatMin = 6 * level;
                DegatMax = 7 * level;
            }
            // Axes get the longest attack delay (25), staffs 20, and every other type 15.
            Cadence = 25;
        }
        else if (Type == "Staff")
        {
            if (Aspect == 1 || Aspect == 2)
            {
                DegatMin = level;
                DegatMax = 2 * level;
            }
            else if (Aspect == 3 || Aspect == 4)
            {
                DegatMin = 2 * level;
                DegatMax = 3 * level;
            }
            else
            {
                DegatMin = 3 * level;
                DegatMax = 4 * level;
            }
            Cadence = 20;
        }
        else
        {
            if (Aspect == 1 || Aspect == 2)
            {
                DegatMin = level;
                DegatMax = 2 * level;
            }
            else if (Aspect == 3 || Aspect == 4)
            {
                DegatMin = 2 * level;
                DegatMax = 3 * level;
            }
            else
            {
                DegatMin = 3 * level;
                DegatMax = 4 * level;
            }
            Cadence = 15;
        }
        Main = "Damage: " + DegatMin + " - " + DegatMax;
    }

    public float Degats()
    {
        // The inventory-wide attack bonus shifts both ends equally, so the spread stays DegatMax -
        // DegatMin.
        int MinDeg = DegatMin+ GlobalVars.Inventory.GetBonusAtt();
        int MaxDeg = DegatMax + GlobalVars.Inventory.GetBonusAtt();
        // Float Random.Range includes both ends: DegatMin 10, DegatMax 20 and an inventory bonus
        // of 3 give a value from 13 to 23.
        return (MinDeg + Random.Range(0f, MaxDeg-MinDeg));
    }

    public override void Copy(Dropped Object)
    {
        // Fields are read from the Arme component on the passed item's GameObject, so the source
        // must carry one.
        Arme Loot = Object.GetComponent<Arme>();

        Type = Loot.GetTypeStr();
        Titre = Loot.GetTitre();
        Special = Loot.GetSpecial();
        Main = Loot.GetMain();
        Price = Loot.GetPrice();
        Rare = Loot.GetRare();
        Aspect = Loot.GetAspect();
        DegatMax = Loot.GetDegatMax();
        DegatMin = Loot.GetDegatMin();
        Cadence = Loot.GetCadence();
        BonusMagic = Loot.GetBonusMagic();
        MagicType = Loot.GetMagicType();
        BonusSpeed = Loot.GetBonusSpeed();
        BonusStr = Loot.GetBonusStr();
        BonusInt = Loot.GetBonusInt();
        BonusDex = Loot.GetBonusDex();
        BonusVit = Loot.GetBonusVit();
        BonusExp = Loot.GetBonusExp();
        BonusAtt = Loot.GetBonusAtt();
        VolMana = Loot.GetVolMana();
        VolLife = Loot.GetVolLife();
        BonusSkill = Loot.GetBonusSkill();
    }

    public override void Save(ref ItemsDatas data)
    {
        // Replaces the caller's ItemsDatas through the ref parameter, so earlier contents are
        // dropped rather than merged.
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
        data.DegatMax = DegatMax;
        data.DegatMin = DegatMin;
        data.Cadence = Cadence;
        data.BonusMagic = BonusMagic;
        data.MagicType = MagicType;
        data.BonusSpeed = BonusSpeed;
        data.BonusAtt = BonusAtt;
        data.VolMana = VolMana;
        data.VolLife = VolLife;
        data.BonusSkill = BonusSkill;
    }

    /// <summary>
    /// Mirrors Save field for field, restoring the rolled values directly without rerunning Init.
    /// </summary>
    public override void Load(ItemsDatas data)
    {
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
        DegatMax = data.DegatMax;
        DegatMin = data.DegatMin;
        Cadence = data.Cadence;
        BonusMagic = data.BonusMagic;
        MagicType = data.MagicType;
        BonusSpeed = data.BonusSpeed;
        BonusAtt = data.BonusAtt;
        VolMana = data.VolMana;
        VolLife = data.VolLife;
        BonusSkill = data.BonusSkill;
    }

    public int GetDegatMax()
    {
        return DegatMax;
    }

    public int GetDegatMin()
    {
        return DegatMin;
    }

    public int GetCadence()
    {
        return Cadence;
    }

    public int GetBonusMagic()
    {
        return BonusMagic;
    }

    public int GetMagicType()
    {
        return MagicType;
    }

    public int GetBonusSpeed()
    {
        return BonusSpeed;
    }

    public int GetBonusAtt()
    {
        return BonusAtt;
    }

    public int GetVolMana()
    {
        return VolMana;
    }

    public int GetVolLife()
    {
        return VolLife;
    }

    public int[] GetBonusSkill()
    {
        return BonusSkill;
    }

    public void UpdateHerosObject()
    {
        // Item level rises by one per four hero levels: hero level 9 gives 9/4 = 2, so Level is 3.
        int Level = Mathf.FloorToInt(GlobalVars.Sprite.GetLevel()/4)+1;

        Price = 5000;

        // Special is rebuilt from scratch here instead of appended, so repeated calls replace the
        // bonus text.
        Special = Type + " evolves with the hero's level\n"; NbLines++;

        VolLife = 5 + Mathf.Min(5 * Level, 40);
        Special = Special + "Each strike converts " + VolLife + "%\nof the degats into life\n"; NbLines = NbLines + 2;
        VolMana = 5 + Mathf.Min(5 * Level, 40);
        Special = Special + "Each strike converts " + VolMana + "%\nof the degats into mana\n"; NbLines = NbLines + 2;

        BonusAtt = Level + Mathf.Min(Level, 7);
        Special = Special + "Attack: +" + BonusAtt + "\n"; NbLines++;

        BonusMagic = 1 + Mathf.FloorToInt(Level / 2 + Level - 1);
        MagicType = 0;
        Special = Special + "+" + BonusMagic + " fire damage\n"; NbLines++;

        // Uses the 3x-4x tier whatever the Type or Aspect; Cadence keeps the value set by Init or
        // Load.
        DegatMin = 3 * Level;
        DegatMax = 4 * Level;
        Main = "Damage: " + DegatMin + " - " + DegatMax;
    }
}
