/*
 * Stores an ordered list of waypoints for a follower that reads Length, GetPosition and Radius.
 */
using UnityEngine;

public class FlyRock1Path : MonoBehaviour {

	public Transform[] wayPoints;
	public float Radius = 2f;

	public float Length
	{
		get{
			return wayPoints.Length;
		}
	}

	public Vector3 GetPosition(int index)
	{
		return wayPoints[index].position;
	}
}
