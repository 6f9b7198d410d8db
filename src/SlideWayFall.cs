/*
 * While the player or a ChibiMummy is inside this trigger, pushes the player's rigidbody each
 * physics step along the vector from this object to bottomPosition, measured once in Start. The
 * vector is not normalized, so its length times speed sets the force.
 */
using UnityEngine;

public class SlideWayFall : MonoBehaviour {

    GameObject player;

    Rigidbody rigi;

    bool isFall;

    public Transform bottomPosition;

    Vector3 dir;

    public float speed = 5;

    void Start ()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        rigi = player.GetComponent<Rigidbody>();
        dir = bottomPosition.position - transform.position;
    }

    void FixedUpdate()
    {
        if (isFall)
        {
            rigi.AddForce(dir * speed);
        }
    }

    void OnTriggerStay(Collider hit)
    {
        // A ChibiMummy inside also turns on the push, which always acts on the player.
        // OnTriggerStay sets the flag again each step, so an exit is undone on the next step while
        // another tagged collider stays inside.
        if(hit.tag == "Player" || hit.tag == "ChibiMummy")
        {
            isFall = true;
        }
    }

    void OnTriggerExit(Collider hit)
    {
        if (hit.tag == "Player" || hit.tag == "ChibiMummy")
        {
            isFall = false;
        }
    }
}
