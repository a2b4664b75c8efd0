/*
 * Keeps cumulative counters for kills, loot, crafting, treasure, quests, ascends and harvested
 * materials. Increment methods use a switch on an enum value to pick the counter to raise, and Get
 * maps a ranking type to a stored value. The rarity-based Increment methods throw
 * EnumValueException for values they do not list. IncrementKill sends unlisted AI types to the PvP
 * counter, and IncrementHarvest ignores unlisted materials. Get pairs each Guild and Player
 * ranking type with the same field and throws for ranking types that have no counter here.
 */
using NUtility.Shared;
using ThePit.Logic.Crafting;
using ThePit.Logic.Quests;

namespace ThePit.Logic
{
	/// <summary>
	/// The self-referencing constraint requires T to be the deriving class itself; no member in
	/// this class uses T.
	/// </summary>
	public abstract class DbStatsShared<T>
		where T:DbStatsShared<T>
	{
		/// <summary>
		/// No method in this class writes CreatedDaysAgo, the XP and silver totals or BattleWins;
		/// Get only reads them.
		/// </summary>
		public int CreatedDaysAgo;
		/// <summary>
		/// The XP totals are long while every other counter is int; Get widens the int counters to
		/// long on return.
		/// </summary>
		public long XpEarned;
		public long HardcoreXpEarned;
		public int BattleWins;
		public int SilversEarned;
		public int LifetimeGuildSilversEarned;
		public int LifetimeGuildSilversDonated;

		/// <summary>
		/// IncrementKill raises KillsInvaders alongside one AI-type counter; KillsHardcore is never
		/// written here.
		/// </summary>
		public int KillsInvaders;
		public int KillsPvP;
		public int KillsHardcore;
		public int KillsMinion;
		public int KillsOfficer;
		public int KillsLeader;
		public int KillsDeity;

		/// <summary>
		/// Loot, crafting and treasure counters cover rarities R1 to R6; the Special variants have
		/// no Increment method here and are only read by Get.
		/// </summary>
		public int LootR1;
		public int LootR2;
		public int LootR3;
		public int LootR4;
		public int LootR5;
		public int LootR6;

		public int CraftingR1;
		public int CraftingR2;
		public int CraftingR3;
		public int CraftingR4;
		public int CraftingR5;
		public int CraftingR6;
		public int CraftingSpecial;

		public int TreasureR1;
		public int TreasureR2;
		public int TreasureR3;
		public int TreasureR4;
		public int TreasureR5;
		public int TreasureR6;
		public int TreasureSpecial;

		/// <summary>
		/// Quest counters start at R2: IncrementQuest throws for an R1 quest because no R1 field
		/// exists.
		/// </summary>
		public int SoloQuestR2;
		public int SoloQuestR3;
		public int SoloQuestR4;
		public int SoloQuestR5;
		public int SoloQuestR6;

		public int GuildQuestR2;
		public int GuildQuestR3;
		public int GuildQuestR4;
		public int GuildQuestR5;
		public int GuildQuestR6;

		public int CommunityQuestR2;
		public int CommunityQuestR3;
		public int CommunityQuestR4;
		public int CommunityQuestR5;
		public int CommunityQuestR6;

		/// <summary>
		/// Ascends and HardcoreAscends are only read here, through Get.
		/// </summary>
		public int Ascends;
		public int HardcoreAscends;

		/// <summary>
		/// Get sums these eight materials for the Harvest ranking.
		/// </summary>
		public int HarvestWood;
		public int HarvestMetal;
		public int HarvestLeather;
		public int HarvestWater;
		public int HarvestStone;
		public int HarvestParchment;
		public int HarvestCloth;
		public int HarvestCrystal;
		
		/// <summary>
		/// Get sums these six materials for the HarvestMagic ranking; IncrementHarvest adds to them
		/// like the others.
		/// </summary>
		public int HarvestFire;
		public int HarvestIce;
		public int HarvestVoltic;
		public int HarvestIchor;
		public int HarvestBlood;
		public int HarvestSpirit;
		
		/// <summary>
		/// SkullsCollected receives Skull harvests from IncrementHarvest and is left out of both
		/// harvest sums; CraftingSkill and Conquest are only read here.
		/// </summary>
		public int SkullsCollected;
		public int CraftingSkill;
		public int Conquest;

		/// <summary>
		/// Picks the counter with a nested switch, first on quest type and then on rarity, so
		/// (Guild, R4) raises GuildQuestR4 by one. R1, NULL or any other unlisted rarity throws
		/// EnumValueException, as does an unlisted quest type, and no counter changes in that case.
		/// The method is virtual, so a derived class can replace or extend this dispatch.
		/// </summary>
		public virtual void IncrementQuest(PitQuestType type, RarityType rarity)
		{
			switch(type)
			{
				case PitQuestType.Solo:
					switch(rarity)
					{
						case RarityType.R2: SoloQuestR2++; break;
						case RarityType.R3: SoloQuestR3++; break;
						case RarityType.R4: SoloQuestR4++; break;
						case RarityType.R5: SoloQuestR5++; break;
						case RarityType.R6: SoloQuestR6++; break;
						default: throw new EnumValueException();
					}
					break;

				case PitQuestType.Guild:
					switch(rarity)
					{
						case RarityType.R2: GuildQuestR2++; break;
						case RarityType.R3: GuildQuestR3++; break;
						case RarityType.R4: GuildQuestR4++; break;
						case RarityType.R5: GuildQuestR5++; break;
						case RarityType.R6: GuildQuestR6++; break;
						default: throw new EnumValueException();
					}
					break;

				case PitQuestType.Community:
					switch(rarity)
					{
						case RarityType.R2: CommunityQuestR2++; break;
						case RarityType.R3: CommunityQuestR3++; break;
						case RarityType.R4: CommunityQuestR4++; break;
						case RarityType.R5: CommunityQuestR5++; break;
						case RarityType.R6: CommunityQuestR6++; break;
						default: throw new EnumValueException();
					}
					break;

				default: throw new EnumValueException();
			}
		}

		/// <summary>
		/// Raises the loot counter for one rarity. Unlike quests, R1 is valid here. Any other value
		/// throws without changing a counter.
		/// </summary>
		public void IncrementLoot(RarityType rarity)
		{
			switch(rarity)
			{
				case RarityType.R1: LootR1++; break;
				case RarityType.R2: LootR2++; break;
				case RarityType.R3: LootR3++; break;
				case RarityType.R4: LootR4++; break;
				case RarityType.R5: LootR5++; break;
				case RarityType.R6: LootR6++; break;
				default: throw new EnumValueException();
			}
		}

		/// <summary>
		/// Uses the same rarity dispatch as IncrementLoot, applied to the crafting counters.
		/// </summary>
		public void IncrementCrafting(RarityType rarity)
		{
			switch(rarity)
			{
				case RarityType.R1: CraftingR1++; break;
				case RarityType.R2: CraftingR2++; break;
				case RarityType.R3: CraftingR3++; break;
				case RarityType.R4: CraftingR4++; break;
				case RarityType.R5: CraftingR5++; break;
				case RarityType.R6: CraftingR6++; break;
				default: throw new EnumValueException();
			}
		}

		/// <summary>
		/// Uses the same rarity dispatch as IncrementLoot, applied to the treasure counters.
		/// </summary>
		public void IncrementTreasure(RarityType rarity)
		{
			switch(rarity)
			{
				case RarityType.R1: TreasureR1++; break;
				case RarityType.R2: TreasureR2++; break;
				case RarityType.R3: TreasureR3++; break;
				case RarityType.R4: TreasureR4++; break;
				case RarityType.R5: TreasureR5++; break;
				case RarityType.R6: TreasureR6++; break;
				default: throw new EnumValueException();
			}
		}

		/// <summary>
		/// Counts a kill in up to two counters. An invader kill raises KillsInvaders and also the
		/// AI-type counter, so a Minion invader adds one to both KillsInvaders and KillsMinion. Any
		/// AI type not named in a case, including unknown values, counts as PvP rather than
		/// throwing.
		/// </summary>
		public void IncrementKill(FighterAiType aiType, bool isInvader)
		{
			if(isInvader)
				KillsInvaders++;

			switch(aiType)
			{
				// The default label comes first, but C# matches cases regardless of their order,
				// so it only catches values that no other case names.
				default: KillsPvP++; break;
				case FighterAiType.Minion: KillsMinion++; break;
				case FighterAiType.Officer: KillsOfficer++; break;
				case FighterAiType.Leader: KillsLeader++; break;
				case FighterAiType.Deity: KillsDeity++; break;
			}
		}

		/// <summary>
		/// Adds count rather than one, so a harvest of three Fire raises HarvestFire by 3, and a
		/// negative count lowers the total. There is no default case: any material not listed,
		/// including NULL, is ignored without an exception.
		/// </summary>
		public void IncrementHarvest(CraftingMaterial material, int count)
		{
			switch(material)
			{
				case CraftingMaterial.Wood: HarvestWood += count; break;
				case CraftingMaterial.Metal: HarvestMetal += count; break;
				case CraftingMaterial.Leather: HarvestLeather += count; break;
				case CraftingMaterial.Water: HarvestWater += count; break;
				case CraftingMaterial.Stone: HarvestStone += count; break;
				case CraftingMaterial.Parchment: HarvestParchment += count; break;
				case CraftingMaterial.Cloth: HarvestCloth += count; break;
				case CraftingMaterial.Crystal: HarvestCrystal += count; break;
				case CraftingMaterial.Fire: HarvestFire += count; break;
				case CraftingMaterial.Ice: HarvestIce += count; break;
				case CraftingMaterial.Voltic: HarvestVoltic += count; break;
				case CraftingMaterial.Ichor: HarvestIchor += count; break;
				case CraftingMaterial.Blood: HarvestBlood += count; break;
				case CraftingMaterial.Spirit: HarvestSpirit += count; break;
				case CraftingMaterial.Skull: SkullsCollected += count; break;
			}
		}

		/// <summary>
		/// Maps a ranking type to a counter. Each Guild and Player pair shares one field, so the
		/// result depends only on which object is asked, not on the prefix. Int counters are
		/// widened to long on return. The method is virtual, so a derived class can answer the
		/// ranking types that this version throws for.
		/// </summary>
		public virtual long Get(StatRankType type)
		{
			switch(type)
			{
				case StatRankType.GuildXpEarned:
				case StatRankType.PlayerXpEarned:
					return XpEarned;

				case StatRankType.GuildHardcoreXpEarned:
				case StatRankType.PlayerHardcoreXpEarned:
					return HardcoreXpEarned;

				case StatRankType.GuildBattleWins:
				case StatRankType.PlayerBattleWins:
					return BattleWins;

				case StatRankType.GuildSilversEarned:
				case StatRankType.PlayerSilversEarned:
					return SilversEarned;

				case StatRankType.GuildLifetimeGuildSilversEarned:
				case StatRankType.PlayerLifetimeGuildSilversEarned:
					return LifetimeGuildSilversEarned;

				case StatRankType.GuildLifetimeGuildSilversDonated:
				case StatRankType.PlayerLifetimeGuildSilversDonated:
					return LifetimeGuildSilversDonated;


				case StatRankType.GuildKillsInvaders:
				case StatRankType.PlayerKillsInvaders:
					return KillsInvaders;

				case StatRankType.GuildKillsPvP:
				case StatRankType.PlayerKillsPvP:
					return KillsPvP;

				case StatRankType.GuildKillsHardcore:
				case StatRankType.PlayerKillsHardcore:
					return KillsHardcore;

				case StatRankType.GuildKillsMinion:
				case StatRankType.PlayerKillsMinion:
					return KillsMinion;

				case StatRankType.GuildKillsOfficer:
				case StatRankType.PlayerKillsOfficer:
					return KillsOfficer;

				case StatRankType.GuildKillsLeader:
				case StatRankType.PlayerKillsLeader:
					return KillsLeader;

				case StatRankType.GuildKillsDeity:
				case StatRankType.PlayerKillsDeity:
					return KillsDeity;


				case StatRankType.GuildLootR1:
				case StatRankType.PlayerLootR1:
					return LootR1;

				case StatRankType.GuildLootR2:
				case StatRankType.PlayerLootR2:
					return LootR2;

				case StatRankType.GuildLootR3:
				case StatRankType.PlayerLootR3:
					return LootR3;

				case StatRankType.GuildLootR4:
				case StatRankType.PlayerLootR4:
					return LootR4;

				case StatRankType.GuildLootR5:
				case StatRankType.PlayerLootR5:
					return LootR5;

				case StatRankType.GuildLootR6:
				case StatRankType.PlayerLootR6:
					return LootR6;


				case StatRankType.GuildCraftingR1:
				case StatRankType.PlayerCraftingR1:
					return CraftingR1;

				case StatRankType.GuildCraftingR2:
				case StatRankType.PlayerCraftingR2:
					return CraftingR2;

				case StatRankType.GuildCraftingR3:
				case StatRankType.PlayerCraftingR3:
					return CraftingR3;

				case StatRankType.GuildCraftingR4:
				case StatRankType.PlayerCraftingR4:
					return CraftingR4;

				case StatRankType.GuildCraftingR5:
				case StatRankType.PlayerCraftingR5:
					return CraftingR5;

				case StatRankType.GuildCraftingR6:
				case StatRankType.PlayerCraftingR6:
					return CraftingR6;

				case StatRankType.GuildCraftingSpecial:
				case StatRankType.PlayerCraftingSpecial:
					return CraftingSpecial;


				case StatRankType.GuildTreasureR1:
				case StatRankType.PlayerTreasureR1:
					return TreasureR1;

				case StatRankType.GuildTreasureR2:
				case StatRankType.PlayerTreasureR2:
					return TreasureR2;

				case StatRankType.GuildTreasureR3:
				case StatRankType.PlayerTreasureR3:
					return TreasureR3;

				case StatRankType.GuildTreasureR4:
				case StatRankType.PlayerTreasureR4:
					return TreasureR4;

				case StatRankType.GuildTreasureR5:
				case StatRankType.PlayerTreasureR5:
					return TreasureR5;

				case StatRankType.GuildTreasureR6:
				case StatRankType.PlayerTreasureR6:
					return TreasureR6;

				case StatRankType.GuildTreasureSpecial:
				case StatRankType.PlayerTreasureSpecial:
					return TreasureSpecial;


				case StatRankType.GuildSoloQuestR2:
				case StatRankType.PlayerSoloQuestR2:
					return SoloQuestR2;

				case StatRankType.GuildSoloQuestR3:
				case StatRankType.PlayerSoloQuestR3:
					return SoloQuestR3;

				case StatRankType.GuildSoloQuestR4:
				case StatRankType.PlayerSoloQuestR4:
					return SoloQuestR4;

				case StatRankType.GuildSoloQuestR5:
				case StatRankType.PlayerSoloQuestR5:
					return SoloQuestR5;

				case StatRankType.GuildSoloQuestR6:
				case StatRankType.PlayerSoloQuestR6:
					return SoloQuestR6;


				case StatRankType.GuildGuildQuestR2:
				case StatRankType.PlayerGuildQuestR2:
					return GuildQuestR2;

				case StatRankType.GuildGuildQuestR3:
				case StatRankType.PlayerGuildQuestR3:
					return GuildQuestR3;

				case StatRankType.GuildGuildQuestR4:
				case StatRankType.PlayerGuildQuestR4:
					return GuildQuestR4;

				case StatRankType.GuildGuildQuestR5:
				case StatRankType.PlayerGuildQuestR5:
					return GuildQuestR5;

				case StatRankType.GuildGuildQuestR6:
				case StatRankType.PlayerGuildQuestR6:
					return GuildQuestR6;


				case StatRankType.GuildCommunityQuestR2:
				case StatRankType.PlayerCommunityQuestR2:
					return CommunityQuestR2;

				case StatRankType.GuildCommunityQuestR3:
				case StatRankType.PlayerCommunityQuestR3:
					return CommunityQuestR3;

				case StatRankType.GuildCommunityQuestR4:
				case StatRankType.PlayerCommunityQuestR4:
					return CommunityQuestR4;

				case StatRankType.GuildCommunityQuestR5:
				case StatRankType.PlayerCommunityQuestR5:
					return CommunityQuestR5;

				case StatRankType.GuildCommunityQuestR6:
				case StatRankType.PlayerCommunityQuestR6:
					return CommunityQuestR6;


				case StatRankType.GuildAscends:
				case StatRankType.PlayerAscends:
					return Ascends;

				case StatRankType.GuildHardcoreAscends:
				case StatRankType.PlayerHardcoreAscends:
					return HardcoreAscends;


				case StatRankType.GuildHarvest:
				case StatRankType.PlayerHarvest:
					// Sums the eight non-magic materials and leaves out Skull and the magic
					// materials: Wood 5 and Metal 2, with the rest at 0, returns 7. The addition
					// runs in int before the result is widened to long.
					return HarvestWood + HarvestMetal + HarvestLeather + HarvestWater + HarvestStone + HarvestParchment + HarvestCloth + HarvestCrystal;

				case StatRankType.GuildHarvestMagic:
				case StatRankType.PlayerHarvestMagic:
					return HarvestFire + HarvestIce + HarvestVoltic + HarvestIchor + HarvestBlood + HarvestSpirit;

				case StatRankType.PlayerSkullsCollected:
				case StatRankType.GuildSkullsCollected:
					return SkullsCollected;

				case StatRankType.GuildCraftingSkill:
				case StatRankType.PlayerCraftingSkill:
					return CraftingSkill;

				case StatRankType.GuildConquest:
				case StatRankType.PlayerConquest:
					return Conquest;


				// These ranking types have no counter in this class and throw, just like any
				// unknown value under default.
				case StatRankType.GuildLevel:
				case StatRankType.PlayerHoursPlayed:
				case StatRankType.PlayerTilesExplored:
				case StatRankType.PlayerMapsExplored:
				case StatRankType.PlayerQuickTravelExplored:
				case StatRankType.PlayerWinningStreak:
				case StatRankType.PlayerLongestWinningStreak:
				case StatRankType.PlayerLongestDailyChain:
				case StatRankType.GuildMoney:
					throw new EnumValueException();

				default:
					throw new EnumValueException();
			}
		}
	}
}
