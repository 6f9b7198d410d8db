/*
 * Carries the player with a FlyingRock on the same object. While the player touches it, the rock's
 * per-frame velocity is added to the player each Update.
 */
using UnityEngine;

public class MoveWithRock : MonoBehaviour {

	Vector3 rock;
	GameObject player;
	bool isMoving;
	FlyingRock path;

	// Use this for initialization
	void Start () {
		player =GameObject.FindWithTag ("Player");
		path = GetComponent<FlyingRock>();
	}
	
	// Update is called once per frame
	void Update () {
		if (isMoving) {
						player.transform.position += path.curVelocity;
				}
	}

	void OnCollisionStay(Collision col)
	{
		if (col.gameObject.tag == "Player") {
						print ("in");
			isMoving = true;
				}

	}

	/// <summary>
	/// The flag is cleared when any collider leaves, not only the player.
	/// </summary>
	void OnCollisionExit()
	{
		isMoving = false;
	}
}
