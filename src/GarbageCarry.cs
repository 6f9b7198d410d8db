using UnityEngine;

public class GarbageCarry : MonoBehaviour {

    GameObject player;
    public bool carry;

    Vector3 curV;

    void Start ()
    {
        player = GameObject.FindGameObjectWithTag("Player");
    }

    void Update()
    {
        if (carry)
        {
            curV = transform.position;
            curV.y = transform.position.y + 2;
            // While carried, the player is held 2 units above the hand every frame, overriding
            // physics movement.
            player.transform.position = curV;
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
