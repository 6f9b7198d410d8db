/*
 * Moves a mummy in one of two modes, chosen by isPatrol: patrolling WayPoints in order, or
 * wandering to random flat points within WanderRange. In both modes the step speed is the
 * remaining offset projected on the facing direction, and the body turns smoothly toward the
 * target. That speed also feeds the Animator's Speed. DisableY flattens the direction so height
 * differences are ignored.
 */
using UnityEngine;

public class PoolMummy : MonoBehaviour
{
    /// <summary>
    /// Overwritten by the first Update that moves the mummy.
    /// </summary>
    float Speed = 5;
    public float PatrolWaitTime = 1;
    public Transform[] WayPoints;

    int Index;

    float WaitTime;
    float WalkTime;

    public float WanderRange = 1;

    Animator anim;
    public bool isPatrol;
    public bool DisableY;
    Vector3 ranDir;

    void Start ()
    {
        anim = GetComponent<Animator>();
        // In wander mode the first target is chosen here, so it exists before the first Update.
        if (!isPatrol)
        {
            ranDir = Random.insideUnitSphere * WanderRange;
            ranDir.y = 0;
            ranDir += transform.position;
        }
    }

    void Update()
    {
        if (isPatrol)
        {
            if (Index < WayPoints.Length)
            {
                // Waypoints 5 and 10 hold the mummy for PatrolWaitTime; any other waypoint is
                // passed at once.
                if (Vector3.Distance(transform.position, WayPoints[Index].position) < 0.1f)
                {
                    // Index 10, or the last waypoint of a shorter patrol, loops back to 0.
                    if (Index == 5 || Index == 10)
                    {
                        WaitTime += Time.deltaTime;

                        if (WaitTime >= PatrolWaitTime)
                        {
                            WaitTime = 0;

                            if(Index == 10)
                            {
                                Index = 0;
                            }
                            else
                            {
                                // With 6 waypoints, leaving index 5 gives (5 + 1) % 6 = 0.
                                Index = (Index + 1) % WayPoints.Length;
                            }
                            
                        }
                    }
                    else
                    {
                        Index = (Index + 1) % WayPoints.Length;
                    }
                   
                }

                Vector3 Dir = WayPoints[Index].position - transform.position;

                if (DisableY)
                {
                    Dir.y = 0;
                }

                // A target 4 units straight ahead gives Speed 4, so steps shrink as the mummy
                // closes in. A target directly to the side gives 0 until the turn brings it ahead.
                Speed = Vector3.Project(Dir, transform.forward).magnitude;

                transform.position = Vector3.MoveTowards(transform.position, WayPoints[Index].position, Speed * Time.deltaTime);

                // Each frame turns a fifth of the remaining angle toward the target.
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(Dir),0.2f);
           
            }
        }
        else
        {
            WalkTime += Time.deltaTime;

            // A new target is picked after a PatrolWaitTime wait, which starts once 2 s of walking
            // have passed or the target is within 0.1 units.
            if(WalkTime >= 2 || Vector3.Distance(transform.position,ranDir) < 0.1f)
            {
                WaitTime += Time.deltaTime;

                if (WaitTime >= PatrolWaitTime)
                {
                    // Zeroing y of a sample such as (0.3, 0.8, -0.4) gives the offset (0.3, 0,
                    // -0.4), which is added to the current position.
                    ranDir = Random.insideUnitSphere * WanderRange;
                    ranDir.y = 0;
                    ranDir += transform.position;
                    WaitTime = 0;
                    WalkTime = 0;
                }
            }

            Vector3 Dir = ranDir - transform.position;

            if (DisableY)
            {
                Dir.y = 0;
            }

            Speed = Vector3.Project(Dir, transform.forward).magnitude;

            transform.position = Vector3.MoveTowards(transform.position, ranDir, Speed * Time.deltaTime);
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(Dir), 0.2f);
        }

        // Damped over 0.1 s.
        anim.SetFloat("Speed", Speed, 0.1f, Time.deltaTime);
    }
}
