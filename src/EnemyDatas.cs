/*
 * Serializable record of one enemy's position, level, aura, boss and death state, damage range and
 * stats; numbers start at zero, strings stay null until assigned.
 */
using UnityEngine;

[System.Serializable]
public class EnemyDatas
{
      public string Path;
     public float PosX = 0;
     public float PosY = 0;
     public int Level = 0;
     public int AuraType = 0;
     public string AuraName;
     public bool Dead = false;
     public int Boss = 0;
     public string Special;
     public string SpecialDesc;
     public float DmgMin = 0;
     public float DmgMax = 0;
     public int Cadence = 0;
    public float EnemySpeed = 0;
    public float MaxLife = 0;
    public float EnemyStrengh = 0;
} 
