/*
 * Steps a fresh Game frame by frame and records car state to check routes, braking and speeding
 * up, snapping to a start, the looping local car, the cross-road lanes, the brake trigger and the
 * waypoint registry. Watch runs one frame per sample and Changes reduces a run to its distinct
 * steps, so a test can check the order of waypoints without counting frames. Extra cars are added
 * through Game.Car or Game.Make before the first frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TrafficTests
{
    // Runs frames one at a time and reads the scene after each.
    static List<T> Watch<T>(Game game, int frames, Func<T> read) =>
        Enumerable.Range(0, frames).Select(_ => { game.Do("frames 1"); return read(); }).ToList();

    // The values in the order they came, repeats dropped.
    static T[] Changes<T>(List<T> values) => values.Where((v, i) => i == 0 || !v.Equals(values[i - 1])).ToArray();

    [Fact]
    public void RoamingCarDrivesTheStartLineThenEachWaypointInOrderAndWraps()
    {
        Game game = new Game();
        // Waypoint 0, the start line, comes once; after 6 the car goes on to 1, not 0.
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 1, 2 }, Changes(Watch(game, 1000, () => game.CarA.WaypointsIndex)).Take(9));
    }

    [Fact]
    public void ACarBrakesBehindACarAndSpeedsUpWithOneBehindButNotForItsOwnBodyOrANonCar()
    {
        Game game = new Game();
        // Puts an object named Car1 under the oncoming car, which it must take as its own body and
        // not brake for.
        Game.Body(Game.Make("Car1", game.OncomingCar.gameObject, 0, 0, 2), 1, 1);
        var seen = Watch(game, 100, () => (game.CarA.CarSpeed, game.CarA.Braking, game.CarB.CarSpeed, game.CarB.Braking, game.OncomingCar.Braking));

        // Car A brakes down to 2 or less, and Car B, with a car behind it, reaches 19 or more.
        Assert.Contains(seen, s => s.Item2 && s.Item1 <= 2);
        Assert.Contains(seen, s => s.Item3 >= 19);
        // Car B passes the brake zone, the oncoming car has its own body ahead.
        Assert.DoesNotContain(seen, s => s.Item4 || s.Item5);
        // Once clear, Car A ends the run back at 10.
        Assert.Equal(10, seen.Last().Item1);

        // A car behind does not speed up a car that brakes for the car ahead.
        game = new Game();
        // A third car placed behind Car A and already marked at its start, so it drives from the
        // first frame.
        Game.Car("RoamingCarC", "Car3", -300, -2.5f, 0, false).AtStartingPos = true;
        Assert.Contains(Watch(game, 30, () => (game.CarA.CarSpeed, game.CarA.Braking)), s => s.Item2 && s.Item1 <= 2);
    }

    [Fact]
    public void OncomingCarWalksItsRouteBackwardsAndSnapsOntoAWaypointStillShortAfter200Frames()
    {
        Game game = new Game();
        List<int> route = Watch(game, 900, () => game.OncomingCar.WaypointsIndex);
        // -1 is the start line: the car walks 2, 1, 0 back to it and then begins again from 3.
        Assert.Equal(new[] { -1, 2, 1, 0, -1, 3, 2 }, Changes(route).Take(7));

        // The leg back from its start line is 45 units: 450 frames at 10 a second.
        int from = route.IndexOf(3);
        // Index 2 follows 3 after about 200 frames, far short of the 450 the leg takes, so the car
        // snaps onto it early.
        Assert.InRange(route.IndexOf(2, from) - from, 200, 202);
    }

    [Fact]
    public void ACarStartsFromTheFirstWaypointWithin10Units()
    {
        Game game = new Game();
        // Stray is about 33.5 units from the first waypoint at (-300, 0, 15), so it never starts,
        // while Near is 8 units away and snaps onto it.
        CarMove stray = Game.Car("Stray", "Car1", -330, 0, 0, false);
        CarMove near = Game.Car("Near", "Car2", -308, 15, 0, false);
        game.Do("frames 2");
        Assert.True(near.AtStartingPos && near.transform.position == new Vector3(-300, 0, 15));
        game.Do("frames 18");

        Assert.False(stray.AtStartingPos);
        Assert.True(stray.transform.position == new Vector3(-330, 0, 0));
        // 20 frames after starting, Near is already heading for index 2.
        Assert.Equal(2, near.WaypointsIndex);
    }

    [Fact]
    public void LocalCarLoopsItsWaypointsAndSnapsBackAtTheEnd()
    {
        Game game = new Game();
        var seen = Watch(game, 450, () => (game.LocalCar.WaypointsIndex, game.LocalCar.transform.localPosition));
        Assert.Equal(new[] { 1, 2, 3, 1, 2, 3 }, Changes(seen.Select(s => s.Item1).ToList()).Take(6));
        // Whenever the index is 3 the local position is exactly zero, the snap back to the start
        // of the loop.
        Assert.All(seen.Where(s => s.Item1 == 3), s => Assert.True(s.Item2 == Vector3.zero));
    }

    [Fact]
    public void CrossRoadLanesWrapAt55AndTheFirstBrakesBeforeACollider()
    {
        Game game = new Game();
        var seen = Watch(game, 500, () => (game.Lanes.CarsPos2[0].localPosition.z, game.Lanes.OpposingCarsPos[0].localPosition.z, game.Lanes.CarSpeed));

        // Lane positions reach exactly 55 and -55 and never leave that range, and after 101 frames
        // the lane speed is down to 1.
        Assert.Contains(seen, s => s.Item1 == 55);
        Assert.Contains(seen, s => s.Item2 == -55);
        Assert.All(seen, s => Assert.InRange(s.Item1, -55, 55));
        Assert.Equal(1, seen[100].Item3);
    }

    [Fact]
    public void BrakeTriggerTurnsOnWhenANamedCarEntersAndOffWhenOneLeaves()
    {
        Game game = new Game();
        // The player put at (-300, 12) does not turn the zone on.
        game.Do("move -300 12");
        game.Do("frames 2");
        Assert.False(game.BrakeZone.IsBraking);

        game.Do("move 0 0");
        List<bool> braking = Watch(game, 300, () => game.BrakeZone.IsBraking);
        // Driving from (0, 0), IsBraking goes off, then on, then off, and it is off at the end.
        Assert.Equal(new[] { false, true, false }, Changes(braking).Take(3));
        Assert.False(braking.Last());
    }

    [Fact]
    public void AllWayPointsGathersTheRoutesAndTheRoamingCarsIndexes()
    {
        Game game = TrackTests.Play("frames 30");
        // UsedIndexs read in the next frame holds each roaming car's index from this earlier
        // frame, and 0 for the others.
        int[] before = game.Ways.ImportantCars.Select(car => car.WaypointsIndex).ToArray();
        game.Do("frames 1");
        AllWayPoints ways = game.Ways;

        // The car route's z values climb to 30 and come back to 0, while the oncoming route only
        // climbs.
        Assert.Equal(new[] { 15f, 30f, 30f, 15f, 0f }, ways.AllCarWaypoints.Select(w => w.transform.position.z));
        Assert.Equal(new[] { 15f, 30f, 45f }, ways.AllOncoming.Select(w => w.transform.position.z));
        Assert.Equal(4, ways.ImportantCars.Length);
        Assert.Equal(ways.ImportantCars.Select((car, i) => car.IsRoaming ? before[i] : 0), ways.UsedIndexs);
    }
}
