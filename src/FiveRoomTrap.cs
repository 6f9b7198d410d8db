/*
 * Moves a platform between its start position and a point 15.36 units below it, with a random
 * pause before each move. While the player is inside the trigger, the player rides along. drop
 * picks the phase: 1 waits and then lowers, 2 waits and then raises. Each arrival resets the timer
 * and draws a new pause.
 */
using UnityEngine;

public class FiveRoomTrap : MonoBehaviour {
	private float speed = 5f;
	private Vector3 StartPos;
	private int drop = 1;
	private float StayTime = 0.0f;
	private float ranTime = 0.0f;
	public bool PlayerOn = false;
	private GameObject player;
	private Vector3 playerPos;
	
	// Use this for initialization
	void Start () {
		// Random.Range with ints excludes the upper bound, so drop starts as 1 or 2 and each pause
		// is 3 to 10 whole seconds. Starting at 2 finds the platform already home, so drop flips
		// straight to 1.
		drop = Random.Range(1,3);
		ranTime = Random.Range(3,11);
		StartPos = transform.position;
		player = GameObject.FindGameObjectWithTag("Player");
	}
	
	// Update is called once per frame
	void Update () {
		if(drop == 1){
			StayTime += Time.deltaTime;
			Vector3 dropDis = new Vector3(0,-15.36f,0);
			if(StayTime >= ranTime){
				transform.position = Vector3.MoveTowards(transform.position,StartPos+dropDis,speed*Time.deltaTime);
				if(Vector3.Distance(transform.position,StartPos+dropDis) < 0.1f){
					drop = 2;
					StayTime = 0;
					ranTime = Random.Range(3,11);
				}
				// Only the player's y is overwritten with the platform's, so the player can still
				// move horizontally while riding.
				if(PlayerOn == true){
					playerPos.x = player.transform.position.x;
					playerPos.z = player.transform.position.z;
					playerPos.y = transform.position.y;
					player.transform.position = playerPos;
				}
			}	
		}
		if(drop == 2){
			StayTime += Time.deltaTime;
			if(StayTime >= ranTime){
				transform.position = Vector3.MoveTowards(transform.position,StartPos,speed*Time.deltaTime);
				if(Vector3.Distance(transform.position,StartPos) < 0.1f){
					drop = 1;
					StayTime = 0;
					ranTime = Random.Range(3,11);
				}
				if(PlayerOn == true){
					playerPos.x = player.transform.position.x;
					playerPos.z = player.transform.position.z;
					playerPos.y = transform.position.y;
					player.transform.position = playerPos;
				}
			}		
		}
	}
	void OnTriggerEnter(Collider hit){
		if(hit.tag == "Player"){
			PlayerOn = true;
		}
	}
	void OnTriggerExit(Collider hit){
		if(hit.tag == "Player"){
			PlayerOn = false;
		}
	}
}
