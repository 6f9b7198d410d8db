/*
 * While the player is inside this trigger, an upward force of Force is added to the player's
 * Rigidbody on every physics step, and leaving the trigger stops it.
 */
using UnityEngine;

public class FloatLight : MonoBehaviour {
	private bool UpForce;
	private Rigidbody pRigi;
	public float Force = 10;
	// Use this for initialization
	void Start () {
		pRigi = GameObject.FindGameObjectWithTag ("Player").GetComponent<Rigidbody> ();
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		if (UpForce) {
			pRigi.AddForce (Vector3.up * Force);
		}
	}
	void OnTriggerEnter(Collider hit) {         
		if (hit.tag == "Player") {
     		UpForce = true;     
		}   
	}
	void OnTriggerExit(Collider hit) {         
		if (hit.tag == "Player") {  
			UpForce = false;          
		}   
	}
}
