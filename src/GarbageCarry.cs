/*
 * Once the player touches this trigger, carry stays set. Each frame it then pins the player 2
 * units above this object, so the player rides along with it until GarbegeDropping clears carry.
 */
using UnityEngine;

public class GarbageCarry : MonoBehaviour {

    GameObject player;
    public bool carry;

    Vector3 playerPos;

    void Start ()
    {
        player = GameObject.FindGameObjectWithTag("Player");
    }

    void Update()
    {
        if (carry)
        {
            playerPos = transform.position;
            playerPos.y = transform.position.y + 2;
            player.transform.position = playerPos;
        }
    }

    void OnTriggerEnter(Collider hit)
    {
        if(hit.tag == "Player")
        {
            carry = true;
        }
    }
}
