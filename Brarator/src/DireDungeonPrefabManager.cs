/*
 * Holds the prefab and builder references used to dress the dungeon map and answers lookups
 * against them. GetNodeBuilder is the main path: it takes a DungeonNode and sends unexplored nodes
 * to one shared builder. Otherwise it maps the node's MapType to a per-map weather table through
 * InternalGetNodeBuilder, then picks that table's entry for the node's weather. It drops back to
 * DefaultNode whenever a step yields nothing usable. Territory highlights, resource nodes and
 * portals are resolved by smaller lookups that read only the fields declared here, and the empty
 * lifecycle hooks mean the answers depend only on what the fields hold.
 */
using Brarator.Unity;
using ThePit.Logic.Crafting;
using ThePit.Logic.Dungeons;
using UnityEngine;

/// <summary>
/// Deriving from SbManager with itself as the type argument is what gives the class the static
/// Instance member read by the sibling managers, as DireFighterPrefabManager.Get does.
/// </summary>
public class DireDungeonPrefabManager
  : SbManager<DireDungeonPrefabManager> 
{
  /// <summary>
  /// The lookup tables start as fresh objects, so their Get calls have something to run on unless a
  /// field is later reassigned to null.
  /// </summary>
  public DungeonSquadPositions SquadPositions = new DungeonSquadPositions();
  public DungeonResourceNodePrefabs ResourceNodes = new DungeonResourceNodePrefabs();
  public DungeonMovePathPrefabs MovePaths = new DungeonMovePathPrefabs();
  public DungeonPortalPrefabs Portals = new DungeonPortalPrefabs();
  public DungeonSquadsByRace Squads = new DungeonSquadsByRace();
  /// <summary>
  /// DefaultNode is the catch-all from GetNodeBuilder in two cases: the map's weather table is
  /// null, or the weather entry is null or has no grounds.
  /// </summary>
  public DungeonNodeBuilder DefaultNode = new DungeonNodeBuilder();
  /// <summary>
  /// UnexploredNode is handed back for every node whose client status is Unexplored, before map or
  /// weather are looked at.
  /// </summary>
  public DungeonNodeBuilder UnexploredNode = new DungeonNodeBuilder();

  /// <summary>
  /// One weather table per map type; a table only takes effect if InternalGetNodeBuilder has a case
  /// returning it, otherwise that map type falls through to Tavern.
  /// </summary>
  public DungeonNodeBuilderByWeather Arena = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather Forest = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather Graveyard = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather Dungeon = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather CityMarket = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather CityDock = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather CityAlley = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather CityGates = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather Island = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather Village = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather Road = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather Tavern = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather Castle = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather Sewer = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather Swamp = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather Mountain = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather Cave = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather Battleground = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather Desert = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather Church = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather Boat = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather Ocean = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather Shoal = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather Shoreline = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather Grassland = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather Cellar = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather Bridge = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather Underworld = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather Jungle = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather Crypt = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather Prison = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather Heaven = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather Hills = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather Mines = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather Theater = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather Farm = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather DirtRoad = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather CobblestoneRoad = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather MountainPass = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather Garden = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather Labyrinth = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather River = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather Barge = new DungeonNodeBuilderByWeather();

  /// <summary>
  /// Guild hall rooms are their own map types and are routed exactly like the outdoor maps above.
  /// </summary>
  public DungeonNodeBuilderByWeather GuildHallBarracks = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather GuildHallCorridor = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather GuildHallEntrance = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather GuildHallReliquary = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather GuildHallForge = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather GuildHallLibrary = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather GuildHallGallery = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather GuildHallCasino = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather GuildHallArena = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather GuildHallPrison = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather GuildHallShrine = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather GuildHallGauntlet = new DungeonNodeBuilderByWeather();
  public DungeonNodeBuilderByWeather GuildHallVault = new DungeonNodeBuilderByWeather();

  /// <summary>
  /// Plain prefab references start null until assigned, and none of the lookups in this class
  /// substitutes anything for a missing one.
  /// </summary>
  public GameObject NodeColliderPrefab;
  public GameObject IconCanMoveNPrefab;
  public GameObject IconCanMoveSPrefab;
  public GameObject IconCanMoveEPrefab;
  public GameObject IconCanMoveWPrefab;
  public GameObject IconGuardAllyPrefab;
  public GameObject IconGuardEnemyPrefab;
  public GameObject SquadHighlightRingRed;
  public GameObject SquadHighlightRingBlue;
  public GameObject SquadHighlightRingGreen;
  public GameObject SquadHighlightRingYellow;
  public DungeonNodeHighlight NodeProtectedHighlightPrefab;
  public DungeonNodeHighlight NodeTerritoryMyGuildPrefab;
  /// <summary>
  /// Together with Enemy01 above and Enemy03 to Enemy10 below, ten enemy territory highlights that
  /// GetEnemyTerritoryPrefab cycles through by the guild id's last decimal digit.
  /// </summary>
  public DungeonNodeHighlight NodeTerritoryEnemy01Prefab;
  public DungeonNodeHighlight NodeTerritoryEnemy02Prefab;
  public DungeonNodeHighlight NodeTerritoryEnemy03Prefab;
  public DungeonNodeHighlight NodeTerritoryEnemy04Prefab;
  public DungeonNodeHighlight NodeTerritoryEnemy05Prefab;
  public DungeonNodeHighlight NodeTerritoryEnemy06Prefab;
  public DungeonNodeHighlight NodeTerritoryEnemy07Prefab;
  public DungeonNodeHighlight NodeTerritoryEnemy08Prefab;
  public DungeonNodeHighlight NodeTerritoryEnemy09Prefab;
  public DungeonNodeHighlight NodeTerritoryEnemy10Prefab;
  public GameObject RelicPrefab;
  public GameObject FogOfWarPrefab;
  public GameObject SquadBoatPrefab;
  public GameObject SquadHorsePrefab;
  public Vector3 SquadBoatHighlightRingScale;
  public Vector3 SquadBoatHighlightRingOffset;
  public Vector3 SquadHorseHighlightRingScale;
  public Vector3 SquadHorseHighlightRingOffset;
  public WorldMapFloatingText WorldMapFloatingText;
  public WorldMapNodePrefabs WorldMapNodes;

  /// <summary>
  /// No setup, teardown or per-frame work is done; the class holds no state beyond its fields, so
  /// lookups need no call order.
  /// </summary>
  protected override void OnManagerAwake() { }
  protected override void OnManagerStart() { }
  protected override void OnManagerDestroy()
  { }
  protected override void OnManagerUpdate()
  { }

  /// <summary>
  /// Spreads enemy guilds over the ten territory highlight prefabs so neighbouring guild ids get
  /// different colours of highlight.
  /// </summary>
  public DungeonNodeHighlight GetEnemyTerritoryPrefab( int guildId )
  {
    // Worked example: guildId 23 gives 3 and returns Enemy04, guildId 109 gives 9 and returns
    // Enemy10, so ids ten apart share a prefab.
    switch( guildId % 10 ) 
    {
      // Remainder 0 and every negative remainder land here: guildId 40 gives 0 and guildId -3
      // gives -3 under C# remainder rules, so both use Enemy01.
      default: return NodeTerritoryEnemy01Prefab;
      case 1: return NodeTerritoryEnemy02Prefab;
      case 2: return NodeTerritoryEnemy03Prefab;
      case 3: return NodeTerritoryEnemy04Prefab;
      case 4: return NodeTerritoryEnemy05Prefab;
      case 5: return NodeTerritoryEnemy06Prefab;
      case 6: return NodeTerritoryEnemy07Prefab;
      case 7: return NodeTerritoryEnemy08Prefab;
      case 8: return NodeTerritoryEnemy09Prefab;
      case 9: return NodeTerritoryEnemy10Prefab;
    }
  }

  public GameObject GetResourceNode( CraftingMaterial type )
  {
    // No fallback is applied here; whatever the resource node table returns for the material, null
    // included, goes to the caller.
    return ResourceNodes.Get( type );
  }

  public GameObject GetPortal(DungeonNode node)
  {
    // Reads node.CurrentPortalType directly, so a null node throws here, unlike GetNodeBuilder
    // which checks for it.
    return Portals.Get(node.CurrentPortalType);
  }

  /// <summary>
  /// Returns a builder for the node's look, and returns null only when the node itself is null. In
  /// every other case the result is UnexploredNode, DefaultNode or a non-empty per-weather builder.
  /// </summary>
  public DungeonNodeBuilder GetNodeBuilder( DungeonNode node )
  {
    // The only lookup in this class that tolerates a null node.
    if( node == null )
    {
      return null;
    }

    // Checked before the map, so an unexplored node gets UnexploredNode whatever its map and
    // weather are.
    if( node.Client.Status == ThePit.Logic.Dungeons.DungeonNodeStatus.Unexplored )
    {
      return UnexploredNode;
    }

    var builderByWeather = InternalGetNodeBuilder(node.Map);
    // InternalGetNodeBuilder covers every map type through its cases or its default, so this is
    // reached only when the chosen table field itself holds null.
    if( builderByWeather == null )
    {
      return DefaultNode;
    }

    var builder = builderByWeather.Get(node.Weather);
    // A builder with zero grounds counts as missing, so a Forest node whose weather entry has an
    // empty Grounds array is drawn with DefaultNode instead.
    if( builder == null || builder.Grounds.Length == 0 )
    {
      return DefaultNode;
    }

    return builder;
  }

  /// <summary>
  /// Plain one-to-one mapping from map type to its table field; adding a map type needs both a
  /// field and a case here.
  /// </summary>
  private DungeonNodeBuilderByWeather InternalGetNodeBuilder(ThePit.Logic.Battles.MapType map)
  {
    switch (map)
    {
      // Any map type without its own case, including values outside the listed ones, is drawn with
      // the Tavern table.
      default: return Tavern;
      case ThePit.Logic.Battles.MapType.Arena: return Arena;
      case ThePit.Logic.Battles.MapType.Forest: return Forest;
      case ThePit.Logic.Battles.MapType.Graveyard: return Graveyard;
      case ThePit.Logic.Battles.MapType.Dungeon: return Dungeon;
      case ThePit.Logic.Battles.MapType.CityMarket: return CityMarket;
      case ThePit.Logic.Battles.MapType.CityDock: return CityDock;
      case ThePit.Logic.Battles.MapType.CityAlley: return CityAlley;
      case ThePit.Logic.Battles.MapType.CityGates: return CityGates;
      case ThePit.Logic.Battles.MapType.Island: return Island;
      case ThePit.Logic.Battles.MapType.Village: return Village;
      case ThePit.Logic.Battles.MapType.Road: return Road;
      case ThePit.Logic.Battles.MapType.Tavern: return Tavern;
      case ThePit.Logic.Battles.MapType.Castle: return Castle;
      case ThePit.Logic.Battles.MapType.Sewer: return Sewer;
      case ThePit.Logic.Battles.MapType.Swamp: return Swamp;
      case ThePit.Logic.Battles.MapType.Mountain: return Mountain;
      case ThePit.Logic.Battles.MapType.Cave: return Cave;
      case ThePit.Logic.Battles.MapType.Battleground: return Battleground;
      case ThePit.Logic.Battles.MapType.Desert: return Desert;
      case ThePit.Logic.Battles.MapType.Church: return Church;
      case ThePit.Logic.Battles.MapType.Boat: return Boat;
      case ThePit.Logic.Battles.MapType.Ocean: return Ocean;
      case ThePit.Logic.Battles.MapType.Shoal: return Shoal;
      case ThePit.Logic.Battles.MapType.Shoreline: return Shoreline;
      case ThePit.Logic.Battles.MapType.Grassland: return Grassland;
      case ThePit.Logic.Battles.MapType.Cellar: return Cellar;
      case ThePit.Logic.Battles.MapType.Bridge: return Bridge;
      case ThePit.Logic.Battles.MapType.Underworld: return Underworld;
      case ThePit.Logic.Battles.MapType.Jungle: return Jungle;
      case ThePit.Logic.Battles.MapType.Crypt: return Crypt;
      case ThePit.Logic.Battles.MapType.Prison: return Prison;
      case ThePit.Logic.Battles.MapType.Heaven: return Heaven;
      case ThePit.Logic.Battles.MapType.Hills: return Hills;
      case ThePit.Logic.Battles.MapType.Mines: return Mines;
      case ThePit.Logic.Battles.MapType.Theater: return Theater;
      case ThePit.Logic.Battles.MapType.Farm: return Farm;
      case ThePit.Logic.Battles.MapType.DirtRoad: return DirtRoad;
      case ThePit.Logic.Battles.MapType.CobblestoneRoad: return CobblestoneRoad;
      case ThePit.Logic.Battles.MapType.MountainPass: return MountainPass;
      case ThePit.Logic.Battles.MapType.Garden: return Garden;
      case ThePit.Logic.Battles.MapType.Labyrinth: return Labyrinth;
      case ThePit.Logic.Battles.MapType.River: return River;
      case ThePit.Logic.Battles.MapType.Barge: return Barge;

      case ThePit.Logic.Battles.MapType.GuildHallBarracks: return GuildHallBarracks;
      case ThePit.Logic.Battles.MapType.GuildHallCorridor: return GuildHallCorridor;
      case ThePit.Logic.Battles.MapType.GuildHallEntrance: return GuildHallEntrance;
      case ThePit.Logic.Battles.MapType.GuildHallReliquary: return GuildHallReliquary;
      case ThePit.Logic.Battles.MapType.GuildHallForge: return GuildHallForge;
      case ThePit.Logic.Battles.MapType.GuildHallLibrary: return GuildHallLibrary;
      case ThePit.Logic.Battles.MapType.GuildHallGallery: return GuildHallGallery;
      case ThePit.Logic.Battles.MapType.GuildHallCasino: return GuildHallCasino;
      case ThePit.Logic.Battles.MapType.GuildHallArena: return GuildHallArena;
      case ThePit.Logic.Battles.MapType.GuildHallPrison: return GuildHallPrison;
      case ThePit.Logic.Battles.MapType.GuildHallShrine: return GuildHallShrine;
      case ThePit.Logic.Battles.MapType.GuildHallGauntlet: return GuildHallGauntlet;
      case ThePit.Logic.Battles.MapType.GuildHallVault: return GuildHallVault;

    }
  }
}
