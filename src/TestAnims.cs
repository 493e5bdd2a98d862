/*
 * Holds public, serialized string lists of movement names and part names, plus a sprite name, and
 * defines no behaviour.
 */
using UnityEngine;

public class TestAnims : MonoBehaviour
{
    public string[] Mouvments = new string[11] { "AttackNW", "AttackSE", "Dead", "JumpNW", "JumpSE", "MagicNW", "MagicSE", "RunningNW", "RunningSE", "StopNW", "StopSE" };
    public string[] Parts = new string[5] {"Chest", "Foots", "Head", "Left", "Right" };
    public string Sprite = "Warrior";
}
