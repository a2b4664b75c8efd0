using System;
using NUtility;

namespace ThePit.Logic
{
	#region General
	//NOTE: DO NOT CHANGE ENUM VALUES! (would change their hashes)

	public enum Direction
	{
		NULL,

		NW,

		N,

		NE,

		E,

		SE,

		S,

		SW,

		W,
	}

	public enum DireFaction
	{
		NULL,

		// DO NOT EDIT BELOW THIS LINE
		TheYellowKing,
		EternalLegion,
		TheBrotherhood,
		TheDarkBrotherhood,
		TheBane,
		TempleofGrace,
		DarkRegency,
		StormGiants,
		FrostGiants,
		FireGiants,
		StoneGiants,
		HillGiants,
		EmpressofHate,
		TheOutlaws,
		TheBlackCommunion,
		TheDredge,
		TheConstructs,
		TheCoterie,
		TheLyraenArmy,
		TheExiles,
		Highborn,
		Pirates,
		TheHerd,

		// faction should always be last to properly align with their guild
		DungeonMaster,
	}

	public enum RarityType
	{
		/// <summary>
		/// Not initialized
		/// </summary>
		NULL,

		/// <summary>
		/// Common
		/// </summary>
		R1,

		/// <summary>
		/// Uncommon
		/// </summary>
		R2,

		/// <summary>
		/// Rare
		/// </summary>
		R3,

		/// <summary>
		/// Epic
		/// </summary>
		R4,

		/// <summary>
		/// Legendary
		/// </summary>
		R5,

		/// <summary>
		/// Unique
		/// </summary>
		R6,
	}

	public enum EnchantType
	{
		NULL,

		// DO NOT EDIT BELOW THIS LINE
		Lightning,
		Fire,
		Frost,
		Poison,
		Disease,
		Holy,
	}

	public interface IPitConsumer
	{
		void FireEvent(Events.GameEventArgs e);
	}
	#endregion

	#region Chat / Debug
	public enum ChatFilterType
	{
		Debug = 0,
		Server = 1,
		World = 2,
		Map = 3,
		Guild = 4,
		Market = 5,
		Battle = 6,
		Team = 7,
		Private = 8,
		MinorEvent = 9,
		MajorEvent = 10,
		BattleEvent = 11,
		DungeonEvent = 12,
	}
	#endregion

	#region Stats
	//NOTE: DO NOT CHANGE ENUM VALUES! (would change their hashes)
	public enum StatType
	{
		NULL,

		// DO NOT EDIT BELOW THIS LINE
		MaxHealth,

		Defense,

		Magic,

		Luck,

		Attack,

		Aim,

		Deflect,

		Evasion,

		LightningResist,

		FireResist,

		FrostResist,

		PoisonResist,

		DiseaseResist,

		HolyResist,
	}
	#endregion

	#region Searches
	public enum SearchSortOrder
	{
		NULL,

		// DO NOT EDIT BELOW THIS LINE
		AlphaA,

		AlphaZ,

		LevelLow,

		LevelHigh,

		PriceLow,

		PriceHigh,

		ValueLow,

		ValueHigh,

		Type,

		RarityLow,

		RarityHigh,

		Defense,

		Magic,

		Luck,

		MaxHealth,

		Attack,

		Aim,

		Deflect,

		Evasion,

		Fire,

		Frost,

		Lightning,

		Poison,

		Disease,

		Holy,

		TimeLow,

		TimeHigh,
	}
	#endregion

	#region Ranks
	public enum FighterAiType
	{
		NULL,

		// DO NOT EDIT BELOW THIS LINE
		Minion,

		Officer,

		Leader,

		Deity,
	}

	// NEVER CHANGE ORDER OR REMOVE TYPES
	public enum StatRankType
	{
		// NEVER CHANGE ORDER OR REMOVE TYPES

		// START: GUILD RANKS
		GuildXpEarned,

		GuildHardcoreXpEarned,

		GuildBattleWins,

		GuildSilversEarned,

		GuildLifetimeGuildSilversEarned,

		GuildLifetimeGuildSilversDonated,

		GuildKillsInvaders,

		GuildKillsPvP,

		GuildKillsHardcore,

		GuildKillsMinion,

		GuildKillsOfficer,

		GuildKillsLeader,

		GuildKillsDeity,

		GuildLootR1,

		GuildLootR2,

		GuildLootR3,

		GuildLootR4,

		GuildLootR5,

		GuildLootR6,

		GuildCraftingR1,

		GuildCraftingR2,

		GuildCraftingR3,

		GuildCraftingR4,

		GuildCraftingR5,

		GuildCraftingR6,

		GuildCraftingSpecial,

		GuildTreasureR1,

		GuildTreasureR2,

		GuildTreasureR3,

		GuildTreasureR4,

		GuildTreasureR5,

		GuildTreasureR6,

		GuildTreasureSpecial,

		GuildSoloQuestR2,

		GuildSoloQuestR3,

		GuildSoloQuestR4,

		GuildSoloQuestR5,

		GuildSoloQuestR6,

		GuildGuildQuestR2,

		GuildGuildQuestR3,

		GuildGuildQuestR4,

		GuildGuildQuestR5,

		GuildGuildQuestR6,

		GuildCommunityQuestR2,

		GuildCommunityQuestR3,

		GuildCommunityQuestR4,

		GuildCommunityQuestR5,

		GuildCommunityQuestR6,

		GuildSkullsCollected,

		GuildConquest,

		GuildAscends,

		GuildHardcoreAscends,

		GuildLevel,

		GuildMoney,

		// START: PLAYER RANKS
		PlayerXpEarned,

		PlayerHardcoreXpEarned,

		PlayerBattleWins,

		PlayerSilversEarned,

		PlayerLifetimeGuildSilversEarned,

		PlayerLifetimeGuildSilversDonated,

		PlayerKillsInvaders,

		PlayerKillsPvP,

		PlayerKillsHardcore,

		PlayerKillsMinion,

		PlayerKillsOfficer,

		PlayerKillsLeader,

		PlayerKillsDeity,

		PlayerLootR1,

		PlayerLootR2,

		PlayerLootR3,

		PlayerLootR4,

		PlayerLootR5,

		PlayerLootR6,

		PlayerCraftingR1,

		PlayerCraftingR2,

		PlayerCraftingR3,

		PlayerCraftingR4,

		PlayerCraftingR5,

		PlayerCraftingR6,

		PlayerCraftingSpecial,

		PlayerTreasureR1,

		PlayerTreasureR2,

		PlayerTreasureR3,

		PlayerTreasureR4,

		PlayerTreasureR5,

		PlayerTreasureR6,

		PlayerTreasureSpecial,

		PlayerSoloQuestR2,

		PlayerSoloQuestR3,

		PlayerSoloQuestR4,

		PlayerSoloQuestR5,

		PlayerSoloQuestR6,

		PlayerGuildQuestR2,

		PlayerGuildQuestR3,

		PlayerGuildQuestR4,

		PlayerGuildQuestR5,

		PlayerGuildQuestR6,

		PlayerCommunityQuestR2,

		PlayerCommunityQuestR3,

		PlayerCommunityQuestR4,

		PlayerCommunityQuestR5,

		PlayerCommunityQuestR6,

		PlayerAscends,

		PlayerHardcoreAscends,

		PlayerHoursPlayed,

		PlayerTilesExplored,

		PlayerMapsExplored,

		PlayerQuickTravelExplored,

		PlayerWinningStreak,

		PlayerLongestWinningStreak,

		PlayerLongestDailyChain,

		PlayerSkullsCollected,

		PlayerConquest,

		PlayerHarvest,

		PlayerHarvestMagic,

		PlayerCraftingSkill,

		GuildHarvest,

		GuildHarvestMagic,

		GuildCraftingSkill,
	}

	public enum RankTimeType
	{
		Day,

		Week,

		Month,

		Lifetime,
	}
	#endregion

	#region Game
	public enum GameType
	{
		HOD,
	}
	#endregion
}
