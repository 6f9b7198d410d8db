/*
 * Runs an elevator car along the trail points between a ground floor and an upper floor. The
 * player entering the trigger starts a cycle: first this floor's doors and the car doors lerp
 * shut. Then ToUp or ToF1 moves the car, carrying the player if still inside, until it reaches the
 * trail end. Arrival sets isOnTarget, which makes the arrival doors lerp open and ends the cycle.
 * isF1 records which end the car is at and so picks the direction, while isLerp, isClose and
 * isOnTarget together mark the phase.
 */
using UnityEngine;

public class Elevator : MonoBehaviour {
	private 	GameObject F1doorR;
	private 	GameObject F1doorL;
	private 	GameObject EdoorR;
	private 	GameObject EdoorL;
	private 	GameObject UpdoorR;
	private 	GameObject UpdoorL;
	private 	GameObject elevator;
	private 	GameObject player;
	private 	bool isPlayerMove;
	public 		float ElevatorSpeed = 1f;
	public 		Transform[] trail;
	public 		int trailIndex;
	private 	Vector3 moveDir;
	public 	bool isF1 = true;
	private 	float doorSpeed = 0.1f;
	private 	Vector3 F1posR;
	private 	Vector3 EposR;
	private 	Vector3 UpposR;
	public 	Transform closePosition_R;
	public 	Transform closePosition_L;
	public 	Transform openPosition_R;
	public 	Transform openPosition_L;
	private 	Vector3 F1posL;
	private 	Vector3 EposL;
	private 	Vector3 UpposL;
	private 	Vector3 LocalEL;
	private 	Vector3 LocalER;
	public 	float EnterTime;
	public 	bool isLerp;
	private 	float fracJourney;
	public 	bool isClose;
	public 	bool isOnTarget;


	// Use this for initialization
	void Start () {
		F1doorL = GameObject.Find ("F1ElevatorDoor_L");
		F1doorR = GameObject.Find ("F1ElevatorDoor_R");
		EdoorL = GameObject.Find ("F1ElevatorDoor_EL");
		EdoorR = GameObject.Find ("F1ElevatorDoor_ER");
		UpdoorL = GameObject.Find ("UpperElevatorDoor_L");
		UpdoorR = GameObject.Find ("UpperElevatorDoor_R");
		elevator = GameObject.Find ("Elevator");
		player = GameObject.FindGameObjectWithTag ("Player");
		
		F1posL = F1doorL.transform.position;
		EposL = EdoorL.transform.InverseTransformPoint(EdoorL.transform.position);
		UpposL = UpdoorL.transform.position;
		F1posR = F1doorR.transform.position;
		EposR = EdoorR.transform.InverseTransformPoint(EdoorR.transform.position);
		UpposR = UpdoorR.transform.position;
		LocalEL = EdoorL.transform.InverseTransformPoint (EdoorL.transform.position);
		LocalER = EdoorR.transform.InverseTransformPoint (EdoorR.transform.position);
	}
	
	// Update is called once per frame
	void Update () {
	if (isLerp) {
			// fracJourney grows with time since EnterTime; with doorSpeed 0.1, 4 seconds in it is
			// 0.4 / 2 = 0.2. Each frame the doors move that fraction of their remaining gap, so
			// they ease in, and from 20 seconds on Lerp lands exactly on the target.
			float distCovered = (Time.time - EnterTime) * doorSpeed;
			fracJourney = distCovered / 2;
			// Within a frame the doors move first, and travel starts only once CloseDoors has set
			// isClose. An arrival sets isOnTarget, so the next frame opens the doors instead of
			// closing them.
			if (isF1) {
			if(isOnTarget){
				OpenTargetDoors();
				}else {
						CloseDoors ();
				}
        	if (isClose) {
				ToUp ();
			}
		} else {
			if(isOnTarget){
				OpenTargetDoors();
				}else {
						CloseDoors ();
				}
			if (isClose) {
				ToF1 ();
			}	
		}
		}
	}

	void OnTriggerEnter(Collider hit) {         
		if (hit.tag == "Player") {
     		// Every entry restarts the door timer from now, and isPlayerMove decides whether the
     		// car also carries the player.
     		isLerp = true;
			EnterTime = Time.time;
			isPlayerMove = true;
		}   
	}
	void OnTriggerExit(Collider hit) {         
		if (hit.tag == "Player") {  
			// Leaving clears only the carry flag, so a cycle already under way keeps running
			// without the player.
			isPlayerMove = false;          
		}   
	}

	void CloseDoors() {
		if (isF1) {
			// These are fixed closed positions for the floor doors; isF1 decides which floor's
			// pair moves.
			F1posL = new Vector3 (315.041f, 1.58f, 338.551f);
			F1doorL.transform.position = Vector3.Lerp (F1doorL.transform.position, F1posL, fracJourney);
			F1posR = new Vector3 (317.381f, 1.58f, 338.551f);
			F1doorR.transform.position = Vector3.Lerp (F1doorR.transform.position, F1posR, fracJourney);
		} else {
			UpposL = new Vector3 (307.25f, 26.63f, 318.87f);
			UpdoorL.transform.position = Vector3.Lerp (UpdoorL.transform.position, UpposL, fracJourney);
			UpposR = new Vector3 (309.59f, 26.63f, 318.87f);
			UpdoorR.transform.position = Vector3.Lerp (UpdoorR.transform.position, UpposR, fracJourney);
		}

		EdoorL.transform.position = Vector3.Lerp (EdoorL.transform.position, closePosition_L.position, fracJourney);
		EdoorR.transform.position = Vector3.Lerp (EdoorR.transform.position, closePosition_R.position, fracJourney);
		// Only the left car door is tested, and it counts as shut within 0.0001 of its close
		// marker.
		if (Vector3.Distance (EdoorL.transform.position, closePosition_L.position) < 0.0001f) {
			isClose = true;
			EnterTime = 0;
		}
	}

	void ToUp() {
        // Switches to the next trail point within 2 units, so corners are cut. The step is at
        // most ElevatorSpeed units per frame, not scaled by time, so the car stops on a point.
        if (Vector3.Distance(elevator.transform.position, trail[trailIndex].position) < 2f && trailIndex < trail.Length - 1) { 
			trailIndex ++;
        } 
		// moveDir is kept as a delta so the same offset can be added to the player, who then stays
		// aligned with the car floor while riding.
		moveDir = Vector3.MoveTowards (elevator.transform.position, trail [trailIndex].position, ElevatorSpeed) - elevator.transform.position;
			elevator.transform.position  = elevator.transform.position + (moveDir);
			if (isPlayerMove) {
				player.transform.position = player.transform.position + (moveDir);
			}
        // Arrival is checked against the last trail point. It flips isF1 so the next cycle runs
        // ToF1, and restarting EnterTime gives the door-opening lerp a fresh timer.
        if (Vector3.Distance(elevator.transform.position, trail[trail.Length-1].position)< 0.1f)
        {
			isClose = false;
            isF1 = false;
			isOnTarget = true;
			EnterTime = Time.time;
        }
	}

	void ToF1() {
		// This mirrors ToUp, with the index stepping down toward 0 as each point comes within 2
		// units.
		if (Vector3.Distance(elevator.transform.position, trail[trailIndex].position) < 2f && trailIndex > 0) { 
			trailIndex --;
        } 
		moveDir = Vector3.MoveTowards (elevator.transform.position, trail [trailIndex].position, ElevatorSpeed) - elevator.transform.position;
		elevator.transform.position  = elevator.transform.position + (moveDir);
		if (isPlayerMove) {
			player.transform.position = player.transform.position + (moveDir);
		}
        // Arrival at trail[0] sets isF1 back, so the following cycle goes up again.
        if (Vector3.Distance(elevator.transform.position, trail[0].position)< 0.1f) {
			isClose = false;
            isF1 = true;
			isOnTarget = true;
			EnterTime = Time.time;
        }
	}
	
	void OpenTargetDoors() {
		if (!isF1) {
			UpposL = new Vector3 (305.44f, 26.63f, 318.87f);
			UpdoorL.transform.position = Vector3.Lerp (UpdoorL.transform.position, UpposL, fracJourney);
			UpposR = new Vector3 (311.46f, 26.63f, 318.87f);
			UpdoorR.transform.position = Vector3.Lerp (UpdoorR.transform.position, UpposR, fracJourney);
		} else {
			F1posL = new Vector3 (313.18f, 1.58f, 338.551f);
			F1doorL.transform.position = Vector3.Lerp (F1doorL.transform.position, F1posL, fracJourney);
			F1posR = new Vector3 (319.159f, 1.58f, 338.551f);
			F1doorR.transform.position = Vector3.Lerp (F1doorR.transform.position, F1posR, fracJourney);
		}
		EdoorL.transform.position = Vector3.Lerp (EdoorL.transform.position, openPosition_L.position, fracJourney);
		EdoorR.transform.position = Vector3.Lerp (EdoorR.transform.position, openPosition_R.position, fracJourney);
		// Finishing the opening ends the cycle: with isLerp cleared, Update does nothing until the
		// player enters the trigger again.
		if(Vector3.Distance(EdoorL.transform.position,openPosition_L.position)<0.0001f){
			EnterTime = 0;
			isLerp = false;
			isOnTarget = false;
		}
	}

		
	void OnDrawGizmos() {
		// The trail is drawn open, with no segment joining the last point back to the first.
		for (int i=0;i<trail.Length;i++) {
			if (i+1<trail.Length) {
				Debug.DrawLine (trail [i].position, trail [i + 1].position, Color.red);
			}
		}
	}
}
