/*
 * Controls a skeleton enemy through a NavMeshAgent. Update picks one behaviour each frame by
 * priority: escaping when the IceMan golem is within escapeDistance or an escape is in progress,
 * then staring, chasing or attacking by player distance, and otherwise patrolling, wandering or,
 * with GoTravel set, walking the travel route once per TravelCycle. While escaping, BeingAttack
 * reads the golem's AttackState and can kill the skeleton. A kill stops the agent, shows SoulBall
 * and freezes the body in FixedUpdate. FixedUpdate also runs optional raycast obstacle steering,
 * whose isObstacle flag feeds back into Update.
 */
using UnityEngine;

public class Skeleton_v3 : MonoBehaviour {
	private Transform player;
	public float NotisDistance = 12;
	public float ChaseDistance = 8;
	public float AttackDistance = 4;
	private float NotisAngle = 150;
	public float escapeDistance = 5;
	public float escapeLong = 10;
	public GameObject terrain;
	public float WalkSpeed = 1;
	public float RunSpeed = 1.8f;
	public mode myMode;
	private float chaseWaitTime = 1;
	private float patrolWaitTime = 2;
	private float wanderPatrolWaitTime = 1;
	private float speedDampTime = 0.1f;
	private Vector3 playerDir;
	private Vector3 iceManDir;
	private float speed;
	private float chaseTime;
	private float patrolTime;
	private float travelTime;
	public float TravelCycle = 600;
	public bool GoTravel;
	public bool ShowPath;
	public Color PatrolPath = Color.blue;
	public Color TravelPath = Color.red;
	public bool UseObstacle;
	private bool isObstacle;
	private GameObject myself;
	private GameObject objForward;
	private GameObject objRayLeft;
	private GameObject objRayRight;
	private GameObject LeftForward;
	private GameObject RightForward;
	private GameObject BigRight;
	private Vector3 lastPosition;
	private float stuckTime;
	private float rayMaxDistance = 3;
	private float passbyAngle = 3;
	public Transform[] WayPoints;
	public Transform[] TravelWayPoints;
	private int wayPointIndex;
	/// <summary>
	/// A value of -1 means the skeleton is not on the travel route; both Update and Travel test for
	/// it.
	/// </summary>
	private int travelWayPointIndex = -1;
	private Animator anim;
	private NavMeshAgent nav;
	private HashIDs hash;
	private AnimatorSetup animSetup;
	private Transform IceMan;
	private bool escape;
	private float escapeTime;
	private float escapeWaitTime = 5;
	private Golem_t01 golem;
	private bool isDead;
	private Rigidbody rigi;
	public GameObject SoulBall;
	
	void Awake() {
		anim = GetComponent<Animator>();
		nav = GetComponent<NavMeshAgent>();
		player = GameObject.FindGameObjectWithTag("Player").transform;
		IceMan = GameObject.FindGameObjectWithTag("IceMan").transform;
		golem = IceMan.GetComponent<Golem_t01>();
		rigi = GetComponent<Rigidbody>();
		hash = GameObject.FindGameObjectWithTag("gameController").GetComponent<HashIDs>();
		animSetup = new AnimatorSetup(anim,hash);
		myself = transform.gameObject;
		// The skeleton needs child objects with these exact names, which serve as ray directions
		// and turn targets for obstacle steering.
		objForward = myself.transform.Find("Forward").gameObject;
		objRayLeft = myself.transform.Find("RayLeft").gameObject;
		objRayRight = myself.transform.Find("RayRight").gameObject;
		LeftForward = myself.transform.Find("LeftForward").gameObject;
		RightForward =myself.transform.Find("RightForward").gameObject;
		BigRight = myself.transform.Find("BigRight").gameObject;
		
		if (myMode == mode.wanderpatrol) {
			// Wander-patrol starts at waypoint 4, so WayPoints needs at least five entries in that
			// mode.
			wayPointIndex = 4;
		}
	}
	
	void Update() {
		if(!isDead){
			// The agent is resumed every frame, so a Stop from Staring or obstacle steering lasts
			// only until the next Update.
			nav.Resume ();
			stuckTime += Time.deltaTime;
		if (isObstacle) {
			// While blocked, this is the zero vector, so Angle uses a zero direction.
			playerDir = transform.position - transform.position;
		} else {
			playerDir = player.position - transform.position;
		}
		iceManDir = transform.position - IceMan.position;
		float Angle = Vector3.Angle(playerDir,transform.forward);
		// The bands are nested: stare in [ChaseDistance, NotisDistance) within the view angle,
		// chase in [AttackDistance, ChaseDistance), attack below AttackDistance.
		float playerDistance = Vector3.Distance(transform.position,player.position);
		// The attack flag is cleared every frame and set again only by Attacking, so it stays true
		// only while the player is within AttackDistance.
		anim.SetBool(hash.attackBool,false);
		// Escape outranks all player behaviour; once started it runs for escapeWaitTime whatever
		// the distance.
		if (iceManDir.magnitude < escapeDistance || escape) {
			Escape ();
			BeingAttack();
		}
		else if (!escape) {
			if (playerDistance < NotisDistance && Angle < NotisAngle && playerDistance >= ChaseDistance) {
				Staring ();
			} else if (playerDistance < ChaseDistance && playerDistance >= AttackDistance) {
				Chasing();
			} else if (playerDistance < AttackDistance) {
				Attacking();
			} else {
				// Walking speed follows the agent's desired velocity along the facing direction,
				// plus 0.2 and divided by 1.1. For example, a forward component of 0.9 gives 1.0.
				speed = (Vector3.Project(nav.desiredVelocity,transform.forward).magnitude + 0.2f) / 1.1f;
				nav.speed = speed;
				if (GoTravel) {
						print("gotravel " + Time.time%TravelCycle + " time " + Time.time);
						// A trip starts during the first second of each TravelCycle (0 to 1 s and
						// 600 to 601 s with the default). It then continues until Travel sets the
						// index back to -1.
						if(Time.time%TravelCycle < 1 || travelWayPointIndex!=-1){
							if(travelWayPointIndex == -1){
								travelWayPointIndex = 0;
								nav.destination = TravelWayPoints[travelWayPointIndex].position;
							}
							Travel();
						}
						else {
							if(myMode == mode.patrol){
								Patrolling();
							}else {
								WanderPatrol();
							}
						}
				} else {
					if (myMode == mode.patrol) {
						Patrolling();
					} else {
						WanderPatrol();
					}
				}
			}
		}
		animSetup.Setup(speed);
		}
	}
	
	void FixedUpdate() {
		if (UseObstacle) {
			PassByObstacle();
		}	
		if(isDead){
			rigi.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezePositionY
					|RigidbodyConstraints.FreezeRotationX |RigidbodyConstraints.FreezeRotationY |RigidbodyConstraints. FreezeRotationZ;
		}
	}
	
	void Staring() {
		speed = 0;
		nav.speed = speed;
		playerDir.y = 0;
		nav.Stop ();
		transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation (playerDir), 0.1f);
		
	}
	
	void Chasing() {
		speed = RunSpeed;
		nav.speed = speed;
		nav.destination = player.position;
		transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation (playerDir), 0.1f);
		chaseTime += Time.deltaTime;
		if (chaseTime >= chaseWaitTime) {
			chaseTime = 0;
		} 
		
	}
	
	void Escape() {
		escapeTime += Time.deltaTime;
		// escapeTime builds up frame by frame; after 5 seconds by default the escape ends and the
		// timer restarts for the next one.
		if (escapeTime >= escapeWaitTime) {
			escapeTime = 0;
			escape = false;
		} else {
			escape = true;
			// The destination is the away-from-golem offset scaled by escapeLong, from where the
			// skeleton stands.
			nav.destination = transform.position + iceManDir * escapeLong;
			nav.speed = RunSpeed;
			speed = nav.speed;
		}
	}
	
	void Attacking() {
		anim.SetBool(hash.attackBool,true);
		speed = 0;
		nav.speed = speed;
		transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation (playerDir), 0.1f);
		// Setting the destination to the current spot holds the agent in place while it turns
		// toward the player.
		nav.destination = transform.position;
	}
	
	void Patrolling() {
		// The skeleton waits patrolWaitTime seconds within stopping distance of a waypoint before
		// advancing, and moving out of range resets the wait. Indices wrap, so with 4 points index
		// 3 goes to 0.
		if (nav.remainingDistance < nav.stoppingDistance) {
			patrolTime += Time.deltaTime;
			if (patrolTime >= patrolWaitTime) {
				if (wayPointIndex == WayPoints.Length - 1) {
					wayPointIndex = 0;
				} 
				else {
					wayPointIndex++;
				}
				patrolTime = 0;
			}
		} else {		
			patrolTime = 0;		
		}		
		nav.destination = WayPoints [wayPointIndex].position;
		      
	}
	
	void WanderPatrol() {
		// Arrival here is the straight distance to the destination. The next index comes from
		// Random.Range with an exclusive upper bound, so any index from 0 to Length-1 can follow,
		// including the same one.
		if (Vector3.Distance (transform.position, nav.destination) < nav.stoppingDistance) {
		patrolTime += Time.deltaTime;  
		if (patrolTime >= patrolWaitTime) {
			wayPointIndex = Random.Range (0, WayPoints.Length);
			patrolTime = 0;
		}
		} else {
		patrolTime = 0;
		}
		nav.destination = WayPoints [wayPointIndex].position;
	}
	
	void Travel(){
		if (Vector3.Distance (nav.destination, transform.position) < nav.stoppingDistance) {
			travelTime += Time.deltaTime;
			if (travelTime >= patrolWaitTime) {
				// After the last travel point the index returns to -1 and the method exits. From
				// the next frame Update falls back to patrol or wander, unless it is still inside
				// the first second of a cycle.
				if (travelWayPointIndex == TravelWayPoints.Length - 1) {
					travelWayPointIndex = -1;
					return;
				} else {
					travelWayPointIndex++;
				}
				travelTime = 0;
			}
		} else {
			travelTime = 0;
		}
		nav.destination = TravelWayPoints [travelWayPointIndex].position;
	}
	
	void BeingAttack(){	
		// AttackState 0 plays the hit reaction and 2 kills the skeleton; other values leave the
		// animator unchanged.
		if(golem.AttackState == 0){
			anim.SetBool("isBeingttack",true);
		}
		else if(golem.AttackState == 2){
			anim.Play("Death");
			nav.Stop();
			isDead = true;
			SoulBall.SetActive (true);
		}
			
	}
	
	
//##############################扫描障碍物	
	void  PassByObstacle(){
		// The ray directions are offsets to child markers, so they turn with the skeleton. The
		// three flags below count only hits within rayMaxDistance, 3 units.
		Vector3 fwd = objForward.transform.position - transform.position;
		Vector3 RayLeftPos =objRayLeft.transform.position - transform.position;
		Vector3 RayRightPos =objRayRight.transform.position - transform.position;
		Ray fRay = new Ray(transform.position,fwd);
		Ray lRay = new Ray(transform.position,RayLeftPos);
		Ray rRay = new Ray(transform.position,RayRightPos);
		RaycastHit hit;
		Physics.Raycast(transform.position,RayRightPos,out hit);
		Physics.Raycast(transform.position,RayLeftPos,out hit);
		Physics.Raycast(transform.position,fwd,out hit);
		isObstacle = Physics.Raycast(fRay,rayMaxDistance);
		bool isLeftObstacle = Physics.Raycast(lRay,rayMaxDistance);
		bool isRightObstacle = Physics.Raycast(rRay,rayMaxDistance);
	
		Vector3 turnTarget = new Vector3(0,0,0);
		print (isLeftObstacle+" "+isObstacle+" "+isRightObstacle);
	// hit holds the result of the last unbounded raycast, the forward one; when it hits nothing,
	// hit.collider is null and the avoidance is skipped.
	if(hit.collider != null && hit.collider.gameObject != terrain){		
		// With the front blocked, the skeleton turns toward the free side, or toward BigRight when
		// both sides are blocked, or toward RightForward when neither is. With the front clear, it
		// turns away from a single blocked side.
		if(isObstacle || isLeftObstacle || isRightObstacle){
			nav.Stop();
			if(isObstacle){
				if(isRightObstacle&&!isLeftObstacle){
					turnTarget = LeftForward.transform.position;
					}else if(!isRightObstacle&&isLeftObstacle){
					turnTarget = RightForward.transform.position;
					}else if(isLeftObstacle&&isRightObstacle){
					turnTarget = BigRight.transform.position;
					}else{
					turnTarget = RightForward.transform.position;
					}
			}
			else{
					if(isRightObstacle&&!isLeftObstacle){
						turnTarget = LeftForward.transform.position;
					}
					if(isLeftObstacle&&!isRightObstacle){
						turnTarget = RightForward.transform.position;
					}
			}
			transform.rotation = Quaternion.Slerp (transform.rotation,Quaternion.LookRotation (turnTarget-transform.position),0.15f);
			nav.Resume();
			
		}
	}
		
		// Every 10 s, a skeleton that moved less than 1 unit is sent away from its Forward marker.
		if(stuckTime > 10){
			if(Vector3.Distance(lastPosition,transform.position)<1){
			nav.destination = transform.position + (transform.position - objForward.transform.position);
				print("back");
			}
		// lastPosition is sampled only at these 10-second checks, so the comparison spans the
		// whole interval.
		lastPosition = transform.position;
		stuckTime = 0;
		}
		
	}
	
	void OnDrawGizmos(){
		if (!ShowPath)
						return;
		
		for(int i=0;i<WayPoints.Length;i++){
			if(i+1<WayPoints.Length){
				Debug.DrawLine(WayPoints[i].position,WayPoints[i+1].position,PatrolPath);
				}else {
				Debug.DrawLine(WayPoints[i].position,WayPoints[0].position,PatrolPath);
			}
	}
		
			// The travel route is drawn as a closed loop in its own colour, although Travel ends
			// at the last point rather than returning to the first.
			for(int i=0;i<TravelWayPoints.Length;i++){
			if(i+1<TravelWayPoints.Length){
				Debug.DrawLine(TravelWayPoints[i].position,TravelWayPoints[i+1].position,TravelPath);
				}else {
				Debug.DrawLine(TravelWayPoints[i].position,TravelWayPoints[0].position,TravelPath);
			}
	}
		
	}
}
