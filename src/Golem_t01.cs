/*
 * Moves a golem in one of two modes chosen by jumpState: NavMesh movement, and a jump sequence
 * started by a trigger. NavMesh movement is a state machine in AttackState. In 0 it chases the
 * skeleton and casts magic, in 2 it walks to SoulBall, in 1 it grabs the ball until the endPos
 * curve passes 0.9, and in 3 it waits near the skeleton. Out of range, it follows HuntPoint when
 * guided and patrols wayPoint otherwise. OnAnimatorIK pins the right hand and feet to positions
 * set by GrabBody and VerticalMove.
 */
using UnityEngine;

public class Golem_t01 : MonoBehaviour {

    public float WalkSpeed = 1f;
    public float chasingSpeed = 3f;
    private float speedDampTime = 0.1f;
    public float chaseSkeDistance = 10f;
    public float attackSkeDistance = 6f;
    public float existTime = 4f;
    /// <summary>
    /// States used: 0 chase and cast, 1 grab in progress, 2 approach the soul, 3 idle near the
    /// skeleton. The default is 3.
    /// </summary>
    public int AttackState = 3;
    public bool ShowPath;
    public Color PathColor=Color.black;
    public Color HuntPathColor=Color.white;
    public Transform JumpLPos1;
    public Transform JumpRPos1;
    public Transform JumpLPos2;
    public Transform JumpRPos2;

    //animator
    private Animator anim;
    private NavMeshAgent nav;
    private Transform skeleton;
    //hash
    int iceLocalMotion;
    /// <summary>
    /// These hashes are set in Start. MagicAttackState is compared with fullPathHash, so it needs
    /// the layer-qualified name.
    /// </summary>
    int MagicAttackState;
    int MagicAttackBool;
    int speedFloat;
    int anglarSpeedFloat;
    int grabBool;
    int grabState;
    int endPos;
    int JumpUp;
    int JumpDown;
    int isJump;
    int isDoubleJump;

    float speed;
    public Transform[] wayPoint;
    int wayPointIndex;
    public bool isGuided;
    public Transform[] HuntPoint;
    int HuntPointIndex;
    //IK
    public bool UseIK;
    public bool RightHandIK;
    public Vector3 RightHandPos;
    Vector3 LeftFootPos;
    Vector3 RightFootPos;
    int HandAnimWeightFloat;
    public float HandAnimWeight;
    public Transform LF;
    public Transform RF;
    Vector3 skeDir;

    public GameObject SoulBall;
    public GameObject AttackMagic;
    /// <summary>
    /// Holds the last spawned spell. Once Destroy removes it, Unity's null comparison lets a new
    /// cast start.
    /// </summary>
    Object magic;
    Transform skeFPos;
    int attackCount;
    Animation animState;
    public float magicTime;
    bool isCoroutine;
    AnimatorStateInfo anInfo;
    /// <summary>
    /// 0 runs NavMesh movement, 1, 2 and 3 run VerticalMove.
    /// </summary>
    public int jumpState;

 
	// Use this for initialization
	void Start () {
        anim = GetComponent<Animator>();
        animState = GetComponent<Animation>();
        nav = GetComponent<NavMeshAgent>();

        skeleton = GameObject.FindGameObjectWithTag("Skeleton").transform;
        skeFPos = skeleton.FindChild("Forward");

        iceLocalMotion = Animator.StringToHash("Base Layer.IceCreatureLocalMotion");
        MagicAttackState = Animator.StringToHash("MagicAttack.MAttack");
        MagicAttackBool = Animator.StringToHash("Attack");
        speedFloat = Animator.StringToHash("Speed");
        anglarSpeedFloat = Animator.StringToHash("AnglarSpeed");
        grabBool = Animator.StringToHash("isGrab");
        grabState = Animator.StringToHash("IdleGrab_LowFront");

        endPos = Animator.StringToHash("endPos");
        HandAnimWeightFloat = Animator.StringToHash("HandWeight");
        JumpDown = Animator.StringToHash("Idle_JumpDownHigh_Roll_Idle");
        JumpUp = Animator.StringToHash("HumanoidIdleJumpUp");

        isJump = Animator.StringToHash("isJump");
        isDoubleJump = Animator.StringToHash("isDoubleJump");

 
    }
	
	// Update is called once per frame
	void Update () {

        if(jumpState == 1 || jumpState == 2 || jumpState == 3)
        {
            VerticalMove();

            // VerticalMove always sets isJump, so this moves jumpState to 3 in the same frame,
            // where VerticalMove goes on with the second jump.
            if (anim.GetBool(isJump))
                jumpState = 3;
        }
        else if (jumpState == 0)
            HorizontalMove();
       
    }

    void HorizontalMove()
    {
        // The grab state skips Resume, so the stop made by GrabBody lasts until the grab ends.
        if (AttackState != 1)
            nav.Resume();

        if (AttackState == 1)  //抓靈魂
        {
            if (anim.GetFloat(endPos) > 0.9)
            {               
                RightHandIK = false;
                anim.SetBool(grabBool, false);              
                SoulBall.SetActive(false);
                AttackState = 3;
            }
            // This gives (0,99,0) with a magnitude of 99. Above chaseSkeDistance (default 10), it
            // forces the out-of-range branch, which only sets a destination for the stopped agent.
            skeDir = Vector3.up * 100 - Vector3.up;
        }
        else if (AttackState == 2)  //偽裝
        {
            skeDir = SoulBall.transform.position - transform.position;
        }
        else
            skeDir = skeleton.position - transform.position;

       
        // In state 3, neither inner branch matches, so the golem takes no action while inside this
        // range.
        if (skeDir.magnitude < chaseSkeDistance)
        {
            if (AttackState == 2)    //偽裝
            {
                anim.SetBool(MagicAttackBool, false);

                if (skeDir.magnitude < 1.5f)
                {
                    GrabBody();
                }
            }
            else if (AttackState == 0)  //追骷髏
            {
                // The Attack bool is cleared once layer 1 reaches the attack state, so each cast
                // sets it once.
                if (anim.GetCurrentAnimatorStateInfo(1).fullPathHash == MagicAttackState )
                {  
                    anim.SetBool(MagicAttackBool, false);                
                }
                ChasingSke();
            }

        }
        else if (isGuided)  //引導
        {
            // With an empty HuntPoint, guided mode does nothing and does not fall back to
            // patrolling.
            if(HuntPoint.Length != 0)   //找不就跳掉
            Hunting();
        }
        else if (wayPoint.Length != 0)   //巡邏
        {
            Patrolling();
        }

        // In states 1 and 3, speed keeps the last value set by a movement method.
        anim.SetFloat(speedFloat, speed, speedDampTime, Time.deltaTime);
    }

    void VerticalMove()
    {
        nav.Stop();
        if (anim.GetFloat("HandWeight") >= 0.9f)
        {
            nav.Resume();
            if (jumpState == 1)
            {
                LeftFootPos = JumpLPos1.position;
                RightFootPos = JumpRPos1.position;
                jumpState = 2;
            }

            if (jumpState == 3)
            {
                LeftFootPos = JumpLPos2.position;
                RightFootPos = JumpRPos2.position;
            }

        }

        anim.SetBool(isJump, true);

        // Both checks index HuntPoint, so a jump trigger needs a non-empty HuntPoint.
        if (Vector3.Distance(HuntPoint[HuntPointIndex].position, transform.position) > 2f && anim.GetFloat("InAir") >= 0.99f)
            anim.enabled = false;


        if (Vector3.Distance(HuntPoint[HuntPointIndex].position, transform.position) <= 2f)
            anim.enabled = true;

        

    }

    /// <summary>
    /// Unity calls this during the IK pass. The weights come from HandAnimWeight, read once when
    /// the grab starts.
    /// </summary>
    void OnAnimatorIK()  
    {     
        if (UseIK && RightHandIK)
        {
            anim.SetIKPositionWeight(AvatarIKGoal.RightHand, HandAnimWeight);
            anim.SetIKPosition(AvatarIKGoal.RightHand, RightHandPos);
           

            anim.SetIKPositionWeight(AvatarIKGoal.RightFoot, HandAnimWeight);
            anim.SetIKPosition(AvatarIKGoal.RightFoot, RightFootPos);

            anim.SetIKPositionWeight(AvatarIKGoal.LeftFoot, HandAnimWeight);
            anim.SetIKPosition(AvatarIKGoal.LeftFoot, LeftFootPos);
        }
    }

    void ChasingSke()   //追骷髏
    {
        if (skeDir.magnitude > attackSkeDistance)
        {
            speed = chasingSpeed;
            nav.speed = speed;
        }
        else
        {
            transform.LookAt(skeleton.position);
            if (magic == null)
            {
                anim.SetBool(MagicAttackBool, true);
                // Example: with the skeleton at (0,0,0) and Forward at (0,1,1), dir becomes
                // (0,0,1), so the spell spawns at (0,1,2).
                Vector3 dir = skeFPos.position - skeleton.position;
                dir.y = 0;
                magic = Instantiate(AttackMagic, skeFPos.position + dir, skeleton.rotation);
                Destroy(magic, existTime);

                attackCount++;

                // Casts 1 and 2 stay in state 0. The third switches to walking toward the soul and
                // resets the count.
                if (attackCount < 3)
                    AttackState = 0;
                else
                {
                    speed = WalkSpeed;
                    nav.speed = speed;
                    AttackState = 2;
                    attackCount = 0;
                }
            }


        }
        // The destination tracks the skeleton even while the golem is attacking.
        nav.destination = skeleton.position;
    }

    void Patrolling()  //巡邏
    {
        speed = WalkSpeed;
        nav.speed = speed;   
        // Arrival is within 1 unit, and after the last waypoint the index wraps to 0.
        if (Vector3.Distance(transform.position, wayPoint[wayPointIndex].position) < 1f)
        {
            if (wayPointIndex == wayPoint.Length - 1)
            {
                wayPointIndex = 0;
            }
            else
            {
                wayPointIndex += 1;
            }
        }
        nav.destination = wayPoint[wayPointIndex].position;
    }

    void Hunting()     //引導
    {
        speed = WalkSpeed;
        nav.speed = speed;
        // Arrival is within 1 unit, and after the last hunt point the index wraps to 0.
        if (Vector3.Distance(transform.position, HuntPoint[HuntPointIndex].position) < 1f)
        {
            if (HuntPointIndex == HuntPoint.Length - 1)
            {
                HuntPointIndex = 0;
            }
            else
            {
                HuntPointIndex += 1;
            }
        }
        nav.destination = HuntPoint[HuntPointIndex].position;
    }

    void OnTriggerEnter(Collider hit)
    {
        if (hit.tag == "GolemJumpTrigger")
        {
            // Setting jumpState to 1 makes Update call VerticalMove in place of HorizontalMove.
            jumpState = 1;
            

        }
            

            
    }

    void GrabBody()  //抓靈魂
    {
        nav.Stop();     
        anim.SetBool(grabBool, true);
    
        RightHandIK = true;
        // The hand weight and foot targets are captured once, because the state changes to 1 right
        // after.
        HandAnimWeight = anim.GetFloat(HandAnimWeightFloat);
        RightHandPos = SoulBall.transform.position;

        RightFootPos = RF.position;
        LeftFootPos = LF.position;

      

        AttackState = 1;
    }

    void OnDrawGizmos()
    {
        if (!ShowPath)
            return;

        // Both wayPoint and HuntPoint must be assigned for the gizmos to draw.
        for (int i = 0; i < wayPoint.Length; i++)
        {
            if (i + 1 < wayPoint.Length)
            {
                Debug.DrawLine(wayPoint[i].position, wayPoint[i + 1].position, PathColor);
            }
            else
            {
                Debug.DrawLine(wayPoint[i].position, wayPoint[0].position, PathColor);
            }
        }
        

        for (int a = 0; a < HuntPoint.Length; a++)
        {
            if (a + 1 < HuntPoint.Length)
            {
                Debug.DrawLine(HuntPoint[a].position, HuntPoint[a + 1].position, HuntPathColor);
            }
            else
            {
                Debug.DrawLine(HuntPoint[a].position, HuntPoint[0].position, HuntPathColor);
            }
        }
    }

  }
