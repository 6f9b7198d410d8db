/*
 * Each knife-tagged collider the player touches takes 50 health, so two hits from the default 100
 * reach 0. The player is then placed at a fixed respawn point with full health.
 */
using UnityEngine;
using UnityEngine.Events;

public class PlayerHealth : MonoBehaviour {
	public float playerHealth = 100f;
	
	void Awake(){
		
	}
	
	void Update (){
		if(playerHealth <= 0){
			transform.position = new Vector3(470, 132, 460);
			playerHealth = 100f;
		}
	}

	void OnTriggerEnter(Collider hit){
		if(hit.tag == "skeleton_knife"){
			playerHealth -= 50;
		}
	}
}
