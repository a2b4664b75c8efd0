/*
 * Names each map terrain or scene; members have no explicit values, so they are numbered in order
 * from zero.
 */
namespace ThePit.Logic.Battles
{
	/// <summary>Represents a terrain for a map.</summary>
	public enum MapType
	{
		/// <summary>
		/// NULL is value 0, so it is what an unassigned MapType field or default(MapType) holds.
		/// </summary>
		NULL,

		Arena,

		Forest,

		Graveyard,

		Dungeon,

		CityMarket,

		CityDock,
		CityAlley,
		CityGates,

		Island,
		
		Village,

		Road,

		Tavern,

		Castle,
		
		Sewer,
		
		Swamp,

		Mountain,

		Cave,

		Battleground,
		Desert,
		Church,


		Boat,

		Shoal,
		Shoreline,

		Grassland,

		Cellar,

		Bridge,

		Underworld,

		Jungle,
		Crypt,

		Prison,
		Heaven,
		Hills,
		Mines,
		Theater,

		Farm,

		DirtRoad,
		CobblestoneRoad,
		MountainPass,

		Garden,

		Labyrinth,

		River,

		Barge,

		Ocean,

		/// <summary>
		/// The thirteen GuildHall room members from here through GuildHallVault take consecutive
		/// values.
		/// </summary>
		GuildHallBarracks,

		GuildHallCorridor,

		GuildHallEntrance,

		GuildHallReliquary,

		GuildHallForge,

		GuildHallLibrary,

		GuildHallGallery,

		GuildHallCasino,

		GuildHallArena,

		GuildHallPrison,

		GuildHallShrine,

		GuildHallGauntlet,

		GuildHallVault,

		/// <summary>
		/// Scene variants that the client's ambient and world-map tables name.
		/// </summary>
		AbandonedChurch,
		/// <summary>
		/// Numbering continues unbroken from the earlier members, so inserting or removing any
		/// member above shifts the numeric value of every member after it.
		/// </summary>
		Assembly,
		Battleground_02,
		Battleground_08,
		BorderCrossing,
		BrewCrew,
		Castle_australis,
		Cave_basilica,
		Cavern,
		City,
		City_01_Capital,
		City_02_Crystal,
		City_03_Cult,
		City_04_Exotic,
		City_05_Iron,
		City_06_Painted,
		City_07_Pleasant,
		City_08_Sand,
		Cult_City,
		CursedFishermanShack,
		DeathShip,
		DemonForest,
		Dungeon_02,
		Dungeon_03,
		Dungeon_04,
		Dungeon_05,
		Forest_alv,
		Forest_juni,
		Gold_01,
		Graveyard_Elan,
		GuildHall,
		Guildhall_01,
		Guildhall_02,
		Guildhall_03,
		Guildhall_Crus,
		Guildhall_Ely,
		Guildhall_Hamm,
		Guildhall_Hemma,
		Guildhall_Jayden,
		Guildhall_Kallie,
		Guildhall_Katarina,
		Guildhall_Sam,
		Guildhall_Tia,
		Guildhall_Wyndenia,
		HermitHut,
		KingBrew,
		Meadow,
		MonsterLair,
		Mountains_and_Lakes,
		Mountains_and_Lakes_02,
		Mountains_and_Lakes_03,
		Mountains_and_Lakes_04,
		PirateCove,
		Roads_and_Forests_02,
		Roads_and_Forests_03,
		Rock,
		Rock_northstar,
		RuinedCity,
		RuinedCityIntro,
		Shrine,
		Summit,
		Tier1_Horde,
		Tier1_PvpTraining,
		Tier1_Tournament,
		Tier2_Horde,
		Tier2_PvpTraining,
		Tier2_Tournament,
		Tier3_Horde,
		Tier3_PvpTraining,
		Tier3_Tournament,
		Tier4_Horde,
		Tier4_PvpTraining,
		Tier4_Tournament,
		Tier5_Horde,
		Tier5_PvpTraining,
		Tier5_Tournament,
		TrapHouse,
		Underwater,
		Village_01_Yarra,
		/// <summary>
		/// Adding new members after this one is the only kind of edit that leaves every existing
		/// numeric value unchanged.
		/// </summary>
		WitchForest,
	}
}
