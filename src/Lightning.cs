using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Classe de gestion des sorts d'éclaire.
/// </summary>
public class Lightning : MonoBehaviour
{
    /// <summary>
    /// Chemin.
    /// </summary>
    private Vector3 Pas;
    /// <summary>
    /// Orientation de l'éclaire.
    /// </summary>
    private int Direction;
    /// <summary>
    /// Timer de trajectoire.
    /// </summary>
    private int Timer;
    /// <summary>
    /// Dégats du sort.
    /// </summary>
    private float Degats;
    /// <summary>
    /// Toucher une seule fois le personnage par sort.
    /// </summary>
    private bool Touched;

    /// <summary>
    /// Vitesse de l'éclaire.
    /// </summary>
    public int Speed = 6;
    /// <summary>
    /// Attaque ou Défence.
    /// </summary>
    private bool Friend = true;
    private List<EnemyManager> Enemies = new List<EnemyManager>();

    /// <summary>
    /// Initialisation d'un sort lancé par le joueur.
    /// </summary>
    /// <param name="Dest">Coordonnées du tir.</param>
    public virtual void Init(Vector3 Dest)
    {
        // One bonus point per 8 intelligence, rounded down: intelligence 20 gives 2.
        int IntBonus = (int)System.Math.Floor((float)GlobalVars.Sprite.GetIntelligence() / 8);

        List<int> Spells = GlobalVars.Sprite.GetSpells();

        // Calcule du chemin de l'éclaire.
        float magnitude = (Dest - transform.position).magnitude;
        // Each step is Speed / 100 units long, 0.06 with Speed 6, whatever the distance to the
        // target.
        Pas = (Dest - transform.position) * Speed / (100 * magnitude);
        // Direction 1 follows the aim line; 0 and 2 are the two perpendicular turns.
        Direction = 1;

        Friend = true;

        Degats = GlobalVars.Sprite.CalculDegats();
        float mana;
        // Spells needs at least five entries. The percentage is 0 up to level 4 of Spells[4], then
        // 6 per level above: level 6 gives 12. Aura type 1 adds 20 + 5 * Spells[2].
        mana = (Spells[4] < 5) ? 0 : 6 * (Spells[4] - 4);
        if (GlobalVars.Sprite.GetAuraType() == 1)
            mana += 20 + 5 * Spells[2];
        // With base 10, a percentage of 12 and IntBonus 2, damage is 10 * 1.12 + 2 = 13.2.
        Degats = Degats * (1 + mana / 100) + IntBonus;

        GlobalVars.Stage.AddProjectile(gameObject);
    }

    /// <summary>
    /// Initialisation d'un sort lancé par un ennemi.
    /// </summary>
    /// <param name="Dest">Coordonnées du tir.</param>
    public virtual void InitEnemy(Vector3 Dest)
    {
        // Calcule du chemin de l'éclaire.
        float magnitude = (Dest - transform.position).magnitude;
        Pas = (Dest - transform.position) * Speed / (100 * magnitude);
        Direction = 1;

        Friend = false;

        // The float Random.Range includes both ends: stage 2 rolls between 21 and 24.
        float mini = 1 + 10 * GlobalVars.CurrentStage;
        float maxi = 4 + 10 * GlobalVars.CurrentStage;
        Degats = Random.Range(mini, maxi);

        GlobalVars.Stage.AddProjectile(gameObject);
    }

    private void Update()
    {
        // Met en pause le déplacement d'éclaire.
        if (GlobalVars.Pause > 0)
            return;

        if (!GetComponent<SpriteRenderer>().isVisible && !Friend)
        {
            DestroyImmediate(gameObject);
            return;
        }

        // Timer counts frames: the bolt lives 100 Updates and fades over the last 19, its alpha
        // falling from 0.95 at frame 81 to 0.05 at frame 99.
        Timer++;
        if (Timer >= 100)
        {
            DestroyImmediate(gameObject);
            return;
        }
        else if (Timer > 80)
            GetComponent<SpriteRenderer>().material.color = new Color(1, 1, 1, (100 - Timer) * 0.05f);

        // For Direction 0 the step is Pas turned 90 degrees anticlockwise, for 2 it is turned
        // clockwise, and for 1 it is Pas unchanged.
        Vector3 Coord;
        Bounds Bloc = GetComponent<BoxCollider2D>().bounds;

        // Oriente l'éclaire dans une direction différente selon un timer.
        if (Timer % 6 == 0)
        {
            // Every 6 frames the direction moves by at most one step and stays within 0 to 2,
            // since the int Random.Range excludes its maximum.
            int Rand = 0;
            if (Direction == 0)
            {
                Rand = Random.Range(0, 2);
                Direction += Rand;
            }
            else if (Direction == 1)
            {
                Rand = Random.Range(0, 3) - 1;
                Direction += Rand;
            }
            else
            {
                Rand = Random.Range(0, 2);
                Direction -= Rand;
            }
        }

        // Calcule le reste du chemin en fonction d'une orientation.
        if (Direction == 0)
            Coord = transform.localPosition + new Vector3(-Pas.y, Pas.x);
        else if (Direction == 1)
            Coord = transform.localPosition + new Vector3(Pas.x, Pas.y);
        else
            Coord = transform.localPosition + new Vector3(Pas.y, -Pas.x);

        // Détection des ennemies.
        if (Friend)
        {
            List<EnemyManager> EL = GlobalVars.Stage.GetEnemyList();
            foreach (EnemyManager Enemie in EL)
            {
                if (Enemie.IsDead())
                    continue;

                // Here the list holds enemies in contact, so an enemy is hit once per contact and
                // again after it leaves and re-enters.
                if (Enemies.Contains(Enemie))
                    continue;

                if (Bloc.Intersects(Enemie.GetBounds()))
                {
                    Enemie.Touched(Degats, "Lightning", true);
                    Enemies.Add(Enemie);
                }
            }

            // Enemies no longer overlapping are dropped; i is decremented so the element shifted
            // into slot i is not skipped.
            for (int i = 0; i < Enemies.Count; i++)
                if (!Bloc.Intersects(Enemies[i].GetBounds()))
                {
                    Enemies.RemoveAt(i);
                    i--;
                }
        }
        else
        {
            if (!GlobalVars.Sprite.IsDead())
            {
                // The player is hit once per contact, like the enemies: Touched resets as soon as
                // the bolt stops overlapping.
                if (!Bloc.Intersects(GlobalVars.Sprite.GetBounds()))
                    Touched = false;
                else if (!Touched)
                {
                    GlobalVars.Sprite.Touched(Degats, null, "Lightning");
                    Touched = true;
                }
            }
        }

        // Détection des murs.
        int cx = (int)Mathf.Round(Coord.x / 1.28f + Coord.y / 0.96f);
        int cy = (int)Mathf.Round(Coord.x / 1.28f - Coord.y / 0.96f);
        // Unlike the other projectiles, the bolt moves by assignment so that the turned step
        // applies; a next cell of value 0 destroys it.
        if (GlobalVars.Stage.GetMapValue(cx, cy) != 0)
            transform.localPosition = Coord;
        else
            DestroyImmediate(gameObject);
    }
}
