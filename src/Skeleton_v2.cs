/*
 * Picks an enemy behaviour each frame from the player's distance and viewing angle, stopping to
 * stare, running to chase, stopping to attack, or walking a waypoint route. It ends every Update
 * by handing one speed value to AnimatorSetup. Only Patrolling and WanderPatrol exist as routes,
 * and every mode other than patrol uses WanderPatrol. Trips along TravelWayPoints can start in the
 * first second of each TravelCycle and then run to their end. Obstacle avoidance runs from
 * FixedUpdate while decisions run from Update; they share isObstacle, stuckTime and the agent's
 * stop state.
 */
using UnityEngine;
/// <summary>
/// This version has the same distance bands, but the animator is driven through AnimatorSetup
/// using a speed value. Awake requires objects tagged "Player" and "gameController", the latter
/// with HashIDs.
/// </summary>
public class Skeleton_v2 : MonoBehaviour
{
    public float NotisDistance = 12f; //隨身偵測距離
    public float ChaseDistance = 8f; //追擊距離
    public float AttackDistance = 4f; //攻擊距離
    /// <summary>
    /// Private, so the Inspector cannot change it; 150 degrees either side covers 300 degrees in
    /// total, so nearly any bearing within NotisDistance counts as seen.
    /// </summary>
    private float NotisAngle = 150f; //隨身偵測角度
    public float WalkSpeed = 1f; //移動速度
    public float RunSpeed = 1.8f; //追擊速度

    private float chaseWaitTime = 1.7f; //追擊狀態停留時間
    /// <summary>
    /// Dwell at each point, used by Patrolling, WanderPatrol and Travel.
    /// </summary>
    private float patrolWaitTime = 2f; //巡邏狀態停留時間
    private float wanderPatrolWaitTime = 1f; //巡邏狀態停留時間
    private float speedDampTime = 0.1f;

    /// <summary>
    /// A trip can start while Time.time % TravelCycle is below 1, so with 600 that is from 0 to 1
    /// s, 600 to 601 s, and so on.
    /// </summary>
    public float TravelCycle = 600f;
    public Color PatrolPath = Color.blue;
    public Color TravelPath = Color.red;

    public Transform[] WayPoints;
    public Transform[] TravelWayPoints;
    public GameObject terrain;
    public mode myMode;
    /// <summary>
    /// Without GoTravel, TravelWayPoints is only drawn, never walked.
    /// </summary>
    public bool GoTravel = false;
    public bool ShowPath = false;
    /// <summary>
    /// When true, PassByObstacle runs on each physics step.
    /// </summary>
    public bool UseObstacle = false;
    private bool isObstacle;



    private Transform player;
    /// <summary>
    /// Handed to animSetup.Setup every frame but written only in the route branch of Update.
    /// </summary>
    private float speed;
    private float chaseTime = 0f;
    private float patrolTime = 0f;
    /// <summary>
    /// Dwell timer at travel points; the trip schedule comes from TravelCycle instead.
    /// </summary>
    private float travelTime = 0f;
    /// <summary>
    /// -1 means no trip is under way; Travel sets it back to -1 after the last point.
    /// </summary>
    private int travelWayPointIndex = -1;

    private GameObject myself;
    private GameObject objForward;
    private GameObject objRayLeft;
    private GameObject objRayRight;
    private GameObject LeftForward;
    private GameObject RightForward;
    private GameObject BigRight;

    private float rayMaxDistance = 3f; //障礙物偵測距離
    private float passbyAngle = 3f; //閃避角度

    private Vector3 direction; //方向
    private Vector3 lastPosition;
    private float stuckTime = 0f;

    private Animator anim;
    private NavMeshAgent nav;
    private int wayPointIndex;
    private HashIDs hash;
    private AnimatorSetup animSetup;
    private Transform IceMan;

    void Awake(){
        anim = GetComponent<Animator>();
        nav = GetComponent<NavMeshAgent>();
        player = GameObject.FindGameObjectWithTag("Player").transform;
        hash = GameObject.FindGameObjectWithTag("gameController").GetComponent<HashIDs>();
        animSetup = new AnimatorSetup(anim, hash);
        myself = this.gameObject;
        // Transform.Find with a plain name searches direct children only, so these six markers
        // must sit directly under this object or .gameObject throws.
        objForward = myself.transform.Find("Forward").gameObject;
        objRayLeft = myself.transform.Find("RayLeft").gameObject;
        objRayRight = myself.transform.Find("RayRight").gameObject;
        LeftForward = myself.transform.Find("LeftForward").gameObject;
        RightForward = myself.transform.Find("RightForward").gameObject;
        BigRight = myself.transform.Find("BigRight").gameObject;
        if (myMode == mode.wanderpatrol)
        {
            // Needs at least five WayPoints, since WanderPatrol uses this index before it picks
            // one at random.
            wayPointIndex = 4;
        }
    }
   
void Update(){
        // Resuming each frame means a Stop from staring, attacking or obstacle handling lasts only
        // until the next Update.
        nav.Resume();
        stuckTime += Time.deltaTime;

        if (isObstacle)
        {
            // While the front ray is blocked, direction is zero, so the angle test and the turns
            // in Staring, Chasing and Attacking do not use the player's bearing that frame.
            direction = transform.position - transform.position;
        } else
        {
            direction = player.position - transform.position; //player與自己位置的方向
        }
        float angle = Vector3.Angle(direction, transform.forward); //player與自己面向的角度
        float distance = Vector3.Distance(transform.position, player.position); //player與自己距離
        // Cleared every frame and set again only while attacking.
        anim.SetBool(hash.attackBool, false);

        // Example with the defaults 12, 8 and 4: at 10 units inside the cone it stares; at 10
        // units outside it walks its route; at 6 units it runs at 1.8; at 2 units it attacks.
        if(distance < NotisDistance && angle < NotisAngle && distance >= ChaseDistance){
            nav.speed = 0f;
            Staring();
        }else if (distance < ChaseDistance && distance >= AttackDistance){
            nav.speed = RunSpeed;
            Chasing();
        }else if (distance < AttackDistance){
            anim.SetBool(hash.attackBool, true);
            nav.speed = 0f;
            Attacking();
        } else{
            // The part of the agent's desired velocity along the body's facing, plus 0.2: moving
            // straight ahead at 1 gives 1.2 and sideways gives 0.2; taking the magnitude makes
            // backward motion positive too.
            speed = Vector3.Project(nav.desiredVelocity, transform.forward).magnitude + 0.2f;
            nav.speed = WalkSpeed;
            if (GoTravel)
            {
                print("gotravel "+Time.time % TravelCycle + " time " + Time.time);
                // An unfinished trip keeps the index off -1, so it continues after the one-second
                // window closes.
                if (Time.time % TravelCycle<1f || travelWayPointIndex!=-1)
                {
                    if (travelWayPointIndex == -1)
                    {
                        travelWayPointIndex = 0;
                        // Setting the destination here means Travel's first distance check
                        // measures against the first travel point.
                        nav.destination = TravelWayPoints[travelWayPointIndex].position;
                    }
                    Travel();
                }
                else if (myMode == mode.patrol)
                {
                    Patrolling();
                }
                else
                {
                    WanderPatrol();
                }
            }
            else if (myMode == mode.patrol)
            {
                Patrolling();
            }
            else
            {
                WanderPatrol();
            }



        }
        // Runs after every branch; in the staring, chasing and attacking branches speed keeps its
        // value from the last route frame.
        animSetup.Setup(speed);
    }

    void FixedUpdate()
    {
        if (UseObstacle)
        {
            PassByObstacle();
        }
    }
    void Staring(){ //直視
        // Flattening y keeps the turn level; Slerp at 0.1 closes a tenth of the remaining angle
        // per frame.
        direction.y = 0;
        nav.Stop();
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), 0.1f);
    }
    void Chasing(){ //追擊
        // Only the destination is set here, since Update already set RunSpeed.
        nav.destination = player.position;
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), 0.1f);
        chaseTime += Time.deltaTime;

        if(chaseTime >= chaseWaitTime){
            chaseTime = 0f;
        }
    }
    void Attacking()
    {
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), 0.1f);
        nav.Stop();
    }
    void Patrolling(){
        // Waits patrolWaitTime (2 s) at each point, then takes the next index and wraps to 0 after
        // the last; the timer clears whenever the agent is outside stopping distance.
        if (nav.remainingDistance < nav.stoppingDistance){
            patrolTime += Time.deltaTime;
            if (patrolTime >= patrolWaitTime){
                if (wayPointIndex == WayPoints.Length-1)
                {
                    wayPointIndex = 0;
                } else
                {
                    wayPointIndex++;
                }
                patrolTime = 0f;
            }
                
        } else
        {
            patrolTime = 0f;
        }
        // Reassigned every frame, so the agent returns to the current point after a chase.
        nav.destination = WayPoints[wayPointIndex].position;
    }
    void WanderPatrol(){
        // Arrival is the straight-line distance to nav.destination, not remainingDistance as in
        // Patrolling.
        if (Vector3.Distance(transform.position, nav.destination) < nav.stoppingDistance)
        {
            patrolTime += Time.deltaTime;
            if (patrolTime >= patrolWaitTime)
            {
                // The int overload excludes the upper bound, so any index can repeat, including
                // the current one.
                wayPointIndex = Random.Range(0, WayPoints.Length);
                patrolTime = 0f;
            }
        }
        else
        {
            patrolTime = 0f;
        }
        nav.destination = WayPoints[wayPointIndex].position;
    }
    void Travel()
    {
        if (Vector3.Distance(nav.destination, transform.position) < nav.stoppingDistance)
        {
            travelTime += Time.deltaTime;
            // Travel points reuse patrolWaitTime, so the enemy waits 2 s at each.
            if (travelTime >= patrolWaitTime)
            {
                if (travelWayPointIndex == TravelWayPoints.Length - 1)
                {
                    // Returning skips the assignment below, which cannot index with -1; the next
                    // frame falls back to the route behaviour.
                    travelWayPointIndex = -1;
                    return;
                }
                else
                {
                    travelWayPointIndex++;
                }
                travelTime = 0f;
            }
        }
        else
        {
            travelTime = 0f;
        }
        nav.destination = TravelWayPoints[travelWayPointIndex].position;
    }

    void PassByObstacle(){
        Vector3 forward = (objForward.transform.position - transform.position);
        Vector3 left = (objRayLeft.transform.position - transform.position);
        Vector3 right = (objRayRight.transform.position - transform.position);
        
        Ray rayForward = new Ray(transform.position, forward);
        Ray rayRight = new Ray(transform.position, right);
        Ray rayLeft = new Ray(transform.position, left);
        RaycastHit hit;
        // These casts have no length limit, so the terrain test can see the terrain beyond
        // rayMaxDistance.
        Physics.Raycast(transform.position, right, out hit);
        Physics.Raycast(transform.position, left, out hit);
        // The forward ray is cast last, so hit tells whether the thing ahead is the terrain.
        Physics.Raycast(transform.position, forward, out hit); //測試用
        isObstacle = Physics.Raycast(rayForward, rayMaxDistance);
        bool rightObstacle = Physics.Raycast(rayRight, rayMaxDistance);
        bool leftObstacle = Physics.Raycast(rayLeft, rayMaxDistance);
        Vector3 turnTarget = new Vector3(0f, 0f, 0f);

        print(leftObstacle + " " + isObstacle + " " + rightObstacle);
        if (hit.collider != null && hit.collider.gameObject != terrain)
        {
            if (isObstacle || rightObstacle || leftObstacle)
            {
                nav.Stop();
                // With the front blocked, it turns away from a single blocked side, toward
                // BigRight when both sides are blocked, and toward RightForward when only the
                // front is blocked.
                if (isObstacle)
                {
                    if (rightObstacle && !leftObstacle)
                    {
                        turnTarget = LeftForward.transform.position;
                    }
                    else if (!rightObstacle && leftObstacle)
                    {
                        turnTarget = RightForward.transform.position;
                    }
                    else if (rightObstacle && leftObstacle)
                    {
                        turnTarget = BigRight.transform.position;
                    }
                    else
                    {
                        turnTarget = RightForward.transform.position;
                    }
                }
                else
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

                // Slerp at 0.15 turns 15% of the remaining angle per physics step; Resume lets the
                // agent keep moving while it turns.
                this.transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(turnTarget - transform.position), 0.15f);
                nav.Resume();
            }
        }
        // stuckTime grows in Update but is checked here; every 10 seconds the position is compared
        // with the last check, and lastPosition starts at the world origin.
        if (stuckTime > 10f)
        {
            if (Vector3.Distance(lastPosition, transform.position) < 1f)
            {
                // Mirroring the Forward marker through the body sends the agent the same distance
                // backward.
                nav.destination = transform.position + (transform.position - objForward.transform.position);
                print("back");
            }
            lastPosition = transform.position;
            stuckTime = 0f;
        }
    }
    void OnDrawGizmos(){
        if (!ShowPath) { return; }
        // Both paths are drawn as closed loops, with the last point linked back to index 0.
        for (int i = 0; i < WayPoints.Length; i++){
            if (i + 1 < WayPoints.Length)
            {
                Debug.DrawLine(WayPoints[i].position, WayPoints[i + 1].position, PatrolPath);
            }
            else
            {
                Debug.DrawLine(WayPoints[i].position, WayPoints[0].position, PatrolPath);
            }
        }
        for (int j = 0; j < TravelWayPoints.Length; j++)
        {
            if (j + 1 < TravelWayPoints.Length)
            {
                Debug.DrawLine(TravelWayPoints[j].position, TravelWayPoints[j + 1].position, TravelPath);
            }
            else
            {
                Debug.DrawLine(TravelWayPoints[j].position, TravelWayPoints[0].position, TravelPath);
            }
        }
    }
}
