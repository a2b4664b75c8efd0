/*
 * A single square of a battle grid: it holds its coordinates, links to up to eight adjacent
 * squares, the fighter standing on it and a terrain-blocked flag, and it offers geometry helpers
 * over those coordinates. Nodes are created first. SetNeighbors must then run with the complete
 * node array, because each link is looked up there, and Neighbors stays null until it does. Higher
 * Y is north throughout, so the north, east, south and west tests compare Y upward and X
 * rightward. Occupancy goes through SetFighter, which refuses to put one fighter over another;
 * IsBlocked then reports terrain or occupant.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NUtility.Shared;

namespace ThePit.Logic.Battles
{
    public class BattleNode : SbHashedObject
    {
        public readonly BattleMap Map;
        public readonly int X;
        public readonly int Y;
        public readonly string Name;

        /// <summary>
        /// Scratch values for a path search: F, G and Parent are internal and are neither read nor
        /// written inside this class.
        /// </summary>
        internal int F;
        internal int G;
        internal BattleNode Parent;

        BattleNode _nw;
        BattleNode _n;
        BattleNode _ne;
        BattleNode _e;
        BattleNode _se;
        BattleNode _s;
        BattleNode _sw;
        BattleNode _w;
        /// <summary>
        /// Holds only the non-null links, in the order NW, NE, SW, SE, N, S, E, W. Blocked nodes
        /// are still included, so a caller that needs passable squares must check IsBlocked itself.
        /// </summary>
        BattleNode[] _neighbors;
        FighterInstance _fighter;
        bool _isNaturalBlocked;

        public BattleNode NW { get { return _nw; } }
        public BattleNode N { get { return _n; } }
        public BattleNode NE { get { return _ne; } }
        public BattleNode E { get { return _e; } }
        public BattleNode SE { get { return _se; } }
        public BattleNode S { get { return _s; } }
        public BattleNode SW { get { return _sw; } }
        public BattleNode W { get { return _w; } }
        public BattleNode[] Neighbors { get { return _neighbors; } }
        public FighterInstance Fighter { get { return _fighter; } }
        /// <summary>
        /// Blocked by terrain or by any occupant, friend or foe alike.
        /// </summary>
        public bool IsBlocked { get { return _isNaturalBlocked || _fighter != null; } }
        public bool IsNaturalBlocked { get { return _isNaturalBlocked; } }

        public BattleNode(BattleMap map, int x, int y)
        {
            Map = map;
            X = x;
            Y = y;
            // Name is fixed at construction, e.g. x 3 and y 7 give "[3 / 7]", and it is what
            // ToString and the SetFighter error message show.
            Name = "[" + X + " / " + Y + "]";
        }

        public void SetIsNaturalBlocked(bool value)
        {
            _isNaturalBlocked = value;
        }

        /// <summary>
        /// Reads the eight surrounding cells by coordinate and leaves a direction null where it
        /// falls off the grid, then packs the non-null ones into Neighbors. A corner node ends with
        /// 3 neighbors, an edge node with 5 and an interior node with 8.
        /// </summary>
        internal void SetNeighbors(BattleNode[][] nodes)
        {
            // sw s se
            // w  c e
            // nw n ne

            _nw = TryGet(nodes, X - 1, Y + 1);
            _ne = TryGet(nodes, X + 1, Y + 1);
            _sw = TryGet(nodes, X - 1, Y - 1);

            _se = TryGet(nodes, X + 1, Y - 1);
            _n = TryGet(nodes, X, Y + 1);
            _s = TryGet(nodes, X, Y - 1);

            _e = TryGet(nodes, X + 1, Y);
            _w = TryGet(nodes, X - 1, Y);

            var neighbors = new List<BattleNode>();
            if (_nw != null)
                neighbors.Add(_nw);
            if (_ne != null)
                neighbors.Add(_ne);
            if (_sw != null)
                neighbors.Add(_sw);

            if (_se != null)
                neighbors.Add(_se);
            if (_n != null)
                neighbors.Add(_n);
            if (_s != null)
                neighbors.Add(_s);

            if (_e != null)
                neighbors.Add(_e);
            if (_w != null)
                neighbors.Add(_w);

            _neighbors = neighbors.ToArray();
        }
        /// <summary>
        /// Passing null clears the square. Placing a fighter while one is already here throws, even
        /// when it is the same fighter, so any occupant must be cleared with null before another is
        /// set.
        /// </summary>
        public void SetFighter(FighterInstance value)
        {
            if (value != null && _fighter != null)
            {
                string msg = "Tried to set " + Name + " fighter " + value.Name + " when " + _fighter.Name + " already here";
                throw new Exception(msg);
            }
            _fighter = value;
        }

        public bool HasEnemy(FighterInstance other)
        {
            return _fighter != null && _fighter.IsEnemy(other);
        }
        public bool HasFriend(FighterInstance other)
        {
            return _fighter != null && _fighter.IsFriend(other);
        }
        /// <summary>
        /// The injured checks also require the occupant's NeedsHealingOther flag; HasInjuredEnemy
        /// is the same test with the enemy relation.
        /// </summary>
        public bool HasInjuredFriend(FighterInstance other)
        {
            return _fighter != null && _fighter.NeedsHealingOther && _fighter.IsFriend(other);
        }
        public bool HasInjuredEnemy(FighterInstance other)
        {
            return _fighter != null && _fighter.NeedsHealingOther && _fighter.IsEnemy(other);
        }

        /// <summary>
        /// Packs both endpoints' coordinates into one int through the static GetPathId below.
        /// </summary>
        public int GetPathId(BattleNode target)
        {
            return GetPathId(X, Y, target.X, target.Y);
        }
        /// <summary>
        /// Materialises the Bresenham walk below into an array that starts at this node and ends at
        /// the target.
        /// </summary>
        public BattleNode[] GetLine(BattleNode[][] nodes, BattleNode target)
        {
            return GetLine(nodes, X, Y, target.X, target.Y).ToArray();
        }

        /// <summary>
        /// Only the eight compass values map to a link. Any other Direction, such as NULL, yields
        /// null, and so does a direction that points off the grid.
        /// </summary>
        public BattleNode GetNeighbor(Direction dir)
        {
            switch (dir)
            {
                case Direction.NW: return _nw;
                case Direction.N: return _n;
                case Direction.NE: return _ne;
                case Direction.E: return _e;
                case Direction.SE: return _se;
                case Direction.S: return _s;
                case Direction.SW: return _sw;
                case Direction.W: return _w;
            }
            return null;
        }

        /// <summary>
        /// Squared Euclidean distance avoids the square root when comparing; a diagonal neighbor
        /// gives 2 here and about 1.414 from GetDistance.
        /// </summary>
        public int GetDistanceSqr(BattleNode target)
        {
            int dx = target.X - X;
            int dy = target.Y - Y;
            return (dx * dx) + (dy * dy);
        }
        public float GetDistance(BattleNode target)
        {
            float dx = target.X - X;
            float dy = target.Y - Y;
            return (float)Math.Sqrt((dx * dx) + (dy * dy));
        }
        /// <summary>
        /// Eight-way adjacency judged purely by coordinates. An x that differs by 1 allows y to
        /// differ by -1, 0 or 1, while an equal x needs y off by exactly 1, so a node is never its
        /// own neighbor.
        /// </summary>
        public bool IsNeighbor(BattleNode target)
        {
            if (target == null)
                return false;

            switch (X - target.X)
            {
                case -1:
                case 1:
                    switch (Y - target.Y)
                    {
                        case -1:
                        case 0:
                        case 1:
                            return true;
                    }
                    break;

                case 0:
                    switch (Y - target.Y)
                    {
                        case -1:
                        case 1:
                            return true;
                    }
                    break;
            }

            return false;
        }
        /// <summary>
        /// Four-way adjacency: same column and one row apart, or same row and one column apart.
        /// </summary>
        public bool IsQuadNeighbor(BattleNode target)
        {
            if (target == null)
                return false;

            if (X == target.X)
                return Math.Abs(Y - target.Y) == 1;

            if (Y == target.Y)
                return Math.Abs(X - target.X) == 1;

            return false;
        }
        /// <summary>
        /// Also true when target is this node itself.
        /// </summary>
        public bool IsQuadAligned(BattleNode target)
        {
            if (target == null)
                return false;

            // x or y same... ie same row or same column

            return target.X == X || target.Y == Y;
        }

        /// <summary>
        /// Inclusive box test where topLeft carries the highest Y and the lowest X, since north is
        /// higher Y. For example, topLeft (2,5) and bottomRight (6,1) contain (3,3) and (6,5) but
        /// not (7,3).
        /// </summary>
        public bool IsInside(BattleNode topLeft, BattleNode bottomRight)
        {
            if (topLeft == null || bottomRight == null)
                return false;

            if (Y > topLeft.Y || Y < bottomRight.Y)
                return false;
            if (X < topLeft.X || X > bottomRight.X)
                return false;
            return true;
        }
        /// <summary>
        /// Checks the half-plane in front of the facing, including this node's own row or column;
        /// facing N, for example, sees any target whose Y is at least this node's Y. Diagonal and
        /// other facings return false, and target must not be null.
        /// </summary>
        public bool CanSeeNodeQuad(Direction facing, BattleNode target)
        {
            switch (facing)
            {
                case Direction.N:
                    return target.Y >= Y;
                case Direction.E:
                    return target.X >= X;
                case Direction.S:
                    return target.Y <= Y;
                case Direction.W:
                    return target.X <= X;
            }
            return false;
        }
        public override string ToString()
        {
            return Name;
        }


        public Direction GetQuadDirection(BattleNode node)
        {
            if (node != null)
                return GetQuadDirection(X, Y, node.X, node.Y);
            return Direction.NULL;
        }
        /// <summary>
        /// Picks the dominant axis, and a tie goes to the horizontal one. From (0,0), a target at
        /// (2,2) gives E, (1,3) gives N and (-3,1) gives W; identical coordinates fall through to
        /// NULL.
        /// </summary>
        public static Direction GetQuadDirection(int sourceX, int sourceY, int targetX, int targetY)
        {
            if (Math.Abs(targetX - sourceX) >= Math.Abs(targetY - sourceY))
            {
                if (sourceX < targetX) return Direction.E;
                if (sourceX > targetX) return Direction.W;
                if (sourceY < targetY) return Direction.N;
                if (sourceY > targetY) return Direction.S;
            }
            else
            {
                if (sourceY < targetY) return Direction.N;
                if (sourceY > targetY) return Direction.S;
                if (sourceX < targetX) return Direction.E;
                if (sourceX > targetX) return Direction.W;
            }
            return Direction.NULL;
        }

        /// <summary>
        /// Out-of-range coordinates yield null instead of throwing. y is checked against the outer
        /// array's length as well, so the grid is expected to be square.
        /// </summary>
        static BattleNode TryGet(BattleNode[][] nodes, int x, int y)
        {
            if (x >= 0 && y >= 0 && x < nodes.Length && y < nodes.Length)
                return nodes[x][y];

            return null;
        }

        /// <summary>
        /// Each coordinate takes 8 bits, from x1 in the low byte to y2 in the high byte, so ids
        /// stay distinct only while every coordinate is within 0 to 255. For example, (1,2) to
        /// (3,4) gives 1 + 512 + 196608 + 67108864 = 67305985.
        /// </summary>
        public static int GetPathId(int x1, int y1, int x2, int y2)
        {
            return x1 | (y1 << 8) | (x2 << 16) | (y2 << 24);
        }
        /// <summary>
        /// Deferred Bresenham walk that yields both endpoints and every cell between, longest + 1
        /// nodes in all; when start and end coincide, longest is 0 and the single start node comes
        /// back. It indexes nodes without bounds checks, so both endpoints must lie in the grid.
        /// dx1/dy1 is the diagonal step and dx2/dy2 the straight step along the major axis.
        /// </summary>
        static IEnumerable<BattleNode> GetLine(BattleNode[][] nodes, int x, int y, int x2, int y2)
        {
            int w = x2 - x;
            int h = y2 - y;
            int dx1 = 0, dy1 = 0, dx2 = 0, dy2 = 0;
            if (w < 0) dx1 = -1; else if (w > 0) dx1 = 1;
            if (h < 0) dy1 = -1; else if (h > 0) dy1 = 1;
            if (w < 0) dx2 = -1; else if (w > 0) dx2 = 1;
            int longest = Math.Abs(w);
            int shortest = Math.Abs(h);
            // When |w| equals |h| the vertical branch is taken, but shortest then equals longest,
            // so every step turns out diagonal.
            if (!(longest > shortest))
            {
                longest = Math.Abs(h);
                shortest = Math.Abs(w);
                if (h < 0) dy2 = -1; else if (h > 0) dy2 = 1;
                dx2 = 0;
            }
            // Starting the error at half of longest centres the rounding. For example, (0,0) to
            // (4,2) gives longest 4 and shortest 2, and it yields (0,0), (1,1), (2,1), (3,2),
            // (4,2).
            int numerator = longest >> 1;
            for (int i = 0; i <= longest; i++)
            {
                yield return nodes[x][y];
                numerator += shortest;
                // Once the accumulated minor-axis error reaches longest, take a diagonal step and
                // subtract longest; otherwise step along the major axis only.
                if (!(numerator < longest))
                {
                    numerator -= longest;
                    x += dx1;
                    y += dy1;
                }
                else
                {
                    x += dx2;
                    y += dy2;
                }
            }
        }
    }
}
