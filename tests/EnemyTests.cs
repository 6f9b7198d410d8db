/*
 * Tests the companion mummies, the skeleton enemies, the golem and the obstacle walker by building
 * each from markers and components in a scripted scene. Most tests move the player or write a
 * story or attack state directly, step the host, then check positions, facing angles, NavMeshAgent
 * destination and speed, and Animator parameters. Shared builders create the story markers, the
 * HashIDs holder, skeletons with their ray markers, and waypoint transforms. Several checks use
 * exact positions derived from offsets, so moving a marker in a builder changes expected values in
 * other tests.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs A1 to A8: the companions, the skeletons, the golem and the obstacle pass.</summary>
public class EnemyTests : SceneTest
{
    /// <summary>
    /// Returns the angle in degrees, from 0 to 180, between the object's forward and the direction
    /// to the target, with height removed so only turning in the horizontal plane counts.
    /// </summary>
    static float Facing(GameObject go, Vector3 target)
    {
        Vector3 to = target - go.transform.position;
        to.y = 0;
        return Vector3.Angle(go.transform.forward, to);
    }

    /// <summary>The places the story states point the companions at.</summary>
    static void StoryMarks()
    {
        // These markers are nested by name, and JusticePath is parented under SuicideMummyZone by
        // finding it by name, so that zone has to be made first.
        Make("MummySuicide", new Vector3(50, 0, 0), null, Make("SuicideMummyZone", Vector3.zero).transform);
        Make("wp (5)", new Vector3(45, 0, 5), null, Make("JusticePath", Vector3.zero, null, GameObject.Find("SuicideMummyZone").transform).transform);
        Make("JudgeMummy", new Vector3(-50, 0, 0), null, Make("CourtRoom", Vector3.zero).transform);
    }

    // A1
    [Fact]
    public void CompanionFollowsStopsTeleportsAndObeysTheStory()
    {
        GameObject player = Player(Vector3.zero);
        PlayerStates states = player.GetComponent<PlayerStates>();
        // The ground box is centered at y = -100 with size 200, so its top is at y = 0 and it
        // covers x and z from -100 to 100.
        Box("Ground", new Vector3(0, -100, 0), 200, false);
        StoryMarks();
        GameObject justice = Box("Justice", new Vector3(9, 0, 9), 1, true, "JusticeMummy");
        Animator anim = justice.AddComponent<Animator>();
        ThreeMusketeersHash hash = justice.AddComponent<ThreeMusketeersHash>();
        ThreeMusketeers mummy = justice.AddComponent<ThreeMusketeers>();
        // The first step moves Justice straight to Reposition, (2, 0, -2), which is also its
        // offset from the player when it teleports.
        mummy.Reposition = new Vector3(2, 0, -2);
        // The NoHeart and Idiot objects carry only their tags.
        Make("NoHeart", new Vector3(30, 0, 0), "NoHeartMummy");
        Make("Idiot", new Vector3(30, 0, 0), "IdiotMummy");
        Host.Step();
        Assert.Equal(new Vector3(2, 0, -2), justice.transform.position);
        Assert.Equal(Animator.StringToHash("Speed"), hash.SpeedFloat);

        // With the player 8 units ahead, three seconds are enough for Justice to close in and stop
        // between 2.8 and 3 units away, with Speed near 0, standing on the ground.
        player.transform.position = new Vector3(0, 0, 8);
        Host.Run(3);
        float gap = Vector3.Distance(justice.transform.position, player.transform.position);
        Assert.InRange(gap, 2.8f, 3);
        Assert.Equal(0, anim.GetFloat(hash.SpeedFloat), 2);
        Assert.True(mummy.isGrounded);

        // Jumping the player to z = 40 makes Justice teleport in one step to player plus
        // Reposition: (0, 0, 40) + (2, 0, -2) = (2, 0, 38).
        player.transform.position = new Vector3(0, 0, 40);
        Host.Step();
        Assert.Equal(new Vector3(2, 0, 38), justice.transform.position);

        // TriggerState 14 blocks the teleport even when the player is 100 units away; returning to
        // 0 lets the next step land Justice at (2, 0, 138).
        states.TriggerState = 14;
        player.transform.position = new Vector3(0, 0, 140);
        Host.Run(1);
        Assert.Equal(new Vector3(2, 0, 38), justice.transform.position);
        states.TriggerState = 0;
        Host.Step();
        Assert.Equal(new Vector3(2, 0, 138), justice.transform.position);
        // At z = 138 Justice is beyond the ground box, which ends at z = 100, so it is no longer
        // grounded and Speed reads about 2.
        Host.Step(20);
        Assert.False(mummy.isGrounded);
        Assert.Equal(2, anim.GetFloat(hash.SpeedFloat), 1);

        // States 3 and 7 hold Justice in place with the player 8 units off, and turn it toward the
        // suicide mark at x = 50 and the judge mark at x = -50.
        foreach (var (state, mark) in new[] { (3, new Vector3(50, 0, 0)), (7, new Vector3(-50, 0, 0)) })
        {
            states.TriggerState = state;
            player.transform.position = new Vector3(0, 0, 130);
            Host.Run(2);
            Assert.Equal(new Vector3(2, 0, 138), justice.transform.position);
            Assert.InRange(Facing(justice, mark), 0, 1);
        }
        foreach (int state in new[] { 11, 12 })
        {
            states.TriggerState = state;
            Host.Run(1);
            Assert.Equal(new Vector3(2, 0, 138), justice.transform.position);
        }

        // F12 teleports Justice to the player's z = 130 plus Reposition, giving (2, 0, 128).
        Host.SetKey(KeyCode.F12, true);
        Host.Step();
        Assert.Equal(new Vector3(2, 0, 128), justice.transform.position);
        Assert.False(anim.GetTrigger("isHit"));
        // Placing the player on Justice sets its isHit trigger.
        player.transform.position = justice.transform.position;
        Host.Step();
        Assert.True(anim.GetTrigger("isHit"));
    }

    [Fact]
    public void CompanionSoundCodesStartAndStopTheLoops()
    {
        Player(Vector3.zero);
        GameObject justice = Make("Justice", Vector3.zero, "JusticeMummy");
        justice.AddComponent<Animator>();
        justice.AddComponent<ThreeMusketeersHash>();
        ThreeMusketeers mummy = justice.AddComponent<ThreeMusketeers>();
        // The two looping AudioSources read here are the ones present after ThreeMusketeers is
        // added: index 0 is the laugh and index 1 the scream.
        AudioSource laugh = justice.GetComponents<AudioSource>()[0], scream = justice.GetComponents<AudioSource>()[1];
        Assert.True(laugh.loop && scream.loop);
        // Sound code 0 starts the laugh and a repeat does not replay it (playCount stays 1); 1
        // starts the scream, 2 and 3 stop them, and 4 stops both.
        mummy.Sound(0);
        mummy.Sound(0);
        mummy.Sound(1);
        Assert.Equal(1, laugh.playCount);
        Assert.True(laugh.isPlaying && scream.isPlaying);
        mummy.Sound(2);
        Assert.False(laugh.isPlaying);
        mummy.Sound(3);
        Assert.False(scream.isPlaying);
        mummy.Sound(0);
        mummy.Sound(1);
        mummy.Sound(4);
        Assert.False(laugh.isPlaying || scream.isPlaying);
    }

    // A2
    [Fact]
    public void NamedCompanionsFollowRepositionAndTakeTheirStoryPlaces()
    {
        GameObject player = Player(Vector3.zero);
        PlayerStates states = player.GetComponent<PlayerStates>();
        StoryMarks();
        GameObject justice = Make("Justice", new Vector3(0, 0, -8), "JusticeMummy");
        justice.AddComponent<ThreeMusketeersHash>();
        GameObject noHeart = Make("NoHeart", new Vector3(-8, 0, 0), "NoHeartMummy");
        GameObject idiot = Make("Idiot", new Vector3(8, 0, 0), "IdiotMummy");
        foreach (GameObject m in new[] { justice, noHeart, idiot })
        {
            m.AddComponent<Animator>();
            m.AddComponent<Rigidbody>().isKinematic = true;
        }
        // Spot is a child of the player, 30 units ahead, so it moves whenever the player is moved.
        Transform spot = Make("Spot", new Vector3(0, 0, 30), null, player.transform).transform;
        // Justice gets probe markers at head height, one unit in front of the head, and one unit
        // below its body.
        JusticeMummy j = Script<JusticeMummy>(justice, s =>
        {
            s.Reposition = spot;
            s.newDir = new[] { spot };
            s.Head = Make("Head", new Vector3(0, 1, -8), null, justice.transform).transform;
            s.Forward = Make("Fwd", new Vector3(0, 1, -7), null, justice.transform).transform;
            s.downDetected = Make("Down", new Vector3(0, -1, -8), null, justice.transform).transform;
        });
        noHeart.AddComponent<NoHeartMummy>().Reposition = spot;
        idiot.AddComponent<IdiotMummy>().Reposition = spot;
        Host.Run(3);
        foreach (GameObject m in new[] { justice, noHeart, idiot })
            Assert.InRange(Vector3.Distance(m.transform.position, Vector3.zero), 2.8f, 3);

        // After the player jumps to z = -40, Spot is at (0, 0, -10), and all three companions
        // teleport exactly onto it in one step.
        player.transform.position = new Vector3(0, 0, -40);
        Host.Step();
        foreach (GameObject m in new[] { justice, noHeart, idiot })
            Assert.Equal(new Vector3(0, 0, -10), m.transform.position);

        // State 3 puts Justice on the "wp (5)" marker facing the suicide mark, while NoHeart goes
        // to a fixed world position that is not taken from any marker.
        states.TriggerState = 3;
        Host.Run(2);
        Assert.Equal(new Vector3(45, 0, 5), justice.transform.position);
        Assert.Equal(new Vector3(278.815f, 28.361f, 347.278f), noHeart.transform.position);
        Assert.InRange(Facing(justice, new Vector3(50, 0, 0)), 0, 1);
        states.TriggerState = 7;
        Host.Run(2);
        // Unlike Facing, this uses the full 3D direction to the judge mark.
        Assert.InRange(Vector3.Angle(idiot.transform.forward, new Vector3(-50, 0, 0) - idiot.transform.position), 0, 1);
        // State 11 keeps Idiot in place with the player 8 units off; after state 0 it moves again.
        states.TriggerState = 11;
        Vector3 stays = idiot.transform.position;
        player.transform.position = idiot.transform.position + new Vector3(0, 0, 8);
        Host.Run(1);
        Assert.Equal(stays, idiot.transform.position);
        states.TriggerState = 0;
        Host.Run(1);
        Assert.NotEqual(stays, idiot.transform.position);
        Assert.True(j.isHitWall == false);
    }

    [Fact]
    public void JusticeFeelsWallsAheadAndBelow()
    {
        Player(new Vector3(0, 0, 20));
        GameObject justice = Make("Justice", Vector3.zero, "JusticeMummy");
        justice.AddComponent<ThreeMusketeersHash>();
        justice.AddComponent<Animator>();
        Rigidbody body = justice.AddComponent<Rigidbody>();
        body.useGravity = false;
        JusticeMummy j = Script<JusticeMummy>(justice, s =>
        {
            s.Reposition = justice.transform;
            // A stop distance of 100 keeps the player, 20 units away, inside it.
            s.StopDistance = 100;
            s.Head = Make("Head", new Vector3(0, 1, 0), null, justice.transform).transform;
            s.Forward = Make("Fwd", new Vector3(0, 1, 1), null, justice.transform).transform;
            s.downDetected = Make("Down", new Vector3(0, -1, 0), null, justice.transform).transform;
        });
        Make("NoHeart", new Vector3(30, 0, 0), "NoHeartMummy");
        Make("Idiot", new Vector3(30, 0, 0), "IdiotMummy");
        // The thin floor under Justice starts with the Wall tag; the test keeps gravity forced off
        // around the first step and then checks that the downward probe reports isWall while
        // gravity stays off.
        GameObject floor = Box("Floor", new Vector3(0, 0.2f, 0), 0.2f, false, "Wall");
        Host.Step();
        body.useGravity = false;
        Host.Step();
        Assert.True(j.isWall);
        Assert.False(j.isHitWall);
        Assert.False(body.useGravity);

        // Retagging the floor Ground makes isWall false and turns gravity on within two steps.
        floor.tag = "Ground";
        Host.Step(2);
        Assert.False(j.isWall);
        Assert.True(body.useGravity);

        // A box in front at head height, near the Fwd probe, sets isHitWall; with gravity forced
        // off again, two steps leave isWall false and gravity off.
        Box("Wall", new Vector3(0, 1, 0.6f), 0.2f, false);
        Host.Step();
        Assert.True(j.isHitWall);
        body.useGravity = false;
        Host.Step(2);
        Assert.False(j.isWall);
        Assert.False(body.useGravity);

        // Justice's scream obeys the shared codes: 1 starts it and 4 stops it.
        AudioSource scream = justice.GetComponents<AudioSource>()[1];
        j.Sound(1);
        Assert.True(scream.isPlaying);
        j.Sound(4);
        Assert.False(scream.isPlaying);
    }

    static GameObject HashHolder()
    {
        // The HashIDs holder is tagged gameController, which is the tag the avoidance test below
        // uses to find it.
        GameObject controller = Make("GameController", Vector3.zero, "gameController");
        controller.AddComponent<HashIDs>();
        return controller;
    }

    /// <summary>A skeleton with the child markers the avoidance looks up, facing +z.</summary>
    static GameObject Skeleton(Vector3 at, string tag = null)
    {
        GameObject body = Make("Skeleton", at, tag);
        body.AddComponent<Animator>();
        // Gravity is off and the agent stops 0.5 short of its destination; the travel-point test
        // relies on this 0.5.
        body.AddComponent<NavMeshAgent>().stoppingDistance = 0.5f;
        body.AddComponent<Rigidbody>().useGravity = false;
        (string, Vector3)[] marks = { ("Forward", new Vector3(0, 0, 1)), ("RayLeft", new Vector3(-1, 0, 1)), ("RayRight", new Vector3(1, 0, 1)),
            ("LeftForward", new Vector3(-3, 0, 3)), ("RightForward", new Vector3(3, 0, 3)), ("BigRight", new Vector3(5, 0, 0)) };
        // Marker offsets assume the skeleton faces +z: Forward is 1 ahead, the two rays are
        // diagonal, the wider forward markers are 3 across and 3 ahead, and BigRight is 5 to the
        // right.
        foreach (var (name, offset) in marks) Make(name, at + offset, null, body.transform);
        return body;
    }

    /// <summary>
    /// Makes one marker per position, named W0, W1 and so on, and returns their transforms in
    /// order.
    /// </summary>
    static Transform[] Points(params Vector3[] at) => at.Select((p, i) => Make("W" + i, p).transform).ToArray();

    // A3
    [Fact]
    public void TestEnemyStaresChasesAttacksOrPatrols()
    {
        GameObject player = Player(new Vector3(0, 0, 12));
        HashIDs hash = HashHolder().GetComponent<HashIDs>();
        GameObject enemy = Skeleton(Vector3.zero);
        NavMeshAgent nav = enemy.GetComponent<NavMeshAgent>();
        Animator anim = enemy.GetComponent<Animator>();
        AITest_Animation ai = enemy.AddComponent<AITest_Animation>();
        ai.player = player.transform;
        ai.wayPoint = Points(new Vector3(-20, 0, 0), new Vector3(-20, 0, -20));
        // The upper Animator layer already has weight 1 before any step runs.
        Assert.Equal(1, anim.GetLayerWeight(1));

        // At 12 units the skeleton stays idle and does not move.
        Host.Run(1);
        Assert.Equal(Vector3.zero, enemy.transform.position);
        Assert.Equal(0, anim.GetFloat(hash.speed), 2);

        // At 7 units it chases at speed 6 with its Speed parameter between 1.5 and 2; half a
        // second later it is close enough to attack and Speed drops to about 0.
        player.transform.position = new Vector3(0, 0, 7);
        Host.Run(0.2f);
        Assert.Equal(player.transform.position, nav.destination);
        Assert.Equal(6, nav.speed);
        Assert.InRange(anim.GetFloat(hash.speed), 1.5f, 2);
        Assert.True(enemy.transform.position.z > 1);

        Host.Run(0.5f);
        Assert.True(anim.GetBool(hash.attackBool));
        Assert.Equal(0, anim.GetFloat(hash.speed), 1);

        // With the player 40 units behind, the attack ends and it patrols toward the first
        // waypoint at speed 1.3.
        player.transform.position = new Vector3(0, 0, -40);
        Host.Run(1);
        Assert.False(anim.GetBool(hash.attackBool));
        Assert.Equal(new Vector3(-20, 0, 0), nav.destination);
        Assert.Equal(1.3f, nav.speed);
        Assert.True(anim.GetFloat(hash.speed) > 0.5f);
    }

    // A4
    [Fact]
    public void NormalSkeletonPicksItsBehaviourByDistanceAndMode()
    {
        GameObject player = Player(new Vector3(0, 0, 12));
        GameObject body = Skeleton(Vector3.zero);
        NavMeshAgent nav = body.GetComponent<NavMeshAgent>();
        Animator anim = body.GetComponent<Animator>();
        Skeletion_normal ske = body.AddComponent<Skeletion_normal>();
        ske.player = player.transform;
        // isTravel is cleared so the checks below test distance and mode before any travel.
        ske.isTravel = false;
        ske.wayPoint = Points(new Vector3(20, 0, 0), new Vector3(20, 0, 2), new Vector3(22, 0, 2), new Vector3(22, 0, 0), new Vector3(-20, 0, 0));
        // The distance bands are the same as in A3: idle at 12, walking toward the player at 7,
        // attacking at 2.
        Host.Step();
        Assert.True(anim.GetBool("isIdle"));
        player.transform.position = new Vector3(0, 0, 7);
        Host.Step();
        Assert.True(anim.GetBool("isWalk"));
        Assert.Equal(player.transform.position, nav.destination);
        player.transform.position = body.transform.position + new Vector3(0, 0, 2);
        Host.Step();
        Assert.True(anim.GetBool("isAttack"));

        // A far player sends it back to the first waypoint at speed 3.
        player.transform.position = new Vector3(0, 0, -100);
        Host.Step();
        Assert.Equal(new Vector3(20, 0, 0), nav.destination);
        Assert.Equal(3, nav.speed);

        // In wanderpatrol every destination after 15 seconds is one of the waypoints.
        ske.myMode = mode.wanderpatrol;
        Host.Run(15);
        Assert.Contains(nav.destination, ske.wayPoint.Select(w => w.position));

        // Mode value 2 picks a destination that is none of the waypoints and lies on y = 0.
        ske.myMode = (mode)2;
        Host.Run(11);
        Assert.DoesNotContain(nav.destination, ske.wayPoint.Select(w => w.position));
        Assert.Equal(0, nav.destination.y);

        ske.isTravel = true;
        // With travelTime 0, the next step already heads for the travel point.
        ske.travelTime = 0;
        ske.travelWayPoint = Points(new Vector3(0, 0, -30));
        Host.Step();
        Assert.Equal(new Vector3(0, 0, -30), nav.destination);
        Vector3 here = body.transform.position;
        // The new travel path starts where the skeleton stands and goes 3 units ahead; after 4.5
        // seconds it is expected back within 0.6 of the start.
        ske.travelWayPoint = Points(here, here + new Vector3(0, 0, 3));
        Host.Run(4.5f);
        Near(here, body.transform.position, 0.6f);
    }

    [Fact]
    public void EachEnemyDrivesItsOwnAnimator()
    {
        GameObject player = Player(Vector3.zero);
        HashIDs hash = HashHolder().GetComponent<HashIDs>();
        // Group 0 is placed around the player, each about 2.8 units away, and group 1 is 200 units
        // away; each group holds one of each of the four skeleton scripts.
        Make("Golem", new Vector3(0, 0, 300), "IceMan");
        var animators = new Animator[2][];
        for (int pair = 0; pair < 2; pair++)
        {
            Vector3 at = new Vector3(0, 0, -200 * pair);
            GameObject[] bodies = { Skeleton(at + new Vector3(2, 0, -2)), Skeleton(at + new Vector3(-2, 0, -2)),
                Skeleton(at + new Vector3(2, 0, 2)), Skeleton(at + new Vector3(-2, 0, 2)) };
            AITest_Animation ai = bodies[0].AddComponent<AITest_Animation>();
            ai.player = player.transform;
            ai.wayPoint = Points(bodies[0].transform.position);
            Skeletion_normal normal = bodies[1].AddComponent<Skeletion_normal>();
            normal.player = player.transform;
            normal.isTravel = false;
            normal.wayPoint = Points(bodies[1].transform.position);
            bodies[2].AddComponent<Skeleton_v2>().WayPoints = Points(bodies[2].transform.position);
            bodies[3].AddComponent<Skeleton_v3>().WayPoints = Points(bodies[3].transform.position);
            animators[pair] = bodies.Select(b => b.GetComponent<Animator>()).ToArray();
        }
        Host.Step(2);
        // After two steps all four near skeletons attack and none of the far ones do, so no script
        // writes to another skeleton's Animator.
        Assert.All(animators[0], a => Assert.True(a.GetBool(hash.attackBool)));
        Assert.All(animators[1], a => Assert.False(a.GetBool(hash.attackBool)));
    }

    /// <summary>A normal, a v2 and a v3 skeleton at the places, each watching for obstacles, patrolling to a point at the offset.</summary>
    static GameObject[] AvoidingSkeletons(Vector3[] places, Vector3 patrol)
    {
        // The player is placed 100 units behind so the skeletons' choices depend on obstacles and
        // patrol points.
        Player(new Vector3(0, 0, -100));
        HashHolder();
        Make("Golem", new Vector3(0, 0, 300), "IceMan");
        GameObject[] bodies = places.Select(at => Skeleton(at)).ToArray();
        Skeletion_normal normal = bodies[0].AddComponent<Skeletion_normal>();
        normal.player = GameObject.FindWithTag("Player").transform;
        normal.isTravel = false;
        normal.Obstacle = true;
        normal.wayPoint = Points(places[0] + patrol);
        Skeleton_v2 v2 = bodies[1].AddComponent<Skeleton_v2>();
        v2.WayPoints = Points(places[1] + patrol);
        v2.UseObstacle = true;
        Skeleton_v3 v3 = bodies[2].AddComponent<Skeleton_v3>();
        v3.WayPoints = Points(places[2] + patrol);
        v3.UseObstacle = true;
        return bodies;
    }

    [Fact]
    public void SkeletonsTurnAtAnObstacleWhereTheyStand()
    {
        // The three skeletons stand far apart so the rocks placed around one do not reach
        // another's rays.
        Vector3[] places = { new Vector3(-30, 0, 12), new Vector3(36, 0, -20), new Vector3(80, 0, 60) };
        GameObject[] bodies = AvoidingSkeletons(places, new Vector3(0, 0, 50));
        foreach (Vector3 at in places)
        {
            // Each skeleton gets a rock 2 ahead, a rock ahead and to the right, and a large box
            // far off to the left; the patrol point is 50 ahead.
            Box("Rock", at + new Vector3(0, 0, 2), 1, false);
            Box("RightRock", at + new Vector3(2.5f, 0, 2.5f), 1, false);
            Box("FarLeft", at + new Vector3(-10, 0, 10), 2, false);
        }
        Host.Step();
        for (int i = 0; i < places.Length; i++)
        {
            // After one step each one has turned left (forward.x < -0.05) while staying within 0.3
            // of where it stands.
            Assert.True(bodies[i].transform.forward.x < -0.05f);
            Near(places[i], bodies[i].transform.position, 0.3f);
        }
    }

    [Fact]
    public void SkeletonsTurnFromARockAheadIgnoreAFarPlayerAndBackAwayWhenStuck()
    {
        Vector3[] places = { new Vector3(-30, 0, 12), new Vector3(36, 0, -20), new Vector3(80, 0, 60) };
        GameObject[] bodies = AvoidingSkeletons(places, Vector3.zero);
        HashIDs hash = GameObject.FindWithTag("gameController").GetComponent<HashIDs>();
        // With only the rock ahead and the patrol point on the skeleton itself, each one turns
        // right, and v2 and v3 do not attack.
        foreach (Vector3 at in places) Box("Rock", at + new Vector3(0, 0, 2), 1, false);
        Host.Step();
        Assert.All(bodies, b => Assert.True(b.transform.forward.x > 0.05f));
        Assert.All(bodies.Skip(1), b => Assert.False(b.GetComponent<Animator>().GetBool(hash.attackBool)));

        NavMeshAgent nav = bodies[0].GetComponent<NavMeshAgent>();
        Transform forward = bodies[0].transform.Find("Forward");
        // The test waits up to 1100 steps for the normal skeleton to leave its own spot as
        // destination.
        for (int i = 0; i < 1100 && nav.destination == places[0]; i++) Host.Step();
        Vector3 at0 = bodies[0].transform.position;
        // The new destination is one Forward offset behind the skeleton: with Forward 1 unit
        // ahead, the skeleton backs up 1 unit.
        Near(at0 + (at0 - forward.position), nav.destination);
    }

    // A5
    [Fact]
    public void SkeletonV2BandsDriveTheAnimatorThroughTheHashIds()
    {
        GameObject player = Player(new Vector3(0, 0, 10));
        HashIDs hash = HashHolder().GetComponent<HashIDs>();
        GameObject body = Skeleton(Vector3.zero);
        NavMeshAgent nav = body.GetComponent<NavMeshAgent>();
        Animator anim = body.GetComponent<Animator>();
        Skeleton_v2 ske = body.AddComponent<Skeleton_v2>();
        ske.WayPoints = Points(new Vector3(20, 0, 0), new Vector3(20, 0, 10));
        ske.TravelWayPoints = Points(new Vector3(-20, 0, -20));
        ske.TravelCycle = 10;
        // At 10 units v2 stays put; at 6 it chases at speed 1.8, and at 2 it attacks.
        Host.Run(0.5f);
        Assert.Equal(Vector3.zero, body.transform.position);
        player.transform.position = new Vector3(0, 0, 6);
        Host.Step();
        Assert.Equal(player.transform.position, nav.destination);
        Assert.Equal(1.8f, nav.speed);
        player.transform.position = body.transform.position + new Vector3(0, 0, 2);
        Host.Step();
        Assert.True(anim.GetBool(hash.attackBool));

        // Two seconds after the player moves far off, the attack ends and it walks toward the
        // first patrol point.
        player.transform.position = new Vector3(0, 0, -100);
        Host.Run(2);
        Assert.False(anim.GetBool(hash.attackBool));
        Assert.Equal(new Vector3(20, 0, 0), nav.destination);
        Assert.True(anim.GetFloat(hash.speed) > 0.5f);
        ske.GoTravel = true;
        // This runs until half a second before the next multiple of 10 seconds of game time; for
        // example, at Time.time 3.2 it runs 6.3. Just before that boundary v2 still patrols, and
        // one second later, past a TravelCycle of 10, it heads to the travel point.
        Host.Run(9.5f - Time.time % 10);
        Assert.Equal(new Vector3(20, 0, 0), nav.destination);
        Host.Run(1);
        Assert.Equal(new Vector3(-20, 0, -20), nav.destination);
    }

    [Fact]
    public void SkeletonV2WaitsAtEachTravelPoint()
    {
        Player(new Vector3(0, 0, -100));
        HashHolder();
        GameObject body = Skeleton(Vector3.zero);
        Skeleton_v2 ske = body.AddComponent<Skeleton_v2>();
        ske.WayPoints = Points(Vector3.zero);
        // The first travel point is 0.2 ahead, inside the 0.5 stopping distance, so it counts as
        // reached at once; the destination still holds it after 1.5 seconds and has moved on to
        // the second point after 2.5.
        ske.TravelWayPoints = Points(new Vector3(0, 0, 0.2f), new Vector3(0, 0, -20));
        ske.GoTravel = true;
        Host.Run(1.5f);
        Assert.Equal(new Vector3(0, 0, 0.2f), body.GetComponent<NavMeshAgent>().destination);
        Host.Run(1);
        Assert.Equal(new Vector3(0, 0, -20), body.GetComponent<NavMeshAgent>().destination);
    }

    // A6
    [Fact]
    public void SkeletonV3FleesTheGolemAndDiesWhenItStrikes()
    {
        Player(new Vector3(0, 0, -100));
        HashHolder();
        GameObject golemBody = Make("Golem", new Vector3(30, 0, 0), "IceMan");
        golemBody.AddComponent<Animator>();
        golemBody.AddComponent<NavMeshAgent>();
        Golem_t01 golem = golemBody.AddComponent<Golem_t01>();
        // The golem's own script is disabled, so AttackState changes only when the test sets it.
        golem.enabled = false;
        GameObject body = Skeleton(new Vector3(44, 0, -30), "Skeleton");
        Skeleton_v3 ske = body.AddComponent<Skeleton_v3>();
        ske.WayPoints = Points(new Vector3(0, 0, 20));
        ske.SoulBall = Make("Soul", Vector3.zero);
        ske.SoulBall.SetActive(false);
        ske.UseObstacle = true;
        Animator anim = body.GetComponent<Animator>();
        Host.Run(1);
        // A full second with the skeleton's obstacle checks and the golem lookup produces no
        // errors, and the skeleton patrols.
        Assert.Empty(Host.Errors);
        Assert.Equal(new Vector3(0, 0, 20), body.GetComponent<NavMeshAgent>().destination);

        // With the golem at offset (-3, 0, 2.5) and AttackState 0, the skeleton flees to its
        // position plus 10 times the offset away from the golem, that is plus (30, 0, -25).
        golemBody.transform.position = body.transform.position + new Vector3(-3, 0, 2.5f);
        golem.AttackState = 0;
        Host.Step();
        Vector3 away = (body.transform.position - golemBody.transform.position) * 10;
        Assert.Equal(body.transform.position + away, body.GetComponent<NavMeshAgent>().destination);
        float near = Vector3.Distance(body.transform.position, golemBody.transform.position);
        Host.Step();
        Assert.True(Vector3.Distance(body.transform.position, golemBody.transform.position) > near);
        Assert.True(anim.GetBool("isBeingttack"));
        // Once the golem is far away, the skeleton returns to speed 1.8.
        golemBody.transform.position = new Vector3(100, 0, 0);
        Host.Run(2);
        Assert.Equal(1.8f, body.GetComponent<NavMeshAgent>().speed);

        // AttackState 2 kills the skeleton: the soul ball appears, the Death state plays and the
        // body is frozen, so its position no longer changes.
        golem.AttackState = 2;
        Host.Run(1);
        Assert.True(ske.SoulBall.activeInHierarchy);
        Assert.Equal(Animator.StringToHash("Death"), anim.GetCurrentAnimatorStateInfo(0).fullPathHash);
        Assert.Equal(RigidbodyConstraints.FreezeAll, body.GetComponent<Rigidbody>().constraints);
        Vector3 corpse = body.transform.position;
        Host.Run(1);
        Assert.Equal(corpse, body.transform.position);
    }

    // A7
    [Fact]
    public void GolemCastsThriceThenGrabsAndHidesTheSoul()
    {
        Player(new Vector3(0, 0, -100));
        GameObject golemBody = Box("Golem", new Vector3(-20, 0, 0), 1, false, "IceMan");
        golemBody.AddComponent<Rigidbody>().isKinematic = true;
        Animator anim = golemBody.AddComponent<Animator>();
        NavMeshAgent nav = golemBody.AddComponent<NavMeshAgent>();
        Golem_t01 golem = golemBody.AddComponent<Golem_t01>();
        golem.wayPoint = Points(new Vector3(-20, 0, 5), new Vector3(-25, 0, 5));
        golem.AttackMagic = Make("Spell", new Vector3(0, -50, 0));
        golem.SoulBall = Make("Soul", new Vector3(0, 2, 1));
        golem.LF = Make("LF", Vector3.zero, null, golemBody.transform).transform;
        golem.RF = Make("RF", Vector3.zero, null, golemBody.transform).transform;
        golem.UseIK = true;
        golem.AttackState = 0;
        // The spell clone is expected to be gone 1.1 seconds after it appears, with an existTime
        // of 1.
        golem.existTime = 1;
        GameObject skeleton = Make("Ske", new Vector3(0, 2, 0), "Skeleton");
        Make("Forward", new Vector3(0, 3, 1), null, skeleton.transform);
        Host.Run(1);
        Assert.Equal(new Vector3(-20, 0, 5), nav.destination);

        // At 8 units from the skeleton the golem chases its position at speed 3, and within a
        // second casts a spell placed at (0, 3, 2) with Attack set.
        golemBody.transform.position = new Vector3(-8, 0, 0);
        Host.Step();
        Assert.Equal(new Vector3(0, 2, 0), nav.destination);
        Assert.Equal(3, nav.speed);
        Host.Run(1);
        GameObject spell = GameObject.Find("Spell(Clone)");
        Assert.Equal(new Vector3(0, 3, 2), spell.transform.position);
        Assert.True(anim.GetBool("Attack"));
        Host.Run(1.1f);
        Assert.False(spell);
        // States are logged only when they change; over 300 frames AttackState goes 0, 2, 1, and
        // the golem ends up grabbing with its right-hand IK goal on the soul ball.
        var states = new System.Collections.Generic.List<int> { 0 };
        for (int i = 0; i < 300; i++)
        {
            Host.Step();
            if (states[^1] != golem.AttackState) states.Add(golem.AttackState);
        }
        Assert.Equal(new[] { 0, 2, 1 }, states);
        Assert.True(anim.GetBool("isGrab"));
        Assert.Equal(golem.SoulBall.transform.position, anim.GetIKPosition(AvatarIKGoal.RightHand));
        // Setting endPos to 1 moves AttackState to 3 within one step, hiding the soul ball and
        // clearing isGrab.
        anim.SetFloat("endPos", 1);
        Host.Step();
        Assert.Equal(3, golem.AttackState);
        Assert.False(golem.SoulBall.activeInHierarchy);
        Assert.False(anim.GetBool("isGrab"));

        // Once guided and with no skeleton near, the golem heads for the hunt point.
        golem.isGuided = true;
        golem.HuntPoint = Points(new Vector3(-30, 0, -30));
        skeleton.transform.position = new Vector3(100, 0, 0);
        Host.Step();
        Assert.Equal(new Vector3(-30, 0, -30), nav.destination);
        // A trigger tagged GolemJumpTrigger under the golem sets jumpState to 3 and isJump within
        // two steps.
        Box("JumpHere", golemBody.transform.position, 2, true, "GolemJumpTrigger");
        Host.Step(2);
        Assert.Equal(3, golem.jumpState);
        Assert.True(anim.GetBool("isJump"));
        golem.JumpLPos2 = golem.JumpRPos2 = Make("Landing", new Vector3(-30, 0, -30)).transform;
        float before = Vector3.Distance(golemBody.transform.position, new Vector3(-30, 0, -30));
        // With landing points on the hunt point and HandWeight at 1, ten steps must bring the
        // golem more than 0.1 closer.
        anim.SetFloat("HandWeight", 1);
        Host.Step(10);
        Assert.True(Vector3.Distance(golemBody.transform.position, new Vector3(-30, 0, -30)) < before - 0.1f);
    }

    // A8
    [Fact]
    public void AgentStopsAndTurnsAtAnObstacleButNotAtTheTerrain()
    {
        GameObject walker = Skeleton(Vector3.zero);
        walker.AddComponent<PassbyObstacle>();
        // The box 5.5 ahead is 6 wide and tagged terrain, so the walker does not turn for it in
        // five steps.
        GameObject terrain = Box("Terrain", new Vector3(0, 0, 5.5f), 1, false, "terrain");
        terrain.transform.localScale = new Vector3(6, 1, 1);
        Host.Step(5);
        Assert.Equal(Quaternion.identity, walker.transform.rotation);

        // Once untagged, the same box turns the walker to the right within ten steps.
        terrain.tag = "Untagged";
        Host.Step(10);
        Assert.True(walker.transform.forward.x > 0.2f);

        walker.transform.rotation = Quaternion.identity;
        // With a box ahead and to the right, the walker turns left (forward.x below -0.1) at some
        // point during the next three steps.
        Box("Right", new Vector3(3.5f, 0, 3.5f), 1, false);
        float leftmost = 0;
        for (int i = 0; i < 3; i++)
        {
            Host.Step();
            leftmost = System.Math.Min(leftmost, walker.transform.forward.x);
        }
        Assert.True(leftmost < -0.1f);
    }
}
