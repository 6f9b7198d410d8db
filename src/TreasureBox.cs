/*
 * Fetches the Animation component of the object named chest_epic into anim each frame; its trigger
 * handler does nothing.
 */
using UnityEngine;

public class TreasureBox : MonoBehaviour {

    Animation anim;

    void Start () {
		
	}
	

	void Update ()
    {

        anim = GameObject.Find("chest_epic").GetComponent<Animation>();
    }

    void OnTriggerEnter()
    {
        
    }
}
