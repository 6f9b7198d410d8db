/*
 * Runs a guardian encounter: entering the trigger at translateState 0 freezes the player and plays
 * three timed lines, then shows one reply button whose text depends on pState.Clues[9]. Without
 * that clue the guardian answers and the encounter resets. With it, translateState goes to 1 and
 * the guardian slides 2 units along x. The tombs then act as teleports: state 2 at StartTomb, 4
 * after reaching EndTomb, 5 after coming back. Separately, clicking a collider tagged as one of
 * three mummies shows that mummy's line at the top of the screen.
 */
using UnityEngine;
using System.Collections;

public class TombTransform : MonoBehaviour
{
	public GameObject StartTomb;
	public GameObject EndTomb;
	public Transform StartTomb180;
	public Transform EndTomb180;
	public GameObject Gardian;
	GameObject player;
	PlayerStates pState;
	Vector3 GardianStartPos;
	Transform StartTombStartPos;
	Transform EndTombStartPos;
	GUIStyle style;
	GUISetting setgui;
	public int MainSpeakIndex;
	int MainAnswerIndex;
	int PlayerAnswerIndex;
	bool isPlayerAnswer;
	bool isButtonPressed;
	bool isOut;
	bool isSpeak;
	float SpeakTime;
	bool isTrigger;
	bool isPlayerAsk;
	int MummyAnsIndex;
	float AnswerTime;
	RaycastHit MouseHit;

	string talk=string.Empty;
	string[] MainSpeak=new string[]{"守護者: 汝為何人?","吾乃墓穴的守護者","說明汝的來意"};
	string[] MainAnswer=new string[]{"守護者: 這裡沒有汝要的答案","守護者: 此物為墓穴的入口，汝要的答案在故事裡"};
	string[] MummyAnswer=new string[]{"癡呆狗狗","哈哈哈哈，癡呆!","瑪魯酥押巫蛙咖咖哈!顆顆顆顆"};
	string PlayerAnswer=string.Empty;

	public int translateState;
	public float speed;

	void Start()
	{
		player=GameObject.FindGameObjectWithTag("Player");
		setgui=player.GetComponent<GUISetting>();
		pState=player.GetComponent<PlayerStates>();
		GardianStartPos=Gardian.transform.position;
		StartTombStartPos=StartTomb.transform;
		EndTombStartPos=EndTomb.transform;
	}

	void FixedUpdate()
	{
		// && binds tighter than ||, so this reads (isTrigger && state 0) || state 1.
		if(isTrigger&&translateState==0||translateState==1)
		{
			if(Input.GetMouseButton(0)&&Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition),out MouseHit))
			{
				if(MouseHit.collider.tag=="JusticeMummy")
				{
					isPlayerAsk=true;
					MummyAnsIndex=0;
				}
				else if(MouseHit.collider.tag=="NoHeartMummy")
				{
					isPlayerAsk=true;
					MummyAnsIndex=1;
				}
				else if(MouseHit.collider.tag=="IdiotMummy")
				{
					isPlayerAsk=true;
					MummyAnsIndex=2;
				}
			}
		}
	}

	void Update()
	{
		if(isTrigger)
		{
			// A new coroutine starts every frame while isSpeak holds, and each one waits a second
			// before its single step, so the text runs about a second behind.
			if(isSpeak)
				StartCoroutine(SpeakSet());
			
			if(translateState==1)
			{
				// Eases the guardian a fraction set by speed each frame toward 2 units along x,
				// and counts it as arrived within 0.1.
				Gardian.transform.position=Vector3.Lerp(Gardian.transform.position,GardianStartPos+new Vector3(2,0,0),speed);
				if(Vector3.Distance(Gardian.transform.position,GardianStartPos+new Vector3(2,0,0))<0.1f)
				{
					translateState=2;
					pState.Freezing(0);
				}
			}

			if(translateState==2&&Vector3.Distance(StartTomb.transform.position,player.transform.position)<2)
			{
				player.transform.position=EndTomb.transform.position+new Vector3(0,2,0);
				EndTomb.GetComponentInChildren<Light>().enabled=true;
				translateState=4;
			}
			
			if(translateState==4)
			{
				// isOut requires stepping over 5 units away from EndTomb first, so arriving 2
				// units above it does not send the player straight back.
				if(Vector3.Distance(EndTomb.transform.position,player.transform.position)>5)
					isOut=true;
				
				if(Vector3.Distance(EndTomb.transform.position,player.transform.position)<2&&isOut)
				{
					player.transform.position=StartTomb.transform.position+new Vector3(0,2,0);
					StartTomb.GetComponentInChildren<Light>().enabled=true;
					EndTomb.GetComponentInChildren<Light>().enabled=false;
					translateState=5;
				}
			}
		}
		// This runs outside the isTrigger block, and translateState stays 5, so the entry check
		// for state 0 never fires again.
		if(translateState==5&&Vector3.Distance(StartTomb.transform.position,player.transform.position)>5)
		{
			Gardian.transform.position=Vector3.Lerp(Gardian.transform.position,GardianStartPos,speed);
			isOut=false;
			isTrigger=false;
		}
	}

	void OnTriggerEnter(Collider hit)
	{
		if(hit.tag=="Player"&&translateState==0)
		{
			player.GetComponent<Rigidbody>().constraints=RigidbodyConstraints.FreezePosition|RigidbodyConstraints.FreezeRotation;
			isSpeak=true;
			isTrigger=true;
		}
	}

	IEnumerator SpeakSet()
	{
		yield return StartCoroutine(waiting(1f));
		
		if(MainSpeakIndex<MainSpeak.Length)
		{
			SpeakTime+=Time.deltaTime;
			talk=MainSpeak[MainSpeakIndex];
			
			// Each line lasts 0.3 seconds per character, so a 10-character line shows for 3
			// seconds.
			if(SpeakTime>=MainSpeak[MainSpeakIndex].Length*0.3f)
			{
				MainSpeakIndex++;
				SpeakTime=0;
				if(MainSpeakIndex==MainSpeak.Length)
				{
					isSpeak=false;
					isPlayerAnswer=true;
					talk=string.Empty;
				}
			}
		}

		if(!isPlayerAnswer&&isButtonPressed)
		{
			isSpeak=true;
			SpeakTime+=Time.deltaTime;
			talk=MainAnswer[MainAnswerIndex];
			if(SpeakTime>=MainAnswer[MainAnswerIndex].Length*0.3f)
			{
				isSpeak=false;
				isButtonPressed=false;
				SpeakTime=0;
				// Index 1 is the clue reply. Any other reply rewinds MainSpeakIndex and clears
				// isTrigger while translateState stays 0, so the next entry replays from the first
				// line.
				if(MainAnswerIndex==1)
						translateState=1;//dont freezing to run next step
				else{
					pState.Freezing(0);
					MainSpeakIndex=0;
					PlayerAnswer=string.Empty;
					isTrigger=false;
				}
			}
		}
		yield return null;
	}

	IEnumerator waiting(float waitS)
	{
		yield return new WaitForSeconds(waitS);
	}

	void OnGUI()
	{
		if(isSpeak)
			setgui.DrawBox(new Rect(400,600,500,60),Color.white,talk);

		Rect position=new Rect(Screen.width*0.42857143f,Screen.height*0.4f,300,40);
		if(isPlayerAnswer&&translateState==0)
		{
			if(pState.Clues[9]==0)
			{
				if(setgui.DrawButton(position,"我想要線索"))
				{
					MainAnswerIndex=0;
					isPlayerAnswer=false;
					isButtonPressed=true;
					isSpeak=true;
				}
			}
			else if(setgui.DrawButton(position,"阿滷哈酥擄嘶嘶嘶嘶咖"))
			{
				MainAnswerIndex=1;
				isPlayerAnswer=false;
				isButtonPressed=true;
				isSpeak=true;
			}
		}

		if(isPlayerAsk)
		{
			// OnGUI can run several times per frame, so this timer can add deltaTime more than
			// once per frame.
			AnswerTime+=Time.deltaTime;
			setgui.DrawBox(new Rect(400,50,500,40),Color.white,MummyAnswer[MummyAnsIndex]);
			if(AnswerTime>=MummyAnswer[MummyAnsIndex].Length*0.3f)
			{
				isPlayerAsk=false;
				AnswerTime=0;
			}
		}
	}
}
