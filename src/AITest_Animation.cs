/*
 * Each frame picks one of four behaviours from the enemy's distance and view angle to the player:
 * staring, chasing with the NavMeshAgent, attacking in place, or patrolling a waypoint loop. Each
 * branch sets a speed that is then passed to the animator helper, so the animation blend follows
 * the chosen behaviour. Awake must cache the components and the hash lookup before Update runs.
 */
using UnityEngine;

public class AITest_Animation : MonoBehaviour {

	public float notisDistance = 15f;
	public float chaseDistance = 10f;
	public float attackDistance = 5f;
	public Transform player;
	public Transform[] wayPoint;
	public Transform[] travelWayPoint;
	int wayPointIndex = 0;

	public float speed;

	public float notisAngle = 30f;
	public float walkSpeed = 1.3f;
	public float gravity = 20f;
	public float jumpSpeed = 8f;
	public float chaseSpeed = 6f;
	float patrolTime = 0;
	public float chaseWaitTime = 2f;
	float chaseTime = 0;
	float patrolWatitTime = 0f;

    private Animator anim;
    private Rigidbody rigi;
    public float runSpeed = 2f;
    public float speedDampTime = 0.1f;

	private NavMeshAgent nav;
	private Vector3 destination;
	private Vector3 direction;
	private Collider col;
	private bool Jump = false;
    private HashIDs hash;
    private AnimatorSetup animSetup;

	// Use this for initialization

	void Awake()
	{

		anim = GetComponent<Animator>();
		rigi = GetComponent<Rigidbody>();
		nav = GetComponent<NavMeshAgent>();
		col = GetComponent<Collider>();
		hash = GameObject.FindGameObjectWithTag("gameController").GetComponent<HashIDs>();
		animSetup = new AnimatorSetup(anim,hash);
		// Layer 1 gets full weight so its animation blends over the base layer.
		anim.SetLayerWeight(1,1f);

    }

	void Update()
	{
		// The agent is resumed every frame, so a branch that stops it holds it for that frame
		// only.
		nav.Resume();
		direction = player.position - transform.position;
		float angle = Vector3.Angle(direction,transform.forward);
		float pdistance = Vector3.Distance(transform.position,player.position);

		// With the defaults 15/10/5 and 30 degrees, a player 12 units away inside the cone is
		// stared at, one 7 units away is chased at any angle, and one 3 units away is attacked. A
		// player 12 units away outside the cone leads to patrolling. The attack flag is cleared
		// here and set again only while attacking.
		anim.SetBool(hash.attackBool,false);
		if(pdistance < notisDistance && angle < notisAngle && pdistance >= chaseDistance)
		{
			speed = 0f;
            Staring();
		}

		else if(pdistance < chaseDistance && pdistance >= attackDistance)
		{
			speed = runSpeed;
			Chasing();
		}

		else if(direction.magnitude < attackDistance)
		{
			anim.SetBool(hash.attackBool,true);
			speed = 0f;
			attacking();
		}
		else
		{
			// Patrol speed is the part of the desired velocity along the facing direction, so the
			// animation slows while the agent turns.
			speed = Vector3.Project(nav.desiredVelocity,transform.forward).magnitude;
			Patrolling();
		}
		animSetup.Setup(speed);
    }

    void Staring()
    {
        direction.y = 0f;
        nav.Stop();
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction),0.1f);
    }

	void Chasing()
	{
		nav.destination = player.position;
		nav.speed = chaseSpeed;               //緩緩轉
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction),0.1f);

		
		chaseTime += Time.deltaTime;
		if(chaseTime >= chaseWaitTime)
		{
			chaseTime = 0f;
		}
	}
	void attacking()
	{
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction),0.1f);
		nav.Stop();
	}
	void Patrolling()
	{
		nav.speed = walkSpeed;
		// The next waypoint is chosen only after the agent stays inside its stopping distance for
		// patrolWatitTime seconds. With the default of 0, it switches on the first frame inside.
		if (nav.remainingDistance < nav.stoppingDistance)
		{
			patrolTime += Time.deltaTime;

			if(patrolTime >= patrolWatitTime)
			{
				if(wayPointIndex == wayPoint.Length-1)
				{
					wayPointIndex = 0;
				}

				else
				{
					wayPointIndex += 1;
				}
				patrolTime = 0;
			}
		}
		else
		{
			patrolTime = 0;
		}
		nav.destination = wayPoint[wayPointIndex].position;
		print(wayPointIndex);
	}
}
