/*
 * Teleports the object tagged Player to TargetPoint the moment a collider tagged Player enters
 * this trigger; the player reference is looked up once in Start.
 */
using UnityEngine;

public class ArchesDegreeJump : MonoBehaviour
{
    GameObject player;

    public Transform TargetPoint;

    void Start ()
    {
        player = GameObject.FindGameObjectWithTag("Player");
    }

    void OnTriggerEnter(Collider hit)
    {
        if(hit.tag == "Player")
        {
            player.transform.position = TargetPoint.position;
        }

        if (hit.tag == "ChibiMummy")
        {
        }
    }
}
