using UnityEngine;

/// <summary>
/// Follows the same waypoint list as Andy in JoopPool, keeping its own index.
/// </summary>
public class SoldierMummy : MonoBehaviour 
{
    public Transform Target;
    private Animator anim;

    public float speed;
    public GameObject Trigger;
    JoopPool jp;
    public int WayPointIndex = 0;

    Rigidbody rigi;
	// Use this for initialization
	void Start () 
    {
        anim = GetComponent<Animator> ();
        rigi = GetComponent<Rigidbody>();

        jp = Trigger.GetComponent<JoopPool>();
	}
	
	// Update is called once per frame
	void Update () 
    {
        Follow();
	}

    void Follow()
    {
        if (Vector3.Distance(jp.WayPoint[WayPointIndex].position, transform.position) < 0.1f)
        {

            if (WayPointIndex < jp.WayPoint.Length - 1)
            {
                WayPointIndex++;
            }
            else
            {
                WayPointIndex = 0;
            }
        }
        // Direction is taken after the index may advance, so on the arrival frame the turn aims
        // at the next waypoint.
        Vector3 Direction = jp.WayPoint[WayPointIndex].position - transform.position;

        if (WayPointIndex == 2)
        {
            speed = 10f;
        }
        else
        {
            speed = 1.5f;
        }

        // Gravity is on only while heading to waypoint 0, letting the soldier drop on that leg.
        if (WayPointIndex < 1)//重力開始的地方
        {
            rigi.useGravity = true;
        }
        else
        {
            rigi.useGravity = false;
        }
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(Direction), 0.3f);
        transform.position = Vector3.MoveTowards(transform.position,jp.WayPoint[WayPointIndex].position , speed * Time.deltaTime);
        anim.SetFloat("Speed", speed, 0.1f, Time.deltaTime);

    }
}
