/*
 * Drives whole jobs of the game through a Scene built by Play. Each test issues player commands
 * with Do, advances time with Run, then reads back GameState.Instance, the controller's buffles,
 * tiles and markers, the UI texts and the camera. Do is expected to return null for an accepted
 * command and a non-null result for a refused one. NewScene leaves the menu open, while NewMatch
 * also presses the two-player button. Later steps rely on the kick-off cells in Play.KickOff and
 * on the turn order set up by earlier commands.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// One test a job of the game, played through the example's scene as a player does.
/// </summary>
public class JobTests
{
    [Fact]
    public void LaunchShowsTheMenuWithBothSidesAtKickOff()
    {
        Scene scene = NewScene();
        GameController controller = scene.Controller;
        Assert.Equal(new[] {"Franco", "Roberto", "Diego"}, GameState.Instance.HomeTeam.Players.Select(p => p.Name));
        Assert.Equal(new[] {"Paolo", "Lothar", "Johan"}, GameState.Instance.AwayTeam.Players.Select(p => p.Name));
        Assert.Equal(6, controller.BufflesInPlay.Count);
        // Both the player's own cell and his buffle's transform must sit on the kick-off cell, so
        // any drift between the game data and the scene objects shows up here.
        foreach (var pair in controller.BufflesInPlay)
        {
            Assert.Equal(KickOff[pair.Key.Name], (pair.Key.PosX, pair.Key.posZ));
            Assert.Equal(KickOff[pair.Key.Name], Scene.Cell(pair.Value.transform.position));
        }
        Assert.True(scene.UI.MenuGroup.gameObject.activeInHierarchy);
        Assert.False(scene.UI.IngameGroup.gameObject.activeInHierarchy);
        Assert.Equal(scene.Camera.MenuPosition, scene.Camera.transform.position);
        Assert.Equal("Imaginary Moodrid 0", scene.UI.HomeText.text);
        Assert.Equal("0 Sparta Mooscow", scene.UI.AwayText.text);

        // Running one second in the menu must move the pitch, whereas the next test expects a
        // started match to leave it at the origin with no rotation.
        Vector3 pitchBefore = scene.Pitch.transform.position;
        scene.Run(1);
        Assert.NotEqual(pitchBefore, scene.Pitch.transform.position);
    }

    /// <summary>
    /// Each of the three menu buttons must lead to the same state: home turn, Franco (the first
    /// home player) selected, and only the in-game UI shown.
    /// </summary>
    [Theory]
    [InlineData("two")]
    [InlineData("single")]
    [InlineData("start")]
    public void StartingAMatchGivesTheHomeSideTheTurn(string button)
    {
        Scene scene = NewScene();
        scene.Run(1);
        Assert.Null(scene.Do(button));
        GameState state = GameState.Instance;
        Assert.Equal(PlayStates.HOMETURN, state.CurrentPlayState);
        Assert.Equal("Franco", state.GetCurrentPlayer().Name);
        Assert.Equal("\"Franco\"", scene.UI.NameText.text);
        Assert.True(scene.UI.IngameGroup.gameObject.activeInHierarchy);
        Assert.False(scene.UI.MenuGroup.gameObject.activeInHierarchy);
        Assert.False(scene.UI.SetupGroup.gameObject.activeInHierarchy);
        Assert.Equal(scene.Camera.GamePosition, scene.Camera.transform.position);
        scene.Run(1);
        Assert.Equal(new Vector3(0, 0, 0), scene.Pitch.transform.position);
        Assert.Equal(Quaternion.identity, scene.Pitch.transform.rotation);
    }

    [Fact]
    public void ChoosingThePlayerWrapsAndFollowsTheSelection()
    {
        Scene scene = NewMatch();
        // prev from Franco, the first home player, wraps round to Diego, the last; the stat texts
        // then show his values, each coloured by its band: 3 Ok, 5 Good, 1 Bad.
        Assert.Null(scene.Do("prev"));
        Assert.Equal("\"Diego\"", scene.UI.NameText.text);
        Assert.Equal(("3", scene.UI.OkStatColor), (scene.UI.SpeedText.text, scene.UI.SpeedText.color));
        Assert.Equal(("5", scene.UI.GoodStatColor), (scene.UI.DribText.text, scene.UI.DribText.color));
        Assert.Equal(("1", scene.UI.BadStatColor), (scene.UI.BlockText.text, scene.UI.BlockText.color));
        Assert.Equal(new[] {"Diego"}, scene.Controller.BufflesInPlay.Where(b => b.Value.SelectedObject.activeSelf).Select(b => b.Key.Name));

        // next from Diego wraps back to Franco, and the selection marker moves with him.
        Assert.Null(scene.Do("next"));
        Assert.Equal("Franco", GameState.Instance.GetCurrentPlayer().Name);
        Assert.Equal(new[] {"Franco"}, scene.Controller.BufflesInPlay.Where(b => b.Value.SelectedObject.activeSelf).Select(b => b.Key.Name));
    }

    [Fact]
    public void MovingWalksTheBuffleToTheChosenTile()
    {
        Scene scene = NewMatch();
        // Franco at (1, 4) is offered only the four cells one straight step away, with no
        // diagonals.
        Assert.Null(scene.Do("move"));
        Assert.Equal(new[] {(0, 4), (1, 3), (1, 5), (2, 4)}, Cells(scene.Controller.TilesInPlay));

        Assert.Null(scene.Do("click 2 4"));
        Player franco = Player("Franco");
        Assert.Equal((2, 4), (franco.PosX, franco.posZ));
        // A buffle on cell (2, 4) is expected at height 1.
        Assert.Equal(new Vector3(2, 1, 4), scene.Controller.BufflesInPlay[franco].transform.position);
        Assert.Empty(scene.Controller.TilesInPlay);
        // A second move in the same turn is refused.
        Assert.NotNull(scene.Do("move"));
    }

    [Fact]
    public void PassingHandsTheBallToTheReceiver()
    {
        Scene scene = NewMatch();
        // Franco does not hold the ball at kick-off, so pass is refused and no tiles appear;
        // Diego, reached with prev, holds it.
        Assert.NotNull(scene.Do("pass"));
        Assert.Empty(scene.Controller.TilesInPlay);

        scene.Do("prev");
        Assert.Null(scene.Do("pass"));
        // The targets are the cells of Diego's teammates, Franco at (1, 4) and Roberto at (4, 5).
        Assert.Equal(new[] {(1, 4), (4, 5)}, Cells(scene.Controller.TilesInPlay));
        scene.Do("hover 4 5");
        // The markers trace the ball path from Diego's (4, 2) to (4, 5), target included; no
        // opponent covers it, so the shown chance is 100%.
        Assert.Equal(new[] {(4, 3), (4, 4), (4, 5)}, Cells(scene.Controller.MarkersInPlay));
        Assert.Equal("success 100%", scene.UI.SuccessText.text);

        scene.Do("click 4 5");
        Assert.Same(Player("Roberto"), GameState.Instance.PlayerInPosession);
        Assert.True(scene.UI.SuccessText.gameObject.activeInHierarchy);
        Assert.Equal("Success!", scene.UI.SuccessText.text);
        Assert.False(scene.Controller.TheBall.activeSelf);
    }

    [Fact]
    public void AFailedPassGoesToTheBlockingOpponent()
    {
        Scene scene = NewMatch();
        // This sets up a blocker. Ending the home turn selects Paolo, next selects Lothar, and he
        // moves to (5, 4), next to Diego's pass path; then the turn returns home and prev selects
        // Diego.
        scene.Do("end");
        scene.Do("next");
        scene.Do("move");
        scene.Do("click 5 4");
        scene.Do("end");
        scene.Do("prev");
        scene.Do("pass");
        scene.Do("hover 4 5");
        Assert.Equal("success 50%", scene.UI.SuccessText.text);

        // With the chance fixed at 0 the pass fails, and the ball goes to Lothar, who covers the
        // path.
        ChooseWithChance(scene, 4, 5, 0);
        Assert.Same(Player("Lothar"), GameState.Instance.PlayerInPosession);
        Assert.Equal("Failure!", scene.UI.SuccessText.text);
    }

    [Fact]
    public void AGoalScoresAndResetsTheKickOff()
    {
        Scene scene = NewMatch();
        scene.Do("prev");
        // From Diego at (4, 2) the home side shoots at column 12, rows 2 to 5.
        Assert.Null(scene.Do("shoot"));
        Assert.Equal(new[] {(12, 2), (12, 3), (12, 4), (12, 5)}, Cells(scene.Controller.TilesInPlay));
        scene.Do("hover 12 5");
        Assert.Equal((12, 5), Cells(scene.Controller.MarkersInPlay).Last());
        // The shown percentage is whatever GameState computed on hover, so the test reads it back
        // rather than fixing a number.
        Assert.Equal("success " + GameState.Instance.LastComputedSuccess + "%", scene.UI.SuccessText.text);

        // A chance of 100 scores. The goal gives the away side the turn, with Lothar holding the
        // ball, and puts all six buffles back on their kick-off cells.
        ChooseWithChance(scene, 12, 5, 100);
        GameState state = GameState.Instance;
        Assert.Equal((1, 0), (state.HomeGoals, state.AwayGoals));
        Assert.Equal("Imaginary Moodrid 1", scene.UI.HomeText.text);
        Assert.Equal("GOOOOOAL!!", scene.UI.SuccessText.text);
        Assert.Equal(PlayStates.AWAYTURN, state.CurrentPlayState);
        Assert.Same(Player("Lothar"), state.PlayerInPosession);
        foreach (var pair in scene.Controller.BufflesInPlay)
            Assert.Equal(KickOff[pair.Key.Name], Scene.Cell(pair.Value.transform.position));
    }

    [Fact]
    public void ABlockedShotGoesToTheBlocker()
    {
        Scene scene = NewMatch();
        scene.Do("prev");
        scene.Do("shoot");
        // The test expects Johan, from his kick-off cell (7, 2), to take a shot aimed at (12, 3)
        // once the chance is fixed at 0, leaving the score at 0.
        scene.Do("hover 12 3");
        ChooseWithChance(scene, 12, 3, 0);
        Assert.Same(Player("Johan"), GameState.Instance.PlayerInPosession);
        Assert.Equal("Failure!", scene.UI.SuccessText.text);
        Assert.Equal(0, GameState.Instance.HomeGoals);
    }

    [Fact]
    public void TacklingBesideTheCarrierWinsTheBall()
    {
        Scene scene = NewMatch();
        // end gives the away side the turn and prev wraps from Paolo to Johan. His kick-off cell
        // (7, 2) is not beside Diego at (4, 2), so the first tackle is refused.
        scene.Do("end");
        scene.Do("prev");
        Assert.NotNull(scene.Do("tackle"));
        scene.Do("move");
        // At (5, 2) Johan stands beside Diego, so Diego's cell is the only tackle target.
        scene.Do("click 5 2");
        Assert.Null(scene.Do("tackle"));
        Assert.Equal(new[] {(4, 2)}, Cells(scene.Controller.TilesInPlay));
        scene.Do("hover 4 2");
        Assert.Equal("success 50%", scene.UI.SuccessText.text);

        ChooseWithChance(scene, 4, 2, 100);
        Assert.Same(Player("Johan"), GameState.Instance.PlayerInPosession);
        Assert.Equal("Success!", scene.UI.SuccessText.text);
        Assert.True(Player("Johan").HasActed);
        // The tackle used up Johan's action, so a second one is refused.
        Assert.NotNull(scene.Do("tackle"));
    }

    [Fact]
    public void EndingTheTurnHandsItToTheOtherSide()
    {
        Scene scene = NewMatch();
        scene.Do("move");
        scene.Do("click 2 4");
        // Ending the turn selects Paolo on the away side, and the active side's score text gets
        // the wider outline.
        Assert.Null(scene.Do("end"));
        GameState state = GameState.Instance;
        Assert.Equal((PlayStates.AWAYTURN, "Paolo"), (state.CurrentPlayState, state.GetCurrentPlayer().Name));
        Assert.True(scene.UI.AwayTextOutline.effectDistance.x > scene.UI.HomeTextOutline.effectDistance.x);
        Assert.False(state.IsTurnOver());
        // The turn counts as over only once every away player is marked as moved; the flags are
        // set directly instead of playing each move.
        foreach (Player player in state.CurrentTeam.Players)
            player.HasMoved = true;
        Assert.True(state.IsTurnOver());

        // The next end returns the turn home with Franco selected and his moved flag cleared.
        Assert.Null(scene.Do("end"));
        Assert.Equal((PlayStates.HOMETURN, "Franco"), (state.CurrentPlayState, state.GetCurrentPlayer().Name));
        Assert.False(Player("Franco").HasMoved);
        Assert.True(scene.UI.HomeTextOutline.effectDistance.x > scene.UI.AwayTextOutline.effectDistance.x);
    }

    [Fact]
    public void TheCameraPansOnlyDuringPlayAndStopsAtItsBounds()
    {
        Scene scene = NewScene();
        // Pan keys in the menu leave the camera at MenuPosition.
        scene.Do("keys 1 1 2");
        Assert.Equal(scene.Camera.MenuPosition, scene.Camera.transform.position);

        scene.Do("two");
        // Long presses drive the camera to its bounds: x 12 and z 3 one way, x 1 and z -1 the
        // other, with height 8 unchanged.
        scene.Do("keys 1 1 20");
        Assert.Equal(new Vector3(12, 8, 3), scene.Camera.transform.position);
        scene.Do("keys -1 -1 30");
        Assert.Equal(new Vector3(1, 8, -1), scene.Camera.transform.position);
    }

    [Fact]
    public void TheMusicButtonTogglesTheMusic()
    {
        Scene scene = NewScene();
        // Music plays from launch. The first press stops it and the label offers to turn it back
        // on; the second press restores both.
        scene.Do("music");
        Assert.Equal((false, "Moosic On"), (scene.UI.Music.isPlaying, scene.UI.MusicText.text));
        scene.Do("music");
        Assert.Equal((true, "Moosic Off"), (scene.UI.Music.isPlaying, scene.UI.MusicText.text));
    }

    [Fact]
    public void ATimedMessageHidesAfterThreeSeconds()
    {
        Scene scene = NewScene();
        // The goal message is still shown at 2.9 seconds and hidden by 3.1.
        scene.UI.ShowGoal();
        scene.Run(2.9f);
        Assert.True(scene.UI.SuccessText.gameObject.activeInHierarchy);
        scene.Run(0.2f);
        Assert.False(scene.UI.SuccessText.gameObject.activeInHierarchy);
    }

    [Fact]
    public void ExitEndsTheProgram()
    {
        Scene scene = NewScene();
        Assert.Null(scene.Do("exit"));
        Assert.True(Application.quitRequested);
    }
}
