/*
 * Scene tests for traps, doors, lifts and moving platforms: each test builds a small scene with
 * the SceneTest helpers, moves the player or another tagged object into trigger boxes, steps the
 * simulated host, and checks positions, velocities, rigidbody constraints, lights, animator flags
 * and the public state fields of the scripts under test. Mover gives a helper object a kinematic
 * rigidbody so it can be placed into triggers like the player. Tests that need the scripts' setup
 * messages send Reset or OnDrawGizmos through the host and read back the recorded gizmo lines.
 * Tombs builds the guardian scene shared by the two tomb tests and walks the player into it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Jobs T1 to T17: traps, doors and platforms.</summary>
public class TrapTests : SceneTest
{
    /// <summary>
    /// A kinematic rigidbody lets an object such as a companion box, a drop or a hand be moved into
    /// trigger boxes by the test without physics moving it.
    /// </summary>
    static Rigidbody Mover(GameObject go)
    {
        Rigidbody body = go.AddComponent<Rigidbody>();
        body.isKinematic = true;
        return body;
    }

    // T1
    [Fact]
    public void ElevatorClosesRidesAndOpensTheFarDoorsThenComesBack()
    {
        GameObject player = Player(new Vector3(316, 1, 330));
        // The car travels 25.5 units straight up, from y 1 to y 26.5, at the same x and z.
        Vector3 bottom = new Vector3(316, 1, 336), top = new Vector3(316, 26.5f, 336);
        GameObject car = Box("Elevator", bottom, 2);
        GameObject F1L = Make("F1ElevatorDoor_L", new Vector3(313.18f, 1.58f, 338.551f));
        GameObject F1R = Make("F1ElevatorDoor_R", new Vector3(319.159f, 1.58f, 338.551f));
        GameObject UpL = Make("UpperElevatorDoor_L", new Vector3(307.25f, 26.63f, 318.87f));
        GameObject UpR = Make("UpperElevatorDoor_R", new Vector3(309.59f, 26.63f, 318.87f));
        // The inner door leaves are children of the car, so they ride along with it; the test
        // later finds the left one at top plus (-1,0,1).
        GameObject EL = Make("F1ElevatorDoor_EL", bottom + new Vector3(-1, 0, 1), null, car.transform);
        Make("F1ElevatorDoor_ER", bottom + new Vector3(1, 0, 1), null, car.transform);
        Elevator elevator = car.AddComponent<Elevator>();
        // The close and open markers are also children of the car, so the doors open and close
        // relative to the car at either floor.
        elevator.closePosition_L = Make("CloseL", bottom + new Vector3(-0.5f, 0, 1), null, car.transform).transform;
        elevator.closePosition_R = Make("CloseR", bottom + new Vector3(0.5f, 0, 1), null, car.transform).transform;
        elevator.openPosition_L = Make("OpenL", bottom + new Vector3(-1, 0, 1), null, car.transform).transform;
        elevator.openPosition_R = Make("OpenR", bottom + new Vector3(1, 0, 1), null, car.transform).transform;
        elevator.trail = new[] { Make("Trail0", bottom).transform, Make("Trail1", top).transform };
        Host.Step();

        // Stepping into the car leaves it at the bottom for the first second; by 10 seconds it is
        // at the top with the player, and the far doors have moved to their open positions.
        MoveTo(player, bottom);
        Host.Run(1);
        Assert.Equal(bottom, car.transform.position);
        Host.Run(9);
        Assert.Equal(top, car.transform.position);
        Assert.Equal(top, player.transform.position);
        Near(new Vector3(315.041f, 1.58f, 338.551f), F1L.transform.position);
        Near(new Vector3(317.381f, 1.58f, 338.551f), F1R.transform.position);
        Near(new Vector3(305.44f, 26.63f, 318.87f), UpL.transform.position);
        Near(new Vector3(311.46f, 26.63f, 318.87f), UpR.transform.position);
        Near(top + new Vector3(-1, 0, 1), EL.transform.position);
        // isLerp has to be false once the ride has ended.
        Assert.False(elevator.isLerp);

        // The player steps out and back in to call the car down; after 10 seconds the car and
        // player are at the bottom, both sets of far doors are back at their starting positions
        // and isF1 is set.
        MoveTo(player, top + new Vector3(0, 0, -6));
        MoveTo(player, top);
        Host.Run(10);
        Assert.Equal(bottom, car.transform.position);
        Assert.Equal(bottom, player.transform.position);
        Near(new Vector3(307.25f, 26.63f, 318.87f), UpL.transform.position);
        Near(new Vector3(313.18f, 1.58f, 338.551f), F1L.transform.position);
        Assert.True(elevator.isF1);
    }

    // T2
    [Fact]
    public void FloorTriggerSendsThePlatformWithItsRiders()
    {
        GameObject player = Player(new Vector3(0, 0, 10));
        // Two tagged riders: the first stands on the platform box and must rise with it, the
        // second stands 20 units away and must stay put.
        GameObject justice = Box("Justice", new Vector3(0.5f, 0, 0.5f), 0.5f, false, "JusticeMummy");
        Mover(justice);
        GameObject idiot = Box("Idiot", new Vector3(20, 0, 0), 0.5f, false, "IdiotMummy");
        Mover(idiot);
        GameObject floor = Box("TrapFloor", Vector3.zero, 2);
        SimpleElevator2F lift = floor.AddComponent<SimpleElevator2F>();
        lift.F0 = Make("F0", Vector3.zero).transform;
        lift.F1 = Make("F1", new Vector3(0, 5, 0)).transform;
        lift.F2 = Make("F2", new Vector3(0, 10, 0)).transform;
        lift.speed = 5;
        // This trigger, half a unit off the origin, sends the platform to its third marker, 10
        // units up.
        Box("ToTop", new Vector3(-0.5f, 0, -0.5f), 1).AddComponent<SimpleElevator_F2>();
        Host.Step();
        Assert.False(lift.isMoving);

        MoveTo(player, new Vector3(-0.5f, 0, -0.5f));
        Assert.True(lift.isMoving);
        // At speed 5 the 10-unit climb takes about 2 seconds, so 3 seconds leave the platform
        // stopped at the top; the player and the rider on it keep their x and z offsets and share
        // its height, and the floor index goes back to -1.
        Host.Run(3);
        Near(new Vector3(0, 10, 0), floor.transform.position, 0.1f);
        float height = floor.transform.position.y;
        Assert.Equal(new Vector3(-0.5f, height, -0.5f), player.transform.position);
        Assert.Equal(new Vector3(0.5f, height, 0.5f), justice.transform.position);
        Assert.Equal(new Vector3(20, 0, 0), idiot.transform.position);
        Assert.False(lift.isMoving);
        Assert.Equal(-1, lift.floor);
    }

    [Fact]
    public void EachFloorTriggerPicksItsFloor()
    {
        GameObject player = Player(new Vector3(0, 0, 50));
        SimpleElevator2F lift = Box("TrapFloor", new Vector3(0, 100, 0), 2).AddComponent<SimpleElevator2F>();
        // All three markers are at one point far above the triggers, so the platform box never
        // overlaps the triggers at height 0.
        lift.F0 = lift.F1 = lift.F2 = Make("Marker", new Vector3(0, 200, 0)).transform;
        // Each trigger component is paired with the floor index it should set: the three plain
        // ones give 0, 1 and 2, and the water, fire and leaves ones give 0, 1 and 2 as well.
        var triggers = new List<(Func<GameObject, Component> add, int floor)>
        {
            (g => g.AddComponent<SimpleElevator_F0>(), 0), (g => g.AddComponent<SimpleElevator_F1>(), 1),
            (g => g.AddComponent<SimpleElevator_F2>(), 2), (g => g.AddComponent<SimpleElevator_Water>(), 0),
            (g => g.AddComponent<SimpleElevator_Fire>(), 1), (g => g.AddComponent<SimpleElevator_Leaves>(), 2),
        };
        // The triggers stand 10 units apart on x, so trigger i is at x = 10i and each check
        // touches only one of them.
        for (int i = 0; i < triggers.Count; i++) triggers[i].add(Box("Floor" + i, new Vector3(10 * i, 0, 0)));
        GameObject noHeart = Box("NoHeart", new Vector3(0, 0, 20), 0.5f, false, "NoHeartMummy");
        Mover(noHeart);
        Host.Step();
        for (int i = 0; i < triggers.Count; i++)
        {
            // The floor index is reset to -1 before each visit, so each value read afterwards
            // comes from that visit alone.
            lift.floor = -1;
            MoveTo(player, new Vector3(10 * i, 0, 0));
            Assert.Equal(triggers[i].floor, lift.floor);
        }
        lift.floor = -1;
        MoveTo(player, new Vector3(0, 0, 50));
        // The tagged box is moved onto the third trigger, at x 20, and the floor index has to stay
        // -1.
        MoveTo(noHeart, new Vector3(20, 0, 0));
        Assert.Equal(-1, lift.floor);
    }

    // T3
    [Fact]
    public void FiveRoomPlatformDropsWaitsAndRisesWithThePlayer()
    {
        GameObject player = Player(new Vector3(0, 0, 0));
        GameObject trap = Box("Trap", Vector3.zero, 2);
        trap.AddComponent<FiveRoomTrap>();
        // firstMove records the time the trap first drops below y 0; lowest is the deepest y
        // reached and playerAtLowest the player's height at that same step.
        float firstMove = -1, lowest = 0, playerAtLowest = 0;
        for (int i = 0; i < 2000; i++)
        {
            Host.Step();
            float y = trap.transform.position.y;
            if (y < 0 && firstMove < 0) firstMove = Time.time;
            if (y < lowest) { lowest = y; playerAtLowest = player.transform.position.y; }
        }
        // The first drop must start between 3 and 20.1 seconds in, the trap must go down to about
        // -15.3, and the player standing on it must reach the same depth.
        Assert.InRange(firstMove, 3, 20.1f);
        Assert.InRange(lowest, -15.36f, -15.26f);
        Assert.Equal(lowest, playerAtLowest);
        Assert.InRange(trap.transform.position.y, -15.36f, 0);

        // The host is reset and the trap rebuilt with the player 9 units off to the side; after 20
        // seconds PlayerOn is false and the player has not moved.
        Host.Reset();
        trap = Box("Trap", Vector3.zero, 2);
        FiveRoomTrap alone = trap.AddComponent<FiveRoomTrap>();
        player = Player(new Vector3(0, 0, 9));
        Host.Run(20);
        Assert.False(alone.PlayerOn);
        Assert.Equal(new Vector3(0, 0, 9), player.transform.position);
    }

    // T4
    [Fact]
    public void SprintTrapLiftsPushesAndReturns()
    {
        GameObject player = Player(new Vector3(0, 0, 6));
        // The named markers are children of DungeonWay/Traps; the test later expects the trap at
        // UpPosition (0,3,0) and TopSprint at ForwardPosition (0,3,2).
        Transform traps = Make("Traps", Vector3.zero, null, Make("DungeonWay", Vector3.zero).transform).transform;
        Make("BottomFloor", Vector3.zero, null, traps);
        Make("UpPosition", new Vector3(0, 3, 0), null, traps);
        Make("TopSprintWall", new Vector3(0, 3, -2), null, traps);
        GameObject top = Make("TopSprint", new Vector3(0, 3, -2), null, traps);
        Make("ForwardPosition", new Vector3(0, 3, 2), null, traps);
        Make("PlayerFly", new Vector3(0, 5, 10), null, traps);
        GameObject trap = Box("Sprint", Vector3.zero, 2);
        SprintUp sprint = trap.AddComponent<SprintUp>();
        sprint.speed = 2;
        sprint.StopWaitTime = 1;
        // Starting with playerSprint set, one step is expected to give the player velocity up and
        // forward, toward the PlayerFly marker at (0,5,10); that velocity is then cleared.
        sprint.playerSprint = true;
        Camera cam = player.GetComponent<PlayerStates>().FirstPerCam.GetComponent<Camera>();
        Host.Step();
        Assert.True(Body(player).velocity.z > 0 && Body(player).velocity.y > 0);
        Body(player).velocity = Vector3.zero;

        MoveTo(player, new Vector3(0, 0.5f, 0));
        // At speed 2 the trap covers the 3 units up in about 1.5 seconds, and the player rides at
        // the trap's height.
        Host.Run(1.6f);
        Near(new Vector3(0, 3, 0), trap.transform.position, 0.1f);
        Assert.Equal(trap.transform.position.y, player.transform.position.y);
        // About 2 seconds later TopSprint has pushed forward 4 units on z, the first-person camera
        // is at depth 1, the player is frozen and has been carried past z 1.4.
        Host.Run(2.1f);
        Near(new Vector3(0, 3, 2), top.transform.position, 0.1f);
        Assert.Equal(1, cam.depth);
        Assert.Equal(RigidbodyConstraints.FreezeAll, Body(player).constraints);
        Assert.True(player.transform.position.z > 1.4f);
        // Four more seconds reset playerSprint, drop the camera back to depth -1 and return the
        // trap and TopSprint to their starting spots.
        Host.Run(4);
        Assert.False(sprint.playerSprint);
        Assert.Equal(-1, cam.depth);
        Near(Vector3.zero, trap.transform.position, 0.1f);
        Near(new Vector3(0, 3, -2), top.transform.position, 0.1f);
    }

    // T5
    [Fact]
    public void PumpLiftsThePlayerAndTurnsTheGearUntilItSwingsBack()
    {
        GameObject player = Player(new Vector3(0, 0, 5));
        GameObject pad = Box("Pad", new Vector3(0, 1, 0), 2);
        Pump pump = pad.AddComponent<Pump>();
        GameObject gear = Make("Gear", new Vector3(0, 5, 5));
        pump.Gear = gear;
        pump.BackPos = Make("Back", Vector3.zero).transform;
        pump.ReachPos = Make("Reach", Vector3.zero).transform;
        pump.ReachPos.rotation = Quaternion.Euler(0, 90, 0);
        pump.ButtonDownPos = Make("Down", new Vector3(0, 0.5f, 0)).transform;
        Host.Step();

        // Eleven presses, each by stepping onto the pad, then off it and waiting 0.5 s; only the
        // first press is checked closely.
        for (int press = 1; press <= 11; press++)
        {
            MoveTo(player, new Vector3(0, 1, 0));
            if (press == 1)
            {
                // On the first press the pad moves down to the ButtonDownPos marker at once; 0.3 s
                // later the player is lifted to y 1.35 and the pad is back at y 1, and 1.5 s after
                // that the gear has turned 8.33 degrees on y.
                Assert.Equal(new Vector3(0, 0.5f, 0), pad.transform.position);
                Host.Run(0.3f);
                Assert.Equal(1.35f, player.transform.position.y, 3);
                Assert.Equal(new Vector3(0, 1, 0), pad.transform.position);
                Host.Run(1.5f);
                Assert.Equal(8.33f, gear.transform.eulerAngles.y, 2);
            }
            MoveTo(player, new Vector3(0, 0, 5));
            Host.Run(0.5f);
        }
        // Two seconds after the last press the gear must be back within half a degree of its
        // starting rotation.
        Host.Run(2);
        Assert.InRange(Quaternion.Angle(gear.transform.rotation, Quaternion.identity), 0, 0.5f);
    }

    // T6
    [Fact]
    public void PipePullsThePlayerAlongItsPointsUntilTheStop()
    {
        GameObject player = Player(new Vector3(0, 0, -3));
        GameObject entry = Box("Pipe", Vector3.zero);
        PipeSlide pipe = entry.AddComponent<PipeSlide>();
        // Three pipe points 5 units apart straight along z, ending where the stop box sits.
        pipe.pipePos = new[] { Make("P0", new Vector3(0, 0, 5)).transform, Make("P1", new Vector3(0, 0, 10)).transform,
            Make("P2", new Vector3(0, 0, 15)).transform };
        pipe.slideSpeed = 5;
        Box("Stop", new Vector3(0, 0, 15), 2).AddComponent<PipeSlideStop>().pipeObj = entry;
        PlayerStates states = player.GetComponent<PlayerStates>();
        Host.Step();

        MoveTo(player, Vector3.zero);
        // One step after entering the pipe the slide has started: the first-person camera is at
        // depth 1 facing +z, and the player is moving forward.
        Host.Step();
        Assert.True(pipe.startSlide);
        Assert.Equal(1, states.FirstPerCam.GetComponent<Camera>().depth);
        Assert.Equal(new Vector3(0, 0, 1), states.FirstPerCam.transform.forward);
        Assert.True(Body(player).velocity.z > 0);
        // Four seconds at slide speed 5 cover the 15 units; the stop box ends the slide with
        // pipeIndex at 2 and the camera at depth -1.
        Host.Run(4);
        Assert.False(pipe.startSlide);
        Assert.Equal(2, pipe.pipeIndex);
        Assert.Equal(-1, states.FirstPerCam.GetComponent<Camera>().depth);
        Vector3 v = Body(player).velocity;
        // Once the slide has ended, the player's velocity must stay the same for five steps.
        Host.Step(5);
        Assert.Equal(v, Body(player).velocity);
    }

    // T7
    [Fact]
    public void ForceZonesPushWhileSomethingIsInside()
    {
        GameObject player = Player(new Vector3(0, 0, -10));
        GameObject slope = Box("Slope", Vector3.zero, 2);
        // The slope box pushes toward its bottom marker, which lies down and forward at (0,-1,1).
        slope.AddComponent<SlideWayFall>().bottomPosition = Make("Bottom", new Vector3(0, -1, 1)).transform;
        Box("Beam", new Vector3(10, 0, 0), 2).AddComponent<FloatLight>();
        GameObject chibi = Box("Chibi", new Vector3(0, 0, -20), 0.5f, false, "ChibiMummy");
        Mover(chibi);
        GameObject crate = Make("Crate", new Vector3(0, 0, 30));
        Rigidbody crateBody = crate.AddComponent<Rigidbody>();
        crateBody.useGravity = false;
        TheThreeJumpTrigger jump = Box("Jump", new Vector3(20, 0, 0), 2).AddComponent<TheThreeJumpTrigger>();
        jump.rigi = crateBody;
        jump.force = 50;
        Host.Step();

        // While the player is on the slope, three steps give forward, downward and no sideways
        // velocity.
        MoveTo(player, Vector3.zero);
        Host.Step(3);
        Vector3 v = Body(player).velocity;
        Assert.True(v.z > 0 && v.y < 0 && v.x == 0);
        // Once the player leaves, the velocity must stay the same for three steps.
        MoveTo(player, new Vector3(0, 0, -10));
        v = Body(player).velocity;
        Host.Step(3);
        Assert.Equal(v, Body(player).velocity);
        // With only the tagged box on the slope, the player's forward velocity still rises while
        // the player stands outside.
        MoveTo(chibi, Vector3.zero);
        Host.Step(3);
        Assert.True(Body(player).velocity.z > v.z);
        MoveTo(chibi, new Vector3(0, 0, -20));

        // The beam box gives upward velocity while the player is inside and none once the player
        // has left and been stopped.
        Body(player).velocity = Vector3.zero;
        MoveTo(player, new Vector3(10, 0, 0));
        Host.Step(3);
        Assert.True(Body(player).velocity.y > 0);
        MoveTo(player, new Vector3(-10, 0, 0));
        Body(player).velocity = Vector3.zero;
        Host.Step(3);
        Assert.Equal(Vector3.zero, Body(player).velocity);

        Assert.Equal(Vector3.zero, crateBody.velocity);
        // The jump trigger pushes the crate, not the player: the crate only gains upward velocity
        // while the player stands in the trigger, and keeps a steady velocity after the player
        // leaves.
        MoveTo(player, new Vector3(20, 0, 0));
        Host.Step(3);
        Assert.True(crateBody.velocity.y > 0);
        MoveTo(player, new Vector3(-10, 0, 0));
        v = crateBody.velocity;
        Host.Step(3);
        Assert.Equal(v, crateBody.velocity);
    }

    // T8
    [Fact]
    public void GarbageHandCarriesAndThrowsOnEveryOtherContact()
    {
        GameObject player = Player(new Vector3(0, 0, -10));
        Transform corner = Make("StoneCorner2", Vector3.zero).transform;
        // The hand hangs under GarbageDropper/Dropper inside StoneCorner2, and its trigger box
        // hangs one unit below it.
        Transform dropper = Make("Dropper", Vector3.zero, null, Make("GarbageDropper", Vector3.zero, null, corner).transform).transform;
        GameObject hand = Box("hand", new Vector3(0, 0, 0), 1, false);
        hand.transform.parent = dropper;
        Mover(hand);
        GameObject handTrigger = Box("handTrigger", new Vector3(0, -1, 0), 0.5f);
        handTrigger.transform.parent = hand.transform;
        GarbageCarry carry = handTrigger.AddComponent<GarbageCarry>();
        GameObject point = Box("point", new Vector3(10, 0, 0), 1);
        point.transform.parent = corner;
        GarbegeDropping drop = point.AddComponent<GarbegeDropping>();
        drop.force = 1;
        Make("TargetWall", new Vector3(0, 0, 5), null, Make("StoneWay1", Vector3.zero).transform);
        Box("Back", new Vector3(-10, 0, 0), 1).AddComponent<GarbageBack>();
        Host.Step();

        // Touching the hand's trigger box sets carry; moving the hand to x 5 then leaves the
        // player at (5,1,0).
        MoveTo(player, new Vector3(0, -1, 0));
        Assert.True(carry.carry);
        MoveTo(hand, new Vector3(5, 0, 0));
        Assert.Equal(new Vector3(5, 1, 0), player.transform.position);

        // Reaching the drop point sets throwOut and clears carry; two steps later the player moves
        // forward and to the left at under 0.1 units per second.
        MoveTo(hand, new Vector3(10, 0, 0));
        Assert.True(drop.throwOut);
        Assert.False(carry.carry);
        Host.Step(2);
        Assert.True(Body(player).velocity.z > 0 && Body(player).velocity.x < 0);
        Assert.InRange(Body(player).velocity.magnitude, 0, 0.1f);
        // The back box clears throwOut, after which the player's velocity must not change.
        MoveTo(hand, new Vector3(-10, 0, 0));
        Assert.False(drop.throwOut);
        Vector3 v = Body(player).velocity;
        Host.Step(3);
        Assert.Equal(v, Body(player).velocity);

        Body(player).velocity = Vector3.zero;
        // With carry forced back on, the first touch of the drop point does not throw and leaves
        // carry set; only the second touch throws, so throws come on every other contact.
        carry.carry = true;
        MoveTo(hand, new Vector3(10, 0, 0));
        Assert.False(drop.throwOut);
        Assert.True(carry.carry);
        MoveTo(hand, new Vector3(5, 0, 0));
        MoveTo(hand, new Vector3(10, 0, 0));
        Assert.True(drop.throwOut);
    }

    // T9
    [Fact]
    public void ArchJumpMovesThePlayerToTheTarget()
    {
        GameObject player = Player(new Vector3(0, 0, -5));
        Box("Arch", Vector3.zero).AddComponent<ArchesDegreeJump>().TargetPoint = Make("Target", new Vector3(30, 8, 2)).transform;
        Host.Step();
        MoveTo(player, Vector3.zero);
        // Entering the arch places the player on the target marker exactly.
        Assert.Equal(new Vector3(30, 8, 2), player.transform.position);
    }

    // T10
    [Fact]
    public void FlyingRockFliesItsWaypointsAndCarriesAPlayerOnIt()
    {
        GameObject player = Player(new Vector3(0, 1, 0));
        GameObject rock = Box("Rock", Vector3.zero, 2, false);
        FlyingRock fly = rock.AddComponent<FlyingRock>();
        rock.AddComponent<MoveWithRock>();
        // The waypoints are created out of order by name; after Reset they are listed as 1, 2, 3,
        // so the order comes from the names.
        Make("WayPoint_2", new Vector3(20, 0, 20), "WayPoint");
        Make("WayPoint_1", new Vector3(0, 0, 20), "WayPoint");
        Make("WayPoint_3", new Vector3(20, 0, 0), "WayPoint");
        Host.Send(fly, "Reset");
        Assert.Equal(new[] { "WayPoint_1", "WayPoint_2", "WayPoint_3" }, fly.wayPoints.Select(w => w.name));
        Host.Send(fly, "OnDrawGizmos");
        // Three gizmo lines are drawn for three waypoints, including the closing segment from the
        // third point back to the first.
        Assert.Equal(3, Host.Lines.Count);
        Assert.Contains((new Vector3(20, 0, 0), new Vector3(0, 0, 20)), Host.Lines);

        // After 20 steps the player stands on the rock; over the next 10 steps the offset between
        // them must stay exactly the same.
        Host.Step(20);
        Vector3 offset = player.transform.position - rock.transform.position;
        Host.Step(10);
        Assert.Equal(offset, player.transform.position - rock.transform.position);
        Assert.True(rock.transform.position.z > 1);
        // The rock's current velocity is expected to be 0.4 to one decimal place.
        Assert.Equal(0.4f, fly.curVelocity.magnitude, 1);

        var visited = new List<int>();
        // visited records each waypoint the rock comes within 2 units of, skipping repeats of the
        // last entry, so staying near one point counts once; the first four entries must be 0, 1,
        // 2, 0, which shows the route loops.
        for (int i = 0; i < 1000; i++)
        {
            Host.Step();
            for (int w = 0; w < 3; w++)
                if (Vector3.Distance(rock.transform.position, fly.wayPoints[w].position) < 2 && (visited.Count == 0 || visited[^1] != w))
                    visited.Add(w);
        }
        Assert.Equal(new[] { 0, 1, 2, 0 }, visited.Take(4));
    }

    // T11
    [Fact]
    public void PathFollowersSteerAlongTheirPathsAndLoopOrStop()
    {
        // The two path objects gather their waypoints by tag; the markers are created out of name
        // order, and Reset is expected to list them sorted by name.
        Make("WayPoint2_2", new Vector3(20, 0, 20), "WayPoint2");
        Make("WayPoint2_1", new Vector3(0, 0, 20), "WayPoint2");
        Make("WayPoint3_1", new Vector3(0, 10, 20), "WayPoint3");
        Make("WayPoint3_2", new Vector3(0, 10, 40), "WayPoint3");
        FlyRock2Path path2 = Make("Path2", Vector3.zero).AddComponent<FlyRock2Path>();
        FlyRock3Path path3 = Make("Path3", Vector3.zero).AddComponent<FlyRock3Path>();
        Host.Send(path2, "Reset");
        Host.Send(path3, "Reset");
        Assert.Equal(new[] { "WayPoint2_1", "WayPoint2_2" }, path2.wayPoints.Select(w => w.name));
        Assert.Equal(new[] { "WayPoint3_1", "WayPoint3_2" }, path3.wayPoints.Select(w => w.name));
        Host.Send(path2, "OnDrawGizmos");
        Assert.Contains((new Vector3(20, 0, 20), new Vector3(0, 0, 20)), Host.Lines);
        // With loop off, path 3 draws only the one segment between its two points, with no closing
        // line.
        path3.loop = false;
        Host.Lines.Clear();
        Host.Send(path3, "OnDrawGizmos");
        Assert.Equal(new[] { (new Vector3(0, 10, 20), new Vector3(0, 10, 40)) }, Host.Lines);

        FlyRock1Path path1 = Make("Path1", Vector3.zero).AddComponent<FlyRock1Path>();
        // Path 1 gets its waypoints set directly instead of gathering them through Reset.
        path1.wayPoints = new[] { Make("A", new Vector3(0, 0, 20)).transform, Make("B", new Vector3(20, 0, 20)).transform };
        Path1Following one = Make("One", Vector3.zero).AddComponent<Path1Following>();
        one.path = path1;
        Path2Following two = Make("Two", Vector3.zero).AddComponent<Path2Following>();
        two.path = path2;
        Path3Following three = Make("Three", new Vector3(0, 10, 0)).AddComponent<Path3Following>();
        three.path = path3;
        three.isLooping = false;

        // Counts the steps each of the first two followers spends within 2 units of (0,0,20),
        // their first waypoint.
        var nearStart = new Dictionary<MonoBehaviour, int>();
        for (int i = 0; i < 600; i++)
        {
            Host.Step();
            foreach (MonoBehaviour f in new MonoBehaviour[] { one, two })
                if (Vector3.Distance(f.transform.position, new Vector3(0, 0, 20)) < 2)
                    nearStart[f] = nearStart.GetValueOrDefault(f) + 1;
        }
        // Both followers must be near the start on more than one step, and the third, with looping
        // off, must stop within 2 units of its last point and stay still.
        Assert.True(nearStart[one] > 1 && nearStart[two] > 1);
        Near(new Vector3(0, 10, 40), three.transform.position, 2);
        Vector3 stopped = three.transform.position;
        Host.Step(10);
        Assert.Equal(stopped, three.transform.position);
    }

    // T12
    [Fact]
    public void WaterDragonCirclesItsWaypoints()
    {
        GameObject dragon = Make("Dragon", Vector3.zero);
        WaterDragon swim = dragon.AddComponent<WaterDragon>();
        swim.waterDragon = dragon;
        swim.speed = 0.5f;
        swim.wayPoints = new[] { Make("W1", new Vector3(0, 0, 20)).transform, Make("W2", new Vector3(20, 0, 20)).transform,
            Make("W3", new Vector3(20, 0, 0)).transform };
        Host.Step();
        // With speed 0.5 and the first waypoint straight ahead on z, one step moves the dragon 0.5
        // units: from (0,0,0) to (0,0,0.5).
        Assert.Equal(new Vector3(0, 0, 0.5f), dragon.transform.position);
        var order = new List<int>();
        // order records each waypoint the dragon comes within 3 units of, skipping repeats of the
        // last entry; the expected 0, 1, 2, 0, 1 shows it circles back to the first point.
        for (int i = 0; i < 300; i++)
        {
            Host.Step();
            for (int w = 0; w < 3; w++)
                if (Vector3.Distance(dragon.transform.position, swim.wayPoints[w].position) < 3 && (order.Count == 0 || order[^1] != w))
                    order.Add(w);
        }
        Assert.Equal(new[] { 0, 1, 2, 0, 1 }, order.Take(5));
    }

    // T13
    [Fact]
    public void DoorOpensWhileThePlayerStandsInAndSoundsOncePerVisit()
    {
        GameObject player = Player(new Vector3(0, 0, -5));
        GameObject door = Make("Door", new Vector3(0, 0, 2));
        Animator anim = door.AddComponent<Animator>();
        OpenCloseDoor trigger = Box("DoorTrigger", Vector3.zero, 2).AddComponent<OpenCloseDoor>();
        trigger.Door = door;
        // The test reads an AudioSource from the trigger object without adding one.
        AudioSource sound = trigger.GetComponent<AudioSource>();
        Host.Step();
        MoveTo(player, Vector3.zero);
        // Five steps inside open the door and play its sound once; leaving closes the door, and
        // coming back plays the sound a second time.
        Host.Step(5);
        Assert.True(anim.GetBool("isOpen"));
        Assert.Equal(1, sound.playCount);
        MoveTo(player, new Vector3(0, 0, -5));
        Host.Step();
        Assert.False(anim.GetBool("isOpen"));
        MoveTo(player, Vector3.zero);
        Host.Step(2);
        Assert.Equal(2, sound.playCount);
    }

    [Fact]
    public void SevenRoomDoorSwingsOpenAndBack()
    {
        GameObject player = Player(new Vector3(0, 0, -5));
        GameObject door = Box("Door", Vector3.zero, 2);
        SevenRoomDoor swing = door.AddComponent<SevenRoomDoor>();
        swing.TargetRotation = Make("Open", Vector3.zero).transform;
        swing.TargetRotation.rotation = Quaternion.Euler(0, 90, 0);
        Host.Step();

        MoveTo(player, Vector3.zero);
        // After 0.2 s the door is partway open, between 10 and 80 degrees from closed.
        Host.Run(0.2f);
        float angle = Quaternion.Angle(door.transform.rotation, Quaternion.identity);
        Assert.InRange(angle, 10, 80);
        // A quick out, in and out ends with the player outside; six seconds later the door is
        // closed again within 0.02 degrees.
        MoveTo(player, new Vector3(0, 0, -5));
        MoveTo(player, Vector3.zero);
        MoveTo(player, new Vector3(0, 0, -5));
        Host.Run(6);
        Assert.InRange(Quaternion.Angle(door.transform.rotation, Quaternion.identity), 0, 0.02f);

        // Staying inside for six seconds opens the door fully, to the target's 90-degree turn.
        MoveTo(player, Vector3.zero);
        Host.Run(6);
        Assert.InRange(Quaternion.Angle(door.transform.rotation, swing.TargetRotation.rotation), 0, 0.02f);
    }

    // T14
    [Fact]
    public void TorchesLightOneByOneAndGoOutOnTheNextTouch()
    {
        GameObject player = Player(new Vector3(0, 0, -5));
        Light[] lights = Enumerable.Range(0, 3).Select(i => Make("Torch" + i, new Vector3(i, 3, 0)).AddComponent<Light>()).ToArray();
        ParticleSystem[] fires = lights.Select(l => l.gameObject.AddComponent<ParticleSystem>()).ToArray();
        Light status = Make("Status", Vector3.zero).AddComponent<Light>();
        ParticleSystem triggerFire = Make("TriggerFire", Vector3.zero).AddComponent<ParticleSystem>();
        // The brazier's FireOn gets its lights, particle systems, status light and trigger fire
        // through the Script helper.
        Script<FireOn>(Box("Brazier", Vector3.zero, 2), f =>
        {
            f.lights = lights;
            f.fires = fires;
            f.StatusLight = status;
            f.TriggerFire = triggerFire;
        });
        Assert.All(lights, l => Assert.False(l.enabled));
        Host.Step();
        // Before any touch, the trigger fire is playing and every torch is off.
        Assert.True(triggerFire.isPlaying);

        // Touching the brazier turns on the status light and stops the trigger fire; the torches
        // then light one at a time: only the first after 0.75 s, all three 1.4 s later.
        MoveTo(player, Vector3.zero);
        Assert.True(status.enabled);
        Assert.False(triggerFire.isPlaying);
        Host.Run(0.75f);
        Assert.Equal(new[] { true, false, false }, lights.Select(l => l.enabled));
        Assert.True(fires[0].isPlaying && !fires[1].isPlaying);
        Host.Run(1.4f);
        Assert.All(lights, l => Assert.True(l.enabled));

        MoveTo(player, new Vector3(0, 0, -5));
        // On the next touch the last torch goes out at once, and two steps later every torch, fire
        // and the status light are off.
        MoveTo(player, Vector3.zero);
        Assert.Equal(new[] { true, true, false }, lights.Select(l => l.enabled));
        Host.Step(2);
        Assert.All(lights, l => Assert.False(l.enabled));
        Assert.All(fires, f => Assert.False(f.isPlaying));
        Assert.False(status.enabled);
    }

    [Fact]
    public void TombLightsShineOnlyWhileThePlayerIsInside()
    {
        GameObject player = Player(new Vector3(0, 0, -5));
        GameObject[] lamps = { Make("L1", Vector3.zero), Make("L2", Vector3.zero) };
        foreach (GameObject lamp in lamps) lamp.AddComponent<Light>().enabled = false;
        // The tomb box holds both lamps, which start switched off.
        Box("Tomb", Vector3.zero, 2).AddComponent<TombLight>().lights = lamps;
        Host.Step();
        // The lamps light one step after the player enters and go off when the player leaves.
        MoveTo(player, Vector3.zero);
        Host.Step();
        Assert.All(lamps, l => Assert.True(l.GetComponent<Light>().enabled));
        MoveTo(player, new Vector3(0, 0, -5));
        Assert.All(lamps, l => Assert.False(l.GetComponent<Light>().enabled));
    }

    // T15
    [Fact]
    public void SmallTriggersSprayPickUpAndLoadTheMaze()
    {
        GameObject player = Player(new Vector3(0, 0, -5));
        // The fountain's spray template sits below the scene; a copy named Spray(Clone) appears
        // only when the tagged drop touches the fountain, not when the player does, and it appears
        // at the drop's position.
        Box("Fountain", new Vector3(10, 0, 0)).AddComponent<Water>().spray = Make("Spray", new Vector3(0, -9, 0));
        GameObject drop = Box("Drop", new Vector3(10, 5, 0), 0.5f, false, "water");
        Mover(drop);
        GameObject wine = Box("Wine", new Vector3(0, 0, 5));
        wine.AddComponent<ChibiWine>();
        Box("ToMaze", new Vector3(0, 0, 10)).AddComponent<ToMaze01>();
        Host.Step();

        MoveTo(player, new Vector3(10, 0, 0));
        Assert.Null(GameObject.Find("Spray(Clone)"));
        MoveTo(drop, new Vector3(10, 0, 0));
        Assert.Equal(new Vector3(10, 0, 0), GameObject.Find("Spray(Clone)").transform.position);

        // The drop does not remove the wine; the player does, after which the destroyed object
        // compares as false.
        MoveTo(drop, new Vector3(0, 0, 5));
        Assert.True(wine);
        MoveTo(player, new Vector3(0, 0, 5));
        Assert.False(wine);
        // The active scene only changes, from Main to Lvl3Maze_3, when the player reaches the
        // ToMaze box.
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        MoveTo(player, new Vector3(0, 0, 10));
        Assert.Equal("Lvl3Maze_3", SceneManager.GetActiveScene().name);
    }

    static (GameObject player, TombTransform tomb, GameObject guardian) Tombs()
    {
        GameObject player = Player(new Vector3(0, 0, -5));
        // A main camera is placed behind and above, for the click in the companion test.
        Make("Main Camera", new Vector3(0, 3, -10), "MainCamera").AddComponent<Camera>();
        GameObject guardian = Make("Guardian", new Vector3(0, 0, 3));
        GameObject start = Make("StartTomb", new Vector3(0, 0, 10));
        // Each tomb has a light child that starts switched off; the tests check the end tomb's
        // light to tell where the player was sent.
        Make("StartLight", Vector3.zero, null, start.transform).AddComponent<Light>().enabled = false;
        GameObject end = Make("EndTomb", new Vector3(50, 0, 10));
        Make("EndLight", Vector3.zero, null, end.transform).AddComponent<Light>().enabled = false;
        TombTransform tomb = Box("TombTrigger", Vector3.zero, 2).AddComponent<TombTransform>();
        tomb.StartTomb = start;
        tomb.EndTomb = end;
        tomb.Gardian = guardian;
        tomb.speed = 0.2f;
        Host.Step();
        // Walking into the trigger starts the guardian's talk, so the caller starts with the
        // player already pinned.
        MoveTo(player, Vector3.zero);
        return (player, tomb, guardian);
    }

    // T16
    [Fact]
    public void TombGuardianOpensTheTombsForTheClueAnswer()
    {
        var (player, tomb, guardian) = Tombs();
        // Clue 9 is set before the talk reaches its question, which is what the guardian checks
        // for.
        player.GetComponent<PlayerStates>().Clues[9] = 1;
        // During the talk the player is frozen in both position and rotation.
        Assert.Equal(RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation, Body(player).constraints);
        Assert.Equal(new[] { "守護者: 汝為何人?", "吾乃墓穴的守護者", "說明汝的來意", "阿滷哈酥擄嘶嘶嘶嘶咖" }, Watch(12));
        PressReturn();
        Assert.Equal(new[] { "守護者: 此物為墓穴的入口，汝要的答案在故事裡" }, Watch(9).Distinct());
        Host.Run(2);
        // With the clue, the guardian moves 2 units aside on x, translateState reaches 2 and the
        // player is freed.
        Assert.Equal(2, tomb.translateState);
        Near(new Vector3(2, 0, 3), guardian.transform.position, 0.1f);
        Assert.Equal(RigidbodyConstraints.FreezeRotation, Body(player).constraints);

        // Stepping into the start tomb sends the player 2 units above the end tomb and lights it;
        // stepping out and back in sends the player back above the start tomb, sets translateState
        // 5 and puts the end light out.
        MoveTo(player, new Vector3(0, 0, 10));
        Host.Step();
        Assert.Equal(new Vector3(50, 2, 10), player.transform.position);
        Assert.True(tomb.EndTomb.GetComponentInChildren<Light>().enabled);
        MoveTo(player, new Vector3(50, 0, 20));
        MoveTo(player, new Vector3(50, 0, 10));
        Host.Step();
        Assert.Equal(new Vector3(0, 2, 10), player.transform.position);
        Assert.Equal(5, tomb.translateState);
        Assert.False(tomb.EndTomb.GetComponentInChildren<Light>().enabled);
        // Once the player goes well away, the guardian returns to its first spot.
        MoveTo(player, new Vector3(0, 0, 30));
        Host.Run(2);
        Near(new Vector3(0, 0, 3), guardian.transform.position);
    }

    [Fact]
    public void TombGuardianSendsAPlayerWithoutTheClueBackAndCompanionsReply()
    {
        var (player, tomb, guardian) = Tombs();
        // The companion box sits in front of the main camera, so a centre-screen click hits it.
        Box("Justice", new Vector3(0, 3, 5), 1, false, "JusticeMummy");
        Host.Run(1.5f);
        Host.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
        Host.SetMouseButton(0, true);
        Host.Step();
        Host.SetMouseButton(0, false);
        // The companion's caption shows within half a second of the click and is gone a second
        // later.
        Assert.Contains("癡呆狗狗", Watch(0.5f));
        Host.Run(1);
        Assert.DoesNotContain("癡呆狗狗", Host.Captions);

        // Without the clue the answer leaves translateState at 0, frees the player and leaves the
        // guardian where it stood.
        Assert.Contains("我想要線索", Watch(10));
        PressReturn();
        Assert.Contains("守護者: 這裡沒有汝要的答案", Watch(6));
        Assert.Equal(0, tomb.translateState);
        Assert.Equal(RigidbodyConstraints.FreezeRotation, Body(player).constraints);
        Assert.Equal(new Vector3(0, 0, 3), guardian.transform.position);
        Host.Run(2);

        // Leaving and re-entering the trigger starts the guardian's talk again from its first
        // line.
        MoveTo(player, new Vector3(0, 0, -5));
        MoveTo(player, Vector3.zero);
        Assert.Contains("守護者: 汝為何人?", Watch(2));
    }

    // T17
    [Fact]
    public void TombSlatePinsThePlayerOnceAndShowsItsLines()
    {
        GameObject player = Player(new Vector3(328.374f, 20.48f, 335f));
        GameObject slate = Box("TombSlate", new Vector3(328.374f, 20.48f, 341f), 2);
        slate.AddComponent<TombSlate>();
        Camera cam = player.GetComponent<PlayerStates>().FirstPerCam.GetComponent<Camera>();
        Host.Step();
        // Entering the slate box snaps the player to z 339.47, pins position and rotation, and
        // raises the first-person camera to depth 1.
        MoveTo(player, new Vector3(328.374f, 20.48f, 340.5f));
        Assert.Equal(new Vector3(328.374f, 20.48f, 339.47f), player.transform.position);
        Assert.Equal(RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation, Body(player).constraints);
        Assert.Equal(1, cam.depth);

        // Seven lines are expected over 20 seconds; afterwards the player and the camera are back
        // to normal and the slate has moved at most 0.21 units.
        List<string> lines = Watch(20);
        Assert.Equal(7, lines.Count);
        Assert.Equal("(已經有些損壞的石板，只剩幾行還看得清楚)", lines[0]);
        Assert.Equal("必須去墓穴確認...", lines[6]);
        Assert.Equal(RigidbodyConstraints.FreezeRotation, Body(player).constraints);
        Assert.Equal(-1, cam.depth);
        Assert.True(Vector3.Distance(slate.transform.position, new Vector3(328.374f, 20.48f, 341f)) <= 0.21f);

        // A second visit leaves the player where they stepped and shows nothing, so the slate runs
        // only once.
        MoveTo(player, new Vector3(328.374f, 20.48f, 335f));
        MoveTo(player, new Vector3(328.374f, 20.48f, 340.5f));
        Assert.Equal(new Vector3(328.374f, 20.48f, 340.5f), player.transform.position);
        Assert.Empty(Watch(3));
    }
}
