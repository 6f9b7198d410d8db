/*
 * Counts player entries into this pad's trigger and turns Gear from BackPos's rotation toward
 * ReachPos's in steps of a tenth per entry. Each entry also starts JumpOn, which moves the pad
 * down, raises the player, waits 0.2 seconds and moves the pad back. After more than ten entries
 * the count returns to 0 and the gear eases back.
 */
using UnityEngine;
using System.Collections;

public class Pump : MonoBehaviour
{
	public GameObject Gear;
	public Transform ReachPos;
	public Transform BackPos;
	public Transform ButtonDownPos;
	GameObject player;
	int count;
	float fra=0.1f;
	bool isCall;
	Quaternion gearTarget;
	bool isOnTop;
	Vector3 StartPos;

	void Start()
	{
		StartPos=transform.position;
		player=GameObject.FindGameObjectWithTag("Player");
	}

	void Update()
	{
		isCall=false;

		// fra*count runs 0 to 1; five entries aim the gear halfway, an eleventh resets.
		if(count>10)
		{
			count=0;
			gearTarget=BackPos.rotation;
		}
		else
			gearTarget=Quaternion.Lerp(BackPos.transform.rotation,ReachPos.transform.rotation,fra*count);
		
		Gear.transform.rotation=Quaternion.Lerp(Gear.transform.rotation,gearTarget,fra);

		// JumpOn is started once per press: its first step clears isOnTop.
		if(isOnTop)
			StartCoroutine(JumpOn());
	}

	IEnumerator JumpOn()
	{
		isOnTop=false;
		transform.position=Vector3.MoveTowards(transform.position,ButtonDownPos.position,1);

		// Only the pad's world y is kept, so a pad at y=10 lifts the player by 7.
		Vector3 padHeight=transform.position;
		padHeight.x=0;
		padHeight.z=0;
		player.transform.position+=padHeight*0.7f;

		yield return StartCoroutine(waiting(0.2f));
		transform.position=Vector3.MoveTowards(transform.position,StartPos,1);

		yield return null;
	}

	IEnumerator waiting(float s)
	{
		yield return new WaitForSeconds(s);
	}

	void OnTriggerEnter(Collider hit)
	{
		if(hit.tag=="Player")
		{
			// Update clears isCall each frame, so this only blocks repeat entries within one
			// frame.
			if(isCall)
				return;
			
			isCall=true;
			count+=1;
			isOnTop=true;
		}
	}
}
