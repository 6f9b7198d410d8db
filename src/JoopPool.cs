/*
 * Runs a scene in which Patrol walks Andy around the WayPoint loop every frame. While isTrigger is
 * set, a line from MainSpeak shows for a few seconds, then a 2-second blank, then a randomly drawn
 * different line. OnTriggerEnter toggles the scene, setting pState.TriggerState to 14 and moving
 * the camera to a fixed spot on entry, and restoring both on the next entry. WayPoint is also read
 * by SoldierMummy, and JoopPool2 flips the same isTrigger flag without touching the camera.
 */
using UnityEngine;

public class JoopPool : MonoBehaviour
{
    private GameObject player;
    private PlayerStates pState;//關閉移動和視角

    public bool isTrigger = false;
    public bool isSpeak = false;

    public Transform[] WayPoint;
    private int WayPointIndex;
    public bool ShowPath = false;

    public GameObject Instructor;//湯池裡面一人
    public GameObject Andy;//岸上領導
    public GameObject Bob;//(湯池裡面一人)
    public GameObject Carol;//(湯池裡面一人)
    public GameObject Derek;//池邊NPC
    public GameObject Enoch;//池邊NPC

    private Animator AndyAni;

    /// <summary>
    /// Public start index; later values come from RanCheck and never repeat the previous line.
    /// </summary>
    public int MainSpeakIndex = 0;
    string[] MainSpeak = {
        "教官: 給我快點!垃圾們!","教官: 幹什麼!我奶奶都比你們快!","教官: 不合格!再跳一萬次!",
        "教官: 用跑的!逛百貨公司嗎!","教官: 怕什麼怕!摔死了不過少個垃圾!","教官: 那都什麼姿勢!狗嗎!",
        "教官: 剛剛是這樣教你們的嗎!","教官: 等你們練完我爺爺都輪迴回來了!","教官: 跳水腳都不用並攏嗎?","教官: 智商都掉在水裡了嗎?重來!",
        "教官: 腦子都進水了嗎!重來!","教官: 白癡都會你們不會嗎!","教官: 智商已經不夠用還想再少嗎!","教官: 都教幾次了還只會狗爬式!",
        "教官: 動作快點!","教官: 想丟我們部隊的臉嗎!","教官: 別磨磨蹭蹭!","教官: 你們五個欠教育!","教官: 全部重來!","教官: 太慢了!太慢了!"
                      };
    private float SpeakTime = 0;
    private float TalkSpeak;
    /// <summary>
    /// Starts at 2 so the first line appears on the first triggered frame; resetting it to 0 after
    /// each line gives a 2-second gap.
    /// </summary>
    private float SpeakWaitTime = 2f;
    float lastIndex;
    string talk;

    private GUISetting GUISet;
    public float speed = 1f;

    // Use this for initialization
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        pState = player.GetComponent<PlayerStates>();
        GUISet = player.GetComponent<GUISetting>();

        AndyAni = Andy.GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {

        Patrol();
        if (isTrigger)
        {
            SpeakWaitTime += Time.deltaTime;

            if (SpeakWaitTime >= 2f)//等待時間
            {
                isSpeak = true;
                if (isSpeak)
                {
                    SpeakSet();
                }
            }
        }
    }

    void SpeakSet()
    {

        if (SpeakWaitTime >= 2f)
        {
            SpeakTime += Time.deltaTime;
            talk = MainSpeak[MainSpeakIndex];
            // Each line carries the four-character speaker prefix, so even the shortest here is 9
            // characters and gets 3 seconds; 2 seconds applies only to lines of 7 or fewer.
            if (talk.Length <= 7)
            {
                TalkSpeak = 2f;
            }
            else
            {
                TalkSpeak = 3f;
            }

            if (SpeakTime >= TalkSpeak)
            {
                talk = string.Empty;
                SpeakTime = 0;
                // Zeroing SpeakWaitTime and clearing isSpeak hide the box until the 2-second wait
                // in Update passes again.
                SpeakWaitTime = 0;
                isSpeak = false;

                pState.CamMoveBack();
                
                // The int overload excludes its upper bound, so Length lets every line be picked.
                lastIndex = MainSpeakIndex;
                MainSpeakIndex = Random.Range(0, MainSpeak.Length);
                RanCheck(MainSpeakIndex);
            }
        }
    }

    /// <summary>
    /// Redraws until the value differs from lastIndex; with 20 lines each redraw has a 1-in-20
    /// chance of matching again.
    /// </summary>
    void RanCheck(int m)//這段在做檢查一開始的index和結束的index有沒有一樣
    {

        // lastIndex holds the line just shown, so the same line is never drawn twice in a row.
        if (m == lastIndex)
        {
            m = Random.Range(0, MainSpeak.Length);
            RanCheck(m);
        }
        else
        {
            MainSpeakIndex = m;
        }
    }

    /// <summary>
    /// Runs whether or not the scene is triggered. Within 0.1 units of the current waypoint the
    /// index advances, wrapping from the last to 0. Waypoint 2 is approached at 10 units per second
    /// and all others at 1.5, and the same value feeds the Animator's Speed.
    /// </summary>
    void Patrol()
    {
        if (Vector3.Distance(WayPoint[WayPointIndex].position, Andy.transform.position) < 0.1f)
        {
            if (WayPointIndex < WayPoint.Length - 1)
            {
                WayPointIndex++;
            }
            else
            {
                WayPointIndex = 0;
            }
        }

        if (WayPointIndex == 2)
        {
            speed = 10f;
        }
        else
        {
            speed = 1.5f;
        }

        Andy.transform.rotation = Quaternion.Slerp(Andy.transform.rotation,
            Quaternion.LookRotation(WayPoint[WayPointIndex].position - Andy.transform.position), 0.3f);

        Andy.transform.position = Vector3.MoveTowards(Andy.transform.position, WayPoint[WayPointIndex].position, speed * Time.deltaTime);
        AndyAni.SetFloat("Speed", speed, 0.1f, Time.deltaTime);
    }

    void OnTriggerEnter(Collider hit) //第二次的觸發
    {
        if (hit.tag == "Player")
        {
            // A toggle, so the next entry turns the scene off; JoopPool2 may flip the flag in
            // between.
            isTrigger = !isTrigger;
            if (isTrigger)
            {
                pState.TriggerState = 14;
                // Fixed camera position, turned 180 degrees about the Y axis.
                pState.CamMoveTo(new Vector3(243.26f, 9.911f, 247.589f), Quaternion.AngleAxis(180, Vector3.up));

            }
            else
            {
                pState.TriggerState = 0;
                pState.CamMoveBack();
            }
        }
    }

    void OnGUI()
    {

        Rect talkBox = new Rect((Screen.width * 0.33333333f), (Screen.height * 0.9f), 500, 50);


        if (isTrigger)
        {
            if (isSpeak)
            {
                GUISet.DrawBox(talkBox, Color.white, talk);
            }
        }
    }

    /// <summary>
    /// Draws the patrol loop in the editor, including the closing segment from the last waypoint
    /// back to the first that Patrol's wrap follows.
    /// </summary>
    void OnDrawGizmos()
    {
        if (!ShowPath)
        {
            return;
        }
        for (int i = 0; i < WayPoint.Length; i++)
        {
            if (i + 1 < WayPoint.Length)
            {
                Debug.DrawLine(WayPoint[i].position, WayPoint[i + 1].position, Color.blue);
            }
            else
            {
                Debug.DrawLine(WayPoint[i].position, WayPoint[0].position, Color.blue);
            }
        }
    }
}
