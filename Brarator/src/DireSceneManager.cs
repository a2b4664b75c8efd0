/*
 * Turns battle map types and weather into scene names, and runs scene loads one at a time.
 * MapSceneByWeather holds up to four scene names for one map and falls back to Normal when a
 * weather slot is empty. The manager keeps one such set per MapType, filled in the inspector, plus
 * a Default set that is used when a map yields no name. Load calls add requests to a static queue,
 * which can fill before any instance exists. Each update waits for the active request to finish or
 * expire, then dequeues the next one, hides the world map and starts its Execute coroutine; an
 * expired request instead empties the queue, disconnects the client and shows an error popup.
 */
using System.Collections.Generic;
using NUtility.Shared;
using NUtility.Shared.Network;
using Brarator.Unity;
using ThePit.Logic.Battles;
using UnityEngine;

/// <summary>
/// Serializable so that the manager's per-map fields can be edited in the inspector.
/// </summary>
[System.Serializable]
public class MapSceneByWeather
{
    public string Normal;
    public string Cold;
    public string Wet;
    public string Battle;

    /// <summary>
    /// Normal is returned for MapWeather.Normal and for any value not listed, including NULL. The
    /// other weathers fall back to Normal when their slot is empty: with Normal set to A and Cold
    /// empty, Cold gives A. Normal itself may be empty, and the caller then turns to the Default
    /// set.
    /// </summary>
    public string Get(MapWeather weather)
    {
        switch (weather)
        {
            case MapWeather.Normal:
            default:
                return Normal;
            case MapWeather.Cold:
                return string.IsNullOrEmpty(Cold) ? Normal : Cold;
            case MapWeather.Wet:
                return string.IsNullOrEmpty(Wet) ? Normal : Wet;
            case MapWeather.Battle:
                return string.IsNullOrEmpty(Battle) ? Normal : Battle;
        }
    }
}

public class DireSceneManager : SbManager<DireSceneManager>
{
    /// <summary>
    /// Two-line tip texts; the newline in each one splits it into two lines.
    /// </summary>
    public static readonly string[] LoadingTips =
    {

        "Exit a battle at any time from the Settings Menu.\nThe AI will take over for you!",

        "Live staff members are available 24/7!\nUse CONTACT US in the HELP Menu!",

        "Dire is always evolving based on your feedback!\nWant a new feature? Tell us on the forums!",

        "Some ranged weapons have a Point Blank Shot penalty!\nKeep some distance for maximum damage!",

        "Want to play on the same team with friends?\nBoth players must select 'FRIEND' on the player dialog!",

        "Guilds offer protection and extra quest rewards!\nJoin a guild for the best experience!",

        "Harvest resources around the world to craft new gear!\n...Or create stacks of resources to sell on the market.",

        "Have a question? Search the wiki first!\nUse the HELP button and then WIKI!"

    };

    public static string TutorialLoadingTip = "Starting the tutorial...\nIt will only take you one minute!";

    /// <summary>
    /// Static so that Load works without an instance. Battle requests and named-scene requests
    /// share this queue and run in the order they were enqueued.
    /// </summary>
    private static readonly Queue<SceneLoaderBase> _sceneLoadRequests = new Queue<SceneLoaderBase>();

    /// <summary>
    /// A value other than NULL replaces the requested map type for every battle.
    /// </summary>
    public MapType OverrideMapType;
    /// <summary>
    /// Defaults to Normal, so the requested weather is ignored unless this is set to NULL in the
    /// inspector.
    /// </summary>
    public MapWeather OverrideMapWeather = MapWeather.Normal;

    /// <summary>
    /// The request whose coroutine is running; null when idle. Both the update loop and
    /// IsLoadPending read it.
    /// </summary>
    private SceneLoaderBase _activeRequest;

    /// <summary>
    /// Fallback set, used whenever a map's own set yields a null or empty name.
    /// </summary>
    public MapSceneByWeather Default = new MapSceneByWeather();
    /// <summary>
    /// Each of these fields is returned by GetMapSceneByWeather for the MapType of the same name; a
    /// new map type needs both a field and a case there.
    /// </summary>
    public MapSceneByWeather Arena = new MapSceneByWeather();
    public MapSceneByWeather Forest = new MapSceneByWeather();
    public MapSceneByWeather Graveyard = new MapSceneByWeather();
    public MapSceneByWeather Dungeon = new MapSceneByWeather();
    public MapSceneByWeather CityMarket = new MapSceneByWeather();
    public MapSceneByWeather CityDock = new MapSceneByWeather();
    public MapSceneByWeather CityAlley = new MapSceneByWeather();
    public MapSceneByWeather CityGates = new MapSceneByWeather();
    public MapSceneByWeather Island = new MapSceneByWeather();
    public MapSceneByWeather Village = new MapSceneByWeather();
    public MapSceneByWeather Road = new MapSceneByWeather();
    public MapSceneByWeather Tavern = new MapSceneByWeather();
    public MapSceneByWeather Castle = new MapSceneByWeather();
    public MapSceneByWeather Sewer = new MapSceneByWeather();
    public MapSceneByWeather Swamp = new MapSceneByWeather();
    public MapSceneByWeather Mountain = new MapSceneByWeather();
    public MapSceneByWeather Cave = new MapSceneByWeather();
    public MapSceneByWeather Battleground = new MapSceneByWeather();
    public MapSceneByWeather Desert = new MapSceneByWeather();
    public MapSceneByWeather Church = new MapSceneByWeather();
    public MapSceneByWeather Boat = new MapSceneByWeather();
    public MapSceneByWeather Ocean = new MapSceneByWeather();
    public MapSceneByWeather Shoal = new MapSceneByWeather();
    public MapSceneByWeather Shoreline = new MapSceneByWeather();
    public MapSceneByWeather Grassland = new MapSceneByWeather();
    public MapSceneByWeather Cellar = new MapSceneByWeather();
    public MapSceneByWeather Bridge = new MapSceneByWeather();
    public MapSceneByWeather Underworld = new MapSceneByWeather();
    public MapSceneByWeather Jungle = new MapSceneByWeather();
    public MapSceneByWeather Crypt = new MapSceneByWeather();
    public MapSceneByWeather Prison = new MapSceneByWeather();
    public MapSceneByWeather Heaven = new MapSceneByWeather();
    public MapSceneByWeather Hills = new MapSceneByWeather();
    public MapSceneByWeather Mines = new MapSceneByWeather();
    public MapSceneByWeather Theater = new MapSceneByWeather();
    public MapSceneByWeather Farm = new MapSceneByWeather();
    public MapSceneByWeather DirtRoad = new MapSceneByWeather();
    public MapSceneByWeather CobblestoneRoad = new MapSceneByWeather();
    public MapSceneByWeather MountainPass = new MapSceneByWeather();
    public MapSceneByWeather Garden = new MapSceneByWeather();
    public MapSceneByWeather Labyrinth = new MapSceneByWeather();
    public MapSceneByWeather River = new MapSceneByWeather();
    public MapSceneByWeather Barge = new MapSceneByWeather();
    public MapSceneByWeather GuildHallBarracks = new MapSceneByWeather();
    public MapSceneByWeather GuildHallCorridor = new MapSceneByWeather();
    public MapSceneByWeather GuildHallEntrance = new MapSceneByWeather();
    public MapSceneByWeather GuildHallReliquary = new MapSceneByWeather();
    public MapSceneByWeather GuildHallForge = new MapSceneByWeather();
    public MapSceneByWeather GuildHallLibrary = new MapSceneByWeather();
    public MapSceneByWeather GuildHallGallery = new MapSceneByWeather();
    public MapSceneByWeather GuildHallCasino = new MapSceneByWeather();
    public MapSceneByWeather GuildHallArena = new MapSceneByWeather();
    public MapSceneByWeather GuildHallPrison = new MapSceneByWeather();
    public MapSceneByWeather GuildHallShrine = new MapSceneByWeather();
    public MapSceneByWeather GuildHallGauntlet = new MapSceneByWeather();
    public MapSceneByWeather GuildHallVault = new MapSceneByWeather();

    /// <summary>
    ///     Used for a loading screen.
    /// </summary>
    public static bool IsLoadPending
    {
        // Reports true while no instance exists, so a load counts as pending until the manager is
        // up. After that it is true while a request runs or any is queued; with no active request
        // and an empty queue it is false.
        get
        {
            if (Instance == null)
            {
                return true;
            }

            if (Instance._activeRequest != null)
            {
                return true;
            }

            return _sceneLoadRequests.Count >= 1;
        }
    }

    protected override void OnManagerAwake()
    {
    }

    protected override void OnManagerStart()
    {
    }

    protected override void OnManagerDestroy()
    {
    }

    protected override void OnManagerUpdate()
    {
        // Expiry is checked before IsDone, so an expired request is treated as a failure even if
        // it has also finished.
        if (_activeRequest != null)
        {
            if (_activeRequest.IsExpired)
            {
                // Give up - this request has been in queue too long.
                _activeRequest = null;
                // The queued requests are dropped together with the failed one, and the client is
                // disconnected.
                _sceneLoadRequests.Clear();

                ClientManager.Instance.Disconnect(SbNetDisconnectReason.RequestError);
                PopupManager.Show("Error Loading Scene", "Failed to load a battle!\nPlease report this error to contact@studio.example");
                return;
            }

            if (!_activeRequest.IsDone)
            {
                // Wait for this request to finish.
                return;
            }

            // A finished request is cleared, and the next one can start in the same frame.
            _activeRequest = null;
        }

        if (_sceneLoadRequests.Count == 0)
        {
            return;
        }

        // At most one request starts per frame; a null entry is consumed, and the next request
        // waits for the following frame.
        _activeRequest = _sceneLoadRequests.Dequeue();

        if (_activeRequest == null)
        {
            return;
        }

        // The world map is hidden before the request's coroutine starts.
        WorldMapManager.HideWorldMap();
        StartCoroutine(_activeRequest.Execute());
    }

    /// <summary>
    /// Maps each listed MapType to its inspector field; the caller handles a null result by using
    /// the Default set.
    /// </summary>
    private MapSceneByWeather GetMapSceneByWeather(MapType map)
    {
        switch (map)
        {
            case MapType.Arena:
                return Arena;
            case MapType.Forest:
                return Forest;
            case MapType.Graveyard:
                return Graveyard;
            case MapType.Dungeon:
                return Dungeon;
            case MapType.CityMarket:
                return CityMarket;
            case MapType.CityDock:
                return CityDock;
            case MapType.CityAlley:
                return CityAlley;
            case MapType.CityGates:
                return CityGates;
            case MapType.Island:
                return Island;
            case MapType.Village:
                return Village;
            case MapType.Road:
                return Road;
            case MapType.Tavern:
                return Tavern;
            case MapType.Castle:
                return Castle;
            case MapType.Sewer:
                return Sewer;
            case MapType.Swamp:
                return Swamp;
            case MapType.Mountain:
                return Mountain;
            case MapType.Cave:
                return Cave;
            case MapType.Battleground:
                return Battleground;
            case MapType.Desert:
                return Desert;
            case MapType.Church:
                return Church;
            case MapType.Boat:
                return Boat;
            case MapType.Ocean:
                return Ocean;
            case MapType.Shoal:
                return Shoal;
            case MapType.Shoreline:
                return Shoreline;
            case MapType.Grassland:
                return Grassland;
            case MapType.Cellar:
                return Cellar;
            case MapType.Bridge:
                return Bridge;
            case MapType.Underworld:
                return Underworld;
            case MapType.Jungle:
                return Jungle;
            case MapType.Crypt:
                return Crypt;
            case MapType.Prison:
                return Prison;
            case MapType.Heaven:
                return Heaven;
            case MapType.Hills:
                return Hills;
            case MapType.Mines:
                return Mines;
            case MapType.Theater:
                return Theater;
            case MapType.Farm:
                return Farm;
            case MapType.DirtRoad:
                return DirtRoad;
            case MapType.CobblestoneRoad:
                return CobblestoneRoad;
            case MapType.MountainPass:
                return MountainPass;
            case MapType.Garden:
                return Garden;
            case MapType.Labyrinth:
                return Labyrinth;
            case MapType.River:
                return River;
            case MapType.Barge:
                return Barge;
            case MapType.GuildHallBarracks:
                return GuildHallBarracks;
            case MapType.GuildHallCorridor:
                return GuildHallCorridor;
            case MapType.GuildHallEntrance:
                return GuildHallEntrance;
            case MapType.GuildHallReliquary:
                return GuildHallReliquary;
            case MapType.GuildHallForge:
                return GuildHallForge;
            case MapType.GuildHallLibrary:
                return GuildHallLibrary;
            case MapType.GuildHallGallery:
                return GuildHallGallery;
            case MapType.GuildHallCasino:
                return GuildHallCasino;
            case MapType.GuildHallArena:
                return GuildHallArena;
            case MapType.GuildHallPrison:
                return GuildHallPrison;
            case MapType.GuildHallShrine:
                return GuildHallShrine;
            case MapType.GuildHallGauntlet:
                return GuildHallGauntlet;
            case MapType.GuildHallVault:
                return GuildHallVault;
        }

        // MapType.NULL and any value not listed throw here. With the override set to NULL, a
        // battle of type NULL throws too.
        throw new EnumValueException();
    }

    /// <summary>
    /// Applies the overrides first, then resolves the name. With OverrideMapType NULL and
    /// OverrideMapWeather left at Normal, a request for Forest in Wet weather yields Forest.Normal,
    /// and if that is empty it yields Default.Normal. Default.Get can still give an empty name,
    /// which is returned as is. Throws when no instance exists, and when the map has no case.
    /// </summary>
    public static void GetMapSceneByWeather(MapType map, MapWeather weather, out string sceneName)
    {
        if (Instance == null)
        {
            throw new System.Exception("DireSceneManager.GetMapSceneByWeather: Instance is null");
        }

        // MapType.NULL means no override, so the requested map is kept.
        if (Instance.OverrideMapType != MapType.NULL)
        {
            map = Instance.OverrideMapType;
        }

        if (Instance.OverrideMapWeather != MapWeather.NULL)
        {
            weather = Instance.OverrideMapWeather;
        }

        MapSceneByWeather defaultSceneByWeather = Instance.GetMapSceneByWeather(map);

        sceneName = defaultSceneByWeather == null ? null : defaultSceneByWeather.Get(weather);

        if (string.IsNullOrEmpty(sceneName))
        {
            sceneName = Instance.Default.Get(weather);
        }
    }

    /// <summary>
    /// Only queues the request; nothing runs until an instance's next update dequeues it.
    /// </summary>
    public static void Load(PitBattle battle)
    {
        _sceneLoadRequests.Enqueue(new LoadBattleRequest(battle));
    }

    /// <summary>
    /// The arguments are handed unchanged to the request, and blockUi defaults to true; like a
    /// battle load, this only queues the request.
    /// </summary>
    public static void Load(string sceneName, object state = null, System.Action<object> onLoadComplete = null, bool blockUi = true)
    {
        _sceneLoadRequests.Enqueue(new LoadSceneRequest(sceneName, state, onLoadComplete, blockUi));
    }
}
