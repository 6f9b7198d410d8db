/*
 * Steers this object along a FlyRock2Path with a mass-damped seek. It advances within path.Radius
 * of each waypoint and wraps or stops at the end depending on isLooping.
 */
using UnityEngine;

public class Path2Following : MonoBehaviour {

	public FlyRock2Path path;
	private float curSpeed;
	private int curPathIndex;
	private float pathLength;
	private Vector3 targetPosition;
	
	public Vector3 curVelocity;
	public float speed = 20f;
	public float mass = 5f;
	public bool isLooping = true;
	// Use this for initialization
	void Start () {
		// The length is copied once, so waypoints added later are not visited.
		pathLength = path.Length;
		curPathIndex = 0;
		// The initial velocity is one unit per frame forward. With mass 5, the blend is 0.8 old
		// plus 0.2 desired, so a straight-ahead start drops to about 0.867 after one frame at 60
		// fps.
		curVelocity = transform.forward;
	}
	
	// Update is called once per frame
	void Update () {
		curSpeed = speed * Time.deltaTime;
		targetPosition = path.GetPosition(curPathIndex);
		if(Vector3.Distance(transform.position,targetPosition) < path.Radius)
		{
			if(curPathIndex < pathLength -1)
			{
				curPathIndex++;
			}
			else if(isLooping)
			{
				curPathIndex = 0;
			}
			else
			{
				// Without looping, the follower stops moving at the last waypoint.
				return;
			}
		}
		curVelocity += Accelerate(targetPosition);
		transform.position += curVelocity;
	}
	
	public Vector3 Accelerate(Vector3 target)
	{
		Vector3 desiredVelocity = target - transform.position;
		desiredVelocity.Normalize();
		desiredVelocity *= curSpeed;
		Vector3 steering = desiredVelocity - curVelocity;
		return steering/mass;
	}
}
