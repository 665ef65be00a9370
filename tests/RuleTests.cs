/*
 * Checks the pitch rules of PathfindingHelpers and the chances from GameState.GetSuccess, using a
 * GameState from NewState with no scene. Place moves a player by setting his cell fields. Chance
 * makes a player the current one with a chosen action, then scores the ball path from his cell.
 * Each assertion therefore isolates one rule on positions the test sets.
 */
using System.Collections.Generic;
using Xunit;
using static Play;

/// <summary>
/// The pitch rules in PathfindingHelpers and the chances in GameState.GetSuccess that the actions
/// rest on.
/// </summary>
public class RuleTests
{
    private static void Place(string name, int x, int z)
    {
        Player(name).PosX = x;
        Player(name).posZ = z;
    }

    [Fact]
    public void MovesCountDiagonalsStayOnThePitchAndRespectOtherPlayers()
    {
        GameState state = NewState();
        Place("Franco", 0, 0);
        Place("Roberto", 1, 0);
        Place("Paolo", 0, 1);
        Player franco = Player("Franco");
        franco.Speed = 2;
        // (2, 0) only by crossing Roberto; (0, 2) only through Paolo; (2, 1) costs 1 + 1.4142
        Assert.Equal(new[] {(1, 1), (2, 0)}, Cells(PathfindingHelpers.GetViableMoves(state, 0, 0, 2, franco.CurrentTeam.Id)));
        // Teammates may be crossed but opponents may not. The path to (2, 0) runs through
        // Roberto's (1, 0) and lists both cells, leaving out the start.
        Assert.Equal(new[] {(1, 0), (2, 0)}, Cells(PathfindingHelpers.GetPathToMove(state, franco, new Pos2d(2, 0))));

        Place("Johan", 5, 2);
        // Johan at (5, 2) stands on the straight line from Diego's (4, 2) to (6, 2), so the
        // two-step path has to go round him.
        List<Pos2d> path = PathfindingHelpers.GetPathToMove(state, Player("Diego"), new Pos2d(6, 2));
        Assert.Equal(2, path.Count);
        Assert.Equal((6, 2), (path[1].X, path[1].Z));
        Assert.DoesNotContain(new Pos2d(5, 2), path);
    }

    [Fact]
    public void TheBallPathRunsCellByCellToTheTarget()
    {
        // Each ball path leaves out the start and ends on the target. From (0, 0) to (4, 2) it
        // advances one x per cell and rises in z twice.
        Assert.Equal(new[] {(1, 0), (2, 0), (3, 0)}, Cells(PathfindingHelpers.GetBallPath(new Pos2d(0, 0), new Pos2d(3, 0))));
        Assert.Equal(new[] {(1, 1), (2, 1), (3, 2), (4, 2)}, Cells(PathfindingHelpers.GetBallPath(new Pos2d(0, 0), new Pos2d(4, 2))));
        Assert.Empty(PathfindingHelpers.GetBallPath(new Pos2d(3, 3), new Pos2d(3, 3)));
    }

    [Fact]
    public void APlayerCoversHisCellAndItsNeighbours()
    {
        GameState state = NewState();
        Assert.Same(Player("Diego"), PathfindingHelpers.GetPlayerCoveringPosition(state, new Pos2d(4, 2)));
        // (5, 3) is a diagonal neighbour of Diego's (4, 2), so it still counts as covered by him.
        Assert.Same(Player("Diego"), PathfindingHelpers.GetPlayerCoveringPosition(state, new Pos2d(5, 3)));
        Assert.Null(PathfindingHelpers.GetPlayerCoveringPosition(state, new Pos2d(0, 0)));
    }

    [Fact]
    public void TargetsOfPassesShotsAndTackles()
    {
        GameState state = NewState();
        Assert.Equal(new[] {(1, 4), (4, 5)}, Cells(PathfindingHelpers.GetPassTargets(state, Player("Diego"))));
        // Home shoots at column 12 and away at column -1, both over rows 2 to 5.
        Assert.Equal(new[] {(12, 2), (12, 3), (12, 4), (12, 5)}, Cells(PathfindingHelpers.GetShootTargets(state, Player("Franco"))));
        Assert.Equal(new[] {(-1, 2), (-1, 3), (-1, 4), (-1, 5)}, Cells(PathfindingHelpers.GetShootTargets(state, Player("Paolo"))));

        // Diego holds the ball at (4, 2)
        Assert.Empty(PathfindingHelpers.GetTackleTargets(state, Player("Johan")));
        Place("Johan", 5, 3);
        Place("Roberto", 5, 2);
        // Standing beside the carrier, Johan may tackle. Roberto, a teammate, may not. After
        // SetBallToPosition(4, 2), Johan has no tackle either.
        Assert.Equal(new[] {(4, 2)}, Cells(PathfindingHelpers.GetTackleTargets(state, Player("Johan"))));
        Assert.False(PathfindingHelpers.CanTackleFromHere(state, Player("Roberto")));
        state.SetBallToPosition(4, 2);
        Assert.False(PathfindingHelpers.CanTackleFromHere(state, Player("Johan")));
    }

    private static int Chance(GameState state, PlayerStates action, string actor, int x, int z)
    {
        Player player = Player(actor);
        // GetSuccess takes the actor and action from the current team, player index and player
        // state, so all three are set first.
        state.CurrentTeam = player.CurrentTeam;
        state.CurrentPlayerIndex = player.CurrentTeam.Players.IndexOf(player);
        state.CurrentPlayerState = action;
        return state.GetSuccess(PathfindingHelpers.GetBallPath(new Pos2d(player.PosX, player.posZ), new Pos2d(x, z)));
    }

    [Fact]
    public void ChancesWeighStatsBlockersAndDistance()
    {
        GameState state = NewState();
        // No opponent covers the path from (4, 2) to (4, 5), which gives 100.
        Assert.Equal(100, Chance(state, PlayerStates.PASS, "Diego", 4, 5));
        Place("Lothar", 5, 4);
        // Passing 4 against Interception 4
        Assert.Equal(50, Chance(state, PlayerStates.PASS, "Diego", 4, 5));

        // Shooting 5 against Paolo's Interception 4 gives 35, and two cells from goal adds 15
        Place("Diego", 10, 2);
        Assert.Equal(50, Chance(state, PlayerStates.SHOOT, "Diego", 12, 2));
        Place("Diego", 11, 1);
        // One cell from goal, shooting from (11, 1), the test expects 100.
        Assert.Equal(100, Chance(state, PlayerStates.SHOOT, "Diego", 12, 1));

        // Tackling 2 against Control 4
        Place("Johan", 11, 2);
        Assert.Equal(50, Chance(state, PlayerStates.TACKLE, "Johan", 11, 1));
    }
}
