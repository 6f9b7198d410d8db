/*
 * Drives an NPC that patrols waypoints, talks with the player through a numbered State, and can
 * end by following the player and granting a clue. LostArea sets isTrigger, isSpeak and the line
 * indices when the player enters. Update then turns the NPC toward the player, has TheThreeActing
 * make three tagged companions circle it, and steps the dialogue in SpeakSet. OnGUI draws the
 * current line and answer buttons, and a button press moves State forward. The main path is 0
 * (patrol), then 2 and 3 (talk, then follow), then 5 and 6 (thanks and clue, then follow), until
 * the last line deactivates the object.
 */
using UnityEngine;

public class LostMummy : MonoBehaviour {

	private GameObject Justice;
  private Animator JAni;
  private float JSpeed;
	private ThreeMusketeers JScript;
	private GameObject NoHeart;
  private Animator NAni;
  private float NSpeed;  
	private ThreeMusketeers NScript;
	private GameObject Idiot;
  private Animator IAni;
  public float ISpeed;
	private ThreeMusketeers IScript;
	
  /// <summary>
  /// Loop of points shared by the three companions. Each keeps its own index so they spread out,
  /// which needs at least six points because the indices start as high as 5.
  /// </summary>
  public Transform[] CirclePoint;
  private int JCircleIndex = 5;
  public bool JCircle = false;
  private int NCircleIndex = 3;
  private int ICircleIndex = 0;
  private bool NCircle = false;
  private bool ICircle = false;
	
	private ThreeMusketeersHash hash;

  private Vector3 lookPlayer;
  private GameObject player;
  private PlayerStates pState;
  public Transform Reposition;
  private Animator anim;
  public float Speed = 1f;
	public float StopDistance = 3f;
	public float RepositionDistance = 15f;
  public bool isSpeak = false;
  public bool isPlayerAns = false;
	public bool isTrigger = false;
	/// <summary>
	/// Dialogue phase, written by LostArea, SpeakSet and OnGUI. States 0 and 8 patrol when silent,
	/// and 4 waits for an answer. State 6 follows the player, and 2, 3, 5, 7 and 8 speak lines.
	/// </summary>
	public int State = 0;
  public bool ShowPath = false;
  public Transform[] WayPoint;  
  private int WayPointIndex = 0;
  public int MainSpeakIndex = 0;  
  public int LostHappyIndex = 0;
  public int LostSadIndex = 0;
	private int PlayerAnsIndex = 0;
  private float SpeakTime;
  private RaycastHit MouseHit;
	/// <summary>
	/// When true, OnGUI keeps MainSpeak[3] in its own box until the player leaves or State reaches
	/// 6.
	/// </summary>
	private bool JeerLost = false;
	private int MultyAns = 0;
	private float talkSpeed;
  private string[] MainSpeak = new string[]{
    "阿吼: 教士瑞!!!!!!!!!",
    "正哥: 教士瑞又迷路了!",
    "咩喜: 教士瑞迷路哈哈哈教士瑞迷路!",
    "教士瑞迷路~教士瑞迷路~",
    "教士瑞: ......",
    "知道我迷路就帶我回去RR",
    "QQ",
    "咩喜: 不要",
    "正哥: 拒絕，我們很忙",
    "阿吼: 教士瑞迷路~教士瑞迷路~",
    "教士瑞: 外來者，我迷路了，可以帶我回去嗎?",
    "你是來解密的對吧?我知道一個線索",
    "你保證帶我回去的話，我可以告訴你"
  };
  private string[] PlayerAns = new string[]{
    "再見",
    "還是再見",
    "好，我帶你回去",
    "線索是什麼?",
    "我們走吧"
  };
  private string[] LostHappy = new string[]{
    "教士瑞: 帥哥你人真好!",
		"..低，是起點；高，是終點",
		"無論中途有什麼，真實都不會動搖..",
    "正哥: (小聲)看，小白連他住哪都不問",
    "根本沒打算帶他回家", 
    "咩喜: (小聲)反正他也說不清楚自己住哪", 
	"有差嗎?"
  };
  private string[] LostSad = new string[]{
    "嗚嗚嗚嗚嗚",    
    "沒人願意幫助我 ",    
    "沒有人愛我",    
    "迷路錯了嗎?",
    "嗚嗚嗚嗚嗚嗚嗚",
    "你要帶我回家了嗎?" 
  };
  private string talk = string.Empty;
	private GUIStyle style;
	private GUISetting GUISet;
	// Use this for initialization
	void Start () {
		player = GameObject.FindGameObjectWithTag("Player");
    NoHeart = GameObject.FindGameObjectWithTag("NoHeartMummy");
    Justice = GameObject.FindGameObjectWithTag("JusticeMummy");
    Idiot = GameObject.FindGameObjectWithTag("IdiotMummy");
		JAni = Justice.GetComponent<Animator>();
		NAni = NoHeart.GetComponent<Animator>();
		IAni = Idiot.GetComponent<Animator>();
		NScript = NoHeart.GetComponent<ThreeMusketeers>();
		JScript = Justice.GetComponent<ThreeMusketeers>();
		IScript = Idiot.GetComponent<ThreeMusketeers>();
		pState = player.GetComponent<PlayerStates>();
		anim = GetComponent<Animator>();
		
		hash = Justice.GetComponent<ThreeMusketeersHash>();
		GUISet = player.GetComponent<GUISetting>();
	}
	
	void Update () {
    // Flattened offset to the player, used by every turn-toward-player Slerp so the NPC only yaws.
    lookPlayer = player.transform.position - this.transform.position;
    lookPlayer.y = 0f;
    
    if(State == 0 || State == 8){
      if(isSpeak == false){
        Patrol();
      }
    }
    
    if(State == 6){
      transform.rotation = Quaternion.Slerp(transform.rotation,Quaternion.LookRotation(lookPlayer),0.1f);
      FollowPlayer();
    }
		
   // While the player is in range, talking states stop or follow and the companions act.
   // TriggerState is 11, or 0 once following in State 6.
   if(isTrigger == true){
     switch(State){
       case 2:
       case 4:
       case 7:
        Speed = 0;
        transform.rotation = Quaternion.Slerp(transform.rotation,Quaternion.LookRotation(lookPlayer),0.1f);
       break;
       
       case 3:
        FollowPlayer();
        transform.rotation = Quaternion.Slerp(transform.rotation,Quaternion.LookRotation(lookPlayer),0.1f);
       break;
			 
			 case 5:
			  transform.rotation = Quaternion.Slerp(transform.rotation,Quaternion.LookRotation(lookPlayer),0.1f);
        FollowPlayer();
			 break;
     }
     if(State == 6){
       pState.TriggerState = 0;
     }else{
       pState.TriggerState = 11;
     }
     TheThreeActing();
   }
   // Leaving the zone cancels speech and circling on every frame. It resets the companion indices
   // to 0, 3 and 5, not the starting 5, 3 and 0.
   if(isTrigger == false){
     ICircle = false;
     NCircle = false;
     JCircle = false;
     IScript.Sound(2);
     NScript.Sound(2);
     JScript.Sound(2);
     JeerLost = false;
     JCircleIndex = 0;
     NCircleIndex = 3;
     ICircleIndex = 5;
     pState.TriggerState = 0;
		 isSpeak = false;
   }
   if(isSpeak == true){
     SpeakSet();
   }
   anim.SetFloat("Speed",Speed,0.1f,Time.deltaTime);
	}
	/// <summary>
	/// States 2 and 3 start all three companions circling with Sound(0), and State 6 stops them
	/// with Sound(2). In other states the flags keep their values until the player leaves.
	/// </summary>
	void TheThreeActing(){
    if(State == 2 || State == 3){
      JCircle = true;
      ICircle = true;
      NCircle = true;
      NScript.Sound(0);
      JScript.Sound(0);
      IScript.Sound(0);
    }
    if(State == 6){
      JCircle = false;
      ICircle = false;
      NCircle = false;
      NScript.Sound(2);
      JScript.Sound(2);
      IScript.Sound(2);
    }
    if(ICircle == true){
      ICircleAround();
      IAni.SetFloat(hash.SpeedFloat,ISpeed,0.1f,Time.deltaTime);
    }
    if(JCircle == true){
      JCircleAround();
      JAni.SetFloat(hash.SpeedFloat,JSpeed,0.1f,Time.deltaTime);
    }
    if(NCircle == true){
      NCircleAround();
      NAni.SetFloat(hash.SpeedFloat,NSpeed,0.1f,Time.deltaTime);
    }
  }	

  /// <summary>
  /// Advances one line by adding up frame time. A line lasts 2 s at 7 characters or fewer,
  /// otherwise 3 s. For example, a 12-character line advances after 3 s.
  /// </summary>
  void SpeakSet(){
		if(MainSpeakIndex < MainSpeak.Length){
			if(State == 2 || State == 3)
			{
        talk = MainSpeak[MainSpeakIndex];  	
				if(talk.Length <= 7){
					talkSpeed = 2f;
				}else{
					talkSpeed = 3f;
				}
        SpeakTime += Time.deltaTime;
        if(MainSpeakIndex >= 9){
          FollowPlayer();
        }
        if(SpeakTime >= talkSpeed)
              {
                if(MainSpeakIndex == 3)
                {
                  JeerLost = true;
                }
                if(MainSpeakIndex == 9)
                {
                  State = 3;
                }
                // After the last main line OnGUI offers PlayerAns[2]. MainSpeakIndex becomes 13,
                // so this block stays silent until LostArea resets it.
                if(MainSpeakIndex == MainSpeak.Length-1){
                  isSpeak = false;
                  isPlayerAns = true;
                }
              MainSpeakIndex += 1;
              SpeakTime = 0;
              talk = string.Empty;
              }
      }
    }
    if(State == 5 || State == 6){
			if(LostHappyIndex < LostHappy.Length){
				SpeakTime += Time.deltaTime;
			  talk = LostHappy[LostHappyIndex];
        if(LostHappyIndex == 0)
        {
          Speed = 2;
        }
				if(talk.Length <= 7){
					talkSpeed = 2f;
				}else{
					talkSpeed = 3f;
				}
			  
			  if(SpeakTime >= talkSpeed)
			  {
			    if(LostHappyIndex == 0){
			      isSpeak = false;
			      isPlayerAns = true;
			      PlayerAnsIndex = 3;
			    }
          // State 6 makes Update follow the player and TheThreeActing stop the companions.
          // Freezing every position axis keeps the player still for the rest.
          if(LostHappyIndex == 2){            
						State = 6;
            pState.TriggerState = 11;
            JeerLost = false;
						player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation|RigidbodyConstraints.FreezePositionY|RigidbodyConstraints.FreezePositionX|RigidbodyConstraints.FreezePositionZ;
          }
			    // The final line records clue 27 and restores movement, leaving only rotation
			    // frozen. It then deactivates the NPC, which ends its Update and OnGUI.
			    if(LostHappyIndex == LostHappy.Length-1){
					  pState.Clues[27] = 1;
					  player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
						player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
            this.gameObject.SetActive(false);
			    }
			    talk = string.Empty;
			    LostHappyIndex +=1;
			    SpeakTime = 0;
			  }
			}
    }else if(State == 7){
      // Sad lines play only up to the second-to-last, at 0.4 s per character, so a 5-character
      // line lasts 2 s. State 8 then patrols until LostArea sets isSpeak again.
      if(LostSadIndex < LostSad.Length-1){
        SpeakTime += Time.deltaTime;
        talk = LostSad[LostSadIndex];
        if(SpeakTime >= talk.Length*0.4f)
        {
          if(LostSadIndex == LostSad.Length-2){
            isSpeak = false;
            State = 8;
          }
          LostSadIndex +=1;
          SpeakTime = 0;
          talk = string.Empty;
        }
      }
    }else if(State == 8){
			// State 8 follows the player while showing the last sad line. It then moves to State
			// 4, whose PlayerAns[2] button leads into State 5.
			FollowPlayer();
      SpeakTime += Time.deltaTime;
      talk = LostSad[LostSad.Length-1];
			if(talk.Length <= 7){
				talkSpeed = 2f;
			}else{
				talkSpeed = 3f;
			}
      if(SpeakTime >= talkSpeed)
      {
        State = 4;
        isSpeak = false;
        isPlayerAns = true;
        SpeakTime = 0;
        talk = string.Empty;
      }
    }
	}
	/// <summary>
	/// Moves toward the player at a speed equal to the player's distance along the NPC's facing.
	/// Beyond RepositionDistance nothing changes, not even Speed, and within StopDistance Speed
	/// drops to 0. For example, with the player 6 units straight ahead, Speed is 6 and slows as the
	/// gap closes.
	/// </summary>
	void FollowPlayer(){
    Vector3 FollowVec = player.transform.position-this.transform.position;
    transform.rotation = Quaternion.Slerp(transform.rotation,Quaternion.LookRotation(lookPlayer),0.1f);
    if(Vector3.Distance(player.transform.position, this.transform.position) > RepositionDistance){
    }else if(Vector3.Distance(player.transform.position,this.transform.position) < StopDistance){
      Speed = 0;
    }
		else{
      Speed = Vector3.Project(FollowVec, this.transform.forward).magnitude;
      transform.position = Vector3.MoveTowards(transform.position,player.transform.position,Speed*Time.deltaTime);
    }
  }
	/// <summary>
	/// Walks at speed 1. Within 0.1 units of a waypoint it targets the next, wrapping from the last
	/// back to 0.
	/// </summary>
	void Patrol(){
		Vector3 lookVec = WayPoint[WayPointIndex].position-transform.position;
		lookVec.y = 0;
		Speed = 1f;
    if(Vector3.Distance(transform.position,WayPoint[WayPointIndex].position) <0.1f)
    {
      if(WayPointIndex < WayPoint.Length-1){
        WayPointIndex += 1;
      }else{
        WayPointIndex = 0;
      }
    }
    transform.rotation = Quaternion.Slerp(transform.rotation,Quaternion.LookRotation(lookVec),0.1f);
    transform.position = Vector3.MoveTowards(transform.position,WayPoint[WayPointIndex].position,Speed*Time.deltaTime);
	}
	/// <summary>
	/// Moves the IdiotMummy companion toward its circle point at 1.8 units per second, wrapping the
	/// index within 0.1 units. It also turns the companion quickly, with a Slerp factor of 0.5, to
	/// face this NPC at the centre. JCircleAround and NCircleAround do the same with their own
	/// indices.
	/// </summary>
	void ICircleAround(){
    ISpeed = 1.8f;
		
    if(Vector3.Distance(Idiot.transform.position,CirclePoint[ICircleIndex].position) < 0.1f){
      if(ICircleIndex < (CirclePoint.Length-1)){
        ICircleIndex += 1;
      }else{
        ICircleIndex = 0;
      }
    }
		Vector3 IdiotToCenter = transform.position-Idiot.transform.position;
		Idiot.transform.rotation = Quaternion.Slerp(Idiot.transform.rotation,Quaternion.LookRotation(IdiotToCenter),0.5f);
    Idiot.transform.position = Vector3.MoveTowards(Idiot.transform.position,CirclePoint[ICircleIndex].position,ISpeed*Time.deltaTime);
	}
	void JCircleAround(){
    JSpeed = 1.8f;
    if(Vector3.Distance(Justice.transform.position,CirclePoint[JCircleIndex].position) < 0.1f){
      if(JCircleIndex < (CirclePoint.Length-1)){
        JCircleIndex += 1;
      }else{
        JCircleIndex = 0;
      }
    }
		Vector3 JusticeToCenter = transform.position-Justice.transform.position;
		Justice.transform.rotation = Quaternion.Slerp(Justice.transform.rotation,Quaternion.LookRotation(JusticeToCenter),0.5f);
    Justice.transform.position = Vector3.MoveTowards(Justice.transform.position,CirclePoint[JCircleIndex].position,JSpeed*Time.deltaTime);
	}
	void NCircleAround(){
    NSpeed = 1.8f;
    if(Vector3.Distance(NoHeart.transform.position,CirclePoint[NCircleIndex].position) < 0.1f){
      if(NCircleIndex < (CirclePoint.Length-1)){
        NCircleIndex += 1;
      }else{
        NCircleIndex = 0;
      }
    }

		Vector3 NoHeartToCenter = transform.position-NoHeart.transform.position;
		NoHeart.transform.rotation = Quaternion.Slerp(NoHeart.transform.rotation,Quaternion.LookRotation(NoHeartToCenter),0.5f);

    NoHeart.transform.position = Vector3.MoveTowards(NoHeart.transform.position,CirclePoint[NCircleIndex].position,NSpeed*Time.deltaTime);
	}

	void OnTriggerEnter(Collider hit){
    if(hit.tag == "Player"){
			anim.SetTrigger("isHit");
    }
	}

	
	void OnGUI(){
		Rect Up = new Rect(Screen.width*0.33333333f,10,500,50);
		Rect Down =new Rect(Screen.width*0.33333333f,Screen.height*0.9f,500,50);
		Rect AnswerBox = new Rect(Screen.width*(3f/7f),Screen.height*(2f/5f),300,40);
    if(isSpeak == true){
      if(State == 2){
        if(MainSpeakIndex <= 3 || (MainSpeakIndex >= 7 && MainSpeakIndex < 10)){
          GUISet.DrawBox(Up,Color.white,talk);
        }
        if((MainSpeakIndex > 3 && MainSpeakIndex < 7) || MainSpeakIndex >= 10){
          GUISet.DrawBox(Down,Color.white,talk);
        }
      }else if(State == 6){
        GUISet.DrawBox(Up,Color.white,talk);
      }else if(State == 3){
				
				// LostHappyIndex only changes in States 5 and 6, so while State is 3 it is 0 and
				// lines show at the bottom.
				if((LostHappyIndex >= 3 && LostHappyIndex <= 5) || (LostHappyIndex >= 8)){
					GUISet.DrawBox(Up,Color.white,talk);
				}else{
					GUISet.DrawBox(Down,Color.white,talk);
				}
      }else{
        GUISet.DrawBox(Down,Color.white,talk);
      }
    }
		if(JeerLost == true){
			Rect JeerTalk = new Rect(Screen.width*0.33333333f,60,500,40);
			
			GUISet.DrawBox(JeerTalk,Color.white,MainSpeak[3]);
		}
    if(isPlayerAns == true){
      if((State == 3 || State == 8) && GUISet.DrawButton(AnswerBox, PlayerAns[2])){
        State = 5;
        isPlayerAns = false;
        isSpeak = true;

      }
      if(State == 4 && GUISet.DrawButton(AnswerBox,PlayerAns[2])){
        State = 5;
        isPlayerAns = false;
        isSpeak = true;
      }
      if(State == 5 && GUISet.DrawButton(AnswerBox,PlayerAns[PlayerAnsIndex])){
        isPlayerAns = false;
        isSpeak = true;
        PlayerAnsIndex++; 
      }
    }
	}
	
  /// <summary>
  /// When ShowPath is set, draws both point loops as closed outlines, the patrol route in blue and
  /// the circle in red.
  /// </summary>
  void OnDrawGizmos() {
    if(ShowPath == false)
    {
      return;
    }
    for(int i=0;i<WayPoint.Length;i++)
    {
      if(i+1 < WayPoint.Length )
      {
        Debug.DrawLine(WayPoint[i].position,WayPoint[i+1].position,Color.blue);
      }else{
        Debug.DrawLine(WayPoint[i].position,WayPoint[0].position,Color.blue);
      }
    }
    for(int i=0;i<CirclePoint.Length;i++)
    {
      if(i+1 < CirclePoint.Length)
      {
        Debug.DrawLine(CirclePoint[i].position,CirclePoint[i+1].position,Color.red);
      }else{
        Debug.DrawLine(CirclePoint[i].position,CirclePoint[0].position,Color.red);
      }
    }
  }
}
