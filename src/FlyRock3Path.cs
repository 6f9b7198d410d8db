/*
 * Stores an ordered list of waypoints for a follower that reads Length, GetPosition and Radius.
 * Reset fills the list from tagged scene objects, and the editor draws it.
 */
using UnityEngine;

public class FlyRock3Path : MonoBehaviour {

	public Transform[] wayPoints;
	public bool showPath = true;
	public Color pathColor = Color.red;
	public bool loop = true;
	public float Radius = 2f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

	}

	void Reset()
	{
		// The array is sized by the number of WayPoint3-tagged objects but filled by name. The
		// names must therefore run without gaps from WayPoint3_1 up to that count.
		wayPoints = new Transform[GameObject.FindGameObjectsWithTag ("WayPoint3").Length];
		for (int i = 0; i < wayPoints.Length; i++) {
			
			wayPoints[i] = GameObject.Find("WayPoint3_"+(i+1).ToString()).transform;
		}
	}

	public float Length
	{
		get{
            // The count is returned as a float, so callers compare indexes against a float.
            return wayPoints.Length;
		}
	}

	public Vector3 GetPosition(int index)
	{
		return wayPoints[index].position;
	}

	void OnDrawGizmos()
	{
		if(!showPath)
			return;
		for(int i = 0; i <wayPoints.Length ; i++)
		{
			// The closing segment from the last waypoint back to the first is drawn only when loop
			// is set.
			if(i+1 < wayPoints.Length)
			{
				Debug.DrawLine(wayPoints[i].position,wayPoints[i+1].position,pathColor);
			}
			else if(loop)
			{
				Debug.DrawLine(wayPoints[i].position,wayPoints[0].position, pathColor);
			}
		}
	}
}
