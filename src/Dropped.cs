/*
 * Base for droppable items. It holds the title, text lines, price, rarity, aspect and attribute
 * bonuses common to every item, plus Init, Copy, Save and Load for subclasses to override. Its own
 * Init builds the potion kinds from the type string. Save and Load choose a subclass by comparing
 * Type with fixed names and send anything unmatched to Arme. ItemsDatas is the flat serializable
 * record that carries every kind's fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Dropped : Sprite {
    /// <summary>
    /// Display text: Titre is the name, Main the headline stat, and Special the newline-terminated
    /// bonus lines that subclasses append, with NbLines counting them.
    /// </summary>
    protected string Titre = "";
    protected string Special = "";
    protected string Main = "";
    protected int Price = 0;
    /// <summary>
    /// Rarity 0 to 3 as read by the subclasses' Init; the Init here always sets it to 0.
    /// </summary>
    protected int Rare = 0;
    protected int NbLines = 0;
    /// <summary>
    /// In Armor and Boots, 1 or 2 selects the lowest defense tier, 3 or 4 the middle one, and any
    /// other value the highest.
    /// </summary>
    protected int Aspect = 0;
    protected int BonusStr = 0;
    protected int BonusInt = 0;
    protected int BonusDex = 0;
    protected int BonusVit = 0;
    protected int BonusExp = 0;
    /// <summary>
    /// Defaults to true and changes only through SetFloor.
    /// </summary>
    protected bool Floor = true;

    public Dropped(){
        
    }

    /// <summary>
    /// Builds a new list by drawing a random remaining element at each step, so the input is left
    /// unchanged and every element appears exactly once: [1,2,3] can come back as [3,1,2]. An empty
    /// input returns an empty list.
    /// </summary>
    protected List<int> Shuffle(List<int> List) {
        int index = List.Count;
        List<int> copy = new List<int>(List);
        List<int> buffer = new List<int>();
        while (copy.Count > 0) {
            index = UnityEngine.Random.Range(0, copy.Count);
            buffer.Add(copy[index]);
            copy.RemoveAt(index);
        }
        return buffer;
    }

    /// <summary>
    /// Only the five potion names set the title, text and price. Any other type leaves those three
    /// untouched but still overwrites Rare, Type and Aspect.
    /// </summary>
    public virtual void Init(int level, int rare, int aspect, string type) {
        Rare = 0;
        Type = type;
        Aspect = aspect;

        if (type == "PotionLife") {
            Titre = "Life Potion";
            Main = "Restore 25% of\nyour maximum Life";
            Price = 2;
        } else if (type == "PotionMana") {
            Titre = "Mana Potion";
            Main = "Restore 50% of\nyour maximum Mana";
            Price = 2;
        } else if (type == "PotionCarac") {
            Titre = "Attributes Potion";
            Main = "Gives 1 attribute point\nto the hero";
            Price = 200;
        } else if (type == "PotionMagic") {
            Titre = "Skill Potion";
            Main = "Gives 1 skill point\nto the hero";
            Price = 1000;
        } else if (type == "PotionReset") {
            Titre = "Reset Potion";
            Main = "Clear skill points\nof the hero";
            Price = 500;
        }
    }

    /// <summary>
    /// Copies only the base text fields and rarity, read from the Dropped component on the
    /// argument's GameObject; Armor and Boots override it to carry their stats too.
    /// </summary>
    public virtual void Copy(Dropped Object) {
        Dropped copy = Object.GetComponent<Dropped>();
        Type = copy.GetTypeStr();
        Titre = copy.GetTitre();
        Special = copy.GetSpecial();
        Main = copy.GetMain();
        Price = copy.GetPrice();
        Rare = copy.GetRare();
    }

    /// <summary>
    /// Hands the display fields to the given ObjectInfo, with Position and TrashBtn passed through
    /// unchanged.
    /// </summary>
    public void FillObjectInfo(ObjectInfo ObjectInfo, Vector3 Position, bool TrashBtn) {
        ObjectInfo.SetInfo(Titre, Main, Type, Special, Price, Position, TrashBtn);
    }

    public string GetTypeStr() {
        return Type;
    }
    public string GetTitre() {
        return Titre;
    }
    public string GetSpecial() {
        return Special;
    }
    public string GetMain() {
        return Main;
    }
    public int GetPrice() {
        return Price;
    }
    public int GetRare() {
        return Rare;
    }
    public int GetAspect() {
        return Aspect;
    }
    /// <summary>
    /// Projects the renderer's world bounds onto x and y; the Rect starts at the minimum corner and
    /// spans the full width and height.
    /// </summary>
    public Rect GetBounds() {
        Bounds bounds = GetComponent<Renderer>().bounds;
        Rect rect = new Rect(bounds.min, bounds.max - bounds.min);
        return rect;
    }

    public bool IsFloor() {
        return Floor;
    }
    public void SetFloor(bool isFloor) {
        Floor = isFloor;
    }


    public int GetBonusStr() {
        return BonusStr;
    }

    public int GetBonusInt() {
        return BonusInt;
    }
    public int GetBonusDex() {
        return BonusDex;
    }
    public int GetBonusVit() {
        return BonusVit;
    }
    public int GetBonusExp() {
        return BonusExp;
    }


    /// <summary>
    /// Chooses the subclass from the Type string rather than the runtime type; any Type outside the
    /// five listed names is handled as Arme.
    /// </summary>
    public virtual void Save(ref ItemsDatas data) {

        if (this.Type == "Armor") {
            Armor copy = this as Armor;
            copy.Save(ref data);
        } else if (this.Type == "Boots") {
            Boots copy = this as Boots;
            copy.Save(ref data);
        } else if (this.Type == "Helmet") {
            Helmet copy = this as Helmet;
            copy.Save(ref data);
        } else if (this.Type == "Necklace") {
            Necklace copy = this as Necklace;
            copy.Save(ref data);
        } else if (this.Type == "Shield") {
            Shield copy = this as Shield;
            copy.Save(ref data);
        } else {
            Arme copy = this as Arme;
            copy.Save(ref data);
        }
    }

    /// <summary>
    /// Sets the shared fields first, then calls Load through a cast picked from Type, so the
    /// subclass fields are filled from the same record.
    /// </summary>
    public virtual void Load(ItemsDatas data) {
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
        if (Type=="Armor") {
            (this as Armor).Load(data);
        } else if (Type=="Boots") {
            (this as Boots).Load(data);
        }else if (Type=="Helmet") {
            (this as Helmet).Load(data);
        }else if (Type=="Necklace") {
            (this as Necklace).Load(data);
        }else if (Type=="Shield") {
            (this as Shield).Load(data);
        }else {
            (this as Arme).Load(data);
        }
    }
}

/// <summary>
/// Flat record holding every field that any item kind needs, so a single class can be serialized
/// for all of them. Each kind fills its own subset, and the rest keep their defaults.
/// </summary>
[System.Serializable]
public class ItemsDatas {
    public string Type = "";
    public string Titre = "";
    public string Special = "";
    public string Main = "";
    public int Price = 0;
    public int Rare = 0;
    public int Aspect = 0;
    public int BonusStr = 0;
    public int BonusInt = 0;
    public int BonusDex = 0;
    public int BonusVit = 0;
    public int BonusExp = 0;
    /// <summary>
    /// Weapon stats; Armor and Boots leave these at their defaults.
    /// </summary>
    public int DegatMax = 0;
    public int DegatMin = 0;
    public int Cadence = 0;
    public int BonusMagic = 0; 
    public int MagicType = 0;
    public int[] BonusSkill = new int[8]; //contient le bonus pour chaque skill
    public int BonusSpeed = 0;
    public int BonusAtt = 0;
    public int VolMana = 0;
    public int VolLife = 0;
    /// <summary>
    /// Defense, resistance and dodge values written by the Armor and Boots Save methods.
    /// </summary>
    public int Defense = 0;
    public int BonusDef = 0;
    public int DefFire = 0;
    public int DefIce = 0;
    public int DefLightning = 0;
    public int DefPoison = 0;
    public int BonusEsq = 0;
}
