/*
 * Drives a mummy that follows the player only once Clues[27] is 1, and teleports it to a fixed
 * offset from the player instead of to a set point. Update runs TriggerAct and a short ground ray,
 * then turns toward, stops near, walks toward or teleports relative to the player. While the mummy
 * is airborne the animator speed is forced to 2. F12 teleports it to the offset even before the
 * clue is set. Its two looping sounds are fully 3D, with minDistance 8 and maxDistance 15.
 */
using UnityEngine;

public class LostMummyFollow : MonoBehaviour
{
    private GameObject Justice;
    private GameObject Idiot;
    private GameObject NoHeart;
    private GameObject player;
    private PlayerStates pState;
    /// <summary>
    /// This offset is added to the player's position on every teleport, so a zero offset puts the
    /// mummy right on top of the player.
    /// </summary>
    public Vector3 Reposition;
    private ThreeMusketeersHash hash;
    private Animator anim;
    private AudioSource audi;
    public float SoundDistance;
    public AudioClip Laught;
    public AudioClip Screem;
    private AudioSource LaughtSource;
    private AudioSource ScreemSource;

    public bool isGrounded;
    public float GroundCheckDistance = 0.3f;
    public float Speed = 1;
    public float StopDistance = 3;
    public float RepositionDistance = 15;
    private bool isFollow = true;
    /// <summary>
    /// State 14 clears this flag and state 0 restores it; only the distance teleport in Update
    /// checks it.
    /// </summary>
    private bool isReposition = true;
    // Use this for initialization
    private void Awake()
    {
        LaughtSource = SetUpAudioSource(Laught);
        ScreemSource = SetUpAudioSource(Screem);
    }
    private void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        Justice = GameObject.FindGameObjectWithTag("JusticeMummy");
        Idiot = GameObject.FindGameObjectWithTag("IdiotMummy");
        NoHeart = GameObject.FindGameObjectWithTag("NoHeartMummy");
        pState = player.GetComponent<PlayerStates>();
        anim = GetComponent<Animator>();
        // FindGameObjectWithTag returns null when the tag is missing, so Start throws unless an
        // object tagged JusticeMummy exists.
        hash = Justice.GetComponent<ThreeMusketeersHash>();
        audi = GetComponent<AudioSource>();

    }

    // Update is called once per frame
    private void Update()
    {
        if (pState.Clues[27] == 1)
        {
            TriggerAct();
            CheckGround();
            if (isFollow)
            {
                Vector3 moveDirection = player.transform.position - transform.position;

                moveDirection.y = 0;

                //重定位方向 -> 0.1(数值越小，Slerp速度越慢)
                Vector3 toPlayer = player.transform.position - transform.position;

                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(moveDirection), 0.1f);
                // When isReposition is false, a mummy more than RepositionDistance away neither
                // teleports nor walks, because this branch is still the one taken.
                if (Vector3.Distance(player.transform.position, transform.position) > RepositionDistance)
                {
                    if (isReposition)
                        transform.position = Reposition + player.transform.position;
                }
                else if (Vector3.Distance(player.transform.position, transform.position) < StopDistance)
                {
                    Speed = 0;
                }
                else
                {
                    //将moveDirection 投影到转向法线上的向量来评估角色是否想要向前移动或旋转位置
                    Speed = Vector3.Project(toPlayer, transform.forward).magnitude;
                    transform.position = Vector3.MoveTowards(transform.position, player.transform.position, Speed * Time.deltaTime);
                    //设置他的Speed变化
                }
                // The override comes after the move, so it changes only what the animator
                // receives; for example, an airborne mummy standing within 3 units still reports
                // 2.
                if (!isGrounded)
                {
                    Speed = 2;
                }
                anim.SetFloat(hash.SpeedFloat, Speed, 0.1f, Time.deltaTime);

            }
        }
        // This runs outside the clue check and ignores isReposition, and GetKey repeats on every
        // frame the key is held, so the mummy keeps snapping to the offset point as the player
        // moves.
        if (Input.GetKey(KeyCode.F12))
        {
            transform.position = Reposition + player.transform.position;
        }
    }
    private void TriggerAct()
    {
        // States are checked every frame; a state not listed leaves isFollow and isReposition as
        // they were.
        if (pState.TriggerState == 0)
        {
            isFollow = true;
            isReposition = true;
        }
        if (pState.TriggerState == 3)//自殺劇情時候，會走執行這段代碼
        {
            isFollow = false;
            Vector3 slerpTarget = GameObject.Find("SuicideMummyZone/MummySuicide").transform.position - transform.position;//木乃伊的位置改變體他扭捏(方向)
            slerpTarget.y = 0;
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(slerpTarget), 0.1f);
            Speed = 0;
            anim.SetFloat(hash.SpeedFloat, Speed, 0.1f, Time.deltaTime);
        }
        if (pState.TriggerState == 7)//地方審判朝向
        {
            isFollow = false;
            Speed = 0;
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(GameObject.Find("CourtRoom/JudgeMummy").transform.position - transform.position), 0.1f);
            anim.SetFloat(hash.SpeedFloat, Speed, 0.1f, Time.deltaTime);
        }
        if (pState.TriggerState == 11)
        {
            isFollow = false;
        }
        // Speed is zeroed without being sent to the animator, and Update skips the animator while
        // isFollow is false, so the parameter keeps its last value.
        if (pState.TriggerState == 12)
        {
            isFollow = false;
            Speed = 0;
        }
        // Only the distance teleport is blocked; following goes on as before.
        if (pState.TriggerState == 14)
        {
            isReposition = false;
        }
    }
    public void Sound(int i)
    {
        // Code 0 or 1 starts a clip if it isn't playing, 2 or 3 stops one, and 4 stops both; other
        // values do nothing.
        if (i == 0 && !LaughtSource.isPlaying)
        {
            LaughtSource.Play();
        }
        if (i == 1 && !ScreemSource.isPlaying)
        {
            ScreemSource.Play();
        }
        if (i == 2)
            LaughtSource.Stop();
        if (i == 3)
            ScreemSource.Stop();
        if (i == 4)
        {
            LaughtSource.Stop();
            ScreemSource.Stop();
        }
    }

    private void OnTriggerEnter(Collider hit) //碰撞體主角
    {
        if (hit.tag == "Player")
        {
            anim.SetTrigger(hash.isHitTrigger);
        }
    }

    private void CheckGround()
    {
        RaycastHit hit;
        // The ray starts 0.1 above the pivot and, with the default 0.3 length, reaches 0.2 below
        // it, so the mummy counts as grounded only when a collider lies within that span.
        if (Physics.Raycast(transform.position + Vector3.up * 0.1f, Vector3.down, out hit, GroundCheckDistance))
        {
            isGrounded = true;
        }
        else
        {
            isGrounded = false;
        }
    }
    private AudioSource SetUpAudioSource(AudioClip clip)
    {
        //抽離出來的AudioSource,目標物放幾次聲音就要抽離幾次
        AudioSource source = gameObject.AddComponent<AudioSource>();
        //AudioSource attached to the source componet

        source.clip = clip;
        //Sure source componet got the stuff
        source.volume = 0.5f;
        source.loop = true;
        source.playOnAwake = false;
        source.minDistance = 8;
        source.maxDistance = 15;
        // A spatialBlend of 1 makes each source fully positional, so its loudness depends on the
        // listener's distance.
        source.spatialBlend = 1f;

        return source;
    }
}
