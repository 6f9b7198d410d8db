/*
 * Drives an enemy through a NavMeshAgent and an Animator from the player's distance and viewing
 * angle, which Update recomputes every frame. Each frame picks one band: it stares at a player
 * seen in the detection cone, chases inside chaseDistance, stops and faces inside attackDistance,
 * and otherwise patrols, wander-patrols, wanders or, when isTravel is on, runs a timed trip along
 * travelWayPoint. The idle behaviours share patrolTime and wayPointIndex. They clear their timers
 * whenever the agent is off target, so a dwell only counts while it stays at a point. With
 * Obstacle on, PassByObstacle runs after the chosen behaviour and can stop, turn and resume the
 * agent, or set a destination behind it.
 */
using UnityEngine;

/// <summary>
/// RequireComponent makes Unity add a NavMeshAgent when this script is attached; the Animator,
/// Rigidbody, Collider and Renderer are fetched in Start without that guarantee.
/// </summary>
[RequireComponent(typeof(NavMeshAgent))]
public class Skeletion_normal : MonoBehaviour {
    /// <summary>
    /// The bands in Update only split cleanly while attackDistance &lt; chaseDistance &lt;
    /// notisDistance.
    /// </summary>
    public float notisDistance = 15f; //隨身偵測距離
    public float chaseDistance = 10f; //追擊距離
    public float attackDistance = 5f; //攻擊距離
    /// <summary>
    /// Compared with Vector3.Angle, which runs from 0 to 180 degrees, so 30 gives a cone 60 degrees
    /// wide in total.
    /// </summary>
    public float notisAngle = 30f; //隨身偵測角度
    public float walkSpeed = 3f; //移動速度
    public float gravity = 20f; //重力
    public float jumpSpeed = 8f; //跳躍速度
    public float chaseSpeed = 6f; //追擊速度
    public float chaseWaitTime = 2f; //追擊狀態停留時間
    public float travelTime = 30f;
    public bool isTravel = true;
    public float rayMaxDistance = 3f; //障礙物偵測距離
    public float passbyObstacleAngle = 3f; //閃避角度

    public bool showPath = true;
    public Color pathColor1 = Color.blue;
    public Color pathColor2 = Color.white;
    public float wanderArea = 30f;
    /// <summary>
    /// patrol selects Patrolling and wanderpatrol selects WanderPatrol; any other value falls
    /// through to Wander.
    /// </summary>
    public mode myMode;


    /// <summary>
    /// When true, PassByObstacle runs at the end of every Update.
    /// </summary>
    public bool Obstacle = false;
    /// <summary>
    /// Walked as a loop in patrol mode and at random in wanderpatrol mode; in wanderpatrol mode it
    /// needs at least five entries, because Start sets the first index to 4.
    /// </summary>
    public Transform[] wayPoint;
    /// <summary>
    /// Walked in order from index 0 to the last entry, once per trip.
    /// </summary>
    public Transform[] travelWayPoint;

    public Transform player;
    public GameObject terrain;

    private Animator anim;
    private Rigidbody rigi;
    private Vector3 moveDirection = Vector3.zero;


    private NavMeshAgent nav;
    private int wayPointIndex;
    /// <summary>
    /// -1 means no trip is under way; Update sets it to 0 to start a trip, and goToSream sets it
    /// back to -1 after the last point.
    /// </summary>
    private int travelWayPointIndex = -1;
    private float patrolTime = 0f;
    private float chaseTime = 0f;
    private float toStreamTime = 0f;
    private float wanderTime = 0f;
    private float restTime = 0f;
    /// <summary>
    /// Seconds to stay within stopping distance of a travel point before moving on to the next.
    /// </summary>
    private float toStreamWaitTime = 1f;
    private float patrolWatitTime = 1f;
    /// <summary>
    /// Longest time Wander walks toward one target before choosing another, counted from the last
    /// new target.
    /// </summary>
    private float wanderWaitTime = 10f;
    /// <summary>
    /// Grows in every Update but is checked and reset only in PassByObstacle.
    /// </summary>
    private float stuckTime = 0f;


    private Vector3 destination;
    private Vector3 direction;

    private Collider col;
    private GameObject objForward;
    private GameObject objRayLeft;
    private GameObject objRayRight;
    private GameObject LeftForward;
    private GameObject RightForward;
    private GameObject BigRight;
    private bool isObstacle;
    private Vector3 startPosition;
    private Transform[] wanderZone;
    private bool Jump;
    private Vector3 lastPosition;
    private Renderer re;
    private GameObject myself;
    private float passbyTime;

    // Use this for initialization
    void Start() {
        anim = GetComponent<Animator>();
        rigi = GetComponent<Rigidbody>();
        nav = GetComponent<NavMeshAgent>();
        col = GetComponent<Collider>();
        myself = this.gameObject;
        // Transform.Find with a plain name searches direct children only; if any of these six is
        // missing, Find returns null and .gameObject throws.
        objForward = myself.transform.Find("Forward").gameObject;
        objRayLeft = myself.transform.Find("RayLeft").gameObject;
        objRayRight = myself.transform.Find("RayRight").gameObject;
        LeftForward = myself.transform.Find("LeftForward").gameObject;
        RightForward = myself.transform.Find("RightForward").gameObject;
        BigRight = myself.transform.Find("BigRight").gameObject;
        startPosition = this.transform.position;
        re = GetComponent<Renderer>();
        if (myMode == mode.wanderpatrol)
        {
            wayPointIndex = 4;
        }
    }

    // Update is called once per frame
    void Update() {
        // Resuming each frame means a Stop from the previous frame's staring, attacking or
        // obstacle handling lasts only until the next Update.
        nav.Resume();
        stuckTime += Time.deltaTime;

        if (isObstacle) {
            direction = transform.position - transform.position;
        }
        direction = player.position - transform.position; //player與自己位置的方向
        float angle = Vector3.Angle(direction, transform.forward); //player與自己面向的角度
        // direction.magnitude and distance hold the same value here, so the attack test below uses
        // the same measure as the first two.
        float distance = Vector3.Distance(transform.position, player.position); //player與自己距離

        // Example with the defaults 15, 10, 5 and 30: at 12 units and 20 degrees it stares; at 12
        // units and 40 degrees no band matches until the final else, so it keeps its route; at 7
        // units it chases whatever the angle; at 3 units it attacks.
        if (distance < notisDistance && angle < notisAngle && distance >= chaseDistance) {
            anim.SetBool("isIdle", true);
            anim.SetBool("isAttack", false);
            anim.SetBool("isWalk", false);
            Staring();
        }
        else if (distance < chaseDistance && distance >= attackDistance) {
            anim.SetBool("isWalk", true);
            anim.SetBool("isAttack", false);
            anim.SetBool("isIdle", false);
            anim.SetBool("isStand", false);
            Chasing();
        }
        else if (direction.magnitude < attackDistance) {
            anim.SetBool("isAttack", true);
            anim.SetBool("isWalk", false);
            anim.SetBool("isIdle", false);
            anim.SetBool("isStand", false);
            attacking();
        }
        else {
            anim.SetBool("isIdle", false);
            anim.SetBool("isAttack", false);
            anim.SetBool("isWalk", true);
            anim.SetBool("isStand", false);
            // A trip that is due or already running takes priority over the mode behaviour.
            if (isTravel) {
                // Travel starts once Time.time passes travelTime and keeps running every frame
                // while travelWayPointIndex is not -1. Each start moves travelTime on by the
                // current time, so the next trip waits for that.
                if (Time.time > travelTime || travelWayPointIndex != -1) {
                    print("travel");
                    if (travelWayPointIndex == -1) {
                        // Example with the default 30: a trip starting at Time.time 31 makes
                        // travelTime 61, so the next trip needs the current one to finish and
                        // Time.time to pass 61.
                        travelTime += Time.time;
                        travelWayPointIndex = 0;
                        // Setting the destination here means goToSream's first distance check
                        // measures against the first travel point and not the last patrol target.
                        nav.destination = travelWayPoint[travelWayPointIndex].position;
                    }
                    goToSream();
                }
                else if (myMode == mode.patrol) {
                    Patrolling();
                }
                else if (myMode == mode.wanderpatrol) {
                    WanderPatrol();
                }
                else {
                    Wander();
                }
            }
            else if (myMode == mode.patrol) {
                Patrolling();
            }

            else if (myMode == mode.wanderpatrol)
            {
                WanderPatrol();
            }

            else {
                Wander();
            }

        }
        if (Obstacle) {
            PassByObstacle();
        }
    }

    void Staring() { //直視
        // Zeroing y keeps the look rotation level when the player is higher or lower; Slerp at 0.1
        // closes a tenth of the remaining turn each frame, so the turn slows as it nears the
        // player.
        direction.y = 0;
        nav.Stop();
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), 0.1f);
    }

    void Chasing() { //追擊
        // Set every frame, so the agent follows the player's current position; unlike Staring, the
        // rotation below keeps direction's height, so a height difference pitches the body.
        nav.destination = player.position;
        nav.speed = chaseSpeed;
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), 0.1f);
        chaseTime += Time.deltaTime;

        if (chaseTime >= chaseWaitTime) {
            chaseTime = 0f;
        }
    }
    void attacking() {
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), 0.1f);
        // The Resume at the top of the next Update restarts the agent, so it only pauses for the
        // rest of this frame.
        nav.Stop();
    }

    void Patrolling() {
        nav.speed = walkSpeed;
        // Arrival means remainingDistance below stoppingDistance; the dwell timer grows only while
        // the agent stays there and clears once it is farther away.
        if (nav.remainingDistance < nav.stoppingDistance) {
            patrolTime += Time.deltaTime;
            if (patrolTime >= patrolWatitTime) {
                // Wraps after the last point; with 4 points the order is 0, 1, 2, 3, 0.
                if (wayPointIndex == wayPoint.Length - 1) {
                    wayPointIndex = 0;
                }
                else {
                    wayPointIndex++;
                }
                patrolTime = 0f;
            }

        }
        else {
            patrolTime = 0f;
        }
        // Reassigned every frame, which also steers the agent back to the current point after a
        // chase or stare moved it away.
        nav.destination = wayPoint[wayPointIndex].position;
        print(wayPointIndex);
    }

    void Wander() {
        // The offset is at most wanderArea, and after the 1.8 scale below at most 54 units with
        // the default of 30. It lies on the ground plane (the circle's y becomes z) and is added
        // to the current position, not the start.
        Vector3 wanderPosition = Random.insideUnitCircle * wanderArea;
        wanderPosition = new Vector3(wanderPosition.x, 0f, wanderPosition.y);
        nav.speed = walkSpeed;
        // wanderTime keeps running during a rest, so arriving at wanderTime 7 leaves only 3 of the
        // 5 rest seconds before the 10-second limit picks a new target.
        wanderTime += Time.deltaTime;

        if (nav.remainingDistance < nav.stoppingDistance || wanderTime >= wanderWaitTime) {
            restTime += Time.deltaTime;
            anim.SetBool("isIdle", true);
            anim.SetBool("isWalk", false);
            // Either the rest reached 5 seconds or the walk timed out; both restart walking toward
            // a fresh target.
            if (restTime >= 5f || wanderTime >= wanderWaitTime) {
                anim.SetBool("isWalk", true);
                anim.SetBool("isIdle", false);
                wanderPosition *= 1.8f;
                nav.destination = wanderPosition + transform.position;
                restTime = 0f;
                wanderTime = 0f;
            }
        }
        else {
            // Clearing restTime while walking makes each rest start from zero.
            restTime = 0f;
            anim.SetBool("isWalk", true);
            anim.SetBool("isIdle", false);
        }

    }
    void WanderPatrol()
    {
        nav.speed = walkSpeed;

        // Arrival here is the straight-line distance to nav.destination, not remainingDistance as
        // in Patrolling.
        if (Vector3.Distance(transform.position, nav.destination) < nav.stoppingDistance)
        {
            patrolTime += Time.deltaTime;
            if (patrolTime >= patrolWatitTime)
            {
                // The int overload of Random.Range excludes the upper bound, so any index from 0
                // to Length-1 can come up, including the current one, which makes the enemy wait
                // again at the same point.
                wayPointIndex = Random.Range(0, wayPoint.Length);
                patrolTime = 0f;
            }
        }
        else
        {
            patrolTime = 0f;
        }
        nav.destination = wayPoint[wayPointIndex].position;
    }

    void goToSream() {
        anim.SetBool("isIdle", false);
        anim.SetBool("isAttack", false);
        anim.SetBool("isWalk", true);
        anim.SetBool("isStand", false);
        nav.speed = walkSpeed;
        // Same arrive-then-dwell pattern as Patrolling, with toStreamWaitTime as the dwell.
        if (Vector3.Distance(nav.destination, transform.position) < nav.stoppingDistance) {
            toStreamTime += Time.deltaTime;
            if (toStreamTime >= toStreamWaitTime) {
                if (travelWayPointIndex == travelWayPoint.Length - 1) {
                    // Returning skips the assignment at the end, which cannot index with -1; from
                    // the next frame Update falls back to the mode behaviour until another trip is
                    // due.
                    travelWayPointIndex = -1;
                    return;
                }
                else {
                    travelWayPointIndex++;
                }
                toStreamTime = 0f;
            }
        }
        else {
            toStreamTime = 0f;
        }
        nav.destination = travelWayPoint[travelWayPointIndex].position;
    }

    void OnDrawGizmos() {
        if (!showPath) { return; }
        // Each path is drawn as a closed loop, with the last point linked back to index 0, even
        // though the travel route is walked only once per trip.
        for (int i = 0; i < wayPoint.Length; i++) {
            if (i + 1 < wayPoint.Length) {
                Debug.DrawLine(wayPoint[i].position, wayPoint[i + 1].position, pathColor1);
            }
            else {
                Debug.DrawLine(wayPoint[i].position, wayPoint[0].position, pathColor1);
            }
        }
        for (int j = 0; j < travelWayPoint.Length; j++) {
            if (j + 1 < travelWayPoint.Length) {
                Debug.DrawLine(travelWayPoint[j].position, travelWayPoint[j + 1].position, pathColor2);
            }
            else {
                Debug.DrawLine(travelWayPoint[j].position, travelWayPoint[0].position, pathColor2);
            }
        }
    }

    void PassByObstacle() {
        // Ray directions come from the marker children's offsets, so turning the body turns the
        // rays; only the offset's direction counts, and rayMaxDistance sets the reach of the three
        // tests below.
        Vector3 forward = (objForward.transform.position - transform.position);
        Vector3 left = (objRayLeft.transform.position - transform.position);
        Vector3 right = (objRayRight.transform.position - transform.position);
        Ray rayForward = new Ray(transform.position, forward);
        Ray rayRight = new Ray(transform.position, right);
        Ray rayLeft = new Ray(transform.position, left);
        RaycastHit hit;
        // These casts have no length limit, so the terrain test below can see the terrain beyond
        // rayMaxDistance.
        Physics.Raycast(transform.position, right, out hit);
        Physics.Raycast(transform.position, left, out hit);
        Physics.Raycast(transform.position, forward, out hit); //測試用
        isObstacle = Physics.Raycast(rayForward, rayMaxDistance);
        bool rightObstacle = Physics.Raycast(rayRight, rayMaxDistance);
        bool leftObstacle = Physics.Raycast(rayLeft, rayMaxDistance);
        Vector3 turnTarget = new Vector3(0f, 0f, 0f);

        print(leftObstacle + " " + isObstacle + " " + rightObstacle);
        // hit holds the last raycast, the forward one, so the terrain exclusion is decided by what
        // lies ahead.
        if (hit.collider != null && hit.collider.gameObject != terrain) {
            if (isObstacle || rightObstacle || leftObstacle) {
                nav.Stop();
                // With the front blocked, it turns toward the marker opposite a single blocked
                // side, toward BigRight when both sides are blocked, and toward RightForward when
                // only the front is blocked.
                if (isObstacle) {
                    if (rightObstacle && !leftObstacle) {
                        turnTarget = LeftForward.transform.position;
                    }
                    else if (!rightObstacle && leftObstacle) {
                        turnTarget = RightForward.transform.position;
                    }
                    else if (rightObstacle && leftObstacle) {
                        turnTarget = BigRight.transform.position;
                    } else
                    {
                        turnTarget = RightForward.transform.position;
                }
                } else
                {
                    // With the front clear, only a single blocked side causes a turn, toward the
                    // marker on the other side.
                    if (rightObstacle && !leftObstacle)
                    {
                        turnTarget = LeftForward.transform.position;
                    }
                    if (leftObstacle && !rightObstacle)
                    {
                        turnTarget = RightForward.transform.position;
                    }
                }

                // Slerp at 0.15 turns 15% of the remaining angle per call, so avoidance takes
                // several frames; the Resume right after lets the agent keep moving while it
                // turns.
                this.transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(turnTarget - transform.position), 0.15f);
                nav.Resume();
            }
        }

        // Every 10 seconds the position is compared with the one saved at the last check;
        // lastPosition starts at the world origin, so the first check measures from there.
        if (stuckTime > 10f) {
            if (Vector3.Distance(lastPosition, transform.position) < 1f) {
                // Mirroring the Forward marker through the body gives a point the same distance
                // behind, so the agent is sent backward.
                nav.destination = transform.position + (transform.position - objForward.transform.position);
                print("back");
            }
            lastPosition = transform.position;
            stuckTime = 0f;
        }
    }

    bool isGrounded() {
        float distanceToGround = Vector3.Distance(transform.position, terrain.transform.position);
        return Physics.Raycast(transform.position, -Vector3.up, distanceToGround - 0.1f);
    }


}
