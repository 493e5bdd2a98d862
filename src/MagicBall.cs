/*
 * Drives straight-line spells for the player (Init) and for enemies (InitEnemy). The spell kind is
 * the object's name with "(Clone)" removed, and that string picks both the damage formula at init
 * and the element passed on a hit. Each init fixes Degats, the per-frame step Pas and the sprite
 * rotation, then registers the object with the stage. Update checks hits against enemies or the
 * player and moves the spell until the map cell ahead has value 0.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Classe de gestion des sorts d'attaque en ligne droite.
/// </summary>
public class MagicBall : MonoBehaviour
{
    /// <summary>
    /// Chemin.
    /// </summary>
    private Vector3 Pas;
    /// <summary>
    /// Dégâts du sort.
    /// </summary>
    private float Degats;

    /// <summary>
    /// Vitesse du sort.
    /// </summary>
    public int Speed = 10;
    /// <summary>
    /// Type.
    /// </summary>
    public string Type = string.Empty;
    /// <summary>
    /// Attaque au Défence.
    /// </summary>
    private bool Friend = true;
    /// <summary>
    /// Enemies already hit by a FireWave, which passes through targets; other player spells are
    /// destroyed on their first hit and never add to it.
    /// </summary>
    private List<EnemyManager> Enemies = new List<EnemyManager>();

    /// <summary>
    /// Initialisation d'un sort lancé par le joueur.
    /// </summary>
    /// <param name="Dest">Coordonnées du tir.</param>
    public virtual void Init(Vector3 Dest)
    {
        // Instantiated copies carry a "(Clone)" suffix, so "FireBall(Clone)" becomes "FireBall"
        // for the comparisons below.
        Type = name.Replace("(Clone)", "");
        // One bonus point per full 8 intelligence: 17 intelligence gives floor(2.125) = 2.
        int IntBonus = (int)System.Math.Floor((float)GlobalVars.Sprite.GetIntelligence() / 8);

        List<int> Spells = GlobalVars.Sprite.GetSpells();

        // Détermine les dégâts selon le type de sort.
        Degats = GlobalVars.Sprite.CalculDegats();
        float bonus;
        // Each kind reads its level from a fixed index of Spells; FireBall at level 3 with
        // IntBonus 2 adds 2 + 3 + 2 = 7 to the base damage.
        if (Type == "FireBall")
        {
            bonus = 2 + Spells[0] + IntBonus;
            Degats += bonus;
        }
        else if (Type == "IceBall")
        {
            // IceBall adds 1.5 per level plus IntBonus, so level 4 with IntBonus 1 adds 7.
            bonus = 1.5f * Spells[1] + IntBonus;
            Degats += bonus;
        }
        else if (Type == "ManaBall")
        {
            float mana;
            // ManaBall scales the base instead of adding to it: levels below 3 give 0 percent,
            // each level from 3 adds 6, so level 5 gives 18 and base 10 with IntBonus 2 becomes 10
            // * 1.18 + 2 = 13.8.
            mana = (Spells[2] < 3) ? 0 : 6 * (Spells[2] - 2);
            Degats = Degats * (1 + mana / 100) + IntBonus;
        }
        else if (Type == "FireWave")
        {
            bonus = 2 + Spells[3] + IntBonus;
            Degats += bonus;
        }
        // Aura type 1 multiplies the damage for any Type, after the per-kind bonus; with Spells[2]
        // at 2 the bonus is 30 percent, turning 13.8 into 17.94.
        if (GlobalVars.Sprite.GetAuraType() == 1)
        {
            bonus = 20f + 5f * Spells[2];
            Degats *= (1 + bonus/100);
        }

        // Calcule du chemin du sort.
        Vector3 SpellDest = Dest - transform.position;
        Friend = true;

        float magnitude = SpellDest.magnitude;
        // Unit direction scaled to Speed/100 per frame; the default Speed 10 gives 0.1-unit steps.
        Pas = SpellDest * Speed / (100 * magnitude);

        // Calcule de l'angle du sort.
        float direction = (SpellDest.y < Vector3.right.y) ? -1 : 1;
        // Signed angle from the x axis, negative when the target lies below; the sprite is turned
        // once here and keeps this heading.
        float angle = Vector3.Angle(Vector3.right, SpellDest) * direction;

        transform.Rotate(0, 0, angle);

        GlobalVars.Stage.AddProjectile(gameObject);
    }

    /// <summary>
    /// Initialisation d'un sort lancé par un ennemi.
    /// </summary>
    /// <param name="Dest">Coordonnées du tir.</param>
    /// <param name="Attacker">Ennemi attaquant.</param>
    public virtual void InitEnemy(Vector3 Dest, EnemyManager Attacker = null)
    {
        Type = name.Replace("(Clone)", "");
        // Détermine les dégâts selon le type de sort.
        float mini = 0, maxi = 0;
        // FireBall and IceBall share a stage-scaled range: at CurrentStage 2 damage is a random
        // float from 23 to 25.
        if (Type == "FireBall")
        {
            mini = 3 + 10 * GlobalVars.CurrentStage;
            maxi = 5 + 10 * GlobalVars.CurrentStage;
            Degats = Random.Range(mini, maxi);
        }
        else if (Type == "IceBall")
        {
            mini = 3 + 10 * GlobalVars.CurrentStage;
            maxi = 5 + 10 * GlobalVars.CurrentStage;
            Degats = Random.Range(mini, maxi);
        }
        else if (Type == "LavaBall")
            Degats = Attacker.CalculDegats();
        else if (Type == "Poison")
            Degats = Attacker.CalculDegats();

        // Calcule du chemin du sort.
        Vector3 SpellDest = Dest - transform.position;
        // Hostile spells are tested against the player and removed once no camera renders them.
        Friend = false;

        float magnitude = SpellDest.magnitude;
        Pas = SpellDest * Speed / (100 * magnitude);

        // Calcule de l'angle du sort.
        float direction = (SpellDest.y < Vector3.right.y) ? -1 : 1;
        float angle = Vector3.Angle(Vector3.right, SpellDest) * direction;

        transform.Rotate(0, 0, angle);

        GlobalVars.Stage.AddProjectile(gameObject);
    }

    private void Update()
    {
        if (GlobalVars.Pause > 0)
            return;

        if (!GetComponent<SpriteRenderer>().isVisible && !Friend)
        {
            DestroyImmediate(gameObject);
            return;
        }

        // Next position, used only for the wall test; hits are tested with the current collider
        // bounds.
        Vector3 Coord = transform.localPosition + Pas;
        Bounds Bloc = GetComponent<BoxCollider2D>().bounds;

        // Détection des ennemies.
        if (Friend)
        {
            List<EnemyManager> EL = GlobalVars.Stage.GetEnemyList();
            foreach (EnemyManager Enemie in EL)
            {
                if (Enemie.IsDead())
                    continue;

                if (Enemies.Contains(Enemie))
                    continue;

                if (Bloc.Intersects(Enemie.GetBounds()))
                {
                    // The element sent to the enemy follows the kind: Fire for FireBall and
                    // FireWave, Ice for IceBall, Choc for ManaBall.
                    if (Type == "FireBall" || Type == "FireWave")
                        Enemie.Touched(Degats, "Fire", true);
                    else if (Type == "IceBall")
                        Enemie.Touched(Degats, "Ice", true);
                    else if (Type == "ManaBall")
                        Enemie.Touched(Degats, "Choc", true);
                    // FireWave records the enemy and keeps going, while every other kind is
                    // destroyed on its first hit; the return stops Update from using the destroyed
                    // object.
                    if (Type != "FireWave")
                    {
                        DestroyImmediate(gameObject);
                        return;
                    }
                    else
                        Enemies.Add(Enemie);
                }
            }
        }
        else
        {
            if (!GlobalVars.Sprite.IsDead() && Bloc.Intersects(GlobalVars.Sprite.GetBounds()))
            {
                // Enemy kinds map to Fire (FireBall, LavaBall), Ice or Poison; the spell is
                // destroyed on touching the player whatever its kind.
                if (Type == "FireBall" || Type == "LavaBall")
                    GlobalVars.Sprite.Touched(Degats, null, "Fire");
                else if (Type == "IceBall")
                    GlobalVars.Sprite.Touched(Degats, null, "Ice");
                else if (Type == "Poison")
                    GlobalVars.Sprite.Touched(Degats, null, "Poison");

                DestroyImmediate(gameObject);
                return;
            }
        }

        // Détection des murs.
        int cx = (int)Mathf.Round(Coord.x / 1.28f + Coord.y / 0.96f);
        int cy = (int)Mathf.Round(Coord.x / 1.28f - Coord.y / 0.96f);
        // A zero map value ends the spell; any other value lets it move one step.
        if (GlobalVars.Stage.GetMapValue(cx, cy) != 0)
            transform.position += Pas;
        else
            DestroyImmediate(gameObject);
    }
}
