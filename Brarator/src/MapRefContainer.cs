/*
 * Holds one MapRefByWeather per scene family and maps each battle MapType onto one of them. Many
 * map types share a family, so Get is where a map's scene set is chosen. A MapType that Get does
 * not list throws.
 */
using System;
using UnityEngine;
using ThePit.Logic.Battles;
using NUtility;
using NUtility.Shared;
using MapType = ThePit.Logic.Battles.MapType;

/// <summary>
/// Serializable so Unity can store the field values; each field starts as an empty instance rather
/// than null.
/// </summary>
[Serializable]
public class MapRefContainer
{
    
	public MapRefByWeather Arena = new MapRefByWeather();
	public MapRefByWeather Forest = new MapRefByWeather();
	public MapRefByWeather Graveyard = new MapRefByWeather();
	public MapRefByWeather Dungeon = new MapRefByWeather();
	public MapRefByWeather CityMarket = new MapRefByWeather();
	public MapRefByWeather CityDock = new MapRefByWeather();
	public MapRefByWeather CityAlley = new MapRefByWeather();
	public MapRefByWeather CityGates = new MapRefByWeather();
	public MapRefByWeather Island = new MapRefByWeather();
	public MapRefByWeather Village = new MapRefByWeather();
	public MapRefByWeather Road = new MapRefByWeather();
	public MapRefByWeather Tavern = new MapRefByWeather();
	public MapRefByWeather Castle = new MapRefByWeather();
	public MapRefByWeather Sewer = new MapRefByWeather();
	public MapRefByWeather Swamp = new MapRefByWeather();
	public MapRefByWeather Mountain = new MapRefByWeather();
	public MapRefByWeather Cave = new MapRefByWeather();
	public MapRefByWeather Battleground = new MapRefByWeather();
	public MapRefByWeather Desert = new MapRefByWeather();
	public MapRefByWeather Church = new MapRefByWeather();
	public MapRefByWeather Boat = new MapRefByWeather();
	public MapRefByWeather GuildHall = new MapRefByWeather();

    /// <summary>
    /// Returns the shared family for a map type. For example, Prison and TrapHouse give Dungeon,
    /// Summit and RuinedCity give Mountain, and Underwater gives Boat.
    /// </summary>
    public MapRefByWeather Get(MapType map)
    {
        switch (map)
        {
            // Though written first, default is taken only when no case matches, so a new MapType
            // needs a case here or Get throws EnumValueException.
            default: 
                throw new EnumValueException();
            
            case MapType.Arena: return Arena;

            // Themed forest maps reuse the forest scenes.
            case MapType.Forest:
            case MapType.DemonForest:
            case MapType.WitchForest: return Forest;

            case MapType.Graveyard: return Graveyard;

            case MapType.Dungeon:
            case MapType.Prison:
            case MapType.MonsterLair:
            // AbandonedChurch maps to Dungeon, not Church, while Shrine maps to Church.
            case MapType.AbandonedChurch:
            case MapType.TrapHouse: return Dungeon;

            case MapType.CityMarket: return CityMarket;
            case MapType.CityDock: return CityDock;
            case MapType.CityAlley: return CityAlley;
            case MapType.CityGates: return CityGates;

            case MapType.Island:
            case MapType.CursedFishermanShack:
            case MapType.HermitHut:
            case MapType.PirateCove: return Island;

            case MapType.Village: return Village;

            case MapType.Road: 
            case MapType.Meadow:
            case MapType.Farm:
            case MapType.RuinedCityIntro: return Road;

            case MapType.Tavern:
            case MapType.BrewCrew:
            case MapType.KingBrew: return Tavern;

            case MapType.Castle: return Castle;
            case MapType.Sewer: return Sewer;
            case MapType.Swamp: return Swamp;

            case MapType.Mountain:
            case MapType.Summit:
            case MapType.RuinedCity: return Mountain;

            case MapType.Cave: 
            case MapType.Cavern: return Cave;

            case MapType.Battleground: 
            case MapType.Assembly:
            case MapType.BorderCrossing: return Battleground;

            case MapType.Desert: return Desert;

            case MapType.Church:
            case MapType.Shrine: return Church;

            case MapType.Boat:
            case MapType.Underwater:
            case MapType.DeathShip: return Boat;

            // All tiered PvP training, tournament and horde maps reuse the guild hall scenes, and so do the guild hall's rooms.
            case MapType.GuildHall: 
            // Cases are tested in source order, so a type already listed above keeps its own
            // family even if it is also in GuildHallMapTypes. This guard catches only types not
            // matched earlier, and the Tier cases after it stay reachable because the guard can
            // fail.
            case MapType room when Array.IndexOf(ThePit.Logic.PitConstants.GuildHallMapTypes, room) >= 0:
            case MapType.Tier1_PvpTraining:
            case MapType.Tier1_Tournament:
            case MapType.Tier1_Horde:
            case MapType.Tier2_PvpTraining:
            case MapType.Tier2_Tournament:
            case MapType.Tier2_Horde:
            case MapType.Tier3_PvpTraining:
            case MapType.Tier3_Tournament:
            case MapType.Tier3_Horde:
            case MapType.Tier4_PvpTraining:
            case MapType.Tier4_Tournament:
            case MapType.Tier4_Horde:
            case MapType.Tier5_PvpTraining:
            case MapType.Tier5_Tournament:
            case MapType.Tier5_Horde:
                return GuildHall;
        }
    }
}
