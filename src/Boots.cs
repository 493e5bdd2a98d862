/*
 * Generates randomized boots stats the same way as armor, but with lower defense multipliers. At
 * rarity 3 it grants an equal reduction to all four elements instead of attribute bonuses. Init
 * chooses a title and bonus count by rarity, gets the eleven bonus flags from
 * GlobalVars.CreateBonusList, and writes each rolled bonus into a field, a line of Special and the
 * price. UpdateHerosObject rebuilds the rarity-3 values from the hero's level. Copy, Save and Load
 * carry the same fields between instances and ItemsDatas.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Boots : Dropped {
    /// <summary>
    /// Total defense shown in Main, with BonusDef already included.
    /// </summary>
    private int Defense = 0;
    private int BonusDef = 0;
    /// <summary>
    /// Elemental reductions in percent; rarity 3 sets all four to the same value.
    /// </summary>
    private int DefFire = 0;
    private int DefIce = 0;
    private int DefLightning = 0;
    private int DefPoison = 0;
    /// <summary>
    /// Dodge chance bonus in percent.
    /// </summary>
    private int BonusEsq = 0;

    public Boots() {

    }

    /// <summary>
    /// Special and NbLines grow with each bonus line, so this expects them empty on entry and is
    /// meant to run once per item.
    /// </summary>
    public override void Init(int level, int rare, int aspect, string type) {
        int nbBonus = 0;
        int bonus = 0;
        Rare = rare;
        Type = type;
        Aspect = aspect;

        // Title prefix and bonus count by rarity; rarity 0 rolls no bonuses.
        if (Rare == 3) {
            nbBonus = 5;
            Titre = "Hero's " + Type;
        } else {
            if (Rare == 2) {
                // Level 35: 4 + min(3, 4) = 7 bonuses.
                nbBonus = 4 + (int)Math.Min(Mathf.Floor(level / 10), 4);
                Titre = "Exceptional " + Type;
            } else {
                if (Rare == 1) {
                    // Level 10: 2 + 1 = 3 bonuses.
                    nbBonus = 2 + (int)Math.Min(Mathf.Floor(level / 10), 4);
                    Titre = "Magical " + Type;
                } else {
                    Titre = "Basic " + Type;
                }
            }
        }
        // The eleven flags map in order to the bonuses below: four resistances, experience,
        // defense, dodge, then four attributes.
        bool[] bonusList = new bool[11];
        int[] proba = new int[11] { 15, 30, 45, 60, 71, 82, 92, 94, 96, 98, 100 };
        GlobalVars.CreateBonusList(nbBonus, proba, ref bonusList );
        // Rarity 3 bypasses the rolled flags; its values come from level alone and match
        // UpdateHerosObject.
        if (Rare == 3) {
            Price = 5000;
            Special += "Boots evolve with the hero's level\n";
            NbLines++;

            // Level 10: each element is reduced by 19%, BonusDef is 19, dodge is 14%, and Defense
            // is 32 * 10 + 19 = 339.
            bonus = level + 9;
            DefFire = bonus;
            DefIce = bonus;
            DefLightning = bonus;
            DefPoison = bonus;
            Special += "Magical damage reduced by " + bonus + "%\n";
            NbLines++;

            BonusDef = 9 + level;
            Special += "Defense: +" + BonusDef + "\n";
            NbLines++;

            BonusEsq = 4 + level;
            Special += "Dodge: +" + BonusEsq + "%\n";
            NbLines++;

            Defense = 32 * level + BonusDef;
            Main = "Defense: " + Defense;

        } else {
            // Level 8, rarity 2: 8 * 350 = 2800 before the bonus surcharges.
            Price = level * (150 * Rare + 50);

            if (bonusList[0]) {
                // Adds 2 + level + 0..7 percent, and the price rises by 5 per percent: a 12%
                // reduction adds 60.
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
                // Level 5: 6 plus 0 to 5 experience, costing 30 per point.
                BonusExp = 1 + Math.Min(level, 19) + UnityEngine.Random.Range(0, level + 1);
                Special += "Experience: +" + BonusExp + "\n";
                NbLines++;
                Price += 30 * BonusExp;
            }
            if (bonusList[5]) {
                // Must run before the Defense lines below, which add BonusDef into the total.
                BonusDef = 1 + level + UnityEngine.Random.Range(0, 6);
                Special += "Defense: +" + BonusDef + "\n";
                NbLines++;
                Price += 5 * BonusDef;
            }
            if (bonusList[6]) {
                // Level 5: 6 to 10 percent dodge, at 30 per point in price.
                BonusEsq = 1 + level + UnityEngine.Random.Range(0, 5);
                Special += "Dodge: +" + BonusEsq + "%\n";
                NbLines++;
                Price += 30 * BonusEsq;
            }
            if (bonusList[7]) {
                // Attributes scale at half the level: level 9 gives 5 to 8, with each point adding
                // 60 to the price.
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

            //mage ARM
            if (Aspect == 1 || Aspect == 2) {
                // Boots use half the armor multipliers: mage rarity 0 at level 10 gives 100 plus 0
                // to 19 plus BonusDef. The last else takes any rarity other than 0 or 1.
                if (Rare == 0) {
                    Defense = 10 * level + UnityEngine.Random.Range(0, 2 * level) + BonusDef;
                } else if (Rare == 1) {
                    Defense = 12 * level + UnityEngine.Random.Range(0, 2 * level) + BonusDef;
                } else {
                    Defense = 14 * level + UnityEngine.Random.Range(0, 2 * level) + BonusDef;
                }
            }
            //archer ARM
            else if (Aspect == 3 || Aspect == 4) {
                if (Rare == 0) {
                    Defense = 14 * level + UnityEngine.Random.Range(0, 3 * level) + BonusDef;
                } else if (Rare == 1) {
                    Defense = 17 * level + UnityEngine.Random.Range(0, 3 * level) + BonusDef;
                } else {
                    Defense = 20 * level + UnityEngine.Random.Range(0, 3 * level) + BonusDef;
                }
            }
            //warrior ARM
            else {
                // Aspects outside 1 to 4 land here: rarity 2 at level 10 gives 280 plus 0 to 39
                // plus BonusDef.
                if (Rare == 0) {
                    Defense = 20 * level + UnityEngine.Random.Range(0, 4 * level) + BonusDef;
                } else if (Rare == 1) {
                    Defense = 24 * level + UnityEngine.Random.Range(0, 4 * level) + BonusDef;
                } else {
                    Defense = 28 * level + UnityEngine.Random.Range(0, 4 * level) + BonusDef;
                }
            }
            // Main shows only the total defense; rolled bonuses stay in Special.
            Main = "Defense: " + Defense;
        }
    }

    /// <summary>
    /// Takes the Boots component from the argument's GameObject and copies every field Save stores,
    /// so no value is rerolled.
    /// </summary>
    public override void Copy(Dropped Object) {
        Boots copy = Object.GetComponent<Boots>();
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
    /// Assigns a fresh ItemsDatas to the caller's reference; fields used only by weapons stay at
    /// their defaults.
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
    /// Assigns stored values straight back without rerolling or rebuilding the text.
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
    /// Rebuilds the rarity-3 values from the current hero level. Special is first overwritten with
    /// "=" and the other lines are then appended, while title, type and rarity stay unchanged.
    /// </summary>
    public void UpdateHerosObject() {
        //si c'est un objet unique de héros, update automatiquement avec le niveau du héros
        int level = (int)Mathf.Floor(GlobalVars.Sprite.GetLevel() / 4 + 1);

        Price = 5000;
        Special = "Boots evolve with the hero's level\n";
        NbLines++;

        // With level 2: 11% on each element, BonusDef 11, dodge 6%, Defense 64 + 11 = 75.
        int bonus = level + 9;
        DefFire = bonus;
        DefIce = bonus;
        DefLightning = bonus;
        DefPoison = bonus;
        Special += "Magical damage reduced by " + bonus + "%\n";
        NbLines++;

        BonusDef = 9 + level;
        Special += "Defense: +" + BonusDef + "\n";
        NbLines++;

        BonusEsq = 4 + level;
        Special += "Dodge: +" + BonusEsq + "%\n";
        NbLines++;

        Defense = 32 * level + BonusDef;
        Main = "Defense: " + Defense;
    }
}
