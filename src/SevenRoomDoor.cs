/*
 * Eases this door toward TargetRotation when the player enters its trigger, and back to its
 * starting rotation on a re-entry during opening.
 */
using UnityEngine;

public class SevenRoomDoor : MonoBehaviour {
    GameObject player;
    /// <summary>
    /// 0 means idle, 1 means turning toward TargetRotation, and 2 means turning back to
    /// StartRotation.
    /// </summary>
    int OpenState;

    public Transform TargetRotation;
    /// <summary>
    /// Fraction of the remaining angle covered per frame: 0.05 closes 5% of the gap each frame, so
    /// the door slows near the end and its speed depends on frame rate.
    /// </summary>
    public float Speed = 0.05f;
   
    Quaternion StartRotation;


    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        
        StartRotation = transform.rotation;
    }

    void Update()
    {
        if (OpenState == 1)
        {
            transform.rotation = Quaternion.Slerp(transform.rotation, TargetRotation.rotation, Speed);

            // Stops at 0.01 degrees because the easing only approaches the target.
            if (Quaternion.Angle(transform.rotation, TargetRotation.rotation) < 0.01f)
            {
                OpenState = 0;
            }
        }

        if (OpenState == 2)
        {
            transform.rotation = Quaternion.Slerp(transform.rotation, StartRotation, Speed);

            if (Quaternion.Angle(transform.rotation, StartRotation) < 0.01f )
            {
                OpenState = 0;
            }
        }
    }


    
    void OnTriggerEnter(Collider hit)
    {
        if (hit.tag == "Player")
        {
            // Each visit opens the door (1), or sends it back (2) while it is still opening.
            if (OpenState != 1)
            { 
                OpenState = 1; 
            }
            else
            {
                OpenState = 2; 
            }
        }

    }
}
