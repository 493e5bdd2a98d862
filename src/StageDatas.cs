using System;
using System.Collections.Generic;
using UnityEngine;

// Used to store game datas
[Serializable]
class StageDatas
{
    // List of all the decorations the stage has
    public List<ElementDatas> Elements;
    // List of all the enemies the stage has
    public List<EnemyDatas> Enemies;
    // List of all the chest the stage has
    public List<ChestDatas> Chests;
    // Position of the stair where the player will appear
    public float StartPosX, StartPosY;
    // Position of the NextLvl stair
    public float EndPosX, EndPosY;

    // kind of stage (Dungeon or volcano)
    public int Type;

    // Number of unit used to build the stage (1 unit = 128*128 px)
    public int GrilleNb;
    // Max Height and width of the map
    public int SizeI, SizeJ;

    // Map to get neighbourhood elements and test some stuff (Is there something in that Pos ? True or False)
    public int[,] Map;

    // Used to print tutorial panels only at the first game
    public bool[] GUITutos;
    // Used to print tutorial only in the inventory menu
    public bool[] INVTutos;

    // Stores the transparency of the last saved map
    public int[,] MMAlpha;
}

// Used to store elements (decorations) datas
[Serializable]
class ElementDatas
{
    // Path to prefab
    public string Path;
    // Used to calculate its position
    public int EltNb;
    // Exact position
    public float PosX;
    /// <summary>
    /// PosY pairs with PosX as the saved position of the element, so both must be stored and
    /// restored together.
    /// </summary>
    public float PosY;
    // Layer in the scene ("Walls" or "Details")
    public string Layer;
    // To define which element appear before or after another one
    public int Order;
}
