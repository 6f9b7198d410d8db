using UnityEngine;

/// <summary>
/// Shows the exit wall only when the player enters after the rest-room BadLuck, the judge and the
/// victim have all been triggered.
/// </summary>
public class LeaveCourtTrigger : MonoBehaviour {

    public GameObject LeaveWall;
    public GameObject BadLuck_rest;
    public GameObject Judge_rest;
    public GameObject Victim;
	BadLuckMummy B;
    JudgeMummy J;
    VictimMummy V;

	// Use this for initialization
	void Start () {
		B = BadLuck_rest.GetComponent<BadLuckMummy>();
        J = Judge_rest.GetComponent<JudgeMummy>();
        V = Victim.GetComponent<VictimMummy>();
	}

    void OnTriggerEnter(Collider hit)
    {
        if (hit.tag == "Player")
        {
            print(B.isTrigger && J.isTrigger && V.isTrigger);
            if (B.isTrigger && J.isTrigger && V.isTrigger)
            {
                LeaveWall.SetActive(true);
            }
        }
    }
}
