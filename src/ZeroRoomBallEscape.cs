/*
 * Makes a ball jitter around its start point. Once the ZeroRoomStatus it reads reports isEscape,
 * it flies around a loop of EscapePoint transforms, lingering about EscapeWaitTime seconds at
 * each. Touching the player sets pState.Clues[28] to 1 and destroys it.
 */
using UnityEngine;

public class ZeroRoomBallEscape : MonoBehaviour
{
	int State;
	public GameObject status;
	ZeroRoomStatus statusScript;
	public Transform[] EscapePoint;
	PlayerStates pState;
	int EscapeIndex;
	public float EscapeSpeed=5f;
	public float EscapeWaitTime=2f;
	public float BubbleSpeed=0.4f;
	float EscapeTime;
	Vector3 StartPos;
	Vector3 targetPos;

	void Start()
	{
		statusScript=status.GetComponent<ZeroRoomStatus>();
		StartPos=transform.position;
		pState=GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerStates>();
	}

	void Update()
	{
		if(statusScript!=null)
		if(statusScript.isEscape)
		{
			// Being within 1 unit counts as having reached the current point; only then does the
			// wait timer run.
			if(Vector3.Distance(transform.position,EscapePoint[EscapeIndex].position)<1)
			{
				EscapeTime+=Time.deltaTime;

				if(Vector3.Distance(targetPos,transform.position)<0.01f)
					targetPos=RandomVector(0.09f)+transform.position;
				
				transform.position=Vector3.MoveTowards(transform.position,targetPos,0.1f*Time.deltaTime);
				
				if(EscapeTime>EscapeWaitTime)
				{
					// Wraps from the last point back to 0, the same loop the gizmo lines draw.
					if(EscapeIndex<EscapePoint.Length-1)
						EscapeIndex++;
					else
						EscapeIndex=0;
					
					EscapeTime=0;
				}
			}
			// This pull runs every frame, including while lingering, so it competes with the small
			// jitter moves.
			transform.position=Vector3.MoveTowards(transform.position,EscapePoint[EscapeIndex].position,EscapeSpeed*Time.deltaTime);
		}

		// State only changes just before Destroy, so this drift of 0.01 per frame also runs during
		// the escape, aiming back at StartPos when more than 1 unit away.
		if(State==0)
		{
			if(Vector3.Distance(targetPos,transform.position)<1f/1000)
				targetPos=RandomVector(0.09f)+transform.position;
			
			transform.position=Vector3.MoveTowards(transform.position,targetPos,0.01f);
			
			if(Vector3.Distance(transform.position,StartPos)>1)
				targetPos=StartPos;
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
			pState.Clues[28]=1;
			State=2;
			Destroy(gameObject);
		}
	}

	void OnDrawGizmos()
	{
		for(int i=0;i<EscapePoint.Length;i++){
			if((i+1)<EscapePoint.Length)
				Debug.DrawLine(EscapePoint[i].position,EscapePoint[i+1].position,Color.red);
			else
				Debug.DrawLine(EscapePoint[i].position,EscapePoint[0].position,Color.red);
		}
	}
}
