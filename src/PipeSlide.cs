/*
 * Drives the player through a pipe. After the player enters this trigger, each physics step pushes
 * the player's rigidbody toward the current point in pipePos and turns the view toward it, moving
 * on to the next point once within 1 unit. PipeSlideStop ends the slide by clearing startSlide.
 */
using UnityEngine;

public class PipeSlide : MonoBehaviour {
    
    public Transform[] pipePos;


    GameObject player;

    PlayerStates pState;

    public Vector3 slideDir;

    Rigidbody rigi;

    public float slideSpeed = 1;
    public bool startSlide;
    
    public int pipeIndex;


    void Start ()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        rigi = player.GetComponent<Rigidbody>();
        pState = player.GetComponent<PlayerStates>();
    }


    void FixedUpdate()
    {
        if (startSlide)
        {
            // The index stops at the last point. With 4 points it runs 0, 1, 2, 3 and stays at 3,
            // pulling the player there until the slide stops.
            if (Vector3.Distance(player.transform.position, pipePos[pipeIndex].position) < 1 && pipeIndex < pipePos.Length-1)
            {
                pipeIndex++;
            }
            slideDir = pipePos[pipeIndex].position - player.transform.position;
            pState.NoConsLookTo(pipePos[pipeIndex].position);
            // slideDir is not normalized, so the pull grows with distance: 6 units away with
            // slideSpeed 1 gives a force of 6.
            rigi.AddForce(slideDir * slideSpeed);
        }
    }

    void OnTriggerEnter(Collider hit)
    {
        if(hit.tag == "Player")
        {
            startSlide = true;
            // Each entry restarts at the first point.
            pipeIndex = 0;
        }
    }

    /// <summary>
    /// Draws the path between consecutive points in magenta.
    /// </summary>
    private void OnDrawGizmos()
    {
        for (int i = 0; i < pipePos.Length; i++)
        {
            if (i + 1 < pipePos.Length)
            {
                Debug.DrawLine(pipePos[i].position, pipePos[i + 1].position,Color.magenta);
            }
        }
    }
}
