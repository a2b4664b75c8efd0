/*
 * Renders the dungeon that the client's selected squad is in, and turns clicks on that view into
 * squad commands. Every frame OnManagerUpdate either tears everything down through Cleanup
 * (outside Dungeon mode, or when no dungeon is selected) or runs three steps in order:
 * UpdateSelectedSquad resolves a pending attack, UpdateDungeonMap rebuilds node tiles, highlights,
 * props, fog, guard icons and move-path markers, and UpdateDungeonSquads syncs one controller per
 * squad. Node displays live in _displayByNode and squad controllers in _squadControllers. The
 * static command methods forward orders to the client and set the static _forceMapRefresh flag so
 * the next frame skips the map throttle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NUtility.Shared;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Guilds;
using ThePit.Logic.Players;
using UnityEngine;
using UnityEngine.EventSystems;

public class DireDungeonManager : SbManager<DireDungeonManager>
{
    /// <summary>
    /// Static, so a single pathfinder serves every instance; only TryRefreshMap calls it, and only
    /// when the selected squad's start or target node changes.
    /// </summary>
    private static readonly DungeonPathfinder _pathfinder = new DungeonPathfinder();

    /// <summary>
    /// Guard icons are claimed from these pools by a running index during each refresh, and entries
    /// past the last claimed index are disabled at the end of TryRefreshMap.
    /// </summary>
    private List<GameObject> _iconGuardAllyPool;
    private List<GameObject> _iconGuardEnemyPool;
    /// <summary>
    /// One icon per compass direction, created lazily by GetCanMoveIcon and then reused by moving
    /// it and toggling it on or off.
    /// </summary>
    private GameObject _iconCanMoveN, _iconCanMoveS, _iconCanMoveE, _iconCanMoveW;
    
    private GameObject _pathEndObj;
    /// <summary>
    /// Path segment objects are reused across refreshes. PrepareIconPools clears every InUse flag,
    /// and EnableMovePath sets it again on each segment it places.
    /// </summary>
    private readonly List<MovePathObj> _movePathPool = new List<MovePathObj>();
    /// <summary>
    /// Holds at most one start marker per first-step direction, created on demand by
    /// EnableMovePath.
    /// </summary>
    private readonly Dictionary<Direction, GameObject> _movePathStarts = new Dictionary<Direction, GameObject>();

    /// <summary>
    /// Newly spawned tiles, relics, portals, resources and fog objects take these Y values, while X
    /// and Z come from the node display's position.
    /// </summary>
    public const float TILE_HIDDEN_Y_OFFSET = -3f;
    public const float RELIC_HIDDEN_Y_OFFSET = -3f;
    /// <summary>
    /// A resource model is shifted 2.5 units along both X and Z from the node's position, so it
    /// does not sit at the tile centre.
    /// </summary>
    public const float RESOURCE_X_OFFSET = 2.5f;
    public const float RESOURCE_Z_OFFSET = 2.5f;
    public const float PORTAL_HIDDEN_Y_OFFSET = -3f;
    public const float FOG_OF_WAR_HIDDEN_Y_OFFSET = -2f;
    
    /// <summary>
    /// Static so that the static command methods can set it. When it is true, the next
    /// TryRefreshMap runs even if nothing it tracks has changed, and then clears the flag.
    /// </summary>
    private static bool _forceMapRefresh;
    
    private Dictionary<DungeonNode, DungeonNodeDisplay> _displayByNode;

    /// <summary>
    /// Double-click detection works by comparing a click against the time and node of the previous
    /// grid click.
    /// </summary>
    private float _lastGridSelectTime;
    private DungeonNode _lastGridSelectNode;

    /// <summary>
    /// The path is cached here and recomputed only when its start or end node changes, so an
    /// unchanged move order does not rerun the pathfinder on each refresh.
    /// </summary>
    private DungeonNode _lastPathStart;
    private DungeonNode _lastPathEnd;
    private List<DungeonNode> _lastPath;

    /// <summary>
    /// The guild seen at the previous refresh. When the player's guild changes, every territory
    /// highlight is destroyed so it can be rebuilt with the correct own-guild or enemy prefab.
    /// </summary>
    private PitGuild _myLastGuild;

    private Dictionary<PitSquad, DungeonSquadController> _squadControllers;
    /// <summary>
    /// These fields are snapshots from the last refresh. TryRefreshMap compares them with the
    /// current values to decide whether it can skip a frame.
    /// </summary>
    private PitDungeon _lastUpdateDungeon;
    private PitSquad _lastSelectedSquad;
    private DungeonNode _lastSelectedNode;
    private DungeonNode _lastMoveToNode;
    private SquadAction _lastSelectedAction;

    protected override void OnManagerAwake()
    {
    }

    protected override void OnManagerStart()
    {
        var prefabs = SbManager<DireDungeonPrefabManager>.Instance;
        var squadPositions = prefabs.SquadPositions.GetPositions();
        // Copies the prefab-defined squad positions into the shared DungeonMath array. Array.Copy
        // throws if the destination is shorter than the source.
        Array.Copy(squadPositions, 0, DungeonMath.SquadPositions, 0, squadPositions.Length);
    }

    protected override void OnManagerDestroy()
    {
    }

    protected override void OnManagerUpdate()
    {
        // While a load or mode change is pending, nothing is updated or destroyed, and the
        // existing objects stay as they are.
        if (UiManager.IsLoadPending || UiManager.IsModeChangePending) return;

        var mode = UiManager.Mode;
        if (mode != ClientGameMode.Dungeon)
        {
            // Leaving Dungeon mode destroys every spawned object, so entering a dungeon again
            // rebuilds the view from scratch.
            Cleanup();
            return;
        }

        TryUpdateDungeon();
    }

    private void Cleanup()
    {
        // Nulling the snapshot fields makes the next TryRefreshMap differ from its snapshot, so
        // the first frame after a cleanup always refreshes. Nulling _lastUpdateDungeon makes
        // UpdateDungeonSquads treat that frame as a dungeon swap.
        _lastSelectedSquad = null;
        _lastSelectedNode = null;
        _lastMoveToNode = null;
        _lastUpdateDungeon = null;

        TryDestroyNodes();
        TryDestroyIcons();
        TryDestroySquads();
    }

    private void TryUpdateDungeon()
    {
        var client = ClientManager.Client;
        var selectedSquad = client.SelectedSquad;
        var dungeon = selectedSquad?.MyDungeon;

        if (dungeon != null)
        {
            var myPlayer = client.MyPlayer;
            var prefabs = SbManager<DireDungeonPrefabManager>.Instance;
            
            // Order matters here. A pending attack is resolved before the map is read, and the map
            // runs before squads. On the very first frame _squadControllers is still null during
            // the map update, so GetSquadController returns null and the move icons stay hidden.
            UpdateSelectedSquad(client, selectedSquad);
            UpdateDungeonMap(prefabs, myPlayer, selectedSquad, dungeon);
            UpdateDungeonSquads(myPlayer, selectedSquad, dungeon);
        }
        else
        {
            Cleanup();
        }
    }

    private void PrepareIconPools()
    {
        // RemoveAll with == null relies on Unity's overloaded equality, so it also drops icons
        // that were destroyed elsewhere and would otherwise throw when reused.
        if (_iconGuardAllyPool == null) _iconGuardAllyPool = new List<GameObject>();
        else _iconGuardAllyPool.RemoveAll(o => o == null);

        if (_iconGuardEnemyPool == null) _iconGuardEnemyPool = new List<GameObject>();
        else _iconGuardEnemyPool.RemoveAll(o => o == null);

        _movePathPool.RemoveAll(o => o.Obj == null);
        // Marks every path segment as free, so EnableMovePath can reassign segments during this
        // refresh.
        _movePathPool.ForEach(o => o.InUse = false);
    }

    private void SetCanMoveIcons(DireDungeonPrefabManager prefabs, DungeonNode node, DungeonNodePathStatus status, Direction dir)
    {
        var pathIcon = GetCanMoveIcon(prefabs, dir);

        // A direction's icon is shown only for an Open path that IsBlocked does not report as
        // blocked. Every other status hides the icon.
        if (status == DungeonNodePathStatus.Open && !status.IsBlocked())
        {
            pathIcon.Enable(false);
            pathIcon.transform.position = DungeonMath.GetPathPosition(node.X, node.Y, 0f, dir);
        }
        else
        {
            pathIcon.Disable();
        }
    }

    private void DisableCanMoveIcons()
    {
        if (_iconCanMoveN != null && _iconCanMoveN.activeSelf) _iconCanMoveN.SetActive(false);
        if (_iconCanMoveS != null && _iconCanMoveS.activeSelf) _iconCanMoveS.SetActive(false);
        if (_iconCanMoveE != null && _iconCanMoveE.activeSelf) _iconCanMoveE.SetActive(false);
        if (_iconCanMoveW != null && _iconCanMoveW.activeSelf) _iconCanMoveW.SetActive(false);
    }

    /// <summary>
    /// Instantiates the icon for a direction on first request and returns the same object
    /// afterwards. Any value other than N, S, E or W returns null.
    /// </summary>
    private GameObject GetCanMoveIcon(DireDungeonPrefabManager prefabs, Direction dir)
    {
        switch (dir)
        {
            case Direction.N:
                if (_iconCanMoveN == null) _iconCanMoveN = Instantiate(prefabs.IconCanMoveNPrefab);
                return _iconCanMoveN;
            case Direction.S:
                if (_iconCanMoveS == null) _iconCanMoveS = Instantiate(prefabs.IconCanMoveSPrefab);
                return _iconCanMoveS;
            case Direction.E:
                if (_iconCanMoveE == null) _iconCanMoveE = Instantiate(prefabs.IconCanMoveEPrefab);
                return _iconCanMoveE;
            case Direction.W:
                if (_iconCanMoveW == null) _iconCanMoveW = Instantiate(prefabs.IconCanMoveWPrefab);
                return _iconCanMoveW;
            default:
                return null;
        }
    }

    /// <summary>
    /// Expects path[0] to be the squad's current node. For each step it takes the direction from
    /// the previous node to the next one. The first step places a start marker on the start node's
    /// edge. Each later step places, at the previous node, a segment joining the side the path
    /// entered from to the side it leaves by. For example, with A→B to the east and B→C to the
    /// north, the start marker sits on A's east edge, B gets a segment from the inverse of E to N,
    /// and the end marker sits at C facing the inverse of N.
    /// </summary>
    private void EnableMovePath(List<DungeonNode> path)
    {
        var count = path.Count;

        GameObject firstObj = null;

        var lastNode = path[0];

        var prefabs = SbManager<DireDungeonPrefabManager>.Instance;
        var movePathPrefabs = prefabs.MovePaths;
        var lastDir = Direction.NULL;
        for (var i = 1; i < count; i++)
        {
            var curNode = path[i];
            var dir = lastNode.GetNeighborDirection(curNode);

            if (dir == Direction.NULL)
            {
                // A step between nodes that are not neighbours is logged and skipped. lastNode is
                // not advanced, so the next step is measured from the same node.
                Debug.LogError($"EnableMovePath DIR=NULL [{i}] {lastNode} -> {curNode}");
                continue;
            }

            if (lastDir == Direction.NULL)
            {
                if (!_movePathStarts.TryGetValue(dir, out var startObj) || startObj == null)
                {
                    startObj = Instantiate(movePathPrefabs.GetStart(dir));
                    _movePathStarts[dir] = startObj;
                }

                if (!startObj.activeSelf)
                    startObj.SetActive(true);
                startObj.transform.position = DungeonMath.GetPathEndPosition(lastNode, 0f, dir);
                firstObj = startObj;
            }
            else
            {
                // Reuses a free segment with the same entry and exit sides, and instantiates a new
                // one only when none is available.
                MovePathObj moveObj = _movePathPool.FirstOrDefault(o => o.InUse == false && o.Start == lastDir && o.End == dir);
                if (moveObj == null)
                {
                    var obj = Instantiate(movePathPrefabs.GetPath(lastDir, dir));
                    moveObj = new MovePathObj(lastDir, dir, obj);
                    _movePathPool.Add(moveObj);
                }

                moveObj.InUse = true;

                if (!moveObj.Obj.activeSelf)
                    moveObj.Obj.SetActive(true);
                moveObj.Obj.transform.position = DungeonMath.GetNodePosition(lastNode, 0f);
            }

            lastNode = curNode;
            // The next segment is keyed by the side it was entered from, which is the opposite of
            // the direction just travelled.
            lastDir = dir.Inverse();
        }

        if (_pathEndObj == null) _pathEndObj = Instantiate(movePathPrefabs.PathEnd);
        if (!_pathEndObj.activeSelf)
            _pathEndObj.SetActive(true);
        _pathEndObj.transform.position = DungeonMath.GetPathEndPosition(lastNode, 0f, lastDir);


        // Hides every segment not claimed in this pass and every start marker except the one just
        // placed. The end marker is left visible.
        DisableMovePath(true, true, firstObj);
    }

    /// <summary>
    /// The flags decide what survives: claimed segments, the end marker, and one start marker.
    /// Passing false, false, null hides every path object.
    /// </summary>
    private void DisableMovePath(bool excludeInUse, bool excludePathEnd, GameObject excludeStartObj)
    {
        foreach (var movePathObj in _movePathPool)
        {
            if (excludeInUse && movePathObj.InUse) continue;
            if (!movePathObj.Obj.activeSelf) continue;
            movePathObj.Obj.SetActive(false);
        }

        foreach (var startObj in _movePathStarts.Values)
        {
            if (startObj == null) continue;
            if (startObj == excludeStartObj) continue;
            if (!startObj.activeSelf) continue;
            startObj.SetActive(false);
        }

        if (!excludePathEnd && _pathEndObj != null && _pathEndObj.activeSelf)
            _pathEndObj.SetActive(false);
    }

    /// <summary>
    /// Matches the clicked object against node colliders first, then relics, then resources, each
    /// through a linear scan of all displays. It returns true only when one of them matched.
    /// </summary>
    public bool OnDungeonGridSelected(GameObject obj, PointerEventData.InputButton input)
    {
        var selectedSquad = ClientManager.SelectedSquad;

        if (_displayByNode == null || selectedSquad == null || obj == null)
            return false;

        var displayItem = _displayByNode.Values.FirstOrDefault(o => o.Collider == obj);
        if (displayItem != null)
        {
            var node = displayItem.Node;

            // A second click on the same node within one second counts as a double-click. With a
            // left button, the first click moves the selected squad and the second sends all
            // eligible squads.
            var doubleClick = Time.time - _lastGridSelectTime < 1f && _lastGridSelectNode == node;
            _lastGridSelectTime = Time.time;
            _lastGridSelectNode = node;

            // A double-click or any non-left click sends every one of the player's squads in this
            // dungeon that is not fighting, guarding, already heading to this node, or following
            // another target.
            if (doubleClick || input != PointerEventData.InputButton.Left)
            {
                var dungeon = node.Dungeon;
                var myPlayer = ClientManager.MyPlayer;

                foreach (var squad in myPlayer.Squads.Values)
                {
                    if (squad.MyDungeon != dungeon) continue;

                    var state = squad.State;
                    if (state.IsFighting || state.IsGuarding) continue;
                    if (state.MoveTarget == node) continue;
                    if (state.FollowTarget != null) continue;

                    DoSquadMove(squad, node);
                }
            }
            else
            {
                DoSquadMove(selectedSquad, node);
            }

            return true;
        }

        displayItem = _displayByNode.Values.FirstOrDefault(o => o.Relic == obj);
        if (displayItem != null)
        {
            UiManager.Inspect(displayItem.Node.Relic);
            return true;
        }

        displayItem = _displayByNode.Values.FirstOrDefault(o => o.Resource == obj);
        if (displayItem != null)
        {
            UiManager.Inspect(displayItem.Node.Resource);
            return true;
        }

        return false;
    }

    private void UpdateDungeonMap(DireDungeonPrefabManager prefabs, PitPlayer myPlayer, PitSquad selectedSquad, PitDungeon dungeon)
    {
        if (_displayByNode == null)
            _displayByNode = new Dictionary<DungeonNode, DungeonNodeDisplay>();

        // The refresh is throttled, but UpdateLerps runs on every display every frame.
        TryRefreshMap(prefabs, myPlayer, selectedSquad, dungeon);

        foreach (var displayItem in _displayByNode.Values)
            displayItem.UpdateLerps(dungeon);
    }

    private void TryRefreshMap(DireDungeonPrefabManager prefabs, PitPlayer myPlayer, PitSquad selectedSquad, PitDungeon dungeon)
    {
        var selectedNode = selectedSquad.Node;
        var selectedMoveTarget = selectedSquad.State.MoveTarget;
        var selectedSquadAction = selectedSquad.State.Action;
        // The refresh is skipped unless it is forced, the frame count is a multiple of 20, or the
        // selected squad, its node, its action or its move target has changed. At 60 frames per
        // second this still refreshes three times a second.
        if (!_forceMapRefresh && Time.frameCount % 20 != 0 && selectedSquadAction == _lastSelectedAction && _lastSelectedSquad == selectedSquad && _lastSelectedNode == selectedNode && _lastMoveToNode == selectedMoveTarget)
            return;
        _forceMapRefresh = false;
        _lastSelectedAction = selectedSquadAction;
        _lastSelectedSquad = selectedSquad;
        _lastSelectedNode = selectedNode;
        _lastMoveToNode = selectedMoveTarget;

        PrepareIconPools();

        var myGuild = myPlayer.Guild;

        // Display status is refreshed for every node before being read below, for unexplored and
        // fog checks.
        foreach (var node in dungeon.Nodes)
            node.Client.RefreshDisplayStatus(myGuild);

        HashSet<DungeonNode> visibleNodes;
        // In the player's own guild's dungeon every node is visible. Elsewhere, the visible nodes
        // are those holding squads, those in the player's guild territory, and those visible from
        // any friendly squad's node.
        if (myGuild != null && myGuild == dungeon.Guild)
        {
            visibleNodes = new HashSet<DungeonNode>(dungeon.Nodes);
        }
        else
        {
            var myGuildNodes = dungeon.Nodes.Where(o =>
                 // All nodes with squads on them are considered visible
                 o.Squads.Count > 0 ||

                 // All nodes that have my guild's territory are considered visible
                 (o.TerritoryGuild != null && o.TerritoryGuild == myGuild)
            );
            visibleNodes = new HashSet<DungeonNode>(myGuildNodes);

            // All nodes around the player's squads are considered visible
            foreach (var squad in dungeon.Squads.Values)
            {
                if (squad.Node == null || !squad.IsFriend(myPlayer)) continue;
                visibleNodes.UnionWith(squad.Node.GetVisibleNodes());
            }
        }

        var squadClient = selectedSquad.Client;
        // The path is rebuilt only when the squad has client data. A missing node, a missing
        // target, a target equal to the current node, or a target in another dungeon clears the
        // cached path.
        if (squadClient != null) // Calculate path again
        {
            if (selectedNode == null || selectedMoveTarget == null || selectedMoveTarget == selectedNode || selectedNode.Dungeon != selectedMoveTarget.Dungeon)
            {
                _lastPath = null;
                _lastPathStart = null;
                _lastPathEnd = null;
            }
            else if (_lastPathStart != selectedNode || _lastPathEnd != selectedMoveTarget)
            {
                _lastPathStart = selectedNode;
                _lastPathEnd = selectedMoveTarget;

                var path = _pathfinder.GetPath(selectedNode, selectedMoveTarget);
                if (path != null)
                {
                    _lastPath = new List<DungeonNode>(path);
                    // Prepending the start node makes the list begin at the squad's position,
                    // which EnableMovePath needs to derive the first step's direction.
                    _lastPath.Insert(0, selectedNode);
                }
                else
                {
                    _lastPath = null;
                }
            }
        }

        if (myGuild != _myLastGuild)
        {
            _myLastGuild = myGuild;

            // Delete all territory just to be safe

            foreach (var displayItem in _displayByNode.Values)
            {
                displayItem.DestroyTerritory();
            }
        }

        var showTerritory = !SbConfigManager.GetConfig().HideGuildTerritory;

        var allyGuardIndex = 0;
        var enemyGuardIndex = 0;

        // Spawn tiles
        foreach (var node in dungeon.Nodes)
        {
            // Unexplored nodes get no display; any objects built for them earlier are destroyed.
            if (node.Client.Status == DungeonNodeStatus.Unexplored)
            {
                if (_displayByNode.TryGetValue(node, out var oldDisplayItem))
                    oldDisplayItem.DestroyAll();
                continue;
            }

            var nodeObjects = 0;

            // Get node display
            if (!_displayByNode.TryGetValue(node, out var displayItem))
            {
                displayItem = new DungeonNodeDisplay(node);
                _displayByNode[node] = displayItem;
            }

            // Get builder
            var builder = prefabs.GetNodeBuilder(node);

            // If no builder, this tile will not be spawned in
            if (builder == null)
            {
                displayItem.DestroyAll();
                continue;
            }

            // A tile is rebuilt when the builder for the node changes, when the tile object is
            // missing, or when the node's layout change id differs from the one recorded at the
            // last build.
            var tileNeedsUpdate =
                builder != displayItem.Builder ||
                displayItem.Tile == null ||
                displayItem.LastConfigId != node.LastLayoutChangeId;

            // Rebuild the tile, if necessary
            if (tileNeedsUpdate)
            {
                displayItem.LastConfigId = node.LastLayoutChangeId;

                if (displayItem.Tile != null)
                    Destroy(displayItem.Tile);

                // Spawn new collider
                if (displayItem.Collider == null)
                {
                    // Scenery nodes get no collider, or have theirs deactivated, so
                    // OnDungeonGridSelected cannot match them.
                    if (!node.IsScenery)
                    {
                        var colliderObj = Instantiate(prefabs.NodeColliderPrefab);
                        colliderObj.name = $"Collider {node.FullName}";
                        
                        colliderObj.layer = UiManager.LAYER_ID_DungeonNodes;
                        colliderObj.transform.position = displayItem.Position; // Y=0
                        displayItem.Collider = colliderObj;
                        nodeObjects++;
                    }
                }
                else
                {
                    displayItem.Collider.SetActive(!node.IsScenery);
                }

                // The builder supplies both the tile and its SwProp. The resource step below
                // toggles the SwProp.
                builder.Create(node, out var newTile, out var newSwProp);
                var tilePos = displayItem.Position;
                tilePos.y = TILE_HIDDEN_Y_OFFSET;

                newTile.transform.position = tilePos;
                displayItem.Tile = newTile;
                displayItem.SwProp = newSwProp;
                displayItem.Builder = builder;
            }

            if (node.IsProtected) // add protection
            {
                if (displayItem.ProtectedHighlight == null)
                {
                    displayItem.ProtectedHighlight = Instantiate(prefabs.NodeProtectedHighlightPrefab);
                    // Passing false to SetParent keeps the prefab's local transform, so the
                    // highlight sits relative to the tile.
                    displayItem.ProtectedHighlight.gameObject.transform.SetParent(displayItem.Tile.transform, false);
                    nodeObjects++;
                }

                displayItem.ProtectedHighlight.SetForProtection(node);
            }
            else if (displayItem.ProtectedHighlight != null)
            {
                // Unity's Destroy takes effect at the end of the frame. The field then compares
                // equal to null, so a later refresh creates a new highlight if protection returns.
                Destroy(displayItem.ProtectedHighlight.gameObject);
            }

            if (showTerritory && node.TerritoryGuild != null) // add territory
            {
                if (displayItem.TerritoryHighlight == null)
                {
                    displayItem.TerritoryHighlight = Instantiate(myGuild == node.TerritoryGuild ? prefabs.NodeTerritoryMyGuildPrefab : prefabs.GetEnemyTerritoryPrefab(node.TerritoryGuild.Id));
                    displayItem.TerritoryHighlight.gameObject.transform.SetParent(displayItem.Tile.transform, false);
                    nodeObjects++;
                }

                displayItem.TerritoryHighlight.SetForTerritory(node);
            }
            else if (displayItem.TerritoryHighlight != null)
            {
                Destroy(displayItem.TerritoryHighlight.gameObject);
            }

            // Portals
            var portalObjPrefab = prefabs.GetPortal(node);
            // A portal object is replaced when the node's portal prefab changes, not only when the
            // portal is missing.
            displayItem.IsPortalVisible = portalObjPrefab != null;
            if (displayItem.IsPortalVisible)
            {
                if (displayItem.PortalPrefab != portalObjPrefab || displayItem.Portal == null)
                {
                    if (displayItem.Portal != null)
                        Destroy(displayItem.Portal);

                    var portalObj = Instantiate(portalObjPrefab);
                    portalObj.name = $"Portal {node.FullName}";
                    var portalPos = displayItem.Position;
                    portalPos.y = PORTAL_HIDDEN_Y_OFFSET;
                    portalObj.transform.position = portalPos;

                    displayItem.Portal = portalObj;
                    displayItem.PortalPrefab = portalObjPrefab;
                    nodeObjects++;
                }
            }

            // Relics
            displayItem.IsRelicVisible = node.Relic != null && visibleNodes.Contains(node);
            if (displayItem.IsRelicVisible && displayItem.Relic == null)
            {
                var relicObj = Instantiate(prefabs.RelicPrefab);
                relicObj.layer = UiManager.LAYER_ID_DungeonNodes;
                relicObj.name = $"Relic {node.FullName}";
                var relicPos = displayItem.Position;
                relicPos.y = RELIC_HIDDEN_Y_OFFSET;
                relicObj.transform.position = relicPos;

                displayItem.Relic = relicObj;
                nodeObjects++;
            }

            // Resource
            displayItem.IsResourceVisible = node.Resource != null && visibleNodes.Contains(node);
            // The builder's SwProp is switched off while a resource model is shown on the node and
            // switched back on otherwise.
            displayItem.SwProp.SetEnabled(!displayItem.IsResourceVisible);
            if (displayItem.IsResourceVisible)
            {
                // A resource object is rebuilt when node.Resource is a different object from the
                // one it was built for, and its prefab is chosen by the resource's material.
                if (displayItem.Resource == null || displayItem.LastResourceType != node.Resource)
                {
                    if (displayItem.Resource != null)
                        Destroy(displayItem.Resource);

                    var resourceObj = Instantiate(prefabs.GetResourceNode(node.Resource.Material));
                    resourceObj.layer = UiManager.LAYER_ID_DungeonNodes;
                    resourceObj.name = $"Resource {node.FullName}";
                    var resourcePos = displayItem.Position;
                    resourcePos.x += RESOURCE_X_OFFSET;
                    resourcePos.z += RESOURCE_Z_OFFSET;
                    resourcePos.y = TILE_HIDDEN_Y_OFFSET;
                    resourceObj.transform.position = resourcePos;

                    displayItem.Resource = resourceObj;
                    displayItem.LastResourceType = node.Resource;
                    nodeObjects++;
                }
            }

            // Fog of war
            if (node.Client.Status == DungeonNodeStatus.Explored || node.IsScenery || node.IsDisabled)
            {
                displayItem.IsFogOfWarVisible = false;
            }
            else
            {
                displayItem.IsFogOfWarVisible = !visibleNodes.Contains(node);
            }
            
            if (displayItem.IsFogOfWarVisible && displayItem.FogOfWar == null)
            {
                var fogObj = Instantiate(prefabs.FogOfWarPrefab);
                fogObj.name = $"FogOfWar {node.FullName}";

                var fogPos = displayItem.Position;
                fogPos.y = FOG_OF_WAR_HIDDEN_Y_OFFSET;
                fogObj.transform.position = fogPos;

                displayItem.FogOfWar = fogObj;
                nodeObjects++;
            }

            const int limit = 8;
            if (nodeObjects >= limit)
            {
                _forceMapRefresh = true;
                return;
            }

            var thisNodeClient = node.Client;

            // Each guard icon takes the next slot in its pool. The running indices let the loops
            // at the end disable any icons left over from earlier refreshes.
            if (thisNodeClient.PathStatusSouth == DungeonNodePathStatus.AllyGuard)
            {
                var allyGuardObj = GetPooledObject(prefabs.IconGuardAllyPrefab, _iconGuardAllyPool, allyGuardIndex++);
                allyGuardObj.transform.position = DungeonMath.GetPathPosition(node.X, node.Y, 0.1f, Direction.S);
            }
            else if (thisNodeClient.PathStatusSouth == DungeonNodePathStatus.EnemyGuard)
            {
                var enemyGuardObj = GetPooledObject(prefabs.IconGuardEnemyPrefab, _iconGuardEnemyPool, enemyGuardIndex++);
                enemyGuardObj.transform.position = DungeonMath.GetPathPosition(node.X, node.Y, 0.1f, Direction.S);
            }

            if (thisNodeClient.PathStatusEast == DungeonNodePathStatus.AllyGuard)
            {
                var allyGuardObj = GetPooledObject(prefabs.IconGuardAllyPrefab, _iconGuardAllyPool, allyGuardIndex++);
                allyGuardObj.transform.position = DungeonMath.GetPathPosition(node.X, node.Y, 0.1f, Direction.E);
            }
            else if (thisNodeClient.PathStatusEast == DungeonNodePathStatus.EnemyGuard)
            {
                var enemyGuardObj = GetPooledObject(prefabs.IconGuardEnemyPrefab, _iconGuardEnemyPool, enemyGuardIndex++);
                enemyGuardObj.transform.position = DungeonMath.GetPathPosition(node.X, node.Y, 0.1f, Direction.E);
            }
        }

        var squadCtrl = GetSquadController(selectedSquad);
        // A path needs at least two entries, the start and one step, before any markers are drawn.
        var enableMovementPath = _lastPath != null && _lastPath.Count > 1;
        // Show the move options only while the selected squad is standing still
        if (enableMovementPath == false && selectedNode != null)
        {
            // Move icons appear only when no path is being drawn and the selected squad's
            // controller exists, is active and is not moving.
            if (squadCtrl != null && squadCtrl.IsMoving == false && squadCtrl.gameObject.activeSelf)
            {
                var selectedClient = selectedNode.Client;
                SetCanMoveIcons(prefabs, selectedNode, selectedClient.PathStatusNorth, Direction.N);
                SetCanMoveIcons(prefabs, selectedNode, selectedClient.PathStatusSouth, Direction.S);
                SetCanMoveIcons(prefabs, selectedNode, selectedClient.PathStatusEast, Direction.E);
                SetCanMoveIcons(prefabs, selectedNode, selectedClient.PathStatusWest, Direction.W);
            }
            else
            {
                DisableCanMoveIcons();
            }
        }
        else
        {
            DisableCanMoveIcons();
        }

        if (enableMovementPath)
            EnableMovePath(_lastPath);
        else
            DisableMovePath(false, false, null);

        // Icons left over from a refresh that needed more guard icons are hidden rather than
        // destroyed.
        for (; allyGuardIndex < _iconGuardAllyPool.Count; allyGuardIndex++)
            _iconGuardAllyPool[allyGuardIndex].Disable();

        for (; enemyGuardIndex < _iconGuardEnemyPool.Count; enemyGuardIndex++)
            _iconGuardEnemyPool[enemyGuardIndex].Disable();
    }

    /// <summary>
    /// Returns null, not an empty sequence, when there is no instance or no map. With activeOnly,
    /// the Where filter is lazy and is evaluated when the caller enumerates.
    /// </summary>
    public static IEnumerable<DungeonNodeDisplay> GetAllNodeDisplays(bool activeOnly)
    {
        if (Instance == null || Instance._displayByNode == null) return null;

        return activeOnly
            ? Instance._displayByNode.Values.Where(o => o.Tile != null && o.Tile.activeSelf)
            : Instance._displayByNode.Values;
    }

    /// <summary>
    /// Finds the squad controller whose collider was clicked and opens the inspector for its squad.
    /// It returns false when no controller matches or the controller has no squad.
    /// </summary>
    public bool OnDungeonSquadSelected(GameObject obj)
    {
        if (_squadControllers == null || obj == null)
            return false;

        var displayItem = _squadControllers.Values.FirstOrDefault(o => o.Collider == obj);
        if (displayItem == null || displayItem.Squad == null)
            return false;

        UiManager.Inspect(displayItem.Squad);
        return true;
    }

    private void UpdateDungeonSquads(PitPlayer myPlayer, PitSquad selectedSquad, PitDungeon dungeon)
    {
        if (_squadControllers == null)
            _squadControllers = new Dictionary<PitSquad, DungeonSquadController>();

        // This is true when the dungeon differs from the previous frame's, including the first
        // frame after Cleanup nulled it, and it is passed to each controller's refresh.
        var isDungeonSwap = _lastUpdateDungeon != dungeon;
        _lastUpdateDungeon = dungeon;

        // Determine visibility
        foreach (var node in dungeon.Nodes)
        {
            foreach (var squad in node.Squads.Values)
            {
                // Squads that are not loaded, have no name or are deleted get no controller and
                // are not refreshed here.
                if (!squad.IsLoaded || string.IsNullOrEmpty(squad.Name) || squad.IsDeleted)
                    continue;

                var ctrl = GetSquadController(squad);
                ctrl.Refresh(myPlayer, selectedSquad, isDungeonSwap);
            }
        }

        // The matches are copied to an array first, so entries can be removed from the dictionary
        // while looping over them.
        var removed = _squadControllers.Values.Where(o => o.Squad.IsDeleted).ToArray();
        foreach (var ctrl in removed)
        {
            var squad = ctrl.Squad;
            _squadControllers.Remove(squad);
            ctrl.DestroyAll();
        }

        var frame = Time.frameCount;
        foreach (var ctrl in _squadControllers.Values)
        {
            // Controllers whose LastActiveFrame is not this frame are disabled if their squad is
            // gone or in another dungeon. Otherwise they are refreshed as not visible.
            if (ctrl != null && ctrl.LastActiveFrame != frame)
            {
                var squad = ctrl.Squad;
                if (squad == null || string.IsNullOrEmpty(squad.Name) || squad.IsDeleted ||
                    squad.MyDungeon != dungeon)
                    ctrl.Disable();
                else
                    ctrl.RefreshAsNotVisible(isDungeonSwap);
            }
        }
    }

    /// <summary>
    /// Returns null while the controller map has not been created. An entry that is missing or has
    /// been destroyed is replaced by a new controller built from the prefab chosen for that squad.
    /// </summary>
    private DungeonSquadController GetSquadController(PitSquad squad)
    {
        if (_squadControllers == null || squad == null)
            return null;
        if (_squadControllers.TryGetValue(squad, out var controller) && controller != null)
            return controller;

        var prefab = SbManager<DireDungeonPrefabManager>.Instance.Squads.Get(squad);
        controller = Instantiate(prefab);
        controller.gameObject.SetLayerAndChildLayers(UiManager.LAYER_ID_Characters);
        controller.SetSquad(squad);
        _squadControllers[squad] = controller;

        return controller;
    }

    /// <summary>
    /// Never creates a controller, and returns null when there is no instance, no map, no
    /// selection, or no entry for the selected squad.
    /// </summary>
    public static DungeonSquadController GetSelectedSquadController()
    {
        var selectedSquad = ClientManager.SelectedSquad;
        if (Instance == null || Instance._squadControllers == null || selectedSquad == null)
            return null;

        Instance._squadControllers.TryGetValue(selectedSquad, out var controller);
        return controller;
    }

    public static IEnumerable<DungeonSquadController> GetAllSquadControllers()
    {
        return Instance == null || Instance._squadControllers == null ? null : Instance._squadControllers.Values;
    }

    /// <summary>
    /// Completes an attack ordered from another node. Once the selected squad stands on the
    /// target's node, the target is cleared and the attack is sent. If the squad's move target no
    /// longer matches the target's node, for example because the enemy moved on, the pending attack
    /// is dropped. A missing node on either side also drops it.
    /// </summary>
    private static void UpdateSelectedSquad(IPitClient client, PitSquad selectedSquad)
    {
        var desiredAttackTarget = selectedSquad.Client.DesiredAttackTarget;
        if (desiredAttackTarget == null)
            return;

        if (desiredAttackTarget.Node != null && selectedSquad.Node != null)
        {
            var attackTargetNode = desiredAttackTarget.Node;
            if (selectedSquad.Node == attackTargetNode)
            {
                selectedSquad.Client.DesiredAttackTarget = null;
                client.DoSquadAttack(selectedSquad, desiredAttackTarget);
            }
            else if (selectedSquad.State.MoveTarget != attackTargetNode)
            {
                selectedSquad.Client.DesiredAttackTarget = null;
            }
        }
        else
        {
            selectedSquad.Client.DesiredAttackTarget = null;
        }
    }

    /// <summary>
    /// If the world map is shown and not being hidden, it is focused on the squad before the
    /// selection is sent to the client.
    /// </summary>
    public static void TrySelectSquad(PitSquad squad, bool hideAllPanels = false, bool hideWorldMap = false)
    {
        if (hideWorldMap)
            WorldMapManager.HideWorldMap();
        else if (WorldMapManager.WorldMapIsVisible)
            WorldMapManager.SetFocus(squad);

        if (hideAllPanels)
            PanelManager.HideNonCriticalPanels();
        ClientManager.Client.DoSquadSelect(squad);
    }

    /// <summary>
    /// Clears any pending attack so a plain move cancels it, and sends the move using the squad's
    /// current move option.
    /// </summary>
    public static void DoSquadMove(PitSquad mySquad, DungeonNode target)
    {
        if (mySquad == null) return;

        WorldMapManager.HideWorldMap();

        mySquad.Client.DesiredAttackTarget = null;

        var state = mySquad.State;
        var client = ClientManager.Client;
        client.DoSquadMove(mySquad, target, state.MoveOption);
    }

    /// <summary>
    /// Resolves the neighbour of the squad's current node in the given direction and moves there
    /// through the node overload.
    /// </summary>
    public static void DoSquadMove(PitSquad mySquad, Direction dir)
    {
        if (mySquad == null) return;

        WorldMapManager.HideWorldMap();
        
        mySquad.Client.DesiredAttackTarget = null;
        var target = mySquad.Node.GetNeighbor(dir);
        DoSquadMove(mySquad, target);
    }

    /// <summary>
    /// When the enemy is on another node, this cancels a cancellable action, orders a move to the
    /// enemy's node, and stores the enemy as the desired target after that move call.
    /// UpdateSelectedSquad then sends the attack on arrival. It returns true in that case without
    /// checking the move.
    /// </summary>
    public static bool DoSquadAttack(PitSquad squad, PitSquad enemy)
    {
        WorldMapManager.HideWorldMap();

        squad.Client.DesiredAttackTarget = null;
        Debug.Log($"DireDungeonManager.DoSquadAttack '{squad.Name}' atk '{enemy.Name}'");
        _forceMapRefresh = true;

        var client = ClientManager.Client;
        var state = squad.State;

        if (squad.Node != enemy.Node)
        {
            if (state.CanCancelAction)
                client.DoSquadCancelAction(squad);
            client.DoSquadMove(squad, enemy.Node, state.MoveOption);
            squad.Client.DesiredAttackTarget = enemy;
            return true;
        }

        if (state.CanCancelAction)
            client.DoSquadCancelAction(squad);

        // On the same node, any cancellable action is cancelled and the attack is sent at once,
        // returning the client's result.
        return client.DoSquadAttack(squad, enemy);
    }

    public static bool DoSquadSearch(PitSquad mySquad)
    {
        WorldMapManager.HideWorldMap();
        return TryAction(mySquad, SquadAction.Searching, null);
    }

    public static bool DoSquadHarvest(PitSquad mySquad, DungeonResource resource)
    {
        WorldMapManager.HideWorldMap();
        return TryAction(mySquad, SquadAction.Harvesting, resource);
    }

    public static bool DoSquadExit(PitSquad mySquad)
    {
        WorldMapManager.HideWorldMap();        
        return TryAction(mySquad, SquadAction.ExitWorldMap, null);
    }

    public static bool DoSquadGuard(PitSquad mySquad)
    {
        WorldMapManager.HideWorldMap();
        return TryAction(mySquad, SquadAction.IdleAndGuarding, null);
    }

    public static void DoSquadCancelActions(PitSquad mySquad)
    {
        if (mySquad == null) return;

        WorldMapManager.HideWorldMap();

        ClientManager.Client.DoSquadCancelAction(mySquad);
    }

    /// <summary>
    /// Shared by the search, harvest, exit and guard commands. It clears the pending attack,
    /// cancels a cancellable action, and forces a map refresh. The state argument is used only for
    /// harvesting; cast with as, anything that is not a DungeonResource arrives as null.
    /// </summary>
    private static bool TryAction(PitSquad squad, SquadAction action, object state)
    {
        if (squad == null) return false;

        WorldMapManager.HideWorldMap();

        Debug.Log("DireDungeonManager.Squad.TryAction " + squad.Name + " " + action);
        _forceMapRefresh = true;
        
        squad.Client.DesiredAttackTarget = null;
        var client = ClientManager.Client;
        if (squad.State.CanCancelAction)
            client.DoSquadCancelAction(squad);
            
        switch (action)
        {
            case SquadAction.Searching:
                return client.DoSquadSearch(squad);
            case SquadAction.Harvesting:
                return client.DoSquadHarvestResource(squad, state as DungeonResource);
            case SquadAction.ExitWorldMap:
                return client.DoSquadExit(squad);
            case SquadAction.IdleAndGuarding:
                return client.DoSquadGuard(squad);
            default:
                // Any action other than the four handled above throws.
                throw new EnumValueException();
        }
    }

    /// <summary>
    /// Grows the pool until the index exists, then activates and returns that entry. For example,
    /// index 3 on a pool of 1 instantiates three new objects.
    /// </summary>
    private static GameObject GetPooledObject(GameObject prefab, List<GameObject> pool, int index)
    {
        while (index >= pool.Count)
            pool.Add(Instantiate(prefab));
        var obj = pool[index];
        if (!obj.activeSelf) obj.SetActive(true);
        return obj;
    }

    #region Cleanup

    /// <summary>
    /// The guard pools are set to null, so PrepareIconPools creates new lists. The path end object
    /// is destroyed without clearing its field, and Unity's null check then lets EnableMovePath
    /// instantiate a new one.
    /// </summary>
    private void TryDestroyIcons()
    {
        if (_iconGuardAllyPool != null)
        {
            foreach (var iconGuardAlly in _iconGuardAllyPool)
                if (iconGuardAlly != null)
                    Destroy(iconGuardAlly);
            _iconGuardAllyPool = null;
        }

        if (_iconGuardEnemyPool != null)
        {
            foreach (var iconGuardEnemy in _iconGuardEnemyPool)
                if (iconGuardEnemy != null)
                    Destroy(iconGuardEnemy);
            _iconGuardEnemyPool = null;
        }

        if (_movePathPool.Count > 0)
        {
            foreach (var moveTile in _movePathPool)
                if (moveTile.Obj != null)
                    Destroy(moveTile.Obj);
            _movePathPool.Clear();
        }

        if (_pathEndObj != null)
            Destroy(_pathEndObj);

        if (_movePathStarts.Count > 0)
        {
            foreach (var obj in _movePathStarts.Values)
                if (obj != null)
                    Destroy(obj);
            _movePathStarts.Clear();
        }
    }

    private void TryDestroyNodes()
    {
        if (_displayByNode == null) return;
        
        // The values are copied and the field is nulled before anything is destroyed, so the map
        // is gone even if a DestroyAll call fails part way through.
        var curNodes = _displayByNode.Values.ToArray();
        _displayByNode = null;
        foreach (var curNode in curNodes)
            curNode.DestroyAll();
    }

    private void TryDestroySquads()
    {
        if (_squadControllers == null) return;

        var curSquads = _squadControllers.Values.ToArray();
        _squadControllers = null;
        foreach (var curSquad in curSquads)
        {
            if (curSquad != null) curSquad.DestroyAll();
        }
    }

    #endregion

    #region Helper Class

    /// <summary>
    /// A pooled path segment that enters a node from Start and leaves by End. InUse marks that the
    /// segment was claimed during the current refresh.
    /// </summary>
    private class MovePathObj
    {
        public readonly Direction Start;
        public readonly Direction End;
        public readonly GameObject Obj;
        public bool InUse;

        public MovePathObj(Direction start, Direction end, GameObject obj)
        {
            Start = start;
            End = end;
            Obj = obj;
        }
    }    

    #endregion
}
