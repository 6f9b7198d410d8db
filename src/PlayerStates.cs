/*
 * Holds the player's run-time state: fall death, water sound and buoyancy, and a second camera for
 * story shots. Other scripts drive it through public calls. LookTo, ZoomTo and CamMoveTo raise
 * FirstPerCam's depth to 1 so it draws over the main camera, and all but NoConsLookTo freeze the
 * body; LookReturn, ZoomBack and CamMoveBack set depth back to -1. Update applies whichever camera
 * mode is set and then checks falls, while FixedUpdate lifts the body while beUnderWater is true.
 * Both death paths wait five seconds, store the current scene name and load DieScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.SceneManagement;

public class PlayerStates : MonoBehaviour {

    private int FreezeState;
    private Rigidbody rigi;
    private Animator anim;
    private UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter tpc;
    private PlayerSceneChange SChange;
    private AudioSource audi;
    public AudioClip WaterSplash, UnderWater;
    private AudioSource Splash, UnderW;
    public GameObject SplashParticle;
    private GameObject cam;
    public GameObject FirstPerCam;
    public Transform FirstCamPos;
    Vector3 CamMoveNewPos;
    Quaternion CamMoveNewRot;
    private Vector3 cameraTarget;
    private Quaternion camRotation;
    int atakState = Animator.StringToHash("Base Layer.Grounded");
    private int isZoom;
    private Vector3 zoomTarget;
    private float zoomSpeed;
    float StartTime, fracJourney;
    public int[] Clues = new int[50];
    private bool isOn3ChibiElderAwakeTigger, isCameraLook;
    private GameObject ZeroRoomBall,NumBall1;
    private ThreeChibiElders elders;
    public int CluseCount;
    public bool putWine;
    /// <summary>
    /// Story stage that every ThreeMusketeers companion reads each frame: 0 lets them follow, 3, 7,
    /// 11 and 12 stop following, and 14 turns off their teleport. Nothing in this class writes it.
    /// </summary>
    public int TriggerState;
    bool CamMove;
    // Die height
    public float DeadHeight = 20f;
    /// <summary>
    /// Applied with the default force mode, so it is divided by mass. A 1 kg body gets 20 upward
    /// against 9.81 of default gravity and rises.
    /// </summary>
    public float WaterUpForce = 20f;
    public bool isDead, beUnderWater;
    bool inWater;
    /// <summary>
    /// Drop since the last grounded position, updated only while airborne. Leaving a ledge at y =
    /// 30 and landing at y = 8 gives 22, above the default DeadHeight of 20, so that landing kills.
    /// </summary>
    public float heightDistance;
    Vector3 lastPosition, newPosition;
	// Use this for initialization
	void Start () {
        anim = GetComponent<Animator>();
        rigi = GetComponent<Rigidbody>();
        tpc = GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter>();
        SChange = GetComponent<PlayerSceneChange>();
        // Both sources are added to the player at run time and are fully 3D between 8 and 15
        // units. The underwater loop plays at pitch 0.11, far slower and lower than its clip.
        Splash = SetUpAudioSource(WaterSplash, false, 1f);
        UnderW = SetUpAudioSource(UnderWater, true, 0.11f);
        if (GameObject.FindGameObjectWithTag("ZeroRoomBalls") == null)
        {
            ZeroRoomBall = GameObject.FindGameObjectWithTag("ZeroRoomBalls");
        }
        cam = GameObject.FindGameObjectWithTag("MainCamera");
	}
	
	// Update is called once per frame
	void Update () {
        // Releasing Tab sets depth to -1 even during a look, zoom or move, which hides that shot
        // until another call raises the depth again.
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            FirstPerCam.GetComponent<Camera>().depth = 1;
        }
        if (Input.GetKeyUp(KeyCode.Tab))
        {
            FirstPerCam.GetComponent<Camera>().depth = -1;
        }

        if (isCameraLook && FirstPerCam != null)
        {
            FirstPerCam.transform.LookAt(cameraTarget);
        }

        if (isZoom == 1)
        {
            // fracJourney divides the distance covered since StartTime by the distance still left,
            // and Lerp starts from the current position, so the camera speeds up as it closes in.
            // For example, at speed 2 and 10 units away, 0.5 s gives 1/10 and moves 1 unit; then
            // 1.2/9 moves more. Lerp clamps fractions above 1, so the camera settles on
            // zoomTarget.
            float distCovered = (Time.time - StartTime) * zoomSpeed;
            fracJourney = distCovered / Vector3.Distance(zoomTarget, FirstPerCam.transform.position );
            FirstPerCam.transform.position = Vector3.Lerp(FirstPerCam.transform.position, zoomTarget, fracJourney);
        }

        // Runs after the LookAt above, so while CamMove is true the stored pose overrides any look
        // target every frame.
        if(CamMove)
        {
            FirstPerCam.transform.position = CamMoveNewPos;
            FirstPerCam.transform.rotation = CamMoveNewRot;
        }

        FallDying();

    }

    private void FixedUpdate()
    {
        if (beUnderWater)
        {
            rigi.AddForce(Vector3.up * WaterUpForce);
        }
    }

    public void Freezing(int s)
    {
        FreezeState = s;
        if (FreezeState == 10)
        {
            print("freeze");
            rigi.constraints = RigidbodyConstraints.FreezeAll; 
            return;
        }

        if(FreezeState == 0)
        {
            // Enable the player
            rigi.constraints = RigidbodyConstraints.None;
        }

        rigi.constraints = RigidbodyConstraints.FreezeRotation; //鎖定玩家
    }

    /// <summary>
    /// Same as LookTo, but the rigidbody constraints are left alone, so the player can still move
    /// while the camera tracks the point.
    /// </summary>
    public void NoConsLookTo(Vector3 target)
    {
        CamMove = false;
        FirstPerCam.GetComponent<Camera>().depth = 1;
        isCameraLook = true;
        cameraTarget = target;
    }

    /// <summary>
    /// The camera turns toward a fixed world point from wherever it currently is. LookReturn ends
    /// this.
    /// </summary>
    public void LookTo(Vector3 target)
    {
        CamMove = false;
        FirstPerCam.GetComponent<Camera>().depth = 1;
        isCameraLook = true;
        cameraTarget = target;
        rigi.constraints = RigidbodyConstraints.FreezeAll;
    }

    public void LookReturn()
    {
        isCameraLook = false;
        FirstPerCam.transform.rotation = transform.rotation;
        FirstPerCam.GetComponent<Camera>().depth = -1;
        rigi.constraints = RigidbodyConstraints.None;
        // The last assignment wins: the body ends free to move but not to rotate, the state that
        // all three Back calls restore.
        rigi.constraints = RigidbodyConstraints.FreezeRotation; //鎖定玩家
    }

    public float ZoomTo(Vector3 target, float speed)
    {
        CamMove = false;
        FirstPerCam.GetComponent<Camera>().depth = 1;
        isZoom = 1;
        zoomTarget = target;
        zoomSpeed = speed;
        StartTime = Time.time;
        rigi.constraints = RigidbodyConstraints.FreezeAll;
        return fracJourney;
    }

    /// <summary>
    /// Snaps the camera straight back to FirstCamPos with no easing; isZoom 0 stops Update from
    /// pulling it toward zoomTarget.
    /// </summary>
    public void ZoomBack()
    {
        FirstPerCam.GetComponent<Camera>().depth = -1;
        FirstPerCam.transform.position = FirstCamPos.position;
        isZoom = 0;
        rigi.constraints = RigidbodyConstraints.None;
        rigi.constraints = RigidbodyConstraints.FreezeRotation; //鎖定玩家
    }

    /// <summary>
    /// The pose is applied now and also stored, so Update keeps reapplying it every frame until
    /// CamMoveBack.
    /// </summary>
    public void CamMoveTo(Vector3 p, Quaternion q)
    {
        FirstPerCam.GetComponent<Camera>().depth = 1;
        FirstPerCam.transform.position = p;
        FirstPerCam.transform.rotation = q;
        CamMoveNewPos = p;
        CamMoveNewRot = q;
        CamMove = true;
        rigi.constraints = RigidbodyConstraints.FreezeAll;
    }

    public void CamMoveBack()
    {
        FirstPerCam.GetComponent<Camera>().depth = -1;
        CamMove = false;
        FirstPerCam.transform.position = FirstCamPos.position;
        print(FirstPerCam.transform.localPosition);
        FirstPerCam.transform.rotation = transform.rotation;
        rigi.constraints = RigidbodyConstraints.None;
        rigi.constraints = RigidbodyConstraints.FreezeRotation;
    }

    /// <summary>
    /// Only starts or stops the looping underwater sound. TriggerScript sets beUnderWater itself
    /// right after calling this.
    /// </summary>
    public void isUnderWater(bool on)
    {
        if(on)
        {
            UnderW.Play();
        }
        else
        {
            UnderW.Stop();
        }
    }

    private void OnTriggerEnter(Collider hit)
    {
        if (hit.tag == "3ChibiElderAwakeTigger")
        {
            isOn3ChibiElderAwakeTigger = true;
        }

        if (hit.tag == "ZeroRoomBalls")
        {
        }

        if (hit.tag == "Water")
        {
            inWater = true;
            Splash.Play();
            // The spawned particle copy is destroyed 0.5 seconds later.
            Destroy(Instantiate(SplashParticle, transform.position, transform.rotation),0.5f);
        }
    }

    private void OnTriggerExit(Collider hit)
    {
        if (hit.tag == "3ChibiElderAwakeTigger")
        {
            isOn3ChibiElderAwakeTigger = false;
        }

        if (hit.tag == "Water")
        {
            inWater = false;
        }
    }

    /// <summary>
    /// Skipped during a scene load, after death and while underwater. While grounded, lastPosition
    /// follows the player. Once airborne, the drop is measured from there, so a jump counts from
    /// its take-off height and climbing gives a negative value. Death needs both a drop over
    /// DeadHeight and ground contact again, so the kill happens on landing.
    /// </summary>
    void FallDying()
    {
        if (!SChange.SceneChange && !isDead && !beUnderWater)
        {
            if (tpc.m_IsGrounded)
            {
                lastPosition = transform.position;
            }
            else
            {
                heightDistance = lastPosition.y - transform.position.y;
            }
            if (heightDistance > DeadHeight && tpc.m_IsGrounded)
            {
                anim.SetBool("Death", true);
                isDead = true;
                inWater = false;
                StartCoroutine(WaitTime(5f));
            }
        }

        if(beUnderWater)
        {
            // Underwater the anchor follows the player, so sinking never counts as a fall and a
            // later fall is measured from where the player left the water.
            lastPosition = transform.position;
        }
    }

    /// <summary>
    /// Unlike a fall death, this also clears beUnderWater so buoyancy stops. There is no isDead
    /// check, so a second call starts a second timer.
    /// </summary>
    public void Death()
    {
        anim.SetBool("Death", true);
        isDead = true;
        inWater = false;
        beUnderWater = false;
        StartCoroutine(WaitTime(5f));
    }

    IEnumerator WaitTime(float t)
    {
        yield return new WaitForSeconds(t);
        // The active scene is read after the wait, so this stores the scene that is active when
        // the timer ends.
        PlayerPrefs.SetString("DieSceneName",SceneManager.GetActiveScene().name);
        SceneManager.LoadSceneAsync("DieScene");
    }

    AudioSource SetUpAudioSource(AudioClip clip, bool isLoop, float pitch)
    {
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = 1f;
        source.loop = isLoop;
        source.playOnAwake = false;
        source.pitch = pitch;
        source.minDistance = 8.0f;
        source.maxDistance = 15.0f;
        source.spatialBlend = 1.0f;
        return source;
    }
}
