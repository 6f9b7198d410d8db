/*
 * Moves this platform to one of three floor targets and carries whoever stands on it. Trigger
 * scripts set floor to 0, 1 or 2 and set isMoving; Update resolves the target through MovingTo,
 * steps toward it and resets floor to -1 on arrival. OnTriggerEnter and OnTriggerExit keep one
 * flag per rider tag, the player plus three mummies. On each moving frame the platform's height is
 * copied onto every flagged rider, leaving its x and z alone.
 */
using UnityEngine;

public class SimpleElevator2F: MonoBehaviour
{
    private GameObject FireTrigger;
    private GameObject WaterTriger;
    private GameObject F1Trigger;
    private GameObject F2Trigger;
    private GameObject BASETrigger;
    private GameObject LeavesTrigger;
    private GameObject TrapFloor;
    private GameObject player;//除錯用
    //難度二增加抓這3位的判定
    private GameObject Justice;
    private GameObject NoHeart;
    private GameObject Idiot;

    public bool isMoving = false;

    private bool playerOn = false;//除錯用
    //難度二增加抓這3位的判定
    private bool JusticeOn = false;
    private bool NoheartOn = false;
    private bool IdiotOn = false;

    public Transform F0;
    public Transform F1;
    public Transform F2;
    private Transform Target;
    /// <summary>
    /// -1 means no request; 0, 1 and 2 select F0, F1 and F2.
    /// </summary>
    public int floor = -1;
    public float speed = 1.0f;


    // Use this for initialization
    void Awake()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        Justice = GameObject.FindGameObjectWithTag("JusticeMummy");
        NoHeart = GameObject.FindGameObjectWithTag("NoHeartMummy");
        Idiot = GameObject.FindGameObjectWithTag("IdiotMummy");
    }

    // Update is called once per frame
    void Update()
    {
        if (isMoving == true)
        {
            MovingTo();
            // With floor at -1, isMoving alone moves nothing.
            if (floor != -1)
            {
                // Arrival is checked before the step, so the arrival frame ends the move without a
                // further step.
                if (Vector3.Distance(transform.position, Target.position) < 0.1f)
                {
                    isMoving = false;
                    floor = -1;
                }
                if (isMoving == true)
                {
                    transform.position = Vector3.MoveTowards(transform.position, Target.position, speed * Time.deltaTime);

                    if (playerOn)//除錯用
                    {
                        // Only y follows the platform: with the platform stepped to y 3.2, a
                        // player at (5, 3.0, 7) becomes (5, 3.2, 7), so walking on it still works.
                        Vector3 modifyPos = transform.position;
                        modifyPos.x = player.transform.position.x;
                        modifyPos.z = player.transform.position.z;
                        player.transform.position = modifyPos;
                    }

                    //難度二增加抓這3位的移動判定
                    if (JusticeOn)
                    {
                        Vector3 modifyPos = transform.position;
                        modifyPos.x = Justice.transform.position.x;
                        modifyPos.z = Justice.transform.position.z;
                        Justice.transform.position = modifyPos;
                    }
                    if (NoheartOn)
                    {
                        Vector3 modifyPos = transform.position;
                        modifyPos.x = NoHeart.transform.position.x;
                        modifyPos.z = NoHeart.transform.position.z;
                        NoHeart.transform.position = modifyPos;
                    }
                    if (IdiotOn)
                    {
                        Vector3 modifyPos = transform.position;
                        modifyPos.x = Idiot.transform.position.x;
                        modifyPos.z = Idiot.transform.position.z;
                        Idiot.transform.position = modifyPos;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Maps floor to its target transform; any other value leaves Target as it was.
    /// </summary>
    void MovingTo()
    {
        if (floor == 1)
        {
            Target = F1;
        }
        else if (floor == 2)
        {
            Target = F2;
        }
        else if (floor == 0)
        {
            Target = F0;
        }
    }
    /// <summary>
    /// A flag stays set until the same tagged collider leaves.
    /// </summary>
    void OnTriggerEnter(Collider hit)//暫時用來測試電梯與玩家之間的連動性
    {
        if (hit.tag == "Player")
        {
            playerOn = true;//除錯用
        }
        //難度二增加抓這3位的判定
        if (hit.tag == "JusticeMummy")
        {
            JusticeOn = true;
        }
        if (hit.tag == "NoHeartMummy")
        {
            NoheartOn = true;
        }
        if (hit.tag == "IdiotMummy")
        {
            IdiotOn = true;
        }
    }

    void OnTriggerExit(Collider hit)
    {
        if (hit.tag == "Player")
        {
            playerOn = false;//除錯用
        }
        //難度二增加抓這3位的判定
        if (hit.tag == "JusticeMummy")
        {
            JusticeOn = false;
        }
        if (hit.tag == "NoHeartMummy")
        {
            NoheartOn = false;
        }
        if (hit.tag == "IdiotMummy")
        {
            IdiotOn = false;
        }
    }
}
