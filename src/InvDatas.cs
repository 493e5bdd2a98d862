/*
 * Serializable inventory record: a list of carried items plus one item slot for each equipped body
 * position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class InvDatas
{
    public List<ItemsDatas> Package = new List<ItemsDatas>();
    public ItemsDatas Head;
    public ItemsDatas Chest;
    public ItemsDatas Foots;
    public ItemsDatas Left;
    public ItemsDatas Right;
    public ItemsDatas Neck;
}
