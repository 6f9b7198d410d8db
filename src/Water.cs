/*
 * Spawns a spray copy at this object's pose whenever a collider tagged water enters its trigger.
 */
using UnityEngine;

public class Water : MonoBehaviour {

    public GameObject spray;

	// Use this for initialization
	void Start () {
		
	}

    private void OnTriggerEnter(Collider hit)
    {
        if(hit.tag == "water")
        {
            Instantiate(spray, transform.position, transform.rotation);
        }
    }
}
