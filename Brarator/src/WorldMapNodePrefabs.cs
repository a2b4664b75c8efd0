/*
 * Picks the world map node prefab for a map type and its weather. WorldMapNodePrefabs folds many
 * map types into a few terrain families, and each family's WorldMapNodesByWeather then picks the
 * weather variant. Map types with no arm get Undiscovered whatever the weather.
 */
using System;
using ThePit.Logic.Battles;
using UnityEngine;

/// <summary>
/// Only Battle, Cold and Wet have their own slots, and every other weather gets Default. An
/// unassigned slot is returned as null rather than falling back to Default.
/// </summary>
[Serializable]
public class WorldMapNodesByWeather
{
	public GameObject Default;

	public GameObject Battle;

	public GameObject Cold;

	public GameObject Wet;

	public GameObject Get(MapWeather weather)
	{
		return weather switch
		{
			MapWeather.Battle => Battle, 
			MapWeather.Cold => Cold, 
			MapWeather.Wet => Wet, 
			_ => Default, 
		};
	}
}
[Serializable]
public class WorldMapNodePrefabs
{
	/// <summary>
	/// Returned for any map type not listed in Get, regardless of weather.
	/// </summary>
	public GameObject Undiscovered;

	public WorldMapNodesByWeather Village;

	public WorldMapNodesByWeather Tavern;

	public WorldMapNodesByWeather Swamp;

	public WorldMapNodesByWeather Road;

	public WorldMapNodesByWeather Mountain;

	public WorldMapNodesByWeather Guildhall;

	public WorldMapNodesByWeather Graveyard;

	public WorldMapNodesByWeather Forest;

	public WorldMapNodesByWeather Dungeon;

	public WorldMapNodesByWeather Desert;

	public WorldMapNodesByWeather City;

	public WorldMapNodesByWeather Cave;

	public WorldMapNodesByWeather Castle;

	public WorldMapNodesByWeather Battleground;

	/// <summary>
	/// Several names land in another family: Gold_01 and Cult_City use City, while Rock and
	/// Rock_northstar use Dungeon. Example: Cave_basilica with Wet weather returns Cave.Wet. A
	/// family field left null makes the call throw, because its Get is called directly.
	/// </summary>
	public GameObject Get(MapType map, MapWeather weather)
	{
		return map switch
		{
			MapType.Battleground => Battleground.Get(weather), 
			MapType.Battleground_02 => Battleground.Get(weather), 
			MapType.Battleground_08 => Battleground.Get(weather), 
			MapType.Castle => Castle.Get(weather), 
			MapType.Castle_australis => Castle.Get(weather), 
			MapType.Cave => Cave.Get(weather), 
			MapType.Cave_basilica => Cave.Get(weather), 
			MapType.City => City.Get(weather), 
			MapType.City_01_Capital => City.Get(weather), 
			MapType.City_02_Crystal => City.Get(weather), 
			MapType.City_03_Cult => City.Get(weather), 
			MapType.City_04_Exotic => City.Get(weather), 
			MapType.City_05_Iron => City.Get(weather), 
			MapType.City_06_Painted => City.Get(weather), 
			MapType.City_07_Pleasant => City.Get(weather), 
			MapType.City_08_Sand => City.Get(weather), 
			MapType.Cult_City => City.Get(weather), 
			MapType.Desert => Desert.Get(weather), 
			MapType.Dungeon => Dungeon.Get(weather), 
			MapType.Dungeon_02 => Dungeon.Get(weather), 
			MapType.Dungeon_03 => Dungeon.Get(weather), 
			MapType.Dungeon_04 => Dungeon.Get(weather), 
			MapType.Dungeon_05 => Dungeon.Get(weather), 
			MapType.Forest => Forest.Get(weather), 
			MapType.Forest_alv => Forest.Get(weather), 
			MapType.Forest_juni => Forest.Get(weather), 
			MapType.Gold_01 => City.Get(weather), 
			MapType.Graveyard => Graveyard.Get(weather), 
			MapType.Graveyard_Elan => Graveyard.Get(weather), 
			MapType.Guildhall_01 => Guildhall.Get(weather), 
			MapType.Guildhall_02 => Guildhall.Get(weather), 
			MapType.Guildhall_03 => Guildhall.Get(weather), 
			MapType.Guildhall_Crus => Guildhall.Get(weather), 
			MapType.Guildhall_Ely => Guildhall.Get(weather), 
			MapType.Guildhall_Hamm => Guildhall.Get(weather), 
			MapType.Guildhall_Hemma => Guildhall.Get(weather), 
			MapType.Guildhall_Jayden => Guildhall.Get(weather), 
			MapType.Guildhall_Kallie => Guildhall.Get(weather), 
			MapType.Guildhall_Katarina => Guildhall.Get(weather), 
			MapType.Guildhall_Sam => Guildhall.Get(weather), 
			MapType.Guildhall_Tia => Guildhall.Get(weather), 
			MapType.Guildhall_Wyndenia => Guildhall.Get(weather), 
			MapType.Mountain => Mountain.Get(weather), 
			MapType.Mountains_and_Lakes => Mountain.Get(weather), 
			MapType.Mountains_and_Lakes_02 => Mountain.Get(weather), 
			MapType.Mountains_and_Lakes_03 => Mountain.Get(weather), 
			MapType.Mountains_and_Lakes_04 => City.Get(weather), 
			MapType.Road => Road.Get(weather), 
			MapType.Roads_and_Forests_02 => Road.Get(weather), 
			MapType.Roads_and_Forests_03 => Road.Get(weather), 
			MapType.Rock => Dungeon.Get(weather), 
			MapType.Rock_northstar => Dungeon.Get(weather), 
			MapType.Swamp => Swamp.Get(weather), 
			MapType.Tavern => Tavern.Get(weather), 
			MapType.Village => Village.Get(weather), 
			MapType.Village_01_Yarra => Village.Get(weather), 
			_ => Undiscovered, 
		};
	}
}
