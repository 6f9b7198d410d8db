// Builds small scenes in code for the tests, the way a level would hold them.
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty world.</summary>
public abstract class SceneTest
{
    protected SceneTest() => Host.Reset();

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
}
