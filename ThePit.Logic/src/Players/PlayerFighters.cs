/*
 * Holds the set of fighters owned by one player and tracks which of them is the player's own hero.
 * Adding a hero also copies its active portrait name onto the player. IsFull compares the count
 * with the player's fighter cap.
 */
using System.Collections.Generic;
using ThePit.Logic.Fighters;

namespace ThePit.Logic.Players
{
    public class PlayerFighters
    {
        private readonly HashSet<PitFighter> _values = new HashSet<PitFighter>();
        private PitFighter _myHero;

        public PlayerFighters(PitPlayer player)
        {
            Player = player;
        }

        public readonly PitPlayer Player;

        public int Count
        {
            get { return _values.Count; }
        }

        public bool IsFull
        {
            // For example, a cap of 5 with 5 fighters gives true.
            get { return _values.Count >= Player.Caps.Fighters; }
        }

        public IEnumerable<PitFighter> Values
        {
            get { return _values; }
        }

        public PitFighter MyHero
        {
            get { return _myHero; }
        }

        internal bool Remove(PitFighter value)
        {
            // Removing the hero clears MyHero before the set removal is attempted.
            if (value == _myHero)
                _myHero = null;

            return _values.Remove(value);
        }

        internal void Add(PitFighter value)
        {
            // A fighter counts as the hero when its type is Hero and its AiType is 0 or below. The
            // last such fighter added replaces any earlier hero.
            if (value.Type == FighterType.Hero && value.AiType <= 0)
            {
                _myHero = value;

                if (value.Visuals.HasActivePortrait)
                    Player.LastHeroPortraitFileName = value.Visuals.GetActivePortraitName();
            }

            // Adding a fighter that is already present leaves the set unchanged, but the hero
            // check above still runs.
            _values.Add(value);
        }
    }
}
