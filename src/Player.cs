/// <summary>
/// Defines the eight directions a player can face, plus a player record. The record holds the
/// player's team, stats, grid square and per-turn flags, which GameState reads and changes.
/// </summary>
public enum Facing {
    NORTH,
    SOUTH,
    EAST,
    WEST,
    NORTH_EAST,
    NORTH_WEST,
    SOUTH_EAST,
    SOUTH_WEST
}

public class Player
{
    public int Id;

    public Team CurrentTeam;

    public string Name;

    // The stats for the player
    public int Speed;
    public int Shooting;
    public int Dribbling;
    public int Control;
    public int Passing;
    public int Tackling;
    public int Interception;

    // Position variables
    public int PosX;
    public int posZ;
    public Facing CurrentFacing;

    // For the turn stuff
    public bool HasMoved;
    public bool HasActed;
    public bool IsMoving;
    public bool IsActing;

    /// <summary>
    /// Only HasMoved is cleared; HasActed is left as it was.
    /// </summary>
    public void ResetTurn() {
        HasMoved = false;
    }


}
