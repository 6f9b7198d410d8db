/*
 * Makes a companion mummy follow the player and react to PlayerStates.TriggerState, which other
 * scripts set. Animator parameter hashes come from the ThreeMusketeersHash on the Justice mummy.
 * Laugh and scream loops are started and stopped by Sound calls tied to the Animator.
 */
using UnityEngine;

public class NoHeartMummy : MonoBehaviour {
    private GameObject Justice;
	private GameObject Idiot;
    private GameObject player;
    public Transform Reposition;
    private PlayerStates pState;
	private ThreeMusketeersHash hash;
	private Animator anim;
	private AudioSource audi;
	public AudioClip Laught;
	public AudioClip Screem;

	public float Speed = 1.0f;
	public float StopDistance = 3.0f;
	public float RepositionDistance = 15.0f;
	bool isFollow = true;
	private AudioSource LaughtSource;
	private AudioSource ScreemSource;

	/// <summary>
	/// Both sources are created in Awake so they exist before any Animator call to Sound.
	/// </summary>
	void Awake(){
		LaughtSource = SetUpAudioSource(Laught);
		ScreemSource = SetUpAudioSource(Screem);
	}

    void Start(){
        player = GameObject.FindGameObjectWithTag("Player");
        Justice = GameObject.FindGameObjectWithTag("JusticeMummy");
		Idiot = GameObject.FindGameObjectWithTag("IdiotMummy");
        pState = player.GetComponent<PlayerStates>();
		anim = GetComponent<Animator>();
		hash = Justice.GetComponent<ThreeMusketeersHash>();
		audi = GetComponent<AudioSource>();
    }

    void Update(){
		// TriggerAct runs first, so a state that stops following takes effect on the same frame.
		TriggerAct();
		if(isFollow){
			//Rotation
			Vector3 dir = player.transform.position - transform.position;
            dir.y = 0; //This allow the Mummy only rotate in (Y Rotation) 
            
            // Unlike dir, this keeps the height difference, and it is only used to work out speed.
            Vector3 toPlayer = player.transform.position - transform.position;
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(dir), 0.1f);
			
			// If the player is too far away the mummy jumps to Reposition. Inside StopDistance it
			// stands still. Otherwise its speed is the player offset projected on its facing, so
			// with the player 10 units straight ahead it moves at 10 per second and slows as it
			// closes in.
			if(Vector3.Distance(player.transform.position, transform.position) > RepositionDistance){
				transform.position = Reposition.position;
			}else if(Vector3.Distance(player.transform.position, transform.position) < StopDistance){
				Speed = 0;
			}else{
				Speed = Vector3.Project(toPlayer, transform.forward).magnitude;
				//Movement
				transform.position = Vector3.MoveTowards(transform.position, player.transform.position, Speed * Time.deltaTime);
			}
			anim.SetFloat(hash.SpeedFloat, Speed, 0.1f, Time.deltaTime);
		}
    }

	//State
	private void TriggerAct(){
		if(pState.TriggerState == 0) isFollow = true;

		// State 3 pins the mummy at a fixed spot near the other scene each frame. It turns toward
		// the object found by path every frame and stops.
		if (pState.TriggerState == 3){
			isFollow = false;
			transform.position = new Vector3(278.815f, 28.361f, 347.278f);
			//Rotation
			Vector3 dir1 = GameObject.Find("SuicideMummyZone/MummySuicide").transform.position - transform.position;
            dir1.y = 0; //This allow the Mummy only rotate in (Y Rotation) 
            
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(dir1), 0.1f);
			Speed = 0;
			anim.SetFloat(hash.SpeedFloat, Speed, 0.1f, Time.deltaTime);
		}

		// State 7 stops the mummy and turns it toward the judge object found by path.
		if (pState.TriggerState == 7){
			isFollow = false;
			Speed = 0;
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(GameObject.Find("CourtRoom/JudgeMummy").transform.position - transform.position), 0.1f);
			anim.SetFloat(hash.SpeedFloat, Speed, 0.1f, Time.deltaTime);
		}

		// State 11 only stops following; the mummy stays where it is.
		if(pState.TriggerState == 11) isFollow = false;
	}

	//跟Animator的反應有關
	public void Sound(int i){
		// Codes 0 and 1 start the laugh or scream only if it is not already playing, 2 and 3 stop
		// one, and 4 stops both.
		if(i == 0 && !LaughtSource.isPlaying) LaughtSource.Play();
		if(i == 1 && !ScreemSource.isPlaying) ScreemSource.Play();
		if(i == 2) LaughtSource.Stop();
		if(i == 3) ScreemSource.Stop();
		if(i == 4){
			LaughtSource.Stop();
			ScreemSource.Stop();
		}
	}

	//Animator
	void OnTriggerEnter(Collider hit){
		if (hit.tag == "Player"){
			anim.SetTrigger(hash.isHitTrigger);
		}
	}

	private AudioSource SetUpAudioSource(AudioClip clip){
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = 0.5f;
		source.loop = true;
		source.playOnAwake = false;
		return source;
	}
}
