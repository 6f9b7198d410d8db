/*
 * Walks this object around WayPoints in a loop at a fixed Speed and passes that speed to the
 * Animator's Speed parameter each frame. Index is public, so it can be set to choose the first
 * waypoint.
 */
using UnityEngine;

public class DieInPollMummy : MonoBehaviour {

    public float Speed = 3;
    public float PatrolWaitTime = 1;
    public Transform[] WayPoints;

    public int Index; 

    float WaitTime;
    
    Animator anim;

    void Start ()
    {
        anim = GetComponent<Animator>();
    }

    
    void Update()
    {
        // An empty WayPoints array, or an Index set past its end, leaves the object standing and
        // skips the animator update.
        if (Index < WayPoints.Length)
        {
            if (Vector3.Distance(transform.position, WayPoints[Index].position) < 0.1f)
            {

                // Within 0.1 units of a waypoint the target advances, and after the last one it
                // wraps to 0; with 3 points the order is 0, 1, 2, 0.
                if (Index < WayPoints.Length-1)
                {
                    Index++;
                }
                else
                {
                    Index = 0;
                }
            }

            transform.position = Vector3.MoveTowards(transform.position, WayPoints[Index].position, Speed * Time.deltaTime);

            // The animator gets the configured Speed rather than the distance actually moved,
            // damped over 0.1 s.
            anim.SetFloat("Speed", Speed, 0.1f, Time.deltaTime);
        }
    }
}
