/*
 * Follows the player like the other mummies and takes the same scripted poses, and adds two
 * physics probes. In FixedUpdate a short ray from Head toward Forward sets isHitWall on a hit. A
 * ray from Head toward downDetected sets or clears isWall by the tag of what it hits. Gravity is
 * switched on when neither flag is set. Update runs TriggerAct before the follow step, and its
 * ThreeMusketeersHash is on this same object.
 */
using UnityEngine;

public class JusticeMummy : MonoBehaviour
{
    public float Speed = 1;
    public float StopDistance = 3;
    public float RepositionDistance = 15;
    private bool isFollow = true;
    private GameObject NoHeart;
    private GameObject Idiot;
    private GameObject player;
    private PlayerStates pState;
    private ThreeMusketeersHash hash;
    private Animator anim;
    public Transform downDetected;
    public Transform Head;
    public Transform Forward;
    public float RayDis = 1;
    public Transform Reposition;
    private RaycastHit GroundHit;
    private RaycastHit ForwardHit;
    private Rigidbody rigi;
    private Vector3 velocity;

    public bool isHitWall;
    private int index = 0;
    private Vector3 SlerpTarget = new Vector3();
    private Vector3 MoveTarget = new Vector3();
    public bool isWall = false;
    /// <summary>
    /// State 3 reads newDir[index] on every frame, so this array must hold at least one Transform
    /// while that state lasts.
    /// </summary>
    public Transform[] newDir;
    public AudioClip Laught;
    public AudioClip Screem;
    private AudioSource LaughtSource;
    private AudioSource ScreemSource;
    private Transform orgTran;
    private void Awake()
    {
        LaughtSource = SetUpAudioSource(Laught);
        ScreemSource = SetUpAudioSource(Screem);
    }
    // Use this for initialization
    private void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        NoHeart = GameObject.FindGameObjectWithTag("NoHeartMummy");
        Idiot = GameObject.FindGameObjectWithTag("IdiotMummy");
        pState = player.GetComponent<PlayerStates>();
        anim = GetComponent<Animator>();
        rigi = GetComponent<Rigidbody>();
        SlerpTarget = Vector3.zero;
        // The other mummy scripts take their hash from the JusticeMummy-tagged object, which is
        // where this component is read from.
        hash = GetComponent<ThreeMusketeersHash>();
    }

    private void FixedUpdate()
    {
        Vector3 direction = downDetected.position - Head.position;
        // The forward probe reaches only 0.5 units along the Head-to-Forward direction; a hit
        // stores the offset from Head to the hit point in velocity.
        if (Physics.Raycast(Head.position, Forward.position - Head.position, out ForwardHit, 0.5f))
        {
            isHitWall = true;
            velocity = ForwardHit.point - Head.position;

        }
        else if (!isWall && !isHitWall)
        {

            // Gravity is only ever switched on in this method, and only when the forward probe
            // misses while both flags are false.
            rigi.useGravity = true;
        }


        // The downward probe is RayDis long, 1 by default; a miss leaves isWall as it was.
        if (Physics.Raycast(Head.position, direction, out GroundHit, RayDis))
        {
            // A collider tagged Wall sets isWall, and any other tag, Ground included, clears it.
            if (GroundHit.collider.tag == "Wall")
            {
                isWall = true;
            }
            else
                isWall = false;
            if (GroundHit.collider.tag == "Ground")
            {
                isWall = false;
            }

        }
    }
    // Update is called once per frame
    private void Update()
    {
        TriggerAct();
        if (isFollow)
        {
            Vector3 moveDirection = player.transform.position - transform.position;
            
            moveDirection.y = 0;

            //重定位方向 -> 0.1(数值越小，Slerp速度越慢)
            Vector3 toPlayer = player.transform.position - transform.position;

            // A tenth of the remaining turn is covered each frame, so the turn speed depends on
            // the frame rate.
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(moveDirection), 0.1f);
            // With the defaults, a gap over 15 units snaps the mummy to Reposition, under 3 units
            // it stands still, and in between it walks.
            if (Vector3.Distance(player.transform.position, transform.position) > RepositionDistance)
            {
                transform.position = Reposition.position;
            }
            else if (Vector3.Distance(player.transform.position, transform.position) < StopDistance)
            {
                Speed = 0;
            }
            else
            {
                //将moveDirection 投影到转向法线上的向量来评估角色是否想要向前移动或旋转位置
                Speed = Vector3.Project(toPlayer, transform.forward).magnitude;
                // For example, a player 10 units straight ahead gives Speed 10, and the mummy
                // closes 10 units per second toward the full 3D position.
                transform.position = Vector3.MoveTowards(transform.position, player.transform.position, Speed * Time.deltaTime);
                //设置他的Speed变化
            }
            anim.SetFloat(hash.SpeedFloat, Speed, 0.1f, Time.deltaTime);

        }

    }

    private void TriggerAct()
    {
        // States are checked every frame; any state not listed here leaves isFollow as it was.
        if (pState.TriggerState == 0)
        {
            isFollow = true;
        }
        if (pState.TriggerState == 3)//是區域觸發播放動畫
        {
            isFollow = false;
            // Speed passes through 1 and 2, but it is 0 by the time it reaches the animator below.
            Speed = 1;
            SlerpTarget = newDir[index].position - transform.position;
            if (index == 0)
            {
                MoveTarget = newDir[0].position;
            }
            Speed = 2;
            // GameObject.Find returns null for a missing path, so the wp (5) waypoint and
            // MummySuicide must exist during state 3; the mummy is pinned to that waypoint on
            // every frame.
            transform.position = GameObject.Find("SuicideMummyZone/JusticePath/wp (5)").transform.position;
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
            // This look direction keeps its vertical part, so the mummy can tilt toward the judge.
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(GameObject.Find("CourtRoom/JudgeMummy").transform.position - transform.position), 0.1f);
            anim.SetFloat(hash.SpeedFloat, Speed, 0.1f, Time.deltaTime);
        }
        if (pState.TriggerState == 11)
        {
            isFollow = false;
        }
    }
    public void Sound(int i)
    {
        // Code 0 or 1 starts a clip if it isn't playing, 2 or 3 stops one, and 4 stops both; since
        // the sources loop, a sound runs until it is stopped.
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
        return source;
    }
}
