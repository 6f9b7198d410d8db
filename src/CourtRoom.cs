/*
 * Runs a one-time courtroom cutscene when the player walks into this trigger. Entering freezes the
 * player, and Update then starts SpeakSet every frame; SpeakSet advances the MainSpeak lines on a
 * timer. Meanwhile Update moves the spotlight to each line's speaker, and OnGUI draws the current
 * line and, at one point, the player's single answer button. After the last line, ToRest walks the
 * judge along JudgePath and pulls BadLuck, the guard and the witness after him in a chain. It also
 * lets the victim speak once, then swaps those actors for their rest-room copies and releases the
 * player.
 */
using UnityEngine;
using System.Collections;

public class CourtRoom : MonoBehaviour
{
    GameObject player;
    PlayerStates pState;
    public Color PathColor = Color.red;


    /// <summary>
    /// Set by the first entry and never cleared, so the cutscene plays only once.
    /// </summary>
    bool isTrigger;
    public bool ShowPath;

    //正義哥
    GameObject Justice;
    //咩有心哥
    GameObject NoHeart;
    //阿吼
    GameObject Idiot;
    //證人
    public GameObject Witness;
    Animator WitAnim;
    /// <summary>
    /// Raised by the answer button in OnGUI and lowered by WitnessJump when the arc ends.
    /// </summary>
    bool isJumpOnTable;
    /// <summary>
    /// Jump progress, from 0 at WitPath[0] to 1 at WitPath[1]; it only grows, so the jump plays
    /// once.
    /// </summary>
    float fraction;
    public Transform[] WitPath;

    //法官
    public GameObject Judge;
    //休息室法官
    public GameObject Judge_rest;
    Animator JudgeAnim;
    /// <summary>
    /// Waypoints ToRest walks in order. Heading for index 4 also moves the jurors, heading for
    /// index 6 starts the victim's line, and reaching the last one swaps the actors out.
    /// </summary>
    public Transform[] JudgePath;
    /// <summary>
    /// Waypoint the judge is heading to. It equals JudgePath.Length once the walk is over, which
    /// stops Update from calling ToRest.
    /// </summary>
    int JudgePatIndex;


    bool isJumpDownChair;

    //警衛
    public GameObject Gard;
    //休息室警衛
    public GameObject Gard_rest;
    Animator GardAnim;

    //壞運
    public GameObject BadLuck;
    // 休息室壞運
    public GameObject Bad_rest;
    Animator BadAnim;
    //跟隨
    bool isFollow;


    //聚光燈
    public GameObject[] lights;
    /// <summary>
    /// Spotlight of the current speaker. The switch in Update uses 0 to 8, while 9 and 10 are only
    /// switched as a pair on entry and at the end.
    /// </summary>
    int lightIndex;
    int preLightIndex;
    GUISetting setgui;

    //法官的劊子手對話
    string talk = string.Empty;
    /// <summary>
    /// Script shown one entry at a time; the trailing numbers mark every fifth index, which the
    /// speaker switch in Update and the special cases 26 and 28 in SpeakSet refer to.
    /// </summary>
    string[] MainSpeak = new string[]
    {
        "法官: 人犯小衰，你被指控謀害原告拉仔，你可知罪?",         //0
        "小衰: 庭上，那是個意外",
        "證人: 胡說!我都看到了，你把拉仔推下去!",
        "小衰: 我沒看到他，不小心撞到的...",
        "證人: 你還在下面放鐵鍊，害拉仔卡在上面，變成現在這樣!", //5
        "拉仔: ...呵呵呵呵",
        "證人: 庭上，此人狼子野心，當斬!",
        "小衰: 我真是不小心啊!QQ",
        "而且我根本不知道下面有鐵鍊",
        "證人: 還狡辯!",                                   //10
        "小衰: 我...",
        "法官: 肅靜!",
        "陪審團，你們認為如何?",
        "嗯?陪審團呢?",
        "警衛: 庭上，他們從沒出現過",                           //15
        "法官: 喔，是了",
        "可是這案子不好辦R",
        "自我拉內布一族入迷宮一千三百七十七年以來",
        "從沒發生過這等慘案啊",
        "警衛: 庭上，不如讓這幾個來充當陪審團",                 //20
        "法官: 喔?也行",
        "那你們有什麼看法啊?",
        "正哥: 拉仔好慘!",
        "咩喜: 拉仔好可憐!",
        "阿吼: 拉仔安安!",                                    //25
        "法官: 恩，你們的意見都很有深度呢",
        "那麼你怎麼看呢?外來者",
        "證人: 沒錯!當斬!",
        "小衰: 欸我真的不是故意的阿QQQQQQQQ",
        "法官: 好了，肅靜!",                                  //30
        "我意已決!",
        "人犯小衰，斬!",
        "小衰: QQQQQQQQQ!!!!!!!",
        "法官: 迷宮密碼解開後三日行刑",
        "退堂!",                                            //35
        "警衛: 威~~~~~武~~~~~"                                    
    };
    /// <summary>
    /// Runs from 0 up to MainSpeak.Length, where reaching the length ends the dialogue and starts
    /// ToRest; it holds 37 while the player answers.
    /// </summary>
    int MainSpeakIndex;
    /// <summary>
    /// True while the answer button is up; SpeakSet does not advance the script until OnGUI clears
    /// it.
    /// </summary>
    bool isPlayerAnswer;
    /// <summary>
    /// Gates the spotlight switching in Update and the text box in OnGUI; the victim's line raises
    /// it again.
    /// </summary>
    bool isSpeak;

    //說話速度
    float SpeakTime;
    /// <summary>
    /// SpeakTime sums Time.deltaTime while a line is shown; talkspeed is that line's display time,
    /// 2 seconds for at most seven characters, else 3.
    /// </summary>
    float talkspeed;
    //受害者對話
    int victimTalk;

    /// <summary>
    /// Finds the player and the three jurors by tag; Witness, Judge, Gard and BadLuck must be
    /// assigned in the inspector for their Animators to be found.
    /// </summary>
    void Start()
    {

        player = GameObject.FindGameObjectWithTag("Player");
        pState = player.GetComponent<PlayerStates>();



        Justice = GameObject.FindGameObjectWithTag("JusticeMummy");
        NoHeart = GameObject.FindGameObjectWithTag("NoHeartMummy");
        Idiot = GameObject.FindGameObjectWithTag("IdiotMummy");


        WitAnim = Witness.GetComponent<Animator>();

        JudgeAnim = Judge.GetComponent<Animator>();

        GardAnim = Gard.GetComponent<Animator>();

        BadAnim = BadLuck.GetComponent<Animator>();

        setgui = player.GetComponent<GUISetting>();
    }

    void Update()
    {
        if (isTrigger)
        {
            // A new SpeakSet starts every frame and each waits one second before running its body
            // once, so after the first second about one body runs per frame and SpeakTime grows by
            // roughly a frame's delta each frame.
            StartCoroutine(SpeakSet());
            if (isSpeak)
            {
                // While the first line is up, this places the player and the three jurors under
                // spotlights 8, 5, 6 and 7 at a fixed floor height every frame and keeps the
                // player frozen.
                if (MainSpeakIndex == 0)
                {
                    Vector3 playerSpot = lights[8].transform.position;
                    playerSpot.y = 14.377f;
                    player.transform.position = playerSpot;

                    Vector3 justiceSpot = lights[5].transform.position;
                    justiceSpot.y = 14.377f;
                    Justice.transform.position = justiceSpot;

                    Vector3 noHeartSpot = lights[6].transform.position;
                    noHeartSpot.y = 14.377f;
                    NoHeart.transform.position = noHeartSpot;

                    Vector3 idiotSpot = lights[7].transform.position;
                    idiotSpot.y = 14.377f;
                    Idiot.transform.position = idiotSpot;

                    //禁止移動尛
                    pState.Clues[7] = 1;
                    player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
                }

                // Index 36 has no case, so lightIndex keeps its last value there; 37 is the value
                // held while the answer button waits, and it lights the player's spot 8.
                switch (MainSpeakIndex)
                {
                    case 0:
                    case 11:
                    case 12:
                    case 13:
                    case 15:
                    case 16:
                    case 17:
                    case 18:
                    case 20:
                    case 21:
                    case 25:
                    case 26:
                    case 29:
                    case 30:
                    case 31:
                    case 33:
                    case 34:
                    // 法官角色
                        lightIndex = 0;
                        break;
                    case 1:
                    case 3:
                    case 7:
                    case 8:
                    case 10:
                    case 28:
                    case 32:
                        //小衰
                        lightIndex = 3;
                        break;
                    case 2:
                    case 4:
                    case 6:
                    case 9:
                    case 27:
                    //證人
                        lightIndex = 1;
                        break;
                    case 14:
                    case 19:
                    case 35:
                        //警衛
                        lightIndex = 4;
                        break;
                    case 22:
                        //正哥
                        lightIndex = 5;
                        break;
                    case 23:
                        //咩喜
                        lightIndex = 6;
                        break;
                    case 24:
                        //阿吼
                        lightIndex = 7;
                        break;
                    case 5:

                        //受害者
                        lightIndex = 2;
                        break;
                    case 37:
                        //外來者
                        lightIndex = 8;
                        break;
                }
                lights[lightIndex].GetComponent<Light>().enabled = true;


                // Turning off the previous light only on a change keeps one light on across
                // consecutive lines by the same speaker; for example, index 3 to 4 moves from
                // light 3 to light 1.
                if (lightIndex != preLightIndex)
                {
                    lights[preLightIndex].GetComponent<Light>().enabled = false;
                }
                preLightIndex = lightIndex;
            }
            // True only at index 36, not while the index sits at 37 for the answer, and false
            // again once the judge passes the last waypoint.
            if (MainSpeakIndex == MainSpeak.Length && JudgePatIndex < JudgePath.Length)
            {
                //移動到左邊位置
                ToRest();
            }

            // Never true while the button is up; after the click it runs each frame until
            // WitnessJump lowers the flag.
            if (isJumpOnTable && !isPlayerAnswer)
            {
                WitnessJump();

            }
        }
    }
    /// <summary>
    /// Each frame moves the witness further along the 0.8-second arc onto WitPath[1]. The arc
    /// height 2.96·(f−f²) peaks at 0.74 when f = 0.5.
    /// </summary>
    void WitnessJump()
    {
        //跳上桌子
        //控制速度
        if (fraction < 1)
        {
            // At fraction 0.25 the height is 2.96·(0.25−0.0625) = 0.555 above the straight line
            // between the two points.
            float height = 2.96f * (fraction - fraction * fraction);
            Witness.transform.position = Vector3.Lerp(WitPath[0].position, WitPath[1].position, fraction) + height * Vector3.up;
            // Dividing by 0.8 makes the arc take 0.8 seconds whatever the frame rate.
            fraction += Time.deltaTime / 0.8f;
        }

        if (fraction >= 1)
        {
            WitAnim.SetBool("isAttack", true);
            isJumpOnTable = false;
        }

    }
    IEnumerator SpeakSet()
    {
        
        yield return StartCoroutine(Waiting(1));
        if (MainSpeakIndex < MainSpeak.Length && !isPlayerAnswer)
        {
            talk = MainSpeak[MainSpeakIndex];
            SpeakTime += Time.deltaTime;
            // Index 12 has seven characters and stays 2 seconds, while index 10 has eight and
            // stays 3.
            if (talk.Length <= 7)
            {
                talkspeed = 2;
            }
            else
            {
                talkspeed = 3;
            }

            if (SpeakTime >= talkspeed)
            {
                // After line 26 (the judge asking the player), the index is set to 36 and then
                // incremented to 37, which is past the array, so the player's spotlight (case 37)
                // lights the answer button while the timer pauses. Clicking the button in OnGUI
                // resumes the dialogue at 27.
                if (MainSpeakIndex == 26)
                {
                    isPlayerAnswer = true;
                    MainSpeakIndex = 36;
                    talk = string.Empty;
                }

                if (MainSpeakIndex == 28)
                {
                    WitAnim.SetBool("isAttack", false);
                }
                MainSpeakIndex++;
                SpeakTime = 0;
            }
        }

        // Reached when index 35 advances to 36. The text box closes, the speaker light goes out
        // and lights 9 and 10 come back on. This block repeats on every later step, and the victim
        // block below runs after it.
        if (MainSpeakIndex == MainSpeak.Length)
        {
            talk = string.Empty;
            isSpeak = false;

            lights[lightIndex].GetComponent<Light>().enabled = false;
            lights[9].GetComponent<Light>().enabled = true; //聚光燈劊子手    
            lights[10].GetComponent<Light>().enabled = true;   //聚光燈劊子手

        }

        // ToRest moves victimTalk from 0 to 1 when the judge heads for waypoint 6. It moves to 2
        // here after the line has shown for 3 seconds, since the line is longer than seven
        // characters.
        if (victimTalk == 1)
        {
            isSpeak = true;
            talk = "拉仔: ...沒有人要放我下來嗎?";
            SpeakTime += Time.deltaTime;
            if (talk.Length <= 7)
            {
                talkspeed = 2;
            }
            else
            {
                talkspeed = 3;
            }

            if (SpeakTime >= talkspeed)
            {
                talk = string.Empty;
                SpeakTime = 0;
                victimTalk = 2;
                // Clears the full freeze and then locks only rotation, so physics can move the
                // player again but not rotate it.
                player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
                isSpeak = false;

            }
        }
        yield return null;
    }

    IEnumerator Waiting(float s)
    {
        yield return new WaitForSeconds(s);

    }

    /// <summary>
    /// Called each frame after the script ends, until the waypoint index reaches JudgePath.Length.
    /// It moves the judge toward the current waypoint at 1 unit per second, turning by a 0.1 slerp,
    /// and switches to the next waypoint within 0.2 units.
    /// </summary>
    private void ToRest()
    {
        // The waypoint switches before the move, so on the frame the judge reaches the last
        // waypoint the index becomes JudgePath.Length, no move is made, and the final check swaps
        // the actors in that same frame.
        if (Vector3.Distance(Judge.transform.position, JudgePath[JudgePatIndex].position) < 0.2f)
            if (JudgePatIndex < JudgePath.Length)
            {
                JudgePatIndex++;

            }
        if (victimTalk == 0 && JudgePatIndex == 6)
        {
            victimTalk = 1;

        }
        if (JudgePatIndex < JudgePath.Length)
        {
            Judge.transform.rotation = Quaternion.Slerp(Judge.transform.rotation, Quaternion.LookRotation(JudgePath[JudgePatIndex].position - Judge.transform.position), 0.1f);
            Judge.transform.position = Vector3.MoveTowards(Judge.transform.position, JudgePath[JudgePatIndex].position, 1f * Time.deltaTime);
        }

        JudgeAnim.SetFloat("Speed", 1f, 0.1f, Time.deltaTime);

        // Once the judge passes within 1.25 units of BadLuck, isFollow latches and stays true.
        if (Vector3.Distance(Judge.transform.position, BadLuck.transform.position) < 1.25f)
        {
            isFollow = true;
        }



        // BadLuck trails the judge. The guard trails BadLuck once BadLuck is within 2 units of the
        // judge, and the witness trails the guard once the guard is within 4 units. Each follower
        // stops closing in at 0.8 units.
        if (isFollow)
        {
            
            BadLuck.transform.rotation = Quaternion.Slerp(BadLuck.transform.rotation, Quaternion.LookRotation(Judge.transform.position - BadLuck.transform.position), 0.1f);

            if (Vector3.Distance(BadLuck.transform.position, Judge.transform.position) > 0.8f)
            {
                //移動劊子手
                BadLuck.transform.position = Vector3.MoveTowards(BadLuck.transform.position, Judge.transform.position, 1f * Time.deltaTime);
            }

            BadAnim.SetFloat("Speed", 1f, 0.1f, Time.deltaTime);
            if (Vector3.Distance(BadLuck.transform.position, Judge.transform.position) < 2)
            {
                Gard.transform.rotation = Quaternion.Slerp(Gard.transform.rotation, Quaternion.LookRotation(BadLuck.transform.position - Gard.transform.position), 0.1f);

                if (Vector3.Distance(BadLuck.transform.position, Gard.transform.position) > 0.8f)
                {
                    //移動警衛
                    Gard.transform.position = Vector3.MoveTowards(Gard.transform.position, BadLuck.transform.position, 1f * Time.deltaTime);
                }

                GardAnim.SetFloat("Speed", 1f, 0.1f, Time.deltaTime);
                if (Vector3.Distance(Gard.transform.position, Witness.transform.position) < 4)
                {

                    // Moves the player's trigger state back from the 7 set on entry.
                    pState.TriggerState = 0;

                    Witness.transform.rotation = Quaternion.Slerp(Witness.transform.rotation, Quaternion.LookRotation(Gard.transform.position - Witness.transform.position), 0.1f);
                    if (Vector3.Distance(Gard.transform.position, Witness.transform.position) > 0.8f)
                    {
                        //移動證人
                        Witness.transform.position = Vector3.MoveTowards(Witness.transform.position, Gard.transform.position, 1f * Time.deltaTime);
                    }

                    WitAnim.SetFloat("Speed", 1f, 0.1f, Time.deltaTime);
                }

            }

            // While the judge heads for waypoint 4 and BadLuck is following, the three jurors walk
            // to that waypoint; they stop when the judge moves on to 5.
            if (JudgePatIndex == 4)
            {
                Justice.transform.position = Vector3.MoveTowards(Justice.transform.position, JudgePath[JudgePatIndex].position, 1f * Time.deltaTime);
                NoHeart.transform.position = Vector3.MoveTowards(NoHeart.transform.position, JudgePath[JudgePatIndex].position, 1f * Time.deltaTime);
                Idiot.transform.position = Vector3.MoveTowards(Idiot.transform.position, JudgePath[JudgePatIndex].position, 1f * Time.deltaTime);

                Justice.GetComponent<Animator>().SetFloat("Speed", 1f, 0.1f, Time.deltaTime);
                NoHeart.GetComponent<Animator>().SetFloat("Speed", 1f, 0.1f, Time.deltaTime);
                Idiot.GetComponent<Animator>().SetFloat("Speed", 1f, 0.1f, Time.deltaTime);

                Justice.transform.rotation = Quaternion.Slerp(Justice.transform.rotation, Quaternion.LookRotation(JudgePath[JudgePatIndex].position - Justice.transform.position), 0.1f);
                NoHeart.transform.rotation = Quaternion.Slerp(NoHeart.transform.rotation, Quaternion.LookRotation(JudgePath[JudgePatIndex].position - NoHeart.transform.position), 0.1f);
                Idiot.transform.rotation = Quaternion.Slerp(Idiot.transform.rotation, Quaternion.LookRotation(JudgePath[JudgePatIndex].position - Idiot.transform.position), 0.1f);
            }





        }


        // The last waypoint ends the walk: the courtroom actors are hidden, their rest-room copies
        // shown and the player released through Freezing(0).
        if (Vector3.Distance(JudgePath[JudgePath.Length - 1].position, Judge.transform.position) < 0.2f)
        {
            //刪掉
            Judge.SetActive(false);
            BadLuck.SetActive(false);
            Gard.SetActive(false);
            Witness.SetActive(false);

            //顯示
            Judge_rest.SetActive(true);
            Bad_rest.SetActive(true);
            Gard_rest.SetActive(true);


            pState.Freezing(0);
        }



    }


    /// <summary>
    /// Only the first entry by the Player-tagged collider counts: it freezes the player, turns off
    /// lights 9 and 10, starts the script and sets the trigger state to 7.
    /// </summary>
    void OnTriggerEnter(Collider hit)
    {
        if ((hit.tag == "Player") && (!isTrigger))
        {
            player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;

            lights[9].GetComponent<Light>().enabled = false; //聚光燈劊子手    
            lights[10].GetComponent<Light>().enabled = false;   //聚光燈劊子手

            isTrigger = true;
            isSpeak = true;
            pState.TriggerState = 7;
        }


    }



    void OnGUI()
    {
        Rect BtnRect1 = new Rect(Screen.width * 3f / 7f, Screen.height * 0.4f, 300, 40);
        Rect BoxRect = new Rect(Screen.width * 1f / 3.0f, Screen.height * 0.9f, 500, 50);

        if (isSpeak)
        {
            setgui.DrawBox(BoxRect, Color.white, talk);

            if (isPlayerAnswer)
            {
                if (setgui.DrawButton(BtnRect1, "呃......斬?"))
                {
                    isPlayerAnswer = false;
                    MainSpeakIndex = 27;
                    isJumpOnTable = true;
                }
            }
        }
    }


    /// <summary>
    /// With ShowPath on, draws a line between each pair of consecutive waypoints; fewer than two
    /// waypoints draw nothing.
    /// </summary>
    void OnDrawGizmos()
    {

        if (!ShowPath)
            return;

        //法官路徑
        for (int i = 0; i < JudgePath.Length; i++)
        {

            if (i + 1 < JudgePath.Length)
                Debug.DrawLine(JudgePath[i].position, JudgePath[i + 1].position, PathColor);

        }
    }
}
