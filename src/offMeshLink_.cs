using UnityEngine;

/// <summary>
/// Empty component that does nothing each frame.
/// </summary>
public class offMeshLink_ : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
