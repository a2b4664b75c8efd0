/*
 * Holds the shared layout constants and the conversions from dungeon grid coordinates to world
 * space. Each node occupies a 10-unit square, and grid (x, y) maps to world (-x*10, yOffset,
 * -y*10). Increasing grid x therefore runs toward world -X, and increasing y toward world -Z.
 * Within a tile, north is world -Z and east is world -X, and the edge offsets, inside offsets and
 * path helpers all follow that convention. Fixed rotations supply quarter and eighth turns about Y
 * and about Z.
 */
using NUtility.Shared;
using ThePit.Logic;
using ThePit.Logic.Dungeons;
using UnityEngine;

public static class DungeonMath {

    public const int MAP_SIZE = 16;

    /// <summary>
    /// TILE_SIZE_HALF reaches a tile's border from its center. TILE_SIZE_THIRD, about 3.33, reaches
    /// a point still inside the tile and is used for path ends.
    /// </summary>
    public const float TILE_SIZE = 10;
    public const float TILE_SIZE_HALF = TILE_SIZE / 2;
    public const float TILE_SIZE_THIRD = TILE_SIZE / 3;

    /// <summary>
    /// Heights passed as yOffset: portals and squads sit 0.08 above node tiles, and path guard
    /// icons sit 0.1 above them.
    /// </summary>
    public const float Y_OFFSET_NODES = 0;
    public const float Y_OFFSET_PORTALS = 0.08f;
    public const float Y_OFFSET_SQUADS = 0.08f;
    public const float Y_OFFSET_PATH_GUARD_ICON = 0.1f;

    /// <summary>
    /// Offsets from a tile center to the midpoint of each side or to each corner. For example,
    /// NodeEdgeNW is (5, 0, -5), since west is +X and north is -Z.
    /// </summary>
    public static readonly Vector3 NodeEdgeNW = new Vector3(TILE_SIZE_HALF, 0, -TILE_SIZE_HALF);
    public static readonly Vector3 NodeEdgeNE = new Vector3(-TILE_SIZE_HALF, 0, -TILE_SIZE_HALF);
    public static readonly Vector3 NodeEdgeSW = new Vector3(TILE_SIZE_HALF, 0, TILE_SIZE_HALF);
    public static readonly Vector3 NodeEdgeSE = new Vector3(-TILE_SIZE_HALF, 0, TILE_SIZE_HALF);
    public static readonly Vector3 NodeEdgeN = new Vector3(0, 0, -TILE_SIZE_HALF);
    public static readonly Vector3 NodeEdgeS = new Vector3(0, 0, TILE_SIZE_HALF);
    public static readonly Vector3 NodeEdgeE = new Vector3(-TILE_SIZE_HALF, 0, 0);
    public static readonly Vector3 NodeEdgeW = new Vector3(TILE_SIZE_HALF, 0, 0);

    /// <summary>
    /// Same directions as the edge offsets but only a third of a tile out, so they stay inside the
    /// tile.
    /// </summary>
    public static readonly Vector3 NodeInsideNW = new Vector3(TILE_SIZE_THIRD, 0, -TILE_SIZE_THIRD);
    public static readonly Vector3 NodeInsideNE = new Vector3(-TILE_SIZE_THIRD, 0, -TILE_SIZE_THIRD);
    public static readonly Vector3 NodeInsideSW = new Vector3(TILE_SIZE_THIRD, 0, TILE_SIZE_THIRD);
    public static readonly Vector3 NodeInsideSE = new Vector3(-TILE_SIZE_THIRD, 0, TILE_SIZE_THIRD);
    public static readonly Vector3 NodeInsideN = new Vector3(0, 0, -TILE_SIZE_THIRD);
    public static readonly Vector3 NodeInsideS = new Vector3(0, 0, TILE_SIZE_THIRD);
    public static readonly Vector3 NodeInsideE = new Vector3(-TILE_SIZE_THIRD, 0, 0);
    public static readonly Vector3 NodeInsideW = new Vector3(TILE_SIZE_THIRD, 0, 0);

    public static readonly Quaternion Rotation0 = Quaternion.Euler(0, 0, 0);
    public static readonly Quaternion Rotation45 = Quaternion.Euler(0, 45, 0);
    public static readonly Quaternion Rotation90 = Quaternion.Euler(0, 90, 0);
    public static readonly Quaternion Rotation135 = Quaternion.Euler(0, 135, 0);
    public static readonly Quaternion Rotation180 = Quaternion.Euler(0, 180, 0);
    public static readonly Quaternion Rotation225 = Quaternion.Euler(0, 225, 0);
    public static readonly Quaternion Rotation270 = Quaternion.Euler(0, 270, 0);
    public static readonly Quaternion Rotation315 = Quaternion.Euler(0, 315, 0);

    /// <summary>
    /// Same angles as the Rotation set, but about the Z axis instead of Y.
    /// </summary>
    public static readonly Quaternion ZRotation0 = Quaternion.Euler(0, 0, 0);
    public static readonly Quaternion ZRotation45 = Quaternion.Euler(0, 0, 45);
    public static readonly Quaternion ZRotation90 = Quaternion.Euler(0, 0, 90);
    public static readonly Quaternion ZRotation135 = Quaternion.Euler(0, 0, 135);
    public static readonly Quaternion ZRotation180 = Quaternion.Euler(0, 0, 180);
    public static readonly Quaternion ZRotation225 = Quaternion.Euler(0, 0, 225);
    public static readonly Quaternion ZRotation270 = Quaternion.Euler(0, 0, 270);
    public static readonly Quaternion ZRotation315 = Quaternion.Euler(0, 0, 315);

    /// <summary>
    /// Allocated with 28 entries, all Vector3.zero here; nothing in this class writes them.
    /// </summary>
    public static readonly Vector3[] SquadPositions = new Vector3[28];

    /// <summary>
    /// Picks one of four Y rotations. A null rng falls back to the shared RNG.R, so passing an
    /// SbRandom keeps the draw off the shared generator. A result of 0, or anything outside 1 to 3,
    /// takes the default branch and returns Rotation0.
    /// </summary>
    public static Quaternion RandomQuadRotation(SbRandom rng = null) {
        switch (rng == null ? RNG.R.Next(4) : rng.Next(4)) {
            default: return Rotation0;
            case 1: return Rotation90;
            case 2: return Rotation180;
            case 3: return Rotation270;
        }
    }

    public static Vector3 GetNodePosition(DungeonNode node, float yOffset) {
        return GetNodePosition(node.X, node.Y, yOffset);
    }

    /// <summary>
    /// Node (3, 2) with yOffset 0.08 gives (-30, 0.08, -20).
    /// </summary>
    public static Vector3 GetNodePosition(float nodeX, float nodeY, float yOffset) {
        return new Vector3(-nodeX * TILE_SIZE, yOffset, -nodeY * TILE_SIZE);
    }

    /// <summary>
    /// Returns the midpoint of the tile edge facing dir, where a path to that neighbor crosses. For
    /// node (3, 2) heading N this gives (-30, y, -25). Only the four cardinal directions are
    /// accepted; diagonals throw EnumValueException.
    /// </summary>
    public static Vector3 GetPathPosition(float nodeX, float nodeY, float yOffset, Direction dir) {
        switch (dir) {
            default: throw new EnumValueException();
            case Direction.N: return new Vector3(-nodeX * TILE_SIZE, yOffset, -nodeY * TILE_SIZE - TILE_SIZE_HALF);
            case Direction.S: return new Vector3(-nodeX * TILE_SIZE, yOffset, -nodeY * TILE_SIZE + TILE_SIZE_HALF);
            case Direction.E: return new Vector3(-nodeX * TILE_SIZE - TILE_SIZE_HALF, yOffset, -nodeY * TILE_SIZE);
            case Direction.W: return new Vector3(-nodeX * TILE_SIZE + TILE_SIZE_HALF, yOffset, -nodeY * TILE_SIZE);
        }
    }

    /// <summary>
    /// Like GetPathPosition, but a third of a tile from the center, so it stops short of the edge.
    /// Node (3, 2) heading N gives about (-30, y, -23.33). Diagonals throw.
    /// </summary>
    public static Vector3 GetPathEndPosition(DungeonNode node, float yOffset, Direction dir) {
        switch (dir) {
            default: throw new EnumValueException();
            case Direction.N: return new Vector3(-node.X * TILE_SIZE, yOffset, -node.Y * TILE_SIZE - TILE_SIZE_THIRD);
            case Direction.S: return new Vector3(-node.X * TILE_SIZE, yOffset, -node.Y * TILE_SIZE + TILE_SIZE_THIRD);
            case Direction.E: return new Vector3(-node.X * TILE_SIZE - TILE_SIZE_THIRD, yOffset, -node.Y * TILE_SIZE);
            case Direction.W: return new Vector3(-node.X * TILE_SIZE + TILE_SIZE_THIRD, yOffset, -node.Y * TILE_SIZE);
        }
    }

    /// <summary>
    /// Accepts all eight compass directions and returns a relative offset, which must be added to a
    /// node position. Any other Direction value throws.
    /// </summary>
    public static Vector3 GetNodeEdge(Direction dir) {
        switch (dir) {
            default: throw new EnumValueException();
            case Direction.NW: return NodeEdgeNW;
            case Direction.NE: return NodeEdgeNE;
            case Direction.SW: return NodeEdgeSW;
            case Direction.SE: return NodeEdgeSE;
            case Direction.N: return NodeEdgeN;
            case Direction.S: return NodeEdgeS;
            case Direction.E: return NodeEdgeE;
            case Direction.W: return NodeEdgeW;
        }
    }
}
