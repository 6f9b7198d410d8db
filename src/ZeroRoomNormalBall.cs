/*
 * Keeps a ball drifting randomly near its start point. Once the player touches it, it keeps
 * drifting and sets the Animator trigger "isTouched" every frame from then on.
 */
using UnityEngine;

public class ZeroRoomNormalBall : MonoBehaviour
{
	int State;
	ZeroRoomStatus statusScript;
	Vector3 StartPos;
	public GameObject status;
	Vector3 targetPos;
	Animator anim;

	void Start()
	{
		anim=GetComponent<Animator>();
		statusScript=status.GetComponent<ZeroRoomStatus>();
		StartPos=transform.position;
		targetPos=RandomVector(0.09f)+transform.position;
	}

	void Update()
	{
		if(State==0||State==2)
		{
			if(Vector3.Distance(targetPos,transform.position)<1f/1000)
				targetPos=RandomVector(0.09f)+transform.position;

			transform.position=Vector3.MoveTowards(transform.position,targetPos,0.1f*Time.deltaTime);

			// Beyond 1 unit from the start, the target becomes StartPos, which pulls the ball
			// back.
			if(Vector3.Distance(transform.position,StartPos)>1)
				targetPos=StartPos;
			
			if(State==2)
				anim.SetTrigger("isTouched");
		}
	}
	
	Vector3 RandomVector(float r)
	{
		return Random.insideUnitSphere*r;
	}

	void OnTriggerEnter(Collider hit)
	{
		if(hit.tag=="Player")
		{
			State=2;
		}
	}
}
