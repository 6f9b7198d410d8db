/*
 * Opens a door's Animator while the player stands in this trigger, and closes it on exit. An
 * opening sound plays once per visit.
 */
using UnityEngine;

public class OpenCloseDoor : MonoBehaviour {
	Animator ani;
	public GameObject Door;
	bool isOpen = false;
	AudioSource openSoundSource;
	public AudioClip OpenSound;
	bool sound;

	/// <summary>
	/// The source is fully 3D, heard fully within 8 units and fading out by 15.
	/// </summary>
	void Awake(){
		openSoundSource = SetUpAudioSource(OpenSound);
	}

	void Start () {
		ani = Door.GetComponent<Animator>();
	}
	
	void Update () {
		ani.SetBool("isOpen", isOpen);
	}

	void OnTriggerStay(Collider hit){
		if(hit.tag == "Player"){
			isOpen = true;
			// OnTriggerStay fires on every physics step, so the flag keeps the sound from
			// restarting; leaving the trigger clears it for the next visit.
			if(!sound){
				openSoundSource.Play();
				sound = true;
			}
		}
	}

	void OnTriggerExit(Collider hit){
		if(hit.tag == "Player"){
			isOpen = false;
			sound = false;
		}
	}

	private AudioSource SetUpAudioSource(AudioClip clip){
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = 0.5f;
		source.loop = false;
		source.playOnAwake = false;
		source.minDistance = 8;
        source.maxDistance = 15;
        source.spatialBlend = 1f;
		return source;
	}
}
