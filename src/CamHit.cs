/*
 * Sets hit while any collider overlaps this trigger and clears it when one leaves.
 */
using UnityEngine;

public class CamHit : MonoBehaviour {
	public bool hit = false;
	
	void Start () {
		
	}
	
	void Update () {
		
	}

	void OnTriggerEnter(){
		hit = true;
	}

	void OnTriggerExit(){
		hit = false;
	}
}
