using NUtility.Shared;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Dungeons;
using UnityEngine;

/// <summary>
/// Describes a set of GameObjects associated with the map, weather, and edges present at a NodeDescription
/// </summary>
[System.Serializable]
public class DungeonNodeBuilderByWeather
{
    // Indicates a node with no weather
    public DungeonNodeBuilder Default = new DungeonNodeBuilder();
    // Indicates a node where the player can encounter cold
    public DungeonNodeBuilder Cold = new DungeonNodeBuilder();
    // Indicates a node where the player can encounter wet
    public DungeonNodeBuilder Wet = new DungeonNodeBuilder();
    // Indicates a node where the player can encounter a battle
    public DungeonNodeBuilder Battle = new DungeonNodeBuilder();

    /// <summary>
    /// Returns the builder that matches the given weather
    /// </summary>
    public DungeonNodeBuilder Get(MapWeather weather)
    {
        switch (weather)
        {
        case MapWeather.Battle: return Battle;
        case MapWeather.Cold: return Cold;
        case MapWeather.Wet: return Wet;
        }
        // Any weather other than Battle, Cold or Wet uses Default.
        return Default;
    }
}

/// <summary>
/// Describes a set of GameObjects that will be used for the paths going in to and out of the portal art. These paths are
/// designed to be rejoined in an endless loop so the snap together nicely so long as the player remains aligned in the
/// same way as the base image.
/// </summary>
[System.Serializable]
public class DungeonMovePathPrefabs
{
    // path from west side to south side
    public GameObject PathWestToSouth;
    // path from east side to south side
    public GameObject PathEastToSouth;
    // path from north side to south side
    public GameObject PathNorthToSouth;
    // path from west side to north side
    public GameObject PathWestToNorth;
    // path from east side to north side
    public GameObject PathEastToNorth;
    // path from south side to north side
    public GameObject PathSouthToNorth;
    // path from north side to west side
    public GameObject PathNorthToWest;
    // path from east side to west side
    public GameObject PathEastToWest;
    // path from south side to west side
    public GameObject PathSouthToWest;
    // path from north side to east side
    public GameObject PathNorthToEast;
    // path from west side to east side
    public GameObject PathWestToEast;
    // path from south side to east side
    public GameObject PathSouthToEast;
    // path from north side to unreclaimed part of the world
    public GameObject StartNorth;
    // path from south side to unreclaimed part of the world
    public GameObject StartSouth;
    // path from east side to unreclaimed part of the world
    public GameObject StartEast;
    // path from west side to unreclaimed part of the world
    public GameObject StartWest;
    // path that leads from the unreclaimed part of the world to the center of the artpiece.
    public GameObject PathEnd;

    /// <summary>
    /// Returns the GameObject to use that goes from 'start' direction to the 'end' direction
    /// </summary>
    public GameObject GetPath(Direction start, Direction end)
    {
        switch (start)
        {
        case Direction.N:
            {
                switch (end)
                {
                case Direction.S: return PathNorthToSouth;
                case Direction.E: return PathNorthToEast;
                case Direction.W: return PathNorthToWest;
                }
                break;
            }
        case Direction.S:
            {
                switch (end)
                {
                case Direction.N: return PathSouthToNorth;
                case Direction.E: return PathSouthToEast;
                case Direction.W: return PathSouthToWest;
                }
                break;
            }
        case Direction.E:
            {
                switch (end)
                {
                case Direction.N: return PathEastToNorth;
                case Direction.S: return PathEastToSouth;
                case Direction.W: return PathEastToWest;
                }
                break;
            }
        case Direction.W:
            {
                switch (end)
                {
                case Direction.N: return PathWestToNorth;
                case Direction.S: return PathWestToSouth;
                case Direction.E: return PathWestToEast;
                }
                break;
            }
        }
        // This returns null when start equals end or when either direction is not one of N, S, E
        // or W.
        return null;
    }

    /// <summary>
    /// Returns the variant of start path to use for Direction 'dir'
    /// </summary>
    public GameObject GetStart(Direction dir)
    {
        switch (dir)
        {
        case Direction.N: return StartNorth;
        case Direction.S: return StartSouth;
        case Direction.E: return StartEast;
        case Direction.W: return StartWest;
        }
        // This returns null for any direction other than the four sides.
        return null;
    }

}

/// <summary>
/// Describes the one grid node's art along with its surrounding edges.
/// </summary>
[System.Serializable]
public class DungeonNodeBuilder
{
    // Collection instantiated to represent the (middle of the tile), should provide the appropriate sides
    public GameObject[] Grounds;
    // Collection instantiated as props at the corners of the tile
    public GameObject[] CornerWallProps;
    // Collection instantiated for edges lacking a neighbor (not part of the maze)
    public GameObject[] EdgeWallProps;
    // Collection instantiated at the corners of the tile
    public GameObject[] CornerWalls;
    // Collection instantiated for edges lacking a neighbor (not part of the maze)
    public GameObject[] EdgeWalls;
    // Collection instantiated only if this node is scenery, this ignores all above collections
    public GameObject[] SceneryOverride;
    // Collection instantiated (in addition to the above collections always)
    public GameObject[] EffectPrefabs;
    // Collection instantiated for tiles that have is a path of the maze that is at a dead end; ground already at 0,0
    public GameObject[] PathGroundOverride_DeadEnd;
    // Collection instantiated for tiles that have a path on three edges; ground already at 0,0
    public GameObject[] PathGroundOverride_Tee;
    // Collection instantiated for tiles that have a path that goes straight through (N & S or E & W)
    public GameObject[] PathGroundOverride_Straight;
    // Collection instantiated for tiles that have a crossroads of paths
    public GameObject[] PathGroundOverride_Cross;
    // Collection instantiated for tiles that have a path that goes N or S and one other edge; ground at 0,0; then rotated
    public GameObject[] PathGroundOverride_Corner;

    /// <summary>
    /// When one of these flags is true, each piece of that kind is left out one time in three. When
    /// it is false, a piece is always attempted.
    /// </summary>
    public bool CanHaveEmptyCorners;
    public bool CanHaveEmptyCornerProps;
    public bool CanHaveEmptyEdgeProps;
    public bool DoNotRotateGround = false;
    public bool DoNotRotateScenery = false;

    /// <summary>
    /// Validates that this builder has the necessary prefabs
    /// </summary>
    public void Validate(MapType map, MapWeather weather)
    {
        if (Grounds == null || Grounds.Length == 0)
        {
            // The map and weather are in the message so the bad builder can be found among the
            // per-weather sets.
            throw new System.Exception("DungeonNodeBuilder: No Grounds Found "+map+":"+weather);
        }

        foreach (GameObject ground in Grounds)
        {
            if (ground == null)
            {
                throw new System.Exception("DungeonNodeBuilder: NULL Ground " + map + ":" + weather);
            }
        }

        // Only Grounds must be non-empty. The other arrays may be empty but must not be null,
        // since foreach over a null array throws before any message is built.
        foreach (GameObject scenery in SceneryOverride)
        {
            if (scenery == null)
            {
                throw new System.Exception("DungeonNodeBuilder: NULL SceneryOverride " + map + ":" + weather);
            }
        }

        foreach (GameObject effectPrefab in EffectPrefabs)
        {
            if (effectPrefab == null)
            {
                throw new System.Exception("DungeonNodeBuilder: NULL EffectPrefab " + map + ":" + weather);
            }
        }

        foreach (GameObject cornerWallProp in CornerWallProps)
        {
            if (cornerWallProp == null)
            {
                throw new System.Exception("DungeonNodeBuilder: NULL CornerWallProp " + map + ":" + weather);
            }
        }

        foreach (GameObject edgeWallProp in EdgeWallProps)
        {
            if (edgeWallProp == null)
            {
                throw new System.Exception("DungeonNodeBuilder: NULL EdgeWallProp " + map + ":" + weather);
            }
        }

        foreach (GameObject cornerWall in CornerWalls)
        {
            if (cornerWall == null)
            {
                throw new System.Exception("DungeonNodeBuilder: NULL CornerWall " + map + ":" + weather);
            }
        }

        foreach (GameObject edgeWall in EdgeWalls)
        {
            if (edgeWall == null)
            {
                throw new System.Exception("DungeonNodeBuilder: NULL EdgeWall " + map + ":" + weather);
            }
        }

        foreach (GameObject path in PathGroundOverride_DeadEnd)
        {
            if (path == null)
            {
                throw new System.Exception("DungeonNodeBuilder: NULL PathGroundOverride_DeadEnd " + map + ":" + weather);
            }
        }

        foreach (GameObject path in PathGroundOverride_Tee)
        {
            if (path == null)
            {
                throw new System.Exception("DungeonNodeBuilder: NULL PathGroundOverride_Tee " + map + ":" + weather);
            }
        }

        foreach (GameObject path in PathGroundOverride_Straight)
        {
            if (path == null)
            {
                throw new System.Exception("DungeonNodeBuilder: NULL PathGroundOverride_Straight " + map + ":" + weather);
            }
        }

        foreach (GameObject path in PathGroundOverride_Cross)
        {
            if (path == null)
            {
                throw new System.Exception("DungeonNodeBuilder: NULL PathGroundOverride_Cross " + map + ":" + weather);
            }
        }

        foreach (GameObject path in PathGroundOverride_Corner)
        {
            if (path == null)
            {
                throw new System.Exception("DungeonNodeBuilder: NULL PathGroundOverride_Corner " + map + ":" + weather);
            }
        }
    }

    /// <summary>
    /// Creates all like specified according to the node paramters and returns the "GameObject" representing the node
    /// Creates whatever scenery if this is scenery. Creates a ground, and an edge for any edges that do not lead to
    /// another part of the maze. Creates corners and props at random.
    /// </summary>
    public void Create(DungeonNode node, out GameObject tile, out GameObject swProp)
    {
        // Use a consistent rng for choosing the variant GameObject
        SbRandom rng = new SbRandom(System.Math.Abs((node.Dungeon.Id + 3) * (node.X + 7) * (node.Y + 163)));

        // Create an empty Tile GameObject
        tile = new GameObject("Node "+node.FullName);

        // Scenery cells skip ground, walls and props, unless SceneryOverride yields nothing, in
        // which case the normal tile is built.
        if (node.IsScenery)
        {
            // If this is scenery, just create the one prefab as the scenery override
            GameObject scenery = CreateVariant(SceneryOverride, rng, "Scenery");
            if (scenery != null)
            {
                // RandomQuadRotation draws from rng only when scenery rotation is allowed.
                Quaternion rot = DoNotRotateScenery ? DungeonMath.Rotation0 : DungeonMath.RandomQuadRotation(rng);
                AddToParent(tile.transform, scenery.transform, Vector3.zero, rot);
                // Scenery has no SW prop, so callers get null here.
                swProp = null;
            }
            else
            {
                // If no scenery, build the default tile
                BuildFullTile(rng, node, tile.transform, out swProp);
            }
        }
        else
        {
            // For all other nodes, build the default tile
            BuildFullTile(rng, node, tile.transform, out swProp);
        }

        // Add any effect prefabs to everything
        foreach (var ep in EffectPrefabs)
        {
            // Effect prefabs are added to every cell, scenery or not, and are not null-checked.
            // Validate is what rejects null entries.
            GameObject inst = Object.Instantiate(ep);
            AddToParent(tile.transform, inst.transform, Vector3.zero, DungeonMath.Rotation0);
        }
    }

    /// <summary>
    /// Creates the tile for a normal (non-scenery) node
    /// </summary>
    private void BuildFullTile(SbRandom rng, DungeonNode node, Transform parent, out GameObject swProp)
    {
        // First add path overrides if this is in the default possibility space (a path of the maze)
        GameObject ground = GetPathGroundOverride(rng, node, parent);

        // If there were no path overrides create a generic ground
        if (ground == null)
        {
            ground = CreateVariant(Grounds, rng, "Ground");
            if (ground == null)
            {
                // An empty object stands in when Grounds yields nothing, so the code below always
                // has a ground to place.
                ground = new GameObject();
            }
            // The rotation draw happens only when DoNotRotateGround is false. Toggling the flag
            // shifts the later draws for the cell.
            AddToParent(parent, ground.transform, Vector3.zero, DoNotRotateGround ? DungeonMath.Rotation0 : DungeonMath.RandomQuadRotation(rng));
        }

        // Each corner relates to edges, so use that to set the angle of the GameObject created for a given corner

        GameObject cornerPropN_NW = (!CanHaveEmptyCornerProps || rng.Next(3) != 0) ? CreateVariant(CornerWallProps, rng, "cornerPropNW") : null;
        // The draws must stay in this order (corner props, corners, edges, edge props) for a cell
        // to rebuild with the same pieces. Adding, removing or reordering a draw changes
        // everything picked after it.
        GameObject cornerPropN_NE = (!CanHaveEmptyCornerProps || rng.Next(3) != 0) ? CreateVariant(CornerWallProps, rng, "cornerPropNE") : null;
        swProp = (!CanHaveEmptyCornerProps || rng.Next(3) != 0) ? CreateVariant(CornerWallProps, rng, "cornerPropSW") : null;
        GameObject cornerPropS_SE = (!CanHaveEmptyCornerProps || rng.Next(3) != 0) ? CreateVariant(CornerWallProps, rng, "cornerPropSE") : null;

        GameObject cornerN_NW = (!CanHaveEmptyCorners || rng.Next(3) != 0) ? CreateVariant(CornerWalls, rng, "cornerNW") : null;
        GameObject cornerN_NE = (!CanHaveEmptyCorners || rng.Next(3) != 0) ? CreateVariant(CornerWalls, rng, "cornerNE") : null;
        GameObject cornerS_SW = (!CanHaveEmptyCorners || rng.Next(3) != 0) ? CreateVariant(CornerWalls, rng, "cornerSW") : null;
        GameObject cornerS_SE = (!CanHaveEmptyCorners || rng.Next(3) != 0) ? CreateVariant(CornerWalls, rng, "cornerSE") : null;

        // Edge walls go only on sides with no maze link, and a linked side draws no number. A
        // missing or empty EdgeWalls array leaves the side with no wall.
        GameObject edgeN_N = (node.N != null) ? null : CreateVariant(EdgeWalls, rng, "edgeN");
        GameObject edgeS_S = (node.S != null) ? null : CreateVariant(EdgeWalls, rng, "edgeS");
        GameObject edgeE_E = (node.E != null) ? null : CreateVariant(EdgeWalls, rng, "edgeE");
        GameObject edgeW_W = (node.W != null) ? null : CreateVariant(EdgeWalls, rng, "edgeW");

        // The || stops early, so no number is drawn when a neighbor link exists or
        // CanHaveEmptyEdgeProps is false. Where it is true, each open edge keeps its prop two
        // times in three (rng.Next(3) == 0 drops it).
        GameObject edgePropN_N = (node.N != null || (CanHaveEmptyEdgeProps && rng.Next(3) == 0)) ? null : CreateVariant(EdgeWallProps, rng, "edgePropN");
        GameObject edgePropS_S = (node.S != null || (CanHaveEmptyEdgeProps && rng.Next(3) == 0)) ? null : CreateVariant(EdgeWallProps, rng, "edgePropS");
        GameObject edgePropE_E = (node.E != null || (CanHaveEmptyEdgeProps && rng.Next(3) == 0)) ? null : CreateVariant(EdgeWallProps, rng, "edgePropE");
        GameObject edgePropW_W = (node.W != null || (CanHaveEmptyEdgeProps && rng.Next(3) == 0)) ? null : CreateVariant(EdgeWallProps, rng, "edgePropW");
        
        // Corner pieces are turned by a quarter per corner going clockwise (NW 0, NE 90, SE 180,
        // SW 270), so one prefab fits all four corners.
        if (cornerPropN_NW != null) AddToParent(parent, cornerPropN_NW.transform, DungeonMath.NodeEdgeNW, DungeonMath.Rotation0);
        if (cornerPropN_NE != null) AddToParent(parent, cornerPropN_NE.transform, DungeonMath.NodeEdgeNE, DungeonMath.Rotation90);
        // The SW prop is placed like the others and also returned to the caller through swProp.
        if (swProp != null) AddToParent(parent, swProp.transform, DungeonMath.NodeEdgeSW, DungeonMath.Rotation270);
        if (cornerPropS_SE != null) AddToParent(parent, cornerPropS_SE.transform, DungeonMath.NodeEdgeSE, DungeonMath.Rotation180);

        if (cornerN_NW != null) AddToParent(parent, cornerN_NW.transform, DungeonMath.NodeEdgeNW, DungeonMath.Rotation0);
        if (cornerN_NE != null) AddToParent(parent, cornerN_NE.transform, DungeonMath.NodeEdgeNE, DungeonMath.Rotation90);
        if (cornerS_SW != null) AddToParent(parent, cornerS_SW.transform, DungeonMath.NodeEdgeSW, DungeonMath.Rotation270);
        if (cornerS_SE != null) AddToParent(parent, cornerS_SE.transform, DungeonMath.NodeEdgeSE, DungeonMath.Rotation180);
        
        // Edge pieces are laid out for the W side at Rotation0. N, E and S get 90, 180 and 270.
        if (edgeN_N != null) AddToParent(parent, edgeN_N.transform, DungeonMath.NodeEdgeN, DungeonMath.Rotation90);
        if (edgeS_S != null) AddToParent(parent, edgeS_S.transform, DungeonMath.NodeEdgeS, DungeonMath.Rotation270);
        if (edgeE_E != null) AddToParent(parent, edgeE_E.transform, DungeonMath.NodeEdgeE, DungeonMath.Rotation180);
        if (edgeW_W != null) AddToParent(parent, edgeW_W.transform, DungeonMath.NodeEdgeW, DungeonMath.Rotation0);
       
        if (edgePropN_N != null) AddToParent(parent, edgePropN_N.transform, DungeonMath.NodeEdgeN, DungeonMath.Rotation90);
        if (edgePropS_S != null) AddToParent(parent, edgePropS_S.transform, DungeonMath.NodeEdgeS, DungeonMath.Rotation270);
        if (edgePropE_E != null) AddToParent(parent, edgePropE_E.transform, DungeonMath.NodeEdgeE, DungeonMath.Rotation180);
        if (edgePropW_W != null) AddToParent(parent, edgePropW_W.transform, DungeonMath.NodeEdgeW, DungeonMath.Rotation0);
    }

    /// <summary>
    /// Creates an override for the ground given what edges the node has to the maze, rotated to match those edges.
    /// </summary>
    private GameObject GetPathGroundOverride(SbRandom rng, DungeonNode node, Transform parent)
    {
        // A side counts as a path side when it links to a neighbor or when there is no grid
        // neighbor at all. So cells on the map border treat that outer side as open.
        bool N = (node.N != null || node.GridNeighborN == null);
        bool S = (node.S != null || node.GridNeighborS == null);
        bool E = (node.E != null || node.GridNeighborE == null);
        bool W = (node.W != null || node.GridNeighborW == null);

        // Nothing to do if not a path of the maze
        if (!N && !S && !E && !W)
        {
            // A null return makes BuildFullTile fall back to a generic ground with its own
            // rotation.
            return null;
        }

        // If there is an edge leading to all four sides then use the 4-way cross
        if (N && S && E && W)
        {
            GameObject cross = CreateVariant(PathGroundOverride_Cross, rng, "GroundCross");
            if (cross != null)
            {
                AddToParent(parent, cross.transform, Vector3.zero, DungeonMath.Rotation0);
            }
            // If PathGroundOverride_Cross is empty this returns null, and the caller then places a
            // Grounds variant instead. The same fallback applies to every override below.
            return cross;
        }

        // If there are edges leading N and S then use a tee or a straight path
        if (N && S)
        {
            // All four sides were handled above, so here exactly one of E or W is set.
            if (E || W)
            {
                GameObject tee = CreateVariant(PathGroundOverride_Tee, rng, E ? "GroundTeeE" : "GroundTeeW");
                if (tee != null)
                {
                    // The tee is laid out open to E, W and S at Rotation0 (see the E&&W case).
                    // Rotation270 turns that into N, S and E, and Rotation90 into N, S and W.
                    AddToParent(parent, tee.transform, Vector3.zero, E ? DungeonMath.Rotation270 : DungeonMath.Rotation90);
                }
                return tee;
            }
            else
            {
                GameObject straight = CreateVariant(PathGroundOverride_Straight, rng, "GroundStraightNS");
                if (straight != null)
                {
                    AddToParent(parent, straight.transform, Vector3.zero, DungeonMath.Rotation0);
                }
                return straight;
            }
        }

        // If there are edges leading E and W then use a tee or a straight path
        if (E && W)
        {
            // N and S together were handled above, so exactly one of them is set here.
            if (N || S)
            {
                GameObject tee = CreateVariant(PathGroundOverride_Tee, rng, N ? "GroundTeeN" : "GroundTeeS");
                if (tee != null)
                {
                    AddToParent(parent, tee.transform, Vector3.zero, N ? DungeonMath.Rotation180 : DungeonMath.Rotation0);
                }
                return tee;
            }
            else
            {
                GameObject straight = CreateVariant(PathGroundOverride_Straight, rng, "GroundStraightEW");
                if (straight != null)
                {
                    AddToParent(parent, straight.transform, Vector3.zero, DungeonMath.Rotation90);
                }
                return straight;
            }
        }

        // If there is an edge leading N or S and one other then use one of the corners
        if (N)
        {
            if (E || W)
            {
                GameObject corner = CreateVariant(PathGroundOverride_Corner, rng, E ? "GroundCornerNE" : "GroundCornerNW");
                if (corner != null)
                {
                    // A corner at Rotation0 joins N and E. Each further 90 steps it on clockwise:
                    // 90 gives SE, 180 gives SW, 270 gives NW.
                    AddToParent(parent, corner.transform, Vector3.zero, E ? DungeonMath.Rotation0 : DungeonMath.Rotation270);
                }
                return corner;
            }
            else
            {
                GameObject deadEnd = CreateVariant(PathGroundOverride_DeadEnd, rng, "GroundEndN");
                if (deadEnd != null)
                {
                    // A dead end at Rotation0 opens to S, so 180 opens it to N, 270 to E and 90 to
                    // W.
                    AddToParent(parent, deadEnd.transform, Vector3.zero, DungeonMath.Rotation180);
                }
                return deadEnd;
            }
        }

        if (S)
        {
            if (E || W)
            {
                GameObject corner = CreateVariant(PathGroundOverride_Corner, rng, E ? "GroundCornerSE" : "GroundCornerSW");
                if (corner != null)
                {
                    AddToParent(parent, corner.transform, Vector3.zero, E ? DungeonMath.Rotation90 : DungeonMath.Rotation180);
                }
                return corner;
            }
            else
            {
                GameObject deadEnd = CreateVariant(PathGroundOverride_DeadEnd, rng, "GroundEndS");
                if (deadEnd != null)
                {
                    AddToParent(parent, deadEnd.transform, Vector3.zero, DungeonMath.Rotation0);
                }
                return deadEnd;
            }
        }
        
        // Otherwise we have a path to somewhere on 1 side only
        if (E)
        {
            GameObject straight = CreateVariant(PathGroundOverride_DeadEnd, rng, "GroundEndE");
            if (straight != null)
            {
                AddToParent(parent, straight.transform, Vector3.zero, DungeonMath.Rotation270);
            }
            return straight;
        }

        {
            GameObject straight = CreateVariant(PathGroundOverride_DeadEnd, rng, "GroundEndW");
            if (straight != null)
            {
                AddToParent(parent, straight.transform, Vector3.zero, DungeonMath.Rotation90);
            }
            return straight;
        }
    }

    /// <summary>
    /// Sets the node as a child with certain reset rotation and position
    /// </summary>
    private static void AddToParent(Transform parent, Transform child, Vector3 position, Quaternion rotation)
    {
        // Passing false keeps the child's local values instead of its world pose. Position and
        // rotation are then set explicitly, so the prefab's own transform is replaced.
        child.SetParent(parent, false);
        child.localPosition = position;
        child.localRotation = rotation;
    }

    /// <summary>
    /// Creates a random variant of a GameObject with a particular name
    /// </summary>
    private static GameObject CreateVariant(GameObject[] ary, SbRandom rng, string name)
    {
        if (ary == null || ary.Length == 0)
        {
            return null;
        }

        // A one-element array is used without calling rng.Next, so adding a second variant to any
        // array shifts every later draw for the cell and changes its other pieces too.
        var src = ary.Length == 1 ? ary[0] : ary[rng.Next(ary.Length)];
        // A null entry yields no piece rather than throwing. Validate rejects such entries ahead
        // of time.
        if (src == null)
        {
            return null;
        }

        var inst = Object.Instantiate(src);
        // The name is fixed per slot (for example "edgeN"), so all variants show the same name in
        // the hierarchy.
        inst.name = name;

        return inst;
    }
}
