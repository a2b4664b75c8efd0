/*
 * Computes silver prices and item values. Fixed fees are constants, several written as dollar
 * amounts times 1000. The methods turn recipes, items, fighters and guild hall rooms into prices.
 * Item values go from GetItemValue, dispatched by item type, into per-kind helpers that pick a
 * modifier and call GetValue, which scales by rarity squared and clamped level. Scrap value then
 * divides an item value by a level-based amount. Unlisted enum values throw EnumValueException,
 * and NULL types throw ArgumentNullException.
 */
using System;
using NUtility.Shared;
using ThePit.Logic.Battles;
using ThePit.Logic.Crafting;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;

namespace ThePit.Logic
{
	public static class SilverCost
	{
		/// <summary>
		/// Several fees below are dollar amounts times this figure, though they write the literal
		/// 1000.
		/// </summary>
		public const int SILVER_PER_DOLLAR = 1000;

		public const int SEND_MAIL_FEE_NO_ITEM = 10;
		public const int SEND_MAIL_FEE_WITH_ITEM = 50;
		public const int SEND_MAIL_FEE_GUILD = 50;
		public const int CREATE_GUILD = 25 * 1000; // $25.00

		public const int SET_GUILD_BANNER = 1000*5;

		public const int FIGHTER_NAME_RANDOM = 100;
		public const int FIGHTER_NAME_CHANGE = 1000*8;
		public const int FIGHTER_REROLL_STATS = 300;

		public const int MODIFY_FIGHTER = 100;
		public const int SHOW_VANITY = 1000*5;
		public const int SET_PORTRAIT = 100;

		public const int HIRE_NORMAL_FIGHTER = 1000;
		public const int HIRE_HARDCORE_FIGHTER = 1000*5;

		public const int DEPLOY_GUILD_HALL = 10*1000; // $10.00
		public const int GUILDHALL_MOD_PATH = 1000*5;
		public const int GUILDHALL_MOD_SWAP_ROOM = 1000*5;
		public const int GUILD_LOCKDOWN = 10000; // $10

		public const int EXPAND_SLOTS_MINOR = 1000; // $1
		public const int EXPAND_SLOTS_MAJOR = 1000*3; // $3

		public const int TELEPORT_RESOURCE = 1000*3; // $3
		public const int TELEPORT_RELIC = 1000*5; // $5


		public static int GetCraftingCost(this ItemRecipe recipe)
		{
			// Only recipes for crafting consumables cost silver to craft, a flat 25; all others
			// are free.
			if(recipe.ConsumableMeta != ConsumableType.Crafting)
				return 0;

			return 25;
		}

		/// <summary>
		/// Cost doubles with each rarity step from R3 upwards; rarities not listed, including NULL,
		/// throw.
		/// </summary>
		public static int GetRelicEnhanceCost(this RarityType relicRarity)
		{
			switch(relicRarity)
			{
				default:
					throw new EnumValueException();

				case RarityType.R1:
					return 5;

				case RarityType.R2:
					return SEND_MAIL_FEE_NO_ITEM;

				case RarityType.R3:
					return 25;

				case RarityType.R4:
					return 50;

				case RarityType.R5:
					return 100;

				case RarityType.R6:
					return 200;
			}
		}

		/// <summary>
		/// Corridors are free, and the barracks costs the same as creating a guild. Casino and the
		/// listed special rooms scale with rooms already built: with 2 existing rooms, the next
		/// special room costs (2 + 1) * 250,000 = 750,000 and a casino costs 6,000,000.
		/// </summary>
		public static int GetGuildHallBuildCost(MapType type, int currentRoomCount)
		{
			switch(type)
			{
				default:
					throw new EnumValueException();

				case MapType.GuildHallCorridor:
					return 0;

				case MapType.GuildHallBarracks:
					return CREATE_GUILD;

				case MapType.GuildHallCasino:
					return (currentRoomCount + 1)*2000*1000;

				case MapType.GuildHallVault:
					return 50000;

				case MapType.GuildHallReliquary:
				case MapType.GuildHallForge:
				case MapType.GuildHallLibrary:
				case MapType.GuildHallGallery:
				case MapType.GuildHallArena:
				case MapType.GuildHallPrison:
				case MapType.GuildHallShrine:
				case MapType.GuildHallGauntlet:
					return  (currentRoomCount + 1)*250*1000;
			}
		}

		public static int GetFighterValue(PitFighter fighter)
		{
			// Non-human fighters are worth five times as much. Example: a level 10 human with
			// rarity numeric value 3 gives 10 * 3 * 1000 = 30,000.
			var humanMod = fighter.Race == RaceType.Human ? 1 : 5;

			return fighter.Level*(int) fighter.Rarity*1000*humanMod;
		}

		public static int GetUnbindCost(PitItem item)
		{
			// Level bands pick a multiplier from 1 (below 5) to 6 (20 and up). Example: level 10
			// gives 3, and rarity R3 then costs 3 * 250 = 750.
			int mod;

			if(item.Level < 5)
				mod = 1;
			else
				if(item.Level < 9)
					mod = 2;
				else
					if(item.Level < 13)
						mod = 3;
					else
						if(item.Level < 17)
							mod = 4;
						else
							if(item.Level < 20)
								mod = 5;
							else
								mod = 6;

			switch(item.Rarity)
			{
				default:
					throw new EnumValueException();

				case RarityType.R1:
					return mod*50;

				case RarityType.R2:
					return mod*100;

				case RarityType.R3:
					return mod*250;

				case RarityType.R4:
					return mod*500;

				case RarityType.R5:
					return mod*1000;

				case RarityType.R6:
					return mod*2000;
			}
		}

		public static int GetItemScrapValue(PitItem item)
		{
			// Basic items scrap for nothing; others use the item's Value and level.
			return item.BasicItem ? 0 : GetItemScrapValue(item.Value, item.Level);
		}

		public static int GetItemScrapValue(ItemRecipe recipe, int level)
		{
			var fullPlayerValue = GetItemValue(recipe, level);

			return GetItemScrapValue(fullPlayerValue, level);
		}

		public static int GetItemScrapValue(int itemValue, int level)
		{
			// Level is clamped to 1..20, then the value is divided by level * 6 + 30. Example:
			// value 5200 at level 10 gives 5200 / 90 = 57. The result never drops below 1, even
			// for value 0.
			if(level <= 0)
				level = 1;
			else
				if(level > 20)
					level = 20;

			var result = itemValue/(level*6 + 30);

			return result >= 1 ? result : 1;
		}

		public static int GetItemValue(ItemRecipe recipe, int level)
		{
			// The recipe path reads type and rarity from recipe metadata and, unlike the item
			// path, adds no enchant or special-configuration surcharge.
			switch(recipe.ItemType)
			{
				default:
					throw new EnumValueException();

				case PitItemType.Armor:
					return GetArmorValue(recipe.ArmorMeta, recipe.Rarity, level);

				case PitItemType.Weapon:
					return GetWeaponValue(recipe.WeaponMeta, recipe.Rarity, recipe.EnchantMeta, level);

				case PitItemType.Trinket:
					return GetTrinketValue(recipe.TrinketMeta, recipe.Rarity, level);

				case PitItemType.Consumable:
					return GetConsumableValue(recipe.ConsumableMeta, recipe.Rarity, level);
			}
		}

		public static int GetItemValue(PitItem item)
		{
			// Casts to the concrete class for the type; the private overloads add any surcharges.
			switch(item.ItemType)
			{
				default:
					throw new EnumValueException();

				case PitItemType.Armor:
					return GetItemValue((ArmorItem) item);

				case PitItemType.Weapon:
					return GetItemValue((WeaponItem) item);

				case PitItemType.Trinket:
					return GetItemValue((TrinketItem) item);

				case PitItemType.Consumable:
					return GetItemValue((ConsumableItem) item);
			}
		}

		private static int GetItemValue(WeaponItem item)
		{
			var value = GetWeaponValue(item.Type, item.Rarity, item.Enchant, item.Level);

			// Special configurations are worth a quarter more, e.g. 5200 becomes 6500.
			if(item.Type.IsSpecialConfiguration(item.Enchant))
				value += value/4;

			return value;
		}

		private static int GetItemValue(ArmorItem item)
		{
			var value = GetArmorValue(item.Type, item.Rarity, item.Level);

			// Any enchant adds a quarter, using integer division.
			return item.Enchant != EnchantType.NULL ? value + value/4 : value;
		}

		private static int GetItemValue(TrinketItem item)
		{
			var value = GetTrinketValue(item.Type, item.Rarity, item.Level);

			return item.Enchant != EnchantType.NULL ? value + value/4 : value;
		}

		private static int GetItemValue(ConsumableItem item)
		{
			return GetConsumableValue(item.Type, item.Rarity, item.Level);
		}

		private static int GetConsumableValue(ConsumableType type, RarityType rarity, int level)
		{
			switch(type)
			{
				default:
					throw new EnumValueException();

				case ConsumableType.XpPotion:
					return GetXpPotionValue(rarity, level);

				case ConsumableType.TreasureChest:
					return GetTreasureChestValue(rarity, level);

				case ConsumableType.TreasureMap:
					return GetTreasureMapValue(rarity, level);

				case ConsumableType.RepairKit:
					return GetRepairKitValue(rarity, level);

				case ConsumableType.GateKey:
					return GetGateKeyValue(rarity, level);

				case ConsumableType.Crafting:
					return GetCraftingValue(rarity, level);

				case ConsumableType.TransmuteFighter:
				case ConsumableType.TransmuteItem:
					return GetTransmuteValue(rarity, level);
			}
		}

		private static int GetWeaponValue(WeaponType weapon, RarityType rarity, EnchantType enchant, int level)
		{
			if(weapon == WeaponType.NULL)
				throw new ArgumentNullException("weapon");

			double modifier;

			// Two-handed weapons get higher modifiers than one-handed ones, and class-specific
			// weapons get more than those any class can use.
			if(weapon.IsTwoHanded())
				modifier = weapon.IsNotClassSpecific(enchant) ? 1.35 : 1.5;
			else
				modifier = weapon.IsNotClassSpecific(enchant) ? 1.15 : 1.3;

			return GetValue(modifier, rarity, level);
		}

		private static int GetArmorValue(ArmorType armor, RarityType rarity, int level)
		{
			if(armor == ArmorType.NULL)
				throw new ArgumentNullException("armor");

			double modifier;

			// The modifier rises by 0.05 per step from Cloth to Plate.
			switch(armor)
			{
				default:
					throw new EnumValueException();

				case ArmorType.Cloth:
					modifier = 1.24;
					break;

				case ArmorType.Leather:
					modifier = 1.29;
					break;

				case ArmorType.Mail:
					modifier = 1.34;
					break;

				case ArmorType.Plate:
					modifier = 1.39;
					break;
			}

			return GetValue(modifier, rarity, level);
		}

		private static int GetTrinketValue(TrinketType type, RarityType rarity, int level)
		{
			if(type == TrinketType.NULL)
				throw new ArgumentNullException("type");

			return GetValue(type.IsPet() ? 1.7 : 1.6, rarity, level);
		}

		private static int GetTreasureChestValue(RarityType rarity, int level)
		{
			return GetValue(1.65, rarity, level);
		}

		private static int GetTreasureMapValue(RarityType rarity, int level)
		{
			return GetValue(0.68, rarity, level);
		}

		private static int GetRepairKitValue(RarityType rarity, int level)
		{
			return GetValue(0.77, rarity, level);
		}

		private static int GetXpPotionValue(RarityType rarity, int level)
		{
			return GetValue(0.74, rarity, level);
		}

		private static int GetGateKeyValue(RarityType rarity, int level)
		{
			return GetValue(0.54, rarity, level);
		}

		private static int GetTransmuteValue(RarityType rarity, int level)
		{
			return GetValue(0.64, rarity, level);
		}

		private static int GetCraftingValue(RarityType rarity, int level)
		{
			// Linear rather than squared, with no level clamp: rarity numeric value 2 at level 10
			// gives 60.
			return (int) rarity*25 + level;
		}


		/// <summary>
		/// Value grows with the square of the rarity's numeric value and linearly with level
		/// clamped to 1..50. Example: modifier 1.3, rarity value 2 and level 10 give 1.3 * 4 * 10 *
		/// 100 = 5200, truncated toward zero by the int cast.
		/// </summary>
		private static int GetValue(double mod, RarityType rarity, double level)
		{
			if(rarity == RarityType.NULL)
				throw new ArgumentNullException("rarity");

			if(level < 1)
				level = 1;
			else
				if(level > 50)
					level = 50;

			var r = (double) rarity;

			return (int) (mod*r*r*level*1000/10);
		}
	}
}
