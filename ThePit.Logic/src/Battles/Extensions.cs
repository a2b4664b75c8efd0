/*
 * Static lookups that turn map types into display names, guild-hall room rules and terrain traits,
 * and fighter actions into direction, distance and category. Every method is a pure switch over an
 * enum, so there is no shared state and the methods can be called in any order. Some methods
 * depend on others: GetGuildHallRoomDescription builds its stat-room text from
 * GetGuildHallStatBonusPerRoom, and GetMoveSpeedMod takes the result of GetTravelType. Map traits
 * usually combine the map type with the current MapWeather. Unknown enum values behave differently
 * from method to method: some return a neutral default, while others throw EnumValueException.
 */
namespace ThePit.Logic.Battles
{
	public static class Extensions
	{
		/// <summary>
		/// Gives the display text for a map, with spaces added for compound names such as "City
		/// Market". A value that is not listed returns the literal "NULL" instead of throwing, so
		/// callers always get a string.
		/// </summary>
		public static string GetName(this MapType map) => map switch
		{
			MapType.Arena => "Arena",
			MapType.Forest => "Forest",
			MapType.Graveyard => "Graveyard",
			MapType.Dungeon => "Dungeon",
			MapType.CityMarket => "City Market",
			MapType.CityDock => "City Docks",
			MapType.CityAlley => "City Alley",
			MapType.CityGates => "City Gates",
			MapType.Island => "Island",
			MapType.Village => "Village",
			MapType.Road => "Road",
			MapType.Tavern => "Tavern",
			MapType.Castle => "Castle",
			MapType.Sewer => "Sewer",
			MapType.Swamp => "Swamp",
			MapType.Mountain => "Mountain",
			MapType.Cave => "Cave",
			MapType.Ocean => "Ocean",
			MapType.Battleground => "Battleground",
			MapType.Church => "Church",
			MapType.Desert => "Desert",
			MapType.Boat => "Boat",
			MapType.Shoal => "Shoal",
			MapType.Shoreline => "Shoreline",
			MapType.Grassland => "Grassland",
			MapType.Cellar => "Cellar",
			MapType.Bridge => "Bridge",
			MapType.Underworld => "Underworld",
			MapType.Jungle => "Jungle",
			MapType.Crypt => "Crypt",
			MapType.Prison => "Prison",
			MapType.Heaven => "Heaven",
			MapType.Hills => "Hills",
			MapType.Mines => "Mines",
			MapType.Theater => "Theater",
			MapType.Farm => "Farm",
			MapType.DirtRoad => "Dirt Road",
			MapType.CobblestoneRoad => "Cobblestone Road",
			MapType.MountainPass => "Mountain Pass",
			MapType.Garden => "Garden",
			MapType.Labyrinth => "Labyrinth",
			MapType.River => "River",
			MapType.Barge => "Barge",
			MapType.GuildHallBarracks => "Guild Hall Barracks",
			MapType.GuildHallCorridor => "Guild Hall Corridor",
			MapType.GuildHallEntrance => "Guild Hall Entrance",
			MapType.GuildHallReliquary => "Guild Hall Reliquary",
			MapType.GuildHallForge => "Guild Hall Forge",
			MapType.GuildHallLibrary => "Guild Hall Library",
			MapType.GuildHallGallery => "Guild Hall Gallery",
			MapType.GuildHallCasino => "Guild Hall Casino",
			MapType.GuildHallArena => "Guild Hall Arena",
			MapType.GuildHallPrison => "Guild Hall Prison",
			MapType.GuildHallShrine => "Guild Hall Shrine",
			MapType.GuildHallGauntlet => "Guild Hall Gauntlet",
			MapType.GuildHallVault => "Guild Hall Vault",
			_ => "NULL",
		};
		/// <summary>
		/// Sets both out values for every input. There are eight stat rooms: Casino gives 0.1 Luck,
		/// Shrine gives 10 MaxHealth, and each other stat room gives 0.5 of its stat. Any other
		/// map, including non-stat guild rooms, yields StatType.NULL with 0.
		/// </summary>
		public static void GetGuildHallStatBonusPerRoom(this MapType type, out StatType stat, out float value)
		{
			(stat, value) = type switch
			{
				MapType.GuildHallForge => (StatType.Defense , 0.5f),
				MapType.GuildHallLibrary => (StatType.Magic, 0.5f),
				MapType.GuildHallGallery => (StatType.Aim, 0.5f),
				MapType.GuildHallCasino => (StatType.Luck, 0.1f),
				MapType.GuildHallArena => (StatType.Attack, 0.5f),
				MapType.GuildHallPrison => (StatType.Evasion, 0.5f),
				MapType.GuildHallShrine => (StatType.MaxHealth, 10f),
				MapType.GuildHallGauntlet => (StatType.Deflect, 0.5f),
				_ => (StatType.NULL, 0f),
			};
		}
		/// <summary>
		/// Gives the largest number of each guild-hall room. Barracks is 6, Vault 5 and Entrance 2,
		/// and the nine rooms in the long case are 4 each. Corridor is not listed, so it returns 0,
		/// as does every non-guild-hall map.
		/// </summary>
		public static int GetGuildHallCountMax(this MapType type) => type switch
		{
			MapType.GuildHallBarracks => 6,
			MapType.GuildHallVault => 5,
			MapType.GuildHallEntrance => 2,
			MapType.GuildHallReliquary or MapType.GuildHallForge or MapType.GuildHallLibrary or MapType.GuildHallGallery or MapType.GuildHallCasino or MapType.GuildHallArena or MapType.GuildHallPrison or MapType.GuildHallShrine or MapType.GuildHallGauntlet => 4,
			_ => 0,
		};
		/// <summary>
		/// True only for Corridor, Entrance, Reliquary and Vault. Every other map, guild-hall or
		/// not, returns false.
		/// </summary>
		public static bool GetGuardsBlockMovement(this MapType type) => type switch
		{
			MapType.GuildHallCorridor or MapType.GuildHallEntrance or MapType.GuildHallReliquary or MapType.GuildHallVault => true,
			_ => false,
		};
		/// <summary>
		/// Unlike GetName, this method throws for any map that is not a guild-hall room, so it must
		/// only be called with guild-hall types.
		/// </summary>
		public static string GetGuildHallRoomDescription(this MapType type)
		{
			switch (type)
			{
				case MapType.GuildHallForge:
				case MapType.GuildHallLibrary:
				case MapType.GuildHallGallery:
				case MapType.GuildHallCasino:
				case MapType.GuildHallArena:
				case MapType.GuildHallPrison:
				case MapType.GuildHallShrine:
				case MapType.GuildHallGauntlet:
					// Uses the same table as the stat bonus so the text and the applied bonus
					// cannot diverge.
					type.GetGuildHallStatBonusPerRoom(out StatType stat, out float value);
					// MaxHealth uses the integer format and every other stat uses one decimal
					// place. For example, Shrine gives 10f and shows "+10 Fighter …", while Casino
					// gives 0.1f and shows "+0.1 Fighter …". The qualified call reaches the other
					// Extensions class, because this class has the same name and its own GetName
					// takes a MapType.
					return "+" + value.ToString(stat == StatType.MaxHealth ? "0" : "0.0") + " Fighter " + ThePit.Logic.Extensions.GetName(stat);
				case MapType.GuildHallBarracks:
					// This is fixed text and is not derived from GetGuildHallCountMax or any other
					// value in this class.
					return "+15 guild member cap";
				case MapType.GuildHallCorridor:
					return "Required for guards to block movement";
				case MapType.GuildHallEntrance:
					return "Entrance to the Guild Hall";
				case MapType.GuildHallReliquary:
					return "Capture additional relics";
				case MapType.GuildHallVault:
					return "Capture additional treasures";
				default:
					// Reached by every map outside the guild-hall set.
					throw new NUtility.Shared.EnumValueException();
			}
		}
		/// <summary>
		/// Sorts maps into four travel groups: Dense, Road, Water and Normal. Any map that is not
		/// listed, including every guild-hall room, falls to Normal.
		/// </summary>
		public static MapTravelType GetTravelType(this MapType type) => type switch
		{
			MapType.Swamp or MapType.Mountain or MapType.Jungle or MapType.Labyrinth => MapTravelType.Dense,
			MapType.Road or MapType.DirtRoad or MapType.CobblestoneRoad or MapType.MountainPass => MapTravelType.Road,
			MapType.Boat or MapType.River or MapType.Barge or MapType.Ocean => MapTravelType.Water,
			_ => MapTravelType.Normal,
		};
		/// <summary>
		/// Wet weather makes every map wet, whatever its type. Without that weather, only sewers,
		/// swamps and water maps count as wet.
		/// </summary>
		public static bool IsWet(this MapType type, MapWeather weather)
		{
			if (weather == MapWeather.Wet)
				return true;
			// Sewer and Swamp are wet in any weather except Battle. For example, Swamp with Cold
			// weather is wet, but Swamp with Battle weather is not. Island, Boat, Shoal,
			// Shoreline, River, Barge and Ocean are wet in every weather.
			return type switch
			{
				MapType.Sewer or MapType.Swamp => weather is not MapWeather.Battle,
				MapType.Island or MapType.Boat or MapType.Shoal or MapType.Shoreline or MapType.River or MapType.Barge or MapType.Ocean => true,
				_ => false,
			};
		}
		/// <summary>
		/// The weather argument is accepted, but the result here depends only on the map. A map can
		/// belong to several trait sets at once; for example, Ocean is wilderness, inhabited and
		/// wet.
		/// </summary>
		public static bool IsWilderness(this MapType type, MapWeather weather) => type switch
		{
			MapType.Forest or MapType.Island or MapType.Swamp or MapType.Mountain or MapType.Cave or MapType.Desert or MapType.Jungle or MapType.Shoal or MapType.Shoreline or MapType.Grassland or MapType.Hills or MapType.River or MapType.Ocean => true,
			_ => false,
		};
		/// <summary>
		/// Only Forest and Jungle qualify, whatever the weather.
		/// </summary>
		public static bool IsForested(this MapType type, MapWeather weather) => type switch
		{
			MapType.Forest or MapType.Jungle => true,
			_ => false,
		};
		/// <summary>
		/// Depends only on the map. It covers the city, road and building maps, plus Boat, Barge
		/// and Ocean, and every guild-hall room.
		/// </summary>
		public static bool IsInhabited(this MapType type, MapWeather weather) => type switch
		{
			MapType.CityMarket or MapType.CityDock or MapType.CityAlley or MapType.CityGates or MapType.Village or MapType.Road or MapType.Tavern or MapType.Castle or MapType.Sewer or MapType.Battleground or MapType.Church or MapType.Boat or MapType.Cellar or MapType.Bridge or MapType.Crypt or MapType.Prison or MapType.Mines or MapType.Theater or MapType.Farm or MapType.DirtRoad or MapType.CobblestoneRoad or MapType.MountainPass or MapType.Labyrinth or MapType.Barge or MapType.Ocean or MapType.GuildHallBarracks or MapType.GuildHallCorridor or MapType.GuildHallEntrance or MapType.GuildHallReliquary or MapType.GuildHallForge or MapType.GuildHallLibrary or MapType.GuildHallGallery or MapType.GuildHallCasino or MapType.GuildHallArena or MapType.GuildHallPrison or MapType.GuildHallShrine or MapType.GuildHallGauntlet or MapType.GuildHallVault => true,
			_ => false,
		};
		/// <summary>
		/// Depends only on the map. It covers the mountain, cave, hill, mine and rocky-shore types.
		/// </summary>
		public static bool IsRocky(this MapType type, MapWeather weather) => type switch
		{
			MapType.Mountain or MapType.Cave or MapType.Shoal or MapType.Shoreline or MapType.Hills or MapType.Mines or MapType.MountainPass => true,
			_ => false,
		};
		/// <summary>
		/// The reverse of IsRocky: only the weather decides, so any map is cold exactly when the
		/// weather is Cold.
		/// </summary>
		public static bool IsCold(this MapType type, MapWeather weather) => weather is MapWeather.Cold;
		/// <summary>
		/// Only the listed maps can be hot, and only in Battle weather. For example, Desert with
		/// Battle is hot, but Desert with Cold is not. Any unlisted map is never hot, even in
		/// Battle weather.
		/// </summary>
		public static bool IsHot(this MapType type, MapWeather weather) => type switch
		{
			MapType.Dungeon or MapType.Sewer or MapType.Swamp or MapType.Mountain or MapType.Cave or MapType.Desert or MapType.Cellar or MapType.Underworld or MapType.Crypt or MapType.Prison or MapType.Heaven or MapType.Hills or MapType.Mines => weather is MapWeather.Battle,
			_ => false,
		};
		/// <summary>
		/// Arena and Battleground are bloody in any weather. The long group is bloody only in
		/// Battle weather. Any map in neither group, such as Forest, is never bloody.
		/// </summary>
		public static bool IsBloody(this MapType type, MapWeather weather) => type switch
		{
			MapType.Arena or MapType.Battleground => true,
			MapType.Graveyard or MapType.Dungeon or MapType.CityMarket or MapType.CityDock or MapType.CityAlley or MapType.CityGates or MapType.Village or MapType.Road or MapType.Tavern or MapType.Castle or MapType.Church or MapType.Cellar or MapType.Underworld or MapType.Prison or MapType.Heaven or MapType.Theater or MapType.Farm or MapType.DirtRoad or MapType.CobblestoneRoad or MapType.MountainPass or MapType.Garden or MapType.Labyrinth or MapType.GuildHallBarracks or MapType.GuildHallCorridor or MapType.GuildHallEntrance or MapType.GuildHallReliquary or MapType.GuildHallForge or MapType.GuildHallLibrary or MapType.GuildHallGallery or MapType.GuildHallCasino or MapType.GuildHallArena or MapType.GuildHallPrison or MapType.GuildHallShrine or MapType.GuildHallGauntlet or MapType.GuildHallVault => weather is MapWeather.Battle,
			_ => false,
		};
		/// <summary>
		/// The listed maps, which are largely outdoor ones, are stormy only in Wet weather. Unlike
		/// IsWet, Wet weather does not make every map stormy; for example, Cave with Wet is wet but
		/// not stormy.
		/// </summary>
		public static bool IsStormy(this MapType type, MapWeather weather) => type switch
		{
			MapType.Forest or MapType.Graveyard or MapType.CityMarket or MapType.CityDock or MapType.CityAlley or MapType.CityGates or MapType.Island or MapType.Village or MapType.Road or MapType.Swamp or MapType.Mountain or MapType.Battleground or MapType.Desert or MapType.Boat or MapType.Shoal or MapType.Shoreline or MapType.Grassland or MapType.Bridge or MapType.Jungle or MapType.Heaven or MapType.Hills or MapType.DirtRoad or MapType.CobblestoneRoad or MapType.MountainPass or MapType.Garden or MapType.River or MapType.Barge or MapType.Ocean => weather is MapWeather.Wet,
			_ => false,
		};
		/// <summary>
		/// Depends only on the map. The only guild-hall rooms included are Reliquary and Shrine.
		/// </summary>
		public static bool IsSpiritual(this MapType type, MapWeather weather) => type switch
		{
			MapType.Castle or MapType.Church or MapType.Underworld or MapType.Crypt or MapType.Heaven or MapType.GuildHallReliquary or MapType.GuildHallShrine => true,
			_ => false,
		};
		/// <summary>
		/// Depends only on the map type; Labyrinth is included alongside the underground and swamp
		/// maps.
		/// </summary>
		public static bool IsEvil(this MapType type, MapWeather weather) => type switch
		{
			MapType.Graveyard or MapType.Dungeon or MapType.Sewer or MapType.Swamp or MapType.Cellar or MapType.Underworld or MapType.Crypt or MapType.Prison or MapType.Labyrinth => true,
			_ => false,
		};
		/// <summary>
		/// Gives a factor for each travel group from GetTravelType: Road 0.8, Dense 1.1, Water 1.2,
		/// and Normal or any unlisted value 1. Chaining the two gives Swamp, then Dense, then 1.1.
		/// </summary>
		public static float GetMoveSpeedMod(this MapTravelType travelType) => travelType switch
		{
			MapTravelType.Road => 0.8f,
			MapTravelType.Water => 1.2f,
			MapTravelType.Dense => 1.1f,
			_ => 1f,
		};

		/// <summary>
		/// The gated action families defer to the fighter-type checks in Fighters.Extensions, and
		/// every other action, including Dash1 to Dash3 and plain moves, is always allowed. Dash4
		/// needs the fighter to be a Warrior or the race to have the dash bonus, while Dash5 needs
		/// both. For example, a non-Warrior of a bonus race can use Dash4 but not Dash5.
		/// </summary>
		public static bool CanDoAction(this FighterAction value, Fighters.FighterType fighter, Fighters.RaceType race) => value switch
		{
			FighterAction.ShadowStepN or FighterAction.ShadowStepS or FighterAction.ShadowStepE or FighterAction.ShadowStepW => Fighters.Extensions.CanShadowStep(fighter),
			FighterAction.TauntN or FighterAction.TauntS or FighterAction.TauntE or FighterAction.TauntW => Fighters.Extensions.CanTaunt(fighter),
			FighterAction.Dash4 => fighter is Fighters.FighterType.Warrior || Fighters.Extensions.HasDashBonus(race),
			FighterAction.Dash5 => fighter is Fighters.FighterType.Warrior && Fighters.Extensions.HasDashBonus(race),
			FighterAction.BlinkN2 or FighterAction.BlinkN3 or FighterAction.BlinkN4 or FighterAction.BlinkN5 or FighterAction.BlinkS2 or FighterAction.BlinkS3 or FighterAction.BlinkS4 or FighterAction.BlinkS5 or FighterAction.BlinkE2 or FighterAction.BlinkE3 or FighterAction.BlinkE4 or FighterAction.BlinkE5 or FighterAction.BlinkW2 or FighterAction.BlinkW3 or FighterAction.BlinkW4 or FighterAction.BlinkW5 => Fighters.Extensions.CanCombatBlink(fighter),
			FighterAction.EvadeN or FighterAction.EvadeS or FighterAction.EvadeE or FighterAction.EvadeW => Fighters.Extensions.CanCombatEvade(fighter),
			_ => true,
		};
		/// <summary>
		/// Only the main-hand and off-hand uses, together with their _Alt forms, count as attacks.
		/// </summary>
		public static bool IsAttack(this FighterAction value) => value switch
		{
			FighterAction.UseMainHand or FighterAction.UseOffhand or FighterAction.UseMainHand_Alt or FighterAction.UseOffhand_Alt => true,
			_ => false,
		};
		/// <summary>
		/// Maps a facing to the one-step move action. Any value other than N, S, E or W throws.
		/// </summary>
		public static FighterAction GetMoveAction(this Direction dir) => dir switch
		{
			Direction.N => FighterAction.MoveN,
			Direction.S => FighterAction.MoveS,
			Direction.E => FighterAction.MoveE,
			Direction.W => FighterAction.MoveW,
			_ => throw new NUtility.Shared.EnumValueException(),
		};
		/// <summary>
		/// Dash actions move along the fighter's current facing, so myFacing is only read for them.
		/// Every other directional action takes its direction from its suffix; for example, BlinkE3
		/// gives E whatever the facing. Any action without a direction, such as a turn, rest or
		/// attack, throws.
		/// </summary>
		public static Direction GetDirection(this FighterAction value, Direction myFacing) => value switch
		{
			FighterAction.Dash1 or FighterAction.Dash2 or FighterAction.Dash3 or FighterAction.Dash4 or FighterAction.Dash5 => myFacing,
			FighterAction.MoveN or FighterAction.ShadowStepN or FighterAction.TauntN or FighterAction.EvadeN or FighterAction.BlinkN2 or FighterAction.BlinkN3 or FighterAction.BlinkN4 or FighterAction.BlinkN5 => Direction.N,
			FighterAction.MoveS or FighterAction.ShadowStepS or FighterAction.TauntS or FighterAction.EvadeS or FighterAction.BlinkS2 or FighterAction.BlinkS3 or FighterAction.BlinkS4 or FighterAction.BlinkS5 => Direction.S,
			FighterAction.MoveE or FighterAction.ShadowStepE or FighterAction.TauntE or FighterAction.EvadeE or FighterAction.BlinkE2 or FighterAction.BlinkE3 or FighterAction.BlinkE4 or FighterAction.BlinkE5 => Direction.E,
			FighterAction.MoveW or FighterAction.ShadowStepW or FighterAction.TauntW or FighterAction.EvadeW or FighterAction.BlinkW2 or FighterAction.BlinkW3 or FighterAction.BlinkW4 or FighterAction.BlinkW5 => Direction.W,
			_ => throw new NUtility.Shared.EnumValueException(),
		};
		/// <summary>
		/// Move and Dash1 cover 1 step, and Evade always covers 2. For Dash and Blink, the trailing
		/// digit is the distance, so BlinkW4 gives 4. ShadowStep and Taunt actions are not listed
		/// here, so they throw even though IsMovement is true for ShadowStep.
		/// </summary>
		public static int GetMoveDistance(this FighterAction value) => value switch
		{
			FighterAction.Dash1 or FighterAction.MoveN or FighterAction.MoveS or FighterAction.MoveE or FighterAction.MoveW => 1,
			FighterAction.Dash2 or FighterAction.EvadeN or FighterAction.EvadeS or FighterAction.EvadeE or FighterAction.EvadeW or FighterAction.BlinkN2 or FighterAction.BlinkS2 or FighterAction.BlinkE2 or FighterAction.BlinkW2 => 2,
			FighterAction.Dash3 or FighterAction.BlinkN3 or FighterAction.BlinkS3 or FighterAction.BlinkE3 or FighterAction.BlinkW3 => 3,
			FighterAction.Dash4 or FighterAction.BlinkN4 or FighterAction.BlinkS4 or FighterAction.BlinkE4 or FighterAction.BlinkW4 => 4,
			FighterAction.Dash5 or FighterAction.BlinkN5 or FighterAction.BlinkS5 or FighterAction.BlinkE5 or FighterAction.BlinkW5 => 5,
			_ => throw new NUtility.Shared.EnumValueException(),
		};
		/// <summary>
		/// Covers moves, shadow steps, evades, dashes and blinks. Taunts are excluded, even though
		/// they carry a direction.
		/// </summary>
		public static bool IsMovement(this FighterAction value) => value switch
		{
			FighterAction.MoveN or FighterAction.MoveS or FighterAction.MoveE or FighterAction.MoveW or FighterAction.ShadowStepN or FighterAction.ShadowStepS or FighterAction.ShadowStepE or FighterAction.ShadowStepW or FighterAction.EvadeN or FighterAction.EvadeS or FighterAction.EvadeE or FighterAction.EvadeW or FighterAction.Dash1 or FighterAction.Dash2 or FighterAction.Dash3 or FighterAction.Dash4 or FighterAction.Dash5 or FighterAction.BlinkN2 or FighterAction.BlinkN3 or FighterAction.BlinkN4 or FighterAction.BlinkN5 or FighterAction.BlinkS2 or FighterAction.BlinkS3 or FighterAction.BlinkS4 or FighterAction.BlinkS5 or FighterAction.BlinkE2 or FighterAction.BlinkE3 or FighterAction.BlinkE4 or FighterAction.BlinkE5 or FighterAction.BlinkW2 or FighterAction.BlinkW3 or FighterAction.BlinkW4 or FighterAction.BlinkW5 => true,
			_ => false,
		};
		/// <summary>
		/// Contains exactly the IsMovement set plus the four Taunt actions. Attacks, turns, rests
		/// and guards are not included.
		/// </summary>
		public static bool IsBattleAction(this FighterAction value) => value switch
		{
			FighterAction.MoveN or FighterAction.MoveS or FighterAction.MoveE or FighterAction.MoveW or FighterAction.ShadowStepN or FighterAction.ShadowStepS or FighterAction.ShadowStepE or FighterAction.ShadowStepW or FighterAction.TauntN or FighterAction.TauntS or FighterAction.TauntE or FighterAction.TauntW or FighterAction.EvadeN or FighterAction.EvadeS or FighterAction.EvadeE or FighterAction.EvadeW or FighterAction.Dash1 or FighterAction.Dash2 or FighterAction.Dash3 or FighterAction.Dash4 or FighterAction.Dash5 or FighterAction.BlinkN2 or FighterAction.BlinkN3 or FighterAction.BlinkN4 or FighterAction.BlinkN5 or FighterAction.BlinkS2 or FighterAction.BlinkS3 or FighterAction.BlinkS4 or FighterAction.BlinkS5 or FighterAction.BlinkE2 or FighterAction.BlinkE3 or FighterAction.BlinkE4 or FighterAction.BlinkE5 or FighterAction.BlinkW2 or FighterAction.BlinkW3 or FighterAction.BlinkW4 or FighterAction.BlinkW5 => true,
			_ => false,
		};
		/// <summary>
		/// Only TurnLeft and TurnRight count as turns. GetDirection throws for both.
		/// </summary>
		public static bool IsTurn(this FighterAction value) => value switch
		{
			FighterAction.TurnLeft or FighterAction.TurnRight => true,
			_ => false,
		};
		public static bool IsDash(this FighterAction value) => value switch
		{
			FighterAction.Dash1 or FighterAction.Dash2 or FighterAction.Dash3 or FighterAction.Dash4 or FighterAction.Dash5 => true,
			_ => false,
		};
		public static bool IsBlink(this FighterAction value) => value switch
		{
			FighterAction.BlinkN2 or FighterAction.BlinkN3 or FighterAction.BlinkN4 or FighterAction.BlinkN5 or FighterAction.BlinkS2 or FighterAction.BlinkS3 or FighterAction.BlinkS4 or FighterAction.BlinkS5 or FighterAction.BlinkE2 or FighterAction.BlinkE3 or FighterAction.BlinkE4 or FighterAction.BlinkE5 or FighterAction.BlinkW2 or FighterAction.BlinkW3 or FighterAction.BlinkW4 or FighterAction.BlinkW5 => true,
			_ => false,
		};
		public static bool IsEvade(this FighterAction value) => value switch
		{
			FighterAction.EvadeN or FighterAction.EvadeS or FighterAction.EvadeE or FighterAction.EvadeW => true,
			_ => false,
		};
		public static bool IsShadowStep(this FighterAction value) => value switch
		{
			FighterAction.ShadowStepN or FighterAction.ShadowStepS or FighterAction.ShadowStepE or FighterAction.ShadowStepW => true,
			_ => false,
		};
		public static bool IsTaunt(this FighterAction value) => value switch
		{
			FighterAction.TauntN or FighterAction.TauntS or FighterAction.TauntE or FighterAction.TauntW => true,
			_ => false,
		};
		/// <summary>
		/// Only Rest5 and Rest10 are valid and give 5 and 10. Any other action throws, so callers
		/// must check the action first.
		/// </summary>
		public static int GetRestDuration(this FighterAction value) => value switch
		{
			FighterAction.Rest5 => 5,
			FighterAction.Rest10 => 10,
			_ => throw new NUtility.Shared.EnumValueException(),
		};
		/// <summary>
		/// Same pattern as GetRestDuration: Guard5 gives 5, Guard10 gives 10, and anything else
		/// throws.
		/// </summary>
		public static int GetGuardDuration(this FighterAction value) => value switch
		{
			FighterAction.Guard5 => 5,
			FighterAction.Guard10 => 10,
			_ => throw new NUtility.Shared.EnumValueException(),
		};
	}
}
