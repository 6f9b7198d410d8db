/*
 * Plays a scripted talk between One and Boat once the player enters this trigger, which also moves
 * the player to a fixed spot. Update advances SpeakSet while the player stays inside; leaving
 * pauses it. OnGUI shows the current line. After the 11 main lines the scene loops a two-beat
 * fight: One plays an attack, then Boat is kicked upward by a physics impulse, and when it settles
 * the loop restarts.
 */
using UnityEngine;

public class OneAndBoat : MonoBehaviour
{
    public GameObject Boat;
    public GameObject One;

    Animator BAni;
    Animator OAni;

    Rigidbody Brig;

    GameObject player;

    PlayerStates pState;

    public float BoatForce = 10;

    /// <summary>
    /// Makes the impulse apply once per jump beat; it is cleared when the boat has settled.
    /// </summary>
    public bool isJump;

    bool isSpeak;

    /// <summary>
    /// Neither index is reset when the player leaves, so re-entering resumes where the talk
    /// stopped.
    /// </summary>
    int MainIndex;
    int FightIndex;

    float SpeakTime;
    float talkSpeed;

    string[] MainSpeak = new string[] { "鴻一公: 老舟，你知道這是什麼地方嗎?", "舟神通: 不就普通的溫泉?", "鴻一公: 哼哼哼哼",
        "鴻一公: 不對! 這是傳說中的不老泉!", "舟神通: 不老泉?", "舟神通: 哈哈哈哈，鴻一公，你是練功練到走火入魔啦!",
    "舟神通: 哪裡有什麼不老泉", "舟神通: 有的話你還會長這樣子嗎?哈哈哈哈!", "鴻一公: 你別不信，跳下去就知道",
    "舟神通: 哼!那你怎麼不自己跳下去?我才不信你!", "鴻一公: 別廢話!下去!"};
    string[] FightSpeak = new string[] { "鴻一公: 降蟲十八掌!神蟲擺尾!","舟神通: Z跳躍!" };

    /// <summary>
    /// Hash of the isAttack parameter, computed once in Start so SetBool needs no string lookup
    /// each frame.
    /// </summary>
    int isAttackBool;

    string talk;

    GUISetting GUISet;

    void Start ()
    {
        BAni = Boat.GetComponent<Animator>();
        Brig = Boat.GetComponent<Rigidbody>();

        OAni = One.GetComponent<Animator>();

        player = GameObject.FindGameObjectWithTag("Player");
        GUISet = player.GetComponent<GUISetting>();

        isAttackBool = Animator.StringToHash("isAttack");

        pState = player.GetComponent<PlayerStates>();
    }


    void Update()
    {
        if (isSpeak)
        {
            SpeakSet();
        }
    }

    void SpeakSet()
    {
        if (MainIndex < MainSpeak.Length)
        {
            SpeakTime += Time.deltaTime;
            talk = MainSpeak[MainIndex];

            switch (MainIndex)
            {
                case 0:
                case 2:
                case 3:
                case 8:
                case 10:
                    pState.LookTo(One.transform.position);
                    break;
                case 1:
                case 4:
                case 5:
                case 6:
                case 7:
                case 9:
                    pState.LookTo(Boat.transform.position);
                    break;
            }

            // 2 s for lines of 7 characters or fewer, otherwise 3 s.
            if (talk.Length <= 7)
            {
                talkSpeed = 2;
            }
            else
            {
                talkSpeed = 3;
            }

            if (SpeakTime >= talkSpeed)
            {
                SpeakTime = 0;
                MainIndex++;
                talk = string.Empty;

                // When the last main line ends, the player's view is released, and the next frame
                // starts the fight loop.
                if (MainIndex == MainSpeak.Length)
                {
                    pState.LookReturn();
                }
                
            }
            
        }
        else
        {
            // FightIndex alternates between 0 and 1. The even beat is One's attack and the odd
            // beat is the boat's jump, and talk shows that beat's line.
            talk = FightSpeak[FightIndex];

            if (FightIndex % 2 == 0)
            {
                SpeakTime += Time.deltaTime;
                OAni.SetBool(isAttackBool,true);

                // The attack bool is on for the first 0.53 s of a 1 s beat.
                if (SpeakTime >= 0.53f)
                {
                    OAni.SetBool(isAttackBool, false);
                }

                if (SpeakTime >= 1)
                {
                    FightIndex++;
                    SpeakTime = 0;
                    talk = string.Empty;
                }
            }
            else
            {
                // The upward impulse of BoatForce is applied once, in the first frame of the beat.
                if (!isJump)
                {
                    isJump = true;
                    Brig.AddForce(Vector3.up * BoatForce,ForceMode.Impulse);
                }
                
                SpeakTime += Time.deltaTime;

                // The beat ends once the boat is less than 0.1 units above One and at least 0.5 s
                // have passed; boat y 28.20 against One y 28.15 gives 0.05, which passes.
                // FightIndex then returns to 0, restarting the attack.
                if (Boat.transform.position.y - One.transform.position.y < 0.1f && SpeakTime >= 0.5f)
                {
                    talk = string.Empty;
                    isJump = false;
                    SpeakTime = 0;
                    FightIndex = 0;
                }
            }

           
        }
    }

    void OnTriggerEnter(Collider hit)
    {
        if(hit.tag == "Player")
        {
            isSpeak = true;
            // The player is placed at a fixed world position on entry.
            player.transform.position = new Vector3(278.639f, 28.173f, 274.944f);
        }
    }

    void OnTriggerExit(Collider hit)
    {
        if (hit.tag == "Player")
        {
            // Leaving only stops the advance and hides the box; SpeakTime keeps its value.
            isSpeak = false;
        }
    }

    void OnGUI()
    {
        if(isSpeak)
        {
            // The box sits one third across and 90% down the screen, 500 by 50 pixels.
            Rect ButtonBox = new Rect(Screen.width * (1f / 3), Screen.height * 0.9f, 500, 50);
            GUISet.DrawBox(ButtonBox, Color.white, talk);
        }
    }
}
