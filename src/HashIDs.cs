/*
 * Holds animator hash IDs for state paths and parameter names, filled by its Awake method from
 * fixed strings.
 */
using UnityEngine;

public class HashIDs : MonoBehaviour {

	public int walkToRunState;
	public int attackState;
	public int speed;
	public int attackBool;

	void Awake()
	{
		walkToRunState = Animator.StringToHash ("Base layer.walkToRun");
		attackState = Animator.StringToHash ("Attacking.Attack");
		speed = Animator.StringToHash ("Speed");
		attackBool = Animator.StringToHash ("isAttack");

	}
}
