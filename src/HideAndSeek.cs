/*
 * Runs a hide-and-seek scene with three characters. The first player entry freezes them and plays
 * the MainSpeak opening one line at a time, with camera cuts and a button answer midway, then sets
 * them running. After the opening, whichever DaddyMummy reports isCaught gets its light on, stops,
 * and plays its own lines before it is deactivated. Update advances the dialogue, and OnGUI draws
 * the current line and the answer button. Every sequence shares SpeakTime and talk, so only one
 * advances at a time.
 */
using UnityEngine;
using UnityEngine.UI;

public class HideAndSeek : MonoBehaviour {

    /// <summary>
    /// Each of the three needs a DaddyMummy component and a child Light. Yii and Yuan also need an
    /// AudioSource, which plays when the player answers.
    /// </summary>
    public GameObject Daddy;
    public GameObject Yii;
    public GameObject Yuan;
    
    private Light DaddyLight;
    private Light YiiLight;
    private Light YuanLight;

    private DaddyMummy DaddyScript;
    private DaddyMummy YiiScript;
    private DaddyMummy YuanScript;

    /// <summary>
    /// Set when a character should flee and cleared when it is caught.
    /// </summary>
    public bool DaddyRun;
    public bool YiiRun;
    public bool YuanRun;

    GameObject player;

    PlayerStates pState;

    string[] MainSpeak = new string[] { "!!!!!!!!",
        "哈哈: 這是誰??我們好久沒訪客了","洋洋: 挖啊啊啊啊新玩具!","阿義: 老二，哥哥跟你說過不可以拿來路不明的東西","阿義: 你是誰??快說!!不然我要叫了!!","RRRRRRRRR!!!!","哈哈: 他一定是誘拐犯，兒子們~快走!","哈哈: 不要回頭，這裡交給我!","哈哈: 不用擔心我，記住我永遠愛你們!","阿義: 挖啊啊啊啊啊大變態!!不要靠近我們!!!我寧死不屈的!!!","洋洋: 挖啊啊啊啊啊捉迷藏~~~!你當鬼!"};
   
    string[] DaddySpeak = new string[] { "哈哈: 哼~!居然欺負老人家，你看我的一頭白髮","哈哈: 嗯...?不對，我沒有頭髮","哈哈: 不!!!!我曾經有著一頭茂密的黑髮!!!!","哈哈:　我仔細算過!!!!我有過2根毛的!!","哈哈: 既然被你抓到了，我就告訴你這個祕密吧","哈哈: 很開心吧哈哈哈!","(恭喜你!你和哈哈成為忘年之交)"};
    string[] YiiSpeak = new string[] { "阿義: 呼呼呼~討厭~被你抓到了~","阿義:你想要對我做什麼～？","阿義: 既然這樣我只好答應你了~","阿義: 我有存了9塊私房錢，我們私奔吧!","(恭喜你!你成功吸引阿義)" };
    string[] YuanSpeak = new string[] { "洋洋: 挖阿~!你跑得好快啊!!!","洋洋: 好厲害!決定了，你就是我的第4號玩具","洋洋: 以後要再陪我玩捉迷藏喔!!","(恭喜你!你成為洋洋的第4號玩具)" };

    /// <summary>
    /// The line OnGUI currently shows; it is emptied between lines.
    /// </summary>
    private string talk;

    /// <summary>
    /// Latches on the first player entry and is not cleared in this class, so the opening plays
    /// once.
    /// </summary>
    public bool isTrigger;

    /// <summary>
    /// isSpeak both drives SpeakSet during the opening and makes OnGUI show the box. isPlayerAns
    /// shows the answer button instead.
    /// </summary>
    private bool isSpeak;

    private bool isPlayerAns;

    /// <summary>
    /// True while a caught character's lines are playing.
    /// </summary>
    public bool isTouched;
   
    private Vector3 YuanFront;

    /// <summary>
    /// Each sequence keeps its own index. Once an index passes the end of its array, the matching
    /// SpeakSet does nothing.
    /// </summary>
    private int MainSpeakIndex;
    private int Daddyindex;
    private int YiiIndex;
    private int YuanIndex;

    /// <summary>
    /// SpeakTime counts seconds on the current line. talkSpead is how long that line stays up: 2 s
    /// for 7 characters or fewer, otherwise 3 s.
    /// </summary>
    private float SpeakTime;
    private float talkSpead;

    private GUISetting guiSet;

    /// <summary>
    /// Components are looked up once. Daddy, Yii and Yuan must be assigned, and the player must
    /// have GUISetting and PlayerStates.
    /// </summary>
    void Start ()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        guiSet = player.GetComponent<GUISetting>();


        DaddyLight = Daddy.GetComponentInChildren<Light>();
        YiiLight = Yii.GetComponentInChildren<Light>();
        YuanLight = Yuan.GetComponentInChildren<Light>();

        DaddyScript = Daddy.GetComponent<DaddyMummy>();
        YiiScript = Yii.GetComponent<DaddyMummy>();
        YuanScript = Yuan.GetComponent<DaddyMummy>();

        pState = player.GetComponent<PlayerStates>();
    }


    void Update()
    {
        if (isTrigger)
        {
            // During the answer pause isSpeak is false, so the opening holds at index 5 until the
            // button sets it again; the early return below keeps catches waiting too.
            if (isSpeak)
            {
                SpeakSet();
            }

            // A catch waits until the opening is over, as both use SpeakTime and talk.
            if (MainSpeakIndex < MainSpeak.Length) return;
            // The checks run in order Daddy, Yii, Yuan and only one runs per frame, so a later
            // catch waits until the earlier one clears its flag. A branch runs every frame while
            // its character is caught: it repeats the camera move and light, and its SpeakSet call
            // advances the line.
            if (DaddyScript.isCaught)
            {
                isTouched = true;
                isSpeak = true;
                pState.CamMoveTo(DaddyLight.transform.position, Quaternion.LookRotation(Daddy.transform.position - player.transform.position));
                DaddyLight.enabled = true;
                DaddyRun = false;
                DaddyScript.speed = 0;
                DaddySpeakSet();                
            }



            else if (YiiScript.isCaught)
            {
                isTouched = true;
                isSpeak = true;
                YiiLight.enabled = true;
                YiiRun = false;
                YiiScript.speed = 0;
                pState.CamMoveTo(YiiLight.transform.position, Quaternion.LookRotation(Yii.transform.position - player.transform.position));
                YiiSpeakSet();
            }

            else if (YuanScript.isCaught)
            {
                isTouched = true;
                isSpeak = true;
                YuanLight.enabled = true;
                YuanRun = false;
                YuanScript.speed = 0;
                pState.CamMoveTo(YuanLight.transform.position, Quaternion.LookRotation(Yuan.transform.position - player.transform.position));
                YuanSpeakSet();
            }
        }
    }

    /// <summary>
    /// Steps keyed only by MainSpeakIndex run every frame while that line is up. Steps inside the
    /// SpeakTime check run once, as the line ends.
    /// </summary>
    void SpeakSet()
    {
        if (MainSpeakIndex < MainSpeak.Length)
        {
            if (MainSpeakIndex == 0)
            {
                pState.LookTo(Daddy.transform.position);
            }
            if (MainSpeakIndex == 1)
            {
                pState.CamMoveTo(DaddyLight.transform.position, Quaternion.LookRotation(Daddy.transform.position - player.transform.position));
            }
            if (MainSpeakIndex == 2)
            {
                YuanScript.speed = 2;   
                pState.CamMoveTo(YuanLight.transform.position, Quaternion.LookRotation(Yuan.transform.position - player.transform.position));
            }
            if (MainSpeakIndex == 3)
            {
                pState.CamMoveTo(YiiLight.transform.position, Quaternion.LookRotation(Yii.transform.position - player.transform.position));                
            }
            // At 5 all three freak out. At 6 Daddy calms and stops, while the other two stay
            // agitated until their lines to run.
            if (MainSpeakIndex == 5)
            {
                DaddyScript.FreekOut = true;
                YiiScript.FreekOut = true;
                YuanScript.FreekOut = true;
            }
            if (MainSpeakIndex == 6)
            {
                DaddyScript.FreekOut = false;
                DaddyScript.speed = 0;
            }

            SpeakTime += Time.deltaTime;
            talk = MainSpeak[MainSpeakIndex];

            // "!!!!!!!!" has 8 characters, so it stays up 3 seconds; a line of 7 characters or
            // fewer stays 2.
            if (talk.Length <= 7)
            {
                talkSpead = 2;
            }
            else
            {
                talkSpead = 3;
            }

            // SpeakTime restarts at 0 for each line, so any time overshooting talkSpead in the
            // last frame is dropped.
            if (SpeakTime >= talkSpead)
            {
                if (MainSpeakIndex == 2)
                {
                    YuanScript.speed = 0;  
                }
                if (MainSpeakIndex == 4)
                {
                    isSpeak = false;
                    isPlayerAns = true;                  
                    pState.CamMoveBack();
                    pState.LookTo(new Vector3(370, 7.61f, 320.6f));
                }

                if (MainSpeakIndex == 8)
                {
                    YiiScript.FreekOut = false;                    
                    YiiRun = true;
                }

                if (MainSpeakIndex == 9)
                {
                    YuanScript.FreekOut = false;
                    YuanRun = true;                    
                }
                // With 11 lines this is index 10. Daddy starts running, the view is released and
                // the opening ends, so from the next Update on, catches are handled.
                if (MainSpeakIndex == MainSpeak.Length - 1)
                {
                    DaddyRun = true;
                    pState.LookReturn();
                    isSpeak = false;
                }
                talk = string.Empty;
                MainSpeakIndex++;
                SpeakTime = 0;
            }
        }
    }

    /// <summary>
    /// Times each line the same way as the opening. On the last line it hides Daddy, returns the
    /// camera, and clears isCaught and isTouched so Update stops calling it. Daddyindex then equals
    /// the length, so a later catch makes this do nothing.
    /// </summary>
    void DaddySpeakSet()
    {
        if(Daddyindex < DaddySpeak.Length)
        {            
            SpeakTime += Time.deltaTime;
            talk = DaddySpeak[Daddyindex];

            if (talk.Length <= 7)
            {
                talkSpead = 2;
            }
            else
            {
                talkSpead = 3;
            }

            if (SpeakTime >= talkSpead)
            {
                if(Daddyindex == DaddySpeak.Length - 1)
                {
                    Daddy.SetActive(false);
                    pState.CamMoveBack();
                    isSpeak = false;
                    DaddyScript.isCaught = false;
                    isTouched = false;
                }
                talk = string.Empty;
                Daddyindex++;
                SpeakTime = 0;
            }
        }
    }

    /// <summary>
    /// Same flow as DaddySpeakSet, for Yii and YiiSpeak.
    /// </summary>
    void YiiSpeakSet()
    {
        if (YiiIndex < YiiSpeak.Length)
        {

            SpeakTime += Time.deltaTime;
            talk = YiiSpeak[YiiIndex];

            if (talk.Length <= 7)
            {
                talkSpead = 2;
            }
            else
            {
                talkSpead = 3;
            }

            if (SpeakTime >= talkSpead)
            {
                if (YiiIndex == YiiSpeak.Length - 1)
                {
                    Yii.SetActive(false);
                    pState.CamMoveBack();
                    isSpeak = false;
                    YiiScript.isCaught = false;
                    isTouched = false;
                }
                talk = string.Empty;
                YiiIndex++;
                SpeakTime = 0;
            }
        }
    }

    /// <summary>
    /// Same flow as DaddySpeakSet, for Yuan and YuanSpeak.
    /// </summary>
    void YuanSpeakSet()
    {
        if (YuanIndex < YuanSpeak.Length)
        {


            SpeakTime += Time.deltaTime;
            talk = YuanSpeak[YuanIndex];

            if (talk.Length <= 7)
            {
                talkSpead = 2;
            }
            else
            {
                talkSpead = 3;
            }

            if (SpeakTime >= talkSpead)
            {
                if (YuanIndex == YuanSpeak.Length - 1)
                {
                    Yuan.SetActive(false);
                    pState.CamMoveBack();
                    isSpeak = false;
                    YuanScript.isCaught = false;
                    isTouched = false;
                }
                talk = string.Empty;
                YuanIndex++;
                SpeakTime = 0;
            }
        }
    }

    /// <summary>
    /// Only the first player entry counts. All three are stopped until the opening gives them speed
    /// again.
    /// </summary>
    void OnTriggerEnter(Collider hit)
    {
        if(hit.tag == "Player" && !isTrigger)
        {
            isSpeak = true;
            isTrigger = true;
            DaddyScript.speed = 0;
            YiiScript.speed = 0;
            YuanScript.speed = 0;
        }
    }


    private void OnGUI()
    {
        // On a 1920x1080 screen, SpeakBox is a 500x50 box at (640, 972) and ButtonBox is a 300x40
        // box at about (823, 432).
        Rect SpeakBox = new Rect(Screen.width * (1f / 3), Screen.height * 0.9f, 500, 50);
        Rect SpeakBoxYuan = new Rect(Screen.width * (1f / 3),10, 500, 50);
        Rect ButtonBox = new Rect(Screen.width * (3f / 7), Screen.height * (2f / 5), 300, 40);

        if(isSpeak)
        {            
            guiSet.DrawBox(SpeakBox, Color.white, talk);            
        }

        
        if(isPlayerAns)
        {
            if(guiSet.DrawButton(ButtonBox,"呃......"))
            {
                Yii.GetComponent<AudioSource>().Play();
                Yuan.GetComponent<AudioSource>().Play();
                isSpeak = true;
                isPlayerAns = false;
            }            
        }
        
    }
}
