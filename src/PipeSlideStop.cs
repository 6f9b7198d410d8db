/*
 * Stops the slide on pipeObj's PipeSlide whenever any collider enters this trigger, and gives the
 * player's view control back through LookReturn.
 */
using UnityEngine;

public class PipeSlideStop : MonoBehaviour {
    
    PipeSlide pipe;

    PlayerStates pState;
    public GameObject pipeObj;

    void Start ()
    {
        pipe = pipeObj.GetComponent<PipeSlide>();
        pState = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerStates>();
    }

    void OnTriggerEnter()
    {
        pipe.startSlide = false;
        pState.LookReturn();
    }
}
