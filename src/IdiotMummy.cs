/*
 * Makes a mummy follow the player: it stops when close and snaps to a set point when left too far
 * behind, unless the player's TriggerState takes over. Each Update first runs TriggerAct, which
 * can switch following off and pose the mummy for scripted states, and then steps toward the
 * player while isFollow is true. Animator parameter ids come from the ThreeMusketeersHash on the
 * object tagged JusticeMummy. Two looping AudioSources made in Awake are driven through Sound.
 */
using UnityEngine;

public class IdiotMummy : MonoBehaviour
{
    public float Speed = 1;
    public float StopDistance = 3;
    public float RepositionDistance = 15;
    private bool isFollow = true;
    private GameObject Justice;
    private GameObject NoHeart;
    private GameObject player;
    private PlayerStates pState;
    public Transform Reposition;
    private ThreeMusketeersHash hash;
    private Animator anim;
    public AudioClip Laught;
    public AudioClip Screem;
    private AudioSource LaughtSource;
    private AudioSource ScreemSource;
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
        Justice = GameObject.FindGameObjectWithTag("JusticeMummy");
        pState = player.GetComponent<PlayerStates>();
        anim = GetComponent<Animator>();
        // FindGameObjectWithTag returns null when nothing carries the tag, so Start throws unless
        // an object tagged JusticeMummy exists.
        hash = Justice.GetComponent<ThreeMusketeersHash>();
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

            // A Slerp by 0.1 each frame covers a tenth of the remaining turn, so how fast the
            // mummy turns depends on the frame rate.
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(moveDirection), 0.1f);
            // With the default values, a gap of more than 15 units snaps the mummy to Reposition,
            // under 3 units it stands still, and anything in between makes it walk.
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
                // Speed is the part of toPlayer along the facing direction, so a player 10 units
                // straight ahead gives 10 units per second, and one off to the side gives less
                // until the turn catches up; MoveTowards heads for the full 3D position, height
                // included.
                transform.position = Vector3.MoveTowards(transform.position, player.transform.position, Speed * Time.deltaTime);
                //设置他的Speed变化
            }
            // A damping time of 0.1 eases the animator's speed parameter toward the new value
            // instead of setting it at once.
            anim.SetFloat(hash.SpeedFloat, Speed, 0.1f, Time.deltaTime);
        }
    }

    private void TriggerAct()
    {
        // Each state is checked every frame, so states 3 and 7 keep re-posing the mummy for as
        // long as they last; state 11 only stops following, and any state not listed keeps the
        // previous isFollow.
        if (pState.TriggerState == 0)
        {
            isFollow = true;
        }
        if (pState.TriggerState == 3)//是區域觸發播放動畫
        {
            isFollow = false;
            // The position is rewritten every frame in state 3, so the mummy stays pinned there
            // while it turns in the horizontal plane to face the MummySuicide object.
            transform.position = new Vector3(273.166f, 28.361f, 350.008f);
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
            // Unlike state 3, this look direction keeps its vertical part, so the mummy can tilt
            // up or down toward the judge.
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
        // Code 0 or 1 starts the laugh or the scream if it isn't already playing, 2 or 3 stops one
        // of them, and 4 stops both; any other value does nothing. Because the sources loop, a
        // sound keeps playing until it is stopped.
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
        // Each call adds a separate AudioSource, which is what lets the two clips play at the same
        // time.
        source.loop = true;
        source.playOnAwake = false;

        return source;
    }
}
