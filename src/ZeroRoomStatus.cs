using UnityEngine;
using System.Collections;

public class ZeroRoomStatus : MonoBehaviour {
 
	private float talkSpeed;
  private PlayerStates pState;
	private GameObject player;
	public Transform status;
	private GUISetting GUIset;
	private int StatusState = 0;
	private string[] MainSpeak = new string[]{
		"雕像: 吾乃萬物之初始，開闢混沌者，汝稱造物主",
		"....的錄音",
		"此乃鎮壓謎團一角之地",
		"空中的球體，其中之一為謎團所需之物",
		"只消觸碰，他們便會化為汝的知識",
		"汝前方那顆黑色的球體，即是汝所需之物",
		"雕像: 千萬不要碰它",
		"汝碰了對吧?",
		"那顆球只能由吾來觸碰，其他人碰了便會灰飛煙滅",		
		"別擔心，吾早料到會這樣，所以做了防備",
		"看到你旁邊那顆紅球了嗎?",
		"那裡也有汝要的答案",
		"雕像: 千萬別碰它",
		"汝又碰了對吧?沒關係此事吾也料到了",
		"看到中間那顆橘球沒?",
		"雕像: 要快點去碰它，不然它會亂跑",
		"哎呀跑出去了，快去追吧孩子，不送"
	};
			
	private string[] speak2 = new string[]{
		"雕像: 又見面了，孩子",
		"你迷路了對吧?我早料到了",
		"輕觸空中的球體，你會得到迷宮的線索"
	};

  private UnityEngine.GUIStyle style;
	private string talk = string.Empty;
	public int MainSpeakIndex = 0;
	private int Speak2Index = 0;
	public float ZoomSpeed = 2f;
  private int isZoom = 0;
  private float SpeakTime = 0.0f;
	private bool isSpeak = false;
  public bool isEscape = false;
	
	public Transform NumBall1;
	public Transform NumBall2;
	public bool ballDestroy = false;
	
	// Use this for initialization
	void Start () {
		player = GameObject.FindGameObjectWithTag("Player");
		pState = player.GetComponent<PlayerStates>();
		GUIset = player.GetComponent<GUISetting>();
	}
	
	// Update is called once per frame
	void Update () {
		if(isSpeak == true){
			// Each coroutine waits 1 s and then runs one step, so the dialogue advances once per
			// frame with a one-second lag. Coroutines started in the last second still run after
			// isSpeak turns false.
			StartCoroutine(SpeakSet());
		}
	}
	void OnTriggerEnter(Collider hit){
		// MainSpeakIndex == 0 means only the first entry starts the monologue; once it is over, a
		// later visit plays the short speak2 lines.
		if(hit.tag == "Player" && MainSpeakIndex == MainSpeak.Length)
			isSpeak = true;
		if(hit.tag == "Player" && MainSpeakIndex == 0){
			isSpeak =true;
			player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation|RigidbodyConstraints.FreezePositionY|RigidbodyConstraints.FreezePositionZ|RigidbodyConstraints.FreezePositionX;
			pState.CamMoveTo(status.position,Quaternion.AngleAxis(180f,Vector3.up));
			player.transform.position = new Vector3(309.1f,10.673f,267.899f);
		}
	}
	
	IEnumerator SpeakSet(){
		yield return StartCoroutine(waiting(1f));
				if(MainSpeakIndex < MainSpeak.Length){
					SpeakTime += Time.deltaTime;
					talk = MainSpeak[MainSpeakIndex];
					if(talk.Length <= 7){
						talkSpeed = 2f;
					}else{
						talkSpeed = 3f;
					}
						if(SpeakTime >= talkSpeed){
              if(MainSpeakIndex == 14){
                pState.CamMoveBack();
                if(SpeakTime >= MainSpeak[MainSpeakIndex].Length*0.4f+2f){
                  MainSpeakIndex += 1;
									SpeakTime = 0;
                }
              }else if(MainSpeakIndex == 5 || MainSpeakIndex == 11){
                pState.CamMoveBack();
                if(ballDestroy == true){
									pState.CamMoveTo(status.position,Quaternion.AngleAxis(180f,Vector3.up));
                  MainSpeakIndex += 1;
									SpeakTime = 0;
                }
              }else if(MainSpeakIndex == 13){
								MainSpeakIndex++;
								SpeakTime = 0;
								player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation|RigidbodyConstraints.FreezePositionY|RigidbodyConstraints.FreezePositionZ|RigidbodyConstraints.FreezePositionX;
							}else if(MainSpeakIndex == 15){
                if(SpeakTime >= 4){
                  isEscape = true;
                  MainSpeakIndex += 1;
                  SpeakTime = 0;
                }
              }else{
                SpeakTime = 0;
                MainSpeakIndex++;
                if(MainSpeakIndex == MainSpeak.Length){
									isSpeak = false;
									talk = string.Empty;
									pState.Freezing(0);
                }
              }
							// ballDestroy is cleared after every timed-out line, so a value set
							// during earlier lines is discarded.
							ballDestroy = false;
              
						}
				}
				// After the monologue, each speak2 line plays for 3 s and the index wraps to 0, so
				// each later visit starts from the first line.
				if(MainSpeakIndex == MainSpeak.Length){
					SpeakTime += Time.deltaTime;
					talk = speak2[Speak2Index];
					if(SpeakTime >= 3f){
						Speak2Index++;
						SpeakTime = 0;
						talk = string.Empty;
						if(Speak2Index == speak2.Length){
							isSpeak = false;
							Speak2Index = 0;
						}
					}
				}
        yield return null;
	}
	IEnumerator waiting(float waitS){
    yield return new WaitForSeconds(waitS);
  }
	
	void OnGUI(){
		Rect talkDown = new Rect(Screen.width*0.33333333f,Screen.height*0.9f,500,50);
		Rect talkUp = new Rect(Screen.width*0.33333333f,10,500,50);
    GUI.backgroundColor = Color.white;
		
				if(isSpeak == true){
					GUIset.DrawBox(talkDown,Color.white,talk);
				}
		
		
	}
}
