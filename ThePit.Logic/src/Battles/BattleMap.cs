/*
 * Holds a square grid of battle nodes together with a map type and weather. The grid is built
 * either from a binary buffer or from a blocking table, and Serialize writes it back in the order
 * the buffer constructor reads. Both constructors create every node before linking any neighbors.
 */
using System;
using NUtility;
using NUtility.Shared;
using NUtility.Shared.Network;
using ThePit.Logic.Network;

namespace ThePit.Logic.Battles
{
    public class BattleMap : SbHashedObject
    {
        public readonly MapType Type;
        public readonly MapWeather Weather;
        /// <summary>
        /// Edge length of the square grid; the buffer constructor reads it from one byte, so on
        /// that path it is at most 255.
        /// </summary>
        public readonly int Size;

        /// <summary>
        /// Nodes are indexed [x][y], as in GetNode, and the compass properties pick corners and
        /// edge midpoints. For Size 5, Center is [2][2] and E is [4][2]; for Size 4, Center is
        /// [2][2], the higher of the two middle indices.
        /// </summary>
        public BattleNode Center
        {
            get { return _nodes[Size/2][Size/2]; }
        }
        public BattleNode NW { get { return _nodes[0][0]; } }
        public BattleNode N { get { return _nodes[Size/2][0]; } }
        public BattleNode NE { get { return _nodes[Size-1][0]; } }
        public BattleNode E { get { return _nodes[Size-1][Size/2]; } }
        public BattleNode SE { get { return _nodes[Size-1][Size-1]; } }
        public BattleNode S { get { return _nodes[Size/2][Size-1]; } }
        public BattleNode SW { get { return _nodes[0][Size-1]; } }
        public BattleNode W { get { return _nodes[0][Size/2]; } }

        private readonly BattleNode[][] _nodes;

        public BattleMap(IBinaryBuffer data)
        {
            // The read order must stay Type, Weather, Size, then Size*Size flags with i outer and
            // j inner, matching Serialize.
            Type = (MapType) data.GetByte();
            Weather = (MapWeather) data.GetByte();
            Size = data.GetByte();

            _nodes = new BattleNode[Size][];
            for (int i = 0; i < Size; i++)
            {
                _nodes[i] = new BattleNode[Size];
                for (int j = 0; j < Size; j++)
                {
                    var node = new BattleNode(this, i, j);
                    node.SetIsNaturalBlocked(data.GetBool());
                    _nodes[i][j] = node;
                }
            }

            // This runs only after every node exists, because each node receives the whole array
            // to find its neighbors.
            SetNodeNeighbors();
        }

        public BattleMap(MapType type, MapWeather weather, bool[][] blocking)
        {
            Type = type;
            Weather = weather;
            // Size comes from the row count, so each row needs at least Size entries or
            // blocking[i][j] throws.
            Size = blocking.Length;

            _nodes = new BattleNode[Size][];
            for (int i = 0; i < Size; i++)
            {
                _nodes[i] = new BattleNode[Size];
                for (int j = 0; j < Size; j++)
                {
                    var node = new BattleNode(this, i, j);
                    node.SetIsNaturalBlocked(blocking[i][j]);
                    _nodes[i][j] = node;
                }
            }

            SetNodeNeighbors();
        }

        public void Serialize(IBinaryBuffer data)
        {
            data.Write((byte)Type);
            data.Write((byte)Weather);
            data.Write((byte)Size);
            for (int i = 0; i < Size; i++)
            {
                for (int j = 0; j < Size; j++)
                {
                    data.Write(_nodes[i][j].IsNaturalBlocked);
                }
            }
        }

        private void SetNodeNeighbors()
        {
            for (int i = 0; i < Size; i++)
                for (int j = 0; j < Size; j++)
                    _nodes[i][j].SetNeighbors(_nodes);
        }

        /// <summary>
        /// Returns null for any index outside 0..Size-1; PitBattle.IsBlocked counts that null as
        /// blocked.
        /// </summary>
        public BattleNode GetNode(int x, int y)
        {
            if(x >= 0 && y >= 0 && x < Size && y < Size)
                return _nodes[x][y];
            return null;
        }
    }
}
