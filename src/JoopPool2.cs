using UnityEngine;

/// <summary>
/// Second trigger that toggles the same JoopPool flag, so either entry point starts or stops the
/// scene.
/// </summary>
public class JoopPool2 : MonoBehaviour {
    JoopPool jp;
    public GameObject Trigger;
	// Use this for initialization
	void Start () {
        jp = Trigger.GetComponent<JoopPool>();
	}
	
	// Update is called once per frame
	void Update () {

	}

    void OnTriggerEnter(Collider hit)
    {
        if (hit.tag == "Player")
        {
            jp.isTrigger = !jp.isTrigger;
        }
    }
}
