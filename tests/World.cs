// Builds small scenes in code for the tests, the way a level would hold them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty world.</summary>
public abstract class SceneTest : System.IDisposable
{
    protected SceneTest() => Host.Reset();

    /// <summary>No script may have thrown while the test ran.</summary>
    public void Dispose() => Assert.Empty(Host.Errors);

    protected static GameObject Make(string name, Vector3 position, string tag = null, Transform parent = null)
    {
        var go = new GameObject(name);
        if (tag != null) go.tag = tag;
        go.transform.parent = parent;
        go.transform.position = position;
        return go;
    }

    /// <summary>An object with a box collider, a trigger unless said otherwise.</summary>
    protected static GameObject Box(string name, Vector3 position, float size = 1, bool trigger = true, string tag = null)
    {
        GameObject go = Make(name, position, tag);
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = Vector3.one * size;
        box.isTrigger = trigger;
        return go;
    }

    /// <summary>The player as the levels hold it: body, animator, character, first-person camera and GUI.</summary>
    protected static GameObject Player(Vector3 position)
    {
        GameObject player = Box("Player", position, 0.5f, false, "Player");
        player.AddComponent<Rigidbody>().useGravity = false;
        player.AddComponent<Animator>();
        player.AddComponent<ThirdPersonCharacter>();
        GameObject cam = Make("FirstPerCam", position, null, player.transform);
        cam.AddComponent<Camera>().depth = -1;
        GameObject camPos = Make("FirstCamPos", position, null, player.transform);
        player.AddComponent<PlayerSceneChange>();
        PlayerStates states = player.AddComponent<PlayerStates>();
        states.FirstPerCam = cam;
        states.FirstCamPos = camPos.transform;
        player.AddComponent<GUISetting>();
        return player;
    }

    protected static string Caption => Host.Captions.LastOrDefault();

    protected static Rigidbody Body(GameObject go) => go.GetComponent<Rigidbody>();

    protected static Camera FirstCam(GameObject player) => player.GetComponent<PlayerStates>().FirstPerCam.GetComponent<Camera>();

    /// <summary>Runs the frames of that much game time and returns each caption as it first appears.</summary>
    protected static List<string> Watch(float seconds)
    {
        var seen = new List<string>();
        var before = new HashSet<string>();
        for (int i = 0; i < (int)System.Math.Ceiling(seconds / Host.FrameTime - 1e-4); i++)
        {
            Host.Step();
            foreach (string text in Host.Captions)
                if (!before.Contains(text) && !string.IsNullOrEmpty(text)) seen.Add(text);
            before = new HashSet<string>(Host.Captions);
        }
        return seen;
    }

    /// <summary>Presses and releases Return, as a player answers a button.</summary>
    protected static void PressReturn()
    {
        Host.SetKey(KeyCode.Return, true);
        Host.Step();
        Host.SetKey(KeyCode.Return, false);
        Host.Step();
    }

    protected static void MoveTo(GameObject go, Vector3 position)
    {
        go.transform.position = position;
        Host.Step();
    }

    protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
        Assert.True(Vector3.Distance(expected, actual) <= tolerance, $"expected {expected}, was ({actual.x}, {actual.y}, {actual.z})");

    /// <summary>Adds a script to an object while it is inactive, so that fields set before it wakes are there in Awake.</summary>
    protected static T Script<T>(GameObject go, System.Action<T> setup) where T : MonoBehaviour, new()
    {
        go.SetActive(false);
        T script = go.AddComponent<T>();
        setup(script);
        go.SetActive(true);
        return script;
    }
}
