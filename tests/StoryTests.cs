/*
 * Scene tests for the story characters: each test builds a small scene out of boxes, markers and
 * components with the SceneTest helpers, steps the simulated host, and checks captions, animator
 * flags, player rigidbody constraints and the state numbers the scripts expose. Builders such as
 * Suicide, Lost and Church set up a cast and step the host once before handing it back, and the
 * test then moves the player into a trigger. Dialogue is checked by gathering captions over a span
 * of simulated seconds and comparing them by position, by membership or as whole lists. Choices
 * are answered with PressReturn wherever a conversation waits.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs D7 to D16: the suicide mummy, the court, the lost mummy, the inmate, the church and the pool mummies.</summary>
public class StoryTests : SceneTest
{
    /// <summary>The three companions, each with an animator and a box to be clicked or touched.</summary>
    static GameObject[] Companions(Vector3 at, bool following = false)
    {
        // The tags are used both as object names and as object tags, so anything that finds a
        // companion by either one will find these boxes.
        string[] tags = { "JusticeMummy", "NoHeartMummy", "IdiotMummy" };
        var companions = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // Companions sit 2 units apart on x: for at = (20, y, 0) they land at x 20, 22 and 24.
            companions[i] = Box(tags[i], at + new Vector3(2 * i, 0, 0), 1, false, tags[i]);
            companions[i].AddComponent<Animator>();
            // Only the first companion gets ThreeMusketeersHash, so a scene has exactly one of
            // these components.
            if (i == 0) companions[i].AddComponent<ThreeMusketeersHash>();
            // Reposition runs 2i-2, giving offsets (-2,0,-2), (0,0,-2) and (2,0,-2): one companion
            // behind the leader and one on each side behind.
            if (following) companions[i].AddComponent<ThreeMusketeers>().Reposition = new Vector3(2 * i - 2, 0, -2);
        }
        return companions;
    }

    /// <summary>
    /// Builds a fresh main camera at the given point and clicks once at screen centre: the button
    /// is pressed for a single step and then released. Each call adds another camera named Main
    /// Camera, so a test should click only once.
    /// </summary>
    static void Click(Vector3 cameraAt)
    {
        Make("Main Camera", cameraAt, "MainCamera").AddComponent<Camera>();
        Host.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
        Host.SetMouseButton(0, true);
        Host.Step();
        Host.SetMouseButton(0, false);
    }

    static (GameObject player, SuicideMummy mummy, GameObject[] companions) Suicide(Vector3 at)
    {
        // The player starts 10 units behind the mummy's box on z, outside any trigger, until a
        // test moves it in.
        GameObject player = Player(at + new Vector3(0, 0, -10));
        // The companions start 20 units to the side; the D7 test then expects the trigger to have
        // moved them to fixed spots next to the mummy.
        GameObject[] companions = Companions(at + new Vector3(20, 0, 0));
        GameObject body = Box("MummySuicide", at, 3);
        body.AddComponent<Animator>();
        SuicideMummy mummy = body.AddComponent<SuicideMummy>();
        mummy.Speed = 2;
        // The four waypoints mark a 5 by 4 rectangle beside the mummy: (0,2), (5,2), (5,6) and
        // (0,6) relative to at, on x and z.
        mummy.wayPoint = new[] { Make("S0", at + new Vector3(0, 0, 2)).transform, Make("S1", at + new Vector3(5, 0, 2)).transform,
            Make("S2", at + new Vector3(5, 0, 6)).transform, Make("S3", at + new Vector3(0, 0, 6)).transform };
        Host.Step();
        return (player, mummy, companions);
    }

    // D7
    [Fact]
    public void SuicideMummySpeaksFallsAndIsUpsetWhileCompanionsAnswer()
    {
        // The scene is set at this point because the test asserts absolute world positions for the
        // camera and companions that match this origin, for example (275.335, 29.369, 350.165) for
        // the first-person camera.
        Vector3 at = new Vector3(270, 28.361f, 340);
        var (player, mummy, companions) = Suicide(at);
        GameObject outside = Box("Out", at + new Vector3(-10, 0, 0), 2);
        outside.AddComponent<SuicideOutTrigger>().Suicide = mummy.gameObject;
        PlayerStates states = player.GetComponent<PlayerStates>();
        Animator anim = mummy.GetComponent<Animator>();

        // Entering the mummy's box freezes the player and moves the companions and camera into
        // place, all checked before any time passes.
        MoveTo(player, at + new Vector3(0, 0, -1));
        Assert.Equal(RigidbodyConstraints.FreezeAll, Body(player).constraints);
        Assert.Equal(new Vector3(275.335f, 29.369f, 350.165f), states.FirstPerCam.transform.position);
        Assert.Equal(new Vector3(275.746f, 28.361f, 347.258f), companions[0].transform.position);
        Assert.Equal(new Vector3(278.151f, 28.361f, 352.049f), companions[2].transform.position);
        Host.Run(1.5f);
        Assert.Equal(3, states.TriggerState);
        // Fifteen captions are expected over 39.6 seconds; once they end, the player is free again
        // and the first-person camera is back at depth -1.
        List<string> lines = Watch(39.6f);
        Assert.Equal(15, lines.Count);
        Assert.Equal("憂兒: 你們......", lines[0]);
        Assert.Equal("我想要結束......", lines[14]);
        Assert.Equal(RigidbodyConstraints.FreezeRotation, Body(player).constraints);
        Assert.Equal(-1, FirstCam(player).depth);
        Assert.Equal(1, mummy.MummyState);

        bool died = false;
        // Steps at most 300 frames until the animator's isDeath flag turns on, so a mummy that
        // never falls fails the assertion below rather than hanging the test.
        for (int i = 0; i < 300 && !died; i++)
        {
            Host.Step();
            died = anim.GetBool("isDeath");
        }
        Assert.True(died);
        // The fall has to happen at the third waypoint, within 0.1 units.
        Near(mummy.wayPoint[2].position, mummy.transform.position, 0.1f);
        // The state runs 1, 2, 3 and then 4: state 2 is expected 2.9 s after the fall, and state 3
        // with isDeath cleared about 0.2 s later.
        Host.Run(2.9f);
        Assert.Equal(2, mummy.MummyState);
        Host.Run(0.2f);
        Assert.False(anim.GetBool("isDeath"));
        Assert.Equal(3, mummy.MummyState);
        // Waits up to 200 frames for state 4, then keeps the mummy's caption so that it can be
        // compared when the line is repeated later.
        for (int i = 0; i < 200 && mummy.MummyState != 4; i++) Host.Step();
        string upset = Caption;
        Assert.StartsWith("憂兒: ", upset);
        Assert.Equal(0, states.TriggerState);

        // Standing in the Out box freezes the mummy in place and clears its caption for a full
        // second.
        MoveTo(player, outside.transform.position);
        Vector3 paused = mummy.transform.position;
        Host.Run(1);
        Assert.Equal(paused, mummy.transform.position);
        Assert.Null(Caption);
        // Leaving the Out box and coming back into it resumes the scene: the saved caption is
        // shown once more, the state drops back to 1 and the mummy moves again.
        MoveTo(player, at + new Vector3(-10, 0, 10));
        MoveTo(player, outside.transform.position);
        Assert.Equal(upset, Watch(3).Single());
        Assert.Equal(1, mummy.MummyState);
        Host.Run(1);
        Assert.NotEqual(paused, mummy.transform.position);

        // The camera is placed 5 units in front of the first companion so that the centre-screen
        // click lands on that companion's box.
        Click(companions[0].transform.position + new Vector3(0, 0, -5));
        Assert.True(mummy.isPlayerAsk);
        Assert.Contains("他在幹嘛?", Watch(1.2f));
        // The companion's reply appears only after Return is pressed.
        PressReturn();
        Assert.Contains("正哥:\u3000不知道，他一直都這樣，連台詞都不帶變的", Watch(1));
    }

    [Fact]
    public void SuicideMummySaysEveryUpsetLineInTime()
    {
        Vector3 at = new Vector3(270, 28.361f, 340);
        var (player, mummy, _) = Suicide(at);
        // Puts the player straight into the mummy's box and lets 50 seconds pass before any
        // caption is counted.
        MoveTo(player, at);
        Host.Run(50);
        // 8000 steps at 0.1 s each cover 800 simulated seconds; the set keeps each distinct
        // caption with the speaker prefix once, however often it repeats, and exactly five
        // different lines are expected.
        Host.FrameTime = 0.1f;
        var said = new HashSet<string>();
        for (int i = 0; i < 8000; i++)
        {
            Host.Step();
            said.UnionWith(Host.Captions.Where(c => c.StartsWith("憂兒: ")));
        }
        Assert.Equal(5, said.Count);
    }

    /// <summary>
    /// A bare actor: a marker with an Animator, optionally switched off from the start.
    /// </summary>
    static GameObject Actor(string name, Vector3 at, bool active = true)
    {
        GameObject actor = Make(name, at);
        actor.AddComponent<Animator>();
        actor.SetActive(active);
        return actor;
    }

    // D8
    [Fact]
    public void TrialLightsEachSpeakerTakesTheAnswerAndTheJudgeLeads()
    {
        GameObject player = Player(new Vector3(0, 14.377f, -10));
        GameObject[] companions = Companions(new Vector3(20, 14.377f, 0));
        // Eleven spotlights, all switched off; the trial is expected to turn on the one for the
        // current speaker, so each caption is paired with the lights lit when it first appears.
        GameObject[] lights = Enumerable.Range(0, 11).Select(i => Make("Spot" + i, new Vector3(i * 2, 20, 5))).ToArray();
        foreach (GameObject l in lights) l.AddComponent<Light>().enabled = false;
        GameObject court = Box("CourtRoom", Vector3.zero, 1);
        CourtRoom trial = court.AddComponent<CourtRoom>();
        trial.lights = lights;
        trial.Witness = Actor("Witness", new Vector3(-5, 14.377f, 0));
        // The witness walks from its floor mark to the table mark 11 units away on z; the test
        // later expects it standing exactly on the table mark.
        trial.WitPath = new[] { Make("Floor", new Vector3(-5, 14.377f, 0)).transform, Make("Table", new Vector3(-5, 14.377f, 11)).transform };
        trial.Judge = Actor("JudgeMummy", new Vector3(0, 14.377f, 10));
        // The judge is parented under the court box, unlike the other actors.
        trial.Judge.transform.parent = court.transform;
        // Eight judge path points run x = -1 to -8 along z 10.
        trial.JudgePath = Enumerable.Range(1, 8).Select(i => Make("J" + i, new Vector3(-i, 14.377f, 10)).transform).ToArray();
        trial.BadLuck = Actor("BadLuck", new Vector3(-1.5f, 14.377f, 10.5f));
        trial.Gard = Actor("Gard", new Vector3(-1.5f, 14.377f, 12));
        // The three rest actors start inactive and are expected to be active, in place of the
        // trial actors, once the trial ends.
        trial.Judge_rest = Actor("JudgeRest", Vector3.zero, false);
        trial.Bad_rest = Actor("BadRest", Vector3.zero, false);
        trial.Gard_rest = Actor("GardRest", Vector3.zero, false);
        Host.Step();

        MoveTo(player, Vector3.zero);
        PlayerStates states = player.GetComponent<PlayerStates>();
        // Entering the court sets trigger state 7, places the player and the first companion at
        // fixed spots, records clue 7 and freezes the player.
        Assert.Equal(7, states.TriggerState);
        Assert.Equal(new Vector3(16, 14.377f, 5), player.transform.position);
        Assert.Equal(new Vector3(10, 14.377f, 5), companions[0].transform.position);
        Assert.Equal(1, states.Clues[7]);
        Assert.Equal(RigidbodyConstraints.FreezeAll, Body(player).constraints);

        var lit = new Dictionary<string, int[]>();
        var lines = new List<string>();
        // Steps up to 4500 frames, stopping once the final question caption is on screen. Each
        // step takes the first non-empty caption; the first time a caption is seen it is appended
        // to lines and stored with the indices of the enabled lights, so a repeated caption keeps
        // the lights from its first frame.
        for (int i = 0; i < 4500 && !Host.Captions.Contains("呃......斬?"); i++)
        {
            Host.Step();
            string line = Host.Captions.FirstOrDefault(c => c != "");
            if (line != null && !lit.ContainsKey(line))
            {
                lines.Add(line);
                lit[line] = Enumerable.Range(0, 11).Where(l => lights[l].GetComponent<Light>().enabled).ToArray();
            }
        }
        // 28 distinct captions are expected, ending with the two questions put to the player.
        Assert.Equal(28, lines.Count);
        Assert.Equal(new[] { 0 }, lit["法官: 人犯小衰，你被指控謀害原告拉仔，你可知罪?"]);
        Assert.Equal(new[] { 3 }, lit["小衰: 庭上，那是個意外"]);
        Assert.Equal(new[] { 1 }, lit["證人: 胡說!我都看到了，你把拉仔推下去!"]);
        Assert.Equal(new[] { 2 }, lit["拉仔: ...呵呵呵呵"]);
        Assert.Equal(new[] { 4 }, lit["警衛: 庭上，他們從沒出現過"]);
        Assert.Equal(new[] { 7 }, lit["阿吼: 拉仔安安!"]);
        Assert.Equal(new[] { "那麼你怎麼看呢?外來者", "呃......斬?" }, lines.Skip(26));
        Host.Step();
        // One step after the last question, light 8 is expected to be on.
        Assert.True(lights[8].GetComponent<Light>().enabled);

        PressReturn();
        // After the answer, the witness reaches the table within 1.5 s and is animated attacking.
        Host.Run(1.5f);
        Assert.Equal(trial.WitPath[1].position, trial.Witness.transform.position);
        Assert.True(trial.Witness.GetComponent<Animator>().GetBool("isAttack"));
        lines = Watch(40);
        // Captions are checked by index: the witness's line first, then the guard's line at 8 and
        // the victim's at 9.
        Assert.Equal(new[] { "證人: 沒錯!當斬!", "警衛: 威~~~~~武~~~~~", "拉仔: ...沒有人要放我下來嗎?" }, new[] { lines[0], lines[8], lines[9] });
        Assert.False(trial.Witness.GetComponent<Animator>().GetBool("isAttack"));
        Assert.True(lights[9].GetComponent<Light>().enabled && lights[10].GetComponent<Light>().enabled);
        // By the end, the accused is within 2 units of the judge and the witness within 2 units of
        // the guard, the trial actors are inactive, and the player is free with trigger state back
        // at 0.
        Assert.True(Vector3.Distance(trial.BadLuck.transform.position, trial.Judge.transform.position) < 2);
        Assert.True(Vector3.Distance(trial.Witness.transform.position, trial.Gard.transform.position) < 2);
        Assert.Equal(0, states.TriggerState);
        Assert.Equal(RigidbodyConstraints.FreezeRotation, Body(player).constraints);
        Assert.False(trial.Judge.activeInHierarchy || trial.BadLuck.activeInHierarchy || trial.Witness.activeInHierarchy);
        Assert.True(trial.Judge_rest.activeInHierarchy && trial.Bad_rest.activeInHierarchy && trial.Gard_rest.activeInHierarchy);
    }

    /// <summary>
    /// Builds the judge with a guard whose rest marker is turned 180 degrees, steps once, then
    /// walks the player into the judge's box so the talk has already begun on return.
    /// </summary>
    static (GameObject player, JudgeMummy judge, GameObject guard) Judge()
    {
        GameObject player = Player(new Vector3(0, 0, -5));
        GameObject guard = Make("Guard", new Vector3(10, 0, 0));
        JudgeMummy judge = Box("Judge", Vector3.zero, 2).AddComponent<JudgeMummy>();
        judge.Gard = guard;
        judge.GardStartPos = Make("GuardRest", new Vector3(10, 0, 0)).transform;
        judge.GardStartPos.rotation = Quaternion.Euler(0, 180, 0);
        Host.Step();
        MoveTo(player, Vector3.zero);
        return (player, judge, guard);
    }

    // D9
    [Fact]
    public void JudgeTalksThroughThreeAnswersAndTheGuardSpeaksNearby()
    {
        var (player, judge, guard) = Judge();
        Assert.Equal(RigidbodyConstraints.FreezeAll, Body(player).constraints);
        List<string> lines = Watch(30);
        Assert.Equal(10, lines.Count);
        // Ten lines are expected before the first answer, the last two being the judge's phrase
        // and the player's puzzled reply.
        Assert.Equal(new[] { "禿魯哇哇克哈咖咖，咪滷啊啊哒哒哒加", "......蛤?" }, lines.Skip(8));
        PressReturn();
        lines = Watch(12);
        Assert.Equal(new[] { "阿滷咕魯哈酥語，本官聽到他們在角落講的，應該是關於這迷宮的秘密", "我不知道是什麼意思，但它不斷盤旋在我腦裡", "你去找人翻譯吧，想必會有線索的", "你為什麼不自己找人翻譯?" }, lines);
        PressReturn();
        // After the third answer the player stays frozen on the last line until one more press,
        // and after that nothing is said for 3 seconds.
        Assert.Equal("......." , Watch(15).Last());
        Assert.Equal(RigidbodyConstraints.FreezeAll, Body(player).constraints);
        PressReturn();
        Assert.Equal(RigidbodyConstraints.FreezeRotation, Body(player).constraints);
        Assert.Empty(Watch(3));

        // Walking to just in front of the guard starts its own short talk, which freezes the
        // player while it lasts.
        MoveTo(player, new Vector3(10, 0, -1));
        Assert.Equal(RigidbodyConstraints.FreezeAll, Body(player).constraints);
        Assert.Equal(new[] { "外來者", "那個....他說了什麼?", "算了，你保重" }, Watch(7.5f));
        Assert.Equal(RigidbodyConstraints.FreezeRotation, Body(player).constraints);
        Host.Run(1);
        // A second after the guard's talk the guard's rotation should be within a degree of the
        // rest marker's 180-degree turn.
        Assert.InRange(Quaternion.Angle(guard.transform.rotation, judge.GardStartPos.rotation), 0, 1);
    }

    // D10
    [Fact]
    public void BadLuckAsksTwoAnswersThenRunsAway()
    {
        GameObject player = Player(new Vector3(0, 0, -5));
        // The box starts at z 2 and the runaway mark is 10 units to its side on x.
        GameObject bad = Box("BadLuck", new Vector3(0, 0, 2), 2);
        Animator anim = bad.AddComponent<Animator>();
        BadLuckMummy script = bad.AddComponent<BadLuckMummy>();
        script.RunAwayPos = Make("Away", new Vector3(10, 0, 2)).transform;
        Host.Step();
        MoveTo(player, new Vector3(0, 0, 1));
        Assert.Equal(RigidbodyConstraints.FreezeAll, Body(player).constraints);
        List<string> lines = Watch(30);
        // Thirteen or more captions are expected; only the first two and the two at indices 11 and
        // 12 are checked.
        Assert.Equal(new[] { "你是來解密碼的對不對?", "求你不要解開啊!我不要行刑!!" }, lines.Take(2));
        Assert.Equal(new[] { ".......啊", "桌子底下....((筆記" }, lines.Skip(11));
        // Return is held down for a second, which should bring up the player's question, then
        // released, with one extra step before the separate PressReturn.
        Host.SetKey(KeyCode.Return, true);
        Assert.Equal("哪張桌子底下啊?", Watch(1).Last());
        Host.SetKey(KeyCode.Return, false);
        Host.Step();
        PressReturn();
        // The second press makes the mummy shout and sets isHit; within 6.9 s the three outburst
        // lines are shown and isHit is cleared.
        Assert.Equal("你走開!", Watch(0.5f).Single());
        Assert.True(anim.GetBool("isHit"));
        Assert.Equal(new[] { "你走開!", "你這惡魔!!!", "我不要跟你說話了!!!!" }, Watch(6.9f).Take(3));
        Assert.False(anim.GetBool("isHit"));
        // The player is released about 3 s later, and after 5 s more the mummy stands at the
        // runaway mark within 0.1 units.
        Host.Run(3);
        Assert.Equal(RigidbodyConstraints.FreezeRotation, Body(player).constraints);
        Host.Run(5);
        Near(new Vector3(10, 0, 2), bad.transform.position, 0.1f);
    }

    // D11
    [Fact]
    public void VictimAsksForRestAndTheReplyWalksThePlayerAway()
    {
        GameObject player = Player(new Vector3(0, 0, -5));
        Animator walk = player.GetComponent<Animator>();
        GameObject victim = Box("Victim", new Vector3(0, 0, 2), 2);
        VictimMummy script = victim.AddComponent<VictimMummy>();
        // The two leave points run to the side and then back: (3,0,0) and then (3,0,-3).
        script.LeavePos = new[] { Make("L0", new Vector3(3, 0, 0)).transform, Make("L1", new Vector3(3, 0, -3)).transform };
        script.speed = 2;
        script.StartPos = Make("Rest", new Vector3(0, 0, 2)).transform;
        Host.Step();
        MoveTo(player, new Vector3(0, 0, 1));
        Assert.Equal(RigidbodyConstraints.FreezeAll, Body(player).constraints);
        List<string> lines = Watch(35);
        Assert.Equal(new[] { "拉仔: .......", "能不能幫我解開鐵鍊?" }, lines.Take(2));
        Assert.Equal("你安息吧", lines.Last());
        // Answering walks the player itself: the animator's Forward value is 0.4 while walking,
        // and 0 again once the player has reached the last leave point.
        PressReturn();
        Host.Run(1);
        Assert.Equal(0.4f, walk.GetFloat("Forward"));
        Host.Run(3);
        Near(new Vector3(3, 0, -3), player.transform.position, 0.1f);
        Assert.Equal(0, walk.GetFloat("Forward"));
        Assert.Equal(RigidbodyConstraints.FreezeRotation, Body(player).constraints);
        // The victim's parting shout is the last caption within the following 15 seconds.
        Assert.Equal("別走RRRRRRRRR!!!!", Watch(15).Last());
    }

    // D12
    [Fact]
    public void ExitWallShowsOnlyAfterAllThreeTalks()
    {
        GameObject player = Player(new Vector3(0, 0, -5));
        GameObject wall = Make("LeaveWall", new Vector3(0, 0, 30));
        wall.SetActive(false);
        GameObject bad = Box("BadLuck", new Vector3(10, 0, 0), 1);
        bad.AddComponent<Animator>();
        // The runaway mark is the mummy's own transform, so it has nowhere to run.
        bad.AddComponent<BadLuckMummy>().RunAwayPos = bad.transform;
        GameObject judge = Box("Judge", new Vector3(20, 0, 0), 1);
        judge.AddComponent<JudgeMummy>().Gard = Make("Guard", new Vector3(50, 0, 0));
        GameObject victim = Box("Victim", new Vector3(30, 0, 0), 1);
        victim.AddComponent<VictimMummy>();
        // The exit box sits at z 20, on the player's way back from each talker, and watches the
        // three talkers given to it.
        LeaveCourtTrigger leave = Box("Exit", new Vector3(0, 0, 20), 2).AddComponent<LeaveCourtTrigger>();
        leave.LeaveWall = wall;
        leave.BadLuck_rest = bad;
        leave.Judge_rest = judge;
        leave.Victim = victim;
        Host.Step();

        // The loop visits the first two talkers in turn, passes through the exit and returns to
        // the start each time; the wall must stay hidden after both visits.
        foreach (GameObject talker in new[] { bad, judge })
        {
            MoveTo(player, talker.transform.position);
            MoveTo(player, new Vector3(0, 0, 20));
            MoveTo(player, new Vector3(0, 0, -5));
            Assert.False(wall.activeInHierarchy);
        }
        // The wall only appears after all three talks, with the victim last.
        MoveTo(player, victim.transform.position);
        MoveTo(player, new Vector3(0, 0, 20));
        Assert.True(wall.activeInHierarchy);
    }

    static (GameObject player, LostMummy lost, GameObject[] companions) Lost()
    {
        GameObject player = Player(new Vector3(0, 0, -10));
        // The companions are built as followers, 4 units behind the player.
        GameObject[] companions = Companions(new Vector3(0, 0, -14), true);
        GameObject mummy = Make("LostMummy", new Vector3(0, 0, 5));
        mummy.AddComponent<Animator>();
        LostMummy lost = mummy.AddComponent<LostMummy>();
        // Two patrol points 3 units apart on x.
        lost.WayPoint = new[] { Make("P0", new Vector3(0, 0, 5)).transform, Make("P1", new Vector3(3, 0, 5)).transform };
        // Six circle points on two rows: x = 3|i-3| - 4.5 gives 4.5, 1.5 and -1.5 at z 7 for i 0
        // to 2, and -4.5, -1.5 and 1.5 at z 3 for i 3 to 5, so they form a loop around the mummy's
        // start at (0,0,5).
        lost.CirclePoint = Enumerable.Range(0, 6).Select(i => Make("C" + i, new Vector3(
            3 * Mathf.Abs(i - 3) - 4.5f, 0, 5 + (i < 3 ? 2 : -2))).transform).ToArray();
        // The area box around the origin is given the mummy through its LM field.
        Box("LostArea", Vector3.zero, 4).AddComponent<LostArea>().LM = lost;
        Host.Step();
        return (player, lost, companions);
    }

    // D13
    [Fact]
    public void LostMummyIsTauntedThenTakenHomeAndFollows()
    {
        var (player, lost, companions) = Lost();
        PlayerStates states = player.GetComponent<PlayerStates>();
        // After one second the mummy is expected to have left its start, which shows the patrol is
        // running before the player arrives.
        Host.Run(1);
        Assert.NotEqual(new Vector3(0, 0, 5), lost.transform.position);
        Vector3 patrolled = lost.transform.position;

        // Entering the area sets the mummy's State to 2 at once and trigger state 11 on the next
        // step; the mummy then holds the position its patrol had reached.
        MoveTo(player, new Vector3(0, 0, -1));
        Assert.Equal(2, lost.State);
        Host.Step();
        Assert.Equal(11, states.TriggerState);
        Host.Run(1);
        Assert.Equal(patrolled, lost.transform.position);
        Assert.NotEqual(new Vector3(0, 0, -12), companions[0].transform.position);
        // The second companion's first AudioSource is expected to be playing while the scene runs.
        Assert.True(companions[1].GetComponents<AudioSource>()[0].isPlaying);

        List<string> lines = Watch(38);
        Assert.Equal("阿吼: 教士瑞!!!!!!!!!", lines[0]);
        Assert.Contains("教士瑞: 外來者，我迷路了，可以帶我回去嗎?", lines);
        Assert.Equal(3, lost.State);
        Assert.Equal("好，我帶你回去", lines.Last());
        // The jeer is also expected as drawn text 60 units down the screen, separate from the
        // captions.
        Assert.Contains(Host.Drawn, d => d.text == "教士瑞迷路~教士瑞迷路~" && d.rect.y == 60);
        PressReturn();
        // The mummy's State goes 3, 5 and then 6 as the player agrees and asks for the clue; the
        // jeer keeps showing, so it is filtered out of the compared lines.
        Assert.Equal(5, lost.State);
        string jeer = "教士瑞迷路~教士瑞迷路~";
        Assert.Equal(new[] { "教士瑞: 帥哥你人真好!", "線索是什麼?" }, Watch(3.5f).Where(l => l != jeer));
        PressReturn();
        Assert.Equal(new[] { "..低，是起點；高，是終點", "無論中途有什麼，真實都不會動搖.." }, Watch(6).Where(l => l != jeer));
        Host.Step();
        Assert.Equal(6, lost.State);
        Assert.Equal(RigidbodyConstraints.FreezeAll, Body(player).constraints);
        Assert.Contains("有差嗎?", Watch(11));
        Host.Run(2);
        // Clue 27 is set, the player is freed and the lost mummy is deactivated after the last
        // line.
        Assert.Equal(1, states.Clues[27]);
        Assert.Equal(RigidbodyConstraints.FreezeRotation, Body(player).constraints);
        Assert.False(lost.gameObject.activeInHierarchy);

        // A separate follower placed 8 units behind the player's new spot must settle 2.5 to 3.5
        // units from the player within 2 seconds.
        GameObject follower = Make("Follower", new Vector3(0, 0, -20));
        follower.AddComponent<Animator>();
        follower.AddComponent<LostMummyFollow>();
        MoveTo(player, new Vector3(0, 0, -12));
        Host.Run(2);
        Assert.InRange(Vector3.Distance(follower.transform.position, player.transform.position), 2.5f, 3.5f);
    }

    [Fact]
    public void LostMummyRestartsItsPleaAndCompanionsStopWhenThePlayerLeaves()
    {
        var (player, lost, companions) = Lost();
        MoveTo(player, new Vector3(0, 0, -1));
        // 32 seconds of dialogue bring the mummy to State 3 without the player answering.
        Watch(32);
        Assert.Equal(3, lost.State);
        // Walking back out before answering stops the companion's sound, resets trigger state to 0
        // and leaves no captions.
        MoveTo(player, new Vector3(0, 0, -10));
        Host.Step();
        Assert.False(companions[1].GetComponents<AudioSource>()[0].isPlaying);
        Assert.Equal(0, player.GetComponent<PlayerStates>().TriggerState);
        Assert.Empty(Watch(1));
        MoveTo(player, new Vector3(0, 0, -1));
        // On re-entry the plea starts again from its first line, the jeer.
        Assert.Equal("阿吼: 教士瑞迷路~教士瑞迷路~", Watch(1).First());
    }

    // D14
    [Fact]
    public void InmatePatrolsThenStopsTalksAndAnswersQuestions()
    {
        GameObject player = Player(new Vector3(260, 0, -20));
        GameObject inmate = Make("Inmate", new Vector3(260, 0, 0));
        inmate.AddComponent<Animator>();
        // A stopping distance of 0.5 lets the agent count a waypoint as reached from half a unit
        // away.
        inmate.AddComponent<NavMeshAgent>().stoppingDistance = 0.5f;
        CrazyMummy crazy = inmate.AddComponent<CrazyMummy>();
        crazy.wayPoint = new[] { Make("A", new Vector3(260, 0, 5)).transform, Make("B", new Vector3(265, 0, 5)).transform };
        // With two waypoints the destination is expected on the second one after 15 s and back on
        // the first 14 s later.
        Host.Run(15);
        Assert.Equal(new Vector3(265, 0, 5), inmate.GetComponent<NavMeshAgent>().destination);
        Host.Run(14);
        Assert.Equal(new Vector3(260, 0, 5), inmate.GetComponent<NavMeshAgent>().destination);

        // The player is placed 3 units straight ahead along the inmate's facing, which is the
        // position that starts the talk here.
        MoveTo(player, inmate.transform.position + inmate.transform.forward * 3);
        Host.Step();
        Assert.Equal(1, crazy.SpeakState);
        Assert.Equal(RigidbodyConstraints.FreezeAll, Body(player).constraints);
        Vector3 stopped = inmate.transform.position;
        List<string> lines = Watch(29);
        // Seventeen lines are expected, and the inmate must not move while they play; afterwards
        // SpeakState is 2 and six captions remain up as choices.
        Assert.Equal(17, lines.Count);
        Assert.Equal("呵呵呵呵", lines[10]);
        Assert.Equal("你知道密碼嗎?", lines[16]);
        Assert.Equal(stopped, inmate.transform.position);
        Assert.Equal(2, crazy.SpeakState);
        Assert.Equal(RigidbodyConstraints.FreezeRotation, Body(player).constraints);
        Assert.Equal(6, Host.Captions.Count());
        Assert.Contains("你會寂寞嗎?", Host.Captions);

        PressReturn();
        // Answering sets SpeakState 3 and shows one of eleven possible replies, so the test only
        // checks membership; about 3.1 s later the state goes back to 2.
        Assert.Equal(3, crazy.SpeakState);
        string answer = Caption;
        Assert.Contains(answer, new[] { "阿滷咕魯哈酥在拉內布之前就住在迷宮裡", "你是貝絲對不對?好久不見貝絲!", "我知道，貝絲", "阿滷咖哈ㄚㄚㄚ加", "哈囉貝絲",
            "哈囉，你是貝絲嗎?", "貝絲是我的好朋友", "顆顆顆顆顆顆顆", "你說什麼?風太大我聽不到!", "噓!你有沒有聽到那個聲音?", "寂寞?當然不會，貝絲就在我旁邊呀!" });
        Host.Run(3.1f);
        Assert.Equal(2, crazy.SpeakState);

        // After another answer the player leaves and returns, and the whole talk runs again to the
        // same choices.
        PressReturn();
        MoveTo(player, new Vector3(260, 0, -20));
        MoveTo(player, inmate.transform.position + inmate.transform.forward * 3);
        Watch(29);
        Assert.Contains("你會寂寞嗎?", Host.Captions);

        // Walking far away resets SpeakState to 0 and clears every caption.
        MoveTo(player, new Vector3(260, 0, -20));
        Host.Step();
        Assert.Equal(0, crazy.SpeakState);
        Assert.Empty(Host.Captions);
    }

    [Fact]
    public void InmateIgnoresAPlayerBehindOrBeforeTheLine()
    {
        GameObject player = Player(new Vector3(240, 0, -20));
        GameObject inmate = Make("Inmate", new Vector3(240, 0, 0));
        inmate.AddComponent<Animator>();
        inmate.AddComponent<NavMeshAgent>();
        CrazyMummy crazy = inmate.AddComponent<CrazyMummy>();
        // Only one waypoint is given at x 240; a player straight ahead here gets no talk, and the
        // agent's destination becomes the player's position instead.
        crazy.wayPoint = new[] { Make("A", new Vector3(240, 0, 5)).transform };
        Host.Run(1);
        MoveTo(player, inmate.transform.position + inmate.transform.forward * 3);
        Host.Run(1);
        Assert.Equal(0, crazy.SpeakState);
        Assert.Equal(player.transform.position, inmate.GetComponent<NavMeshAgent>().destination);

        // The inmate is moved to x 260, turned to face +z and stopped, then the player is put 2
        // units behind it; SpeakState must stay 0.
        inmate.transform.position = new Vector3(260, 0, 0);
        inmate.transform.rotation = Quaternion.identity;
        inmate.GetComponent<NavMeshAgent>().destination = inmate.transform.position;
        MoveTo(player, new Vector3(260, 0, -2));
        Assert.Equal(0, crazy.SpeakState);
    }

    /// <summary>
    /// Builds the church scene with a set clue count and walks the player into the gate box before
    /// returning.
    /// </summary>
    static (GameObject player, Church church) Church(int clues)
    {
        float y = 22.75f;
        GameObject player = Player(new Vector3(263.23f, y, 304));
        player.GetComponent<PlayerStates>().CluseCount = clues;
        GameObject[] companions = Companions(new Vector3(260, y, 304), true);
        // Path makes count markers named name0, name1 and so on at the positions given by at(i).
        Transform[] Path(string name, int count, System.Func<int, Vector3> at) =>
            Enumerable.Range(0, count).Select(i => Make(name + i, at(i)).transform).ToArray();
        // This local Actor hides the class-level one and can add an AudioSource, which the master
        // and the two priests receive.
        GameObject Actor(string name, Vector3 at, bool voice = false)
        {
            GameObject actor = Make(name, at);
            actor.AddComponent<Animator>();
            if (voice) actor.AddComponent<AudioSource>();
            return actor;
        }
        Church church = Box("ChurchGate", new Vector3(263.23f, y, 300), 3).AddComponent<Church>();
        church.Doors = Actor("Doors", new Vector3(263, y, 309));
        church.Bishop = Actor("Bishop", new Vector3(263, y, 306));
        church.Master = Actor("Master", new Vector3(262.94f, y, 305.33f), true);
        church.Priest1 = Actor("Priest1", new Vector3(264, y, 304.3f), true);
        church.Priest2 = Actor("Priest2", new Vector3(263.5f, y, 304.3f), true);
        church.Demon = Make("Demon", new Vector3(262.6f, 22, 314.95f));
        // The darkness template sits far below the scene; the ceremony test detects a spawned copy
        // by the name Darkness(Clone).
        church.DemonSpecialDark = Make("Darkness", new Vector3(0, -50, 0));
        church.Sword = Make("Sword", new Vector3(263, y, 307));
        church.Sword.SetActive(false);
        church.StopWall = Make("StopWall", new Vector3(263, y, 287));
        church.StopWall.SetActive(false);
        // Run points step along x from 264 to 270 at z 308; the test later uses the sixth one,
        // index 5.
        church.RunPoint = Path("Run", 7, i => new Vector3(264 + i, y, 308));
        church.MasterRunPoint = Path("MasterRun", 6, i => new Vector3(262 - i, y, 308));
        church.BishopRunPoint = Path("BishopRun", 6, i => new Vector3(263 + i, y, 306));
        church.JusticeRun = Path("JusticeRun", 4, i => new Vector3(258 + i, y, 300));
        Host.Step();
        MoveTo(player, new Vector3(263.23f, y, 300.5f));
        return (player, church);
    }

    /// <summary>
    /// Every caption that counts as an answer button; both the answers shown with no clues and the
    /// ones shown with three clues are listed, so Ceremony answers whichever comes up.
    /// </summary>
    static readonly string[] Answers = { "(看起來像教堂)", "(感覺不太妙)", "迷宮", "回去了", "他說召喚時間到了，就...", "(怎麼又有種不祥的預感)",
        "...哪裡得來的結論?", "這邏輯是發生什麼事?", "....已經不想解釋了((眼神死" };

    /// <summary>Plays the scene, answering every button, and returns the captions in order, the answers given and the captions that came while a darkness stood.</summary>
    static (List<string> lines, List<string> answers, List<string> dark) Ceremony(GameObject player, Church church, float seconds)
    {
        var lines = new List<string>();
        var answers = new List<string>();
        var dark = new List<string>();
        var shown = new HashSet<string>();
        // The step count is seconds divided by the frame time; at 0.1 s per frame, 240 seconds
        // would be 2400 steps.
        for (int i = 0; i < seconds / Host.FrameTime; i++)
        {
            Host.Step();
            // A caption is recorded when it is non-empty and was not on screen in the previous
            // step, so a line that goes away and comes back is recorded again; lines that appear
            // while a darkness copy exists are also added to dark.
            foreach (string c in Host.Captions.Where(c => c != "" && !shown.Contains(c)))
            {
                lines.Add(c);
                if (GameObject.Find("Darkness(Clone)")) dark.Add(c);
            }
            // Resetting shown to the current captions, rather than adding to it, is what lets a
            // returning line count again.
            shown = new HashSet<string>(Host.Captions);
            // When an answer caption is showing, only the first such caption is recorded before
            // Return is pressed; the expected list in the test holds each answer once, so each
            // answer must leave the screen after one press.
            if (Host.Captions.Any(c => Answers.Contains(c)))
            {
                answers.Add(Host.Captions.First(c => Answers.Contains(c)));
                PressReturn();
            }
        }
        return (lines, answers, dark);
    }

    // D15
    [Fact]
    public void ChurchCeremonySummonsTheDemonAndEndsInTheChase()
    {
        var (player, church) = Church(0);
        PlayerStates states = player.GetComponent<PlayerStates>();
        // With no clues, entering the gate sets trigger state 12 and freezes the player for the
        // ceremony.
        Assert.Equal(12, states.TriggerState);
        Assert.Equal(RigidbodyConstraints.FreezeAll, player.GetComponent<Rigidbody>().constraints);
        var (lines, answers, dark) = Ceremony(player, church, 240);
        Assert.Contains("祭司們: RRRRRRRR惡魔!!", lines);
        Assert.False(church.Priest1.activeInHierarchy || church.Priest2.activeInHierarchy);
        // After the ceremony the priests are gone and the player stands at a fixed spot, free to
        // move.
        Assert.Equal(new Vector3(263.23f, 22.75f, 301.2f), player.transform.position);
        Assert.Equal(RigidbodyConstraints.FreezeRotation, player.GetComponent<Rigidbody>().constraints);

        // Six answers are expected with no clues, all taken from the no-clue set.
        Assert.Equal(new[] { "(看起來像教堂)", "迷宮", "回去了", "他說召喚時間到了，就...", "...哪裡得來的結論?", "這邏輯是發生什麼事?" }, answers);
        string[] story = { "主教: 怎麼沒有人?這樣祭祀無法開始啊", "進來!", "主教: 好了，祭祀儀式可以開始了，司儀", "主教: 偉大的彌諾陶洛斯啊!",
            "司儀: 主教塊陶RRRRR!", "正哥: 為什麼連我們也被關在這裡?", "彌諾陶洛斯: 呃....各位", "咩喜: 你不是我的菜!走開!!",
            "阿滷哈酥擄嘶嘶嘶嘶咖", "主教: 大膽彌諾陶洛斯!納命來!!!!!", "主教: 納命來!!!!!!", "正哥: 欸欸為什麼是砍我!?小白在那邊!" };
        // Only captions that are part of the expected story are kept, in first-seen order and with
        // repeats removed, so other lines may interleave freely.
        Assert.Equal(story, lines.Where(story.Contains).Distinct());
        Assert.Equal(1, states.Clues[9]);
        Assert.False(church.Master.activeInHierarchy || church.Demon.activeInHierarchy);
        Assert.True(church.Sword.activeInHierarchy);
        // The two farewell lines must both come while a darkness copy exists, and by the end no
        // copy is left.
        Assert.All(new[] { "好了我的召喚時間要到了", "再會" }, line => Assert.Contains(line, dark));
        Assert.Null(GameObject.Find("Darkness(Clone)"));
        // The doors' animator is expected at DoorState 4, and the stop wall is still hidden.
        Assert.Equal(4, church.Doors.GetComponent<Animator>().GetInteger("DoorState"));
        Assert.False(church.StopWall.activeInHierarchy);

        // Reaching z 287 shows the stop wall and ends the trigger state.
        MoveTo(player, new Vector3(263, 22.75f, 287));
        Assert.True(church.StopWall.activeInHierarchy);
        Assert.Equal(0, states.TriggerState);
        // Standing 2 units in front of the sixth run point brings up the warning caption, and
        // moving 20 units away on x clears it.
        MoveTo(player, church.RunPoint[5].position + new Vector3(0, 0, -2));
        Host.Step();
        Assert.Contains("惡魔的同夥!滾開!", Host.Captions);
        MoveTo(player, church.RunPoint[5].position + new Vector3(20, 0, -2));
        Assert.DoesNotContain("惡魔的同夥!滾開!", Host.Captions);
    }

    [Fact]
    public void ChurchOffersTheSecondAnswersAfterThreeClues()
    {
        var (player, church) = Church(3);
        // With three clues the first answer offered is the other one, so four seconds of the
        // ceremony are enough to see it.
        Assert.Equal(new[] { "(感覺不太妙)" }, Ceremony(player, church, 4).answers);
    }

    // D16
    [Fact]
    public void PoolSideMummiesMoveAndTheCornerMummyLooksUp()
    {
        GameObject player = Player(new Vector3(0, 0, -10));
        GameObject corner = Box("Corner", Vector3.zero, 2);
        Animator cornerAnim = corner.AddComponent<Animator>();
        // The corner mummy is expected to raise its head one step after the player enters its box
        // and lower it once the player leaves.
        corner.AddComponent<MummyCorner>();

        GameObject drowned = Make("Drowned", new Vector3(20, 0, 0));
        drowned.AddComponent<Animator>();
        DieInPollMummy loop = drowned.AddComponent<DieInPollMummy>();
        // The drowned mummy's two waypoints are 3 units apart on x.
        loop.WayPoints = new[] { Make("D0", new Vector3(20, 0, 0)).transform, Make("D1", new Vector3(23, 0, 0)).transform };

        GameObject patrol = Make("Patrol", new Vector3(40, 0, 0));
        patrol.AddComponent<Animator>();
        PoolMummy walker = patrol.AddComponent<PoolMummy>();
        walker.isPatrol = true;
        walker.PatrolWaitTime = 2;
        // Eleven patrol points one unit apart on z, with a wait time of 2 seconds.
        walker.WayPoints = Enumerable.Range(0, 11).Select(i => Make("P" + i, new Vector3(40, 0, i)).transform).ToArray();

        GameObject wander = Make("Wander", new Vector3(60, 0, 0));
        wander.AddComponent<Animator>();
        // The wandering mummy has only a wander range of 2 and no waypoints.
        wander.AddComponent<PoolMummy>().WanderRange = 2;

        GameObject shortLoop = Make("Loop", new Vector3(80, 0, 0));
        shortLoop.AddComponent<Animator>();
        PoolMummy shortWalker = shortLoop.AddComponent<PoolMummy>();
        shortWalker.isPatrol = true;
        // A short patrol over three points, 0 to 2 on z.
        shortWalker.WayPoints = Enumerable.Range(0, 3).Select(i => Make("L" + i, new Vector3(80, 0, i)).transform).ToArray();

        Host.Step();
        MoveTo(player, Vector3.zero);
        Host.Step();
        Assert.True(cornerAnim.GetBool("HeadUp"));
        MoveTo(player, new Vector3(0, 0, -10));
        Assert.False(cornerAnim.GetBool("HeadUp"));

        // farthest keeps the largest x reached; back starts at 30 and takes the smallest x seen
        // only after x has passed 22.9, so it measures the return toward the first waypoint.
        float farthest = 0, back = 30;
        for (int i = 0; i < 100; i++)
        {
            Host.Step();
            farthest = System.Math.Max(farthest, drowned.transform.position.x);
            if (farthest > 22.9f) back = System.Math.Min(back, drowned.transform.position.x);
        }
        Assert.InRange(farthest, 22.9f, 23);
        Assert.InRange(back, 20, 20.1f);
        // The animator's Speed is expected to be 3 to one decimal place.
        Assert.Equal(3, drowned.GetComponent<Animator>().GetFloat("Speed"), 1);

        // dwell adds one frame time for each step the patrol mummy spends within 0.1 of each
        // waypoint.
        var dwell = new float[11];
        float loopEnd = 0, loopBack = 2;
        for (int i = 0; i < 1750; i++)
        {
            Host.Step();
            loopEnd = System.Math.Max(loopEnd, shortLoop.transform.position.z);
            // As with the drowned mummy, loopBack is only tracked once the short patrol has passed
            // z 1.85, so it shows the turn back toward z 0.
            if (loopEnd > 1.85f) loopBack = System.Math.Min(loopBack, shortLoop.transform.position.z);
            for (int w = 0; w < 11; w++)
                if (Vector3.Distance(patrol.transform.position, walker.WayPoints[w].position) < 0.1f) dwell[w] += Host.FrameTime;
        }
        // Points 5 and 10 get a full wait of about 2 seconds, while points 1 to 4 and 6 to 9 are
        // only passed through; point 0 only has to be reached.
        Assert.All(new[] { 5, 10 }, w => Assert.InRange(dwell[w], 1.9f, 2.5f));
        Assert.All(new[] { 1, 2, 3, 4, 6, 7, 8, 9 }, w => Assert.InRange(dwell[w], 0.01f, 1));
        Assert.True(dwell[0] > 0.01f);
        Assert.InRange(loopBack, 0, 0.1f);
        // The wanderer must have moved, but by no more than 20 units, and stays at height 0.
        Assert.InRange(Vector3.Distance(wander.transform.position, new Vector3(60, 0, 0)), 0.01f, 20);
        Assert.Equal(0, wander.transform.position.y);
    }
}
