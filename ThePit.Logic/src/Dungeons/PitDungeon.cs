/*
 * A dungeon here is a 16 by 16 grid of nodes, built lazily as one flat array indexed x + 16 * y.
 * Filtered views of that grid (enabled nodes, nodes with exits, portals, per-guild territory,
 * nearby dungeons) are cached, and OnChildNodeChanged clears them when a node reports a change.
 * Property setters normalise or clamp the value, skip no-op assignments and call OnChanged only on
 * a real change. Spawn queries walk the enabled nodes with exits and read each node's server-side
 * spawn point. For network sync, the invasion quest is sent before the dungeon, treasure hunt maps
 * after it, and one reused command carries the dungeon state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NUtility;
using NUtility.Shared;
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Quests;

namespace ThePit.Logic.Dungeons
{
    public class PitDungeon:PitObject
    {
        /// <summary>
        /// Filled by the first GetNearbyDungeons call from the list passed then; later calls return
        /// it and ignore their argument until OnChildNodeChanged resets it.
        /// </summary>
        private PitDungeon[]     _nearbyDungeons;

        /// <summary>
        /// These caches are null when stale and are rebuilt on next access.
        /// </summary>
        private DungeonNode[] _enabledNodes;
        private DungeonNode[] _enabledNodesWithExits;
        private DungeonNode[] _portalNodes;
        private DungeonNode[] _internalNodes;

        public const int MAP_SIZE = 16;
        /// <summary>
        /// 16 * 16 = 256 slots, one per grid cell, including disabled cells.
        /// </summary>
        public const int MAX_NODES = MAP_SIZE * MAP_SIZE;

        /// <summary>
        /// Built on first access and returned as the same array until OnChildNodeChanged clears it.
        /// </summary>
        public DungeonNode[] EnabledNodes
            => _enabledNodes ?? (_enabledNodes = GetNodes().Where(o => !o.IsDisabled).ToArray());

        public DungeonNode[] EnabledNodesWithExits
        {
            get
            {
                if (_enabledNodesWithExits != null)
                    return _enabledNodesWithExits;
                // Derived from EnabledNodes, so a node must be enabled and have an exit to appear
                // here.
                _enabledNodesWithExits = EnabledNodes.Where(o => o.HasExit).ToArray();
                return _enabledNodesWithExits;
            }
        }
        public DungeonNode[] PortalNodes
        {
            get
            {
                if (_portalNodes != null)
                    return _portalNodes;
                _portalNodes = EnabledNodes.Where(o => o.IsPortal).ToArray();
                return _portalNodes;
            }
        }
        /// <summary>
        /// Unfiltered: all 256 nodes, disabled ones included.
        /// </summary>
        public IEnumerable<DungeonNode> Nodes => GetNodes();

        public readonly PitSquadContainer<PitDungeon> Squads;
        private byte          _level;
        private PitGuild      _guild;
        private string        _region;
        private float         _mapX;
        private float         _mapY;
        private string        _gateKey = string.Empty;
        private PitQuest      _invasionQuest;
        private MapType        _worldMapVisualMap;
        private MapWeather     _worldMapVisualWeather;

        public readonly HashSet<PitQuest> AllQuests = new HashSet<PitQuest>();
        public readonly HashSet<ConsumableItem> AllTreasureHuntMaps = new HashSet<ConsumableItem>();
        public readonly HashSet<PitGuild> DeployedGuildHalls = new HashSet<PitGuild>();

        private readonly Dictionary<int, DungeonNode[]> _territory = new Dictionary<int, DungeonNode[]>();
        public readonly bool         IsServer;
        public readonly DungeonServerComponent Server;
        private CreateDungeonCommand _command;

        public bool IsGuildHall => _guild != null;
        /// <summary>
        /// Guild hall dungeons use 10 as their minimum guard item level, other dungeons use 1.
        /// </summary>
        public int  MinGuardItemLevel => _guild != null ?10 :(1);
        /// <summary>
        /// One above the dungeon level, so a level 40 dungeon allows items up to level 41.
        /// </summary>
        public int  MaxItemLevel => _level + 1;

        public float MapX
        {
            get { return _mapX; }
            set
            {
                // A near-equal comparison keeps tiny float differences from raising OnChanged.
                if (NFloat.NearEquals(_mapX, value))
                    return;
                _mapX = value;
                OnChanged();
            }
        }
        public float MapY
        {
            get { return _mapY; }
            set
            {
                if (NFloat.NearEquals(_mapY, value))
                    return;
                _mapY = value;
                OnChanged();
            }
        }
        /// <summary>
        /// Shown on the world map only when it is not a guild hall and its position is not at the
        /// origin; a dungeon left at (0, 0) stays hidden.
        /// </summary>
        public bool IsVisibleOnWorldMap => _guild == null && (!NFloat.IsNearZero(_mapX) || !NFloat.IsNearZero(_mapY));
        public byte       Level
        {
            get { return _level; }
            set
            {
                // The value is clamped to 1..40 before the equality test, so 0 becomes 1 and 55
                // becomes 40, and setting 55 on a level 40 dungeon raises no change.
                if (value < 1)
                    value = 1;
                else if (value > 40)
                    value = 40;
                if (_level == value)
                    return;
                _level = value;
                OnChanged();
            }
        }
        public PitGuild   Guild
        {
            get { return _guild; }
            set
            {
                if (_guild == value)
                    return;
                // Keeps the guild-to-dungeon link two-way. The old guild's GuildHallDungeon is
                // cleared only if it still points here, so a guild whose hall already moved
                // elsewhere is left alone.
                var oldGuild = _guild;
                _guild = value;
                if (oldGuild?.GuildHallDungeon == this)
                    oldGuild.GuildHallDungeon = null;
                if (_guild != null)
                    _guild.GuildHallDungeon = this;
                OnChanged();
            }
        }
        public string     Region
        {
            get { return _region; }
            set
            {
                if (_region == value)
                    return;
                _region = value;
                OnChanged();
            }
        }
        public bool       CanBuildGuilds
        {
            get
            {
                // Guilds can only be built in an unowned dungeon of level 10 or more that has no
                // gate key and is not locked.
                if (_guild != null)
                    return false;
                if (_level < 10)
                    return false;
                if (!string.IsNullOrEmpty(_gateKey))
                    return false;
                // Server is null when not running as server, so the lock check applies on the
                // server only.
                if (Server!=null && Server.IsLocked)
                    return false;
                return true;
            }
        }
        public bool       HasGateKey => !string.IsNullOrEmpty(_gateKey);
        public string     GateKey
        {
            get { return _gateKey; }
            set
            {
                // Null is stored as an empty string, so HasGateKey and the equality check treat
                // null and empty alike.
                value = value ?? string.Empty;
                if (_gateKey == value)
                    return;
                _gateKey = value;
                OnChanged();
            }
        }
        public PitQuest   InvasionQuest
        {
            get { return _invasionQuest; }
            set
            {
                if(_invasionQuest == value)
                    return;
                _invasionQuest = value;
                OnChanged();
            }
        }
        public MapType     WorldMapVisualMap
        {
            get { return _worldMapVisualMap; }
            set
            {
                if (_worldMapVisualMap == value)
                    return;
                _worldMapVisualMap = value;
                OnChanged();
            }
        }
        public MapWeather   WorldMapVisualWeather
        {
            get { return _worldMapVisualWeather; }
            set
            {
                if (_worldMapVisualWeather == value)
                    return;
                _worldMapVisualWeather = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Only a server-side instance gets a DungeonServerComponent; otherwise Server stays null.
        /// </summary>
        public PitDungeon(bool isServer)
        {
            IsServer = isServer;
            Squads   = new PitSquadContainer<PitDungeon>(this);
            Server = isServer ? new DungeonServerComponent(this) : null;
        }

        protected DungeonNode[] GetNodes()
        {
            if (_internalNodes != null)
                return _internalNodes;
            // The array is assigned before the loops, so any GetNodes or GetNode call made while
            // nodes initialise returns this same array.
            _internalNodes = new DungeonNode[MAX_NODES];
            // Every node is constructed before any Init runs, so a lookup during Init finds all
            // cells populated. For example, cell x=3, y=2 is stored at index 3 + 16 * 2 = 35.
            for(byte x = 0;x<MAP_SIZE;x++)
            for (byte y = 0; y < MAP_SIZE; y++)
                _internalNodes[x+MAP_SIZE*y] = new DungeonNode(this,x,y);

            for (byte x = 0; x < MAP_SIZE; x++)
                for (byte y = 0; y < MAP_SIZE; y++)
                    _internalNodes[x + MAP_SIZE * y].Init();
            return _internalNodes;
        }

        public PitDungeon[] GetNearbyDungeons(IEnumerable<PitDungeon> allDungeons)
        {
            if (_nearbyDungeons != null)
                return _nearbyDungeons;
            _nearbyDungeons = InternalGetNearbyDungeons(allDungeons).ToArray();
            return _nearbyDungeons;
        }

        /// <summary>
        /// A dungeon is yielded once if it shares this region, ignoring case, and once more for
        /// each portal leading to it, so the result can list it several times. Two dungeons with
        /// null regions compare equal here.
        /// </summary>
        private IEnumerable<PitDungeon> InternalGetNearbyDungeons(IEnumerable<PitDungeon> allDungeons)
        {
            foreach (PitDungeon dungeon in allDungeons)
            {
                if (dungeon == this)
                    continue;

                if (string.Equals(_region, dungeon._region, StringComparison.OrdinalIgnoreCase))
                    yield return dungeon;

                foreach (DungeonNode portal in PortalNodes)
                {
                    if (ReferenceEquals(portal.PortalDestination.Dungeon, dungeon))
                        yield return dungeon;
                }
            }
        }

        /// <summary>
        /// The result is cached by guild Id until the next node change. It holds the enabled nodes
        /// with exits whose TerritoryGuild is this exact guild instance.
        /// </summary>
        public DungeonNode[] GetGuildTerritory(PitGuild guild)
        {
            if (guild == null)
                throw new ArgumentNullException("guild");
            DungeonNode[] territory;
            // On a cache miss the territory is computed and stored, even when empty, so a guild
            // with no nodes is not rescanned.
            if (_territory.TryGetValue(guild.Id, out territory))
                return territory;
            territory = EnabledNodesWithExits.Where(o => ReferenceEquals(o.TerritoryGuild, guild)).ToArray();
            _territory[guild.Id] = territory;
            return territory;
        }

        /// <summary>
        /// Clears every derived cache so the next access rebuilds it from the nodes; the grid array
        /// itself is kept.
        /// </summary>
        internal void OnChildNodeChanged()
        {
            _enabledNodes = null;
            _enabledNodesWithExits = null;
            _portalNodes = null;
            _nearbyDungeons = null;
            if (_territory.Count > 0)
                _territory.Clear();
        }

        /// <summary>
        /// Spawn points that are missing or disabled are skipped; only enabled nodes with exits are
        /// visited.
        /// </summary>
        public IEnumerable<PitSpawnPoint> GetSpawnPoints()
        {
            foreach (var node in EnabledNodesWithExits)
            {
                if (node.Server.Spawn == null)
                    continue;
                if (node.Server.Spawn.IsDisabled)
                    continue;
                yield return node.Server.Spawn;
            }
        }

        public IEnumerable<DungeonNode> GetSpawnNodes()
        {
            foreach (var node in EnabledNodesWithExits)
            {
                if (node.Server.Spawn == null)
                    continue;
                if (node.Server.Spawn.IsDisabled)
                    continue;
                yield return node;
            }
        }

        /// <summary>
        /// A node is yielded only if its enabled spawn matches both the faction and the AI type.
        /// </summary>
        public IEnumerable<DungeonNode> GetSpawnNodes(DireFaction faction, FighterAiType aiType)
        {
            foreach (var node in EnabledNodesWithExits)
            {
                var spawn = node.Server.Spawn;
                if (spawn == null)
                    continue;
                if (spawn.IsDisabled)
                    continue;
                if (spawn.Faction != faction || spawn.AiType != aiType)
                    continue;
                yield return node;
            }
        }

        /// <summary>
        /// Any stops at the first matching node.
        /// </summary>
        public bool HasSpawnNode(DireFaction faction, FighterAiType aiType) => GetSpawnNodes(faction, aiType).Any();

        /// <summary>
        /// Passing DireFaction.NULL matches every faction. The method returns null, not an empty
        /// dictionary, when no spawn matches.
        /// </summary>
        public Dictionary<DungeonNode, PitSpawnPoint> GetSpawnPoints(FighterAiType aiType, DireFaction faction = DireFaction.NULL)
        {
            Dictionary<DungeonNode, PitSpawnPoint> result = null;
            foreach (var node in GetSpawnNodes())
            {
                var spawn = node.Server.Spawn;
                if (spawn.AiType != aiType)
                    continue;
                if (faction != DireFaction.NULL && faction != spawn.Faction)
                    continue;
                if (result == null)
                    result = new Dictionary<DungeonNode, PitSpawnPoint>();
                result[node] = spawn;
            }
            return result;
        }

        /// <summary>
        /// Groups every enabled spawn by faction; with no spawns the dictionary is empty.
        /// </summary>
        public Dictionary<DireFaction, List<PitSpawnPoint>> GetSpawnsByFaction()
        {
            var result = new Dictionary<DireFaction, List<PitSpawnPoint>>();
            foreach (var node in GetSpawnNodes())
            {
                var spawn = node.Server.Spawn;
                List<PitSpawnPoint> list;
                if (!result.TryGetValue(spawn.Faction, out list))
                {
                    list = new List<PitSpawnPoint>();
                    result[spawn.Faction] = list;
                }
                list.Add(spawn);
            }
            return result;
        }

        /// <summary>
        /// Each enabled spawn of the given faction adds one to the counter for its AI type. Any AI
        /// type other than the four listed throws EnumValueException.
        /// </summary>
        public void GetSpawnCounts(DireFaction faction, out int deityCount, out int leaderCount, out int officerCount, out int minionCount)
        {
            deityCount = 0;
            leaderCount = 0;
            officerCount = 0;
            minionCount = 0;
            foreach (var node in EnabledNodesWithExits)
            {
                var spawn = node.Server.Spawn;
                if(spawn == null)
                    continue;
                if(spawn.IsDisabled)
                    continue;
                if(spawn.Faction != faction)
                    continue;
                switch (spawn.AiType)
                {
                    case FighterAiType.Deity:
                        deityCount++;break;
                    case FighterAiType.Leader:
                        leaderCount++; break;
                    case FighterAiType.Officer:
                        officerCount++; break;
                    case FighterAiType.Minion:
                        minionCount++; break;
                    default:
                        throw new EnumValueException();
                }
            }
        }

        /// <summary>
        /// Coordinates outside 0..15 return null, so GetNode(16, 0) or GetNode(-1, 3) yields null
        /// instead of throwing.
        /// </summary>
        public DungeonNode GetNode(int x, int y)
        {
            if (x < 0 || y < 0 || x >= MAP_SIZE || y >= MAP_SIZE)
                return null;
            return GetNodes()[x +MAP_SIZE*y];
        }

        /// <summary>
        /// North is +Y and south is -Y. A step off the grid returns null through GetNode: from (0,
        /// 5), W asks for (-1, 5) and gets null.
        /// </summary>
        internal DungeonNode GetGridNeighbor(DungeonNode source, Direction dir)
        {
            if (source == null)
                return null;
            switch (dir)
            {
                case Direction.N:return GetNode(source.X, (source.Y + 1));
                case Direction.S:return GetNode(source.X,(source.Y-1));
                case Direction.E:return GetNode(source.X + 1, source.Y);
                case Direction.W:return GetNode(source.X -1, source.Y);
                case Direction.NW:return GetNode(source.X-1, source.Y + 1);
                case Direction.NE:return GetNode(source.X+1, source.Y + 1);
                case Direction.SW:return GetNode(source.X-1, source.Y - 1);
                case Direction.SE:return GetNode(source.X + 1, source.Y-1);
                default:throw new EnumValueException();
            }
        }

        /// <summary>
        /// MAP_SIZE / 2 is 8, so this returns node (8, 8) at index 8 + 16 * 8 = 136.
        /// </summary>
        public DungeonNode GetCenterNode() => GetNode(MAP_SIZE / 2, MAP_SIZE / 2);

        /// <summary>
        /// Makes at most 100 random picks from the enabled nodes with exits. It returns null if
        /// every pick was rejected; a treasure node is one holding a relic or a resource.
        /// </summary>
        public DungeonNode GetRandomNodeAny(bool excludeTreasures, bool excludePortals)
        {
            var nodes = EnabledNodesWithExits;
            int attempts = 100;
            while (attempts-- > 0)
            {
                var node = nodes.Random();
                if(excludeTreasures && (node.Relic != null || node.Resource != null))
                    continue;
                if(excludePortals && node.PortalDestination != null)
                    continue;
                return node;
            }
            return null;
        }

        /// <summary>
        /// Sends a change at a node to the players who have a squad in this dungeon.
        /// </summary>
        public void SendToWatchers(DungeonNode node, ISbNetCommand command)
        {
            // Every player with a squad in this dungeon receives the command.
            foreach (var player in Squads.Players)
                player.Send(command);
        }

        /// <summary>
        /// The invasion quest is sent ahead of the dungeon, with the same tested set passed along.
        /// </summary>
        protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            if (_invasionQuest != null)
                _invasionQuest.SendTo(session,tested);
        }
        protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            // Each treasure hunt map is sent after the dungeon, sharing the tested set.
            foreach(var item in AllTreasureHuntMaps)
                item.SendTo(session,tested);
        }

        protected override ISbNetCommand GetNetCommand()
        {
            // A single command instance is created once and refilled by Set on each call, so it
            // carries the dungeon's state at the time of the call.
            if(_command == null)
                _command = new CreateDungeonCommand();
            _command.Set(this);
            return _command;
        }
    }
}
