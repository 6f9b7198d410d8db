/*
 * Plays a scripted church cutscene the first time the player enters this trigger. The player is
 * frozen in place, and timed dialogue advances through three text channels. Each channel has its
 * own line index, elapsed timer and on-screen box. When a line's time runs out, SpeakSet acts on
 * that line's MainSpeakIndex: it moves the camera, sets flags such as State, MasterRun, BishopRun,
 * TheTwoRun and ChasingJustice, switches door states and plays sounds. Update reads those flags
 * every frame to move the priests, bishop, demon and mummies along waypoint arrays. When the
 * player is pushed back to z 288 or below, isTrigger becomes 2 and the bishop switches to a chase
 * or combat State.
 */
using UnityEngine;

public class Church : MonoBehaviour {


	// 玩家後台資料來代替判斷
	private GameObject player;
	private PlayerStates pStates;
	private ThreeMusketeersHash hash;

	public bool isSpeak = false;
	/// <summary>
	/// 0 means the scene has not started, 1 means the cutscene is running and 2 means the chase
	/// phase. Only OnTriggerEnter moves it from 0 to 1, and only Update moves it from 1 to 2.
	/// </summary>
	private int isTrigger = 0;
	/// <summary>
	/// Set by SpeakSet at answer points. While it is true, OnGUI shows an answer button, and
	/// clicking it resumes the main channel.
	/// </summary>
	private bool isPlayerAns = false;

	// 喀嚓喀嚓喀嚓門
	public GameObject Doors;
	private Animator DoorAni;
	public GameObject RDoor,LDoor;
	 /// <summary>
	 /// Written to the door Animator's "DoorState" integer every frame during the cutscene. Values
	 /// 1 to 4 come from SpeakSet, PRunAway and BRunAway.
	 /// </summary>
	 private int DoorState = 0;
	// 距離
	public float SoundDistance = 0.0f;

	// 三木偶物件
	private GameObject Justice,NoHeart,Idiot,Lost;
	// 三木偶速度
	private float JSpeed,NSpeed,ISpeed,LSpeed;
	// 正直木偶逃命路徑
	public Transform[] JusticeRun;
	/// <summary>
	/// Index into JusticeRun while Justice flees the bishop.
	/// </summary>
	private int JusticeRunIndex = 0;

	public GameObject Bishop,Sword,Master,Priest1,Priest2;
	public GameObject Demon,DemonSpecialDark,StopWall;

	private Object darkness;

	private float BSpeed,MSpeed,PSpeed;

	// 祭司音效
	private AudioSource p1Audi,p2Audi,mAudi;

	// 祭祀儀式時，祭司們逃跑路徑
	public Transform[] RunPoint;
	/// <summary>
	/// Waypoint index shared by both priests. Priest2 follows RunPoint directly and Priest1 chases
	/// Priest2. RunPoint[3] also anchors the mummies' retreat target, and RunPoint[5] pins the
	/// bishop in the chase phase.
	/// </summary>
	private int RunPointIndex;

	// 祭司逃跑路徑
	public Transform[] MasterRunPoint;
	private int MasterIndex;


	public Transform[] BishopRunPoint;
	/// <summary>
	/// Climbs BishopRunPoint while the bishop flees. Once MainSpeakIndex reaches 41 it counts back
	/// down toward index 2.
	/// </summary>
	public int BishopIndex;

	// 玩家說話內容
	private string[] PlayerSpeak;

	// 主角台詞存放
	private string[] MainSpeak = {"主教: 怎麼沒有人?這樣祭祀無法開始啊",
		"主教: 哼哼， 算上門口那幾個偷看的就有人了",
		"進來!",//3
		"主教: 好了，祭祀儀式可以開始了，司儀",
		"司儀: 典~禮~開~始~",
		"主教: 起初，神創造天地",
		"神說要有光，就有光",
		"神說要有暗，光就熄滅了",
		"讚美神!感謝神!",
		"原罪與墮落，犧牲與救贖",
		"勝利與永生，用恐懼來戰勝死亡",
		"我們對您做出呼喚",//12
		"主教: 您是世界上最偉大的存在",//13
		"主教: 我們將在此給予您血肉，以您應有之形現身吧!",
		"主教: 偉大的彌諾陶洛斯啊!",
		"主教: 請您聽到我們的呼喚來到這裡!",
		"主教: 咖蘇達、阿美達、噗噗達、保力達!",
		"主教: 隱藏在黑暗的惡魔阿，顯示出你真正的力量，封印解除!!",//18
		"主教: 啊?司儀你剛剛說什麼來著?",//19
		"主教: 嗯?祭祀儀式應該出現這東西嗎?",
		"主教: 司儀這程序好像不大對阿?",//21
		"司儀: 主教塊陶RRRRR!",
		"那是惡魔!!!",
		"主教: 什麼!居然有惡魔敢來破壞我們神聖的儀式!",
		"不可原諒!",
		"外來者，你先擋著!",
		"我去拿聖劍來消滅它!",
		"你一定要撐住啊!",//28
		"正哥: 為什麼連我們也被關在這裡?",
		"咩喜: 因為逃的不夠快?",//30
		"彌諾陶洛斯: 呃....各位",
		"彌諾陶洛斯: 那個.......這是哪裡?",
		"彌諾陶洛斯: 迷宮.........",
		"(用憐憫的目光看你)",
		"你是突然被抓進來的吧...我有聽說這件事",//35
		"節哀",
		"這樣吧，我告訴你一句咒語",
		"阿滷哈酥擄嘶嘶嘶嘶咖",
		"你會用到的",
		"好了我的召喚時間要到了",
		"再會",
		"正哥: 什麼嘛!他好像是好人啊!",//43
		"主教: 大膽彌諾陶洛斯!納命來!!!!!",
		"主教: 嗯?惡魔呢?",
		"主教: 什麼!怎麼可能!",
		"主教: 難道!!!",
		"主教: 你跟他是一夥的!",
		"主教: 居然騙我們你是信奉造物主的!",
		"主教: 你竟是這等陰險之輩，好歹毒!",
		"主教: 我今天就要為民除害!",
		"主教: 納命來!!!!!!",
		"正哥: 欸欸為什麼是砍我!?小白在那邊!",//52
		"阿吼: 顆顆顆哈哈哈哈哈哈",
		"咩喜: 塊陶RRRR~"
		};

	// 祭司對話
	private string[] Whisper = { "祭司1號: (小聲)好像哪裡怪怪的?",//0
		"祭司2號: (小聲)這好像不是讚美的祭文啊?",
		"司儀: (小聲)彌諾陶洛斯不是惡魔嗎?",
		"司儀: 啊!這是召喚咒!",//3
		"司儀: 主教快停啊!你念錯啦!",
		"祭司們: RRRRRRRR惡魔!!",//5
		"正哥: 不要!!我不想死!",
		"正哥: 我還這麼年輕!",
		"正哥: 才一千五百歲而已!",//8
		"咩喜: 你不是我的菜!走開!!",
		"咩喜: 不要靠近我!!",
		"咩喜: 我雖然外表好看，但個性很差的!"
		};

	// 玩家的回答
	private string[] PlayerSpeak1 = {
		"(看起來像教堂)",
		"迷宮",
		"回去了",
		"他說召喚時間到了，就...",
		"...哪裡得來的結論?",
		"這邏輯是發生什麼事?"
	};

	private string[] PlayerSpeak2 = {
		"(感覺不太妙)",
		"迷宮",
		"回去了",
		"(怎麼又有種不祥的預感)",
		"...哪裡得來的結論?",
		"....已經不想解釋了((眼神死"
	};

	// 迷路的遊蕩木偶說的話
	private string[] LostSpeak = {
		"教士瑞: 異教徒!!!",
		"教士瑞: 你們這些異端!看看你們做了什麼!!",
		"教士瑞: RRRRRRRRRRRRR",
		"教士瑞: 窩不是信這個教的不要抓我!",//4
		"阿密陀佛菩薩保佑真主眷顧上帝庇佑!"
	};

	// 主角台詞 
	public int MainSpeakIndex = 0; // 如果想要說完自動繼續，就不要給下一個index內容
	/// <summary>
	/// State 1 makes the priests flee and State 2 pulls the player and mummies to the front row. In
	/// the chase phase, 3 means the player is close to the bishop and 4 covers every other case.
	/// </summary>
	private int WhisperIndex = 0,
		PlayerSpeakIndex = 0,
		LostSpeakIndex = 0,
		State = 0;

	/// <summary>
	/// Each channel keeps its own elapsed time and line duration, so the three can overlap without
	/// sharing a clock.
	/// </summary>
	private float SpeakTime = 0,	// 台詞自動播完時間
		talkSpead = 0,
	talkSpeed2 = 0,talkSpeed3=0;
	/// <summary>
	/// Flags set by the dialogue code and consumed each frame by Update and TheThree.
	/// </summary>
	private bool DemonRise = false, 		// 祭司愚比S掉出惡魔來
		BishopLookBack = false, 	// 教主直盯憤怒的祭司
		MasterRun = false,	// 祭司逃跑
		BishopRun = false,		// 教主逃跑
		TheTwoRun = false,		// 木偶們後退
		DemonLookPlayer = false;	// 惡魔看著玩家
	// 少女祈禱
	private bool Chanel2 , ChasingJustice = false,TheThreeLookBishop;
	// 惡魔問題
	private bool Chanel3;
	// 頻道二出現的時間
	private float CH2Time = 0,CH3Time = 0;

	// 頻道三的index
	int ch3Index = 0;
	// 我實在無法理解為何特效出現的位置要曝露在外
	private Vector3 BishopPos = new Vector3(263.078f, 25.481f, 302.96f),
	BishopPosUp = new Vector3(263.078f, 26.78f, 302.96f),
	DemonCamPos = new Vector3(262.97f, 26.78f, 307.95f),
	MasterPos = new Vector3 (262.94f, 25.32f, 305.33f);
	/// <summary>
	/// Camera rotation targets, paired with MasterPos and PriestPos in CamMoveTo calls.
	/// </summary>
	private Quaternion MasterRot = Quaternion.AngleAxis (-68.818f, Vector3.up),
	PriestRot = Quaternion.AngleAxis(65.691f, Vector3.up);

	private Vector3 PriestPos = new Vector3(263.549f, 25.192f, 304.311f),
	DemonPos = new Vector3(262.6f, 24.52f, 314.95f),
	JusticePos = new Vector3(259.655f, 23.347f, 302.132f);
	private Quaternion JusticeRot = Quaternion.AngleAxis (180, Vector3.up);
	private Vector3 NoHeartPos = new Vector3 (261.079f, 23.347f, 302.132f),
	LostPos = new Vector3 (265.694f, 23.347f, 302.132f);

	// 中文顯示用
	GUIStyle style;
	public Texture myTexture;
	public Color TextColor;
	private GUISetting GUISet;
	/// <summary>
	/// Current text per channel. Each is cleared when its line finishes and refilled on the next
	/// frame.
	/// </summary>
	private string talk=string.Empty,talkCh2=string.Empty,talkCh3 = string.Empty;
	// Use this for initialization
	void Start () {
		// Start depends on objects tagged Player, JusticeMummy, NoHeartMummy and IdiotMummy being
		// present.
		player = GameObject.FindGameObjectWithTag ("Player");//找到玩家
		pStates = player.GetComponent<PlayerStates> ();
		GUISet = player.GetComponent<GUISetting> ();//強制玩家說話時候，講的話顯示方框

		Justice = GameObject.FindGameObjectWithTag ("JusticeMummy");//找到三木偶
		NoHeart = GameObject.FindGameObjectWithTag ("NoHeartMummy");
		Idiot = GameObject.FindGameObjectWithTag ("IdiotMummy");
		// The hash component on Justice supplies the animator speed parameter used for all three
		// mummies in TheThree.
		hash = Justice.GetComponent<ThreeMusketeersHash> ();
		DoorAni = Doors.GetComponent<Animator>();

		// 祭司音效
		p1Audi = Priest1.GetComponent<AudioSource> ();
		p2Audi = Priest2.GetComponent<AudioSource> ();
		mAudi = Master.GetComponent<AudioSource> ();

		// Lost is looked up only when clue 24 is set; otherwise it stays null, and TheThree checks
		// for null before using it.
		if (pStates.Clues [24] == 1) {
			Lost = GameObject.FindGameObjectWithTag ("LostMummy");//後台設定會出現遊蕩木偶
		}
	}

	// Update is called once per frame
	void Update () {
		//isTrigger==1代表已經碰過一次教堂鐵門了
		if (isTrigger == 1) {
			// The dialogue channels run before the movement code, so flags they set take effect in
			// the same frame.
			if (isSpeak) {
				SpeakSet ();//說話
			}
			if (Chanel2) {
				SpeakChanel2 ();//頻道二在說話
			}
			if (Chanel3) {
				SpeakChanel3 ();// 頻道三也在說話
			}
			TheThree ();//木偶的動態
			DoorAni.SetInteger ("DoorState", DoorState);//將對話的門設定
			if (DemonRise) {
				// The demon rises at 0.5 units per second. Once it is within 0.1 of DemonPos, the
				// darkness effect is removed and the rise stops.
				Demon.transform.position = Vector3.MoveTowards (Demon.transform.position, DemonPos, 0.5f * Time.deltaTime);
				if (Vector3.Distance (Demon.transform.position, DemonPos) < 0.1f) {
					Destroy (darkness);
					DemonRise = false;
				}
			}
			// 教主一直盯著惡魔看
			if (BishopLookBack) {
				Vector3 lookVector = Demon.transform.position - Bishop.transform.position;
				// Zeroing y keeps the bishop turning only around the vertical axis.
				lookVector.y = 0;
				Bishop.transform.rotation = Quaternion.Slerp (Bishop.transform.rotation, Quaternion.LookRotation (lookVector), 0.5f);//轉平滑一點
			}

			// 祭司(愚比S)被嚇死
			if (MasterRun) {
				MRunAway ();
			}

			// 教主(隔三)被嚇死
			if (BishopRun) {
				BRunAway ();
			}

			//男主對男女主的反應的鏡頭
			if (MainSpeakIndex >= 25 && MainSpeakIndex <= 26) {
				pStates.LookTo (Bishop.transform.position);

			}

			if (MainSpeakIndex >= 28 && MainSpeakIndex < 31) {
				pStates.LookTo (NoHeart.transform.position);

			}

			// 惡魔頭該轉過來看玩家嗎
			if (DemonLookPlayer) {
				Demon.transform.rotation = Quaternion.Slerp (Demon.transform.rotation, Quaternion.LookRotation (player.transform.position - Demon.transform.position), 0.1f);
			} else {
				Demon.transform.rotation = Quaternion.Slerp (Demon.transform.rotation, Quaternion.LookRotation (NoHeart.transform.position - Demon.transform.position), 0.1f);
			}

			// State==2代表男女主出來後會把木偶都叫到面前
			if (State == 2) {
				// At 20 units per second, the player and mummies reach their front-row spots
				// almost at once.
				float BackSpeed = 20 * Time.deltaTime;
				player.transform.position = Vector3.MoveTowards (player.transform.position, new Vector3 (263.23f, 22.75f, 301.2f), BackSpeed);
				Justice.transform.position = Vector3.MoveTowards (Justice.transform.position, new Vector3 (259.67f, 22.75f, 301.2f), BackSpeed);
				NoHeart.transform.position = Vector3.MoveTowards (NoHeart.transform.position, new Vector3 (261.12f, 22.75f, 301.2f), BackSpeed);
				Idiot.transform.position = Vector3.MoveTowards (Idiot.transform.position, new Vector3 (266.79f, 22.75f, 301.2f), BackSpeed);
				// 後台若紀錄說遊蕩木偶出現,叫他也來
				if (pStates.Clues [24] == 1) {
					Lost.transform.position = Vector3.MoveTowards (Lost.transform.position, new Vector3(265.66f, 22.75f, 301.2f), BackSpeed);
				}
			}
			// State==1代表祭司逃跑
			else if (State == 1) {
				PRunAway ();
			}

			// 木偶們跟男女主退到門邊地方
			if (player.transform.position.z <= 288) {
				isTrigger = 2;//我不想要再做連續對白了，請中斷
				pStates.TriggerState = 0;//說男主還可以攻擊
				Justice.GetComponent<ThreeMusketeers> ().Sound (3);//木偶講說
				NoHeart.GetComponent<ThreeMusketeers> ().Sound (2);
				Idiot.GetComponent<ThreeMusketeers> ().Sound (2);//木偶呼喊的聲音
				StopWall.SetActive (true);//木偶們不會再被追了,所以牆壁要出現
				isSpeak = false;//且立刻中斷說話
			}

			// 玩家一走到定點牆壁會出現不讓玩家逃跑
			if (!ChasingJustice) {
				if (player.transform.position.z <= 297.15f) {
					Vector3 pPos = player.transform.position;
					pPos.z += 0.5f;
					player.transform.position = pPos;
				}
				if (Justice.transform.position.z <= 297.15f) {
					Vector3 pPos = Justice.transform.position;
					pPos.z += 0.5f;
					Justice.transform.position = pPos;
				}
				if (NoHeart.transform.position.z <= 297.15f) {
					Vector3 pPos = NoHeart.transform.position;
					pPos.z += 0.5f;
					NoHeart.transform.position = pPos;
				}
				if (Idiot.transform.position.z <= 297.15f) {
					Vector3 pPos = Idiot.transform.position;
					pPos.z += 0.5f;
					Idiot.transform.position = pPos;
				}
			}

		}//if (isTrigger == 1)

		// isTrigger==2 ,教主要開始追我了
		if (isTrigger == 2) {
			// 看著主角的方向
			Vector3 lookVector = player.transform.position - Bishop.transform.position;
			lookVector.y = 0;
			BSpeed = 0;//確認他不會坐等
			Bishop.transform.rotation = Quaternion.Slerp (Bishop.transform.rotation, Quaternion.LookRotation (lookVector), 0.5f);
			Bishop.transform.position = RunPoint [5].position;
			// 高度差小於4的時候
			if (player.transform.position.y - Bishop.transform.position.y < 4) {
				// 主角不低於教主0.5以下
				if (player.transform.position.y - Bishop.transform.position.y >= -0.5f) {
					if (Mathf.Abs (player.transform.position.x - Bishop.transform.position.x) < 10f) {
						// 當離我們3公尺內的時候
						if (Mathf.Abs (player.transform.position.z - Bishop.transform.position.z) < 3) {
							// 教主進入戰鬥狀態
							State = 3;
						} else {
							// 且朝著前進吧
							State = 4;
						}
					}
					// 離我們10公尺外，其他通通追擊吧
					else {
						State = 4;
					}
				} else {
					State = 4;
				}
			} else {
				State = 4;
			}
		}//if (isTrigger == 2)

		// 教主的動畫Speed更新，你們該動了
		Bishop.GetComponent<Animator> ().SetFloat ("Speed", BSpeed, 0.1f, Time.deltaTime);

	}//void Update
		

	// 主角說話
	void SpeakSet()
	{
		// 如果說話index不在台詞範圍內，中斷說話
		if (MainSpeakIndex<MainSpeak.Length) {
			// 主角說話內容被自動播放時間
			SpeakTime += Time.deltaTime;
			talk = MainSpeak [MainSpeakIndex];
			// Lines of 7 characters or fewer stay on screen for 2 seconds, longer ones for 3.
			if (talk.Length <= 7) {
				talkSpead = 2;//當文字內容太少就2秒
			} else {
				talkSpead = 3;//否則三秒  祈禱勒 
			}

			// 男女主在神父說完後逃跑
			if (MainSpeakIndex == 30 && SpeakTime >= 0.5f && !TheTwoRun) {
				TheTwoRun = true;
				Chanel3 = true;
				ch3Index = 6;
				Chanel2 = true;
				WhisperIndex = 9;
				// 木偶呼喊聲
				Justice.GetComponent<ThreeMusketeers> ().Sound (1);
				NoHeart.GetComponent<ThreeMusketeers> ().Sound (1);
			}

			// 當關鍵字落下時，主角後台切換對話的鏡頭
			if(SpeakTime>=talkSpead)
			{
				//開始儀式
				if(MainSpeakIndex==2)
				{
					// State 2 makes Update pull the player and mummies to the front while the door
					// opens.
					State = 2;//The Three 會自行走向門口
					DoorState = 1;//講說的門是鐵門
					pStates.LookReturn ();//回歸一般視角
				}
				// 教堂場景教主特寫
				if(MainSpeakIndex==2 || MainSpeakIndex==4 || MainSpeakIndex == 18 || MainSpeakIndex==21)
				{
					pStates.CamMoveTo (BishopPos, Quaternion.AngleAxis (0,Vector3.up));
				}
				if(MainSpeakIndex==41)
				{
					pStates.LookTo (Bishop.transform.position);
				}
				// 教堂場景靠近魔笛
				if(MainSpeakIndex==3)
				{
					pStates.CamMoveTo (MasterPos, MasterRot);
				}
				if(MainSpeakIndex==50)
				{
					pStates.LookReturn ();
				}
				// 求神
				if(MainSpeakIndex==11 || MainSpeakIndex==14 || MainSpeakIndex == 17)
				{
					Chanel2 = true;
					if (MainSpeakIndex == 11) {
						pStates.CamMoveTo (PriestPos,PriestRot);
					}
					if(MainSpeakIndex==14)
					{
						pStates.CamMoveTo (MasterPos, MasterRot);
					}
					if (MainSpeakIndex == 17) {
						BishopLookBack = true;
						pStates.CamMoveTo (PriestPos,PriestRot);
					}
				}
				// 玩家可以回話的時候
				if(MainSpeakIndex==0 || MainSpeakIndex == 31 || MainSpeakIndex == 43 || MainSpeakIndex == 44 || MainSpeakIndex == 46 || MainSpeakIndex == 48)
				{
					isSpeak = false;
					isPlayerAns = true;//顯示玩家與NPC對話
				}
				if(MainSpeakIndex==16)
				{
					// 惡魔生出來啦
					Vector3 DemonPos = new Vector3 (262.53f, 24.545f, 314.8f);
					darkness = Instantiate(DemonSpecialDark,DemonPos,Quaternion.AngleAxis(0,Vector3.up));
					pStates.CamMoveTo (BishopPos, Quaternion.AngleAxis(0,Vector3.up));
					pStates.ZoomTo (DemonCamPos, .1f);
				}
				if (MainSpeakIndex == 16) {
					// Starts the demon's rise in Update.
					DemonRise = true;
				}
				if(MainSpeakIndex == 38)
				{
					// 惡魔又不見了
					Vector3 DemonPos = new Vector3 (262.53f, 24.545f, 314.8f);
					darkness = Instantiate(DemonSpecialDark,DemonPos,Quaternion.AngleAxis (0, Vector3.up));
				}
				if(MainSpeakIndex == 40)
				{
					pStates.LookReturn ();
					Demon.SetActive (false);
					Destroy (darkness);
				}
				// 木偶怕，我教那個逃啦!
				if(MainSpeakIndex==20)
				{
					// 祭司逃跑
					MasterRun = true;
					// 祭司逃跑聲音
					mAudi.Play();
					pStates.CamMoveTo (MasterPos, MasterRot);
				}
				if(MainSpeakIndex == 24)
				{

					// The bishop begins running along BishopRunPoint. He stops turning toward the
					// demon so the camera can return to normal.
					BishopRun = true;
					// 教主摔倒後能看著他
					BishopLookBack = false;
					pStates.ZoomBack ();
					pStates.CamMoveBack ();
				}
				// 木偶走近男女主
				if(MainSpeakIndex==30)
				{
					isSpeak = false;
					DemonLookPlayer = true;//惡魔看著玩家
				}
				// 男女主止步地面
				if(MainSpeakIndex==36)
				{
					Justice.GetComponent<ThreeMusketeers> ().Sound (3);//木偶救命
					NoHeart.GetComponent<ThreeMusketeers> ().Sound (3);//木偶救命
					TheTwoRun = false;//他們止步不前
				}
				// 聖劍出現
				if(MainSpeakIndex == 40)
				{
					Sword.SetActive (true);
				}
				//廢物返回
				if(MainSpeakIndex == 49)
				{
					// From here Update stops the z 297.15 push-back, and TheThree and BRunAway
					// switch to the chase.
					ChasingJustice = true;
				}
				if (MainSpeakIndex == 49) {
					Justice.GetComponent<ThreeMusketeers> ().Sound (1);
				}
				// 廢物返回的拉姆西有說話XDDD
				if (MainSpeakIndex == 50) {
					Idiot.GetComponent<ThreeMusketeers> ().Sound (0);
				}
				if (MainSpeakIndex == 51) {
					NoHeart.GetComponent<ThreeMusketeers> ().Sound (0);
				}
				// 木偶都會回去了,你要過來謝謝他們啦
				if(MainSpeakIndex == 52)
				{
					isSpeak = false;
					// Marks clue 9 as done once the last scripted line finishes.
					pStates.Clues [9] = 1;
				}
				// 不論如何我是會說下一段的
				MainSpeakIndex += 1;
				SpeakTime = 0;
				talk = string.Empty;//清除字串內容
			}
		}
	}//SpeakSet

	// 教堂旁邊少女的祈禱 繁體中文真好玩
	void SpeakChanel2()
	{
		// 如果說話index不在台詞範圍內，中斷說話
		if (WhisperIndex < Whisper.Length) {
			// 祭司禱告自動播完時間
			CH2Time += Time.deltaTime;
			talkCh2 = Whisper [WhisperIndex];
			// Here longer lines get 2 seconds and shorter ones 3, the reverse of the main channel.
			if (talkCh2.Length >= 7) {
				talkSpeed2 = 2;//當文字內容較多就2秒
			} else {
				talkSpeed2 = 3;//否則三秒  祈禱勒 
			}
			// 祭司發現怪怪的
			if (WhisperIndex == 5) {
				State = 1;//祭司們逃跑
				if(!p1Audi.isPlaying)
				{
					p1Audi.Play ();
				}
				if(!p2Audi.isPlaying)
				{
					p2Audi.Play ();
				}
				// Drops the position freeze set in OnTriggerEnter, leaving only rotation frozen,
				// so the player can be moved again.
				player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;

				player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
			}

			// 當關鍵字落下時，主角後台切換對話的鏡頭
			if (CH2Time >= talkSpeed2) {
				if (WhisperIndex == 1) {
					pStates.CamMoveTo (BishopPos, Quaternion.AngleAxis (0,Vector3.up));
				}
				if (WhisperIndex != 0 && WhisperIndex != 2 && WhisperIndex != 3 && WhisperIndex != 9 && WhisperIndex != 10) {
					Chanel2 = false;
				}
				if (WhisperIndex == 11) {
					// Whisper[11] ending hands control back to the main channel and turns the view
					// to the demon.
					isSpeak = true;
					pStates.LookTo (Demon.transform.position);
				}

				// 說話index列表+1
				WhisperIndex += 1;
				CH2Time = 0;
				talkCh2 = string.Empty;//清除字串內容
			}
		}
	}//SpeakChanel2


	/// <summary>
	/// Has no bounds check of its own. It starts at 6 from SpeakSet and switches off after index 8,
	/// so it shows Whisper 6 to 8.
	/// </summary>
	void SpeakChanel3()
	{
		// 祭司禱告自動播完時間
		CH3Time += Time.deltaTime;
		talkCh3 = Whisper [ch3Index];
		if (talkCh3.Length >= 7) {
			talkSpeed3 = 2;//當文字內容較多就2秒
		} else {
			talkSpeed3 = 3;//否則三秒  祈禱勒 
		}
		// 當關鍵字落下時，主角後台切換對話的鏡頭
		if (CH3Time >= talkSpeed3) {
			if(ch3Index == 8)
			{	
				Chanel3 = false;
			}
			// 說話index列表+1
			ch3Index += 1;
			CH3Time = 0;
			talkCh3 = string.Empty;//清除字串內容
		}
	}

	// 祭司逃跑路徑的動態
	void PRunAway()
	{
		// When Priest2 reaches a waypoint it moves on to the next. At the last waypoint both
		// priests are hidden and stay there.
		if (Vector3.Distance (Priest2.transform.position, RunPoint [RunPointIndex].position) < 0.1f) {
			// 是否為最後一個位置
			if (RunPointIndex < RunPoint.Length - 1) {
				RunPointIndex += 1;//逃跑目的地換下一個
			} else {
				Priest2.SetActive (false);
				Priest1.SetActive (false);//祭司不見了
			}
		}
		// 當RunPointIndex==6,祭司聲音逐漸消失
		if(RunPointIndex==6)
		{
			p1Audi.Stop ();
			p2Audi.Stop ();
		}
		// 當RunPointIndex==3，門
		if(RunPointIndex==3)
		{
			// 往教堂房間的門不見惹
			DoorState = 2;
		}
		Vector3 targetPos = RunPoint [RunPointIndex].position;// 祭司要逃跑到的地方
		Vector3 p1ToP2 = Priest2.transform.position - Priest1.transform.position;		//p1 into p2   P1指向P2的方向
		Vector3 p2ToP3 = targetPos - Priest2.transform.position;		//p2 into p3	P2指向P3的方向

		// Priest1's speed is the gap to Priest2 measured along Priest1's facing. Example: 3 units
		// behind gives speed 3, so the follower speeds up the further it lags.
		float speed1 = Vector3.Project(p1ToP2, Priest1.transform.forward).magnitude;
		float speed2 = 2;

		Priest2.transform.rotation = Quaternion.Slerp (Priest2.transform.rotation, Quaternion.LookRotation (p2ToP3), 0.2f);
		Priest2.transform.position = Vector3.MoveTowards (Priest2.transform.position, targetPos, speed2 * Time.deltaTime);


		Priest2.GetComponent<Animator> ().SetFloat ("Speed", speed2,0.1f,Time.deltaTime);

		// 直接口述上面的動態
		// 距離大於1的時候再讓祭司1號追逐祭司2號
		// 跟我跑的就是祭司2號，祭司1號的位置是根據2號去追尋的
		if (Vector3.Distance (Priest2.transform.position, Priest1.transform.position) > 1) {
			Priest1.transform.rotation = Quaternion.Slerp (Priest1.transform.rotation, Quaternion.LookRotation (p1ToP2), 0.2f);
			Priest1.transform.position = Vector3.MoveTowards (Priest1.transform.position, Priest2.transform.position, speed1 * Time.deltaTime);
		}

		Priest1.GetComponent<Animator> ().SetFloat ("Speed", speed1,0.1f,Time.deltaTime);


	}//PRunAway

	// 祭司 愚比S 嚇死惹
	void MRunAway()
	{
		// Same waypoint walk as PRunAway but for Master alone. Its sound stops at waypoint 5.
		if (Vector3.Distance (Master.transform.position, MasterRunPoint [MasterIndex].position) < 0.1f) {
			// 是否為最後一個位置
			if (MasterIndex < MasterRunPoint.Length - 1) {
				MasterIndex += 1;//逃跑目的地換下一個
			} else {
				Master.SetActive (false);//愚比S不見了
			}
		}
		if(MasterIndex==5)
		{
			mAudi.Stop ();
		}
		MSpeed = 2;
		Master.transform.rotation = Quaternion.Slerp (Master.transform.rotation,
			Quaternion.LookRotation (MasterRunPoint [MasterIndex].position - Master.transform.position), 0.3f);
		Master.transform.position = Vector3.MoveTowards (Master.transform.position,
			MasterRunPoint [MasterIndex].position, MSpeed * Time.deltaTime);

		Master.GetComponent<Animator> ().SetFloat ("Speed", MSpeed,0.1f,Time.deltaTime);
	}

	// 教主 隔三 嚇死惹
	void BRunAway()
	{
		if (!ChasingJustice) {
			if (Vector3.Distance (Bishop.transform.position, BishopRunPoint [BishopIndex].position) < 0.1f) {
				// On the way back the index drops while above 3. At 3 the main channel resumes,
				// the bishop stops, and the index drops to 2.
				if (MainSpeakIndex >= 41) {
					// 是否為最後一個位置
					if (BishopIndex > 3) {
						BishopIndex -= 1;
					}
				else if (BishopIndex == 3) {
							isSpeak = true;
							BSpeed = 0;
							BishopIndex -= 1;
					}
				} else if (BishopIndex < BishopRunPoint.Length - 1) {
					BishopIndex += 1;//逃跑目的地換下一個
				}
			}
			Vector3 bToBR = BishopRunPoint [BishopIndex].position - Bishop.transform.position;
			// At waypoint 2 on the way back he faces the player instead of the waypoint.
			if (MainSpeakIndex >= 41 && BishopIndex == 2) {
				bToBR = player.transform.position - Bishop.transform.position;
			}
			bToBR.y = 0;
			// BSpeed is set to 2 only on the outward path. On the way back it keeps its last value
			// until zeroed at index 3. Waypoint 4 gives door state 3 going out and 4 coming back.
			if (MainSpeakIndex >= 41) {
				if (BishopIndex == 4) {
					DoorState = 4;
				}
			} else {
				BSpeed = 2;
				if (BishopIndex == 4) {
					DoorState = 3;
				}
			}
			Bishop.transform.rotation = Quaternion.Slerp (Bishop.transform.rotation,
				Quaternion.LookRotation (bToBR), 0.3f);
			Bishop.transform.position = Vector3.MoveTowards (Bishop.transform.position,
				BishopRunPoint [BishopIndex].position, BSpeed * Time.deltaTime);
		} else {
			Vector3 bToBR = Justice.transform.position - Bishop.transform.position;
			bToBR.y = 0;
			// Chase speed equals the distance to Justice along the bishop's facing, and he stops
			// within 0.5 units.
			BSpeed = Vector3.Project (bToBR, Bishop.transform.forward).magnitude;
			if (Vector3.Distance (Justice.transform.position, Bishop.transform.position) >= .5f) {
				Bishop.transform.rotation = Quaternion.Slerp (Bishop.transform.rotation,
					Quaternion.LookRotation (bToBR), 0.3f);
				Bishop.transform.position = Vector3.MoveTowards (Bishop.transform.position,
					Justice.transform.position, BSpeed * Time.deltaTime);
			}
		}
	}

	// The two musketeersssssssss
	void TheThree()
	{
		// 男女主位置
		Vector3 targetPos = RunPoint [3].position - new Vector3(0,0,1);
		// 兩木偶後退閃開

		if (TheTwoRun) {
			Vector3 JtoT = targetPos - Justice.transform.position;
			Vector3 NtoT = (targetPos-new Vector3(1,0,0)) - NoHeart.transform.position;
			JtoT.y = 0;
			NtoT.y = 0;
			JSpeed = 2;
			NSpeed = 2;
			Justice.transform.rotation = Quaternion.Slerp (Justice.transform.rotation, 
				Quaternion.LookRotation (JtoT), 0.5f);
			NoHeart.transform.rotation = Quaternion.Slerp (NoHeart.transform.rotation, 
				Quaternion.LookRotation (NtoT), 0.5f);
			Justice.transform.position = Vector3.MoveTowards (Justice.transform.position, targetPos, 
				JSpeed * Time.deltaTime);
			NoHeart.transform.position = Vector3.MoveTowards (NoHeart.transform.position, targetPos -new Vector3(1,0,0),  
				NSpeed * Time.deltaTime);
		}
		// 逃跑後可能會被追殺
		else if (ChasingJustice) {
			JSpeed = 1.8f;
			NSpeed = 1.8f;
			ISpeed = 1.8f;
			if (Vector3.Distance (Justice.transform.position, JusticeRun [JusticeRunIndex].position) < 0.5f) {
				// 是否為最後一個位置
				if (JusticeRunIndex < JusticeRun.Length - 1) {
					JusticeRunIndex += 1;//逃跑目的地換下一個
				} else {
					// After the last waypoint Justice heads back to index 3.
					JusticeRunIndex = 3;
					// 會原地踏步
				}
			}
			Justice.transform.rotation = Quaternion.Slerp (Justice.transform.rotation, 
				Quaternion.LookRotation (JusticeRun [JusticeRunIndex].position - Justice.transform.position), 0.1f);
			Justice.transform.position = Vector3.MoveTowards (Justice.transform.position, 
				JusticeRun [JusticeRunIndex].position, JSpeed * Time.deltaTime);

			if (Vector3.Distance (Bishop.transform.position, Idiot.transform.position) >= 1f) {
				Idiot.transform.rotation = Quaternion.Slerp (Idiot.transform.rotation, 
					Quaternion.LookRotation (Bishop.transform.position - Idiot.transform.position), 0.1f);
				Idiot.transform.position = Vector3.MoveTowards (Idiot.transform.position, Bishop.transform.position, ISpeed * Time.deltaTime);
			}
			if (Vector3.Distance (NoHeart.transform.position, Idiot.transform.position) >= 1f) {
				NoHeart.transform.rotation = Quaternion.Slerp (NoHeart.transform.rotation, 
					Quaternion.LookRotation (Idiot.transform.position - NoHeart.transform.position), 0.1f);
				NoHeart.transform.position = Vector3.MoveTowards (NoHeart.transform.position, Idiot.transform.position, NSpeed * Time.deltaTime);
			}
		} else {
			Vector3 JtoBishop = Bishop.transform.position - Justice.transform.position;
			Vector3 NtoBishop = Bishop.transform.position - NoHeart.transform.position;
			Vector3 ItoBishop = Bishop.transform.position - Idiot.transform.position;
			JtoBishop.y = 0;
			NtoBishop.y = 0;
			ItoBishop.y = 0;
			if (MainSpeakIndex == 27 || MainSpeakIndex == 28 || MainSpeakIndex == 29) {
				Justice.transform.rotation = Quaternion.Slerp (Justice.transform.rotation, 
					Quaternion.LookRotation (NoHeart.transform.position - Justice.transform.position), 0.1f);
				NoHeart.transform.rotation = Quaternion.Slerp (NoHeart.transform.rotation, 
					Quaternion.LookRotation (Justice.transform.position - NoHeart.transform.position), 0.1f);

			}
			else if (MainSpeakIndex >= 35 && MainSpeakIndex <= 50) {
				// 木偶們看著惡魔
				targetPos = Demon.transform.position;
				JtoBishop = targetPos - Justice.transform.position;
				NtoBishop = targetPos - NoHeart.transform.position;
				ItoBishop = targetPos - Idiot.transform.position;
				JtoBishop.y = 0;
				NtoBishop.y = 0;
				ItoBishop.y = 0;
				Justice.transform.rotation = Quaternion.Slerp (Justice.transform.rotation, 
					Quaternion.LookRotation (JtoBishop), 0.1f);
				NoHeart.transform.rotation = Quaternion.Slerp (NoHeart.transform.rotation, 
					Quaternion.LookRotation (NtoBishop), 0.1f);
				Idiot.transform.rotation = Quaternion.Slerp (NoHeart.transform.rotation, 
					Quaternion.LookRotation (ItoBishop), 0.1f);
				if (Vector3.Distance (Justice.transform.position, targetPos) > 15) {
					JSpeed = 1;
					Justice.transform.position = Vector3.MoveTowards (Justice.transform.position, 
						targetPos, JSpeed * Time.deltaTime);
				} else {
					JSpeed = 0;
				}
				if (Vector3.Distance (NoHeart.transform.position, targetPos) > 15) {
					NSpeed = 1;
					NoHeart.transform.position = Vector3.MoveTowards (NoHeart.transform.position, 
						targetPos, NSpeed * Time.deltaTime);
				} else {
					NSpeed = 0;
				}
				if (Vector3.Distance (Idiot.transform.position, targetPos) > 15) {
					ISpeed = 1;
					Idiot.transform.position = Vector3.MoveTowards (Idiot.transform.position, 
						targetPos, ISpeed * Time.deltaTime);
				} else {
					ISpeed = 0;
				}
			} 
			else {
				Justice.transform.rotation = Quaternion.Slerp (Justice.transform.rotation, 
					Quaternion.LookRotation (JtoBishop), 0.1f);
				NoHeart.transform.rotation = Quaternion.Slerp (NoHeart.transform.rotation, 
					Quaternion.LookRotation (NtoBishop), 0.1f);

				
			}
			// Always set after the branches above, so Idiot ends up facing ItoBishop's direction.
			Idiot.transform.rotation = Quaternion.Slerp (Idiot.transform.rotation, 
				Quaternion.LookRotation (ItoBishop), 0.1f);
			//碰到遊蕩木偶
			if (Lost!=null) {
				LSpeed = 0;
				Vector3 LtoBishop = Bishop.transform.position - Lost.transform.position;
				LtoBishop.y = 0;
				Lost.transform.rotation = Quaternion.Slerp (Lost.transform.rotation, 
					Quaternion.LookRotation (LtoBishop), 0.1f);
			}
		}
		// The mummy animators get whatever speeds this frame's branch left, damped over 0.1
		// seconds.
		Justice.GetComponent<Animator> ().SetFloat (hash.SpeedFloat, JSpeed, 0.1f, Time.deltaTime);
		NoHeart.GetComponent<Animator> ().SetFloat (hash.SpeedFloat, NSpeed, 0.1f, Time.deltaTime);
		Idiot.GetComponent<Animator> ().SetFloat (hash.SpeedFloat, ISpeed, 0.1f, Time.deltaTime);
		if (Lost != null) {
			Lost.GetComponent<Animator> ().SetFloat ("Speed", LSpeed, 0.1f, Time.deltaTime);
		}
	}

	// 玩家第一次碰到時開始劇情
	void OnTriggerEnter(Collider hit)
	{
		// Starts the scene only once. The player is frozen in position and rotation until
		// Whisper[5] releases them.
		if (hit.tag == "Player" && isTrigger == 0) {
			player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY 
				| RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
			isTrigger = 1;
			isSpeak = true;
			// 2016.10.28新增男主無法攻擊
			pStates.TriggerState = 12;
			// 條件不理為何教主會不見
			pStates.LookTo (BishopPos);

			// Fewer than 3 clues picks the first answer set, otherwise the second.
			if (pStates.CluseCount < 3) {
				PlayerSpeak = PlayerSpeak1;
			} else {
				PlayerSpeak = PlayerSpeak2;
			}
		}
	}

	/// <summary>
	/// Main lines go in a bottom box, channel 2 near the top, and channel 3 at the very top.
	/// </summary>
	void OnGUI() 
	{
		// 設置三個視窗大小一個給主角說話，一個給Chanel2的，一個給Chanel3的
		Rect boxPos = new Rect ((Screen.width / 3f), Screen.height * 0.90f, 500, 50);
		Rect boxPos1 = new Rect (Screen.width / 3f, 70, 500, 50);
		Rect boxPos2 = new Rect((Screen.width/3f),10,500,50);
		if (isSpeak) {

			// 顯示主角說的對話28,29,41
			if (MainSpeakIndex == 28 || MainSpeakIndex ==29 || MainSpeakIndex == 41 || MainSpeakIndex >= 51) {
				GUISet.DrawBox (boxPos2, Color.white, talk);
			} else {
				GUISet.DrawBox (boxPos, Color.white, talk);
			}
		}
		// 顯示教堂上方少女的話
		if (Chanel2) {
			GUISet.DrawBox (boxPos1, Color.white, talkCh2);
		}
		if (Chanel3) {
			GUISet.DrawBox (boxPos2, Color.white, talkCh3);
		}
		// 教主射線發現主角，對主角敵意開啟
		if (State == 3) {
			GUISet.DrawBox (boxPos, Color.white, "惡魔的同夥!滾開!");

		}

		// 玩家選相對應答案，並接到主角的對話框
		Rect boxPosAns = new Rect((Screen.width*3/7f), Screen.height*0.4f,300,40);
		// Both answer arrays have six entries, so this bound holds for whichever set was picked.
		// Each click uses one answer and resumes the main channel.
		if (isPlayerAns && PlayerSpeakIndex < PlayerSpeak1.Length) {
			if (GUISet.DrawButton (boxPosAns, PlayerSpeak [PlayerSpeakIndex])) {
				PlayerSpeakIndex += 1;
				isPlayerAns = false;
				isSpeak = true;
			}

		}
	}//  Void OnGUI
}
