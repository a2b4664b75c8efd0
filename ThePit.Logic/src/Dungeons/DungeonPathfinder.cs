/*
 * Runs an A* search over dungeon nodes linked north, south, east and west. Each step costs 1, and
 * the heuristic is the Manhattan distance. The search runs backward from end to start, so when it
 * finishes each reached node's Parent points one step nearer to end, and start.Parent is the next
 * move. The scratch values G, F and Parent live on the nodes themselves, and the two sets live on
 * this instance; both are reset in finally. One instance must therefore not run two searches at
 * once, and that includes a GetPath enumeration that has not yet finished.
 */
using System;
using System.Collections.Generic;

namespace ThePit.Logic.Dungeons
{
    public class DungeonPathfinder
    {
        private readonly HashSet<DungeonNode> _pathClosed = new HashSet<DungeonNode>();
        private readonly HashSet<DungeonNode> _pathOpen = new HashSet<DungeonNode>();

        public DungeonNode GetNextStep(DungeonNode start, DungeonNode end)
        {
            if (start == null) throw new ArgumentNullException("start");
            if (end == null) throw new ArgumentNullException("end");
            if (start == end) throw new Exception("start and end are the same");
            if (start.Dungeon != end.Dungeon) throw new Exception("start and end are not in same dungeon");

            try
            {
                _pathOpen.Add(end);
                // Caps the search at 256 expansions. If start is never reached, its Parent stays
                // null and the result is null.
                int tests = 256;
                while (tests-- > 0)
                {
                    DungeonNode current = null;
                    foreach (DungeonNode open in _pathOpen)
                    {
                        // Picks the open node with the lowest F. Because ties also replace the
                        // current pick, the last equal node met in the set's enumeration wins.
                        if (current == null || open.F < current.F || open.F == current.F) current = open;
                    }

                    // Stopping when start is chosen is enough, because start's Parent was already
                    // set when it was added to the open set.
                    if (current == null || current == start) break;

                    _pathOpen.Remove(current);
                    _pathClosed.Add(current);

                    if (current.N != null) PathfindTest(current.N, current, start);
                    if (current.S != null) PathfindTest(current.S, current, start);
                    if (current.E != null) PathfindTest(current.E, current, start);
                    if (current.W != null) PathfindTest(current.W, current, start);
                }

                return start.Parent;
            }
            finally
            {
                ClearPathfinding(_pathClosed);
                ClearPathfinding(_pathOpen);
                _pathClosed.Clear();
                _pathOpen.Clear();
            }
        }
        /// <summary>
        /// An iterator: nothing runs until it is enumerated, and the cleanup in finally runs when
        /// enumeration ends or is disposed. It yields from the next step through end, excluding
        /// start; for start A, B, end C it yields B then C.
        /// </summary>
        public IEnumerable<DungeonNode> GetPath(DungeonNode start, DungeonNode end)
        {
            if (start == null) throw new ArgumentNullException("start");
            if (end == null) throw new ArgumentNullException("end");
            if (start == end) throw new Exception("start and end are the same");
            if (start.Dungeon != end.Dungeon) throw new Exception("start and end are not in same dungeon");

            try
            {
                _pathOpen.Add(end);
                for (int tests = 256; tests > 0; tests--)
                {
                    DungeonNode current = null;
                    foreach (DungeonNode open in _pathOpen)
                    {
                        if (current == null || open.F < current.F || open.F == current.F) current = open;
                    }

                    if (current == null || current == start) break;

                    _pathOpen.Remove(current);
                    _pathClosed.Add(current);

                    if (current.N != null) PathfindTest(current.N, current, start);
                    if (current.S != null) PathfindTest(current.S, current, start);
                    if (current.E != null) PathfindTest(current.E, current, start);
                    if (current.W != null) PathfindTest(current.W, current, start);
                }

                // Follows the Parent links from start toward end; end's Parent is never set, which
                // ends the loop.
                DungeonNode pTarget = start.Parent;
                while (pTarget != null)
                {
                    yield return pTarget;

                    pTarget = pTarget.Parent;
                }
            }
            finally
            {
                ClearPathfinding(_pathClosed);
                ClearPathfinding(_pathOpen);
                _pathClosed.Clear();
                _pathOpen.Clear();
            }
        }

        /// <summary>
        /// Scores a neighbour with G equal to its parent's G plus 1 and F equal to G plus the
        /// Manhattan distance to target. For example, at (3,4) with target (1,1) and G = 2, F = 2 +
        /// 3 + 2 = 7. A node already open only takes the new parent if that gives a shorter G.
        /// Closed nodes are left alone.
        /// </summary>
        private void PathfindTest(DungeonNode neighbor, DungeonNode current, DungeonNode target)
        {
            if (_pathOpen.Contains(neighbor))
            {
                if (current.G + 1 < neighbor.G)
                {
                    neighbor.G = current.G + 1;
                    neighbor.F = Math.Abs(neighbor.X - target.X) + Math.Abs(neighbor.Y - target.Y) + neighbor.G;
                    neighbor.Parent = current;
                }
            }
            else if (!_pathClosed.Contains(neighbor))
            {
                neighbor.G = current.G + 1;
                neighbor.F = Math.Abs(neighbor.X - target.X) + Math.Abs(neighbor.Y - target.Y) + neighbor.G;
                neighbor.Parent = current;
                _pathOpen.Add(neighbor);
            }
        }

        /// <summary>
        /// Resets the per-node search fields so the next search starts from zero instead of reusing
        /// stale costs or parents.
        /// </summary>
        private static void ClearPathfinding(IEnumerable<DungeonNode> nodes)
        {
            foreach (DungeonNode node in nodes)
            {
                node.G = 0;
                node.F = 0;
                node.Parent = null;
            }
        }
    }
}
