using UnityEngine;
using System.Collections;

public class BadLuckMummy : MonoBehaviour
{
    GameObject player;
    PlayerStates pState;
    Animator anim;
   
    public bool isTrigger = false;
    public Transform RunAwayPos;

    GUISetting setgui;
    /// <summary>
    /// Index of the line on screen and of the answer button offered; both only count upward.
    /// </summary>
    int MainSpeakIndex = 0, PlayerAnswerIndex = 0;
    /// <summary>
    /// Sixteen lines, so Length - 4 is 12 (hitting starts), Length - 2 is 14 (hitting ends, facing
    /// the player stops) and Length - 1 is 15 (the final line).
    /// </summary>
    string[] MainSpeak = { "你是來解密碼的對不對?", "求你不要解開啊!我不要行刑!!", "我真的不是故意的阿!QQ", "為什麼不小心撞到人會需要判死刑!!!", "再說他沒死沒殘精神狀況良好只是剛好掉在鐵鍊上纏住了!",
             "而且為什麼沒人解開他的鐵鍊就直接帶到法庭上!","都什麼情況啊這!","求求你不要解密!","這裡根本沒有什麼密碼!","我從來都沒在桌子底下發現密碼!!!","QQQQQQQQQ",
             ".......啊","你走開!","你這惡魔!!!","我不要跟你說話了!!!!","QQQQQQQ"
                       };
    string[] PlayerAnswer = { "桌子底下....((筆記", "哪張桌子底下啊?" };

    bool isSpeak = false, isPlayerAnswer = false;
    float SpeakTime;
    bool isButtonPress = false;
    float talkspeed;
    string talk = string.Empty;

	// Use this for initialization
	void Start ()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        pState = player.GetComponent<PlayerStates>();
        setgui = player.GetComponent<GUISetting>();

        anim = GetComponent<Animator>();
	}

	// Update is called once per frame
	void Update () 
    {
        if (isTrigger)
        {
            if (isSpeak)
            {
                Vector3 Dis = player.transform.position - transform.position;
                // Zeroing y makes LookRotation only yaw the mummy toward the player, never tilt
                // it.
                Dis.y = 0;

                if (MainSpeakIndex < MainSpeak.Length - 2)
                {
                    // From index 14 this turn stops, so only the run-away rotation below acts.
                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(Dis), 0.1f);
                }
                // SpeakSet does all its work before its single yield, so each call moves the
                // dialogue timer on by one frame.
                StartCoroutine(SpeakSet());
            }

            if (!anim.GetBool("isHit") && MainSpeakIndex >= MainSpeak.Length - 2)
            {
                // Within 0.1 units the Speed parameter damps to 0; otherwise the mummy moves at
                // 1.5 units per second while Speed damps toward 2.
                if (Vector3.Distance(transform.position, RunAwayPos.position) < 0.1f)
                {
                    anim.SetFloat("Speed", 0, 0.1f, Time.deltaTime);
                }
                else
                {
                    anim.SetFloat("Speed", 2, 0.1f, Time.deltaTime);
                    transform.position = Vector3.MoveTowards(transform.position, RunAwayPos.position, 1.5f * Time.deltaTime);
                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(RunAwayPos.position - transform.position), 0.1f);
                }
            }
        }
	}

    /// <summary>
    /// Picks the current line, adds the frame time to SpeakTime and, once that reaches the line's
    /// duration, handles the index-specific events and advances. Lines of 7 or more characters last
    /// 2 seconds and shorter ones 3. Past the last line the guard turns every call into a no-op.
    /// </summary>
    IEnumerator SpeakSet()
    {
        StartCoroutine(Waiting(1f));
        if (MainSpeakIndex < MainSpeak.Length)
        {
            talk = MainSpeak[MainSpeakIndex];
            SpeakTime += Time.deltaTime;
            if (talk.Length >= 7)
            {
                talkspeed = 2f;
            }
            else
            {
                talkspeed = 3f;
            }
            if (MainSpeakIndex == MainSpeak.Length - 4)
            {
                anim.SetBool("isHit", true);
            }
            if (SpeakTime >= talkspeed)
            {
                if (MainSpeakIndex == 11)
                {
                    isPlayerAnswer = true;
                    isSpeak = false;
                }
                if (MainSpeakIndex == MainSpeak.Length - 2)//在最後一個對白出現前 殘疾人不揮拳
                {
                    anim.SetBool("isHit", false);
                }
                // After the final line the index still moves to 16, past the array, which the
                // guard above absorbs.
                if (MainSpeakIndex == MainSpeak.Length - 1)
                {
                    pState.Freezing(0);
                    isSpeak = false;
                }
                SpeakTime = 0;
                MainSpeakIndex++;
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
        // The !isTrigger check lets the scene start only once; FreezeAll stops the player's
        // rigidbody moving or rotating, and nothing in this class lifts it.
        if (hit.tag == "Player" && !isTrigger)
        {
            isTrigger = true;
            isSpeak = true;
            player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
        }
    }

    void OnGUI()
    {
        Rect talkBox1 = new Rect((Screen.width * 0.33333333f), (Screen.height * 0.9f), 500, 50);
        Rect talkBox2 = new Rect((Screen.width * 0.42857142f), (Screen.height * 0.4f), 300, 40);

        if (isSpeak)
        {
            setgui.DrawBox(talkBox1, Color.white, talk);
        }
        if (isPlayerAnswer)
        {
            // The first click shows answer 0 and moves to answer 1; clicking answer 1 ends answer
            // mode and resumes speech at index 12.
            if (!isButtonPress)
            {
                if (setgui.DrawButton(talkBox2, PlayerAnswer[PlayerAnswerIndex]))
                {
                    PlayerAnswerIndex++;
                    isButtonPress = true;
                }
            }
            else
            {
                if (PlayerAnswerIndex == 1)
                {
                    if (setgui.DrawButton(talkBox2, PlayerAnswer[PlayerAnswerIndex]))
                    {
                        isPlayerAnswer = false;
                        isSpeak = true;
                    }
                }
            }
        }
    }
}
