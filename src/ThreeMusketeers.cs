/*
 * Drives one mummy companion. Each frame it first applies the story stage from the player's
 * TriggerState, then checks the ground, then, if still following, turns toward the player and
 * walks, stops or teleports depending on distance. Animator IDs come from the ThreeMusketeersHash
 * on the JusticeMummy object, so all three companions share one set. Looping laugh and scream
 * sources are added in Awake and played or stopped through the public Sound call.
 */
using UnityEngine;

public class ThreeMusketeers : MonoBehaviour {

    GameObject Justice, Idiot, NoHeart;
    private GameObject player;
    PlayerStates pState;
    /// <summary>
    /// Offset from the player used for every teleport, in world axes, so it does not turn with the
    /// player.
    /// </summary>
    public Vector3 Reposition;
    ThreeMusketeersHash hash;
    bool isFollow = true, isReposition = true;
    Animator anim;
    AudioSource audi;
    public float SoundDistance;
    public AudioClip Laught, Screem;
    AudioSource LaughtSource, ScreemSource;
    public float GroundCheckDistance = 0.3f, Speed = 1f, StopDistance = 3f, 
        RepositionDistance = 15f;
    public bool isGrounded ;

    private void Awake()
    {
        LaughtSource = SetUpAudioSource(Laught);
        ScreemSource = SetUpAudioSource(Screem);

    }
    // Use this for initialization
    void Start () {
        player = GameObject.FindGameObjectWithTag("Player");
        Justice = GameObject.FindGameObjectWithTag("JusticeMummy");
        Idiot = GameObject.FindGameObjectWithTag("IdiotMummy");
        NoHeart = GameObject.FindGameObjectWithTag("NoHeartMummy");
        pState = player.GetComponent<PlayerStates>();
        anim = GetComponent<Animator>();
        hash = Justice.GetComponent<ThreeMusketeersHash>();
        audi = GetComponent<AudioSource>();
        transform.position = Reposition + player.transform.position;
    }
	
	//Update is called once per frame
	void Update () {
        TriggerAct();
        CheckGround();

        if (isFollow)
        {
            
            // dist is flattened so LookRotation only yaws the mummy; toPlayer keeps the height
            // difference for the speed.
            Vector3 dist = player.transform.position - transform.position;
            dist.y = 0f;

            Vector3 toPlayer = player.transform.position - transform.position;
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(dist), 0.1f);

            // Three distance bands. Beyond RepositionDistance the mummy teleports, if allowed;
            // otherwise it neither moves nor changes Speed. Under StopDistance it stands still,
            // and anywhere between it walks. With the defaults, 20 units away it jumps to the
            // offset, 2 units away it stops, and 8 units away it walks.
            if(Vector3.Distance(player.transform.position, transform.position) > RepositionDistance)
            {
                if (isReposition)
                {
                    transform.position = Reposition + player.transform.position;
                }
            }
            else if(Vector3.Distance(player.transform.position, transform.position) < StopDistance)
            {
                Speed = 0;
            }
            else
            {
                // Speed is the length of the player offset along the mummy's facing, so when the
                // mummy faces the player it equals the distance. At 8 units it walks 8 units per
                // second and slows as it closes in.
                Speed = Vector3.Project(toPlayer, transform.forward).magnitude;
                transform.position = Vector3.MoveTowards(transform.position, player.transform.position, Speed * Time.deltaTime);
            }

            if (!isGrounded)
            {
                // Movement has already used the computed value, so this 2 only reaches the
                // animator.
                Speed = 2;
            }

            anim.SetFloat(hash.SpeedFloat, Speed, 0.1f, Time.deltaTime);
        }

        if(Input.GetKey(KeyCode.F12))
        {
            // Holding F12 teleports every frame, whatever the story stage.
            transform.position = Reposition + player.transform.position;
        }
	}

    /// <summary>
    /// Each stage is checked on its own and only 0 sets both flags back to true. After 14,
    /// isReposition stays false until stage 0, and stages not listed keep the flags as they were.
    /// Stages 3 and 7 look up a scene object by path every frame and throw if it is missing.
    /// </summary>
    void TriggerAct()
    {
        if(pState.TriggerState == 0)
        {
            isFollow = true;
            isReposition = true;
        }
        if (pState.TriggerState == 3)
        {
            isFollow = false;
            Vector3 SuicideTarget = GameObject.Find("SuicideMummyZone/MummySuicide").transform.position - transform.position;
            SuicideTarget.y = 0f;
            // Stage 3 aims only on the horizontal plane, while stage 7 below aims at the judge
            // including height, so the mummy can tilt there.
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(SuicideTarget), 0.1f);
            Speed = 0;
            anim.SetFloat(hash.SpeedFloat, Speed, 0.1f, Time.deltaTime);
        }
        if(pState.TriggerState == 7)
        {
            isFollow = false;
            Speed = 0;
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(GameObject.Find("CourtRoom/JudgeMummy").transform.position - transform.position), 0.1f);
            anim.SetFloat(hash.SpeedFloat, Speed, 0.1f, Time.deltaTime);
        }
        if(pState.TriggerState == 11)
        {
            isFollow = false;
        }
        if(pState.TriggerState == 12)
        {
            isFollow = false;
            Speed = 0;
        }
        if (pState.TriggerState == 14)
        {
            isReposition = false;
        }
    }

    /// <summary>
    /// 0 plays the laugh and 1 plays the scream, neither restarting if already playing. 2 stops the
    /// laugh, 3 stops the scream and 4 stops both; other values do nothing. Both clips loop, so a
    /// started sound runs until a stop call.
    /// </summary>
    public void Sound(int i)
    {
        if(i == 0)
        {
            if (!LaughtSource.isPlaying)
            {
                LaughtSource.Play();
            }
           
        }
        if (i == 1)
        {
            if (!ScreemSource.isPlaying)
            {
                ScreemSource.Play();
            }
           
        }
        if (i == 2)
        {
            LaughtSource.Stop();
          
        }
        if (i == 3)
        {

            ScreemSource.Stop();
        }
        if (i == 4)
        {
            LaughtSource.Stop();
            ScreemSource.Stop();
        }
    }

    private void OnTriggerEnter(Collider hit)
    {
        if (hit.tag == "Player")
        {
            anim.SetTrigger(hash.isHitTrigger);
        }
    }
    void CheckGround()
    {
        RaycastHit hitInfo;

        // The ray starts 0.1 above the pivot, so with the default GroundCheckDistance of 0.3 it
        // finds ground up to 0.2 below the pivot.
        if(Physics.Raycast(transform.position + (Vector3.up * 0.1f), Vector3.down, out hitInfo, GroundCheckDistance))
        {
            isGrounded = true;
        }
        else
        {
            isGrounded = false;
        }
    }

    AudioSource SetUpAudioSource(AudioClip clip)
    {
        // create the new audio source component on the game object and set up its properties
        AudioSource source = gameObject.AddComponent<AudioSource>();
        // Half volume and looping, with 3D falloff between 8 and 15 units; each call adds one more
        // source to this object.
        source.clip = clip;
        source.volume = 0.5f;
        source.loop = true;

        source.playOnAwake = false;
        source.minDistance = 8.0f;
        source.maxDistance = 15.0f;
        source.spatialBlend = 1.0f;
        return source;
    }
}
