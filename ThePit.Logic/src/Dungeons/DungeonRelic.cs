/*
 * Builds a fixed catalogue of relics once, in the static constructor: one relic for each rarity
 * paired with each non-resist stat. Relics are looked up by case-insensitive name or by rarity and
 * stat. Name, bonus, description and chat link are derived from that pair when the relic is
 * created. The only mutable state is HoursUnclaimed and Node, and the Node setter keeps the relic
 * and the node's Relic pointing at each other.
 */
using System.Collections.Generic;
using ThePit.Logic.Events;
using NUtility.Shared;
using ThePit.Logic.Players;

namespace ThePit.Logic.Dungeons
{
    public class DungeonRelic
    {
        /// <summary>
        /// Enum values are cast straight to array indexes, so these lengths must exceed the largest
        /// rarity and stat value used.
        /// </summary>
        private static readonly int MAX_RARITY = PitConstants.RarityTypes.Length + 1;
        private static readonly int MAX_STAT = PitConstants.StatTypes.Length + 1;

        /// <summary>
        /// Jagged table indexed by rarity, then stat. Combinations never created stay null, so
        /// Get(rarity, stat) returns null for them.
        /// </summary>
        private static readonly DungeonRelic[][] _byRarityStat = new DungeonRelic[MAX_RARITY][];
        private static readonly List<DungeonRelic> _values = new List<DungeonRelic>();
        private static readonly Dictionary<string, DungeonRelic> _byName = new Dictionary<string, DungeonRelic>();

        public readonly string Name;
        public readonly string ChatLink;
        public readonly RarityType Rarity;
        public readonly StatType Stat;
        public readonly string BonusDescription;
        public readonly float Bonus;

        public int HoursUnclaimed;
        private DungeonNode _node;

        public static IEnumerable<DungeonRelic> AllRelics
        {
            get { return _values; }
        }

        static DungeonRelic()
        {
            // Every row is allocated before filling, so lookups for any rarity below MAX_RARITY
            // find a row rather than a null.
            for (int i = 0; i < MAX_RARITY; i++) _byRarityStat[i] = new DungeonRelic[MAX_STAT];

            foreach (var rarity in PitConstants.RarityTypes)
            {
                foreach (var stat in PitConstants.NonResistStats)
                {
                    var relic = new DungeonRelic(rarity, stat);
                    _byRarityStat[(int) rarity][(int) stat] = relic;

                    _values.Add(relic);
                    // Keys are lowercased to match Get(string); a later relic with the same
                    // lowered name would replace the earlier entry.
                    _byName[relic.Name.ToLower()] = relic;
                }
            }
        }
        private DungeonRelic(RarityType rarity, StatType stat)
        {
            Rarity = rarity;
            Stat = stat;

            Name = GetName(rarity, stat);
            Bonus = GetBonus(rarity, stat);
            // MaxHealth bonuses are shown as whole numbers with group separators (1234 becomes
            // "+1,234 " in a comma-grouping culture). Other stats show at most one decimal, so 0.3
            // becomes "+0.3 ". The stat's name follows in both cases. ChatLink is built after
            // this, once every field is set, because it receives the relic itself.
            BonusDescription = "+" + Bonus.ToString(stat == StatType.MaxHealth ? "#,0" : "0.#") + " " + stat.GetName();

            ChatLink = ChatLinkHelper.GetLink(this);
        }

        public DungeonNode Node
        {
            get { return _node; }
            // Links both ways. The old node's Relic is cleared only if it still points here, then
            // the new node is given this relic. The early return on an unchanged value ends any
            // round trip if the node's Relic setter assigns Node back.
            set
            {
                if (_node == value) return;

                var oldNode = _node;
                _node = value;
                if (oldNode != null && oldNode.Relic == this) oldNode.Relic = null;
                if (_node != null) _node.Relic = this;
            }
        }

        public override string ToString()
        {
            return ChatLink;
        }

        public static DungeonRelic Get(string name)
        {
            DungeonRelic value;
            // Unknown names return null; a null name throws when lowered.
            _byName.TryGetValue(name.ToLower(), out value);
            return value;
        }
        public static DungeonRelic Get(RarityType rarity, StatType stat)
        {
            // NULL on either side returns null before indexing into the table.
            if (rarity == RarityType.NULL || stat == StatType.NULL) return null;

            return _byRarityStat[(int) rarity][(int) stat];
        }
        private static float GetBonus(RarityType rarity, StatType stat)
        {
            switch (stat)
            {
                // The health bonus is 7.8 times the rarity's integer value, truncated; a rarity
                // whose value is 3 gives (int)23.4 = 23.
                case StatType.MaxHealth: return (int)(7.8f * (int)rarity);

                // Luck grows more slowly than the other stats: 0.1 below R5, 0.2 at R5 and 0.3 at
                // R6.
                case StatType.Luck:
                    switch (rarity)
                    {
                        default: return 0.1f;
                        case RarityType.R5: return 0.2f;
                        case RarityType.R6: return 0.3f;
                    }

                case StatType.Defense:
                case StatType.Magic:
                case StatType.Attack:
                case StatType.Aim:
                case StatType.Deflect:
                case StatType.Evasion:
                    // 0.1 for the lowest rarities, 0.2 at R3 and R4, 0.3 at R5 and 0.4 at R6.
                    switch (rarity)
                    {
                        default: return 0.1f;
                        case RarityType.R3:
                        case RarityType.R4: return 0.2f;
                        case RarityType.R5: return 0.3f;
                        case RarityType.R6: return 0.4f;
                    }

                // This runs from the static constructor, so a non-resist stat not handled here
                // would throw while the catalogue is built.
                default: throw new System.Exception("Relic with StatType." + stat + " not supported");
            }
        }
        /// <summary>
        /// R1 becomes "Small Relic of X", R6 uses a unique name, and R2 to R5 become "Relic of
        /// &lt;prefix&gt; X"; for example, R4 with Attack gives "Relic of Major " followed by
        /// Attack's name.
        /// </summary>
        private static string GetName(RarityType rarity, StatType stat)
        {
            switch (rarity)
            {
                case RarityType.R1: return "Small Relic of " + GetNameSuffix(stat);
                case RarityType.R6: return GetNameUltimate(stat);
            }

            return "Relic of " + GetNamePrefix(rarity) + " " + GetNameSuffix(stat);
        }
        private static string GetNamePrefix(RarityType rarity)
        {
            switch (rarity)
            {
                case RarityType.R2: return "Lesser";
                case RarityType.R3: return "Minor";
                case RarityType.R4: return "Major";
                case RarityType.R5: return "Supreme";
                default: throw new EnumValueException();
            }
        }
        private static string GetNameSuffix(StatType stat)
        {
            // MaxHealth is shown as "Health" in relic names; every other stat uses its own name.
            return stat != StatType.MaxHealth ? stat.GetName() : "Health";
        }
        private static string GetNameUltimate(StatType stat)
        {
            switch (stat)
            {
                case StatType.MaxHealth: return "The Paragon of Life";
                case StatType.Defense: return "The Bastion Stone";
                case StatType.Magic: return "The Odinwang";
                case StatType.Luck: return "The Golden Zemi";
                case StatType.Attack: return "The Black Obelisk";
                case StatType.Aim: return "The Jade Fury";
                case StatType.Deflect: return "The Dire Aegis";
                case StatType.Evasion: return "The Shadow Oculus";
                default: throw new System.Exception("Relic with StatType." + stat + " not supported");
            }
        }
    }
}
