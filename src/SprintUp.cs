/*
 * Launches the player through staged movement that starts when the player enters this trigger.
 * This object rises to UpPosition carrying the player's height. TopSprint then slides to
 * ForwardPosition, moving the player along z. Next the player is drawn toward PlayerFly for
 * StopWaitTime seconds with the view aimed there, and finally TopSprint returns to TopSprintWall
 * and this object to BottomFloor. The rise, sprint and ReturnMove flags hand over between stages,
 * and FixedUpdate adds impulses toward PlayerFly while playerSprint is true.
 */
using UnityEngine;

public class SprintUp : MonoBehaviour
{
    private Transform UpPosition;
    private Transform ForwardPosition;
    private Transform back;
    private Transform down;

    private GameObject TopSprint;
    private GameObject player;
    //第2次修上的 作用的話就是當Player衝力時 面向的點
    private PlayerStates pState;
    private Transform playerFly;

    private Rigidbody rigi;
    private bool rise = false;
    private bool sprint = false;
    /// <summary>
    /// Public and only ever cleared in this class; while true, FixedUpdate pushes the player's
    /// rigidbody.
    /// </summary>
    public bool playerSprint;
    private bool ReturnMove = false;
    private float StopTime;
    public float StopWaitTime;
    Vector3 playerPos;

    public float speed = 1f;
    public float PushForce = 2f; 

    // Use this for initialization
    void Start()
    {
        UpPosition = GameObject.Find("DungeonWay/Traps/UpPosition").transform;
        ForwardPosition = GameObject.Find("DungeonWay/Traps/ForwardPosition").transform;
        TopSprint = GameObject.Find("DungeonWay/Traps/TopSprint");
        player = GameObject.FindGameObjectWithTag("Player");

        pState = player.GetComponent<PlayerStates>();
        playerFly = GameObject.Find("DungeonWay/Traps/PlayerFly").transform;

        back = GameObject.Find("DungeonWay/Traps/TopSprintWall").transform;
        down = GameObject.Find("DungeonWay/Traps/BottomFloor").transform;

        rigi = player.GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        if (rise)
        {
            // Arrival is checked before the step, so the frame that hands over to sprint still
            // steps once and carries the player.
            if (Vector3.Distance(transform.position, UpPosition.position) < 0.1f)
            {
                rise = false;
                sprint = true;
            }
            transform.position = Vector3.MoveTowards(transform.position, UpPosition.position, speed * Time.deltaTime);

            // The player keeps x and z and takes this object's height.
            playerPos = transform.position;
            playerPos.x = player.transform.position.x;
            playerPos.z = player.transform.position.z;
            player.transform.position = playerPos;
        }
       
	if (sprint)
	    {
		    pState.LookTo(playerFly.position);

		    // Once TopSprint is in place, StopTime counts up to StopWaitTime while the player
		    // drifts toward PlayerFly; then the return stage starts and the view is handed back.
		    if (Vector3.Distance(TopSprint.transform.position, ForwardPosition.position) < 0.1f)
		    {
                player.transform.position = Vector3.MoveTowards(player.transform.position, playerFly.position, speed * Time.deltaTime); 

                StopTime += Time.deltaTime;
	            if(StopTime >= StopWaitTime)
	            {
                    sprint = false;
                    ReturnMove = true;
                    playerSprint = false;

                    pState.LookReturn();
                    StopTime = 0;
	            }
		    }
		    else
		    {
                TopSprint.transform.position = Vector3.MoveTowards(TopSprint.transform.position, ForwardPosition.position, speed * Time.deltaTime);

                //第3次修正 只要做出往前的"趨勢"就好了
                playerPos = TopSprint.transform.position;
                playerPos.x = player.transform.position.x;
                playerPos.y = player.transform.position.y;
                playerPos.z -= 0.5f;
                player.transform.position = playerPos;
            }	
	    }


        if (ReturnMove)
        {
            // Ends only when both pieces are within 0.1 units of their rest points; until then
            // each keeps stepping.
            if (Vector3.Distance(TopSprint.transform.position, back.position) < 0.1f && Vector3.Distance(transform.position,down.position )< 0.1f)
            {
                ReturnMove = false;
            }
            TopSprint.transform.position = Vector3.MoveTowards(TopSprint.transform.position, back.position, speed * Time.deltaTime);
            transform.position = Vector3.MoveTowards(transform.position, down.position, speed * Time.deltaTime);

        }
    }

    void FixedUpdate()
    {
        if (playerSprint)
                {
            //原先程式碼是一往無前 現在要用向量 來計算一個朝向性
            Vector3 pF = playerFly.position - player.transform.position;//目標和自己的距離！

	        // The impulse is the offset to PlayerFly scaled by PushForce, applied every physics
	        // step: 4 units away with PushForce 2 gives 8, shrinking as the player nears.
	        rigi.AddForce(pF * PushForce, ForceMode.Impulse);
	    }
    }

    void OnTriggerEnter(Collider hit)
    {
        if (hit.tag == "Player")
        {
            // Each player entry starts the rise again.
            rise = true;
        }
    }
}
