/*
 * Test viewer that spawns one enemy prefab at a time from Resources and plays named states on its
 * Animator. Mouse clicks are hit-tested in world space against three children of this GameObject,
 * named Down, Right and Left. Down swaps to the next enemy and resets to the first state. Right
 * and Left step forward or back through the state names. Each handled click returns at once and
 * starts the shared Delay counter, which ignores input for the frames that follow.
 */
using UnityEngine;

public class TestEnemies : MonoBehaviour
{
    private GameObject Enemy;
    private string[] Enemies = new string[24]
    {
        "Dungeon/BowSkel", "Dungeon/Ghost", "Dungeon/SkeletWarrior", "Dungeon/Spider", "Dungeon/Viper", "Dungeon/Zombie",
        "Enfer/BlackWolf", "Enfer/Daemon", "Enfer/FireScorpion", "Enfer/FireSkelet", "Enfer/FireSpider", "Enfer/LavaTroll",
        "Grotte/Bat", "Grotte/IceDaemon", "Grotte/Ogre", "Grotte/Shadow", "Grotte/Skelet", "Grotte/Wolf",
        "Pyramide/Beetle", "Pyramide/Chacal", "Pyramide/Mummy", "Pyramide/Scorpion", "Pyramide/Snake", "Pyramide/Spitter"
    };
    private string[] Mouvments = new string[9] { "StopSE", "WalkingSE", "AttackSE", "HitSE", "StopNW", "WalkingNW", "AttackNW", "HitNW", "Dead" };
    private int StateNb = 0;
    private int EnemyNb = 0;
    private int Delay = 0;

    // Start is called before the first frame update
    void Start()
    {
        Enemy = Instantiate(Resources.Load("Enemies/" + Enemies[0])) as GameObject;
        Play(Mouvments[StateNb]);
    }

    // Update is called once per frame
    void Update()
    {
        // A handled click sets Delay to 1, and it then counts 2, 3 … 19 before (19+1)%20 wraps it
        // to 0, so clicks are ignored for 19 frames.
        if (Delay > 0)
            Delay = (Delay + 1) % 20;
        else if (Input.GetMouseButton(0))
        {
            float x = 0, y = 0;
            Vector3 mousePos = Input.mousePosition;
            // The z value of 10 is the distance in front of the camera at which the screen point
            // is projected.
            Vector3 wp = Camera.main.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, 10));
            GameObject Arrowbutton = GameObject.Find(name + "/Down");
            x = Arrowbutton.transform.position.x; y = Arrowbutton.transform.position.y;
            if (wp.x > x - 0.23f && wp.x < x + 0.23f && wp.y > y - 0.35f && wp.y < y + 0.35f)
            {
                StateNb = 0;
                // After the last entry (index 23) the index wraps back to 0.
                EnemyNb = (EnemyNb + 1) % Enemies.Length;
                // The old enemy is removed before the next prefab is spawned, so only one enemy
                // exists at a time.
                DestroyImmediate(Enemy.gameObject);
                Enemy = Instantiate(Resources.Load("Enemies/" + Enemies[EnemyNb])) as GameObject;
                Play(Mouvments[StateNb]);
                Delay++;
                return;
            }
            Arrowbutton = GameObject.Find(name + "/Right");
            x = Arrowbutton.transform.position.x; y = Arrowbutton.transform.position.y;
            if (wp.x > x - 0.04f && wp.x < x + 0.04f && wp.y > y - 0.4f && wp.y < y + 0.4f)
            {
                StateNb = (StateNb + 1) % Mouvments.Length;
                Play(Mouvments[StateNb]);
                Delay++;
                return;
            }

            Arrowbutton = GameObject.Find(name + "/Left");
            x = Arrowbutton.transform.position.x; y = Arrowbutton.transform.position.y;
            if (wp.x > x - 0.04f && wp.x < x + 0.04f && wp.y > y - 0.4f && wp.y < y + 0.4f)
            {
                // Adding Length before subtracting keeps the result non-negative, so from state 0
                // it gives (0+9-1)%9 = 8, the Dead state.
                StateNb = (StateNb + Mouvments.Length - 1) % Mouvments.Length;
                Play(Mouvments[StateNb]);
                Delay++;
                return;
            }
        }
    }

    void Play(string State)
    {
        Animator anim = Enemy.GetComponent<Animator>();

        anim.Play(State);
    }
}
