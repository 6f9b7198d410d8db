/*
 * Sends the elevator on the object named TrapFloor to floor 1 when the player enters this trigger.
 */
using UnityEngine;

public class SimpleElevator_F1 : MonoBehaviour
{
    SimpleElevator2F main;
	// Use this for initialization
	void Start ()
    {
        main = GameObject.Find("TrapFloor").GetComponent<SimpleElevator2F>();
	}
	
    void OnTriggerEnter(Collider hit)
    {
        if (hit.tag == "Player")
        {
            main.floor = 1;
            main.isMoving = true;
        }
       
    }
}
