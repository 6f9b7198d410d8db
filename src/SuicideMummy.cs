/*
 * Runs a scripted cutscene for one mummy when the player walks into its trigger. The player is
 * frozen and the camera is moved to a fixed pose. Subtitle lines then play on a timer, and the
 * mummy walks a looping waypoint path driven by MummyState. PlayerStates.TriggerState is written
 * here and read by the companion mummies, which lets them pause and resume following. Once every
 * main line has played, MainSpeakIndex equals MainSpeak.Length. That value unlocks click-to-ask on
 * the companions and lets SuicideOutTrigger toggle isTrigger.
 */
using System.Collections;
using UnityEngine;

public class SuicideMummy : MonoBehaviour
{
		public float Speed = 0.2f;
		private GameObject player;
		private PlayerStates pState;
		private GUISetting GUISet;
		private Animator anim;
		/// <summary>
		/// Holds the starting walk speed, so Speed can be put back after the states that set it to
		/// 0 or 20.
		/// </summary>
		private float startSpeed;
		/// <summary>
		/// Path state: 0 goes to the first waypoint and waits for the speech, 1 runs at speed 20 up
		/// to waypoint 2, 2 plays the death pose for 3 seconds, 3 walks the rest of the path, and 4
		/// stops to say one upset line before going back to 1.
		/// </summary>
		public int MummyState;
		public bool isTrigger;
		public bool isSpeak = false;

		Vector3 JusPos = new Vector3(275.746f, 28.361f, 347.258f);
		Vector3 NohPos = new Vector3(278.035f, 28.361f, 349.461f);
		Vector3 IdiPos = new Vector3(278.151f, 28.361f, 352.049f);
		private GameObject justic;
		private GameObject noheart;
		private GameObject idiot;
        public Transform[] wayPoint;
        private int wayPointIndex;
        public bool ShowPath;
        public Color PathColor = Color.blue;

		/// <summary>
		/// Reaching MainSpeak.Length marks the main speech as finished; FixedUpdate and
		/// SuicideOutTrigger both test for that exact value.
		/// </summary>
		public int MainSpeakIndex = 0;
		public string[] MainSpeak = new string[]{"憂兒: 你們......","有沒有想過生命的意義?","我想過了.......","生命本該像從高處往下墜","有起有落","就像從這跳下去","會生.....會死...","你跳下去會死吧......","我卻不會","我在這裡站了很久","很久","每天同一面牆","同一副景象","我不知道我存在的意義是什麼","我想要結束......"};
        private int UpsetSpeakIndex;
        private string[] UpsetSpeak = new string[] {"憂兒: 不想再走下去了","憂兒: 我只看的到寂寞、孤獨","憂兒: 我若不選擇墮落，那地獄是為何存在?","憂兒: 我一直在尋覓，那個屬於我的結局","憂兒: 我要終結這一切，在這裡"};
        private string PlayerAsk = "他在幹嘛?";
        private string[] Answer = new string[] {"正哥:\u3000不知道，他一直都這樣，連台詞都不帶變的","咩喜：就自殺狂R","阿吼：顆顆顆顆顆顆顆，憂兒!"};
        private int AnswerIndex;
        public bool isPlayerAsk;
        public bool isAnswerPlayer;

        /// <summary>
        /// A single timer shared by the line timing and the 3-second death pause; every state
        /// change resets it to 0, so only one of them runs at a time.
        /// </summary>
        private float SpeakTime = 0f;
        float talkSpeed;
		string talk = string.Empty;

        private float AnswerTime;

		int speedFloat;
		int isDeath;
		int WalkState;
		int DeathState;
		int AnimWeight;
		int DeathEnd;

        RaycastHit MouseHit;

		GUIStyle style;

		void Start(){
			player = GameObject.FindGameObjectWithTag("Player");
			pState = player.GetComponent<PlayerStates>();
			anim = GetComponent<Animator>();
            GUISet = player.GetComponent<GUISetting>();
			// Parameter and state names are hashed once here so the per-frame Animator calls do
			// not hash strings.
			speedFloat = Animator.StringToHash("Speed");
			isDeath = Animator.StringToHash("isDeath");
			WalkState = Animator.StringToHash("Base Layer.Walk");
			DeathState = Animator.StringToHash("Base Layer.deah");
			AnimWeight = Animator.StringToHash("FootAnimWeight");
			DeathEnd = Animator.StringToHash("DeathEnd");
			startSpeed = Speed;

			justic = GameObject.FindGameObjectWithTag("JusticeMummy");
			noheart = GameObject.FindGameObjectWithTag("NoHeartMummy");
			idiot = GameObject.FindGameObjectWithTag("IdiotMummy");
		}
        void Update(){
			if(isTrigger){
				WalkOnWall();
				anim.SetFloat(speedFloat, Speed, 0.1f, Time.deltaTime);
				if(isSpeak){
					SpeakSet();
				}
			}
		}

        void FixedUpdate(){
            // Only once the main speech is over: while the left button is held, a ray from the
            // mouse picks which companion was clicked, and that choice becomes the index into
            // Answer.
            if(MainSpeakIndex == MainSpeak.Length && Input.GetMouseButton(0) && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out MouseHit)){
                if(MouseHit.collider.tag == "JusticeMummy"){
                    isPlayerAsk = true;
                    AnswerIndex = 0;
                }else if(MouseHit.collider.tag == "NoHeartMummy"){
                    isPlayerAsk = true;
                    AnswerIndex = 1;
                }else if(MouseHit.collider.tag == "IdiotMummy"){
                    isPlayerAsk = true;
                    AnswerIndex = 2;
                }
            }
        }

		/// <summary>
		/// A line stays up for 2 seconds if it has 7 characters or fewer and 3 seconds otherwise;
		/// for example, an 8-character line lasts 3 seconds.
		/// </summary>
		private void SpeakSet(){
			if(MainSpeakIndex < MainSpeak.Length){
				SpeakTime += Time.deltaTime;
				talk = MainSpeak[MainSpeakIndex];
				if(talk.Length <= 7){
					talkSpeed = 2.0f;
				}else{
					talkSpeed = 3.0f;
				}
				if(SpeakTime >= talkSpeed){
					// When the second-to-last line ends, the camera starts moving back, so it is
					// returning while the final line is shown.
					if(MainSpeakIndex == MainSpeak.Length-2){
						pState.CamMoveBack();
					}
					// When the last line ends, the mummy enters state 1 and walks again. The
					// player's position constraints are lifted, but rotation stays frozen.
					if(MainSpeakIndex == MainSpeak.Length-1){
						talk = string.Empty;
						MummyState = 1;
						Speed = startSpeed;
						isSpeak = false;
						player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
						player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationX;
					}
                    // After the final line this makes the index equal MainSpeak.Length, so the
                    // block above is skipped from then on.
                    MainSpeakIndex = MainSpeakIndex+1;
					talk = string.Empty;
					SpeakTime = 0f;
				}
			}

            // The upset line picked in WalkOnWall is shown with the same 2-or-3-second timing, and
            // then the mummy returns to state 1 and walks on.
            if(MummyState == 4){
                SpeakTime += Time.deltaTime;
                talk = UpsetSpeak[UpsetSpeakIndex];
                if(talk.Length <= 7){
                    talkSpeed = 2.0f;
                }else{
                    talkSpeed = 3.0f;
                }
                if(SpeakTime >= talkSpeed){
                    talk = string.Empty;
                    MummyState = 1;
                    Speed = startSpeed;
                    SpeakTime = 0f;
                    isSpeak = false;
                }
            }
		}

		private void WalkOnWall(){
			// Each state is acted on only when the mummy arrives within 0.1 of the current
			// waypoint; after that the index moves on and wraps from the last waypoint to 0.
			if (Vector3.Distance(transform.position, wayPoint[wayPointIndex].position) < 0.1f){
				if(MummyState == 0){
					Speed = 0;
					// Tells the companions to gather and stop following while the mummy stands
					// waiting for the speech to end.
					pState.TriggerState = 3;
				}
                if(MummyState == 1){
                    anim.enabled = false;
                    Speed = 20;
                    // wayPointIndex has not been advanced yet at this point, so this triggers on
                    // arrival at waypoint 2. The Animator, which was off during the fast run, is
                    // switched on to play the death.
                    if(wayPointIndex == 2){
                        anim.enabled = true;
                        anim.SetBool(isDeath, true);
                        MummyState = 2;
                    }
                }
                if(MummyState == 3) {
                    Speed = startSpeed;
                    // Setting TriggerState to 0 lets the companions follow the player again.
                    pState.TriggerState = 0;
                    if (wayPointIndex == wayPoint.Length-1){
                        MummyState = 4;
                        UpsetSpeakIndex = Random.Range(0, UpsetSpeak.Length);
                    }
                }
                // State 4 is set just above at the last waypoint, so on the same arrival the mummy
                // stops and speech turns on. The index then wraps to 0.
                if(MummyState == 4){
                    Speed = 0;
                    isSpeak = true;
                }
				if (wayPointIndex < wayPoint.Length - 1){
					wayPointIndex = wayPointIndex+1;
				}else{
					wayPointIndex = 0;
				}
			}

            // The 3-second death pause runs every frame, not only on arrival; after it the mummy
            // walks on in state 3.
            if(MummyState == 2){
                Speed = 0;
                SpeakTime += Time.deltaTime;
                print(SpeakTime);
                if(SpeakTime >= 3.0f){
                    anim.SetBool(isDeath, false);
                    Speed = startSpeed;
                    MummyState = 3;
                    SpeakTime = 0f;
                }
            }

			//Rotation
			if(wayPointIndex != 2){
				transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(wayPoint[wayPointIndex].position - transform.position), 0.3f);
			}
			//Postion
			transform.position = Vector3.MoveTowards(transform.position, wayPoint[wayPointIndex].position, Speed * Time.deltaTime);
		}

		/// <summary>
		/// Only the first entry starts the scene. The player's rigidbody is frozen in every axis,
		/// the camera is moved to a fixed pose, and the three companions are placed at fixed spots
		/// around the scene.
		/// </summary>
		void OnTriggerEnter(Collider hit){
			if(hit.tag == "Player"){
				if(!isTrigger){
					isTrigger = true;
					isSpeak = true;
					player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
					pState.CamMoveTo(new Vector3(275.335f, 29.369f, 350.165f), Quaternion.Euler(13.389f, 197.305f, 1.017f));
					justic.transform.position = JusPos;
					noheart.transform.position = NohPos;
					idiot.transform.position = IdiPos;
				}
			}
		}

        private IEnumerator toWait(float s){
            yield return StartCoroutine(Waiting(s));
        }

        private IEnumerator Waiting(float waitS){
            yield return new WaitForSeconds(waitS);
        }

        /// <summary>
        /// Draws the path as a closed loop from the last waypoint back to the first, the same wrap
        /// that WalkOnWall uses.
        /// </summary>
        void OnDrawGizmos(){
            if (!ShowPath)
               return;
           
            for(int i = 0; i < wayPoint.Length; i++){
                if(i+1 < wayPoint.Length){
                    Debug.DrawLine(wayPoint[i].position, wayPoint[i+1].position, PathColor);
                }else{
                    Debug.DrawLine(wayPoint[i].position, wayPoint[0].position, PathColor);
                }
            }
        }

		void OnGUI(){
            Rect position = new Rect(Screen.width*(1f/3), Screen.height*0.9f, 500, 50);
            Rect DialogPosition = new Rect(Screen.width*(3f/7), Screen.height*0.4f, 300, 40);

			if(isSpeak){
				GUISet.DrawBox(position, Color.white, talk);
			}

            if(isPlayerAsk){
                // AnswerTime adds Time.deltaTime on each OnGUI call. The question button appears
                // once the total reaches 1.
                AnswerTime += Time.deltaTime;
                if(AnswerTime >= 1.0f){
                    if(GUISet.DrawButton(DialogPosition, PlayerAsk)){
                        isAnswerPlayer = true;
                        isPlayerAsk = false;
                        AnswerTime = 0f;
                    }
                }
            }

            if(isAnswerPlayer){
                AnswerTime += Time.deltaTime;
                Rect position1 = new Rect(Screen.width*(1f/3), 10, 500, 50);
                GUISet.DrawBox(position1, Color.white, Answer[AnswerIndex]);
                // An answer stays up for 0.3 seconds per character, so a 20-character answer is
                // shown for 6 seconds.
                if(AnswerTime >= Answer[AnswerIndex].Length*0.3f){
                    isAnswerPlayer = false;
                    AnswerTime = 0f;
                }
            }
		}
}
