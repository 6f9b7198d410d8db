/*
 * Drives an NPC that walks a loop of waypoints with a NavMeshAgent until the player is within 4
 * units and not behind it, then walks toward the player and turns to face them. Once the NPC
 * reaches x ≥ 250.45 it halts, freezes the player's Rigidbody and calls SpeakSet every frame to
 * step through a timed monologue. OnGUI draws the current line, and after the monologue it shows
 * six question buttons; any press picks a random reply. SpeakState links Update, SpeakSet and
 * OnGUI: 0 idle, 1 monologue, 2 choosing, 3 replying, then back to 2.
 */
using UnityEngine;

public class CrazyMummy : MonoBehaviour
{
	GameObject player;
	PlayerStates pState;
	GUISetting GUIset;
	public bool ShowPath;
	NavMeshAgent nav;
	float patrolTime;
	Animator anim;
	int speedFloat;
	string talk;
	public Color PathColor=Color.green;
	GUIStyle style;
	int MainSpeakIndex;
	int MainAnswerIndex;//Random
	float SpeakTime;
	bool isSpeak;
	public int SpeakState;//0:nospeak 1:speak 2:ask 3:answer
	/// <summary>
	/// Set from a question press until the reply ends; while it is set, OnGUI hides the buttons.
	/// </summary>
	public bool isButtobPress;

	string[] MainSpeak=new string[]{"哈囉","你是誰?","我是小C","你問我為什麼被關在這嗎?呵呵呵呵","他們說我瘋了，所以把我關在這","呵呵呵，瘋子都覺得別人是瘋子，是不是?呵呵呵呵呵","......(沉默)","哈囉，你是誰?","我是小C","我們是不是在哪見過?","呵呵呵呵"};
	string[] PlayerAsk=new string[]{"關於迷宮你知道些什麼嗎?","阿滷哈酥擄嘶嘶嘶嘶咖","你好我叫小白夫斯基","你想出來嗎?","你會寂寞嗎?","你知道密碼嗎?"};
	string[] MainAnswer=new string[]{"阿滷咕魯哈酥在拉內布之前就住在迷宮裡","你是貝絲對不對?好久不見貝絲!","我知道，貝絲","阿滷咖哈ㄚㄚㄚ加","哈囉貝絲","哈囉，你是貝絲嗎?","貝絲是我的好朋友","顆顆顆顆顆顆顆","你說什麼?風太大我聽不到!","噓!你有沒有聽到那個聲音?","寂寞?當然不會，貝絲就在我旁邊呀!"};

	public Transform[] wayPoint;
	int wayPointIndex;
	public float speed;

	void Start()
	{
		player=GameObject.FindGameObjectWithTag("Player");
		nav=GetComponent<NavMeshAgent>();
		anim=GetComponent<Animator>();
		speedFloat=Animator.StringToHash("Speed");
		style=new GUIStyle();
		pState=player.GetComponent<PlayerStates>();
		GUIset=player.GetComponent<GUISetting>();
	}
	
	void Update ()
	{
		// Vector3.Angle gives 0 to 180 degrees, so angle<150 only excludes a cone 30 degrees
		// either side of straight behind.
		float angle=Vector3.Angle(player.transform.position-transform.position,transform.forward);
		if(Vector3.Distance(transform.position,player.transform.position)<4&&angle<150)
		{
			nav.destination=player.transform.position;
			if(transform.position.x>=250.45f)
			{
				nav.Stop();
				speed=0;
				// The guard means the player is frozen once per encounter, not every frame.
				if(SpeakState==0)
				{
					SpeakState=1;
					isSpeak=true;
					player.GetComponent<Rigidbody>().constraints=RigidbodyConstraints.FreezeRotation|RigidbodyConstraints.FreezePosition;
				}
				SpeakSet();
			}
			// A factor of 0.1 per frame closes a tenth of the remaining turn each frame, even
			// while stopped.
			transform.rotation=Quaternion.Slerp(transform.rotation,Quaternion.LookRotation(player.transform.position-transform.position),0.1f);
		}
		else
		{
			// MainSpeakIndex and SpeakTime are kept, so a later encounter resumes the monologue
			// where it left off.
			SpeakState=0;
			isSpeak=false;
			isButtobPress=false;
			nav.Resume();
			Patrol();
			// Forward part of the desired velocity plus 0.2, fed back as agent speed: a forward
			// speed of 3 gives speed 3.2 and nav.speed about 2.13.
			speed=Vector3.Project(nav.desiredVelocity,transform.forward).magnitude+0.2f;
			nav.speed=speed/1.5f;
		}
		anim.SetFloat(speedFloat,speed,0.1f,Time.deltaTime);
	}

	void Patrol()
	{
		// At a waypoint, one second must build up before moving on; after the last index it wraps
		// to 0.
		if(nav.remainingDistance<nav.stoppingDistance)
		{
			patrolTime+=Time.deltaTime;
			if(patrolTime>=1)
			{
				if(wayPointIndex==wayPoint.Length-1)
					wayPointIndex=0;
				else
					wayPointIndex++;
				
				patrolTime=0;
			}
		}
		else
			patrolTime=0;

		nav.destination=wayPoint[wayPointIndex].position;
		transform.rotation=Quaternion.Slerp(transform.rotation,Quaternion.LookRotation(wayPoint[wayPointIndex].position-transform.position),0.1f);
	}

	void SpeakSet()
	{
		// Lines of up to 7 characters stay 2 seconds, longer ones 3.
		if(MainSpeakIndex<MainSpeak.Length&&SpeakState==1)
		{
			talk=MainSpeak[MainSpeakIndex];
			float talkSpeed;
			if(talk.Length<=7)
				talkSpeed=2;
			else
				talkSpeed=3;

			SpeakTime+=Time.deltaTime;
			if(SpeakTime>=talkSpeed)
			{
				MainSpeakIndex++;
				SpeakTime=0;
			}
		}
		// Resetting the index lets the next monologue start from the first line.
		if(MainSpeakIndex==MainSpeak.Length&&SpeakState==1)
		{
			talk=string.Empty;
			MainSpeakIndex=0;
			SpeakState=2;
			pState.Freezing(0);//ask answer
			isSpeak=false;
		}
		if(SpeakState==3)
		{
			isSpeak=true;
			talk=MainAnswer[MainAnswerIndex];
			float talkSpeed;
			if(talk.Length<=7)
				talkSpeed=2;
			else
				talkSpeed=3;
			
			SpeakTime+=Time.deltaTime;
			if(SpeakTime>=talkSpeed)
			{
				talk=string.Empty;
				isButtobPress=false;
				SpeakState=2;
				SpeakTime=0;
				isSpeak=false;
			}
		}
	}

	void OnGUI()
	{
		style.alignment=TextAnchor.MiddleCenter;
		style.fontSize=20;

		if(SpeakState!=2&&isSpeak)
			GUIset.DrawBox(new Rect(Screen.width/3f,Screen.height*0.9f,500,50),Color.white,talk);

		if(SpeakState==2&&!isButtobPress)
		{
			// || short-circuits, so buttons after a pressed one are not drawn that pass; every
			// button has the same effect.
			if(
			   GUIset.DrawButton(new Rect(Screen.width*0.42857143f,Screen.height*0.4f,300,40),PlayerAsk[0])||
			   GUIset.DrawButton(new Rect(Screen.width*0.42857143f,Screen.height*0.4f+40,300,40),PlayerAsk[1])||
			   GUIset.DrawButton(new Rect(Screen.width*0.42857143f,Screen.height*0.4f+80,300,40),PlayerAsk[2])||
			   GUIset.DrawButton(new Rect(Screen.width*0.42857143f,Screen.height*0.4f+120,300,40),PlayerAsk[3])||
			   GUIset.DrawButton(new Rect(Screen.width*0.42857143f,Screen.height*0.4f+160,300,40),PlayerAsk[4])||
			   GUIset.DrawButton(new Rect(Screen.width*0.42857143f,Screen.height*0.4f+200,300,40),PlayerAsk[5])
			  )
			{
				// The int overload excludes the upper bound, giving indices 0 to 10 for 11
				// replies.
				MainAnswerIndex=Random.Range(0,MainAnswer.Length);
				isButtobPress=true;
				SpeakState=3;
			}
		}
	}

	void DrawBox(Rect position,Color color)
	{
		Color oColor=GUI.color;
		GUI.color=color;
		GUI.Box(position,talk);
		GUI.color=oColor;
	}

	void OnDrawGizmos()
	{
		if(!ShowPath)
			return;

		for(int i=0;i<wayPoint.Length;i++){
			if((i+1)<wayPoint.Length)
				Debug.DrawLine(wayPoint[i].position,wayPoint[i+1].position,PathColor);
			else
				Debug.DrawLine(wayPoint[i].position,wayPoint[0].position,PathColor);
		}
	}
}
