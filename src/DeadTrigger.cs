using UnityEngine;

/// <summary>
/// Trigger volume that kills the player on entry.
/// </summary>
public class DeadTrigger : MonoBehaviour {
	private PlayerStates pState;
	// Use this for initialization
	void Start () {
		pState = GameObject.FindGameObjectWithTag ("Player").GetComponent<PlayerStates> ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnTriggerEnter(Collider hit) {         
		if (hit.tag == "Player") {  
			pState.Death ();          
		}   
	}
}
