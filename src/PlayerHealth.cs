/*
 * Each knife-tagged collider the player touches takes 50 health, so two hits from the default 100
 * reach 0. From then on, every frame places the player at a fixed respawn point.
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
		}
	}

	void OnTriggerEnter(Collider hit){
		if(hit.tag == "skeleton_knife"){
			playerHealth -= 50;
		}
	}
}
