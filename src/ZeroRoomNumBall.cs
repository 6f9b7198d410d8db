/*
 * Keeps a ball drifting near its start point. While ZeroRoomStatus.MainSpeakIndex equals
 * MoveIndex, the ball slides toward the player at speed units per second. Touching the player sets
 * ballDestroy on the status and destroys the ball.
 */
using UnityEngine;

public class ZeroRoomNumBall : MonoBehaviour
{
	int State;
	public int MoveIndex;
	ZeroRoomStatus statusScript;
	Vector3 StartPos;
	public GameObject status;
	Vector3 targetPos;
	Transform player;
	public float speed;

	void Start()
	{
		statusScript=status.GetComponent<ZeroRoomStatus>();
		StartPos=transform.position;
		targetPos=RandomVector(0.09f)+transform.position;
		player=GameObject.FindGameObjectWithTag("Player").transform;
	}

	void Update()
	{
		if(statusScript.MainSpeakIndex==MoveIndex)
		{
			Vector3 playerpos=player.position;
			// Using the ball's own y keeps the chase horizontal.
			playerpos.y=transform.position.y;
			transform.position=Vector3.MoveTowards(transform.position,playerpos,speed*Time.deltaTime);
		}

		// Drift and chase both apply in the same frame. Once the ball is over 1 unit from
		// StartPos, the drift aims back at it at 0.1 units per second.
		if(State==0)
		{
			if(Vector3.Distance(targetPos,transform.position)<0.001f)
				targetPos=RandomVector(0.09f)+transform.position;
			
			transform.position=Vector3.MoveTowards(transform.position,targetPos,0.1f*Time.deltaTime);
			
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
			State=2;
			statusScript.ballDestroy=true;
			Destroy(gameObject);
		}
	}
}
