/*
 * Turns on every listed Light on each physics step the player stays in this trigger, and turns
 * them off when the player leaves.
 */
using UnityEngine;

public class TombLight : MonoBehaviour
{
	public GameObject[] lights;

	void OnTriggerStay(Collider hit)
	{
		if(hit.tag=="Player")
			foreach(GameObject lightObject in lights)
				lightObject.GetComponent<Light>().enabled=true;
	}

	void OnTriggerExit(Collider hit)
	{
		if(hit.tag=="Player")
			foreach(GameObject lightObject in lights)
				lightObject.GetComponent<Light>().enabled=false;
	}
}
