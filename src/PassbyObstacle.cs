/*
 * Each frame casts rays from scene objects named Forward, RayLeft and RayRight along their offsets
 * from this object. When the forward ray hits something other than the object tagged terrain, the
 * agent stops for that frame, turns toward a named marker chosen by the side rays, and resumes on
 * the next. All objects are found by name each frame, so the first match in the scene is used.
 */
using UnityEngine;

public class PassbyObstacle : MonoBehaviour {
	
	NavMeshAgent nav;
	// Use this for initialization
	void Start () {
		nav = GetComponent<NavMeshAgent> ();
	}
	
	// Update is called once per frame
	void Update () {
		// Resumed at the start of each frame, so a stop for an obstacle holds for that frame.
		nav.Resume();

		GameObject f = GameObject.Find ("Forward");
		GameObject l = GameObject.Find ("RayLeft");
		GameObject r = GameObject.Find ("RayRight");
		Vector3 fV = f.transform.position - transform.position;
		Vector3 rV = r.transform.position - transform.position;
		Vector3 lV = l.transform.position - transform.position;
		Debug.DrawRay(transform.position,fV,Color.blue);
		Debug.DrawRay(transform.position,rV);
		Debug.DrawRay(transform.position,lV);
		
		RaycastHit hit;
		Physics.Raycast(transform.position, fV, out hit);
		// The ray starts at the Forward marker, so anything between this object and the marker is
		// not seen.
		if(Physics.Raycast(f.transform.position,fV,out hit) && hit.collider.gameObject != GameObject.FindGameObjectWithTag("terrain"))
		{
			nav.Stop();
			Vector3 dir = new Vector3(0f,0f,0f);
						// A hit on the right only turns toward LeftForward, and a hit on the left
						// only turns toward RightForward. Hits on both sides turn toward BigRight,
						// and no side hits also turn toward RightForward.
						if (Physics.Raycast (r.transform.position, rV, out hit) && !Physics.Raycast (l.transform.position, lV, out hit)) {//右邊
								//矇頭轉左
								dir = GameObject.Find ("LeftForward").transform.position;
						} else if (!Physics.Raycast (r.transform.position, rV, out hit) && Physics.Raycast (l.transform.position, lV, out hit)) {//左邊
								//矇頭轉右
								dir = GameObject.Find ("RightForward").transform.position;
						} else if (Physics.Raycast (r.transform.position, rV, out hit) && Physics.Raycast (l.transform.position, lV, out hit)) {//左右都有
								//矇頭轉大右
								dir = GameObject.Find ("BigRight").transform.position;
						} else {
								dir = GameObject.Find ("RightForward").transform.position;
								//右轉
						}
			// A Slerp factor of 0.1 turns a tenth of the remaining angle each frame.
			transform.rotation=Quaternion.Slerp(transform.rotation,Quaternion.LookRotation(dir-transform.position),0.1f);
		}
	}


}
