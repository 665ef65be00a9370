/*
 * Holds the whole match as one lazily created shared instance: teams, score, whose turn it is,
 * which player is selected, where the ball is and what that player is doing. Choosing an action
 * (StartMove, StartPass, StartShoot, StartTackle) sets CurrentPlayerState and shows the valid
 * tiles. Hovering a tile then runs GetSuccess, which stores LastComputedSuccess. Choosing the tile
 * hands the action to the player's on-screen object through the Begin methods. The later Resolve
 * call rolls against that stored chance, so a hover must come before the action is resolved.
 */
using System.Collections.Generic;
using UnityEngine;

public enum PlayStates
{
    SPLASH,
    MENU,
    SETUP,
    HOMETURN,
    AWAYTURN,
    HALFTIME,
    GAMEOVER
}

public enum PlayerStates {
    NONE,
    MOVE,
    SHOOT,
    TACKLE,
    PASS,
    BUSY
}

public class GameState
{
    private static GameState _instance = null;

    /// <summary>
    /// Created on first access; every caller shares this one object.
    /// </summary>
    public static GameState Instance {
        get {
            if (_instance == null) {
                _instance = new GameState();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Paired by index into the eight neighbour offsets, for example index 0 is (-1, +1) and index
    /// 4 is (+1, 0).
    /// </summary>
    public static int[] AdjacencyX = {-1, 0, 1, -1, 1, -1, 0, 1};
    public static int[] AdjacencyZ = {1, 1, 1, 0, 0, -1, -1, -1};
    /// <summary>
    /// Square root of two, the step length of a diagonal move against 1 for a straight one.
    /// </summary>
    public const float MOVE_COST_DIAGONAL = 1.4142f;

    public const int PITCH_LENGTH = 12;
    public const int PITCH_WIDTH = 8;

    
    public int TurnNumber = 1;
    public Team HomeTeam;
    public Team AwayTeam;
    public int HomeGoals;
    public int AwayGoals;


    /// <summary>
    /// Index into CurrentTeam.Players; it stays -1 until StartGame sets it to 0.
    /// </summary>
    public int CurrentPlayerIndex = -1;

    public bool BallInPosession;
    public Pos2d BallPosition;
    public Player PlayerInPosession;

    public PlayStates CurrentPlayState = PlayStates.MENU;
    public Team CurrentTeam;

    public PlayerStates CurrentPlayerState;

    public bool InAnimation;

    /// <summary>
    /// Percentage from 1 to 100 written by GetSuccess and read by TrySuccess.
    /// </summary>
    public int LastComputedSuccess;
    /// <summary>
    /// Only overwritten when GetSuccess finds a blocker, so otherwise it keeps the last value.
    /// </summary>
    public Player BlockingPlayer;
    /// <summary>
    /// The state to restore when SetBusy(false) is called.
    /// </summary>
    public PlayerStates SavedState;

    public void BeginMove(Pos2d pos) {
        GameController.Instance.ClearTiles();
        // Works out the route for the current player, then has its on-screen object, looked up by
        // player, walk it.
        var path = PathfindingHelpers.GetPathToMove(this, GetCurrentPlayer(), pos);
        GameController.Instance.BufflesInPlay[GetCurrentPlayer()].StartMoving(path);
    }

    public void BeginPass(Pos2d pos) {
        GameController.Instance.ClearTiles();
        GameController.Instance.ClearMarkers();
        GameController.Instance.BufflesInPlay[GetCurrentPlayer()].StartPassing(pos);
    }

    public void BeginShoot(Pos2d pos) {
        GameController.Instance.ClearTiles();
        GameController.Instance.ClearMarkers();
        GameController.Instance.BufflesInPlay[GetCurrentPlayer()].StartShooting(pos);
    }

    public void BeginTackle(Pos2d pos) {
        GameController.Instance.ClearTiles();
        GameController.Instance.ClearMarkers();
        GameController.Instance.BufflesInPlay[GetCurrentPlayer()].StartTackling(pos);
    }
    
    /// <summary>
    /// On success the current player becomes PlayerInPosession; BallInPosession is left as it was.
    /// </summary>
    public bool ResolveTackle() {
        bool success = TrySuccess();
        if (success) {
            PlayerInPosession = GetCurrentPlayer();
            GameController.Instance.UI.ShowSucceded();
        } else {
            GameController.Instance.UI.ShowFailed();
        }
        return success;
    }

    /// <summary>
    /// Unlike pass and tackle, this shows no success or failure message.
    /// </summary>
    public bool ResolveShot() {
        return TrySuccess();
    }

    public bool ResolvePass() {
        bool success = TrySuccess();
        if (success) {
            GameController.Instance.UI.ShowSucceded();
        } else {
            GameController.Instance.UI.ShowFailed();
        }
        return success;
    }

    /// <summary>
    /// Moves the base chance by 5% for each point of difference, for example action 7 against
    /// stopper 5 with base 0.5 gives 0.6. No clamping is done here.
    /// </summary>
    public float CompareStats(int action, int stopper, float basic) {
        int difference = action - stopper;
        basic += 0.05f * difference;
        return basic;
    }

    /// <summary>
    /// Collects enemies covering any square of the path, without duplicates, then computes a
    /// percentage that depends on CurrentPlayerState, stores it in LastComputedSuccess and returns
    /// it.
    /// </summary>
    public int GetSuccess(List<Pos2d> path) {
        Player actor = GetCurrentPlayer();
        // gather all enemy players that impact in our path
        List<Player> blockingPlayers = new List<Player>();
        foreach (Pos2d path_pos in path) {
            Player blocker = PathfindingHelpers.GetPlayerCoveringPosition(this, path_pos);
            if (blocker != null) {
                if (blocker.CurrentTeam != actor.CurrentTeam) {
                    // make sure we aren't already adding this blocker
                    if (!blockingPlayers.Contains(blocker)) {
                        blockingPlayers.Add(blocker);
                    }
                }
            }
        }

        bool hasBlocker = false;
        if (blockingPlayers.Count > 0) {
            BlockingPlayer = blockingPlayers[0];
            hasBlocker = true;
        }


        // Each blocker multiplies the chance, for example Passing 6 against Interception 4 and 8
        // gives 0.6 × 0.4 = 0.24, so 24.
        if (CurrentPlayerState == PlayerStates.PASS) {
            // passing
            if (!hasBlocker) {
                LastComputedSuccess = 100;
            }
            else {
                float success = 1.0f;
                foreach (Player blocker in blockingPlayers) {
                    success *= CompareStats(actor.Passing, blocker.Interception, 0.5f);
                }
                
                // Clamping keeps the result between 10 and 100.
                if (success < 0.1f) {
                    success = 0.1f;
                } else if (success > 1.0f) {
                    success = 1.0f;
                }
                LastComputedSuccess = Mathf.FloorToInt(100.0f * success);
            }
        } else if (CurrentPlayerState == PlayerStates.SHOOT) {
            // shooting
            if (!hasBlocker) {
                LastComputedSuccess = 100;
            }
            else {
                float success = 1.0f;
                foreach (Player blocker in blockingPlayers) {
                    success *= CompareStats(actor.Shooting, blocker.Interception, 0.3f);
                }
                
                if (success < 0.1f) {
                    success = 0.1f;
                } else if (success > 1.0f) {
                    success = 1.0f;
                }
                LastComputedSuccess = Mathf.FloorToInt(100.0f * success);
            }

            // distance bonus
            if (path.Count > 0) {
                Pos2d finalPath = path[path.Count - 1];
                Pos2d attackerPath = new Pos2d(actor.PosX, actor.posZ);
                float distanceFrom = PathfindingHelpers.Distance(finalPath, attackerPath);

                if (distanceFrom < 4) {
                    Instance.LastComputedSuccess += 5;
                }
                if (distanceFrom < 3) {
                    Instance.LastComputedSuccess += 10;
                }
                if (distanceFrom < 2) {
                    Instance.LastComputedSuccess += 15;
                }
                if (distanceFrom <= 1) {
                    Instance.LastComputedSuccess += 25;
                }
            }
            else {
                Instance.LastComputedSuccess += 25; // bc you are one box away
            }

            // Caps the total once the distance bonus is added.
            if (Instance.LastComputedSuccess > 100) {
                Instance.LastComputedSuccess = 100;
            }
        } else if (CurrentPlayerState == PlayerStates.TACKLE) {
            // tackling
            Player otherPlayer = PlayerInPosession;
            float success = 1.0f;
            success *= CompareStats(actor.Tackling, otherPlayer.Control, 0.6f);

            if (success < 0.1f) {
                    success = 0.1f;
                } else if (success > 1.0f) {
                    success = 1.0f;
                }
                LastComputedSuccess = Mathf.FloorToInt(100.0f * success);
        } else {
            // NONE, MOVE and BUSY get a 1% chance.
            LastComputedSuccess = 1;
        }


        return LastComputedSuccess;
    }

    public bool TrySuccess() {

        // The integer Random.Range excludes its upper bound, so the roll is 1 to 100. A chance of
        // 100 always succeeds, and a chance of 1 succeeds once in a hundred rolls.
        int roll_result = Random.Range(0, 100) + 1;
        
        return roll_result <= LastComputedSuccess;
    }


    public void HoverTile(TileBehaviour tile) {
        // Only the targeted actions show a path preview and odds; moving shows nothing.
        if (CurrentPlayerState == PlayerStates.PASS || CurrentPlayerState == PlayerStates.SHOOT || CurrentPlayerState == PlayerStates.TACKLE) {
            Player actor = GetCurrentPlayer();
            // spawn the markers in the
            GameController.Instance.ClearMarkers();
            var path = PathfindingHelpers.GetBallPath(new Pos2d(actor.PosX, actor.posZ), tile.TilePosition);
            GameController.Instance.DeployPathMarkers(path);
            int computedSuccess = GetSuccess(path);
            GameController.Instance.UI.ShowSuccess(computedSuccess);
        }
    }

    public void LeaveTile(TileBehaviour tile) {
        if (CurrentPlayerState == PlayerStates.PASS || CurrentPlayerState == PlayerStates.SHOOT || CurrentPlayerState == PlayerStates.TACKLE) {
            GameController.Instance.ClearMarkers();
            GameController.Instance.UI.HideSuccess();
        }
        
    }

    /// <summary>
    /// NONE and BUSY fall through, so a click does nothing while an action is playing.
    /// </summary>
    public void ChoseTile(TileBehaviour tile) {
        Pos2d newPos = tile.TilePosition;
        if (CurrentPlayerState == PlayerStates.MOVE) {
            BeginMove(newPos);
        } else if (CurrentPlayerState == PlayerStates.PASS) {
            GameController.Instance.UI.HideSuccess();
            BeginPass(newPos);
            GameController.Instance.ClearMarkers();
        } else if (CurrentPlayerState == PlayerStates.SHOOT) {
            BeginShoot(newPos);
            GameController.Instance.ClearMarkers();
            GameController.Instance.UI.HideSuccess();
        } else if (CurrentPlayerState == PlayerStates.TACKLE) {
            BeginTackle(newPos);
            GameController.Instance.ClearMarkers();
            GameController.Instance.UI.HideSuccess();
        }
    }

    /// <summary>
    /// Calls must alternate: two true calls in a row would save BUSY itself and make restoring
    /// impossible.
    /// </summary>
    public void SetBusy(bool busy) {
        if (busy) {
            SavedState = CurrentPlayerState;
            CurrentPlayerState = PlayerStates.BUSY;
        } else {
            CurrentPlayerState = SavedState;
        }
    }

    public void StartShoot() {
        CurrentPlayerState = PlayerStates.SHOOT;
        GameController.Instance.ClearTiles();
        GameController.Instance.ClearMarkers();
        Player actor = GetCurrentPlayer();
        List<Pos2d> validMoves = PathfindingHelpers.GetShootTargets(this, actor);
        GameController.Instance.DeployTiles(validMoves);
    }

    public void StartTackle() {
        CurrentPlayerState = PlayerStates.TACKLE;
        GameController.Instance.ClearTiles();
        GameController.Instance.ClearMarkers();
        Player actor = GetCurrentPlayer();
        List<Pos2d> validMoves = PathfindingHelpers.GetTackleTargets(this, actor);
        GameController.Instance.DeployTiles(validMoves);
    }

    public void StartPass() {
        CurrentPlayerState = PlayerStates.PASS;
        GameController.Instance.ClearTiles();
        GameController.Instance.ClearMarkers();
        Player actor = GetCurrentPlayer();
        List<Pos2d> validMoves = PathfindingHelpers.GetPassTargets(this, actor);
        GameController.Instance.DeployTiles(validMoves);
    }

    public void StartMove() {
        CurrentPlayerState = PlayerStates.MOVE;
        GameController.Instance.ClearTiles();
        GameController.Instance.ClearMarkers();
        Player actor = GetCurrentPlayer();
        // Moves are limited by the player's Speed and use the team Id to tell friendly squares
        // from enemy ones.
        List<Pos2d> validMoves = PathfindingHelpers.GetViableMoves(this, actor.PosX, actor.posZ, actor.Speed, actor.CurrentTeam.Id);
        GameController.Instance.DeployTiles(validMoves);
    }

    /// <summary>
    /// Ends the turn as soon as any player has acted; otherwise it ends only when no player is left
    /// unmoved. An empty team counts as over.
    /// </summary>
    public bool IsTurnOver() {
        int count = 0;
        foreach (Player player in CurrentTeam.Players) {
            if (player.HasActed) {
                return true;
            }
            if (!player.HasMoved) {
                count++;
            }
        }
        return count == 0;
    }

    public Player GetCurrentPlayer() {
        return CurrentTeam.Players[CurrentPlayerIndex];
    }

    public void PreviousPlayer() {
        GameController.Instance.ClearTiles();
        CurrentPlayerState = PlayerStates.NONE;
        // Wraps backwards, for example index 0 in a five-player team goes to 4.
        CurrentPlayerIndex--;
        if (CurrentPlayerIndex < 0) {
            CurrentPlayerIndex = CurrentPlayerIndex + CurrentTeam.Players.Count;
        }
    }

    public void NextPlayer() {
        GameController.Instance.ClearTiles();
        CurrentPlayerState = PlayerStates.NONE;
        // Wraps forwards, for example index 4 of 5 goes back to 0.
        CurrentPlayerIndex = (CurrentPlayerIndex + 1) % CurrentTeam.Players.Count;
    }

    public void EndTurn() {
        GameController.Instance.ClearTiles();
        if (CurrentTeam == HomeTeam) {
            CurrentTeam = AwayTeam;
            CurrentPlayState = PlayStates.AWAYTURN;
        } else {
            CurrentTeam = HomeTeam;
            CurrentPlayState = PlayStates.HOMETURN;
        }
        CurrentPlayerIndex = 0;
        // Only the team taking over is reset, so the other team's flags stay as they were until
        // its own turn.
        foreach (Player player in CurrentTeam.Players) {
            player.HasMoved = false;
            player.HasActed = false;
        }
    }

    /// <summary>
    /// Setup confirmation and both game modes go through the same StartGame.
    /// </summary>
    public void ConfirmSetup() {
        StartGame();
    }

    public void StartTwoplayer() {
        StartGame();
    }

    public void StartSingleplayer() {
        StartGame();
    }

    /// <summary>
    /// The home team always starts, with its first player selected.
    /// </summary>
    public void StartGame() {
        CurrentPlayState = PlayStates.HOMETURN;
        CurrentTeam = HomeTeam;
        CurrentPlayerIndex = 0;
    }

    public void SetBallToPosition(int x, int z) {
        // Puts the ball loose on the pitch and clears any holder.
        BallPosition = new Pos2d(x, z);
        BallInPosession = false;
        PlayerInPosession = null;
    }

    public void SetBallToPlayer(Player p) {
        // BallPosition is not updated here, so it keeps the last loose position.
        BallInPosession = true;
        PlayerInPosession = p;
    }

    /// <summary>
    /// Static, so ids keep counting across every use, starting from 0.
    /// </summary>
    public static int NextPlayerId = 0;

    public int GetPlayerId() {
        return NextPlayerId++;
    }

    public void Update() {}
}
