/*
 * Holds one player's state as public serializable fields: vitals, stats, experience, potions, gold
 * and a spell list; the constructor gives two of each potion.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class PlayerDatas
{

    public bool Dead;
    
    public float Life;
    public float Mana;
    public int AuraType;
    public int AttackType;
    public int FlecheType;

    public int Level;
    public int Strength;
    public int Intelligence;
    public int Dexterity;
    public int Vitality;
    public int Experience;
    public int NextLevel;
    public int StartLevel;
    public int CaracPoints;
    public int MagicPoints;

    public int PotionMana;
    public int PotionLife;
    public int Gold;

    public List<int> Spells;

    public PlayerDatas()
    {
        PotionMana = 2;
        PotionLife = 2;
        // Starts with eight zero entries, so indexes 0 to 7 can be read or set without adding
        // items first.
        Spells = new List<int> { 0, 0, 0, 0, 0, 0, 0, 0 };
    }
}
