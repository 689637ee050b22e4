/*
 * Checks the generated track: how many pieces are laid, that each joins the exit of the one
 * before, and that the seed text matches the laid ids. Play creates a Game and feeds it command
 * lines in order, and the other test classes start from it too. The tests cover rebuilding from a
 * typed seed, the max-room setting and Shift+R resets with and without PreCalculateOnReset.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in's scene is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TrackTests
{
    // A new game given the player's command lines.
    public static Game Play(params string[] lines)
    {
        Game game = new Game();
        lines.ToList().ForEach(line => game.Do(line));
        return game;
    }

    /// <summary>
    /// Joins each piece's GOID with single spaces, the same form as the seed text, for example "0 3
    /// 3 1 2 2".
    /// </summary>
    static string Laid(Game game) => string.Join(" ", game.Pieces.Select(p => p.GOID));

    // Each piece stands at the exit of the one before it, the first at the origin.
    static void AssertLaid(Game game, string seed)
    {
        ObjectID[] pieces = game.Pieces;
        Assert.True(pieces[0].transform.position == Vector3.zero);
        for (int i = 1; i < pieces.Length; i++)
        {
            // A piece's exit is the position of the RoomBehavior found under it.
            Assert.True(pieces[i].transform.position == pieces[i - 1].GetComponentInChildren<RoomBehavior>().transform.position);
        }
        Assert.Equal(seed, Laid(game));
    }

    [Fact]
    public void GeneratesMaxRoomsPlusOnePiecesAfterTheStartAndShowsTheirSeed()
    {
        Game game = Play("frames 80");
        // 52 is the starting line plus the default 50 rooms plus one; the 4-room case below gives
        // 1 + 4 + 1 = 6.
        Assert.Equal(52, game.Pieces.Length);
        AssertLaid(game, game.Pre.GenSeedResults.text);

        // A room parent not assigned in the scene is found by its name.
        game = new Game();
        game.Pre.TheRoomParent = null;
        game.Do("frames 80");
        Assert.Equal(52, game.Pieces.Length);
    }

    [Fact]
    public void CreateFromSeedReplacesTheTrackWithExactlyTheTypedPieces()
    {
        // The seed begins with 0, the starting line's id, and the ids are laid in the typed order,
        // repeats included.
        Game game = Play("frames 80", "seed 0 3 3 1 2 2", "create", "frames 20");
        AssertLaid(game, "0 3 3 1 2 2");
        Assert.Equal("0 3 3 1 2 2", game.Pre.GenSeedResults.text);

        // The test button does the same from within the frame.
        game.Do("seed 0 2 1");
        game.Pre.testbutton = true;
        game.Do("frames 20");
        AssertLaid(game, "0 2 1");
    }

    [Fact]
    public void SeedIdsThatMatchNoPieceArePassedOverAndAnEmptySeedLeavesTheStartingLine()
    {
        Game game = Play("frames 80", "seed 0 1 9 3", "create", "frames 20");
        // Id 9 matches no piece, so "0 1 9 3" lays "0 1 3" and the chain stays joined.
        AssertLaid(game, "0 1 3");
        game.Do("seed");
        game.Do("create");
        game.Do("frames 20");
        // An empty seed leaves only the starting piece, id 0.
        AssertLaid(game, "0");
    }

    [Fact]
    public void SetMaxRoomsTakesWholeNumbersOnly()
    {
        // Text that is not a whole number leaves MaxRooms at its default of 50.
        Assert.Equal(50, Play("maxrooms abc", "setmax").Pre.MaxRooms);
        Assert.Equal(7, Play("maxrooms 7", "setmax").Pre.MaxRooms);
    }

    [Fact]
    public void ShiftRRebuildsAtOnceWherePreCalculateOnResetIsSet()
    {
        Game game = Play("frames 80");
        ObjectID[] old = game.Pieces;
        game.Do("press LeftShift R");
        game.Do("frames 80");
        // Every piece but the starting line is destroyed, so those old references compare equal to
        // null.
        Assert.All(old.Skip(1), piece => Assert.True(piece == null));
        Assert.Equal(52, game.Pieces.Length);
        AssertLaid(game, game.Pre.GenSeedResults.text);

        game.Do("maxrooms 4");
        game.Do("setmax");
        game.Do("press LeftShift R");
        game.Do("frames 20");
        // With MaxRooms at 4 the rebuild lays 1 + 4 + 1 = 6 pieces.
        Assert.Equal(6, game.Pieces.Length);
        AssertLaid(game, game.Pre.GenSeedResults.text);
    }

    [Fact]
    public void ShiftRWithoutPreCalculateOnResetBuildsAsThePlayerDrivesIn()
    {
        Game game = new Game();
        // With PreCalculateOnReset off, Shift+R leaves only the starting line until the player
        // drives in.
        game.Pre.PreCalculateOnReset = false;
        game.Do("frames 80");
        game.Do("press LeftShift R");
        game.Do("frames 20");
        Assert.Single(game.Pieces);

        // Going to (0, -50) and then back to (0, 5) lays one more piece within five frames.
        game.Do("move 0 -50");
        game.Do("move 0 5");
        game.Do("frames 5");
        Assert.Equal(2, game.Pieces.Length);
    }

    [Fact]
    public void ShiftRBeforeTheSeedIsFullDoesNothing()
    {
        Game game = Play("frames 10");
        int built = game.Pieces.Length;
        game.Do("press LeftShift R");
        // After 10 frames the track is still being built, so Shift+R is ignored and the count only
        // grows.
        Assert.True(game.Pieces.Length > built);
    }
}
