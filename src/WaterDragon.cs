/*
 * Moves this object toward the current waypoint by a fixed step each frame and loops the waypoints
 * as a closed circuit, which the editor draws in red. Arrival is measured from the separate
 * waterDragon object.
 */
using UnityEngine;

public class WaterDragon : MonoBehaviour {

	
	public Transform[] wayPoints;
	private int wayPointIndex = 0;

	public float speed;
	private Vector3 speedVector;
	public GameObject waterDragon;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Vector3.Distance(waterDragon.transform.position,wayPoints[wayPointIndex].position) < 3f)
		{
			// Within 3 units the index moves to the next waypoint, and after the last one it wraps
			// to 0.
			if(wayPointIndex < wayPoints.Length -1)
			{
				wayPointIndex++;
			}
			else
			{
				wayPointIndex = 0;
			}
		}
		speedVector = wayPoints[wayPointIndex].position - waterDragon.transform.position;
		speedVector.Normalize();
		// The step is speed units per frame, with no Time.deltaTime scaling.
		speedVector *= speed;
		transform.position += speedVector;
		print(Vector3.Distance(waterDragon.transform.position,wayPoints[wayPointIndex].position));
	}
	void OnDrawGizmos()  {

		for(int i = 0 ; i < wayPoints.Length ; i++)
		{

			if(i < wayPoints.Length - 1)
			{
						Debug.DrawLine(wayPoints[i].position,wayPoints[i+1].position,Color.red);
			}
			else
			{
						Debug.DrawLine(wayPoints[i].position,wayPoints[0].position,Color.red);
			}
		}
}

	}
