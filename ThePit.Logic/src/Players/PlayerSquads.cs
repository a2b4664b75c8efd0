/*
 * Per-player set of squads that keeps a hash set for membership and a list for insertion order,
 * with fullness measured against the player's squad cap. Add and Remove are internal and keep both
 * collections in step.
 */
namespace ThePit.Logic.Players
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using ThePit.Logic.Dungeons;

    using NUtility;
    using NUtility.Shared;


    public class PlayerSquads
    {
        private readonly HashSet<PitSquad> _hash = new HashSet<PitSquad>();

        private readonly List<PitSquad> _list = new List<PitSquad>();

        public readonly PitPlayer Player;

        public int Count
        {
            get
            {
                return this._hash.Count;
            }
        }

        public IEnumerable<PitSquad> Values
        {
            get
            {
                return this._list;
            }
        }
        public bool IsFull
        {
            get
            {
                // Full when the squad count reaches Player.Caps.Squads; a cap of 3 with 3 squads
                // is full.
                return this._hash.Count >= this.Player.Caps.Squads;
            }
        }
        #region Constructors (1)

        public PlayerSquads(PitPlayer player)
        {
            this.Player = player;
        }
        #endregion Constructors

        #region Methods (2)

        // Public Methods (1) 

        public bool Contains(PitSquad value)
        {
            return this._hash.Contains(value);
        }

        // internal Methods (2) 

        internal bool Add(PitSquad value)
        {
            // Add does not consult IsFull; callers that must respect the cap check it first.
            if (value == null)
                return false;

            // A squad already present is refused, so the list never holds duplicates.
            if (!this._hash.Add(value))
                return false;

            this._list.Add(value);
            return true;
        }
        internal bool Remove(PitSquad value)
        {
            if (value == null)
                return false;

            // Nothing is removed from the list unless the squad was in the hash set.
            if (!this._hash.Remove(value))
                return false;

            // Linear list scan to keep iteration order in step with the set.
            this._list.Remove(value);
            return true;
        }
        #endregion Methods
    }
}
