/*
 * When this object's trigger meets a collider tagged UnderWater, it starts or stops the player's
 * underwater sound and sets beUnderWater, which drives buoyancy and pauses fall checks.
 */
using UnityEngine;

public class TriggerScript : MonoBehaviour {

    PlayerStates pState;

	// Use this for initialization
	void Start () {
        pState = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerStates>();
	}

    private void OnTriggerEnter(Collider hit)
    {
        if (hit.tag == "UnderWater")
        {
            pState.isUnderWater(true);
            pState.beUnderWater = true;
        }
    }

    private void OnTriggerExit(Collider hit)
    {
        if (hit.tag == "UnderWater")
        {
            pState.isUnderWater(false);
            pState.beUnderWater = false;
        }
    }
}
