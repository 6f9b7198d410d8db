/*
 * Ends the throw started by GarbegeDropping. When the dropper's hand collider enters this trigger,
 * throwOut is cleared, so the push on the player stops.
 */
using UnityEngine;

public class GarbageBack : MonoBehaviour {

    GarbegeDropping dropping;

    GameObject hand;

	void Start ()
    {
        dropping = GameObject.Find("StoneCorner2/point").GetComponent<GarbegeDropping>();
        hand = GameObject.Find("StoneCorner2/GarbageDropper/Dropper/hand");

    }

    void OnTriggerEnter(Collider hit)
    {
        if (hit.gameObject == hand)
        {
            dropping.throwOut = false;
        }
    }
}
