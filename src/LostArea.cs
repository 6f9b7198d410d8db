/*
 * Trigger zone that starts or resumes LostMummy's dialogue when the player enters. LM.State
 * chooses which flag or line index to reset. On exit it clears LM.isTrigger unless State is 9.
 */
using UnityEngine;

public class LostArea : MonoBehaviour {

  public LostMummy LM;
	
	
	// Use this for initialization
	void Start () {
  
	}
	
	// Update is called once per frame
	void Update () {
	
	}
  void OnTriggerEnter(Collider hit){
    if(hit.tag == "Player"){
      LM.isTrigger = true;
      // State 0 becomes 2, the start of the main talk. State 3 resumes the main lines from 9.
      // State 4 only reshows the answer button. Unlisted states change nothing but isTrigger.
      switch(LM.State){
        case 0:
          LM.State = 2;
          LM.isSpeak = true;
        break;
        case 2:
          LM.isSpeak = true;
          LM.MainSpeakIndex = 0;
        break;
        case 3:
          LM.isSpeak = true;
          LM.MainSpeakIndex = 9;
        break;
        case 4:
          LM.isPlayerAns = true;
        break;
        case 5:
          LM.isSpeak = true;
          LM.LostHappyIndex = 0;
        break;
        case 7:
          LM.isSpeak = true;
          LM.LostSadIndex = 0;
        break;
        case 8:
          LM.isSpeak = true;
        break;
      }
    }
  }
  void OnTriggerExit(Collider hit){
    if(hit.tag == "Player" && LM.State != 9){
      LM.isTrigger = false;
      
    }
  }

}
