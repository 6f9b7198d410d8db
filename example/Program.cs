// Does the engine's part for a small scene built in code: the player reads the tomb slate, then
// walks through a doorway, and the next scene's GameController places it at its spawn point.
using System;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

static class Program
{
    /// <summary>
    /// Builds a named object at the position with a box collider, and the flag sets whether that
    /// collider is a trigger, as it is for both the slate and the doorway.
    /// </summary>
    static GameObject Box(string name, Vector3 position, bool trigger)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        go.AddComponent<BoxCollider>().isTrigger = trigger;
        return go;
    }

    /// <summary>Moves the player toward the target while its body is free to move.</summary>
    static void Walk(GameObject player, Vector3 target, Func<bool> until)
    {
        Rigidbody body = player.GetComponent<Rigidbody>();
        string shown = null;
        // Runs at most 5000 frames, so a condition that never comes true still ends the walk, and
        // the condition is checked before each frame.
        for (int frame = 0; frame < 5000 && !until(); frame++)
        {
            // The player moves only while no position axis of its body is frozen, so it stays put
            // while a script pins it; at 2 units a second and 0.02 s frames it covers 0.04 units a
            // frame.
            if ((body.constraints & RigidbodyConstraints.FreezePosition) == 0)
                player.transform.position = Vector3.MoveTowards(player.transform.position, target, 2 * Time.deltaTime);
            Host.Step();
            // Prints the last caption on screen only when it differs from the previous frame's, so
            // a text shown for many frames is printed once.
            string caption = Host.Captions.LastOrDefault();
            if (caption != null && caption != shown) Console.WriteLine(caption);
            shown = caption;
        }
    }

    static void Main()
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        // Empties the world and names the scene, so the later check for a scene change has a known
        // name to compare with.
        Host.Reset("Lvl3Maze_5");
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();

        GameObject player = Box("Player", new Vector3(328.374f, 20.48f, 335f), false);
        player.tag = "Player";
        player.AddComponent<Rigidbody>().useGravity = false;
        player.AddComponent<Animator>();
        player.AddComponent<ThirdPersonCharacter>();
        var firstPerCam = new GameObject("FirstPerCam");
        firstPerCam.AddComponent<Camera>().depth = -1;
        firstPerCam.transform.parent = player.transform;
        var firstCamPos = new GameObject("FirstCamPos");
        firstCamPos.transform.parent = player.transform;
        player.AddComponent<PlayerSceneChange>();
        PlayerStates states = player.AddComponent<PlayerStates>();
        states.FirstPerCam = firstPerCam;
        states.FirstCamPos = firstCamPos.transform;
        player.AddComponent<GUISetting>();

        // The slate stands 6 units ahead of the player and the doorway 5 units behind it.
        Box("TombSlate", new Vector3(328.374f, 20.48f, 341f), true).AddComponent<TombSlate>();
        Box("ToMaze3(01)", new Vector3(328.374f, 20.48f, 330f), true);

        Console.WriteLine("Walking to the slate...");
        bool read = false;
        // The target lies one unit past the slate, so the walk carries the player into the slate's
        // trigger.
        Walk(player, new Vector3(328.374f, 20.48f, 342f), () =>
        {
            // read latches once the body is pinned, and the walk ends only after the pin has come
            // and gone again, that is, once the player is free after reading.
            bool pinned = (player.GetComponent<Rigidbody>().constraints & RigidbodyConstraints.FreezePosition) != 0;
            read |= pinned;
            return read && !pinned;
        });
        Console.WriteLine("The player is free again; walking to the doorway ToMaze3(01)...");
        // Walks back past the doorway at z 330 until the active scene's name changes, which the
        // host does at the end of a frame.
        Walk(player, new Vector3(328.374f, 20.48f, 329f), () => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Lvl3Maze_5");

        Console.WriteLine("Loaded " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name
            + ", heading for " + PlayerPrefs.GetString("LevelName"));
        // The host builds nothing for a loaded scene, so its objects are made here, the resetPoint
        // before GameController.
        new GameObject("resetPoint") { tag = "resetPoint" }.transform.position = new Vector3(300, 6, 240);
        new GameObject("GameController").AddComponent<GameController>();
        // One frame runs Start for the GameController just added, since the host starts each new
        // script at the top of a frame.
        Host.Step();
        Vector3 p = player.transform.position;
        Console.WriteLine($"The player now stands at ({p.x:0.000}, {p.y:0.000}, {p.z:0.000})");
    }
}
