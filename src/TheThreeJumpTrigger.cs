/*
 * Pushes the assigned rigidbody upward every physics step while any collider stays in this
 * trigger, and stops as soon as any collider leaves.
 */
using UnityEngine;

public class TheThreeJumpTrigger : MonoBehaviour {

    public bool Jump;

    public Rigidbody rigi;
    public float force;

    // Use this for initialization
    void Start () {
		
	}

    private void FixedUpdate()
    {
        if (Jump)
        {
            rigi.AddForce(Vector3.up * force);
        }
    }

    private void OnTriggerStay(Collider hit)
    {
        Jump = true;
    }

    private void OnTriggerExit()
    {
        Jump = false;
    }
}
