using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The pitch rules the actions rest on: who stands where, the cells a player can move to, and the
/// targets and ball paths of passes, shots and tackles.
/// </summary>
public static class PathfindingHelpers
{
    public static Player GetPlayerAtPosition(GameState state, Pos2d pos) {
        foreach (Team team in new Team[] {state.HomeTeam, state.AwayTeam}) {
            foreach (Player player in team.Players) {
                if (player.PosX == pos.X && player.posZ == pos.Z) {
                    return player;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// The model's yaw: NORTH (+z) is 0 and EAST (+x) is 90.
    /// </summary>
    public static float FacingToDegrees(Facing facing) {
        switch (facing) {
            case Facing.NORTH_EAST: return 45;
            case Facing.EAST: return 90;
            case Facing.SOUTH_EAST: return 135;
            case Facing.SOUTH: return 180;
            case Facing.SOUTH_WEST: return 225;
            case Facing.WEST: return 270;
            case Facing.NORTH_WEST: return 315;
            default: return 0;
        }
    }

    public static float Distance(Pos2d from, Pos2d to) {
        int dx = to.X - from.X;
        int dz = to.Z - from.Z;
        return (float)System.Math.Sqrt(dx * dx + dz * dz);
    }

    /// <summary>
    /// The cells the ball crosses on the straight line, one cell a step, without the start and
    /// ending on the target.
    /// </summary>
    public static List<Pos2d> GetBallPath(Pos2d from, Pos2d to) {
        List<Pos2d> path = new List<Pos2d>();
        int steps = System.Math.Max(System.Math.Abs(to.X - from.X), System.Math.Abs(to.Z - from.Z));
        for (int i = 1; i <= steps; i++) {
            int x = from.X + Mathf.FloorToInt((to.X - from.X) * i / (float)steps + 0.5f);
            int z = from.Z + Mathf.FloorToInt((to.Z - from.Z) * i / (float)steps + 0.5f);
            path.Add(new Pos2d(x, z));
        }
        return path;
    }

    /// <summary>
    /// The player on the cell, else one on one of its eight neighbours, else null.
    /// </summary>
    public static Player GetPlayerCoveringPosition(GameState state, Pos2d pos) {
        Player player = GetPlayerAtPosition(state, pos);
        for (int i = 0; i < 8 && player == null; i++) {
            player = GetPlayerAtPosition(state, new Pos2d(pos.X + GameState.AdjacencyX[i], pos.Z + GameState.AdjacencyZ[i]));
        }
        return player;
    }

    /// <summary>
    /// Every free cell the player at (x, z) can reach within speed, other than his own.
    /// </summary>
    public static List<Pos2d> GetViableMoves(GameState state, int x, int z, int speed, int teamId) {
        Dictionary<Pos2d, float> costs = new Dictionary<Pos2d, float>();
        FindMoves(state, x, z, speed, teamId, costs);
        List<Pos2d> moves = new List<Pos2d>();
        foreach (Pos2d pos in costs.Keys) {
            // teammates can be crossed but not stopped on, and the start holds the player himself
            if (GetPlayerAtPosition(state, pos) == null) {
                moves.Add(pos);
            }
        }
        return moves;
    }

    /// <summary>
    /// The cheapest way to the target, without the start; empty when the target can't be reached.
    /// </summary>
    public static List<Pos2d> GetPathToMove(GameState state, Player player, Pos2d target) {
        Dictionary<Pos2d, Pos2d> previous = FindMoves(state, player.PosX, player.posZ, player.Speed, player.CurrentTeam.Id, new Dictionary<Pos2d, float>());
        List<Pos2d> path = new List<Pos2d>();
        for (Pos2d pos = target; previous.ContainsKey(pos); pos = previous[pos]) {
            path.Insert(0, new Pos2d(pos.X, pos.Z, PosPurpose.MOVE));
        }
        return path;
    }

    /// <summary>
    /// Cheapest-first search from (x, z): a straight step costs 1 and a diagonal one
    /// MOVE_COST_DIAGONAL. Fills costs with every reachable cell and returns the cell each was
    /// reached from. Cells of another side's players can't be entered.
    /// </summary>
    private static Dictionary<Pos2d, Pos2d> FindMoves(GameState state, int x, int z, int speed, int teamId, Dictionary<Pos2d, float> costs) {
        Dictionary<Pos2d, Pos2d> previous = new Dictionary<Pos2d, Pos2d>();
        List<Pos2d> open = new List<Pos2d>();
        open.Add(new Pos2d(x, z, PosPurpose.MOVE));
        costs[open[0]] = 0;
        while (open.Count > 0) {
            Pos2d current = open[0];
            foreach (Pos2d pos in open) {
                if (costs[pos] < costs[current]) {
                    current = pos;
                }
            }
            open.Remove(current);

            for (int i = 0; i < 8; i++) {
                Pos2d next = new Pos2d(current.X + GameState.AdjacencyX[i], current.Z + GameState.AdjacencyZ[i], PosPurpose.MOVE);
                bool diagonal = GameState.AdjacencyX[i] != 0 && GameState.AdjacencyZ[i] != 0;
                float cost = costs[current] + (diagonal ? GameState.MOVE_COST_DIAGONAL : 1);
                if (next.X < 0 || next.X >= GameState.PITCH_LENGTH || next.Z < 0 || next.Z >= GameState.PITCH_WIDTH || cost > speed) {
                    continue;
                }
                Player standing = GetPlayerAtPosition(state, next);
                if (standing != null && standing.CurrentTeam.Id != teamId) {
                    continue;
                }
                if (!costs.ContainsKey(next) || cost < costs[next]) {
                    costs[next] = cost;
                    previous[next] = current;
                    if (!open.Contains(next)) {
                        open.Add(next);
                    }
                }
            }
        }
        return previous;
    }

    public static List<Pos2d> GetPassTargets(GameState state, Player player) {
        List<Pos2d> targets = new List<Pos2d>();
        foreach (Player mate in player.CurrentTeam.Players) {
            if (mate != player) {
                targets.Add(new Pos2d(mate.PosX, mate.posZ, PosPurpose.PASS));
            }
        }
        return targets;
    }

    /// <summary>
    /// The goal mouth one cell past the end line the player's side attacks: home attacks +x.
    /// </summary>
    public static List<Pos2d> GetShootTargets(GameState state, Player player) {
        int x = player.CurrentTeam == state.HomeTeam ? GameState.PITCH_LENGTH : -1;
        List<Pos2d> targets = new List<Pos2d>();
        for (int z = GameState.PITCH_WIDTH / 4; z < 3 * GameState.PITCH_WIDTH / 4; z++) {
            targets.Add(new Pos2d(x, z, PosPurpose.SHOOT));
        }
        return targets;
    }

    /// <summary>
    /// True when a player of the other side holds the ball on one of the eight cells around him.
    /// </summary>
    public static bool CanTackleFromHere(GameState state, Player player) {
        Player carrier = state.PlayerInPosession;
        if (!state.BallInPosession || carrier == null || carrier.CurrentTeam == player.CurrentTeam) {
            return false;
        }
        return System.Math.Abs(carrier.PosX - player.PosX) <= 1 && System.Math.Abs(carrier.posZ - player.posZ) <= 1;
    }

    public static List<Pos2d> GetTackleTargets(GameState state, Player player) {
        List<Pos2d> targets = new List<Pos2d>();
        if (CanTackleFromHere(state, player)) {
            targets.Add(new Pos2d(state.PlayerInPosession.PosX, state.PlayerInPosession.posZ, PosPurpose.TACKLE));
        }
        return targets;
    }
}
