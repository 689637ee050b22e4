/*
 * Drives a Game through command lines and checks the menu toggle, the minimap camera moving
 * between a corner view and a whole-track view, the cursor, the follow camera, the player marker
 * and the ferris wheels. Every test builds its scene through TrackTests.Play, so frames and key
 * presses run in the given order before the asserts read the objects.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Positions and Euler angles are both compared by distance with a 0.05 tolerance, so cameras
    /// that settle near their target still pass.
    /// </summary>
    static void AssertNear(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.05f);

    [Fact]
    public void MShowsTheMenuAndEasesTheMinimapToTheWholeTrackAndMAgainBackToTheCorner()
    {
        // 80 frames lay the whole track before M opens the menu, and 200 more give the minimap
        // time to finish moving.
        Game game = TrackTests.Play("frames 80", "press M", "frames 200");
        Camera spawner = game.SpawnerCamera.GetComponent<Camera>();
        Vector3 start = game.Pieces[0].transform.position, end = game.Pieces[51].transform.position;
        Assert.True(game.Menu.activeSelf && Cursor.visible);
        Assert.Equal(1, spawner.rect.width, 3);
        // The whole-track view sizes the camera to the distance from the first piece to the last,
        // Pieces[51], and the next lines expect it centred between them at height 20, looking
        // straight down.
        Assert.Equal(Vector3.Distance(start, end), spawner.orthographicSize, 1);
        AssertNear(new Vector3((start.x + end.x) / 2, 20, (start.z + end.z) / 2), game.SpawnerCamera.transform.position);
        AssertNear(new Vector3(90, 0, 0), game.SpawnerCamera.transform.eulerAngles);

        game.Do("move 30 40 90");
        game.Do("press M");
        game.Do("frames 200");
        Assert.False(game.Menu.activeSelf || Cursor.visible);
        // Closed again, the minimap is a quarter-wide viewport of size 100 over the player moved
        // to (30, 40) with heading 90.
        Assert.Equal(0.25, spawner.rect.width, 3);
        Assert.Equal(100, spawner.orthographicSize, 1);
        AssertNear(new Vector3(22, 20, 40), game.SpawnerCamera.transform.position);
        AssertNear(new Vector3(90, 90, 0), game.SpawnerCamera.transform.eulerAngles);
        // Only layer 8 is masked out of the main camera, since ~(1 << 8) keeps every other bit
        // set.
        Assert.Equal(~(1 << 8), game.MainCamera.GetComponent<Camera>().cullingMask);
    }

    [Fact]
    public void JoystickButton5TogglesTheMenuAndHideMenuClosesIt()
    {
        Game game = TrackTests.Play("frames 5", "press JoystickButton5");
        Assert.True(game.Menu.activeSelf);
        game.Do("hide");
        Assert.False(game.Menu.activeSelf);
    }

    [Fact]
    public void WithTimeAlmostStoppedTheMenuStaysHiddenAndTheCursorShows()
    {
        Game game = TrackTests.Play("frames 5");
        // At time scale 0.1, pressing M leaves the menu hidden but shows the cursor.
        Time.timeScale = 0.1f;
        game.Do("press M");
        Assert.False(game.Menu.activeSelf);
        Assert.True(Cursor.visible);

        // Below 0.7 closing the menu leaves the cursor as it was.
        Time.timeScale = 0.5f;
        game.Do("press M");
        Assert.True(Cursor.visible);
    }

    [Fact]
    public void TheTrackViewIsNeverSmallerThan100()
    {
        // The seed "0 1" lays only two pieces, and the size still holds at 100.
        Game game = TrackTests.Play("frames 80", "seed 0 1", "create", "press M", "frames 200");
        Assert.Equal(100, game.SpawnerCamera.GetComponent<Camera>().orthographicSize);
    }

    [Fact]
    public void FollowCameraTakesTheMainCamerasPositionEachPhysicsStep()
    {
        // Two frames of 0.01 s make up one 0.02 s physics step.
        Game game = TrackTests.Play("move 30 40 90", "frames 2");
        AssertNear(game.MainCamera.transform.position, game.Follower.transform.position);
    }

    [Fact]
    public void FollowPlayerStaysAt10OverThePlayerWithItsHeading()
    {
        Game game = TrackTests.Play("move 30 40 90");
        AssertNear(new Vector3(30, 10, 40), game.Marker.transform.position);
        AssertNear(new Vector3(0, 90, 0), game.Marker.transform.eulerAngles);
    }

    [Fact]
    public void FerrisWheelsSpinSpinSpeedDegreesASecondAndFlippedOnesFaceTheOtherWay()
    {
        // 100 frames at 0.01 s are one second; the flipped wheel carries an extra 180 about y.
        Game game = TrackTests.Play("frames 100");
        AssertNear(new Vector3(10, 0, 0), game.Wheel.transform.localEulerAngles);
        AssertNear(new Vector3(10, 180, 0), game.FlippedWheel.transform.localEulerAngles);
    }
}
