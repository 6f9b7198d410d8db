/*
 * Steers this rock around its own waypoint list with a mass-damped velocity and exposes that
 * velocity so a rider can be moved with it. Each frame it targets the current waypoint, moves on
 * to the next within 2 units, and adds the correction from Accelerate to curVelocity.
 */
using UnityEngine;

public class FlyingRock : MonoBehaviour {



	private float curSpeed;
	private int curPathIndex;
	private float pathLength;
	private Vector3 targetPosition;

	/// <summary>
	/// This is a displacement per frame, not per second. It starts at zero, and MoveWithRock adds
	/// it to the player.
	/// </summary>
	public Vector3 curVelocity;

	public Transform[] wayPoints;
	public bool showPath = true;
	public Color pathColor = Color.red;



	public float speed = 20f;
	public float mass = 5f;
	public bool isLooping = true;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

		curSpeed = speed * Time.deltaTime;
		targetPosition = wayPoints[curPathIndex].position;
		if(Vector3.Distance(transform.position,targetPosition) < 2f)
		{
			if(curPathIndex < wayPoints.Length-1)
			{
				curPathIndex++;
			}
			else if(isLooping)
			{
				curPathIndex = 0;
			}
			else
			{
				// When looping is off and the last waypoint is reached, the method returns before
				// moving, so the rock stays put.
				return;
			}
		}
		curVelocity += Accelerate(targetPosition);
		transform.position += curVelocity;
	}

	void Reset()
	{
		wayPoints = new Transform[GameObject.FindGameObjectsWithTag ("WayPoint").Length];
		for (int i = 0; i < wayPoints.Length; i++) {
			wayPoints[i] = GameObject.Find("WayPoint_"+(i+1).ToString()).transform;
		}
	}

	 void OnDrawGizmos()
	{
		if(!showPath)
			return;
		for(int i = 0; i <wayPoints.Length ; i++)
		{
			if(i+1 < wayPoints.Length)
			{
				Debug.DrawLine(wayPoints[i].position,wayPoints[i+1].position,pathColor);
			}
			else 
			{
				// The gizmo always closes the loop, whatever the value of isLooping.
				Debug.DrawLine(wayPoints[i].position,wayPoints[0].position, pathColor);
			}
		}
	}

	public Vector3 Accelerate(Vector3 target)
	{
		Vector3 desiredVelocity = target - transform.position;
		desiredVelocity.Normalize();
		desiredVelocity *= curSpeed;
		Vector3 steering = desiredVelocity - curVelocity;
		// With mass 5 and speed 20 at 60 fps, curSpeed is about 0.333. Starting from rest toward a
		// target straight ahead, the first frame gives about 0.067, and each later frame closes a
		// fifth of the remaining gap to 0.333.
		return steering/mass;
	}
}
