/*
 * Drives the player scripts frame by frame through the Host and checks what they leave behind. The
 * areas covered are doorways and spawn numbers, the single surviving player and companion loaders,
 * falls, kill triggers and reset points, water sound and lift, story camera moves, knife damage,
 * button prompts, the orbit and mouse-look cameras, and the sight offsets. Each test builds
 * objects with the base class helpers and advances time with Host.Step (frames) or Host.Run
 * (seconds). It feeds input through SetKey, SetAxis and SetMouseButton, then reads back
 * transforms, rigidbody constraints, PlayerPrefs, the active scene and what the GUI drew.
 * Host.Reset is used between independent setups inside one test.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Jobs P1 to P12: the player and the core scripts.</summary>
public class PlayerTests : SceneTest
{
    // P1 and P2
    [Fact]
    public void DoorwayLoadsScene2AndTheNextSceneSpawnsThePlayer()
    {
        // The doorway is matched by its name, so the exact string decides the destination. One
        // Step before moving lets the new objects run a frame first.
        GameObject player = Player(Vector3.zero);
        Box("ToMaze3(01)", new Vector3(0, 0, 3));
        Host.Step();
        MoveTo(player, new Vector3(0, 0, 3));

        // Crossing the doorway is expected to do five things: load scene2, store the target level
        // name in PlayerPrefs, freeze the whole body, raise SceneChange and remove the doorway
        // object.
        Assert.Equal("scene2", SceneManager.GetActiveScene().name);
        Assert.Equal("Lvl3Maze_3", PlayerPrefs.GetString("LevelName"));
        Assert.Equal(RigidbodyConstraints.FreezeAll, Body(player).constraints);
        Assert.True(player.GetComponent<PlayerSceneChange>().SceneChange);
        Assert.Null(GameObject.Find("ToMaze3(01)"));

        // This half plays the arrival side: a resetPoint plus a fresh GameController. After one
        // frame the player should sit at the spawn position tied to this doorway, not at the
        // resetPoint, with SceneChange cleared and only rotation frozen.
        Make("resetPoint", new Vector3(300, 6, 240), "resetPoint");
        new GameObject("GameController").AddComponent<GameController>();
        Host.Step();
        Assert.Equal(new Vector3(290.902f, 6.125f, 236.371f), player.transform.position);
        Assert.False(player.GetComponent<PlayerSceneChange>().SceneChange);
        Assert.Equal(RigidbodyConstraints.FreezeRotation, Body(player).constraints);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AnotherTriggerLoadsNothingAndClearsTheDoorwayNumber()
    {
        // The Water box at z 6 is never reached, because MoveTo stops at the doorway at z 3. Only
        // the doorway's effects are read here.
        GameObject player = Player(Vector3.zero);
        Box("ToMaze8(waterRoom1)", new Vector3(0, 0, 3));
        Box("Water", new Vector3(0, 0, 6));
        Host.Step();
        MoveTo(player, new Vector3(0, 0, 3));
        // This doorway sets spawn number 70 and names Lvl3Maze_1 as the next level.
        Assert.Equal(70, player.GetComponent<PlayerSceneChange>().loadNo);
        Assert.Equal("Lvl3Maze_1", PlayerPrefs.GetString("LevelName"));

        // The second setup starts fresh. A doorway whose name carries a " (1)" suffix is expected
        // to match nothing. Main stays active, loadNo stays 0, LevelName stays empty and the
        // constraints are left at None.
        Host.Reset();
        player = Player(Vector3.zero);
        Box("ToMaze3(01) (1)", new Vector3(0, 0, 3));
        Host.Step();
        MoveTo(player, new Vector3(0, 0, 3));
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        Assert.Equal(0, player.GetComponent<PlayerSceneChange>().loadNo);
        Assert.Equal("", PlayerPrefs.GetString("LevelName"));
        Assert.Equal(RigidbodyConstraints.None, Body(player).constraints);
    }

    [Fact]
    public void OnlyTheFirstPlayerSurvivesSceneLoads()
    {
        // The second player spawns in the same scene after the first. The test expects it to be
        // destroyed on its first frame.
        GameObject first = Player(Vector3.zero);
        GameObject second = Player(new Vector3(5, 0, 0));
        Host.Step();
        // Destroyed Unity objects convert to false, so these asserts check destruction rather than
        // null.
        Assert.True(first);
        Assert.False(second);

        // The surviving player must outlive LoadScene and still be the one found by its tag.
        SceneManager.LoadScene("Lvl3Maze_3");
        Host.Step();
        Assert.True(first);
        Assert.Same(first, GameObject.FindGameObjectWithTag("Player"));
    }

    [Fact]
    public void SpawnNumberWithoutACaseLeavesThePlayerInPlace()
    {
        GameObject player = Player(new Vector3(1, 2, 3));
        // Spawn number 75 has no placement in GameController, so the position is expected to stay
        // at (1, 2, 3).
        player.GetComponent<PlayerSceneChange>().loadNo = 75;
        new GameObject("GameController").AddComponent<GameController>();
        Host.Step();
        Assert.Equal(new Vector3(1, 2, 3), player.transform.position);

        player.GetComponent<PlayerSceneChange>().loadNo = 74;
        // There is no Step before the assert, so the test expects the placement for number 74 to
        // happen when the GameController component is added, not on a later frame.
        new GameObject("GameController").AddComponent<GameController>();
        Assert.Equal(new Vector3(266.14f, 11f, 318.14f), player.transform.position);
    }

    [Fact]
    public void DeadPlayerAndF12GoToTheNearestResetPoint()
    {
        // The player stands at x 10. The reset points sit at distances 30 (x -20), 20 (x 30) and
        // about 5.4 (12, 5, 0), so the last one is nearest.
        GameObject player = Player(new Vector3(10, 0, 0));
        PlayerStates states = player.GetComponent<PlayerStates>();
        Host.Step();
        // Death is called before any reset point exists. The dead state and a height of 25 are
        // therefore waiting when the GameController arrives.
        states.Death();
        states.heightDistance = 25;
        Make("resetPoint", new Vector3(-20, 0, 0), "resetPoint");
        Make("resetPoint", new Vector3(30, 0, 0), "resetPoint");
        Make("resetPoint", new Vector3(12, 5, 0), "resetPoint");
        Box("Ground", new Vector3(12, 4.5f, 0), 1, false);
        new GameObject("GameController").AddComponent<GameController>();
        Host.Step();
        // Respawning at the nearest point also clears isDead, zeroes heightDistance and turns off
        // the Death animator flag.
        Assert.Equal(new Vector3(12, 5, 0), player.transform.position);
        Assert.False(states.isDead);
        Assert.Equal(0, states.heightDistance);
        Assert.False(player.GetComponent<Animator>().GetBool("Death"));

        // A living player is not moved by a plain frame. F12 forces the same nearest-point move:
        // from x 25 the distances are 45, 5 and about 13.9, so x 30 wins.
        player.transform.position = new Vector3(25, 0, 0);
        Host.Step();
        Assert.Equal(new Vector3(25, 0, 0), player.transform.position);
        Host.SetKey(KeyCode.F12, true);
        Host.Step();
        Assert.Equal(new Vector3(30, 0, 0), player.transform.position);
    }

    /// <summary>A player on a ledge at height 30 over ground whose top is at groundTop.</summary>
    static (GameObject player, GameObject ledge) Ledge(float groundTop)
    {
        // Ground is a box of size 10 centred at groundTop minus 5, so its top face is at
        // groundTop. With groundTop 8 the drop from 30 is 22.
        GameObject player = Player(new Vector3(0, 30, 0));
        GameObject ledge = Box("Ledge", new Vector3(0, 29.5f, 0), 1, false);
        Box("Ground", new Vector3(0, groundTop - 5, 0), 10, false);
        // Two frames let the player settle on the ledge before the fall is measured.
        Host.Step(2);
        return (player, ledge);
    }

    /// <summary>
    /// Removing the ledge and switching gravity on starts the fall. Three seconds is enough to
    /// land.
    /// </summary>
    static void Fall(GameObject player, GameObject ledge)
    {
        Object.Destroy(ledge);
        Body(player).useGravity = true;
        Host.Run(3);
    }

    // P3
    [Fact]
    public void AHighFallKillsAndLoadsTheDeathScene()
    {
        var (player, ledge) = Ledge(8);
        PlayerStates states = player.GetComponent<PlayerStates>();
        Fall(player, ledge);
        Assert.True(states.isDead);
        Assert.True(player.GetComponent<Animator>().GetBool("Death"));
        // The drop is 30 minus 8, which is 22, so the measured heightDistance should fall between
        // 20 and 23.
        Assert.InRange(states.heightDistance, 20, 23);
        Assert.Equal("Main", SceneManager.GetActiveScene().name);

        // The death scene loads about five seconds after dying. DieSceneName records the scene the
        // death happened in.
        Host.Run(5.1f);
        Assert.Equal("Main", PlayerPrefs.GetString("DieSceneName"));
        Assert.Equal("DieScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void FallsAreNotMeasuredWhenLowChangingSceneOrUnderWater()
    {
        // With groundTop 12 the drop is only 18, which is expected to be too short to kill.
        var (player, ledge) = Ledge(12);
        Fall(player, ledge);
        Assert.False(player.GetComponent<PlayerStates>().isDead);

        Host.Reset();
        (player, ledge) = Ledge(8);
        // A raised SceneChange flag suppresses fall measurement even on the 22 drop.
        player.GetComponent<PlayerSceneChange>().SceneChange = true;
        Fall(player, ledge);
        Assert.False(player.GetComponent<PlayerStates>().isDead);

        Host.Reset();
        (player, ledge) = Ledge(8);
        PlayerStates states = player.GetComponent<PlayerStates>();
        states.beUnderWater = true;
        // WaterUpForce 0 keeps the fall the same as in the other cases, so only the underwater
        // flag differs. heightDistance must stay 0.
        states.WaterUpForce = 0;
        Fall(player, ledge);
        Assert.False(states.isDead);
        Assert.Equal(0, states.heightDistance);
    }

    [Fact]
    public void DeadTriggerKills()
    {
        GameObject player = Player(Vector3.zero);
        PlayerStates states = player.GetComponent<PlayerStates>();
        states.beUnderWater = true;
        // Touching a DeadTrigger kills at once and also clears beUnderWater. The death scene still
        // follows after five seconds.
        Box("Spikes", new Vector3(0, 0, 3)).AddComponent<DeadTrigger>();
        Host.Step();
        MoveTo(player, new Vector3(0, 0, 3));
        Assert.True(states.isDead);
        Assert.False(states.beUnderWater);
        Host.Run(5.1f);
        Assert.Equal("DieScene", SceneManager.GetActiveScene().name);
    }

    // P4
    [Fact]
    public void WaterSplashesAndUnderWaterLiftsTheBody()
    {
        GameObject player = Player(Vector3.zero);
        PlayerStates states = player.GetComponent<PlayerStates>();
        states.WaterSplash = new AudioClip();
        states.UnderWater = new AudioClip();
        // The splash template sits at y -50, away from the test area. The spawned copy is then
        // found by its "(Clone)" name.
        GameObject particle = Make("Splash", new Vector3(0, -50, 0));
        states.SplashParticle = particle;
        // The feet are a small trigger child carrying TriggerScript. The test expects the water
        // tags to be sensed through it.
        GameObject feet = Box("Feet", Vector3.zero, 0.2f);
        feet.transform.parent = player.transform;
        feet.AddComponent<TriggerScript>();
        Box("Pool", new Vector3(0, 0, 3), 1, true, "Water");
        Box("Deep", new Vector3(0, 0, 6), 1, true, "UnderWater");
        Host.Step();

        MoveTo(player, new Vector3(0, 0, 3));
        AudioSource[] sources = player.GetComponents<AudioSource>();
        // Single throws unless exactly one AudioSource holds each clip, so this also checks that
        // each sound has its own source.
        AudioSource splash = sources.Single(s => s.clip == states.WaterSplash);
        AudioSource under = sources.Single(s => s.clip == states.UnderWater);
        Assert.True(splash.isPlaying);
        Assert.False(under.isPlaying);
        Assert.NotNull(GameObject.Find("Splash(Clone)"));
        // The splash copy is expected to be gone within half a second.
        Host.Run(0.5f);
        Assert.Null(GameObject.Find("Splash(Clone)"));

        MoveTo(player, new Vector3(0, 0, 6));
        // The underwater sound loops. A few frames underwater should push the body upward.
        Assert.True(under.isPlaying);
        Assert.True(under.loop);
        Assert.True(states.beUnderWater);
        Host.Step(10);
        Assert.True(Body(player).velocity.y > 0);

        // Leaving the UnderWater box stops the loop and clears beUnderWater.
        MoveTo(player, new Vector3(0, 0, 9));
        Assert.False(under.isPlaying);
        Assert.False(states.beUnderWater);
    }

    // P5
    [Fact]
    public void StoryCameraLooksZoomsMovesAndFreezesTheBody()
    {
        GameObject player = Player(Vector3.zero);
        PlayerStates states = player.GetComponent<PlayerStates>();
        Camera cam = states.FirstPerCam.GetComponent<Camera>();
        Host.Step();

        // LookTo raises the story camera to depth 1, freezes the whole body and faces the target.
        // LookReturn undoes all three.
        states.LookTo(new Vector3(10, 0, 0));
        Host.Step();
        Assert.Equal(1, cam.depth);
        Assert.Equal(RigidbodyConstraints.FreezeAll, Body(player).constraints);
        Assert.Equal(new Vector3(1, 0, 0), cam.transform.forward);
        states.LookReturn();
        Assert.Equal(-1, cam.depth);
        Assert.Equal(RigidbodyConstraints.FreezeRotation, Body(player).constraints);
        Assert.Equal(new Vector3(0, 0, 1), cam.transform.forward);

        // NoConsLookTo turns the camera but leaves the body's constraints alone.
        states.NoConsLookTo(new Vector3(0, 0, -10));
        Host.Step();
        Assert.Equal(RigidbodyConstraints.FreezeRotation, Body(player).constraints);
        Assert.Equal(new Vector3(0, 0, -1), cam.transform.forward);
        states.LookReturn();

        // ZoomTo moves gradually. After 10 frames the camera is part way, somewhere between z 1
        // and 5, and after 5 seconds it reaches the target. ZoomBack returns it to the origin and
        // depth -1.
        states.ZoomTo(new Vector3(0, 0, 10), 2);
        Host.Step(10);
        Assert.InRange(cam.transform.position.z, 1, 5);
        Host.Run(5);
        Assert.Equal(new Vector3(0, 0, 10), cam.transform.position);
        states.ZoomBack();
        Host.Step();
        Assert.Equal(Vector3.zero, cam.transform.position);
        Assert.Equal(-1, cam.depth);

        Quaternion pose = Quaternion.Euler(0, 90, 0);
        states.CamMoveTo(new Vector3(5, 5, 5), pose);
        states.LookTo(new Vector3(0, 0, 10));
        states.CamMoveTo(new Vector3(5, 5, 5), pose);
        // Moving the camera by hand and stepping shows that CamMoveTo keeps applying its pose
        // every frame, whether it is called before or after LookTo.
        cam.transform.position = Vector3.zero;
        Host.Step();
        Assert.Equal(new Vector3(5, 5, 5), cam.transform.position);
        Assert.Equal(RigidbodyConstraints.FreezeAll, Body(player).constraints);
        states.CamMoveBack();
        Host.Step();
        Assert.Equal(Vector3.zero, cam.transform.position);
        Assert.Equal(RigidbodyConstraints.FreezeRotation, Body(player).constraints);

        // Holding Tab keeps the story camera at depth 1 on every frame. Releasing Tab drops it
        // back to -1.
        Host.SetKey(KeyCode.Tab, true);
        Host.Step();
        Assert.Equal(1, cam.depth);
        Host.Step();
        Assert.Equal(1, cam.depth);
        Host.SetKey(KeyCode.Tab, false);
        Host.Step();
        Assert.Equal(-1, cam.depth);
    }

    [Fact]
    public void FreezingTenFreezesAllAndZeroFreesAllButRotation()
    {
        GameObject player = Player(Vector3.zero);
        Host.Step();
        // Freezing(10) locks everything. Freezing(0) frees everything except rotation.
        player.GetComponent<PlayerStates>().Freezing(10);
        Assert.Equal(RigidbodyConstraints.FreezeAll, Body(player).constraints);
        player.GetComponent<PlayerStates>().Freezing(0);
        Assert.Equal(RigidbodyConstraints.FreezeRotation, Body(player).constraints);
    }

    // P6
    [Fact]
    public void TwoKnifeHitsSendThePlayerToTheRespawnPointWithFullHealth()
    {
        GameObject player = Player(Vector3.zero);
        PlayerHealth health = player.AddComponent<PlayerHealth>();
        // Each time the knife enters the player's area counts as one hit. That is why it is moved
        // away and back for the second hit.
        GameObject knife = Box("Knife", new Vector3(0, 0, 3), 1, true, "skeleton_knife");
        Host.Step();
        MoveTo(knife, Vector3.zero);
        // One hit takes health from 100 to 50. The second hit respawns the player at (470, 132,
        // 460) with health restored to 100.
        Assert.Equal(50, health.playerHealth);
        Assert.Equal(Vector3.zero, player.transform.position);
        MoveTo(knife, new Vector3(0, 0, 3));
        MoveTo(knife, Vector3.zero);
        Assert.Equal(new Vector3(470, 132, 460), player.transform.position);
        Assert.Equal(100, health.playerHealth);
        // After the respawn the player is expected to move freely again.
        MoveTo(player, new Vector3(1, 1, 1));
        Assert.Equal(new Vector3(1, 1, 1), player.transform.position);
    }

    /// <summary>Asks for a button each frame, as the dialogue scripts do, and counts the presses.</summary>
    class Prompt : MonoBehaviour
    {
        /// <summary>
        /// presses counts the frames where DrawButton returned true. chosen holds whatever
        /// DrawButtons returned on the latest frame.
        /// </summary>
        public int presses, chosen;
        public string[] options;

        void OnGUI()
        {
            // GUISetting is read from the Player-tagged object, so a player must exist before the
            // first OnGUI runs.
            GUISetting gui = GameObject.FindGameObjectWithTag("Player").GetComponent<GUISetting>();
            if (options != null) chosen = gui.DrawButtons(options);
            else if (gui.DrawButton(new Rect(10, 10, 300, 40), "Next")) presses++;
        }
    }

    // P7
    [Fact]
    public void ButtonPromptReturnsTrueOncePerPress()
    {
        // Only the player is needed, for its GUISetting component.
        Player(Vector3.zero);
        Prompt prompt = new GameObject("Prompt").AddComponent<Prompt>();
        Host.Step(2);
        Assert.Contains("Next", Host.Captions);
        Assert.Equal(0, prompt.presses);

        // Holding Return for five frames counts once, so the prompt reacts to the press, not to
        // the held key.
        Host.SetKey(KeyCode.Return, true);
        Host.Step(5);
        Host.SetKey(KeyCode.Return, false);
        Host.Step(3);
        Assert.Equal(1, prompt.presses);

        // A held left mouse button and a KeypadEnter press each count as one further press.
        Host.SetMouseButton(0, true);
        Host.Step(3);
        Assert.Equal(2, prompt.presses);
        Host.SetMouseButton(0, false);
        Host.SetKey(KeyCode.KeypadEnter, true);
        Host.Step();
        Assert.Equal(3, prompt.presses);
    }

    [Fact]
    public void OptionsAreDrawnInRowsAndAClickPicksOne()
    {
        Player(Vector3.zero);
        Prompt prompt = new GameObject("Prompt").AddComponent<Prompt>();
        prompt.options = new[] { "A", "B", "C" };
        Host.Step();
        // Only entries with text are kept, which gives the three option rows in order. The third
        // row's top is expected at 0.4 of the screen height plus 100.
        var rows = Host.Drawn.Where(d => d.text != null).ToList();
        Assert.Equal(new[] { "A", "B", "C" }, rows.Select(r => r.text));
        Assert.Equal(Screen.height * 0.4f + 100, rows[2].rect.y);

        // GUI rects measure y downward but mouse input measures upward. Screen.height minus y
        // minus 10 puts the cursor 10 pixels inside row 1.
        Host.SetMousePosition(new Vector3(rows[1].rect.x + 10, Screen.height - rows[1].rect.y - 10, 0));
        Host.SetMouseButton(0, true);
        Host.Step();
        Host.SetMouseButton(0, false);
        Assert.Equal(1, prompt.chosen);
        // A click away from every row leaves the earlier pick in place.
        Host.SetMousePosition(new Vector3(10, 10, 0));
        Host.SetMouseButton(0, true);
        Host.Step();
        Assert.Equal(1, prompt.chosen);
    }

    [Fact]
    public void ZeroShowsForThreeSecondsOnceClue28IsSet()
    {
        GameObject player = Player(Vector3.zero);
        Host.Step();
        Assert.DoesNotContain("ZERO", Host.Captions);
        // Setting clue 28 shows the ZERO caption from the next frame on.
        player.GetComponent<PlayerStates>().Clues[28] = 1;
        Host.Step();
        Assert.Contains("ZERO", Host.Captions);
        // The caption lasts about three seconds: it is still there at 2.9 and gone by 3.1. It does
        // not come back while the clue stays set.
        Host.Run(2.9f);
        Assert.Contains("ZERO", Host.Captions);
        Host.Run(0.2f);
        Assert.DoesNotContain("ZERO", Host.Captions);
        Host.Run(5);
        Assert.DoesNotContain("ZERO", Host.Captions);
    }

    // P8
    [Fact]
    public void SetGuiShowsTextBySlotOrAsAButton()
    {
        // Drawn is expected to hold only the current frame's items, so Single checks that exactly
        // one thing is drawn.
        PlayerGUI gui = new GameObject("GUI").AddComponent<PlayerGUI>();
        // Mode 0 draws a plain label whose top depends on the slot: 10, 70, or 0.9 of the screen
        // height.
        float[] tops = { 10, 70, Screen.height * 0.9f };
        for (int slot = 0; slot < 3; slot++)
        {
            gui.SetGUI(0, slot, "line " + slot);
            Host.Step();
            GUI.Drawing box = Host.Drawn.Single();
            Assert.Equal("line " + slot, box.text);
            Assert.Equal(tops[slot], box.rect.y);
            Assert.False(box.button);
        }

        // Mode 1 draws a button instead, with its top at half the screen height.
        gui.SetGUI(1, 0, "Open");
        Host.Step();
        GUI.Drawing button = Host.Drawn.Single();
        Assert.True(button.button);
        Assert.Equal("Open", button.text);
        Assert.Equal(Screen.height * 0.5f, button.rect.y);
    }

    /// <summary>
    /// Builds a MainCamera-tagged camera that orbits the given player with mousecontrol1.
    /// </summary>
    static Camera OrbitCamera(GameObject player)
    {
        GameObject cam = Make("Main Camera", Vector3.zero, "MainCamera");
        Camera camera = cam.AddComponent<Camera>();
        cam.AddComponent<mousecontrol1>().player = player;
        return camera;
    }

    // P9
    [Fact]
    public void OrbitCameraFollowsTheMouseAndZooms()
    {
        GameObject player = Make("Player", new Vector3(0, 0, 0), "Player");
        Camera cam = OrbitCamera(player);
        // The orbit pivot is one unit above the player.
        Vector3 pivot = new Vector3(0, 1, 0);
        Host.Step();
        // At rest the camera sits 3.5 units behind the pivot along z.
        Assert.Equal(new Vector3(0, 1, -3.5f), cam.transform.position);

        // Fifteen frames at axis 1 end at a yaw of 90, which is 6 degrees a frame. Behind the
        // pivot at that yaw means x -3.5.
        Host.SetAxis("Mouse X", 1);
        Host.Step(15);
        Host.SetAxis("Mouse X", 0);
        Host.Step();
        Assert.Equal(90, cam.transform.eulerAngles.y, 1);
        Assert.Equal(new Vector3(-3.5f, 1, 0), cam.transform.position);

        // The scroll wheel changes the distance from the pivot: -1 gives 6 and +1 gives 3. The
        // last argument is decimal precision.
        Host.SetAxis("Mouse ScrollWheel", -1);
        Host.Step();
        Assert.Equal(6, Vector3.Distance(cam.transform.position, pivot), 3);
        Host.SetAxis("Mouse ScrollWheel", 1);
        Host.Step();
        Assert.Equal(3, Vector3.Distance(cam.transform.position, pivot), 3);
        Host.SetAxis("Mouse ScrollWheel", 0);

        // After Escape, mouse movement is ignored, even while the left button is held. Turning
        // resumes only once the button is released; five more frames at 6 degrees take the yaw
        // from 90 to 120.
        Host.SetKey(KeyCode.Escape, true);
        Host.Step();
        Host.SetKey(KeyCode.Escape, false);
        Host.SetAxis("Mouse X", 1);
        Host.Step(5);
        Assert.Equal(90, cam.transform.eulerAngles.y, 1);
        Host.SetMouseButton(0, true);
        Host.Step(5);
        Assert.Equal(90, cam.transform.eulerAngles.y, 1);
        Host.SetMouseButton(0, false);
        Host.Step(5);
        Assert.Equal(120, cam.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void OrbitCameraHidesThePlayerLayerWhenCloseAndStopsAtWalls()
    {
        GameObject player = Make("Player", new Vector3(0, -1, 3.5f), "Player");
        Camera cam = OrbitCamera(player);
        int playerLayer = LayerMask.NameToLayer("player");
        Host.Step(2);
        // -1 with the player layer's bit cleared means every layer except player is drawn. The
        // mask becomes -1 again once the player is far off.
        Assert.Equal(-1 & ~(1 << playerLayer), cam.cullingMask);
        player.transform.position = new Vector3(0, 0, 20);
        Host.Step(2);
        Assert.Equal(-1, cam.cullingMask);

        Host.Step();
        // With the pivot at (0, 1, 20), the free orbit position is 3.5 back, at z 16.5.
        Assert.Equal(new Vector3(0, 1, 16.5f), cam.transform.position);
        // The box at z 18 spans 17.5 to 18.5. The camera stops at the face nearer the pivot, z
        // 18.5.
        GameObject back = Box("Back", new Vector3(0, 1, 18), 1, false);
        Host.Step();
        Assert.Equal(new Vector3(0, 1, 18.5f), cam.transform.position);
        back.transform.position = new Vector3(0, 1, 50);
        // The wall at x -2 spans -2.5 to -1.5. After turning 90 degrees, the camera stops at x
        // -1.5 instead of -3.5.
        Box("Wall", new Vector3(-2, 1, 20), 1, false);
        Host.SetAxis("Mouse X", 1);
        Host.Step(15);
        Host.SetAxis("Mouse X", 0);
        Host.Step();
        Assert.Equal(new Vector3(-1.5f, 1, 20), cam.transform.position);
        // A wall tagged box no longer blocks, so the camera takes its full distance again.
        GameObject.Find("Wall").tag = "box";
        Host.Step();
        Assert.Equal(new Vector3(-3.5f, 1, 20), cam.transform.position);
        // The back box at x -20 lies beyond the 3.5 distance, so it changes nothing.
        back.transform.position = new Vector3(-20, 1, 20);
        GameObject.Find("Wall").transform.position = new Vector3(0, 1, 50);
        Host.Step();
        Assert.Equal(new Vector3(-3.5f, 1, 20), cam.transform.position);
    }

    // P10
    [Fact]
    public void MouseLookTurnsByAxisAndClampsPitch()
    {
        GameObject head = Make("Head", Vector3.zero);
        Rigidbody body = head.AddComponent<Rigidbody>();
        body.useGravity = false;
        // MouseControll is expected to set freezeRotation on the body.
        MouseControll look = head.AddComponent<MouseControll>();
        // Two frames at axis 1 give a yaw of 30 and a pitch of 330 (-30), so 15 degrees a frame.
        // Three more frames stop at 300, so the pitch is clamped at 60.
        Host.SetAxis("Mouse X", 1);
        Host.SetAxis("Mouse Y", 1);
        Host.Step(2);
        Assert.True(body.freezeRotation);
        Assert.Equal(30, head.transform.localEulerAngles.y, 1);
        Assert.Equal(330, head.transform.localEulerAngles.x, 1);
        Host.Step(3);
        Assert.Equal(300, head.transform.localEulerAngles.x, 1);

        // In MouseX mode, one frame from a yaw of 75 gives 90, and the pitch stays 0.
        look.axes = MouseControll.RotationAxes.MouseX;
        head.transform.rotation = Quaternion.Euler(0, 75, 0);
        Host.Step();
        Assert.Equal(90, head.transform.localEulerAngles.y, 1);
        Assert.Equal(0, head.transform.localEulerAngles.x, 1);

        // In MouseY mode the yaw is kept. An axis of -10 would overshoot, but the pitch is held at
        // 60.
        look.axes = MouseControll.RotationAxes.MouseY;
        Host.SetAxis("Mouse Y", -10);
        Host.Step();
        Assert.Equal(90, head.transform.localEulerAngles.y, 1);
        Assert.Equal(60, head.transform.localEulerAngles.x, 1);
    }

    // P11
    [Fact]
    public void SightTurnsTowardTheLeftOffsetsWhenItsSidesAreHit()
    {
        GameObject eye = Make("Sight", Vector3.zero);
        PlayerSight sight = eye.AddComponent<PlayerSight>();
        // The four offsets are children of the eye, at x ±2 and y ±1, five units ahead.
        sight.LeftUpOffset = Make("LeftUp", new Vector3(-2, 1, 5), null, eye.transform).transform;
        sight.LeftDownOffset = Make("LeftDown", new Vector3(-2, -1, 5), null, eye.transform).transform;
        sight.RightUpOffset = Make("RightUp", new Vector3(2, 1, 5), null, eye.transform).transform;
        sight.RightDownOffset = Make("RightDown", new Vector3(2, -1, 5), null, eye.transform).transform;
        CamHit[] hits = new CamHit[4];
        for (int i = 0; i < 4; i++)
        {
            // The CamHit boxes sit far apart at y 100, so the rock touches only one at a time.
            GameObject side = Box("Side" + i, new Vector3(10 * (i + 1), 100, 0));
            hits[i] = side.AddComponent<CamHit>();
        }
        sight.Left = hits[0];
        sight.Right = hits[1];
        sight.Down = hits[2];
        sight.Up = hits[3];
        Box("Screen", new Vector3(0, 0, 10), 10, false);
        GameObject rock = Box("Rock", new Vector3(0, 50, 0), 1, false);
        rock.AddComponent<Rigidbody>().useGravity = false;
        Host.Step();
        Assert.Equal(new Vector3(0, 0, 1), eye.transform.forward);

        // A hit on the Right side raises its flag but does not turn the sight.
        MoveTo(rock, hits[1].transform.position);
        Assert.True(hits[1].hit);
        Assert.Equal(new Vector3(0, 0, 1), eye.transform.forward);
        MoveTo(rock, new Vector3(0, 50, 0));
        Assert.False(hits[1].hit);

        // The gizmo pass is expected to draw a line between the two left offsets.
        Host.Send(sight, "OnDrawGizmos");
        Assert.Contains((new Vector3(-2, 1, 5), new Vector3(-2, -1, 5)), Host.Lines);

        // A Down hit turns the sight toward the LeftDown offset.
        MoveTo(rock, hits[2].transform.position);
        Assert.True(hits[2].hit);
        Assert.Equal(new Vector3(-2, -1, 5).normalized, eye.transform.forward);

        MoveTo(rock, new Vector3(0, 50, 0));
        // The rotation is reset so that the Left case starts from facing z again. A Left hit turns
        // the sight toward the LeftUp offset.
        eye.transform.rotation = Quaternion.identity;
        MoveTo(rock, hits[0].transform.position);
        Assert.True(hits[0].hit);
        Near(new Vector3(-2, 1, 5).normalized, eye.transform.forward, 0.001f);
    }

    // P12
    [Fact]
    public void OnlyTheFirstCompanionLoaderOfEachKindSurvives()
    {
        GameObject noHeart = new GameObject("NoHeart");
        noHeart.AddComponent<NoHeartLoad>();
        GameObject idiot = new GameObject("Idiot");
        idiot.AddComponent<IdiotLoad>();
        GameObject justice = new GameObject("Justice");
        justice.AddComponent<JusticeLoad>();
        // The first loader of each kind must survive a scene load.
        SceneManager.LoadScene("Lvl3Maze_1");
        Host.Step();
        Assert.True(noHeart && idiot && justice);

        // Fresh copies are expected to be destroyed after one frame, while the originals remain.
        GameObject[] copies = { new GameObject("NoHeart"), new GameObject("Idiot"), new GameObject("Justice") };
        copies[0].AddComponent<NoHeartLoad>();
        copies[1].AddComponent<IdiotLoad>();
        copies[2].AddComponent<JusticeLoad>();
        Host.Step();
        Assert.All(copies, c => Assert.False(c));
        Assert.True(noHeart && idiot && justice);

        // Instantiate clones of the survivors are also expected to be destroyed, again leaving the
        // originals.
        GameObject[] clones = new[] { noHeart, idiot, justice }
            .Select(o => (GameObject)Object.Instantiate(o, Vector3.zero, Quaternion.identity)).ToArray();
        Host.Step();
        Assert.All(clones, c => Assert.False(c));
        Assert.True(noHeart && idiot && justice);
    }
}
