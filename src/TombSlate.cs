/*
 * Keeps a slate drifting near its start point. On the player's first entry into its trigger, it
 * moves the player to a fixed spot, freezes them, turns their view to the slate and shows a timed
 * inscription. After the last line the view returns and the player can move again. isTrigger is
 * never cleared, so this plays once.
 */
using UnityEngine;

public class TombSlate : MonoBehaviour
{
	public float range=0.5f;
	GameObject player;
	Rigidbody rigi;
	PlayerStates pState;
	GUIStyle style;
	string talk;
	Vector3 TargetPos;
	Vector3 StartPos;
	GUISetting GUISet;
	bool isSpeak;
	float SpeakTime;
	bool isTrigger;
	Vector3 PlayerPos=new Vector3(328.374f,20.48f,339.47f);

	string[] MainSpeak=new string[]{"(已經有些損壞的石板，只剩幾行還看得清楚)","....剩下的阿滷咕魯哈酥將他葬在迷宮裡","並由最強的幾位戰士守護","直到他們的生命走到盡頭...","(潦草的字跡，像是後來才被人刻上去的)","..好像有個密碼跟那幾位戰士有關","必須去墓穴確認..."};
	int MainSpeakIndex;

	void Start()
	{
		style=new GUIStyle();
		TargetPos=Random.insideUnitSphere*range+transform.position;
		StartPos=transform.position;
		player=GameObject.FindGameObjectWithTag("Player");
		rigi=player.GetComponent<Rigidbody>();
		pState=player.GetComponent<PlayerStates>();
		GUISet=player.GetComponent<GUISetting>();
	}

	void Update()
	{
		// Picks a new random target within range once it is reached; drifting over 0.2 from the
		// start forces the start as the target.
		if(Vector3.Distance(TargetPos,transform.position)<1f/1000)
			TargetPos=Random.insideUnitSphere*range+transform.position;

		transform.position=Vector3.MoveTowards(transform.position,TargetPos,0.1f*Time.deltaTime);

		if(Vector3.Distance(transform.position,StartPos)>0.2f)
			TargetPos=StartPos;

		if(isTrigger&&isSpeak)
			SpeakSet();
	}

	void OnTriggerEnter(Collider hit)
	{
		if(hit.tag=="Player"&&!isTrigger)
		{
			player.transform.position=PlayerPos;
			isTrigger=true;
			isSpeak=true;
			rigi.constraints=RigidbodyConstraints.FreezePosition|RigidbodyConstraints.FreezeRotation;
			pState.LookTo(transform.position);
		}
	}

	void SpeakSet()
	{
		if(MainSpeakIndex<MainSpeak.Length)
		{
			SpeakTime+=Time.deltaTime;
			talk=MainSpeak[MainSpeakIndex];
			float talkSpeed;
			// Here lines of 7 or more characters get 2 seconds and shorter ones get 3.
			if(talk.Length>=7)
				talkSpeed=2;
			else
				talkSpeed=3;
			if(SpeakTime>=talkSpeed)
			{
				MainSpeakIndex++;
				SpeakTime=0;
				if(MainSpeakIndex==MainSpeak.Length)
				{
					isSpeak=false;
					pState.LookReturn();
					// The final value leaves only rotation frozen, so the player can move.
					rigi.constraints=RigidbodyConstraints.None;
					rigi.constraints=RigidbodyConstraints.FreezeRotation;
				}
			}
		}
	}

	void OnGUI()
	{
		Rect position=new Rect(Screen.width/3f,Screen.height*0.9f,500,50);
		if(isSpeak)
			GUISet.DrawBox(new Rect(400,600,500,60),Color.white,talk);
	}
}
