namespace ThePit.Logic.Battles
{
	/// <summary>Represents a terrain for a map.</summary>
	public enum MapType
	{
		/// <summary>
		/// NULL marks an unset terrain; the other values name terrains.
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
		/// The GuildHall values name terrains for guild hall rooms.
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
	}
}
