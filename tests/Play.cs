using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// GameState.Instance is one per process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test afresh: a new GameState, and the scene the example builds.
/// </summary>
public static class Play
{
    public static readonly Dictionary<string, (int, int)> KickOff = new Dictionary<string, (int, int)> {
        {"Franco", (1, 4)}, {"Roberto", (4, 5)}, {"Diego", (4, 2)}, {"Paolo", (10, 3)}, {"Lothar", (7, 5)}, {"Johan", (7, 2)}
    };

    private static void ResetGameState()
    {
        typeof(GameState).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    public static GameState NewState()
    {
        ResetGameState();
        DataLoader.Load();
        GameState.Instance.StartGame();
        return GameState.Instance;
    }

    public static Scene NewScene()
    {
        ResetGameState();
        var scene = new Scene();
        scene.Settle();
        return scene;
    }

    public static Scene NewMatch()
    {
        Scene scene = NewScene();
        Assert.Null(scene.Do("two"));
        return scene;
    }

    public static Player Player(string name)
    {
        return GameState.Instance.HomeTeam.Players.Concat(GameState.Instance.AwayTeam.Players).Single(p => p.Name == name);
    }

    public static (int, int)[] Cells(IEnumerable<Pos2d> positions)
    {
        return positions.Select(p => (p.X, p.Z)).OrderBy(c => c).ToArray();
    }

    public static (int, int)[] Cells(IEnumerable<GameObject> objects)
    {
        return objects.Select(o => Scene.Cell(o.transform.position)).OrderBy(c => c).ToArray();
    }

    /// <summary>
    /// After a hover, fixes the chance the action rolls against and clicks the tile.
    /// </summary>
    public static void ChooseWithChance(Scene scene, int x, int z, int chance)
    {
        GameState.Instance.LastComputedSuccess = chance;
        GameState.Instance.ChoseTile(scene.Controller.TilesInPlay.Select(t => t.GetComponent<TileBehaviour>())
            .Single(t => t.TilePosition.X == x && t.TilePosition.Z == z));
        scene.Settle();
    }
}
