/*
 * Casts four rays each physics step from this object toward four offset transforms and stores what
 * they hit; the gizmo pass outlines the quad between the four hit points. Each frame it also turns
 * the object toward the left offsets when the Left or Down CamHit reports a hit. The rays have no
 * length limit.
 */
using UnityEngine;

public class PlayerSight : MonoBehaviour {

    public Transform LeftUpOffset, LeftDownOffset, RightUpOffset, RightDownOffset;
    public CamHit Left, Right, Down, Up;
    public Vector3 wantedDir;
    RaycastHit hitLeftUp, hitLeftDown, hitRightUp, hitRightDown;
    Quaternion q;
    float t;
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        print(transform.forward);
        CamSight();
	}

    private void FixedUpdate()
    {
        if (Physics.Raycast(transform.position, LeftUpOffset.position - transform.position, out hitLeftUp))
        {
        }
        if (Physics.Raycast(transform.position, LeftDownOffset.position - transform.position, out hitLeftDown))
        {
        }
        if (Physics.Raycast(transform.position, RightUpOffset.position - transform.position, out hitRightUp))
        {
        }
        if (Physics.Raycast(transform.position, RightDownOffset.position - transform.position, out hitRightDown))
        {
        }
    }

    void CamSight()
    {
        if (Left.hit)
        {
            wantedDir = LeftUpOffset.position - transform.position;
            transform.forward = wantedDir;
            // forward was just set to wantedDir, so projecting wantedDir onto it returns its full
            // length, and the Slerp toward the offset's direction keeps the object facing it.
            t = Vector3.Project(wantedDir, transform.forward).magnitude;
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(wantedDir), 0.7f);
        }

        if (Down.hit)
        {
            wantedDir = LeftDownOffset.position - transform.position;
            transform.forward = wantedDir;
        }
    }

    private void OnTriggerEnter(Collider hit)
    {

    }

    private void OnDrawGizmos()
    {
        Debug.DrawLine(hitLeftUp.point, hitLeftDown.point);
        Debug.DrawLine(hitLeftUp.point, hitRightUp.point);
        Debug.DrawLine(hitRightUp.point, hitRightDown.point);
        Debug.DrawLine(hitRightDown.point, hitLeftDown.point);
    }
}
