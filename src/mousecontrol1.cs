/*
 * Orbits the attached camera around the player object each frame from mouse input, then pulls it
 * closer where something blocks the view. Start seeds the orbit angles from the camera's starting
 * rotation and saves its culling mask. While the left button is up, Update turns mouse movement
 * into yaw x and pitch y. The scroll wheel sets the distance, and the camera is placed that far
 * behind a point above the player. Escape zeroes the rotation speeds, and a left click restores
 * them from tmpXSpeed and tmpYSpeed. A linecast from the player toward the camera moves the camera
 * to the first hit, unless the hit's tag is collect, box or MainCamera.
 */
using UnityEngine;

public class mousecontrol1 : MonoBehaviour
{
    public float xSpeed = 300.0f;
    public float ySpeed = 150.0f;

    public GameObject player;

    private float mSpeed = 10.0f;

    float yMinLimit = -60f;
    float yMaxLimit = 30.0f;

    private float x = 0.0f;
    private float y = 0.0f;

    float distance = 3.5f;
    float minDistance = 3f;
    float maxDistance = 6f;

    public string name;
    private int OldMask;

    float tmpXSpeed = 300f;
    float tmpYSpeed = 150f;

    void Start()
    {
        Vector3 angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;

        OldMask = GetComponent<Camera>().cullingMask;
    }
    void Update()
    {
        if (player)
        {

            if (Input.GetKey(KeyCode.Escape))
            {
                xSpeed = 0;
                ySpeed = 0;
            }


            if (Input.GetMouseButton(0))
            {
                xSpeed = tmpXSpeed;
                ySpeed = tmpYSpeed;
            }


            // mousecontrol camera by block

            if (!Input.GetMouseButton(0))
            {
                x += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
                y -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;

                // Pitch stays within -60 to 30 degrees; yaw beyond ±360 is reset to 0.
                y = Mathf.Clamp(y, yMinLimit, yMaxLimit);
                if (x < -360f)
                {
                    x = 0f;
                }
                if (x > 360f)
                {
                    x = 0f;
                }
            }

            // Example: a scroll of 0.1 with mSpeed 10 shortens distance by 1, and the result is
            // clamped to 3 through 6.
            distance -= Input.GetAxis("Mouse ScrollWheel") * mSpeed;
            distance = Mathf.Clamp(distance, minDistance, maxDistance);



            Quaternion rotation = Quaternion.Euler(y, x, 0);

            Vector3 dir = new Vector3(0, 0, -distance);

            // Offsets by -distance along the rotated forward axis, from a point one localScale.y
            // above the player's pivot.
            Vector3 position = rotation * dir + player.transform.position + new Vector3(0, player.transform.localScale.y, 0);

            //change it to invisible player model when camera is too close
            if (transform.localPosition.magnitude <= 1.15f)
            {
                // Clears the bit of the layer named player from the mask; the else restores the
                // mask saved in Start.
                GetComponent<Camera>().cullingMask = GetComponent<Camera>().cullingMask & ~(1 << LayerMask.NameToLayer("player"));
            }
            else
                GetComponent<Camera>().cullingMask = OldMask;

            transform.rotation = rotation;

            transform.position = position;

        }

        if (!player)
            return;

        //check if the camera is seeing player
        Vector3 src = player.transform.position + new Vector3(0, player.transform.localScale.y / 1.0f, 0),
             dst = player.transform.position + new Vector3(0, player.transform.localScale.y / 1.0f, 0) - transform.position, dstN = dst.normalized;
        // The check reaches back from the player to the camera's orbit distance.
        src -= distance * dstN;

        Debug.DrawLine(player.transform.position + new Vector3(0, player.transform.localScale.y / 1.0f, 0), src, Color.red);


        RaycastHit hit;

        if (Physics.Linecast(player.transform.position + new Vector3(0, player.transform.localScale.y / 1.0f, 0), (src), out hit))
        {
            name = hit.collider.gameObject.tag;
            if (name != "collect" && name != "box" && name != "MainCamera")
            {
                transform.position = hit.point;

            }
        }


    }
}
