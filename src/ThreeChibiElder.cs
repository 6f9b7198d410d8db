/*
 * Component with empty Start and Update.
 */
using UnityEngine;

public class ThreeChibiElder : MonoBehaviour {

	void Start ()
    {
		
	}
	

	void Update ()
    {
		
	}
}
