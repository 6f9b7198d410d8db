/*
 * Places the player when a scene loads, and returns it to the nearest respawn point after death or
 * while F12 is held. Awake reads loadNo from the PlayerSceneChange on the object tagged Player and
 * moves the player to the matching fixed world position; a value outside 1 to 74 leaves the
 * position unchanged. Start runs after Awake, fetches the Rigidbody and PlayerStates, and respawns
 * a player who is already flagged dead. ResetPosition picks the closest object tagged resetPoint
 * and clears the death and underwater state.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and read by every other method, so an object tagged Player must exist when the
    /// scene loads or Awake throws.
    /// </summary>
    private GameObject player;
    private PlayerSceneChange ps;
    private PlayerStates pState;
    private Rigidbody rigi;
    // Use this for initialization
    private void Awake()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        ps = player.GetComponent<PlayerSceneChange>();
        // Each case writes only the position; loadNo and all other player state are left as they
        // are here.
        switch (ps.loadNo)//此情況取代PlayerSceneChange內容
        {
            case 1:
                // Entries are absolute world coordinates, so if scene geometry moves, the matching
                // case has to be edited by hand.
                player.transform.position = new Vector3(290.902f, 6.125f, 236.371f);//王宮區域序幕場景
                break;
            case 2:
                player.transform.position = new Vector3(308.41f, 0.622f, 356.1181f);//from 王宮區域序幕場景
                break;
            case 3:
                player.transform.position = new Vector3(262.913f, 9.920f, 335.36f);
                break;
            case 4:
                player.transform.position = new Vector3(272.96f, 5.368f, 325.29f);
                break;
            case 5:
                player.transform.position = new Vector3(281.554f, 5.36f, 317.36f);
                break;
            case 6:
                player.transform.position = new Vector3(291.13f, 11.085f, 307f);
                break;
            case 7:
                player.transform.position = new Vector3(302.778f, 18.705f, 301.22f);
                break;
            case 8:
                player.transform.position = new Vector3(302.16f, 22.15f, 300.89f);
                break;
            case 9:
                player.transform.position = new Vector3(334.4f, 11.631f, 299.89f);
                break;
            case 10:
                player.transform.position = new Vector3(340.9f, 6.55f, 300.39f);
                break;
            case 11:
                player.transform.position = new Vector3(335.846f, 0.859f, 289.747f);//from王的裝備測試場景
                break;
            case 12:
                player.transform.position = new Vector3(269.76f, 46.234f, 284.24f);//about to 王的裝備測試場景
                break;
            case 13:
                player.transform.position = new Vector3(327.261f, 11.544f, 293.29f);
                break;
            case 14:
                player.transform.position = new Vector3(314.81f, 0.526f, 282.24f);
                break;
            case 15:
                player.transform.position = new Vector3(297.94f, 5.890f, 243.27f);
                break;
            case 16:
                player.transform.position = new Vector3(292.486f, 11.068f, 270.382f);
                break;
            case 17:
                player.transform.position = new Vector3(296.779f, 54.245f, 284.307f);
                break;
            case 18:
                player.transform.position = new Vector3(297.572f, 11.181f, 282.001f);
                break;
            // Case 19 shares x and z with case 18 and differs only in height, 11.181 against
            // 21.294; cases 50 and 51, and cases 58 and 59, are paired the same way.
            case 19:
                player.transform.position = new Vector3(297.572f, 21.294f, 282.001f);
                break;
            case 20:
                player.transform.position = new Vector3(309.25f, 0.5f, 271.432f);
                break;
            case 21:
                player.transform.position = new Vector3(285.646f, 22.831f, 304.892f);
                break;
            case 22:
                player.transform.position = new Vector3(280.529f, 11.379f, 281.634f);
                break;
            case 23:
                player.transform.position = new Vector3(243.861f, 12.084f, 300.04f);
                break;
            case 24:
                player.transform.position = new Vector3(278.8f, 0.56f, 372.44f);
                break;
            case 25:
                player.transform.position = new Vector3(272.997f, 5.315f, 327.949f);
                break;
            // Cases 26 and 27 share x but differ slightly in z, 318.151 against 318.064, as well
            // as in height.
            case 26:
                player.transform.position = new Vector3(262.02f, 15.61f, 318.151f);
                break;
            case 27:
                player.transform.position = new Vector3(262.02f, 5.41f, 318.064f);
                break;
            case 28:
                player.transform.position = new Vector3(273.38f, 0.5f, 310.86f);
                break;
            case 29:
                player.transform.position = new Vector3(273.24f, 11.379f, 288.691f);
                break;
            case 30:
                player.transform.position = new Vector3(291.047f, 11.079f, 272.256f);
                break;
            case 31:
                player.transform.position = new Vector3(291.03f, 21.201f, 292.841f);
                break;
            case 32:
                player.transform.position = new Vector3(260.806f, 46.224f, 302.38f);
                break;
            case 33:
                player.transform.position = new Vector3(350.470f, 18.136f, 389.843f);//from控制室區
                break;
            case 34:
                player.transform.position = new Vector3(340.781f, 5.958f, 336.3f);
                break;
            case 35:
                player.transform.position = new Vector3(266.107f, 9.988f, 336.028f);
                break;
            case 36:
                player.transform.position = new Vector3(272.886f, 9.988f, 328.53f);
                break;
            case 37:
                player.transform.position = new Vector3(283.984f, 11.083f, 317.92f);
                break;
            case 38:
                player.transform.position = new Vector3(291.13f, 11.083f, 310.65f);
                break;
            case 39:
                player.transform.position = new Vector3(301.739f, 16.452f, 303.9f);
                break;
            case 40:
                player.transform.position = new Vector3(297.744f, 22.086f, 299.55f);
                break;
            case 41:
                player.transform.position = new Vector3(338.46f, 11.875f, 299.58f);
                break;
            case 42:
                player.transform.position = new Vector3(340.79f, 6.550f, 304.972f);
                break;
            case 43:
                player.transform.position = new Vector3(337.8f, 0.7f, 294.194f);
                break;
            case 44:
                player.transform.position = new Vector3(321.148f, 47.68f, 300f);
                break;
            case 45:
                player.transform.position = new Vector3(327.01f, 11.522f, 288.65f);
                break;
            case 46:
                player.transform.position = new Vector3(318.012f, 0.8f, 282.054f);
                break;
            case 47:
                player.transform.position = new Vector3(293.7f, 0.859f, 218.66f);
                break;
            case 48:
                player.transform.position = new Vector3(295.47f, 9.805f, 268.880f);
                break;
            case 49:
                player.transform.position = new Vector3(275.581f, 28.263f, 277.139f);
                break;
            case 50:
                player.transform.position = new Vector3(301.6f, 11.173f, 282.199f);
                break;
            case 51:
                player.transform.position = new Vector3(301.6f, 21.166f, 282.199f);
                break;
            case 52:
                player.transform.position = new Vector3(309.102f, 0.5f, 275.172f);
                break;
            case 53:
                player.transform.position = new Vector3(280.003f, 22.891f, 307.284f);
                break;
            case 54:
                player.transform.position = new Vector3(284.61f, 11.135f, 281.8f);
                break;
            case 55:
                player.transform.position = new Vector3(248.350f, 10.392f, 300.025f);
                break;
            case 56:
                player.transform.position = new Vector3(279.1f, 0.602f, 368.199f);
                break;
            case 57:
                player.transform.position = new Vector3(273.462f, 5.397f, 325.438f);
                break;
            case 58:
                player.transform.position = new Vector3(266.14f, 15.757f, 318.14f);
                break;
            case 59:
                player.transform.position = new Vector3(266.14f, 5.34f, 318.14f);
                break;
            case 60:
                player.transform.position = new Vector3(273.261f, 0.429f, 307.275f);
                break;
            case 61:
                player.transform.position = new Vector3(273.261f, 11.076f, 292.949f);
                break;
            case 62:
                player.transform.position = new Vector3(291.054f, 11.119f, 275.371f);
                break;
            case 63:
                player.transform.position = new Vector3(291.054f, 21.169f, 289.208f);
                break;
            case 64:
                player.transform.position = new Vector3(277.282f, 9.657f, 362.148f);
                break;
            case 65:
                player.transform.position = new Vector3(340.574f, 0.541f, 331.662f);
                break;
            case 66:
                player.transform.position = new Vector3(341.1f, 0.5f, 327.259f);//from 水之都
                break;
            case 67:
                player.transform.position = new Vector3(320.478f, 16.324f, 276.718f);
                break;
            case 68:
                player.transform.position = new Vector3(321.102f, 18.711f, 282.411f);
                break;
            case 69:
                player.transform.position = new Vector3(344.29f, 11.730f, 304.869f);
                break;
            case 70:
                player.transform.position = new Vector3(348.234f, 11.921f, 304.831f);
                break;
            case 71:
                player.transform.position = new Vector3(340.9f, 0.6f, 300f);
                break;
            case 72:
                player.transform.position = new Vector3(340.79f, 0.6f, 304f);
                break;
            // Case 73 reuses case 27's x and z with y set to 11, and case 74 does the same with
            // the x and z of cases 58 and 59.
            case 73:
                player.transform.position = new Vector3(262.02f, 11f, 318.064f);
                break;
            case 74:
                player.transform.position = new Vector3(266.14f, 11f, 318.14f);
                break;
        }
    }

    private void Update()
    {
        // GetKey is true on every frame the key is held, so the player is moved to the nearest
        // respawn point again on each frame until F12 is released.
        if (Input.GetKey(KeyCode.F12))
        {
            ResetPosition();
        }
    }
    private void Start()
    {
        // Start runs after Awake has already moved the player, so the death check below measures
        // distances from the loaded position.
        rigi = player.GetComponent<Rigidbody>();
        pState = player.GetComponent<PlayerStates>();
        if (pState.isDead)
        {
            ResetPosition();
        }
        ps.SceneChange = false;//角色不會平白無故飄起來
        // Assigning constraints replaces the whole mask, so after these two lines only rotation is
        // frozen and position is free on every axis.
        rigi.constraints = RigidbodyConstraints.None;
        rigi.constraints = RigidbodyConstraints.FreezeRotation;
    }
    private void ResetPosition()//角色復活寫在這邊
    {
        GameObject[] resetPoints = GameObject.FindGameObjectsWithTag("resetPoint");//找到地圖中所有用標籤"resetPoint"做的重生點
        // At least one object must be tagged resetPoint, or resetPoints[0] throws. Ties keep the
        // earlier index because the comparison is strictly less.
        float nearestDistance = Vector3.Distance(player.transform.position, resetPoints[0].transform.position);
        // The search begins with index 0 and its distance, so the first pass of the loop compares
        // that point with itself and changes nothing; for example, distances 5, 3 and 3 end with
        // index 1.
        int index = 0;
        for (int i = 0; i < resetPoints.Length; ++i)
        {
            float distance = Vector3.Distance(player.transform.position, resetPoints[i].transform.position);
            if (distance < nearestDistance)
            {
                index = i;
                nearestDistance = distance;
            }
        }
        pState.isDead = false;
        pState.beUnderWater = false;
        // The Death animator bool is cleared together with isDead and beUnderWater, so the
        // animation and the state flags match after respawn.
        player.GetComponent<Animator>().SetBool("Death", false);
        // The player lands exactly on the respawn object's position, while its rotation and
        // Rigidbody velocity are left as they were.
        player.transform.position = resetPoints[index].transform.position;
        pState.heightDistance = 0;
    }
}
