/*
 * Marks the player or AI agents touching a ladder trigger so they climb. Each physics step that a
 * collider stays inside, ladderV is set to 5. Any other collider has its collisions with the
 * ladder collider turned off.
 */
using UnityEngine;

public class ladderscript : MonoBehaviour
{
    public Transform T;
    public Collider Col;
    public float speed;
    public newAiScript tempAI;
    public bool started;

    void Start()
    {
        FStart();
    }

    /// <summary>
    /// Runs once; Start calls it, and the started flag makes extra calls do nothing. Missing
    /// references fall back to this object, and a speed of 0 becomes 1.
    /// </summary>
    public void FStart()
    {
        if (started == true)
        {
            return;
        }
        started = true;
        if (T == null)
        {
            T = transform;
        }
        if (Col == null)
        {
            Col = GetComponent<Collider>();
        }
        if (speed == 0)
        {
            speed = 1;
        }
    }

    void OnTriggerStay(Collider c)
    {
        // Cleared first so a player contact leaves it null and a stale AI from an earlier call is
        // never reused.
        tempAI = null;
        // Check if it's the player
        if (c.gameObject.layer == 12)
        {
            // Set player's ladder value
            mainscript.s.player.ladderV = 5;
            // Only the first ladder claims the player; later overlapping ladders leave TLadder
            // unchanged.
            if (mainscript.s.player.TLadder == null)
            {
                mainscript.s.player.TLadder = this;
            }
        }
        else
        {
            // Check if it's an AI
            tempAI = c.GetComponentInParent<newAiScript>();
        }
        // Ignore collision if not player or AI
        if (tempAI == null && c.gameObject.layer != 12)
        {
            Physics.IgnoreCollision(c, Col);
        }
        else if (tempAI != null)
        {
            tempAI.ladderV = 5;
        }
    }
}
