/*
 * Runs the elders' offering. Entering the trigger marks that the elders want something, and once
 * PlayerStates.putWine is true the altar table rises toward altarRisePos. When the altar is mostly
 * up, the elder's audio plays and the door slides toward DoorOpenPos. Each move is timed from
 * Time.time and stops once its fraction passes 0.8.
 */
using UnityEngine;

public class ThreeChibiElders : MonoBehaviour
{
    GameObject player;
    
    PlayerStates pState;
    public GameObject ElderChibiMummy;

    AudioSource audi;

    string[] MainSpeak = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };

    bool EldersAreSatisfied;

    public GameObject AltarTable;
    public Transform altarRisePos;
    public Transform altarHidePos;
    bool altarTableRise;
    public float AltarRiseSpeed = 0.1f;
    float AltarRiseDist;

    public GameObject Door;
    public Transform DoorClosePos;
    public Transform DoorOpenPos;
    public float DoorSpeed = 0.1f;
    float doorOpenDist;

    float fra;
    float StartTime;
    public bool doorIsOpen;

    bool eldersWantSomething;

    void Start ()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        pState = player.GetComponent<PlayerStates>();

        // These path lengths turn elapsed time into a fraction of each path.
        AltarRiseDist = Vector3.Distance(altarRisePos.position, altarHidePos.position);

        doorOpenDist = Vector3.Distance(DoorClosePos.position, DoorOpenPos.position);

        audi = ElderChibiMummy.GetComponent<AudioSource>();
    }


    void Update()
    {
        // This fires only after the player has entered the trigger; eldersWantSomething and
        // putWine are then cleared so it starts only once.
        if(eldersWantSomething && pState.putWine)
        {
            StartTime = Time.time;
            altarTableRise = true;
            eldersWantSomething = false;
            pState.putWine = false;
        }

        if (altarTableRise)
        {
            // With AltarRiseSpeed 0.1 and a 2-unit path, fra grows 0.05 per second and passes 0.8
            // after 16 s. Each frame the Lerp moves fra of the remaining gap, so the table closes
            // most of it well before then.
            float distCovered = (Time.time - StartTime) * AltarRiseSpeed;

            fra = distCovered / AltarRiseDist;

            AltarTable.transform.position = Vector3.Lerp(AltarTable.transform.position, altarRisePos.position, fra);

            // Passing 0.8 hands over to the door: StartTime restarts, the sound plays and
            // doorIsOpen is set before the door has moved.
            if(fra > 0.8)
            {
                EldersAreSatisfied = true;
                StartTime = Time.time;
                altarTableRise = false;
                audi.Play();
                doorIsOpen = true;
            }
            
        }

        if (EldersAreSatisfied)
        {
            // The door uses the same time-based fraction, with DoorSpeed and doorOpenDist.
            float distCovered = (Time.time - StartTime) * DoorSpeed;

            fra = distCovered / doorOpenDist;

            Door.transform.position = Vector3.Lerp(Door.transform.position, DoorOpenPos.position, fra);


            // After this the door stays wherever it stands in that frame.
            if (fra > 0.8)
            {
                EldersAreSatisfied = false;
            }
        }
    }


    void OnTriggerEnter(Collider hit)
    {
        if(hit.tag == "Player")
        {
            eldersWantSomething = true;
            pState.TriggerState = 2;
        }
    }
}
