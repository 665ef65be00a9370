/*
 * Defines a serializable grid square that also carries a purpose, a score and a danger value.
 * Equality and hashing use only X and Z, so squares with different purpose or score count as the
 * same key.
 */
using UnityEngine;

public enum PosPurpose {
    MOVE,
    PASS,
    TACKLE,
    SHOOT,
    POSITION
}

[System.Serializable]
public struct Pos2d
{
    public PosPurpose Purpose;
    public int X;
    public int Z;
    /// <summary>
    /// A float, though the constructors accept only int scores.
    /// </summary>
    public float Score;
    public int Danger;

    public Pos2d(int x, int z) {
        X = x;
        Z = z;
        Danger = 0;
        Score = 0;
        Purpose = PosPurpose.POSITION;
    }

    public Pos2d(int x, int z, PosPurpose purp) {
        this.X = x;
        this.Z = z;
        Danger = 0;
        Score = 0;
        Purpose = purp;
    }

    public Pos2d(int x, int z, PosPurpose purp, int score) {
        Score = score;
        this.X = x;
        this.Z = z;
        Danger = 0;
        Purpose = purp;
    }

    public Pos2d(int x, int z, PosPurpose purp, int score, int danger) {
        Danger = danger;
        Score = score;
        this.X = x;
        this.Z = z;
        Purpose = purp;
    }

    public override bool Equals(object obj) {
        Pos2d toCompare = (Pos2d)obj;
        return this.X == toCompare.X && this.Z == toCompare.Z;
    }

    public override int GetHashCode() {
        // Row-major index, for example (3, 2) gives 12 × 2 + 3 = 27; it is unique while X stays
        // within the 12-square pitch length.
        return GameState.PITCH_LENGTH * this.Z + this.X;
    }
}
