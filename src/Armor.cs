/*
 * Builds randomized armor stats for an item of a given level, rarity and aspect, and keeps them in
 * a form that can be shown, copied and saved. Init picks a title and a bonus count from the
 * rarity. It then asks GlobalVars.CreateBonusList which of eleven bonuses to roll and fills the
 * resistance, attribute and defense fields, writing display lines into Special and Main. Rarity 3
 * skips the random rolls and uses fixed level formulas, which UpdateHerosObject recomputes later
 * from the hero's level. Copy, Save and Load move the same set of fields between instances and
 * ItemsDatas records.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Armor : Dropped {
    /// <summary>
    /// Total defense written to Main; every path that sets it adds BonusDef in, so BonusDef is
    /// counted inside this value as well as held on its own.
    /// </summary>
    private int Defense = 0;
    private int BonusDef = 0;
    /// <summary>
    /// Per-element damage reductions in percent, as the "reduced by x%" text shows; each stays 0
    /// unless its bonus is rolled.
    /// </summary>
    private int DefFire = 0;
    private int DefIce = 0;
    private int DefLightning = 0;
    private int DefPoison = 0;
    /// <summary>
    /// Dodge bonus in percent, shown with a % sign.
    /// </summary>
    private int BonusEsq = 0;

    public Armor() {

    }

    /// <summary>
    /// Special is appended with += and NbLines only grows, so this expects a fresh instance;
    /// calling it twice on one item stacks both sets of lines.
    /// </summary>
    public override void Init(int level, int rare, int aspect, string type) {
        int nbBonus= 0;
        int bonus = 0;
        Rare = rare;
        Type = type;
        Aspect = aspect;

        // Rarity sets the title prefix and how many bonuses to roll; rarity 0 keeps nbBonus at 0,
        // and any value outside 1 to 3 gets the "Basic" title.
        if (Rare == 3) {
            nbBonus = 5;
            Titre = "Hero's " + Type;
        } else {
            if (Rare == 2) {
                // Adds one bonus per full ten levels, capped at four: level 25 gives 4 + 2 = 6,
                // and level 60 gives 4 + 4 = 8.
                nbBonus = 4 + (int)Math.Min(Mathf.Floor(level / 10), 4);
                Titre = "Exceptional " + Type;
            } else {
                if (Rare == 1) {
                    // Same scaling from a base of two: level 50 gives 2 + min(5, 4) = 6.
                    nbBonus = 2 + (int)Math.Min(Mathf.Floor(level / 10), 4);
                    Titre = "Magical " + Type;
                } else {
                    Titre = "Basic " + Type;
                }
            }
        }
        // Eleven flags, one per bonus checked below in index order; proba has a matching entry for
        // each, and CreateBonusList fills bonusList through ref using nbBonus.
        bool[] bonusList = new bool[11];
        int[] proba = new int[11] { 15, 30, 45, 60, 71, 82, 92, 94, 96, 98, 100 };
        GlobalVars.CreateBonusList(nbBonus, proba, ref bonusList );
        // Rarity 3 ignores the rolled flags and derives every value from level, using the same
        // formulas as UpdateHerosObject.
        if (Rare == 3) {
            Price = 5000;
            Special += "Armor evolves with the hero's level\n";
            NbLines++;

            // Level 10: 1 + 5 + 3 = 9 added to each of the four attributes.
            bonus = 1 + (int)Math.Floor((double)level / 2) + 3;
            BonusStr = bonus;
            BonusInt = bonus;
            BonusDex = bonus;
            BonusVit = bonus;
            Special += "+" + bonus + " to all attributes\n";
            NbLines++;

            // At level 10: BonusDef 19, dodge 14%, Defense 56 * 10 + 19 = 579.
            BonusDef = 9 + level;
            Special += "Defense: +" + BonusDef + "\n";
            NbLines++;

            BonusEsq = 4 + level;
            Special += "Dodge: +" + BonusEsq + "%\n";
            NbLines++;

            Defense = 56 * level + BonusDef;
            Main = "Defense: " + Defense;

        } else {
            // Base price grows with rarity and level: level 5 gives 250 at rarity 0, 1000 at
            // rarity 1 and 1750 at rarity 2. Each rolled bonus then adds its value times a fixed
            // weight.
            Price = level * (150 * Rare + 50);

            if (bonusList[0]) {
                // Unity's integer Random.Range excludes its upper bound, so this adds 0 to 7: at
                // level 10 the reduction is 12 to 19 percent, adding 60 to 95 to the price.
                DefFire = 2 + level + UnityEngine.Random.Range(0, 8);
                Special += "Fire damage reduced by " + DefFire + "%\n";
                NbLines++;
                Price += 5 * DefFire;
            }
            if (bonusList[1]) {
                DefIce = 2 + level + UnityEngine.Random.Range(0, 8);
                Special += "Ice damage reduced by " + DefIce + "%\n";
                NbLines++;
                Price += 5 * DefIce;
            }
            if (bonusList[2]) {
                DefLightning = 2 + level + UnityEngine.Random.Range(0, 8);
                Special += "Ligthning damage reduced by " + DefLightning + "%\n";
                NbLines++;
                Price += 5 * DefLightning;
            }
            if (bonusList[3]) {
                DefPoison = 2 + level + UnityEngine.Random.Range(0, 8);
                Special += "Poison damage reduced by " + DefPoison + "%\n";
                NbLines++;
                Price += 5 * DefPoison;
            }
            if (bonusList[4]) {
                // Level is capped at 19 in the fixed part but not in the random part: level 25
                // gives 20 plus 0 to 25.
                BonusExp = 1 + Math.Min(level, 19) + UnityEngine.Random.Range(0,level + 1);
                Special += "Experience: +" + BonusExp + "\n";
                NbLines++;
                Price += 30 * BonusExp;
            }
            if (bonusList[5]) {
                // Set before the Defense formulas below, which add BonusDef into the total; moving
                // this after them would leave it out of Defense.
                BonusDef = 1 + level + UnityEngine.Random.Range(0, 6);
                Special += "Defense: +" + BonusDef + "\n";
                NbLines++;
                Price += 5 * BonusDef;
            }
            if (bonusList[6]) {
                // Dodge rolls 0 to 4 on top of 1 + level; at 30 per percent it raises the price
                // more per point than a resistance does.
                BonusEsq = 1 + level + UnityEngine.Random.Range(0, 5);
                Special += "Dodge: +" + BonusEsq + "%\n";
                NbLines++;
                Price += 30 * BonusEsq;
            }
            if (bonusList[7]) {
                // Level 7: 1 + 3 + 0..3 gives 4 to 7; each point adds 60 to the price.
                BonusStr = 1 + (int)Mathf.Floor(level / 2) + UnityEngine.Random.Range(0, 4);
                Special += "Strength: +" + BonusStr + "\n";
                NbLines++;
                Price += 60 * BonusStr;
            }
            if (bonusList[8]) {
                BonusInt = 1 + (int)Mathf.Floor(level / 2) + UnityEngine.Random.Range(0, 4);
                Special += "Intelligence: +" + BonusInt + "\n";
                NbLines++;
                Price += 60 * BonusInt;
            }
            if (bonusList[9]) {
                BonusDex = 1 + (int)Mathf.Floor(level / 2) + UnityEngine.Random.Range(0, 4);
                Special += "Dexterity: +" + BonusDex + "\n";
                NbLines++;
                Price += 60 * BonusDex;
            }
            if (bonusList[10]) {
                BonusVit = 1 + (int)Mathf.Floor(level / 2) + UnityEngine.Random.Range(0, 4);
                Special += "Vitality: +" + BonusVit + "\n";
                NbLines++;
                Price += 60 * BonusVit;
            }

            //mage armor
            if (Aspect == 1 || Aspect == 2) {
                // Base defense per level rises with rarity inside each aspect tier, and the random
                // spread scales with level; the final else covers any rarity other than 0 or 1
                // that reaches this branch.
                if (Rare == 0) {
                    Defense = 20 * level + UnityEngine.Random.Range(0, 4 * level) + BonusDef;
                } else if (Rare == 1) {
                    Defense = 24 * level + UnityEngine.Random.Range(0, 4 * level) + BonusDef;
                } else {
                    Defense = 28 * level + UnityEngine.Random.Range(0, 4 * level) + BonusDef;
                }
            }
            //archer armor
            else if (Aspect == 3 || Aspect == 4) {
                if (Rare == 0) {
                    Defense = 28 * level + UnityEngine.Random.Range(0, 5 * level) + BonusDef;
                } else if (Rare == 1) {
                    Defense = 33 * level + UnityEngine.Random.Range(0, 5 * level) + BonusDef;
                } else {
                    Defense = 38 * level + UnityEngine.Random.Range(0, 5 * level) + BonusDef;
                }
            }
            //warrior armor
            else {
                // Any aspect outside 1 to 4, including 0, falls to this highest tier: rarity 1 at
                // level 5 gives 220 plus 0 to 19 plus BonusDef.
                if (Rare == 0) {
                    Defense = 38 * level + UnityEngine.Random.Range(0, 6 * level) + BonusDef;
                } else if (Rare == 1) {
                    Defense = 44 * level + UnityEngine.Random.Range(0, 6 * level) + BonusDef;
                } else{
                    Defense = 50 * level + UnityEngine.Random.Range(0, 6 * level) + BonusDef;
                }
            }
            // Main holds only the defense line; all bonus lines live in Special.
            Main = "Defense: " + Defense;
        }
    }

    /// <summary>
    /// Reads the Armor component on the given object's GameObject and copies the same fields that
    /// Save writes, so the copy shows identical text and stats without rerolling.
    /// </summary>
    public override void Copy(Dropped Object) {
        Armor copy = Object.GetComponent<Armor>();
        Type = copy.GetTypeStr();
        Titre = copy.GetTitre();
        Special = copy.GetSpecial();
        Main = copy.GetMain();
        Price = copy.GetPrice();
        Rare = copy.GetRare();
        Aspect = copy.GetAspect();
        BonusStr = copy.GetBonusStr();
        BonusInt = copy.GetBonusInt();
        BonusDex = copy.GetBonusDex();
        BonusVit = copy.GetBonusVit();
        BonusExp = copy.GetBonusExp();
        BonusDef = copy.GetBonusDef();
        DefFire = copy.GetBonusFire();
        DefIce = copy.GetBonusIce();
        DefLightning = copy.GetBonusLightning();
        DefPoison = copy.GetBonusPoison();
        BonusEsq = copy.GetBonusEsq();
        Defense = copy.GetDefense();
    }

    /// <summary>
    /// Replaces the caller's reference with a new ItemsDatas; fields that armor does not use, such
    /// as the weapon ones, keep their defaults.
    /// </summary>
    public override void Save(ref ItemsDatas data) {
        data = new ItemsDatas();
        data.Type = this.Type;
        data.Titre = this.Titre;
        data.Special = this.Special;
        data.Main = this.Main;
        data.Price = this.Price;
        data.Rare = this.Rare;
        data.Aspect = this.Aspect;
        data.BonusStr = this.BonusStr;
        data.BonusInt = this.BonusInt;
        data.BonusDex = this.BonusDex;
        data.BonusVit = this.BonusVit;
        data.BonusExp = this.BonusExp;
        data.BonusDef = this.BonusDef;
        data.DefFire = this.DefFire;
        data.DefIce = this.DefIce;
        data.DefLightning = this.DefLightning;
        data.DefPoison = this.DefPoison;
        data.BonusEsq = this.BonusEsq;
        data.Defense = this.Defense;
    }

    /// <summary>
    /// Restores every stored field directly without recomputing, so the loaded text and numbers
    /// match what was saved.
    /// </summary>
    public override void Load(ItemsDatas data) {
        Type=data.Type;
        Titre= data.Titre;
        Special=data.Special;
        Main=data.Main;
        Price=data.Price;
        Rare=data.Rare;
        Aspect=data.Aspect;
        BonusStr=data.BonusStr;
        BonusInt=data.BonusInt;
        BonusDex=data.BonusDex;
        BonusVit=data.BonusVit;
        BonusExp=data.BonusExp;
        BonusDef=data.BonusDef;
        DefFire=data.DefFire;
        DefIce=data.DefIce;
        DefLightning=data.DefLightning;
        DefPoison=data.DefPoison;
        BonusEsq=data.BonusEsq;
        Defense=data.Defense;
    }

    public int GetBonusDef() {
        return BonusDef;
    }
    public int GetBonusFire() {
        return DefFire;
    }
    public int GetBonusIce() {
        return DefIce;
    }
    public int GetBonusLightning() {
        return DefLightning;
    }
    public int GetBonusPoison() {
        return DefPoison;
    }
    public int GetBonusEsq() {
        return BonusEsq;
    }
    public int GetDefense() {
        return Defense;
    }
    /// <summary>
    /// Recomputes the rarity-3 values from the hero level in GlobalVars.Sprite instead of the item
    /// level. Special is replaced rather than appended, while Rare, Titre and Type are left as they
    /// were.
    /// </summary>
    public void UpdateHerosObject() {
        //si c'est un objet unique de héros, update automatiquement avec le niveau du héros
        int level = (int)Mathf.Floor(GlobalVars.Sprite.GetLevel() / 4 + 1);

        Price = 5000;
        Special = "Armor evolves with the hero's level\n";
        NbLines++;

        // With level 4: bonus 1 + 2 + 3 = 6, BonusDef 13, dodge 8%, Defense 56 * 4 + 13 = 237.
        int bonus = 1 + (int)Math.Floor((double)level / 2) + 3;
        BonusStr = bonus;
        BonusInt = bonus;
        BonusDex = bonus;
        BonusVit = bonus;
        Special += "+" + bonus + " to all attributes\n";
        NbLines++;

        BonusDef = 9 + level;
        Special += "Defense: +" + BonusDef + "\n";
        NbLines++;

        BonusEsq = 4 + level;
        Special += "Dodge: +" + BonusEsq + "%\n";
        NbLines++;

        Defense = 56 * level + BonusDef;
        Main = "Defense: " + Defense;
    }
}
