/*
 * After the mummy's main speech has finished, each time the player enters it flips the mummy's
 * isTrigger, pausing or resuming its walk; turning it off also hides its subtitle.
 */
using UnityEngine;

public class SuicideOutTrigger : MonoBehaviour {
	public GameObject Suicide;
	private SuicideMummy sm;
	// Use this for initialization
	void Start () {
		sm = Suicide.GetComponent<SuicideMummy>();
	}
	
	void OnTriggerEnter(Collider hit){
		if(hit.tag == "Player"){
			if(sm.MainSpeakIndex == sm.MainSpeak.Length){
				if(sm.isTrigger){
					sm.isSpeak = false;
				}else{
					// An upset line cut off by the pause goes on, so that it can end and the mummy walk on.
					sm.isSpeak = sm.MummyState == 4;
				}
				sm.isTrigger = !sm.isTrigger;
			}
		}
	}
}
