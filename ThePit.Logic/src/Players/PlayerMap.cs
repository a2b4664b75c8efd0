/*
 * Tracks a player's dungeon progress as a network-sendable value. It holds a set of checkpoint
 * nodes and a per-dungeon exploration record keyed by dungeon id. Checkpoint changes raise
 * OnChanged, which also drops a lazily built set of the dungeons that own those checkpoints;
 * exploration changes do not raise it. Maintain prunes records for dungeons that no longer exist,
 * clears disabled tiles, drops checkpoints the player can no longer use and writes the totals into
 * the player's stats. When sent, the player and each checkpoint dungeon go first.
 */
using NUtility.Shared.Network;
using System;
using System.Collections.Generic;
using System.Linq;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Players;

namespace ThePit.Logic.Players
{
    public class PlayerMap : SbNetSendable
    {
        public int CheckpointCount
        {
            get
            {
                return _checkpoints.Count;
            }
        }

        public IEnumerable<DungeonNode> Checkpoints
        {
            get
            {
                return _checkpoints;
            }
            // Replaces the whole checkpoint set. OnChanged also clears the cached dungeon set.
            set
            {
                _checkpoints = new HashSet<DungeonNode>(value);
                OnChanged();
            }
        }

        public IEnumerable<DungeonExploration> Exploration
        {
            get
            {
                return _explorationByDungeonId.Values;
            }
            // Rebuilds the lookup by DungeonId without raising OnChanged. Two records with the
            // same DungeonId make ToDictionary throw.
            set
            {
                _explorationByDungeonId = value.ToDictionary(o => o.DungeonId);
            }
        }

        public IEnumerable<PitDungeon> CheckpointDungeons
        {
            get
            {
                return GetCheckpointDungeons();
            }
        }

        private HashSet<DungeonNode> _checkpoints = new HashSet<DungeonNode>();
        private Dictionary<int, DungeonExploration> _explorationByDungeonId = new Dictionary<int, DungeonExploration>();

        public readonly PitPlayer Player;

        /// <summary>
        /// Built on first use by GetCheckpointDungeons and set back to null by OnChanged whenever
        /// checkpoints change.
        /// </summary>
        private HashSet<PitDungeon> _checkpointDungeons;
        private SetPlayerMapCommand _command;

        public PlayerMap(PitPlayer player)
        {
            Player = player;
        }

        public DungeonExploration GetExploration(PitDungeon dungeon)
        {
            return GetExploration(dungeon.Id);
        }

        /// <summary>
        /// Returns null when the dungeon has no exploration record yet.
        /// </summary>
        public DungeonExploration GetExploration(int dungeonId)
        {
            DungeonExploration exploration;
            _explorationByDungeonId.TryGetValue(dungeonId, out exploration);
            return exploration;
        }

        /// <summary>
        /// Returns whatever the record's Set returns. Un-exploring a tile in a dungeon with no
        /// record returns false without creating one. Exploring such a tile creates the record
        /// first.
        /// </summary>
        public bool SetExplored(DungeonNode node, bool isExplored)
        {
            DungeonExploration exploration;
            if (_explorationByDungeonId.TryGetValue(node.Dungeon.Id, out exploration))
            {
                return exploration.Set(node.X, node.Y, isExplored);
            }
            else
            {
                if (!isExplored)
                {
                    return false;
                }
                exploration = new DungeonExploration
                {
                    DungeonId = node.Dungeon.Id
                };
                _explorationByDungeonId[node.Dungeon.Id] = exploration;
                return exploration.Set(node.X, node.Y, true);
            }
        }

        public bool ContainsCheckpoint(DungeonNode node)
        {
            return node != null && _checkpoints.Contains(node);
        }

        /// <summary>
        /// Raises OnChanged once for the whole batch, and only if at least one node was new. Null
        /// or empty arrays are ignored.
        /// </summary>
        public void AddCheckpoints(DungeonNode[] nodes)
        {
            if (nodes == null || nodes.Length <= 0)
            {
                return;
            }

            bool addedNewCheckpoint = false;
            foreach (DungeonNode node in nodes)
            {
                if (_checkpoints.Add(node))
                {
                    addedNewCheckpoint = true;
                }
            }

            if (addedNewCheckpoint)
            {
                OnChanged();
            }
        }

        /// <summary>
        /// Null or already-present nodes return without raising a change.
        /// </summary>
        public void AddCheckpoint(DungeonNode node)
        {
            if (node == null)
            {
                return;
            }
            if (!_checkpoints.Add(node))
            {
                return;
            }
            OnChanged();
        }

        public bool RemoveCheckpoint(DungeonNode node)
        {
            if (node == null)
            {
                return false;
            }

            if (!_checkpoints.Remove(node))
            {
                return false;
            }

            OnChanged();
            return true;
        }

        /// <summary>
        /// Matching nodes are collected first, because removing from the set while enumerating it
        /// would throw. No change is raised when nothing matched.
        /// </summary>
        public void RemoveCheckpoints(PitDungeon dungeon)
        {
            List<DungeonNode> toRemove = null;
            foreach (DungeonNode node in _checkpoints)
            {
                if (node.Dungeon == dungeon)
                {
                    if (toRemove == null)
                    {
                        toRemove = new List<DungeonNode>();
                    }
                    toRemove.Add(node);
                }
            }

            if (toRemove == null)
            {
                return;
            }

            foreach (DungeonNode node in toRemove)
            {
                _checkpoints.Remove(node);
            }
            OnChanged();
        }

        /// <summary>
        /// Reconciles stored progress with the current dungeons. allDisabledNodes must contain an
        /// entry for every dungeon id that still has an exploration record here, or the direct
        /// index below throws.
        /// </summary>
        public void Maintain(Dictionary<int, PitDungeon> allDungeons, Dictionary<int, DungeonNode[]> allDisabledNodes)
        {
            int fullyExploredCount = 0;
            int tilesExploredCount = 0;
            {
                // Ids of vanished dungeons are collected and removed after the loop, since the
                // dictionary cannot change while its keys are enumerated.
                List<int> trash = null;
                foreach (int dungeonId in _explorationByDungeonId.Keys)
                {
                    PitDungeon dungeon;
                    if (allDungeons.TryGetValue(dungeonId, out dungeon))
                    {
                        DungeonExploration exploration = _explorationByDungeonId[dungeonId];
                        DungeonNode[] disabledNodes = allDisabledNodes[dungeon.Id];
                        foreach (DungeonNode node in disabledNodes)
                        {
                            // Disabled tiles are cleared so they never count toward TrueCount.
                            exploration.Set(node.X, node.Y, false);
                        }
                        tilesExploredCount += exploration.TrueCount;
                        // A dungeon counts as fully explored when disabled plus explored tiles
                        // reach 256. For example, 40 disabled and 216 explored gives 256.
                        if (disabledNodes.Length + exploration.TrueCount >= 256)
                        {
                            fullyExploredCount += 1;
                        }
                    }
                    else
                    {
                        if (trash == null)
                        {
                            trash = new List<int>();
                        }
                        trash.Add(dungeonId);
                    }
                }
                if (trash != null)
                {
                    trash.ForEach(dungeonId => _explorationByDungeonId.Remove(dungeonId));
                }
            }

            {
                List<DungeonNode> invalidCheckpoints = null;
                foreach (DungeonNode node in _checkpoints)
                {
                    // A checkpoint is dropped when its dungeon is no longer in allDungeons or when
                    // CanSeeCheckpoint rejects it for this player.
                    if (!allDungeons.ContainsKey(node.Dungeon.Id)
                        || !CanSeeCheckpoint(Player, node))
                    {
                        if (invalidCheckpoints == null)
                        {
                            invalidCheckpoints = new List<DungeonNode>();
                        }
                        invalidCheckpoints.Add(node);
                    }
                }

                if (invalidCheckpoints != null)
                {
                    invalidCheckpoints.ForEach(node => _checkpoints.Remove(node));
                    // Only checkpoint removals raise a change. Exploration edits made in the first
                    // block do not.
                    OnChanged();
                }

                // The totals are written straight into Player.Stats.DbObj, so PlayerStats does not
                // raise its own change here.
                var stats = Player.Stats.DbObj;
                stats.TilesExplored = tilesExploredCount;
                stats.MapsExplored = fullyExploredCount;
                stats.QuickTravelExplored = _checkpoints.Count;
            }
        }

        private IEnumerable<PitDungeon> GetCheckpointDungeons()
        {
            // The lazily built set collapses several checkpoints in the same dungeon to one entry.
            return _checkpointDungeons ?? (_checkpointDungeons = new HashSet<PitDungeon>(_checkpoints.Select(o => o.Dungeon)));
        }

        protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            Player.SendTo(session, tested);
            // Each dungeon that owns a checkpoint is sent before the map, so the client can
            // resolve the checkpoint nodes.
            foreach (PitDungeon dungeon in GetCheckpointDungeons())
            {
                dungeon.SendTo(session, tested);
            }
        }

        protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            
        }

        protected override ISbNetCommand GetNetCommand()
        {
            if (_command == null)
            {
                _command = new SetPlayerMapCommand();
            }
            _command.Set(this);
            return _command;
        }

        /// <summary>
        /// The cached dungeon set is cleared before the base notification, so anything reacting to
        /// the change rebuilds it from the current checkpoints.
        /// </summary>
        protected override void OnChanged()
        {
            _checkpointDungeons = null;
            base.OnChanged();
        }

        /// <summary>
        /// A node qualifies only if it is enabled, is a QuickTravel checkpoint, has an exit and has
        /// no portal destination.
        /// </summary>
        private static bool CanSeeCheckpoint(PitPlayer myPlayer, DungeonNode node)
        {
            if (node == null)
            {
                return false;
            }

            if (node.IsDisabled)
            {
                return false;
            }

            if (node.Checkpoint != CheckpointType.QuickTravel)
            {
                return false;
            }

            if (!node.HasExit)
            {
                return false;
            }

            if (node.PortalDestination != null)
            {
                return false;
            }

            // Guild-owned dungeons only keep checkpoints for members of that guild.
            if (node.Dungeon.Guild != null && node.Dungeon.Guild != myPlayer.Guild)
            {
                return false;
            }

            // On a locked server, only staff members keep checkpoints.
            if (node.Dungeon.Server.IsLocked && !myPlayer.StaffMember)
            {
                return false;
            }

            return true;
        }
    }
}
