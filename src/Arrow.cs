/*
 * Moves a straight-flying arrow fired by the player (Init) or by an enemy (InitEnemy), one fixed
 * step per unpaused Update. Each init sets the sprite rotation, the per-frame step Pas and the
 * starting Wall flag, then registers the object with the stage. Update first tests hits against
 * live enemies or the player, then checks the map cell of the next position. A nonzero cell lets
 * the arrow advance; a zero cell ends it, unless it was spawned in a zero cell and has not yet
 * left such cells.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Classe de gestion des flèches.
/// </summary>
public class Arrow : MonoBehaviour
{
    /// <summary>
    /// Chemin
    /// </summary>
    private Vector3 Pas;
    /// <summary>
    /// Spécialité.
    /// </summary>
    private int Special;

    /// <summary>
    /// Enemy that fired this arrow; set only by InitEnemy and used to apply the hit when the player
    /// is touched.
    /// </summary>
    private EnemyManager Attacker;

    /// <summary>
    /// True while the arrow is still in the zero-valued cells it spawned in, so it can leave them
    /// instead of being destroyed at once; cleared on entering a nonzero cell.
    /// </summary>
    private bool Wall;

    /// <summary>
    /// Vitesse de la flèche.
    /// </summary>
    public int Speed = 15;
    /// <summary>
    /// Si le joueur est est l'attaquant.
    /// </summary>
    private bool Friend = true;
    /// <summary>
    /// Enemies this arrow has already struck, so a piercing arrow never strikes the same enemy
    /// twice.
    /// </summary>
    private List<EnemyManager> Enemies = new List<EnemyManager>();

    /// <summary>
    /// Initialisation d'une flèche tirée par le joueur.
    /// </summary>
    /// <param name="Dest">Coordonnées du tir.</param>
    public virtual void Init(Vector3 Dest, int special)
    {
        Special = special;

        Vector3 SpellDest = Dest - transform.position;

        // Calcule de l'angle de la flèche.
        float direction = (SpellDest.y < Vector3.right.y) ? -1 : 1;
        // Vector3.Angle is unsigned (0 to 180), so the sign taken from y gives a full turn range;
        // a target straight below yields 90 * -1 = -90 degrees.
        float angle = Vector3.Angle(Vector3.right, SpellDest) * direction;

        transform.Rotate(0, 0, angle);

        float magnitude = SpellDest.magnitude;
        // Unit direction scaled to Speed/100 units per frame: SpellDest (3,4,0) with Speed 15 has
        // magnitude 5, giving Pas (0.09,0.12,0), a 0.15 step.
        Pas = SpellDest * Speed / (100 * magnitude);

        Vector3 Coord = transform.localPosition;
        // Map cell indices come from the sum and difference of x/1.28 and y/0.96, rounded;
        // position (1.28, 0.96) gives cell (2, 0).
        int cx = (int)Mathf.Round(Coord.x / 1.28f + Coord.y / 0.96f);
        int cy = (int)Mathf.Round(Coord.x / 1.28f - Coord.y / 0.96f);
        if (GlobalVars.Stage.GetMapValue(cx, cy) == 0)
            Wall = true;

        GlobalVars.Stage.AddProjectile(gameObject);
    }


    /// <summary>
    /// Initialisation d'une flèche tirée par un ennemi.
    /// </summary>
    /// <param name="Dest">Coordonnées du tir.</param>
    /// <param name="TheAttacker">Ennemi attaquant.</param>
    public virtual void InitEnemy(Vector3 Dest, EnemyManager TheAttacker)
    {
        Attacker = TheAttacker;
        Vector3 SpellDest = Dest - transform.position;

        // Hostile arrows are tested against the player instead of enemies, and are removed once
        // off screen.
        Friend = false;

        // Calcule de l'angle de l'attaque.
        float direction = (SpellDest.y < Vector3.right.y) ? -1 : 1;
        float angle = Vector3.Angle(Vector3.right, SpellDest) * direction;

        transform.Rotate(0, 0, angle);

        float magnitude = SpellDest.magnitude;
        Pas = SpellDest * Speed / (100 * magnitude);

        Vector3 Coord = transform.localPosition;
        int cx = (int)Mathf.Round(Coord.x / 1.28f + Coord.y / 0.96f);
        int cy = (int)Mathf.Round(Coord.x / 1.28f - Coord.y / 0.96f);
        if (GlobalVars.Stage.GetMapValue(cx, cy) == 0)
            Wall = true;

        GlobalVars.Stage.AddProjectile(gameObject);
    }

    private void Update()
    {
        // Nothing moves or collides while the pause counter is above zero.
        if (GlobalVars.Pause > 0)
            return;

        // Only enemy arrows vanish when no camera renders them; player arrows end only on a hit or
        // a zero cell.
        if (!GetComponent<SpriteRenderer>().isVisible && !Friend)
        {
            DestroyImmediate(gameObject);
            return;
        }

        // Next position, used only for the wall test; the hit tests below use the current collider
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
                    Enemies.Add(Enemie);
                    // The player object resolves the damage, given the Special value and the enemy
                    // hit.
                    GlobalVars.Sprite.Strike(Special, Enemie);
                    // With Special equal to 4 the arrow survives the hit and keeps scanning, so
                    // one shot can strike several enemies; any other value ends it on the first
                    // hit.
                    if (Special != 4)
                    {
                        DestroyImmediate(gameObject);
                        return;
                    }
                }
            }
        }
        else
        {
            if (!GlobalVars.Sprite.IsDead() && Bloc.Intersects(GlobalVars.Sprite.GetBounds()))
            {
                // A hit on the player is applied through the enemy that fired the arrow.
                Attacker.Strike();
                DestroyImmediate(gameObject);
                return;
            }
        }

        // Détection des murs.
        int cx = (int)Mathf.Round(Coord.x / 1.28f + Coord.y / 0.96f);
        int cy = (int)Mathf.Round(Coord.x / 1.28f - Coord.y / 0.96f);
        // Entering a nonzero cell clears Wall, so any later zero cell destroys the arrow.
        if (GlobalVars.Stage.GetMapValue(cx, cy) != 0)
        {
            transform.position += Pas;
            Wall = false;
        }
        else
        {
            if (Wall)
                transform.position += Pas;
            else
                DestroyImmediate(gameObject);
        }
    }
}
