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
            // The pickup disappears as soon as the player touches it.
            Destroy(gameObject);
        }
    }
}
