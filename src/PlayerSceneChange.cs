/*
 * Keeps one player object alive across scene loads. When the player touches a named doorway
 * trigger, it records which doorway was used and which maze scene it leads to, freezes the player
 * and starts loading scene2. The lookup is one switch on the trigger collider's name that always
 * sets loadNo and sceneName together. A non-null sceneName is the only signal to change scene.
 * SceneChange is never set back to false in this class, and PlayerStates reads it to stop
 * measuring falls. The destination name travels through PlayerPrefs, not a field.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerSceneChange : MonoBehaviour
{
    /// <summary>
    /// Doorway number from the last trigger entered: 1 to 74 for a doorway, 0 for any other
    /// trigger. The object survives scene loads, so the value is still there after the load.
    /// </summary>
    public int loadNo;
    private string sceneName;
    /// <summary>
    /// Static reference to the first instance to run Awake; every later instance destroys its own
    /// whole GameObject, so only one such player object is ever kept.
    /// </summary>
    private static PlayerSceneChange ps;
    public bool SceneChange;
    private Rigidbody rigi;

    private static Dictionary<string, int> dp;

    private void Awake()
    {
        // The first instance claims ps and is marked to survive scene loads. Any later one, such
        // as a player object already placed in a newly loaded scene, is removed together with all
        // its other components.
        if (ps == null)
        {
            ps = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
    // Use this for initialization
    void Start()
    {
        // OnTriggerEnter uses this cached body, so it depends on Start having run first.
        rigi = GetComponent<Rigidbody>();
    }

    void OnTriggerEnter(Collider hit)
    {
        // The number inside a doorway name is not its loadNo: ToMaze1(01) gives 33 and ToMaze3(20)
        // gives 52, so the whole name must match exactly. Names and targets are also independent,
        // since ToMaze8(waterRoom1) leads to Lvl3Maze_1. A renamed trigger, or one with Unity's
        // duplicate suffix such as " (1)", falls through to default.
        switch (hit.name)
        {
            case "ToMaze3(01)":    loadNo = 1;    sceneName = "Lvl3Maze_3";    break;
            case "ToMaze3(02)":    loadNo = 2;    sceneName = "Lvl3Maze_3";    break;
            case "ToMaze5(03)":    loadNo = 3;    sceneName = "Lvl3Maze_5";    break;
            case "ToMaze3(04)":    loadNo = 4;    sceneName = "Lvl3Maze_3";    break;
            case "ToMaze3(05)":    loadNo = 5;    sceneName = "Lvl3Maze_3";    break;
            case "ToMaze3(06)":    loadNo = 6;    sceneName = "Lvl3Maze_3";    break;
            case "ToMaze3(07)":    loadNo = 7;    sceneName = "Lvl3Maze_3";    break;
            case "ToMaze3(08)":    loadNo = 8;    sceneName = "Lvl3Maze_3";    break;
            case "ToMaze3(09)":    loadNo = 9;    sceneName = "Lvl3Maze_3";    break;
            case "ToMaze3(10)":    loadNo = 10;   sceneName = "Lvl3Maze_3";    break;
            case "ToMaze2(11)":    loadNo = 11;   sceneName = "Lvl3Maze_2";    break;
            case "ToMaze6(12)":    loadNo = 12;   sceneName = "Lvl3Maze_6";    break;
            case "ToMaze3(13)":    loadNo = 13;   sceneName = "Lvl3Maze_3";    break;
            case "ToMaze3(14)":    loadNo = 14;   sceneName = "Lvl3Maze_3";    break;
            case "ToMaze3(15)":    loadNo = 15;   sceneName = "Lvl3Maze_3";    break;
            case "ToMaze5(16)":    loadNo = 16;   sceneName = "Lvl3Maze_5";    break;
            case "ToMaze6(17)":    loadNo = 17;   sceneName = "Lvl3Maze_6";    break;
            case "ToMaze3(18)":    loadNo = 18;   sceneName = "Lvl3Maze_3";    break;
            case "ToMaze3(19)":    loadNo = 19;   sceneName = "Lvl3Maze_3";    break;
            case "ToMaze6(20)":    loadNo = 20;   sceneName = "Lvl3Maze_6";    break;
            case "ToMaze6(21)":    loadNo = 21;   sceneName = "Lvl3Maze_6";    break;
            case "ToMaze5(22)":    loadNo = 22;   sceneName = "Lvl3Maze_5";    break;
            case "ToMaze7(23)":    loadNo = 23;   sceneName = "Lvl3Maze_7";    break;
            case "ToMaze7(24)":    loadNo = 24;   sceneName = "Lvl3Maze_7";    break;
            case "ToMaze7(25)":    loadNo = 25;   sceneName = "Lvl3Maze_7";    break;
            case "ToMaze7(26)":    loadNo = 26;   sceneName = "Lvl3Maze_7";    break;
            case "ToMaze7(27)":    loadNo = 27;   sceneName = "Lvl3Maze_7";    break;
            case "ToMaze7(28)":    loadNo = 28;   sceneName = "Lvl3Maze_7";    break;
            case "ToMaze5(29)":    loadNo = 29;   sceneName = "Lvl3Maze_5";    break;
            case "ToMaze5(30)":    loadNo = 30;   sceneName = "Lvl3Maze_5";    break;
            case "ToMaze7(31)":    loadNo = 31;   sceneName = "Lvl3Maze_7";    break;
            case "ToMaze6(32)":    loadNo = 32;   sceneName = "Lvl3Maze_6";    break;
            case "ToMaze1(01)":    loadNo = 33;   sceneName = "Lvl3Maze_1";    break;
            case "ToMaze1(02)":    loadNo = 34;   sceneName = "Lvl3Maze_1";    break;
            case "ToMaze1(03)":    loadNo = 35;   sceneName = "Lvl3Maze_1";    break;
            case "ToMaze1(04)":    loadNo = 36;   sceneName = "Lvl3Maze_1";    break;
            case "ToMaze1(05)":    loadNo = 37;   sceneName = "Lvl3Maze_1";    break;
            case "ToMaze1(06)":    loadNo = 38;   sceneName = "Lvl3Maze_1";    break;
            case "ToMaze1(07)":    loadNo = 39;   sceneName = "Lvl3Maze_1";    break;
            case "ToMaze1(08)":    loadNo = 40;   sceneName = "Lvl3Maze_1";    break;
            case "ToMaze1(09)":    loadNo = 41;   sceneName = "Lvl3Maze_1";    break;
            case "ToMaze1(10)":    loadNo = 42;   sceneName = "Lvl3Maze_1";    break;
            case "ToMaze1(11)":    loadNo = 43;   sceneName = "Lvl3Maze_1";    break;
            case "ToMaze1(12)":    loadNo = 44;   sceneName = "Lvl3Maze_1";    break;
            case "ToMaze2(13)":    loadNo = 45;   sceneName = "Lvl3Maze_2";    break;
            case "ToMaze2(14)":    loadNo = 46;   sceneName = "Lvl3Maze_2";    break;
            case "ToMaze2(15)":    loadNo = 47;   sceneName = "Lvl3Maze_2";    break;
            case "ToMaze2(16)":    loadNo = 48;   sceneName = "Lvl3Maze_2";    break;
            case "ToMaze2(17)":    loadNo = 49;   sceneName = "Lvl3Maze_2";    break;
            case "ToMaze2(18)":    loadNo = 50;   sceneName = "Lvl3Maze_2";    break;
            case "ToMaze2(19)":    loadNo = 51;   sceneName = "Lvl3Maze_2";    break;
            case "ToMaze3(20)":    loadNo = 52;   sceneName = "Lvl3Maze_3";    break;
            case "ToMaze3(21)":    loadNo = 53;   sceneName = "Lvl3Maze_3";    break;
            case "ToMaze3(22)":    loadNo = 54;   sceneName = "Lvl3Maze_3";    break;
            case "ToMaze3(23)":    loadNo = 55;   sceneName = "Lvl3Maze_3";    break;
            case "ToMaze3(24)":    loadNo = 56;   sceneName = "Lvl3Maze_3";    break;
            case "ToMaze3(25)":    loadNo = 57;   sceneName = "Lvl3Maze_3";    break;
            case "ToMaze3(26)":    loadNo = 58;   sceneName = "Lvl3Maze_3";    break;
            case "ToMaze3(27)":    loadNo = 59;   sceneName = "Lvl3Maze_3";    break;
            case "ToMaze3(28)":    loadNo = 60;   sceneName = "Lvl3Maze_3";    break;
            case "ToMaze3(29)":    loadNo = 61;   sceneName = "Lvl3Maze_3";    break;
            case "ToMaze3(30)":    loadNo = 62;   sceneName = "Lvl3Maze_3";    break;
            case "ToMaze3(31)":    loadNo = 63;   sceneName = "Lvl3Maze_3";    break;
            case "ToMaze5(32)":    loadNo = 64;   sceneName = "Lvl3Maze_5";    break;
            // Four doorways lead into and back out of two side rooms, Maze1_WineChamber and
            // Maze2_Cellar, and use numbers 65 to 68.
            case "ToWineChambre":  loadNo = 65;   sceneName = "Maze1_WineChamber";    break;
            case "ToMaze1(chamber)":    loadNo = 66;   sceneName = "Lvl3Maze_1";    break;
            case "DoorToCellar":    loadNo = 67;   sceneName = "Maze2_Cellar";    break;
            case "ToMaze2(cellar)": loadNo = 68;   sceneName = "Lvl3Maze_2";    break;

            // Numbers 69 to 74 continue the sequence, so a new doorway needs a number above 74 and
            // a trigger with exactly the matching name.
            case "ToMaze8(waterRoom0)":  loadNo = 69;  sceneName = "Lvl3Maze_8";    break;
            case "ToMaze8(waterRoom1)":  loadNo = 70;  sceneName = "Lvl3Maze_1";    break;
            case "ToMaze3(33)":          loadNo = 71;  sceneName = "Lvl3Maze_3";    break;
            case "ToMaze1(33)":          loadNo = 72;  sceneName = "Lvl3Maze_1";    break;
            case "ToMaze7(34)":          loadNo = 73;  sceneName = "Lvl3Maze_7";    break;
            case "ToMaze3(34)":          loadNo = 74;  sceneName = "Lvl3Maze_3";    break;

            // Any other trigger clears both fields and overwrites the number set by an earlier
            // doorway. For example, brushing a water trigger right after a doorway leaves loadNo
            // at 0.
            default: loadNo = 0; sceneName = null; break;

        }

        // Only a matched doorway gets past this check. FreezeAll stops the body from moving or
        // falling while the load runs. SceneChange marks the load as in progress. The destination
        // is written under LevelName before the load, because LoadSceneAsync opens scene2 rather
        // than the destination itself.
        if (sceneName != null)
        {
            rigi.constraints = RigidbodyConstraints.FreezeAll;
            SceneChange = true;
            PlayerPrefs.SetString("LevelName", sceneName);

            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("scene2");
        }
    }
}
