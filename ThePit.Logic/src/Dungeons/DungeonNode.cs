/*
 * Models one cell of a dungeon grid: its map, weather, name, checkpoint, portal link, relic,
 * resource, guild ownership and the two-way walkable links to its four side cells. Init fills the
 * grid-neighbour references, and Connect links only to those, so Init must run first. Connect and
 * Disconnect keep both ends of a link and both NeighborCount values in step. Every setter returns
 * early on an unchanged value, then raises either a layout change or a private change. Each kind
 * bumps its own counter, so GetSetLayoutCommand and GetSetPrivateCommand refill their cached
 * network commands only after something changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NUtility.Shared;
using NUtility.Shared.Network;
using ThePit.Logic.Battles;
using ThePit.Logic.Guilds;
using ThePit.Logic.Network.Commands;

namespace ThePit.Logic.Dungeons
{
    /// <summary>
    /// State falls into two groups. Layout data is links, map, weather, name, checkpoint and
    /// portal; changing it also clears the cached visible set. Private data is relic, resource,
    /// guard and territory guilds and capture time. Each group has its own change counter and its
    /// own cached command.
    /// </summary>
    public class DungeonNode : SbHashedObject
    {
        
        //Static

        private static int _uniqueIdInc;

        
        //Fields

        public readonly DungeonNodeClientComponent Client;
        /// <summary>
        /// The constructor sets exactly one of Client and Server, chosen by Dungeon.IsServer; the
        /// other stays null.
        /// </summary>
        public readonly DungeonNodeServerComponent Server;
        public readonly PitDungeon Dungeon;
        /// <summary>
        /// Zero-based grid coordinates; the display strings add one to each. They are bytes, which
        /// lets GetPathId pack two coordinate pairs into one int.
        /// </summary>
        public readonly byte X;
        public readonly byte Y;
        /// <summary>
        /// Created with this node as its owner; IsGuildTerritoryGuarded scans its Values for ready
        /// squads.
        /// </summary>
        public readonly PitSquadContainer<DungeonNode> Squads;
        /// <summary>
        /// Taken from a static counter shared by every node of every dungeon in the process, so it
        /// depends on creation order, not on grid position.
        /// </summary>
        public readonly int UniqueTempId;
        /// <summary>
        /// Walkable links. Connect and Disconnect keep them mutual (N.S points back here) and
        /// recount NeighborCount; assigning a field directly skips both steps.
        /// </summary>
        public DungeonNode N, S, E, W;
        /// <summary>
        /// Number of non-null side links as of the last CalculateNeighborCount. Zero marks an
        /// isolated cell, which IsScenery, HasExit and the Can* checks test.
        /// </summary>
        public int NeighborCount;

        internal int F, G;
        internal DungeonNode Parent;
        /// <summary>
        /// Stays 1 until Map is set; the Map setter then replaces it with the modifier of the map's
        /// travel type.
        /// </summary>
        internal float MoveSpeedMod = 1f;

        private string _name = String.Empty;
        private DungeonPortalType _defaultPortalType;
        private MapType _map;
        private MapWeather _weather;
        private DungeonRelic _relic;
        private DungeonResource _resource;
        private DungeonNode _portalDestination;
        private PitGuild _guardGuild;
        private PitGuild _territoryGuild;
        private DateTime _captureEndTimeUtc;
        /// <summary>
        /// Number of nodes whose PortalDestination is currently this node. It is a count, not a
        /// flag, so clearing one of several portals that target this node leaves
        /// IsPortalDestination true.
        /// </summary>
        private int _portalDestinationCount;
        private CheckpointType _checkpoint;
        /// <summary>
        /// Cache for GetVisibleNodes; null means it must be rebuilt, and OnLayoutChanged resets it
        /// to null.
        /// </summary>
        private HashSet<DungeonNode> _visibleNodes;
        /// <summary>
        /// A single command instance is kept and refilled in place, so every caller of
        /// GetSetLayoutCommand receives the same object.
        /// </summary>
        private SetDungeonNodeLayoutCommand _layoutCommand;
        private SetDungeonNodePrivateCommand _privateCommand;
        /// <summary>
        /// Compared with the id stored in the matching cached command to decide whether that
        /// command needs refilling.
        /// </summary>
        private int _lastLayoutChangeId;
        private int _lastPrivateChangeId;

        
        //Properties

        public int LastLayoutChangeId => _lastLayoutChangeId;

        public int LastPrivateChangeId => _lastPrivateChangeId;

        /// <summary>
        /// Used in the GetCanBePortalTo error messages so the player can tell which node failed.
        /// </summary>
        public string FullName => $"{Dungeon.Name} {GridDisplayText}";

        /// <summary>
        /// Converts the zero-based coordinates for display, e.g. X=0, Y=7 gives "[1 / 8]".
        /// </summary>
        public string GridDisplayText => $"[{X + 1} / {Y + 1}]";

        /// <summary>
        /// Splits each axis into three bands: 0–4, 5–10 and above 10. Low Y counts as south and low
        /// X as west. For example, X=12, Y=2 falls in the east column and south row, giving
        /// "Southeast"; X=7, Y=7 gives "Central".
        /// </summary>
        public string CardinalDescription
        {
            get
            {
                if (X <= 4)
                {
                    if (Y <= 4) return "Southwest";
                    if (Y > 10) return "Northwest";
                    return "West";
                }

                if (X <= 10)
                {
                    if (Y <= 4) return "South";
                    if (Y > 10) return "North";
                    return "Central";
                }
                else
                {
                    if (Y <= 4) return "Southeast";
                    if (Y > 10) return "Northeast";
                    return "East";
                }
            }
        }

        /// <summary>
        /// Yields lazily in N, S, E, W order and reads the link fields at enumeration time, so
        /// links changed during a loop affect the remaining steps.
        /// </summary>
        public IEnumerable<DungeonNode> Neighbors
        {
            get
            {
                if (N != null) yield return N;
                if (S != null) yield return S;
                if (E != null) yield return E;
                if (W != null) yield return W;
            }
        }

        /// <summary>
        /// Raises a layout change without notifying neighbours, because nothing a neighbour derives
        /// depends on this node's name.
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                if (_name == value) return;

                _name = value;
                OnLayoutChanged(false);
            }
        }

        /// <summary>
        /// A cell with map and weather but no links is drawn but not walkable. GetVisibleNodes adds
        /// such cells next to a missing link.
        /// </summary>
        public bool IsScenery => NeighborCount <= 0 && _map != MapType.NULL && _weather != MapWeather.NULL;

        /// <summary>
        /// Either value being NULL disables the cell, regardless of its links.
        /// </summary>
        public bool IsDisabled => _map == MapType.NULL || _weather == MapWeather.NULL;

        public bool HasExit => NeighborCount > 0;

        /// <summary>
        /// Exactly one link. GetPathStatus uses it outside guild halls, and GetCanBePortalTo can
        /// require it.
        /// </summary>
        public bool IsCulDeSac => NeighborCount == 1;

        public bool CanBeCheckpoint => !IsDisabled && !IsPortal && HasExit;

        /// <summary>
        /// Never protected inside a guild hall. Otherwise a cell is protected if it has a
        /// checkpoint of any type, or if a linked neighbour has a QuickTravel checkpoint; unlinked
        /// grid cells do not count.
        /// </summary>
        public bool IsProtected
        {
            get
            {
                if (Dungeon.IsGuildHall) return false;
                if (_checkpoint != CheckpointType.NULL) return true;
                if (N != null && N._checkpoint == CheckpointType.QuickTravel) return true;
                if (S != null && S._checkpoint == CheckpointType.QuickTravel) return true;
                if (E != null && E._checkpoint == CheckpointType.QuickTravel) return true;
                return W != null && W._checkpoint == CheckpointType.QuickTravel;
            }
        }

        /// <summary>
        /// Propagates to neighbours because their IsProtected reads this node's checkpoint.
        /// </summary>
        public CheckpointType Checkpoint
        {
            get => _checkpoint;
            set
            {
                if (_checkpoint == value) return;

                _checkpoint = value;
                OnLayoutChanged(true);
            }
        }

        /// <summary>
        /// Only consulted by CurrentPortalType, and only when the destination dungeon has no guild.
        /// </summary>
        public DungeonPortalType DefaultPortalType
        {
            get => _defaultPortalType;
            set
            {
                if (_defaultPortalType == value) return;

                _defaultPortalType = value;
                OnLayoutChanged(false);
            }
        }

        /// <summary>
        /// Resolution order: no destination gives NULL; a destination in a guild-owned dungeon
        /// gives GuildHall whatever the default; otherwise the default type, with NULL mapped to
        /// Default.
        /// </summary>
        public DungeonPortalType CurrentPortalType
        {
            get
            {
                if (_portalDestination == null)
                    return DungeonPortalType.NULL;

                if (_portalDestination.Dungeon.Guild != null)
                    return DungeonPortalType.GuildHall;

                return _defaultPortalType == DungeonPortalType.NULL ? DungeonPortalType.Default : _defaultPortalType;
            }
        }

        /// <summary>
        /// Derives TravelType and MoveSpeedMod from the new map before notifying, so listeners see
        /// consistent values. It propagates because map affects neighbours' scenery and visibility.
        /// </summary>
        public MapType Map
        {
            get => _map;
            set
            {
                if (_map == value) return;

                _map = value;
                TravelType = _map.GetTravelType();
                MoveSpeedMod = TravelType.GetMoveSpeedMod();
                OnLayoutChanged(true);
            }
        }

        /// <summary>
        /// Propagates because weather decides IsScenery and IsDisabled, which the visible sets of
        /// nearby cells depend on.
        /// </summary>
        public MapWeather Weather
        {
            get => _weather;
            set
            {
                if (_weather == value) return;

                _weather = value;
                OnLayoutChanged(true);
            }
        }

        /// <summary>
        /// Keeps the relic's Node back-reference in step. The old relic is detached only if it
        /// still points here, so a relic already moved to another node keeps that link.
        /// </summary>
        public DungeonRelic Relic
        {
            get => _relic;
            set
            {
                if (_relic == value) return;

                var old = _relic;

                _relic = value;

                if (old != null && old.Node == this)
                    old.Node = null;

                if (_relic != null)
                    _relic.Node = this;

                OnPrivateChanged();
            }
        }

        /// <summary>
        /// Same back-reference handling as Relic, applied to the resource's Node.
        /// </summary>
        public DungeonResource Resource
        {
            get => _resource;
            set
            {
                if (_resource == value) return;

                var old = _resource;

                _resource = value;

                if (old != null && old.Node == this)
                    old.Node = null;

                if (_resource != null)
                    _resource.Node = this;

                OnPrivateChanged();
            }
        }

        /// <summary>
        /// Read by GetPathStatus to decide whether moving between cells meets guards.
        /// </summary>
        public PitGuild GuardGuild
        {
            get => _guardGuild;
            set
            {
                if (_guardGuild == value) return;

                _guardGuild = value;
                OnPrivateChanged();
            }
        }

        /// <summary>
        /// Mirrors ownership into each guild's Conquest.Nodes set: removed from the old guild's
        /// set, added to the new guild's set. Changing owners through this setter is what keeps
        /// those sets accurate.
        /// </summary>
        public PitGuild TerritoryGuild
        {
            get => _territoryGuild;
            set
            {
                if (_territoryGuild == value) return;

                var oldGuild = _territoryGuild;

                _territoryGuild = value;

                if (oldGuild != null)
                    oldGuild.Conquest.Nodes.Remove(this);

                if (_territoryGuild != null)
                    _territoryGuild.Conquest.Nodes.Add(this);

                OnPrivateChanged();
            }
        }

        /// <summary>
        /// GetExpectedTerritoryOwner keeps a non-AI territory guild only while the current time is
        /// before this value.
        /// </summary>
        public DateTime CaptureEndTimeUtc
        {
            get => _captureEndTimeUtc;
            set
            {
                if (_captureEndTimeUtc == value) return;

                _captureEndTimeUtc = value;
                OnPrivateChanged();
            }
        }

        /// <summary>
        /// Stricter than CanBePortalDestination. A portal source may not hold a checkpoint or
        /// already be a destination, while a destination may hold a checkpoint.
        /// </summary>
        public bool CanBePortal =>
            !IsDisabled
            && _checkpoint == CheckpointType.NULL
            && !IsPortal
            && !IsPortalDestination
            && HasExit;

        public bool CanBePortalDestination => !IsDisabled && !IsPortal && HasExit;

        public bool CanBePlayerSpawn => !IsDisabled && !IsPortal && HasExit;

        public bool IsPortal => _portalDestination != null;

        /// <summary>
        /// Portal that leads into a dungeon that is not a guild hall.
        /// </summary>
        public bool IsPublicPortal => _portalDestination != null && !_portalDestination.Dungeon.IsGuildHall;

        /// <summary>
        /// Returns 3 only for guild-hall corridor or entrance maps that lie inside a guild-hall
        /// dungeon; every other case returns 4.
        /// </summary>
        public int MaxSquadGuards
        {
            get
            {
                switch (_map)
                {
                    case MapType.GuildHallCorridor:
                    case MapType.GuildHallEntrance:
                        return !Dungeon.IsGuildHall ? 4 : 3;

                    default:
                        return 4;
                }
            }
        }

        /// <summary>
        /// Follows the same rule as MaxSquadGuards: 3 on guild-hall corridor or entrance maps
        /// inside a guild hall, otherwise 4.
        /// </summary>
        public int MaxSquadsPerTeam
        {
            get
            {
                switch (_map)
                {
                    case MapType.GuildHallCorridor:
                    case MapType.GuildHallEntrance:
                        return !Dungeon.IsGuildHall ? 4 : 3;

                    default:
                        return 4;
                }
            }
        }

        /// <summary>
        /// True only inside a guild-hall dungeon, and only on its entrance or reliquary maps.
        /// </summary>
        public bool FightingGuardsBlockMovement
        {
            get
            {
                switch (_map)
                {
                    case MapType.GuildHallEntrance:
                    case MapType.GuildHallReliquary:
                        return Dungeon.IsGuildHall;

                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Same test as the first guard in GetExpectedTerritoryOwner: the cell is linked, has a map
        /// and has weather.
        /// </summary>
        public bool CanBuildGuilds => NeighborCount > 0 && _map != MapType.NULL && _weather != MapWeather.NULL;

        /// <summary>
        /// Adds two exclusions to the buildable test: portals and protected cells cannot be
        /// guarded.
        /// </summary>
        public bool CanSquadsGuard => NeighborCount > 0 && _map != MapType.NULL && _weather != MapWeather.NULL && _portalDestination == null && !IsProtected;

        /// <summary>
        /// Only cells of a guild-owned dungeon can be edited. Checkpoints, entrance and corridor
        /// maps, and both ends of a portal are excluded, because those shape the hall's fixed
        /// structure.
        /// </summary>
        public bool CanGuildHallEdit
        {
            get
            {
                if (Dungeon.Guild == null) return false;
                if (_checkpoint != CheckpointType.NULL) return false;
                if (_map == MapType.GuildHallEntrance) return false;
                if (_map == MapType.GuildHallCorridor) return false;
                if (IsPortal) return false;
                if (IsPortalDestination) return false;
                return true;
            }
        }

        /// <summary>
        /// Tests the destination dungeon's Guild rather than IsGuildHall, as IsPortalToGuildHall
        /// does.
        /// </summary>
        public bool IsGuildEntrance => _portalDestination != null && _portalDestination.Dungeon.Guild != null;

        public bool IsPortalDestination => _portalDestinationCount > 0;

        public PitDungeon PortalDestinationDungeon => _portalDestination?.Dungeon;

        /// <summary>
        /// Each node is either a portal source, a destination, or neither. A destination may still
        /// receive more portals, which _portalDestinationCount counts.
        /// </summary>
        public DungeonNode PortalDestination
        {
            get => _portalDestination;
            set
            {
                if (_portalDestination == value) return;

                // All validation runs before any field is touched, so a thrown exception leaves
                // both nodes and any guild entrance unchanged.
                if (value != null)
                {
                    if (value == this)
                        throw new Exception("Node cannot target itself with a portal!");

                    if (IsPortalDestination)
                        throw new Exception("This node is already another portal's destination!");

                    if (value.IsPortal)
                        throw new Exception("Target node being set as portal destination is already a portal!");
                }

                var old = _portalDestination;

                _portalDestination = value;

                if (old != null)
                {
                    old._portalDestinationCount--;

                    var oldGuild = old.Dungeon.Guild;
                    // Clears the old guild's entrance only if it still names this node, so an
                    // entrance already moved elsewhere is kept.
                    if (oldGuild != null && oldGuild.EntranceNode == this)
                        oldGuild.EntranceNode = null;
                }

                if (_portalDestination != null)
                {
                    _portalDestination._portalDestinationCount++;

                    var newGuild = _portalDestination.Dungeon.Guild;
                    // Pointing a portal into a guild-owned dungeon makes this node that guild's
                    // entrance, replacing any previous one.
                    if (newGuild != null)
                        newGuild.EntranceNode = this;
                }

                OnLayoutChanged(true);
            }
        }

        /// <summary>
        /// Has a private setter and is written only by the Map setter, so it keeps its default
        /// until Map first changes.
        /// </summary>
        public MapTravelType TravelType { get; private set; }

        //Grid Neighbors
        public DungeonNode GridNeighborN { get; internal set; }
        /// <summary>
        /// Adjacent grid cells whether linked or not, filled by Init. Connect can link only to
        /// these, and GetVisibleNodes uses them to find scenery.
        /// </summary>
        public DungeonNode GridNeighborS { get; internal set; }
        public DungeonNode GridNeighborE { get; internal set; }
        public DungeonNode GridNeighborW { get; internal set; }
        public DungeonNode GridNeighborNW { get; internal set; }
        public DungeonNode GridNeighborNE { get; internal set; }
        public DungeonNode GridNeighborSE { get; internal set; }
        public DungeonNode GridNeighborSW { get; internal set; }


        //Constructor

        public DungeonNode(PitDungeon dungeon, byte x, byte y)
        {
            // Post-increment hands out 0, 1, 2, … in construction order.
            UniqueTempId = _uniqueIdInc++;

            Dungeon = dungeon;
            X = x;
            Y = y;
            Squads = new PitSquadContainer<DungeonNode>(this);
            // A node belongs to either the server or the client side of the dungeon, never both.
            Client = dungeon.IsServer ? null : new DungeonNodeClientComponent(this);
            Server = !dungeon.IsServer ? null : new DungeonNodeServerComponent(this);
        }


        //Methods

        public PitGuild GetExpectedTerritoryOwner(DateTime utcNow)
        {
            // Isolated or disabled cells have no owner, and neither does any cell of a server
            // dungeon whose IsLocked is true. On the client, Dungeon.Server is null, so the
            // pattern fails and the lock check is skipped.
            if (NeighborCount <= 0 || _map == MapType.NULL || _weather == MapWeather.NULL) return null;
            if (Dungeon.Server is { IsLocked: true }) return null;

            if (_portalDestination == null)
            {
                // AI ownership and the empty case are returned as they are, without the time
                // check.
                if (_territoryGuild == null || _territoryGuild.IsAI) return _territoryGuild;

                // A player guild holds a non-portal cell only until its capture time runs out;
                // afterwards the method falls through to null.
                if (utcNow < _captureEndTimeUtc)
                    return _territoryGuild;
            }
            else
            {
                // A portal belongs to the guild whose hall it leads to, or, failing that, to
                // whoever owns the destination cell. It has no owner if neither exists.
                var owner = _portalDestination.Dungeon.Guild;
                if (owner == null)
                {
                    if (_portalDestination._territoryGuild == null) return null;
                    owner = _portalDestination._territoryGuild;
                }

                // The portal also needs every linked neighbour to belong to that owner. For
                // example, with N and E linked and both held by G, the result is G; if E is
                // unowned, the result is null.
                if (N != null && N._territoryGuild != owner) return null;
                if (S != null && S._territoryGuild != owner) return null;
                if (E != null && E._territoryGuild != owner) return null;
                if (W != null && W._territoryGuild != owner) return null;

                return owner;
            }

            return null;
        }

        /// <summary>
        /// True when the node is owned and every linked neighbour either shares the owner or is a
        /// portal into that owner's hall. An owned cell with no links counts as locked.
        /// </summary>
        public bool IsGuildTerritoryLocked()
        {
            if (_territoryGuild == null) return false;
            if (N != null && N._territoryGuild != _territoryGuild && !N.IsPortalToGuildHall(_territoryGuild)) return false;
            if (S != null && S._territoryGuild != _territoryGuild && !S.IsPortalToGuildHall(_territoryGuild)) return false;
            if (E != null && E._territoryGuild != _territoryGuild && !E.IsPortalToGuildHall(_territoryGuild)) return false;
            if (W != null && W._territoryGuild != _territoryGuild && !W.IsPortalToGuildHall(_territoryGuild)) return false;
            return true;
        }

        /// <summary>
        /// The opposite test: true when the node is owned and no linked neighbour shares the owner
        /// or leads into its hall. An owned cell with no links is therefore both locked and hermit.
        /// </summary>
        public bool IsGuildTerritoryHermit()
        {
            if (_territoryGuild == null) return false;
            if (N != null && (N._territoryGuild == _territoryGuild || N.IsPortalToGuildHall(_territoryGuild))) return false;
            if (S != null && (S._territoryGuild == _territoryGuild || S.IsPortalToGuildHall(_territoryGuild))) return false;
            if (E != null && (E._territoryGuild == _territoryGuild || E.IsPortalToGuildHall(_territoryGuild))) return false;
            if (W != null && (W._territoryGuild == _territoryGuild || W.IsPortalToGuildHall(_territoryGuild))) return false;
            return true;
        }

        /// <summary>
        /// Looks for a squad of the owning guild with IsSkullReady, first on this cell and then on
        /// each linked neighbour. Squads standing on protected cells are ignored.
        /// </summary>
        public bool IsGuildTerritoryGuarded()
        {
            if (_territoryGuild == null)
                return false;

            if (!IsProtected && Squads.Values.Any(o => o.IsSkullReady && o.Guild == _territoryGuild))
                return true;

            if (N != null && !N.IsProtected && N.Squads.Values.Any(o => o.IsSkullReady && o.Guild == _territoryGuild))
                return true;

            if (S != null && !S.IsProtected && S.Squads.Values.Any(o => o.IsSkullReady && o.Guild == _territoryGuild))
                return true;

            if (E != null && !E.IsProtected && E.Squads.Values.Any(o => o.IsSkullReady && o.Guild == _territoryGuild))
                return true;

            return W != null
                && !W.IsProtected
                && W.Squads.Values.Any(o => o.IsSkullReady && o.Guild == _territoryGuild);
        }

        /// <summary>
        /// True if this cell or any linked neighbour is owned by the guild or is a portal into its
        /// hall. A null guild always gives false.
        /// </summary>
        public bool IsGuildTerritoryConnected(PitGuild guild)
        {
            if (guild == null) return false;
            if (_territoryGuild == guild || IsPortalToGuildHall(guild)) return true;
            if (N != null && (N._territoryGuild == guild || N.IsPortalToGuildHall(guild))) return true;
            if (S != null && (S._territoryGuild == guild || S.IsPortalToGuildHall(guild))) return true;
            if (E != null && (E._territoryGuild == guild || E.IsPortalToGuildHall(guild))) return true;
            if (W != null && (W._territoryGuild == guild || W.IsPortalToGuildHall(guild))) return true;
            return false;
        }

        /// <summary>
        /// Any owner other than exclude counts. With exclude null, any owned cell nearby gives
        /// true.
        /// </summary>
        public bool IsNearAnyGuildTerritory(PitGuild exclude)
        {
            if (_territoryGuild != null && _territoryGuild != exclude) return true;
            if (N != null && N._territoryGuild != null && N._territoryGuild != exclude) return true;
            if (S != null && S._territoryGuild != null && S._territoryGuild != exclude) return true;
            if (E != null && E._territoryGuild != null && E._territoryGuild != exclude) return true;
            if (W != null && W._territoryGuild != null && W._territoryGuild != exclude) return true;
            return false;
        }

        /// <summary>
        /// Checks this cell and the linked neighbours only; diagonal and unlinked cells are not
        /// considered.
        /// </summary>
        public bool IsNearPublicPortal()
        {
            if (IsPublicPortal) return true;
            if (N is { IsPublicPortal: true }) return true;
            if (S is { IsPublicPortal: true }) return true;
            if (E is { IsPublicPortal: true }) return true;
            return W is { IsPublicPortal: true };
        }

        /// <summary>
        /// Same neighbourhood as IsNearPublicPortal, testing IsProtected instead.
        /// </summary>
        public bool IsNearProtectedTile()
        {
            if (IsProtected) return true;
            if (N != null && N.IsProtected) return true;
            if (S != null && S.IsProtected) return true;
            if (E != null && E.IsProtected) return true;
            return W != null && W.IsProtected;
        }

        /// <summary>
        /// Checks the destination dungeon's Guild, so a portal into an unowned dungeon never
        /// matches.
        /// </summary>
        private bool IsPortalToGuildHall(PitGuild guild)
        {
            if (guild == null) return false;
            return _portalDestination != null && _portalDestination.Dungeon.Guild == guild;
        }

        /// <summary>
        /// The Dungeon's lookup can only return cells that already exist, so this is called once
        /// the grid is built. Until then every grid neighbour is null and Connect returns null.
        /// </summary>
        internal void Init()
        {
            GridNeighborN = Dungeon.GetGridNeighbor(this, Direction.N);
            GridNeighborS = Dungeon.GetGridNeighbor(this, Direction.S);
            GridNeighborE = Dungeon.GetGridNeighbor(this, Direction.E);
            GridNeighborW = Dungeon.GetGridNeighbor(this, Direction.W);
            GridNeighborNW = Dungeon.GetGridNeighbor(this, Direction.NW);
            GridNeighborNE = Dungeon.GetGridNeighbor(this, Direction.NE);
            GridNeighborSW = Dungeon.GetGridNeighbor(this, Direction.SW);
            GridNeighborSE = Dungeon.GetGridNeighbor(this, Direction.SE);
        }

        /// <summary>
        /// Clears links and content through the setters so notifications and back-references fire.
        /// With resetPortal false, the portal link and the destination's count survive.
        /// </summary>
        public void Reset(bool resetPortal)
        {
            Disconnect(Direction.N);
            Disconnect(Direction.S);
            Disconnect(Direction.E);
            Disconnect(Direction.W);
            Name = "";
            Map = MapType.NULL;
            // Weather becomes Normal, not NULL. The cell is still disabled because Map is NULL.
            Weather = MapWeather.Normal;
            if (resetPortal)
                PortalDestination = null;
            GuardGuild = null;
            TerritoryGuild = null;
            Relic = null;
            Resource = null;
            // Written to the field directly, so this step raises no change notification of its
            // own.
            _checkpoint = CheckpointType.NULL;
        }

        /// <summary>
        /// Decides whether moving from this cell to other meets guards. It only compares the two
        /// cells and does not check that they are linked.
        /// </summary>
        public DungeonNodePathStatus GetPathStatus(DungeonNode other, PitGuild myGuild)
        {
            if (other == null)
                return DungeonNodePathStatus.Blocked;

            if (_guardGuild == null)
                return DungeonNodePathStatus.Open;

            // Guards of different guilds, or an unguarded other cell, never block each other here.
            if (_guardGuild != other._guardGuild)
                return DungeonNodePathStatus.Open;

            if (!Dungeon.IsGuildHall)
            {
                // Outside guild halls, a run of cells guarded by the same guild blocks movement
                // only where one end is a cul-de-sac. The result is EnemyGuard or AllyGuard
                // depending on whether the guards belong to myGuild.
                if (!IsCulDeSac && !other.IsCulDeSac)
                    return DungeonNodePathStatus.Open;

                return _guardGuild != myGuild
                           ? DungeonNodePathStatus.EnemyGuard
                           : DungeonNodePathStatus.AllyGuard;
            }

            // Inside guild halls, guards block movement only if this cell or a linked neighbour
            // has a map whose guards block movement.
            if (_map.GetGuardsBlockMovement()
              || (N != null && N._map.GetGuardsBlockMovement())
              || (S != null && S._map.GetGuardsBlockMovement())
              || (E != null && E._map.GetGuardsBlockMovement())
              || (W != null && W._map.GetGuardsBlockMovement()))
            {
                return _guardGuild != myGuild
                           ? DungeonNodePathStatus.EnemyGuard
                           : DungeonNodePathStatus.AllyGuard;
            }

            return DungeonNodePathStatus.Open;
        }

        /// <summary>
        /// Counts non-null side links with nested conditionals; for example, N and E set with S and
        /// W null gives 2.
        /// </summary>
        private void CalculateNeighborCount()
        {
            if (N != null)
            {
                if (S != null)
                    NeighborCount = E != null ? W != null ? 4 : 3 : W != null ? 3 : 2;
                else
                    NeighborCount = E != null ? W != null ? 3 : 2 : W != null ? 2 : 1;
            }
            else if (S != null)
                NeighborCount = E != null ? W != null ? 3 : 2 : W != null ? 2 : 1;
            else
                NeighborCount = E != null ? W != null ? 2 : 1 : W != null ? 1 : 0;
        }

        /// <summary>
        /// Thin dispatcher; both branches are no-ops when the requested state already holds.
        /// </summary>
        public void SetIsConnected(Direction dir, bool connected)
        {
            if (connected) Connect(dir);
            else Disconnect(dir);
        }

        /// <summary>
        /// Returns the existing neighbour if already linked. Returns null if there is no grid cell
        /// in that direction. Otherwise it links both ends, recounts both, and raises layout
        /// changes that also reach the other neighbours of both cells.
        /// </summary>
        public DungeonNode Connect(Direction dir)
        {
            switch (dir)
            {
                case Direction.N:
                    if (N != null) return N;
                    if (GridNeighborN == null) return null;

                    N = GridNeighborN;
                    N.S = this;
                    // The neighbour is notified after its back-link is set, so its propagation
                    // already reaches this node.
                    N.OnLayoutChanged(true);
                    N.CalculateNeighborCount();

                    CalculateNeighborCount();
                    OnLayoutChanged(true);
                    return N;

                case Direction.S:
                    if (S != null) return S;
                    if (GridNeighborS == null) return null;

                    S = GridNeighborS;
                    S.N = this;
                    S.OnLayoutChanged(true);
                    S.CalculateNeighborCount();

                    CalculateNeighborCount();
                    OnLayoutChanged(true);
                    return S;

                case Direction.E:
                    if (E != null) return E;
                    if (GridNeighborE == null) return null;

                    E = GridNeighborE;
                    E.W = this;
                    E.OnLayoutChanged(true);
                    E.CalculateNeighborCount();

                    CalculateNeighborCount();
                    OnLayoutChanged(true);
                    return E;

                case Direction.W:
                    if (W != null) return W;
                    if (GridNeighborW == null) return null;

                    W = GridNeighborW;
                    W.E = this;
                    W.OnLayoutChanged(true);
                    W.CalculateNeighborCount();

                    CalculateNeighborCount();
                    OnLayoutChanged(true);
                    return W;

                default:
                    throw new EnumValueException();
            }
        }

        /// <summary>
        /// A missing link returns early without notifying anything. Diagonal directions throw, as
        /// in Connect.
        /// </summary>
        public void Disconnect(Direction dir)
        {
            switch (dir)
            {
                case Direction.N:
                    if (N == null) return;

                    // The neighbour is flagged before its back-link is cleared.
                    // OnLayoutChanged only clears caches and bumps ids, so the order does not
                    // change the result.
                    N.OnLayoutChanged(true);
                    N.S = null;
                    N.CalculateNeighborCount();
                    N = null;
                    break;

                case Direction.S:
                    if (S == null) return;

                    S.OnLayoutChanged(true);
                    S.N = null;
                    S.CalculateNeighborCount();
                    S = null;
                    break;

                case Direction.E:
                    if (E == null) return;

                    E.OnLayoutChanged(true);
                    E.W = null;
                    E.CalculateNeighborCount();
                    E = null;
                    break;

                case Direction.W:
                    if (W == null) return;

                    W.OnLayoutChanged(true);
                    W.E = null;
                    W.CalculateNeighborCount();
                    W = null;
                    break;

                default:
                    throw new EnumValueException();
            }

            // The link is cleared before this call, so its propagation no longer reaches the
            // detached neighbour; that neighbour was notified explicitly in the case above.
            CalculateNeighborCount();
            OnLayoutChanged(true);
        }

        /// <summary>
        /// Only side directions are valid; GetNeighbor throws for diagonals.
        /// </summary>
        public bool IsConnected(Direction dir) => GetNeighbor(dir) != null;

        public DungeonNode GetNeighbor(Direction dir)
        {
            switch (dir)
            {
                case Direction.N: return N;
                case Direction.S: return S;
                case Direction.E: return E;
                case Direction.W: return W;
                default:
                    throw new EnumValueException();
            }
        }

        /// <summary>
        /// Unlike GetNeighbor, this accepts the four diagonals as well, returning grid cells
        /// whether linked or not.
        /// </summary>
        public DungeonNode GetGridNeighbor(Direction dir)
        {
            switch (dir)
            {
                case Direction.N:
                    return GridNeighborN;
                case Direction.S:
                    return GridNeighborS;
                case Direction.E:
                    return GridNeighborE;
                case Direction.W:
                    return GridNeighborW;
                case Direction.NE:
                    return GridNeighborNE;
                case Direction.NW:
                    return GridNeighborNW;
                case Direction.SE:
                    return GridNeighborSE;
                case Direction.SW:
                    return GridNeighborSW;
                default:
                    throw new EnumValueException();
            }
        }

        /// <summary>
        /// Compares only the four links, so unlinked grid cells are not neighbours.
        /// </summary>
        public bool IsNeighbor(DungeonNode other)
        {
            if (other == null || other == this) return false;

            return N == other || S == other || E == other || W == other;
        }

        /// <summary>
        /// Returns NULL both for a null argument and for a cell that is not linked.
        /// </summary>
        public Direction GetNeighborDirection(DungeonNode neighbor)
        {
            if (neighbor == null)
                return Direction.NULL;

            if (N == neighbor)
                return Direction.N;

            if (S == neighbor)
                return Direction.S;

            if (E == neighbor)
                return Direction.E;

            if (W == neighbor)
                return Direction.W;

            return Direction.NULL;
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure sets the message. Basic validity comes
        /// first, then the cul-de-sac and public requirements, so a cell failing several checks
        /// reports only the first. On success, errorMsg is null.
        /// </summary>
        public bool GetCanBePortalTo(DungeonNode destination, bool requireDestinationPublic, bool requirePortalPublic, bool requireDestinationCulDeSac, bool requirePortalCulDeSac, out string errorMsg)
        {
            if (destination == null)
            {
                errorMsg = "The destination node is null!";
                return false;
            }

            if (IsPortal)
            {
                errorMsg = $"This is already an exit!\n({FullName})";
                return false;
            }

            if (IsPortalDestination)
            {
                errorMsg = $"This is another exit's destination!\n({FullName})";
                return false;
            }
            
            if (destination.IsPortal)
            {
                errorMsg = $"The destination is a portal!\n({destination.FullName})";
                return false;
            }

            if (destination.IsDisabled || !destination.HasExit)
            {
                errorMsg = "The destination is not a valid location!";
                return false;
            }

            if (IsDisabled || !HasExit)
            {
                errorMsg = "This is not a valid location!";
                return false;
            }

            // A cul-de-sac here means exactly one linked path, the same condition IsCulDeSac
            // tests.
            if (requireDestinationCulDeSac && destination.NeighborCount != 1)
            {
                errorMsg = $"Destination is not a cul-de-sac!\nRequires exactly 1 connecting path!\n({destination.FullName})";
                return false;
            }

            if (requirePortalCulDeSac && NeighborCount != 1)
            {
                errorMsg = $"This is not a cul-de-sac!\nRequires exactly 1 connecting path!\n({FullName})";
                return false;
            }

            if (requireDestinationPublic && destination.Dungeon.IsGuildHall)
            {
                errorMsg = "Destination dungeon is not public!";
                return false;
            }

            if (requirePortalPublic && Dungeon.IsGuildHall)
            {
                errorMsg = "This dungeon is not public!";
                return false;
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Builds a cached set of this cell and each linked neighbour. For each neighbour it adds
        /// that cell's onward link in the same direction and its two side links. A missing straight
        /// link is replaced by a scenery grid cell there. The set is the cache itself, so changes a
        /// caller makes to it persist until the next layout change.
        /// </summary>
        public HashSet<DungeonNode> GetVisibleNodes()
        {
            if (_visibleNodes != null)
                return _visibleNodes;

            _visibleNodes = new HashSet<DungeonNode> { this };

            if (N != null)
            {
                _visibleNodes.Add(N);

                // For example, if N is linked but N has no north link, the scenery cell two steps
                // north is shown if it exists.
                if (N.N != null)
                    _visibleNodes.Add(N.N);
                else if (IsSceneryNode(N.GridNeighborN))
                    _visibleNodes.Add(N.GridNeighborN);

                if (N.E != null)
                    _visibleNodes.Add(N.E);

                if (N.W != null)
                    _visibleNodes.Add(N.W);
            }
            else if (IsSceneryNode(GridNeighborN))
                _visibleNodes.Add(GridNeighborN);

            if (S != null)
            {
                _visibleNodes.Add(S);

                if (S.S != null)
                    _visibleNodes.Add(S.S);
                else if (IsSceneryNode(S.GridNeighborS))
                    _visibleNodes.Add(S.GridNeighborS);

                if (S.E != null)
                    _visibleNodes.Add(S.E);

                if (S.W != null)
                    _visibleNodes.Add(S.W);
            }
            else if (IsSceneryNode(GridNeighborS))
                _visibleNodes.Add(GridNeighborS);

            if (E != null)
            {
                _visibleNodes.Add(E);

                if (E.N != null)
                    _visibleNodes.Add(E.N);

                if (E.S != null)
                    _visibleNodes.Add(E.S);

                if (E.E != null)
                    _visibleNodes.Add(E.E);
                else if (IsSceneryNode(E.GridNeighborE))
                    _visibleNodes.Add(E.GridNeighborE);
            }
            else if (IsSceneryNode(GridNeighborE))
                _visibleNodes.Add(GridNeighborE);

            if (W != null)
            {
                _visibleNodes.Add(W);

                if (W.N != null)
                    _visibleNodes.Add(W.N);

                if (W.S != null)
                    _visibleNodes.Add(W.S);

                if (W.W != null)
                    _visibleNodes.Add(W.W);
                else if (IsSceneryNode(W.GridNeighborW))
                    _visibleNodes.Add(W.GridNeighborW);
            }
            else if (IsSceneryNode(GridNeighborW))
                _visibleNodes.Add(GridNeighborW);

            // Diagonal grid cells are added only when they are scenery; linked diagonals arrive
            // through the side neighbours above.
            if (IsSceneryNode(GridNeighborNW))
                _visibleNodes.Add(GridNeighborNW);

            if (IsSceneryNode(GridNeighborNE))
                _visibleNodes.Add(GridNeighborNE);

            if (IsSceneryNode(GridNeighborSW))
                _visibleNodes.Add(GridNeighborSW);

            if (IsSceneryNode(GridNeighborSE))
                _visibleNodes.Add(GridNeighborSE);

            return _visibleNodes;
        }

        /// <summary>
        /// Uses the larger of the two axis gaps, so diagonal steps count as one. For example, (2,3)
        /// and (4,1) differ by 2 and 2 and are within distance 2.
        /// </summary>
        public bool IsWithinDistance(int distance, DungeonNode other)
        {
            return Math.Abs(X - other.X) <= distance && Math.Abs(Y - other.Y) <= distance;
        }

        /// <summary>
        /// Refills the shared command only when the layout counter has moved since the last fill;
        /// otherwise the previous contents are returned unchanged.
        /// </summary>
        public ISbNetCommand GetSetLayoutCommand()
        {
            _layoutCommand ??= new SetDungeonNodeLayoutCommand();

            if (_layoutCommand.LastLayoutChangeId == _lastLayoutChangeId)
                return _layoutCommand;

            _layoutCommand.LastLayoutChangeId = _lastLayoutChangeId;
            _layoutCommand.Set(this);

            return _layoutCommand;
        }

        /// <summary>
        /// Same reuse scheme as GetSetLayoutCommand, driven by the private counter.
        /// </summary>
        public ISbNetCommand GetSetPrivateCommand()
        {
            _privateCommand ??= new SetDungeonNodePrivateCommand();

            if (_privateCommand.LastPrivateChangeId == _lastPrivateChangeId)
                return _privateCommand;

            _privateCommand.LastPrivateChangeId = _lastPrivateChangeId;
            _privateCommand.Set(this);

            return _privateCommand;
        }

        /// <summary>
        /// Propagation passes false to each neighbour, so a notification reaches at most one step
        /// and cannot bounce back in a loop.
        /// </summary>
        internal void OnLayoutChanged(bool propagateToNeighbors)
        {
            if (propagateToNeighbors)
            {
                N?.OnLayoutChanged(false);
                S?.OnLayoutChanged(false);
                E?.OnLayoutChanged(false);
                W?.OnLayoutChanged(false);
            }

            _visibleNodes = null;
            // Both kinds of change notify the dungeon; only layout changes drop the visible-node
            // cache.
            Dungeon.OnChildNodeChanged();

            _lastLayoutChangeId++;
        }

        /// <summary>
        /// Private data does not affect visibility, so the cache is kept and neighbours are not
        /// notified.
        /// </summary>
        internal void OnPrivateChanged()
        {
            Dungeon.OnChildNodeChanged();
            _lastPrivateChangeId++;
        }

        /// <summary>
        /// Directional: swapping the nodes gives a different id.
        /// </summary>
        public int GetPathId(DungeonNode other)
        {
            return GetPathId(X, Y, other.X, other.Y);
        }

        public override string ToString() => $"{Dungeon.Name} [{X + 1} / {Y + 1}]";

        /// <summary>
        /// Sets map, weather and the map's own name through the setters, and returns this node so
        /// calls can be chained.
        /// </summary>
        public DungeonNode SetAsGuildHall(MapType map)
        {
            Map = map;
            Weather = MapWeather.Normal;
            Name = map.GetName();
            return this;
        }

        //Static utils

        public static int GetPathId(byte x1, byte y1, byte x2, byte y2)
        {
            // Packs x1 into bits 0–7, y1 into 8–15, x2 into 16–23 and y2 into 24–31. For example,
            // (1,2,3,4) gives 1 + 512 + 196608 + 67108864 = 67305985. A y2 of 128 or more sets the
            // sign bit, giving a negative id.
            return x1 | (y1 << 8) | (x2 << 16) | (y2 << 24);
        }

        /// <summary>
        /// Null-safe wrapper so GetVisibleNodes can test grid cells at the edge of the dungeon.
        /// </summary>
        private static bool IsSceneryNode(DungeonNode node) => node != null && node.IsScenery;
    }
}
