/*
 * Drives one character from the HideAndSeek component found on Trigger. Before that component
 * reports isTrigger, the character wanders around random nearby points. Afterwards it does one of
 * three things: it stands at StartPos facing the player, runs a looping waypoint circuit, or, when
 * FreekOut is set, wanders at a fixed speed. FamilyNumber picks which HideAndSeek run flag this
 * instance reads, and touching the player while running sets isCaught. The speed chosen in each
 * branch feeds the Animator's "Speed" float at the end of Update.
 */
using UnityEngine;

public class DaddyMummy : MonoBehaviour {
	private HideAndSeek hide;
	public GameObject Trigger;
	private GameObject player;
	public bool isCaught = false;
	public Transform[] WayPoint;
	private int WayPointIndex = 0;
	public float speed;
	public int FamilyNumber;
	private bool isRun;
	public bool ShowPath;
	public Color PathColor;
	public float WalkTime = 0;
	private float WaitTime = 0;
	public Vector3 ran;
	public Vector3 StartPos;
	public float SpeedOffset;
	public Vector3 LookDir;
	public bool FreekOut;

	void Start () {
		player = GameObject.FindGameObjectWithTag ("Player");	
		hide = Trigger.GetComponent<HideAndSeek> ();
		// The target is a random point within 2 units of the start position, flattened so it lies
		// level with the character.
		ran = Random.insideUnitSphere*2;
		ran.y =0;
		ran += transform.position;
	}
	
	void Update () {
		if (hide.isTrigger) {
			if (FamilyNumber == 0) {
				// A FamilyNumber of 0 reads DaddyRun and 1 reads YiiRun; any other value, negative
				// ones included, reads YuanRun.
				isRun = hide.DaddyRun;
			} else if (FamilyNumber == 1) {
				isRun = hide.YiiRun;
			} else { 
				isRun = hide.YuanRun;
			} 
			if(FreekOut){
			
				WalkTime += Time.deltaTime;
				// A new wander target is drawn after 3 seconds or once the character is within 0.1
				// of the current one, whichever comes first.
				if(WalkTime >= 3||Vector3.Distance(ran,transform.position)<0.1f){
					ran = Random.insideUnitSphere*2;
        			ran.y =0;
        			ran += transform.position;
					WalkTime = 0;
				}
			// Straying more than 3 units from this fixed world point sends the target back to
			// StartPos, which keeps the wandering inside a small area.
			if(Vector3.Distance(transform.position,new Vector3 (370f, 6.291f, 320.6f))>3){
				ran = StartPos;
			}
			Vector3 wanderDir = ran - transform.position;
			wanderDir.y = 0;
			speed = 1.5f;
			transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation (wanderDir), 0.3f); 
			transform.position = Vector3.MoveTowards (transform.position, ran, speed * Time.deltaTime);
				
				
			}else{
			if (!isRun) {
				// When not running, the character is pinned at StartPos every frame and only turns
				// toward the player.
				transform.position = StartPos;
				LookDir = player.transform.position - transform.position;
				LookDir.y = 0;
				transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation (LookDir), 0.5f); 
			} else if (isRun) {
				speed = 1.8f;
				// Waypoints loop: after the last index the count wraps to 0, so with 3 waypoints
				// the order is 0, 1, 2, 0.
				if (Vector3.Distance (transform.position, WayPoint [WayPointIndex].position) < 0.1f) {
					if (WayPointIndex < WayPoint.Length - 1) {
						WayPointIndex++; 
					} else {
						WayPointIndex = 0;
					}
				}
				Vector3 wayPointDir = WayPoint [WayPointIndex].position - transform.position;
				wayPointDir.y = 0;
				transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation (wayPointDir), 0.3f); 
				transform.position = Vector3.MoveTowards (transform.position, WayPoint [WayPointIndex].position, speed * Time.deltaTime);
			}
			}
		} else {
             WalkTime += Time.deltaTime;
            if(WalkTime >= 3||Vector3.Distance(ran,transform.position)<0.1f){
                // Here the character pauses one more second before a new target is drawn, and
                // WalkTime keeps growing during that pause.
                WaitTime +=Time.deltaTime;
                if(WaitTime >= 1){
                 ran = Random.insideUnitSphere*2;
			      ran.y =0;
			      ran += transform.position;
                 WaitTime = 0;
                 WalkTime = 0;
               }
			}
			if(Vector3.Distance(transform.position,new Vector3 (370f, 6.291f, 320.6f))>3){
				ran = StartPos;
			}
        	Vector3 wanderDir = ran - transform.position;
        	wanderDir.y = 0;
        	// Speed is the flattened offset to the target projected on the facing direction, plus
        	// SpeedOffset, so it eases off near the target. For example, a target 1 unit straight
        	// ahead with an offset of 0.2 gives 1.2.
        	speed = Vector3.Project (wanderDir, transform.forward).magnitude + SpeedOffset;  
			
			// The turn is skipped at a zero offset because LookRotation has no direction to face.
			if(wanderDir != Vector3.zero){     
        	transform.rotation = Quaternion.Slerp(transform.rotation,Quaternion.LookRotation(wanderDir),0.3f);
			}
			transform.position = Vector3.MoveTowards (transform.position, ran, speed * Time.deltaTime);
		}
		GetComponent<Animator>().SetFloat ("Speed", speed, 0.1f, Time.deltaTime);
	}

	void OnTriggerEnter(Collider hit) {
		// A catch counts only while running and while hide.isTouched is false. isRun is cleared
		// here, but while triggered, Update reads it back from HideAndSeek on the next frame.
		if (hit.tag == "Player" && isRun && !hide.isTouched) {
			isCaught = true;
			isRun = false;
		}
	}
	
	void OnDrawGizmos() {
		if (!ShowPath)
						return;
		
		// The gizmo path is drawn closed, with the last waypoint joined back to the first,
		// matching the wrap in Update.
		for (int i=0;i<WayPoint.Length;i++) {
			if (i+1<WayPoint.Length) {
				Debug.DrawLine (WayPoint [i].position, WayPoint [i + 1].position, PathColor);
			} else {
				Debug.DrawLine (WayPoint [i].position, WayPoint [0].position, PathColor);
			}
		}
	}

}
