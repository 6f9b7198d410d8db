/*
 * Raises the mummy's head while the player is inside this trigger and lowers it when the player
 * leaves, through the Animator bool HeadUp. OnTriggerStay sets the bool again on each physics step
 * the player stays.
 */
using UnityEngine;

public class MummyCorner : MonoBehaviour
{
    public Transform Neck;
    public Transform playerFirstCam;

    Animator anim;

    int index;

    Vector3[] MirroP = new Vector3[] { new Vector3(293.371f, 28.173f, 275.906f), new Vector3(293.21f, 28.173f, 278.09f) };
    Quaternion[] MirroR = new Quaternion[] { Quaternion.AngleAxis(-50.855f, Vector3.up), Quaternion.AngleAxis(-112.096f, Vector3.up) };

    void Start ()
    {        
        anim = GetComponent<Animator>();
    }


   

    void OnTriggerStay(Collider hit)
    {
        if (hit.tag == "Player")
        {
            anim.SetBool("HeadUp",true);
        }

    }

    void OnTriggerExit(Collider hit)
    {
        if(hit.tag == "Player")
        {
            anim.SetBool("HeadUp", false);
        }
    }

}
