/*
 * Runs a chained-mummy conversation. When the player enters, the player is frozen and the mummy
 * turns to face them while its lines play. After a set line the player picks a reply button, and
 * is then walked along LeavePos while the rest of the lines play. Once the last point is reached,
 * control goes back through pState.Freezing(0).
 */
using System.Collections;
using UnityEngine;

public class VictimMummy : MonoBehaviour {
	private GameObject player;
	private PlayerStates pState;
	private Animator pAni;
	public bool isTrigger;
	private int MainSpeakIndex = 0;
	private string[] MainSpeak = new string[] {"拉仔: .......","能不能幫我解開鐵鍊?","只要從尤拉角10,25.3,68.7,1朝北北西方穿過去","再從5點24分方向穿回來，經過由上數下來第12個鐵鍊","然後經過傅立葉轉換，再用偏微分求出角度，然後用反函數...","欸欸欸!用反函數求出方向就行了!不難的啊!","只需要在經過23個步驟就能解開的啊!","別走RRRRRRRRR!!!!"};
	private bool isPlayerAnswer;
	private bool isSpeak;
	private float SpeakTime;
	private string talk = string.Empty;
	private GUISetting setgui;
	private bool MoveAway;
	private bool backToPos;
	public Transform[] LeavePos;
	private int LeaveIndex;
	public float speed;
	public Transform StartPos;

	void Start () {
		player = GameObject.FindGameObjectWithTag("Player");
		pState = player.GetComponent<PlayerStates>();
		setgui = player.GetComponent<GUISetting>();
		pAni = player.GetComponent<Animator>();
	}
	
	void Update () {
		if(isTrigger){
			if(isSpeak){
				Vector3 Dir = player.transform.position - transform.position;
				Dir.y = 0;
				transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(Dir), 0.1f);
				// Started every frame while speaking. SpeakSet does all its work before its only
				// yield, so each call advances the line timer on that same frame.
				StartCoroutine(SpeakSet());
			}
			if(MoveAway){
				player.transform.rotation = Quaternion.Slerp(player.transform.rotation, Quaternion.LookRotation(LeavePos[LeaveIndex].position - player.transform.position), 0.1f);
				player.transform.position = Vector3.MoveTowards(player.transform.position, LeavePos[LeaveIndex].position, speed * Time.deltaTime);
				pAni.SetFloat("Forward", 0.4f);
				// Each LeavePos point is taken in order. The walk ends when the index runs past
				// the last point, and then the walk animation is set back to 0.
				if(Vector3.Distance(player.transform.position, LeavePos[LeaveIndex].position) < 0.1f && LeaveIndex < LeavePos.Length){
					LeaveIndex++;
				}
				if(LeaveIndex == LeavePos.Length){
					MoveAway = false;
					pAni.SetFloat("Forward", 0);
					pState.Freezing(0);
				}
			}
			if(backToPos){
				transform.rotation = Quaternion.Slerp(transform.rotation, StartPos.rotation, 0.3f);
			}
		}
	}

	private IEnumerator SpeakSet(){
		StartCoroutine(Waiting(1.0f));
		if(MainSpeakIndex < MainSpeak.Length){
			talk = MainSpeak[MainSpeakIndex];
			SpeakTime += Time.deltaTime;
			// Each line lasts 0.3 seconds per character; a 10-character line stays up 3 seconds.
			if(SpeakTime >= talk.Length*0.3f){
				if(MainSpeakIndex == 4){
					isSpeak = false;
					isPlayerAnswer = true;
				}
				// After the final line the mummy eases back to StartPos's rotation.
				if(MainSpeakIndex == MainSpeak.Length-1){
					isSpeak = false;
					backToPos = true;
				}
				SpeakTime = 0f;
				MainSpeakIndex = MainSpeakIndex+1;
				talk = string.Empty;
			}
		}

		yield return null;
	}

	private IEnumerator Waiting(float s){
		yield return new WaitForSeconds(s);
	}

	void OnTriggerEnter(Collider hit){
		if(hit.tag == "Player"){
			if(!isTrigger){
				isTrigger = true;
				isSpeak = true;
				player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ |
																RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezePositionZ |
																RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY;
			}
		}
	}

	void OnGUI(){
		Rect position = new Rect(Screen.width*(1f/3), Screen.height*0.9f, 500, 50);
		Rect DialogPos = new Rect(Screen.width*(3f/7), Screen.height*0.4f, 300, 40);
		if(isSpeak){
			setgui.DrawBox(position, Color.white, talk);
		}
		if(isPlayerAnswer){
			if(setgui.DrawButton(DialogPos, "你安息吧")){
				isPlayerAnswer = false;
				isSpeak = true;
				MoveAway = true;
			}
		}
	}
}
