/*
 * Keeps a player's items in a HashSet for membership and duplicate checks, and in a List that
 * preserves insertion order for Values. Add and Remove update both collections together and return
 * false for null, for a duplicate add or for removing an absent item. IsFull compares the count
 * with Player.Caps.Items, but Add itself never checks it.
 */
using System.Collections.Generic;
using ThePit.Logic.Items;

namespace ThePit.Logic.Players
{
    public class PlayerItems
    {
        public readonly PitPlayer Player;
        public int Count { get { return _hash.Count; } }
        public IEnumerable<PitItem> Values { get { return _list; } }
        public bool IsFull { get { return _hash.Count >= Player.Caps.Items; } }

        private readonly HashSet<PitItem> _hash = new HashSet<PitItem>();
	    private readonly List<PitItem> _list = new List<PitItem>();

        public PlayerItems(PitPlayer player)
        {
            Player = player;
        }

        public bool Contains(PitItem value)
        {
            return _hash.Contains(value);
        }

        internal bool Add(PitItem value)
        {
            if (value == null)
                return false;
            if (!_hash.Add(value))
                return false;
            _list.Add(value);
            return true;
        }

        internal bool Remove(PitItem value)
        {
            if (value == null)
                return false;
            if (!_hash.Remove(value))
                return false;
            _list.Remove(value);
            return true;
        }
    }
}
