/*
 * Drives story scenes through a scripted host and checks what the player sees and feels. Each test
 * builds a small scene from boxes, markers and components, calls Host.Step once so the components
 * start, then moves the player into or out of trigger boxes. The checks cover the caption lines
 * Watch collects over a span of seconds, first-person camera depth, the player's rigidbody
 * constraints and the flags the scene scripts expose. Statue and Pool build setups that several
 * tests share. The expected caption arrays depend on how long each Watch or Host.Run span lasts,
 * so changing a span can change which lines are seen.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs D1 to D6: the statue, the narration, the elders, the pool drill, the fight and hide-and-seek.</summary>
public class DialogueTests : SceneTest
{
    /// <summary>
    /// World position of the statue trigger; the D1 test asserts the player is snapped to exactly
    /// this point, so the statue script's pin point has to match it.
    /// </summary>
    static readonly Vector3 StatueSpot = new Vector3(309.1f, 10.673f, 267.899f);

    /// <summary>The player 8 units before the statue's trigger, at the spot the statue pins it to.</summary>
    static (GameObject player, ZeroRoomStatus zero) Statue()
    {
        // The player starts 8 units along -z, outside the size-2 statue box, so nothing fires
        // until a test moves it in.
        GameObject player = Player(StatueSpot + new Vector3(0, 0, -8));
        ZeroRoomStatus zero = Box("Statue", StatueSpot, 2).AddComponent<ZeroRoomStatus>();
        // The head marker sits 2 up and 8 ahead of the statue; the D1 test expects the
        // first-person camera to be placed exactly here.
        zero.status = Make("StatueHead", StatueSpot + new Vector3(0, 2, 8)).transform;
        return (player, zero);
    }

    // D1
    [Fact]
    public void StatueMonologueWaitsForTheBallsAndTheEscapeBallGivesClue28()
    {
        Vector3 spot = StatueSpot;
        var (player, zero) = Statue();
        GameObject statue = zero.gameObject;
        // The two number balls get MoveIndex 5 and 11, the same positions at which the asserted
        // monologue lines mentioning them appear, and both must be gone once the monologue ends.
        ZeroRoomNumBall black = Box("Black", spot + new Vector3(-5, 0, 0), 0.5f).AddComponent<ZeroRoomNumBall>();
        black.MoveIndex = 5;
        ZeroRoomNumBall red = Box("Red", spot + new Vector3(5, 0, 0), 0.5f).AddComponent<ZeroRoomNumBall>();
        red.MoveIndex = 11;
        foreach (ZeroRoomNumBall ball in new[] { black, red })
        {
            ball.status = statue;
            ball.speed = 3;
        }
        // The escape ball is a third kind of ball; the check further down accepts it ending near
        // either of its two escape points.
        GameObject escape = Box("Orange", spot + new Vector3(0, 5, 8), 0.5f);
        ZeroRoomBallEscape flee = escape.AddComponent<ZeroRoomBallEscape>();
        flee.status = statue;
        flee.EscapePoint = new[] { Make("E1", spot + new Vector3(20, 0, 0)).transform, Make("E2", spot + new Vector3(20, 0, 20)).transform };
        // The normal ball sits at z = -4 with a 0.5 box, so it spans about -4.25 to -3.75 and the
        // player's stop at -2.5 does not reach it.
        GameObject normal = Box("Blue", spot + new Vector3(0, 0, -4), 0.5f);
        normal.AddComponent<Animator>();
        normal.AddComponent<ZeroRoomNormalBall>().status = statue;
        Host.Step();

        // The first move stays short of the normal ball and its trigger stays unset; the move to
        // -4 plus one step then sets isTouched.
        MoveTo(player, spot + new Vector3(0, 0, -2.5f));
        Assert.False(normal.GetComponent<Animator>().GetTrigger("isTouched"));
        MoveTo(player, spot + new Vector3(0, 0, -4));
        Host.Step();
        Assert.True(normal.GetComponent<Animator>().GetTrigger("isTouched"));
        // At -0.5 the player is inside the statue box, so it is pinned to StatueSpot, frozen in
        // all axes and viewed from the head marker.
        MoveTo(player, spot + new Vector3(0, 0, -0.5f));
        Assert.Equal(spot, player.transform.position);
        Assert.Equal(RigidbodyConstraints.FreezeAll, Body(player).constraints);
        Assert.Equal(zero.status.position, player.GetComponent<PlayerStates>().FirstPerCam.transform.position);

        // About 80 seconds covers the whole monologue: 17 lines, with the two ball-related pairs
        // starting at positions 5 and 11 and the escape line last.
        List<string> lines = Watch(80);
        Assert.Equal(17, lines.Count);
        Assert.Equal("雕像: 吾乃萬物之初始，開闢混沌者，汝稱造物主", lines[0]);
        Assert.Equal(new[] { "汝前方那顆黑色的球體，即是汝所需之物", "雕像: 千萬不要碰它" }, lines.Skip(5).Take(2));
        Assert.Equal(new[] { "那裡也有汝要的答案", "雕像: 千萬別碰它" }, lines.Skip(11).Take(2));
        Assert.Equal("哎呀跑出去了，快去追吧孩子，不送", lines[16]);
        // Unity's bool conversion on a destroyed object yields false, so these checks assert that
        // both number balls have been destroyed.
        Assert.False(black);
        Assert.False(red);
        Assert.True(zero.isEscape);
        // The constraints going back to FreezeRotation show the player has been released once the
        // escape ball flees.
        Assert.Equal(RigidbodyConstraints.FreezeRotation, Body(player).constraints);
        Assert.True(Vector3.Distance(escape.transform.position, flee.EscapePoint[1].position) < 1.5f
            || Vector3.Distance(escape.transform.position, flee.EscapePoint[0].position) < 1.5f);

        // Touching the escape ball destroys it and sets clue 28 to 1; one more step is needed
        // before the "ZERO" caption shows.
        MoveTo(player, escape.transform.position);
        Assert.False(escape);
        Assert.Equal(1, player.GetComponent<PlayerStates>().Clues[28]);
        Host.Step();
        Assert.Contains("ZERO", Host.Captions);

        // Leaving and re-entering the statue plays a short greeting instead of the monologue;
        // "ZERO" is filtered because it may still be on screen.
        MoveTo(player, spot + new Vector3(0, 0, -8));
        MoveTo(player, spot);
        Assert.Equal(new[] { "雕像: 又見面了，孩子", "你迷路了對吧?我早料到了" }, Watch(5).Where(l => l != "ZERO"));
        // The second window starts with the line the first window ended on, because that line is
        // still showing when it begins.
        Assert.Equal(new[] { "你迷路了對吧?我早料到了", "輕觸空中的球體，你會得到迷宮的線索" }, Watch(5));
    }

    [Fact]
    public void StatueWaitsAtLineFiveUntilABallIsTouched()
    {
        Vector3 spot = StatueSpot;
        var (player, zero) = Statue();
        Host.Step();
        MoveTo(player, spot);
        // Without any ball event the monologue stops at index 5 and the first-person camera drops
        // to depth -1.
        Assert.Equal("汝前方那顆黑色的球體，即是汝所需之物", Watch(60).Last());
        Assert.Equal(5, zero.MainSpeakIndex);
        Assert.Equal(-1, FirstCam(player).depth);
        // Setting ballDestroy directly has the effect of a ball being touched: within 1.1 seconds
        // the index moves on to 6 and the camera depth goes back to 1.
        zero.ballDestroy = true;
        Host.Run(1.1f);
        Assert.Equal(6, zero.MainSpeakIndex);
        Assert.Equal(1, FirstCam(player).depth);
    }

    // D2
    [Fact]
    public void SevenRoomNarrationFreezesThePlayerOnce()
    {
        // The room trigger is a size-2 box at the origin carrying the GUIText that the narration
        // writes into; the player starts 5 units back.
        GameObject player = Player(new Vector3(0, 0, -5));
        GameObject room = Box("Room", Vector3.zero, 2);
        GUIText text = room.AddComponent<GUIText>();
        room.AddComponent<SevenRoomTrigger>();
        Host.Step();
        MoveTo(player, Vector3.zero);
        Assert.Equal(RigidbodyConstraints.FreezeAll, Body(player).constraints);
        // All three narration lines appear within 12.5 seconds while the player is frozen.
        Assert.Equal(new[] { "此間乃記錄之房", "解開缺漏的數字", "那便是汝所需之物" }, Watch(12.5f));
        // One more second clears the text and releases the player to FreezeRotation.
        Host.Run(1);
        Assert.Equal("", text.text);
        Assert.Equal(RigidbodyConstraints.FreezeRotation, Body(player).constraints);

        // Entering a second time neither freezes the player nor shows captions, so the narration
        // runs only once.
        MoveTo(player, new Vector3(0, 0, -5));
        MoveTo(player, Vector3.zero);
        Assert.Equal(RigidbodyConstraints.FreezeRotation, Body(player).constraints);
        Assert.Empty(Watch(3));
    }

    // D3
    [Fact]
    public void EldersRaiseTheAltarAndOpenTheDoorOnceThePlayerBringsTheWine()
    {
        GameObject player = Player(new Vector3(0, 0, -5));
        GameObject wine = Box("Wine", new Vector3(0, 0, -3));
        wine.AddComponent<ChibiWine>();
        // The rock has a gravity-free rigidbody and is pushed onto the wine to check that only the
        // player can pick it up.
        GameObject rock = Box("Rock", new Vector3(0, 0, -8), 1, false);
        rock.AddComponent<Rigidbody>().useGravity = false;
        GameObject elder = Make("Elder", new Vector3(0, 0, 5));
        AudioSource voice = elder.AddComponent<AudioSource>();
        ThreeChibiElders elders = Box("Elders", Vector3.zero, 2).AddComponent<ThreeChibiElders>();
        elders.ElderChibiMummy = elder;
        elders.AltarTable = Make("Altar", new Vector3(0, -2, 3));
        elders.altarHidePos = Make("Hide", new Vector3(0, -2, 3)).transform;
        elders.altarRisePos = Make("Rise", new Vector3(0, 0, 3)).transform;
        elders.Door = Make("Door", new Vector3(0, 0, 8));
        elders.DoorClosePos = Make("Closed", new Vector3(0, 0, 8)).transform;
        elders.DoorOpenPos = Make("Open", new Vector3(3, 0, 8)).transform;
        elders.AltarRiseSpeed = elders.DoorSpeed = 1;
        PlayerStates states = player.GetComponent<PlayerStates>();
        Host.Step();

        // After the rock's visit the wine is still there and putWine is still false.
        MoveTo(rock, new Vector3(0, 0, -3));
        Assert.True(wine);
        Assert.False(states.putWine);
        MoveTo(player, new Vector3(0, 0, -3));
        Assert.False(wine);
        // Picking up the wine alone does not raise the altar; it stays at the hide position until
        // the player enters the elders' box.
        Host.Run(2);
        Assert.Equal(new Vector3(0, -2, 3), elders.AltarTable.transform.position);
        MoveTo(player, Vector3.zero);
        // Entering the elders' box with the wine sets TriggerState to 2.
        Assert.Equal(2, states.TriggerState);
        // With speed 1, the 2-unit rise from y = -2 to 0 is expected to finish within the 2
        // seconds run, and the elder's voice is playing by then.
        Host.Run(2);
        Near(new Vector3(0, 0, 3), elders.AltarTable.transform.position, 0.05f);
        Assert.True(voice.isPlaying);
        Assert.True(elders.doorIsOpen);
        // The door's 3-unit slide from x = 0 to 3 at speed 1 is expected to finish within 3
        // seconds; by then putWine is false again.
        Host.Run(3);
        Near(new Vector3(3, 0, 8), elders.Door.transform.position, 0.05f);
        Assert.False(states.putWine);
    }

    static (GameObject player, JoopPool pool, GameObject andy, GameObject soldier) Pool()
    {
        // The player starts at z = -10, between the pool trigger at -5 and the Pool2 box at -15,
        // so a test can walk into either.
        GameObject player = Player(new Vector3(0, 0, -10));
        GameObject andy = Make("Andy", Vector3.zero);
        andy.AddComponent<Animator>();
        GameObject trigger = Box("PoolTrigger", new Vector3(0, 0, -5), 2);
        JoopPool pool = trigger.AddComponent<JoopPool>();
        pool.Andy = andy;
        // Andy starts on W0 of a 10 by 10 square of waypoints, and the soldier starts on the same
        // spot.
        pool.WayPoint = new[] { Make("W0", Vector3.zero).transform, Make("W1", new Vector3(10, 0, 0)).transform,
            Make("W2", new Vector3(10, 0, 10)).transform, Make("W3", new Vector3(0, 0, 10)).transform };
        GameObject soldier = Make("Soldier", new Vector3(0, 0, 0));
        soldier.AddComponent<Animator>();
        soldier.AddComponent<Rigidbody>().isKinematic = true;
        soldier.AddComponent<SoldierMummy>().Trigger = trigger;
        // Pool2 points at the same trigger object, which lets a visit to -15 change the pool
        // trigger's isTrigger flag.
        Box("Pool2", new Vector3(0, 0, -15), 2).AddComponent<JoopPool2>().Trigger = trigger;
        Host.Step();
        return (player, pool, andy, soldier);
    }

    // D4
    [Fact]
    public void PoolDrillPatrolsAndShoutsWhileTriggered()
    {
        var (player, pool, andy, soldier) = Pool();
        PlayerStates states = player.GetComponent<PlayerStates>();
        var andyStops = new List<string>();
        var soldierStops = new List<string>();
        float fastest = 0;
        // Over 1200 frames this records each waypoint Andy and the soldier come within 0.1 of,
        // skipping repeats of the last one, and tracks Andy's peak Speed value.
        for (int i = 0; i < 1200; i++)
        {
            Host.Step();
            foreach (Transform w in pool.WayPoint)
            {
                if (Vector3.Distance(andy.transform.position, w.position) < 0.1f && (andyStops.Count == 0 || andyStops[^1] != w.name)) andyStops.Add(w.name);
                if (Vector3.Distance(soldier.transform.position, w.position) < 0.1f && (soldierStops.Count == 0 || soldierStops[^1] != w.name)) soldierStops.Add(w.name);
            }
            fastest = System.Math.Max(fastest, andy.GetComponent<Animator>().GetFloat("Speed"));
            // Once the soldier has logged three stops, its gravity must stay off on every later
            // frame.
            if (soldierStops.Count == 3) Assert.False(Body(soldier).useGravity);
        }
        Assert.Equal(new[] { "W0", "W1", "W2", "W3", "W0" }, andyStops.Take(5));
        // The soldier visits the same first five stops as Andy, one full loop back to W0, and
        // Andy's top Speed lies between 9 and 10.
        Assert.Equal(andyStops.Take(5), soldierStops.Take(5));
        Assert.InRange(fastest, 9, 10);
        Assert.Empty(Watch(2));

        // Entering the pool trigger sets TriggerState 14, moves the first-person camera to a fixed
        // point and plays between 3 and 5 instructor lines within 20 seconds.
        MoveTo(player, new Vector3(0, 0, -5));
        Assert.Equal(14, states.TriggerState);
        Assert.Equal(new Vector3(243.26f, 9.911f, 247.589f), states.FirstPerCam.transform.position);
        List<string> lines = Watch(20);
        Assert.InRange(lines.Count, 3, 5);
        Assert.All(lines, l => Assert.StartsWith("教官: ", l));
        Assert.Equal(-1, FirstCam(player).depth);

        // Each visit to Pool2 flips isTrigger: the first visit clears it and stops the lines, and
        // the second sets it again.
        MoveTo(player, new Vector3(0, 0, -10));
        MoveTo(player, new Vector3(0, 0, -15));
        Assert.False(pool.isTrigger);
        Assert.Empty(Watch(6));
        MoveTo(player, new Vector3(0, 0, -10));
        MoveTo(player, new Vector3(0, 0, -15));
        Assert.True(pool.isTrigger);
        MoveTo(player, new Vector3(0, 0, -10));
        // Walking back into the pool trigger while isTrigger is set clears it and resets
        // TriggerState to 0.
        MoveTo(player, new Vector3(0, 0, -5));
        Assert.False(pool.isTrigger);
        Assert.Equal(0, states.TriggerState);
    }

    [Fact]
    public void DrillNeverShoutsTheSameLineTwiceInARowAndUsesEveryLine()
    {
        var (player, pool, _, _) = Pool();
        // With 0.1-second frames, the 6000 steps cover about 600 seconds of drilling.
        Host.FrameTime = 0.1f;
        MoveTo(player, new Vector3(0, 0, -5));
        var lines = new List<string>();
        string shown = null;
        for (int i = 0; i < 6000; i++)
        {
            Host.Step();
            // Only a change of caption counts as a new line, so one line shown across many frames
            // is logged once.
            string line = Host.Captions.FirstOrDefault(c => c != "");
            if (line != null && line != shown) lines.Add(line);
            shown = line;
        }
        // Pairing each line with the next one checks that no line is shouted twice in a row, while
        // the whole run uses exactly 20 different lines.
        Assert.DoesNotContain(lines.Zip(lines.Skip(1)), pair => pair.First == pair.Second);
        Assert.True(lines.Count > 100);
        Assert.Equal(20, lines.Distinct().Count());
        Assert.Contains("教官: 太慢了!太慢了!", lines);
    }

    // D5
    [Fact]
    public void OneAndBoatTalkThenFightWhileThePlayerStays()
    {
        // Fixed world position of the spring scene; the player is expected to be snapped to
        // exactly this point.
        Vector3 spot = new Vector3(278.639f, 28.173f, 274.944f);
        GameObject player = Player(spot + new Vector3(0, 0, -2));
        GameObject one = Make("One", spot + new Vector3(-3, 0, 5));
        Animator oneAnim = one.AddComponent<Animator>();
        GameObject boat = Make("Boat", spot + new Vector3(3, 0, 5));
        boat.AddComponent<Animator>();
        boat.AddComponent<Rigidbody>();
        Body(boat).useGravity = false;
        OneAndBoat fight = Box("Spring", spot, 3).AddComponent<OneAndBoat>();
        fight.One = one;
        fight.Boat = boat;
        Host.Step();
        // Moving 1 unit in front of the spot is inside the size-3 box, which pins the player and,
        // after one more step, raises the camera to depth 1.
        MoveTo(player, spot + new Vector3(0, 0, -1));
        Assert.Equal(spot, player.transform.position);
        Camera cam = FirstCam(player);
        Host.Step();
        Assert.Equal(1, cam.depth);
        // During the first two lines the camera faces One, and afterwards it faces Boat; the check
        // compares normalized directions.
        Near((one.transform.position - cam.transform.position).normalized, cam.transform.forward);
        Assert.Equal(new[] { "鴻一公: 老舟，你知道這是什麼地方嗎?", "舟神通: 不就普通的溫泉?" }, Watch(3.1f));
        Near((boat.transform.position - cam.transform.position).normalized, cam.transform.forward);
        // Ten further lines play over 29.8 seconds, and the camera drops back to depth -1 only 0.4
        // seconds after the last one.
        List<string> lines = Watch(29.8f);
        Assert.Equal("鴻一公: 別廢話!下去!", lines.Last());
        Assert.Equal(10, lines.Count);
        Assert.Equal(1, cam.depth);
        Host.Run(0.4f);
        Assert.Equal(-1, cam.depth);

        var fightLines = new List<string>();
        bool attacked = false, calm = false;
        float highest = boat.transform.position.y;
        for (int i = 0; i < 150; i++)
        {
            // Each Watch covers one frame, and a line is added only when it differs from the last
            // one logged, so a line held over several frames counts once.
            fightLines.AddRange(Watch(Host.FrameTime).Where(l => fightLines.Count == 0 || fightLines[^1] != l));
            attacked |= oneAnim.GetBool("isAttack");
            // calm becomes true only once isAttack has been seen true and later false, which shows
            // One's attack ends.
            calm |= attacked && !oneAnim.GetBool("isAttack");
            highest = System.Math.Max(highest, boat.transform.position.y);
            // The test copies the fight's isJump flag into the boat's gravity each frame, so the
            // boat can rise above spot.y + 1 and come back down.
            Body(boat).useGravity = fight.isJump;
        }
        Assert.Equal(new[] { "鴻一公: 降蟲十八掌!神蟲擺尾!", "舟神通: Z跳躍!", "鴻一公: 降蟲十八掌!神蟲擺尾!" }, fightLines.Take(3));
        Assert.True(attacked && calm);
        Assert.True(highest > spot.y + 1);

        // Leaving the spring box stops the dialogue.
        MoveTo(player, spot + new Vector3(0, 0, -10));
        Assert.Empty(Watch(1));
    }

    static GameObject Member(string name, Vector3 at, int number, GameObject trigger, Transform[] path)
    {
        // Each family member is a 0.5 box with an Animator, an AudioSource and a disabled child
        // light 1 unit up; the light switches on when the member is caught.
        GameObject member = Box(name, at, 0.5f);
        member.AddComponent<Animator>();
        member.AddComponent<AudioSource>();
        Make(name + "Light", at + Vector3.up, null, member.transform).AddComponent<Light>().enabled = false;
        DaddyMummy script = member.AddComponent<DaddyMummy>();
        script.Trigger = trigger;
        script.FamilyNumber = number;
        script.StartPos = at;
        script.WayPoint = path;
        return member;
    }

    // D6
    [Fact]
    public void FamilyTalksFleesAndEachCaughtMemberSaysGoodbye()
    {
        Vector3 home = new Vector3(370f, 6.291f, 320.6f);
        GameObject player = Player(home + new Vector3(0, 0, -10));
        // The house trigger sits 5 units in front of home; Daddy, Yii and Yuan get family numbers
        // 0, 1 and 2 and their own waypoint lists.
        GameObject trigger = Box("House", home + new Vector3(0, 0, -5), 2);
        Transform[] loop = { Make("R0", home + new Vector3(2, 0, 0)).transform, Make("R1", home + new Vector3(2, 0, 2)).transform };
        GameObject daddy = Member("Daddy", home, 0, trigger, loop);
        GameObject yii = Member("Yii", home + new Vector3(1, 0, 0), 1, trigger,
            new[] { Make("I0", home + new Vector3(-2, 0, 2)).transform, Make("I1", home + new Vector3(0, 0, 3)).transform });
        GameObject yuan = Member("Yuan", home + new Vector3(-1, 0, 0), 2, trigger, new[] { Make("Y0", home + new Vector3(-2, 0, -2)).transform });
        HideAndSeek hide = trigger.AddComponent<HideAndSeek>();
        hide.Daddy = daddy;
        hide.Yii = yii;
        hide.Yuan = yuan;
        Host.Step();

        // Entering the house plays six intro lines within 16 seconds and then waits; PressReturn
        // moves the scene on and starts Yii's and Yuan's voices.
        MoveTo(player, home + new Vector3(0, 0, -5));
        Assert.Equal(new[] { "!!!!!!!!", "哈哈: 這是誰??我們好久沒訪客了", "洋洋: 挖啊啊啊啊新玩具!",
            "阿義: 老二，哥哥跟你說過不可以拿來路不明的東西", "阿義: 你是誰??快說!!不然我要叫了!!", "呃......" }, Watch(16));
        PressReturn();
        Assert.True(yii.GetComponent<AudioSource>().isPlaying && yuan.GetComponent<AudioSource>().isPlaying);
        // The game-start lines run over 18.5 seconds and end with Yuan's line; all three run flags
        // are then set.
        List<string> lines = Watch(18.5f);
        Assert.Equal("洋洋: 挖啊啊啊啊啊捉迷藏~~~!你當鬼!", lines.Last());
        Assert.True(hide.DaddyRun && hide.YiiRun && hide.YuanRun);
        // Two seconds later Yii has left its start spot.
        Host.Run(2);
        Assert.NotEqual(home + new Vector3(1, 0, 0), yii.transform.position);

        // Touching Yii marks it caught and lights its lamp; its five goodbye lines play within
        // 15.5 seconds.
        MoveTo(player, yii.transform.position);
        Assert.True(yii.GetComponent<DaddyMummy>().isCaught);
        Assert.True(yii.GetComponentInChildren<Light>().enabled);
        lines = Watch(15.5f);
        Assert.Equal(new[] { "阿義: 呼呼呼~討厭~被你抓到了~", "阿義:你想要對我做什麼～？", "阿義: 既然這樣我只好答應你了~",
            "阿義: 我有存了9塊私房錢，我們私奔吧!", "(恭喜你!你成功吸引阿義)" }, lines);
        // Only the caught member is deactivated; Daddy and Yuan stay active.
        Assert.False(yii.activeInHierarchy);
        Assert.True(daddy.activeInHierarchy && yuan.activeInHierarchy);
    }
}
