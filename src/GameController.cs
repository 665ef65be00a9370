/*
 * Owns the scene objects of a match. It loads the data through DataLoader and spawns one buffle
 * piece per player, plus the tiles and path markers used for choosing squares. It also shows or
 * hides the single shared ball. Spawned objects are kept in two lists and a dictionary keyed by
 * player, so they can be destroyed together. ReDeploy resets the board after a goal: it removes
 * pieces, markers and tiles, resets turn flags, puts each player back on a starting square and
 * gives the ball to the side passed in.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    public GameObject BallPrefab;

    public GameObject PathMarkerPrefab;

    public GameObject HomeBufflePrefab;

    public GameObject AwayBufflePrefab;

    public GameObject PitchParent;

    public GameObject TilePrefab;

    public AudioSource MusicSource;

    public UIBehaviour UI;

    public PlayStates LastPlayState;
    public PlayerStates LastPlayerState;

    public GameObject TheBall;
    
    /// <summary>
    /// Looks up the object named "GameController" on each access, so the scene needs an object with
    /// that name carrying this component.
    /// </summary>
    public static GameController Instance
    {
        get
        {
            return GameObject.Find("GameController").GetComponent<GameController>();
        }
    }

    public List<GameObject> TilesInPlay = new List<GameObject>();
    public List<GameObject> MarkersInPlay = new List<GameObject>();
    /// <summary>
    /// Keyed by player, so DeployBuffle's Add throws if a player is deployed again before the
    /// dictionary is cleared; ReDeploy clears it first for that reason.
    /// </summary>
    public Dictionary<Player, BuffleBehaviour> BufflesInPlay = new Dictionary<Player, BuffleBehaviour>();

    public void ShowBall(Pos2d pos)
    {
        TheBall.SetActive(true);
        // Height 0 is where the ball starts its flight; BuffleBehaviour then moves it toward
        // height 1.
        TheBall.transform.position = new Vector3(pos.X, 0, pos.Z);
    }

    public void HideBall()
    {
        TheBall.SetActive(false);
    }

    void Awake()
    {
    }

    public void ClearMarkers()
    {
        foreach (GameObject m in MarkersInPlay)
        {
            Destroy(m);
        }
        // The list is emptied after the destroys so a later clear does not touch destroyed objects
        // again.
        MarkersInPlay.Clear();
    }

    public void ClearTiles()
    {
        foreach (GameObject m in TilesInPlay)
        {
            Destroy(m);
        }
        TilesInPlay.Clear();
    }

    public BuffleBehaviour DeployBuffle(Player player, bool home)
    {
        GameObject buffleprefab = home == false ? AwayBufflePrefab : HomeBufflePrefab;
        GameObject obj = GameObject.Instantiate(buffleprefab, PitchParent.transform);
        // Height 1 matches the height BuffleBehaviour.Move steps toward, so pieces stay level
        // while walking.
        obj.transform.position = new Vector3(player.PosX, 1, player.posZ);

        BuffleBehaviour bev = obj.GetComponent<BuffleBehaviour>();
        bev.CurrentPlayer = player;
        BufflesInPlay.Add(player, bev);

        return bev;
    }

    public List<TileBehaviour> DeployTiles(List<Pos2d> positions)
    {
        List<TileBehaviour> tiles = new List<TileBehaviour>();
        foreach (Pos2d pos in positions)
        {
            tiles.Add(DeployTile(pos));
        }
        return tiles;
    }

    public TileBehaviour DeployTile(Pos2d pos)
    {
        GameObject obj = GameObject.Instantiate(TilePrefab, PitchParent.transform);
        obj.transform.position = new Vector3(pos.X, 0, pos.Z);
        TilesInPlay.Add(obj);

        var script = obj.GetComponent<TileBehaviour>();
        // Stored on the tile so that when TileBehaviour passes itself to GameState on hover or
        // click, it carries its square.
        script.TilePosition = pos;

        return script;
    }

    public List<GameObject> DeployPathMarkers(List<Pos2d> positions)
    {
        List<GameObject> markers = new List<GameObject>();
        foreach (Pos2d pos in positions)
        {
            markers.Add(DeployPathMarker(pos));
        }
        return markers;
    }

    public GameObject DeployPathMarker(Pos2d pos)
    {
        GameObject obj = GameObject.Instantiate(PathMarkerPrefab, PitchParent.transform);
        obj.transform.position = new Vector3(pos.X, 0, pos.Z);
        MarkersInPlay.Add(obj);
        return obj;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Data must be loaded first because the loops below read the teams and players it creates.
        DataLoader.Load();

        DontDestroyOnLoad(gameObject);

        GameState gamestate = GameState.Instance;

        foreach (Player p in gamestate.HomeTeam.Players)
        {
            DeployBuffle(p, true);
        }

        foreach (Player p in gamestate.AwayTeam.Players)
        {
            DeployBuffle(p, false);
        }
    }
    
    /// <summary>
    /// homePosession true gives the home side the turn and the ball, false the away side;
    /// BuffleBehaviour passes the side that did not score.
    /// </summary>
    public void ReDeploy(bool homePosession)
    {
        foreach (var p in BufflesInPlay)
        {
            Destroy(p.Value.gameObject);
        }
        // Cleared so the DeployBuffle calls below can add the same players as keys again.
        BufflesInPlay.Clear();

        GameState gamestate = GameState.Instance;

        ClearMarkers();
        ClearTiles();

        gamestate.BallInPosession = true;
        if (homePosession)
        {
            gamestate.CurrentTeam = gamestate.HomeTeam;
            gamestate.CurrentPlayState = PlayStates.HOMETURN;
        }
        else
        {
            gamestate.CurrentTeam = gamestate.AwayTeam;
            gamestate.CurrentPlayState = PlayStates.AWAYTURN;
        }

        // Each player gets fresh move and action flags and is placed, matched by name, on the
        // square and facing DataLoader.Load gave it; only one named player on the side in
        // possession receives the ball.
        foreach (Player p in gamestate.HomeTeam.Players)
        {
            p.HasActed = false;
            p.HasMoved = false;

            // Set player starting positions

            if (p.Name == "Franco")
            {
                p.PosX = 1;
                p.posZ = 4;
                p.CurrentFacing = Facing.EAST;
            }
            if (p.Name == "Roberto")
            {
                p.PosX = 4;
                p.posZ = 5;
                p.CurrentFacing = Facing.EAST;
            }
            if (p.Name == "Diego")
            {
                p.PosX = 4;
                p.posZ = 2;
                p.CurrentFacing = Facing.EAST;
                if (homePosession)
                {
                    gamestate.PlayerInPosession = p;
                }
            }

            DeployBuffle(p, true);
        }

        foreach (Player p in gamestate.AwayTeam.Players)
        {
            p.HasActed = false;
            p.HasMoved = false;

            // Set player starting positions
            if (p.Name == "Paolo")
            {
                p.PosX = 10;
                p.posZ = 3;
                p.CurrentFacing = Facing.WEST;
            }
            if (p.Name == "Lothar")
            {
                p.PosX = 7;
                p.posZ = 5;
                p.CurrentFacing = Facing.WEST;
                if (!homePosession)
                {
                    gamestate.PlayerInPosession = p;
                }
            }
            if (p.Name == "Johan")
            {
                p.PosX = 7;
                p.posZ = 2;
                p.CurrentFacing = Facing.WEST;
            }

            DeployBuffle(p, false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        GameState gamestate = GameState.Instance;

        LastPlayState = gamestate.CurrentPlayState;
        LastPlayerState = gamestate.CurrentPlayerState;
    }
}
