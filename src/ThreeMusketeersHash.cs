/*
 * Turns four Animator parameter and state names into integer IDs once in Awake, before any Start
 * runs, so ThreeMusketeers can set parameters by ID.
 */
using UnityEngine;

public class ThreeMusketeersHash : MonoBehaviour {

    public int SpeedFloat;
    public int MotionState;
    public int isHitTrigger;
    public int isHitState;

    void Awake()
    {
        SpeedFloat = Animator.StringToHash("Speed");
        MotionState = Animator.StringToHash("Base Layer.Motion");
        isHitTrigger = Animator.StringToHash("isHit");
        isHitState = Animator.StringToHash("Base Layer.takeDamage");
    }
}
