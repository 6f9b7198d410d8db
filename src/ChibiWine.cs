using UnityEngine;

public class ChibiWine : MonoBehaviour {

	void Start ()
    {
		
	}
	

	void Update ()
    {
		
	}

    void OnTriggerEnter(Collider hit)
    {
        if(hit.tag == "Player")
        {
            // The player takes the wine for the elders; the pickup disappears.
            hit.GetComponent<PlayerStates>().putWine = true;
            Destroy(gameObject);
        }
    }
}
