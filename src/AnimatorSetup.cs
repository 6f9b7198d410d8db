/*
 * Holds an Animator and its hash table so that callers pass a speed each frame, which is written
 * to the speed parameter with damping.
 */
using UnityEngine;

public class AnimatorSetup {
	
	Animator anim;
	HashIDs hash;

	public float speedDampTime = 0.1f;

	public AnimatorSetup(Animator animator,HashIDs hashID)
	{
		anim = animator;
		hash = hashID;
	}


	public void Setup(float speed)
	{
		anim.SetFloat(hash.speed,speed,speedDampTime,Time.deltaTime);
	}
}
