/*
 * Throws the player off the dropper. Every second time the hand collider enters this trigger while
 * the player is carried, carrying stops and throwOut starts a push on the player's rigidbody
 * toward the target wall each physics step. GarbageBack ends the push. All references are found by
 * scene path in Start, so those objects must exist under those names.
 */
using UnityEngine;

public class GarbegeDropping : MonoBehaviour {

    Collider hand;

    Rigidbody player;

    Transform target;

    public float force = 10;

    public bool throwOut;

    GarbageCarry ca;

    public bool count;

    void Start ()
    {
        hand = GameObject.Find("StoneCorner2/GarbageDropper/Dropper/hand").GetComponent<Collider>();
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody>();
        target = GameObject.Find("StoneWay1/TargetWall").transform;
        ca = GameObject.Find("StoneCorner2/GarbageDropper/Dropper/hand/handTrigger").GetComponent<GarbageCarry>();
    }

    void FixedUpdate()
    {
        // The direction is normalized, so the push always has magnitude force, whatever the
        // distance to the target.
        if (throwOut)
        {
            // The player is pushed toward the target every physics step until GarbageBack clears
            // throwOut.
            player.AddForce((target.position - player.transform.position).normalized * force);
        }
    }

    void OnTriggerEnter(Collider hit)
    {
        if(hit.GetComponent<Collider>() == hand)
        {
            // count flips on each hand entry, so only the first, third, fifth and later odd
            // entries can start a throw. An entry while nothing is carried still uses up a toggle.
            count = !count;
            if(count && ca.carry)
            {
                throwOut = true;
                ca.carry = false;
            }
                        
        }
    }
}
