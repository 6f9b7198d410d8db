using UnityEngine;
using System.Collections;

public class JudgeMummy : MonoBehaviour {
    GameObject player;
    PlayerStates pState;

    public GameObject Gard;
    /// <summary>
    /// Set on the first entry and never cleared; LeaveCourtTrigger reads it.
    /// </summary>
    public bool isTrigger;
    public Transform GardStartPos;
    /// <summary>
    /// Raised after the guard's last line; from then on Update turns the guard toward GardStartPos
    /// every frame.
    /// </summary>
    bool MoveBack;


    GUISetting setgui;

    /// <summary>
    /// Entries 8, 11 and 15 are each followed by a pause for the player's answer.
    /// </summary>
    string[] JudgSpeak = new string[]
    {
        "喔，是你啊",                               //0
        "剛才那案子可真撲朔迷離，你說是不是?",
        "還好本官英明神武，才順利解決",
        "真是沒想到啊，當年有神之民之稱的我族，居然出了這等窮凶惡極之徒",
        "還好本官智勇雙全，才將他繩之以法",
        "哎呀!你是來找密碼的對吧?",              //5
        "你可要找點找到啊，這樣我們才能真正行刑",          
        "這樣吧，我這有些線索，你看看能不能解開什麼",
        "禿魯哇哇克哈咖咖，咪滷啊啊哒哒哒加",             //8
        "阿滷咕魯哈酥語，本官聽到他們在角落講的，應該是關於這迷宮的秘密",       
        "我不知道是什麼意思，但它不斷盤旋在我腦裡",        //10
        "你去找人翻譯吧，想必會有線索的",                  //11
        "本官為何人?怎能隨隨便便暴露我不會阿滷咕魯哈酥語呢?",   
        "你可要好好感謝本官，阿滷咕魯哈酥現在幾乎死絕了",        //13 
        "這麼珍貴的線索，可再也找不到囉!",                 //14
        "行了你就不用稱讚本官了，去解密吧，本官要休息了"   //15
    };
    int JudgeIndex;

    /// <summary>
    /// Which PlayerAnswer the button shows next, matching the three pauses in order.
    /// </summary>
    int PlayerIndex;

    //警衛
    string[] GardSpeak = new string[]
    {
        "外來者",
        "那個....他說了什麼?",
        "算了，你保重"
    };
    /// <summary>
    /// -1 until the player first nears the guard, then 0 up to GardSpeak.Length, which means the
    /// exchange is over.
    /// </summary>
    int GardIndex = -1;

    //玩家回答
    string[] PlayerAnswer = new string[]
    {
        "......蛤?",
        "你為什麼不自己找人翻譯?",
        "......."
    };

    float SpeakTime;
    float talkspeed;
    bool isPlayerAnswer;
    bool isSpeak;
    string talk = string.Empty;

    void Start()
    {

        player = GameObject.FindGameObjectWithTag("Player");
        pState = player.GetComponent<PlayerStates>();


        setgui = player.GetComponent<GUISetting>();

    }

    void Update()
    {
        if (isTrigger)
        {
            if (isSpeak)
            {
                
                // Near the guard SpeakSet runs from here alone, so SpeakTime grows once a frame.
                StartCoroutine(SpeakSet());
            }

            // Checked every frame; it reopens the text box until every guard line has been shown.
            if (Vector3.Distance(player.transform.position, Gard.transform.position) < 1.5f)
            {
                if (GardIndex != GardSpeak.Length)
                {
                    isSpeak = true;
                }

                // Zeroing y keeps the guard turning only about the vertical axis.
                Vector3 vDirection = player.transform.position - Gard.transform.position;
                vDirection.y = 0;
                Gard.transform.rotation = Quaternion.Slerp(Gard.transform.rotation, Quaternion.LookRotation(vDirection), 0.1f);
            
                // The first approach starts the guard lines and freezes the player.
                if (GardIndex == -1)
                {
                    GardIndex = 0;
                    player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
                }

                if (!isSpeak)
                    StartCoroutine(SpeakSet());
            }



            if (MoveBack)
            {
                Gard.transform.rotation = Quaternion.Slerp(Gard.transform.rotation, GardStartPos.rotation, 0.3f);
            }
            
        }
    }

    IEnumerator SpeakSet()
    {
        // The one-second delay applies only before the guard exchange starts, so the judge's first
        // line appears a second after entry; after that the body runs in the frame it is started.
        if (GardIndex == -1)
        {
            yield return StartCoroutine(Waiting(1));
        }
        if (JudgeIndex < JudgSpeak.Length)
        {
            talk = JudgSpeak[JudgeIndex];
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
                
                // The index still advances, so speech resumes at the following line after the
                // click.
                if (JudgeIndex == 8|| JudgeIndex == 11 || JudgeIndex == 15)
                {
                    //請求玩家選項
                    isPlayerAnswer = true;
                    isSpeak = false;
                }
               
                if (JudgeIndex == JudgSpeak.Length-1)
                {
                    isSpeak = false;
                }

                SpeakTime = 0;
                JudgeIndex++;
                talk = string.Empty;
            }
        }

        if (GardIndex < GardSpeak.Length && GardIndex != -1)
        {
            talk = GardSpeak[GardIndex];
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
                // After the third guard line the player is released and the guard begins turning
                // back.
                if (GardIndex == GardSpeak.Length-1)
                {
                    //玩家知道如何解開 
                    isSpeak = false;
                    pState.Freezing(0);
                    MoveBack = true;
                }

                SpeakTime = 0;
                GardIndex++;
                talk = string.Empty;
            }
        }
        yield return null;

    }
    IEnumerator Waiting(float s)
    {
        yield return new WaitForSeconds(s);

    }


    void OnTriggerEnter(Collider hit)
    {
        if ((hit.tag == "Player") && (!isTrigger))
        {
           
            isTrigger = true;
            isSpeak = true;
            player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
        }
    }

    void OnGUI()
    {
        Rect BoxRect = new Rect(Screen.width * 1f / 3.0f, Screen.height * 0.9f, 500, 50);
        Rect BtnRect1 = new Rect(Screen.width * 3f / 7f, Screen.height * 0.4f, 300, 40);

        if (isSpeak)
        {
            setgui.DrawBox(BoxRect, Color.white, talk);
        }

        if (isPlayerAnswer && setgui.DrawButton(BtnRect1, PlayerAnswer[PlayerIndex]))
        {
            PlayerIndex++;
            isPlayerAnswer = false;
            if (PlayerIndex != PlayerAnswer.Length)
            {
                isSpeak = true;
            }
            else
            {
                //玩家知道如何解開 
                pState.Freezing(0);
            }
        }
    }
}
