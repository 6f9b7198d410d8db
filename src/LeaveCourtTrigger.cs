/*
 * When the player enters, activates LeaveWall, but only once the BadLuckMummy, JudgeMummy and
 * VictimMummy scripts on the given objects all have isTrigger set. The combined flag is also
 * printed to the console.
 */
using UnityEngine;

public class LeaveCourtTrigger : MonoBehaviour {

    public GameObject LeaveWall;
    public GameObject BadLuck_rest;
    public GameObject Judge_rest;
    public GameObject Victim;
	BadLuckMummy badLuck;
    JudgeMummy judge;
    VictimMummy victim;

	// Use this for initialization
	void Start () {
		badLuck = BadLuck_rest.GetComponent<BadLuckMummy>();
        judge = Judge_rest.GetComponent<JudgeMummy>();
        victim = Victim.GetComponent<VictimMummy>();
	}

    void OnTriggerEnter(Collider hit)
    {
        if (hit.tag == "Player")
        {
            print(badLuck.isTrigger && judge.isTrigger && victim.isTrigger);
            if (badLuck.isTrigger && judge.isTrigger && victim.isTrigger)
            {
                LeaveWall.SetActive(true);
            }
        }
    }
}
