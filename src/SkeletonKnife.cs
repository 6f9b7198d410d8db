/*
 * Checks each trigger contact for the lowercase "player" tag, taking no action on a match.
 */
using UnityEngine;

public class SkeletonKnife : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }
    void OnTriggerEnter(Collider hit)
    {
        if (hit.tag == "player")
        {

        }
    }
}
