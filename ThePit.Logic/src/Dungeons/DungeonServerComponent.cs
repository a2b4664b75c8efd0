/*
 * Holds per-dungeon server settings: lock state, quick travel, template id, starting-dungeon flag,
 * and player and guild whitelists. Each whitelist is set as a comma-separated string and parsed at
 * once into a set of lowercased, trimmed names. HasAccess lets AI and staff in unconditionally. An
 * unlocked dungeon then needs only its gate key, if it has one, while a locked dungeon admits
 * players only through the whitelists. The CanSpawn flags are derived from the lock,
 * starting-dungeon, guild-hall and gate-key states.
 */
using System;
using System.Collections.Generic;
using ThePit.Logic.Players;

namespace ThePit.Logic.Dungeons
{
    public class DungeonServerComponent
    {
        public readonly PitDungeon Dungeon;

        private string _accessWhitelist;
        private HashSet<string> _accessWhitelistHash;

        private string _guildWhitelist;
        private HashSet<string> _guildWhitelistHash;

        public bool ForceQuickTravel;
        public bool IsLocked;

        public string DungeonTemplateId;
        public bool IsStartingDungeon;

        public string AccessWhitelist
        {
            get { return _accessWhitelist; }
            set
            {
                // An unchanged string skips reparsing; any other value rebuilds the set from
                // scratch.
                if (_accessWhitelist == value) return;

                _accessWhitelist = value;
                // A null or empty string leaves the set null, which HasAccess treats as nobody
                // being whitelisted.
                if (!string.IsNullOrEmpty(_accessWhitelist))
                {
                    _accessWhitelistHash = new HashSet<string>();
                    // Example: "Foo, bar ,,Baz" becomes {"foo", "bar", "baz"}; the empty entry
                    // between the two commas is dropped by the split.
                    string[] pNames = _accessWhitelist.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string p in pNames)
                    {
                        _accessWhitelistHash.Add(p.ToLower().Trim());
                    }
                }
                else _accessWhitelistHash = null;
            }
        }
        public string GuildWhitelist
        {
            get { return _guildWhitelist; }
            set
            {
                if (_guildWhitelist == value) return;

                _guildWhitelist = value;
                if (!string.IsNullOrEmpty(_guildWhitelist))
                {
                    _guildWhitelistHash = new HashSet<string>();
                    string[] pNames = _guildWhitelist.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string p in pNames)
                    {
                        _guildWhitelistHash.Add(p.ToLower().Trim());
                    }
                }
                else _guildWhitelistHash = null;
            }
        }

        public bool AlwaysQuickTravel
        {
            get { return ForceQuickTravel; }
        }

        /// <summary>
        /// Events and quests are kept out of starting dungeons, while treasure may still spawn
        /// there.
        /// </summary>
        public bool CanSpawnEvent
        {
            get { return !IsStartingDungeon && !IsLocked && !IsGuildHall && !HasGateKey; }
        }
        public bool CanSpawnTreasure
        {
            get { return !IsLocked && !IsGuildHall && !HasGateKey; }
        }
        public bool CanSpawnQuests
        {
            get { return !IsStartingDungeon && !IsLocked && !IsGuildHall && !HasGateKey; }
        }

        public bool IsGuildHall
        {
            get { return Dungeon.IsGuildHall; }
        }
        public bool HasGateKey
        {
            get { return Dungeon.HasGateKey; }
        }

        public DungeonServerComponent(PitDungeon dungeon)
        {
            Dungeon = dungeon;
        }

        public bool HasAccess(PitPlayer player)
        {
            if (player == null) return false;
            if (player.IsAI) return true;
            if (player.StaffMember) return true;
            // Unlocked dungeons check only the gate key and ignore both whitelists; once locked,
            // the gate key no longer matters.
            if (!IsLocked)
            {
                return string.IsNullOrEmpty(Dungeon.GateKey) || player.Keychain.Contains(Dungeon.GateKey);
            }

            // Both sides are compared lowercased, so whitelist matches ignore case; the player's
            // name is not trimmed.
            if (_accessWhitelistHash != null && _accessWhitelistHash.Contains(player.Name.ToLower())) return true;
            if (player.Guild != null && _guildWhitelistHash != null && _guildWhitelistHash.Contains(player.Guild.Name.ToLower())) return true;
            return false;
        }
    }
}
