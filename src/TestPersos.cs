/*
 * Previews a layered character. Start finds the Animator on each of five body-part children of the
 * object named by Sprite, and Play starts the same movement on all of them, each suffixed with its
 * own appearance number. Update treats mouse clicks on marker objects under this object as buttons
 * that step one part's appearance, all parts' appearances, or the current movement forward or
 * back. Aspect and StateNb hold the shared state, and after each accepted click Delay blocks input
 * for a run of frames.
 */
using UnityEngine;

public class TestPersos : MonoBehaviour
{
    /// <summary>
    /// Animator state base names indexed by StateNb; at least one entry is needed because Start
    /// plays entry 0 at once.
    /// </summary>
    public string[] Mouvments;
    /// <summary>
    /// Name of the scene object whose Chest, Foots, Head, Left and Right children are animated.
    /// </summary>
    public string Sprite;
    private Animator Chest;
    private Animator Foots;
    private Animator Head;
    private Animator Left;
    private Animator Right;
    private int StateNb;
    /// <summary>
    /// 0 means clicks are read; an accepted click sets it to 1, and it then counts frames until it
    /// wraps back to 0.
    /// </summary>
    private int Delay;
    /// <summary>
    /// Appearance index 0..6 per part, in Play's order: head, chest, right, foots, left.
    /// </summary>
    private int[] Aspect = new int[5];

    // Start is called before the first frame update
    void Start()
    {
        GameObject Obj;
        Obj = GameObject.Find(Sprite+"/Chest");
        // Missing parts stay null and Play skips them, so a sprite may lack any of the five
        // children.
        if(Obj != null)
        {
            Chest = Obj.GetComponent<Animator>();
        }
        Obj = GameObject.Find(Sprite + "/Foots");
        if (Obj != null)
        {
            Foots = Obj.GetComponent<Animator>();
        }
        Obj = GameObject.Find(Sprite + "/Head");
        if (Obj != null)
        {
            Head = Obj.GetComponent<Animator>();
        }
        Obj = GameObject.Find(Sprite + "/Left");
        if (Obj != null)
        {
            Left = Obj.GetComponent<Animator>();
        }
        Obj = GameObject.Find(Sprite + "/Right");
        if (Obj != null)
        {
            Right = Obj.GetComponent<Animator>();
        }
        // Shows the first movement with the default appearances as soon as the parts are found.
        Play(Mouvments[StateNb]);
    }

    // Update is called once per frame
    void Update()
    {
        if (Delay > 0)
        {
            // Counts 1..19, then wraps to 0, so after a click about 19 frames pass before another
            // is read, even with the button held.
            Delay = (Delay + 1) % 20;
        }
        else if (Input.GetMouseButton(0))
        {
            float x;
            float y;
            Vector3 Position = Input.mousePosition;
            // Converts the pointer to world space at depth 10 in front of the camera.
            Vector3 worldPosition = Camera.main.ScreenToWorldPoint(new Vector3(Position.x, Position.y, 10));
            GameObject Source;
            // Every marker checked below must exist under this object, since a null from
            // GameObject.Find would throw on transform.
            Source = GameObject.Find(this.name + "/HeadR");
            x = Source.transform.position.x;
            y = Source.transform.position.y;
            // The hit box is 0.24 wide and 0.2 tall in world units, centred on the marker; the
            // first box hit wins and ends the frame.
            if (worldPosition.x > x - 0.12f && worldPosition.x < x + 0.12f && worldPosition.y > y - 0.1f && worldPosition.y < y + 0.1f)
            {
                Aspect[0] = (Aspect[0] + 1) % 7;
                Play(Mouvments[StateNb]);
                Delay++;
                return;
            }
            Source = GameObject.Find(this.name + "/HeadL");
            x = Source.transform.position.x;
            y = Source.transform.position.y;
            if (worldPosition.x > x - 0.12f && worldPosition.x < x + 0.12f && worldPosition.y > y - 0.1f && worldPosition.y < y + 0.1f)
            {
                // Adding 6 modulo 7 steps back by one with wraparound, so appearance 0 becomes 6.
                Aspect[0] = (Aspect[0] + 6) % 7;
                Play(Mouvments[StateNb]);
                Delay++;
                return;
            }
            Source = GameObject.Find(this.name + "/ChestR");
            x = Source.transform.position.x;
            y = Source.transform.position.y;
            if (worldPosition.x > x - 0.12f && worldPosition.x < x + 0.12f && worldPosition.y > y - 0.1f && worldPosition.y < y + 0.1f)
            {
                Aspect[1] = (Aspect[1] + 1) % 7;
                Play(Mouvments[StateNb]);
                Delay++;
                return;
            }
            Source = GameObject.Find(this.name + "/ChestL");
            x = Source.transform.position.x;
            y = Source.transform.position.y;
            if (worldPosition.x > x - 0.12f && worldPosition.x < x + 0.12f && worldPosition.y > y - 0.1f && worldPosition.y < y + 0.1f)
            {
                Aspect[1] = (Aspect[1] + 6) % 7;
                Play(Mouvments[StateNb]);
                Delay++;
                return;
            }
            Source = GameObject.Find(this.name + "/WeaponR");
            x = Source.transform.position.x;
            y = Source.transform.position.y;
            if (worldPosition.x > x - 0.12f && worldPosition.x < x + 0.12f && worldPosition.y > y - 0.1f && worldPosition.y < y + 0.1f)
            {
                Aspect[2] = (Aspect[2] + 1) % 7;
                Play(Mouvments[StateNb]);
                Delay++;
                return;
            }
            Source = GameObject.Find(this.name + "/WeaponL");
            x = Source.transform.position.x;
            y = Source.transform.position.y;
            if (worldPosition.x > x - 0.12f && worldPosition.x < x + 0.12f && worldPosition.y > y - 0.1f && worldPosition.y < y + 0.1f)
            {
                Aspect[2] = (Aspect[2] + 6) % 7;
                Play(Mouvments[StateNb]);
                Delay++;
                return;
            }
            Source = GameObject.Find(this.name + "/FootsR");
            x = Source.transform.position.x;
            y = Source.transform.position.y;
            if (worldPosition.x > x - 0.12f && worldPosition.x < x + 0.12f && worldPosition.y > y - 0.1f && worldPosition.y < y + 0.1f)
            {
                Aspect[3] = (Aspect[3] + 1) % 7;
                Play(Mouvments[StateNb]);
                Delay++;
                return;
            }
            Source = GameObject.Find(this.name + "/FootsL");
            x = Source.transform.position.x;
            y = Source.transform.position.y;
            if (worldPosition.x > x - 0.12f && worldPosition.x < x + 0.12f && worldPosition.y > y - 0.1f && worldPosition.y < y + 0.1f)
            {
                Aspect[3] = (Aspect[3] + 6) % 7;
                Play(Mouvments[StateNb]);
                Delay++;
                return;
            }
            Source = GameObject.Find(this.name + "/Up");
            x = Source.transform.position.x;
            y = Source.transform.position.y;
            // The movement buttons use a larger box, 0.46 wide and 0.7 tall.
            if (worldPosition.x > x - 0.23f && worldPosition.x < x + 0.23f && worldPosition.y > y - 0.35f && worldPosition.y < y + 0.35f)
            {
                // Adding Length - 1 steps back without going negative: with 4 movements, 0 becomes
                // 3.
                StateNb = (StateNb + Mouvments.Length - 1) % Mouvments.Length;
                Play(Mouvments[StateNb]);
                Delay++;
                return;
            }
            Source = GameObject.Find(this.name + "/Down");
            x = Source.transform.position.x;
            y = Source.transform.position.y;
            if (worldPosition.x > x - 0.23f && worldPosition.x < x + 0.23f && worldPosition.y > y - 0.35f && worldPosition.y < y + 0.35f)
            {
                StateNb = (StateNb + 1) % Mouvments.Length;
                Play(Mouvments[StateNb]);
                Delay++;
                return;
            }
            // These Right and Left markers are found under this object, not under Sprite; they are
            // thin strips, 0.08 wide and 0.8 tall, that shift all five parts together.
            Source = GameObject.Find(this.name + "/Right");
            x = Source.transform.position.x;
            y = Source.transform.position.y;
            if (worldPosition.x > x - 0.04f && worldPosition.x < x + 0.04f && worldPosition.y > y - 0.4f && worldPosition.y < y + 0.4f)
            {
                Aspect[0] = (Aspect[0] + 1) % 7;
                Aspect[1] = (Aspect[1] + 1) % 7;
                Aspect[2] = (Aspect[2] + 1) % 7;
                Aspect[3] = (Aspect[3] + 1) % 7;
                // Aspect[4], the left-hand part, has no marker of its own and changes only here
                // and through the Left strip.
                Aspect[4] = (Aspect[4] + 1) % 7;
                Play(Mouvments[StateNb]);
                Delay++;
                return;
            }
            Source = GameObject.Find(this.name + "/Left");
            x = Source.transform.position.x;
            y = Source.transform.position.y;
            if (worldPosition.x > x - 0.04f && worldPosition.x < x + 0.04f && worldPosition.y > y - 0.4f && worldPosition.y < y + 0.4f)
            {
                Aspect[0] = (Aspect[0] + 6) % 7;
                Aspect[1] = (Aspect[1] + 6) % 7;
                Aspect[2] = (Aspect[2] + 6) % 7;
                Aspect[3] = (Aspect[3] + 6) % 7;
                Aspect[4] = (Aspect[4] + 6) % 7;
                Play(Mouvments[StateNb]);
                Delay++;
                return;
            }
        }
    }
    void Play(string State)
    {
        if (Head != null)
        {
            // The state name is the movement plus the 1-based appearance, so "Idle" with Aspect 2
            // plays "Idle3"; layer -1 and time 0 restart it from the beginning.
            Head.Play(State + (Aspect[0] + 1).ToString(), -1, 0f);
        }
        if (Chest != null)
        {
            Chest.Play(State + (Aspect[1] + 1).ToString(), -1, 0f);
        }
        if (Right != null)
        {
            Right.Play(State + (Aspect[2] + 1).ToString(), -1, 0f);
        }
        if (Foots != null)
        {
            Foots.Play(State + (Aspect[3] + 1).ToString(), -1, 0f);
        }
        if (Left != null)
        {
            Left.Play(State + (Aspect[4] + 1).ToString(), -1, 0f);
        }
    }
}
