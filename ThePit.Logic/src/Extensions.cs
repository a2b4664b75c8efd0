/*
 * Translates the game's enums into display strings, paired enum values and small numbers, and
 * hands out comparers that order items, equipment and fighters for a chosen SearchSortOrder. The
 * stat, enchant, damage and sort-order mappings chain together: a sort order resolves to the stat,
 * enchant or damage type it compares, and that value is written into a shared comparer just before
 * it is returned. Each comparer is a static instance built once, and ties fall through to an item
 * or fighter type comparer, so those two set the final order. Uncovered inputs give a "NULL"
 * string, a NULL member, a null comparer or an EnumValueException, depending on the method.
 */
using System.Collections.Generic;
using NUtility.Shared;
using ThePit.Logic.Battles;
using ThePit.Logic.Fighters;
using ThePit.Logic.Guilds;
using ThePit.Logic.Items;
using ThePit.Logic.Players;

namespace ThePit.Logic
{
	/// <summary>
	/// Methods are grouped by the enum they extend; several share the names GetName and GetDamage
	/// and differ only in the receiver type, so the enum type of the value picks the overload.
	/// </summary>
	public static class Extensions
	{
		#region FighterAiType

		/// <summary>
		/// Officers, leaders and deities are worth 5, 15 and 50 points. Every other AI type,
		/// including any value without a case here, takes the default of 1, so no fighter is worth
		/// zero.
		/// </summary>
		public static int GetQuestPointValue(this FighterAiType type)
		{
			switch (type)
			{
				case FighterAiType.Officer:

					return 5;

				case FighterAiType.Leader:

					return 15;

				case FighterAiType.Deity:

					return 50;

				default:

					return 1;
			}
		}

		#endregion

		#region EnchantType

		/// <summary>
		/// Gives the display label for the six elemental enchants; EnchantType.NULL and any other
		/// value leave the switch and get the literal text "NULL" rather than an empty string.
		/// </summary>
		public static string GetName(this EnchantType enchant)
		{
			switch (enchant)
			{
				case EnchantType.Lightning:

					return "Lightning";

				case EnchantType.Fire:

					return "Fire";

				case EnchantType.Frost:

					return "Frost";

				case EnchantType.Poison:

					return "Poison";

				case EnchantType.Disease:

					return "Disease";

				case EnchantType.Holy:

					return "Holy";
			}

			return "NULL";
		}
		/// <summary>
		/// Maps each elemental enchant to the damage type of the same element. The fallback is
		/// Physical, not DamageType.NULL, so EnchantType.NULL yields Physical here, whereas the
		/// SearchSortOrder overload of GetDamage returns DamageType.NULL for non-elemental orders.
		/// </summary>
		public static DamageType GetDamage(this EnchantType enchant)
		{
			switch (enchant)
			{
				case EnchantType.Lightning:

					return DamageType.Lightning;

				case EnchantType.Fire:

					return DamageType.Fire;

				case EnchantType.Frost:

					return DamageType.Frost;

				case EnchantType.Poison:

					return DamageType.Poison;

				case EnchantType.Disease:

					return DamageType.Disease;

				case EnchantType.Holy:

					return DamageType.Holy;

				default:

					return DamageType.Physical;
			}
		}

		/// <summary>
		/// True only when the damage is this enchant's element, e.g. Fire with DamageType.Fire.
		/// Enchants outside the six elements match nothing, not even Physical, although GetDamage
		/// maps them to Physical.
		/// </summary>
		public static bool IsMatch(this EnchantType enchant, DamageType damage)
		{
			switch (enchant)
			{
				case EnchantType.Lightning:

					return damage == DamageType.Lightning;

				case EnchantType.Fire:

					return damage == DamageType.Fire;

				case EnchantType.Frost:

					return damage == DamageType.Frost;

				case EnchantType.Poison:

					return damage == DamageType.Poison;

				case EnchantType.Disease:

					return damage == DamageType.Disease;

				case EnchantType.Holy:

					return damage == DamageType.Holy;
			}

			return false;
		}

		/// <summary>
		/// Same test with the arguments swapped, so code holding a damage type can write
		/// damage.IsMatch(enchant) and get the identical answer.
		/// </summary>
		public static bool IsMatch(this DamageType damage, EnchantType enchant)
		{
			return IsMatch(enchant, damage);
		}

		/// <summary>
		/// For the six elements this is true exactly when stat equals GetResist(enchant); any other
		/// enchant gives false whatever the stat.
		/// </summary>
		public static bool IsMatch(this EnchantType enchant, StatType stat)
		{
			switch (enchant)
			{
				case EnchantType.Lightning:

					return stat == StatType.LightningResist;

				case EnchantType.Fire:

					return stat == StatType.FireResist;

				case EnchantType.Frost:

					return stat == StatType.FrostResist;

				case EnchantType.Poison:

					return stat == StatType.PoisonResist;

				case EnchantType.Disease:

					return stat == StatType.DiseaseResist;

				case EnchantType.Holy:

					return stat == StatType.HolyResist;
			}

			return false;
		}

		/// <summary>
		/// Returns the resist stat of the enchant's element; non-elemental enchants give
		/// StatType.NULL, which IsResist reports as false.
		/// </summary>
		public static StatType GetResist(this EnchantType enchant)
		{
			switch (enchant)
			{
				case EnchantType.Lightning:

					return StatType.LightningResist;

				case EnchantType.Fire:

					return StatType.FireResist;

				case EnchantType.Frost:

					return StatType.FrostResist;

				case EnchantType.Poison:

					return StatType.PoisonResist;

				case EnchantType.Disease:

					return StatType.DiseaseResist;

				case EnchantType.Holy:

					return StatType.HolyResist;

				default:

					return StatType.NULL;
			}
		}

		#endregion

		#region SearchSortType

		/// <summary>
		/// Converts one of the eight core stats or six resist stats into the sort order that ranks
		/// by it; resists map to element-named orders, e.g. FireResist to SearchSortOrder.Fire.
		/// GetStat undoes this for all fourteen, and any other stat gives SearchSortOrder.NULL.
		/// </summary>
		public static SearchSortOrder GetSortType(this StatType stat)
		{
			switch (stat)
			{
				case StatType.Defense:

					return SearchSortOrder.Defense;

				case StatType.Magic:

					return SearchSortOrder.Magic;

				case StatType.Luck:

					return SearchSortOrder.Luck;

				case StatType.MaxHealth:

					return SearchSortOrder.MaxHealth;

				case StatType.Attack:

					return SearchSortOrder.Attack;

				case StatType.Aim:

					return SearchSortOrder.Aim;

				case StatType.Deflect:

					return SearchSortOrder.Deflect;

				case StatType.Evasion:

					return SearchSortOrder.Evasion;

				case StatType.LightningResist:

					return SearchSortOrder.Lightning;

				case StatType.FireResist:

					return SearchSortOrder.Fire;

				case StatType.FrostResist:

					return SearchSortOrder.Frost;

				case StatType.PoisonResist:

					return SearchSortOrder.Poison;

				case StatType.DiseaseResist:

					return SearchSortOrder.Disease;

				case StatType.HolyResist:

					return SearchSortOrder.Holy;

				default:

					return SearchSortOrder.NULL;
			}
		}

		/// <summary>
		/// Inverse of GetSortType: the stat that a stat or element order compares. The comparer
		/// factories call this to fill the Stat field of the shared stat comparers; name, level,
		/// price, time, value, rarity and type orders give StatType.NULL.
		/// </summary>
		public static StatType GetStat(this SearchSortOrder sort)
		{
			switch (sort)
			{
				case SearchSortOrder.Defense:

					return StatType.Defense;

				case SearchSortOrder.Magic:

					return StatType.Magic;

				case SearchSortOrder.Luck:

					return StatType.Luck;

				case SearchSortOrder.MaxHealth:

					return StatType.MaxHealth;

				case SearchSortOrder.Attack:

					return StatType.Attack;

				case SearchSortOrder.Aim:

					return StatType.Aim;

				case SearchSortOrder.Deflect:

					return StatType.Deflect;

				case SearchSortOrder.Evasion:

					return StatType.Evasion;

				case SearchSortOrder.Lightning:

					return StatType.LightningResist;

				case SearchSortOrder.Fire:

					return StatType.FireResist;

				case SearchSortOrder.Frost:

					return StatType.FrostResist;

				case SearchSortOrder.Poison:

					return StatType.PoisonResist;

				case SearchSortOrder.Disease:

					return StatType.DiseaseResist;

				case SearchSortOrder.Holy:

					return StatType.HolyResist;

				default:

					return StatType.NULL;
			}
		}

		/// <summary>
		/// Only the six element orders have an enchant; the equipment factory uses this for its
		/// enchant comparer, and every other order gives EnchantType.NULL.
		/// </summary>
		public static EnchantType GetEnchant(this SearchSortOrder sort)
		{
			switch (sort)
			{
				case SearchSortOrder.Fire:

					return EnchantType.Fire;

				case SearchSortOrder.Frost:

					return EnchantType.Frost;

				case SearchSortOrder.Lightning:

					return EnchantType.Lightning;

				case SearchSortOrder.Poison:

					return EnchantType.Poison;

				case SearchSortOrder.Disease:

					return EnchantType.Disease;

				case SearchSortOrder.Holy:

					return EnchantType.Holy;

				default:

					return EnchantType.NULL;
			}
		}

		/// <summary>
		/// Element order to damage type, used by the fighter factory for its resist comparer.
		/// Unlike GetDamage on EnchantType, the fallback here is DamageType.NULL rather than
		/// Physical.
		/// </summary>
		public static DamageType GetDamage(this SearchSortOrder sort)
		{
			switch (sort)
			{
				case SearchSortOrder.Fire:

					return DamageType.Fire;

				case SearchSortOrder.Frost:

					return DamageType.Frost;

				case SearchSortOrder.Lightning:

					return DamageType.Lightning;

				case SearchSortOrder.Poison:

					return DamageType.Poison;

				case SearchSortOrder.Disease:

					return DamageType.Disease;

				case SearchSortOrder.Holy:

					return DamageType.Holy;

				default:

					return DamageType.NULL;
			}
		}

		/// <summary>
		/// Menu text for each order; NULL and any order without a case fall through to "No
		/// Sorting". A new order needs a case here, in GetShortName and in each of the three
		/// comparer factories, or it shows as unsorted and gets a null comparer.
		/// </summary>
		public static string GetLongName(this SearchSortOrder sort)
		{
			switch (sort)
			{
				case SearchSortOrder.AlphaA:

					return "Sort by Name (A-Z)";

				case SearchSortOrder.AlphaZ:

					return "Sort by Name (Z-A)";

				case SearchSortOrder.LevelLow:

					return "Sort by Level (Lowest)";

				case SearchSortOrder.LevelHigh:

					return "Sort by Level (Highest)";

				case SearchSortOrder.PriceLow:

					return "Sort by Price (Lowest)";

				case SearchSortOrder.PriceHigh:

					return "Sort by Price (Highest)";

				case SearchSortOrder.TimeLow:

					return "Sort by Time (Lowest)";

				case SearchSortOrder.TimeHigh:

					return "Sort by Time (Highest)";

				case SearchSortOrder.ValueLow:

					return "Sort by Value (Lowest)";

				case SearchSortOrder.ValueHigh:

					return "Sort by Value (Highest)";

				case SearchSortOrder.RarityLow:

					return "Sort by Rarity (Lowest)";

				case SearchSortOrder.RarityHigh:

					return "Sort by Rarity (Highest)";

				case SearchSortOrder.Type:

					return "Sort by Type";

				case SearchSortOrder.Defense:

					return "Sort by Defense";

				case SearchSortOrder.Magic:

					return "Sort by Magic";

				case SearchSortOrder.Luck:

					return "Sort by Luck";

				case SearchSortOrder.MaxHealth:

					return "Sort by Max Health";

				case SearchSortOrder.Attack:

					return "Sort by Attack";

				case SearchSortOrder.Aim:

					return "Sort by Aim";

				case SearchSortOrder.Deflect:

					return "Sort by Deflect";

				case SearchSortOrder.Evasion:

					return "Sort by Evasion";

				case SearchSortOrder.Fire:

					return "Sort by Fire";

				case SearchSortOrder.Frost:

					return "Sort by Frost";

				case SearchSortOrder.Lightning:

					return "Sort by Lightning";

				case SearchSortOrder.Poison:

					return "Sort by Poison";

				case SearchSortOrder.Disease:

					return "Sort by Disease";

				case SearchSortOrder.Holy:

					return "Sort by Holy";
			}

			return "No Sorting";
		}

		/// <summary>
		/// Compact labels for the same orders, dropping the "Sort by" prefix and shortening Lowest
		/// and Highest to Low and High; the fallback is also "No Sorting".
		/// </summary>
		public static string GetShortName(this SearchSortOrder sort)
		{
			switch (sort)
			{
				case SearchSortOrder.AlphaA:

					return "Name (A-Z)";

				case SearchSortOrder.AlphaZ:

					return "Name (Z-A)";

				case SearchSortOrder.LevelLow:

					return "Level (Low)";

				case SearchSortOrder.LevelHigh:

					return "Level (High)";

				case SearchSortOrder.PriceLow:

					return "Price (Low)";

				case SearchSortOrder.PriceHigh:

					return "Price (High)";

				case SearchSortOrder.TimeLow:

					return "Time (Low)";

				case SearchSortOrder.TimeHigh:

					return "Time (High)";

				case SearchSortOrder.ValueLow:

					return "Value (Low)";

				case SearchSortOrder.ValueHigh:

					return "Value (High)";

				case SearchSortOrder.RarityLow:

					return "Rarity (Low)";

				case SearchSortOrder.RarityHigh:

					return "Rarity (High)";

				case SearchSortOrder.Type:

					return "Type";

				case SearchSortOrder.Defense:

					return "Defense";

				case SearchSortOrder.Magic:

					return "Magic";

				case SearchSortOrder.Luck:

					return "Luck";

				case SearchSortOrder.MaxHealth:

					return "Max Health";

				case SearchSortOrder.Attack:

					return "Attack";

				case SearchSortOrder.Aim:

					return "Aim";

				case SearchSortOrder.Deflect:

					return "Deflect";

				case SearchSortOrder.Evasion:

					return "Evasion";

				case SearchSortOrder.Fire:

					return "Fire";

				case SearchSortOrder.Frost:

					return "Frost";

				case SearchSortOrder.Lightning:

					return "Lightning";

				case SearchSortOrder.Poison:

					return "Poison";

				case SearchSortOrder.Disease:

					return "Disease";

				case SearchSortOrder.Holy:

					return "Holy";
			}

			return "No Sorting";
		}

		/// <summary>
		/// Picks the comparer for sorting equipment. Fixed orders return their own dedicated
		/// instance; stat and element orders configure one shared instance and return that.
		/// </summary>
		public static IComparer<EquipmentItem> GetCompareForEquipment(this SearchSortOrder order)
		{
			switch (order)
			{
				case SearchSortOrder.AlphaA:

					return _equipmentASort;

				case SearchSortOrder.AlphaZ:

					return _equipmentZSort;

				case SearchSortOrder.LevelLow:

					return _equipmentLevelLowSort;

				case SearchSortOrder.LevelHigh:

					return _equipmentLevelHighSort;

				case SearchSortOrder.PriceLow:

					return _equipmentPriceLowSort;

				case SearchSortOrder.PriceHigh:

					return _equipmentPriceHighSort;

				case SearchSortOrder.TimeLow:

					return _equipmentTimeLowSort;

				case SearchSortOrder.TimeHigh:

					return _equipmentTimeHighSort;

				case SearchSortOrder.ValueLow:

					return _equipmentValueLowSort;

				case SearchSortOrder.ValueHigh:

					return _equipmentValueHighSort;

				case SearchSortOrder.Type:

					return _equipmentTypeSort;

				case SearchSortOrder.RarityLow:

					return _equipmentRarityLowSort;

				case SearchSortOrder.RarityHigh:

					return _equipmentRarityHighSort;

				case SearchSortOrder.Defense:
				case SearchSortOrder.Magic:
				case SearchSortOrder.Luck:
				case SearchSortOrder.MaxHealth:
				case SearchSortOrder.Attack:
				case SearchSortOrder.Aim:
				case SearchSortOrder.Deflect:
				case SearchSortOrder.Evasion:

					// The stat comparer is one static object, so this write changes the comparer
					// that every earlier caller still holds. Example: take the Defense comparer,
					// then ask for Magic; a later sort through the first reference ranks by Magic.
					// Finish a sort before requesting another stat order.
					_equipmentStatSort.Stat = GetStat(order);

					return _equipmentStatSort;

				case SearchSortOrder.Fire:
				case SearchSortOrder.Frost:
				case SearchSortOrder.Lightning:
				case SearchSortOrder.Poison:
				case SearchSortOrder.Disease:
				case SearchSortOrder.Holy:

					// Element orders rank equipment by whether its enchant is that element, not by
					// a resist stat. The same sharing applies: the most recently requested element
					// wins for every holder.
					_equipmentEnchantSort.Enchant = GetEnchant(order);

					return _equipmentEnchantSort;
			}

			// NULL and any order without a case give null; the caller must check for it before
			// using the result.
			return null;
		}

		/// <summary>
		/// Item sorting has no enchant comparer: element orders go through GetStat to the matching
		/// resist stat and reuse the stat comparer, so Fire ranks items by FireResist, highest
		/// first.
		/// </summary>
		public static IComparer<PitItem> GetCompareForItems(this SearchSortOrder order)
		{
			switch (order)
			{
				case SearchSortOrder.AlphaA:

					return _itemASort;

				case SearchSortOrder.AlphaZ:

					return _itemZSort;

				case SearchSortOrder.LevelLow:

					return _itemLevelLowSort;

				case SearchSortOrder.LevelHigh:

					return _itemLevelHighSort;

				case SearchSortOrder.PriceLow:

					return _itemPriceLowSort;

				case SearchSortOrder.PriceHigh:

					return _itemPriceHighSort;

				case SearchSortOrder.TimeLow:

					return _itemTimeLowSort;

				case SearchSortOrder.TimeHigh:

					return _itemTimeHighSort;

				case SearchSortOrder.ValueLow:

					return _itemValueLowSort;

				case SearchSortOrder.ValueHigh:

					return _itemValueHighSort;

				case SearchSortOrder.Type:

					return _itemTypeSort;

				case SearchSortOrder.RarityLow:

					return _itemRarityLowSort;

				case SearchSortOrder.RarityHigh:

					return _itemRarityHighSort;

				case SearchSortOrder.Defense:
				case SearchSortOrder.Magic:
				case SearchSortOrder.Luck:
				case SearchSortOrder.MaxHealth:
				case SearchSortOrder.Attack:
				case SearchSortOrder.Aim:
				case SearchSortOrder.Deflect:
				case SearchSortOrder.Evasion:
				case SearchSortOrder.Fire:
				case SearchSortOrder.Frost:
				case SearchSortOrder.Lightning:
				case SearchSortOrder.Poison:
				case SearchSortOrder.Disease:
				case SearchSortOrder.Holy:

					// One ItemStatSort serves all fourteen stat and element orders, so, as with
					// equipment, the latest call decides which stat every holder compares.
					_itemStatSort.Stat = GetStat(order);

					return _itemStatSort;
			}

			// Orders without a case give null.
			return null;
		}

		/// <summary>
		/// Fighter sorting differs from items in three places: level orders compare Xp, element
		/// orders compare race resistances, and the stat comparer reads the fighter's Stats
		/// collection.
		/// </summary>
		public static IComparer<PitFighter> GetCompareForFighters(this SearchSortOrder order)
		{
			switch (order)
			{
				case SearchSortOrder.AlphaA:

					return _fighterASort;

				case SearchSortOrder.AlphaZ:

					return _fighterZSort;

				case SearchSortOrder.LevelLow:

					return _fighterLevelLowSort;

				case SearchSortOrder.LevelHigh:

					return _fighterLevelHighSort;

				case SearchSortOrder.PriceLow:

					return _fighterPriceLowSort;

				case SearchSortOrder.PriceHigh:

					return _fighterPriceHighSort;

				case SearchSortOrder.TimeLow:

					return _fighterTimeLowSort;

				case SearchSortOrder.TimeHigh:

					return _fighterTimeHighSort;

				case SearchSortOrder.ValueLow:

					return _fighterValueLowSort;

				case SearchSortOrder.RarityLow:

					return _fighterRarityLowSort;

				case SearchSortOrder.ValueHigh:

					return _fighterValueHighSort;

				case SearchSortOrder.RarityHigh:

					return _fighterRarityHighSort;

				case SearchSortOrder.Type:

					return _fighterTypeSort;

				case SearchSortOrder.Defense:
				case SearchSortOrder.Magic:
				case SearchSortOrder.Luck:
				case SearchSortOrder.MaxHealth:
				case SearchSortOrder.Attack:
				case SearchSortOrder.Aim:
				case SearchSortOrder.Deflect:
				case SearchSortOrder.Evasion:

					// Same shared-instance rule as the item factories: the returned fighter stat
					// comparer reflects the latest stat written here.
					_fighterStatSort.Stat = GetStat(order);

					return _fighterStatSort;

				case SearchSortOrder.Fire:
				case SearchSortOrder.Frost:
				case SearchSortOrder.Lightning:
				case SearchSortOrder.Poison:
				case SearchSortOrder.Disease:
				case SearchSortOrder.Holy:

					// A fighter ranks higher for an element when its race resists it; GetDamage
					// turns the order into the damage type to test.
					_fighterResistSort.Resist = GetDamage(order);

					return _fighterResistSort;
			}

			// Orders without a case give null.
			return null;
		}

		/// <summary>
		/// Comparers are created once when the class initializes and reused on every call. Several
		/// call each other, such as the level comparers calling _itemTypeSort, by reading these
		/// fields inside Compare, so the order in which the fields are initialized does not matter.
		/// </summary>
		private static readonly ItemAlphaASort _itemASort = new ItemAlphaASort();
		private static readonly ItemAlphaZSort _itemZSort = new ItemAlphaZSort();
		private static readonly ItemLevelLowSort _itemLevelLowSort = new ItemLevelLowSort();
		private static readonly ItemLevelHighSort _itemLevelHighSort = new ItemLevelHighSort();
		private static readonly ItemPriceLowSort _itemPriceLowSort = new ItemPriceLowSort();
		private static readonly ItemPriceHighSort _itemPriceHighSort = new ItemPriceHighSort();
		private static readonly ItemTimeLowSort _itemTimeLowSort = new ItemTimeLowSort();
		private static readonly ItemTimeHighSort _itemTimeHighSort = new ItemTimeHighSort();
		private static readonly ItemValueLowSort _itemValueLowSort = new ItemValueLowSort();
		private static readonly ItemValueHighSort _itemValueHighSort = new ItemValueHighSort();
		private static readonly ItemTypeSort _itemTypeSort = new ItemTypeSort();
		private static readonly ItemStatSort _itemStatSort = new ItemStatSort();
		private static readonly ItemRarityLowSort _itemRarityLowSort = new ItemRarityLowSort();
		private static readonly ItemRarityHighSort _itemRarityHighSort = new ItemRarityHighSort();

		/// <summary>
		/// Equipment comparers mostly forward to the item comparers above; only the stat and
		/// enchant ones hold a settable field.
		/// </summary>
		private static readonly EquipmentAlphaASort _equipmentASort = new EquipmentAlphaASort();
		private static readonly EquipmentAlphaZSort _equipmentZSort = new EquipmentAlphaZSort();
		private static readonly EquipmentLevelLowSort _equipmentLevelLowSort = new EquipmentLevelLowSort();
		private static readonly EquipmentLevelHighSort _equipmentLevelHighSort = new EquipmentLevelHighSort();
		private static readonly EquipmentPriceLowSort _equipmentPriceLowSort = new EquipmentPriceLowSort();
		private static readonly EquipmentPriceHighSort _equipmentPriceHighSort = new EquipmentPriceHighSort();
		private static readonly EquipmentTimeLowSort _equipmentTimeLowSort = new EquipmentTimeLowSort();
		private static readonly EquipmentTimeHighSort _equipmentTimeHighSort = new EquipmentTimeHighSort();
		private static readonly EquipmentValueLowSort _equipmentValueLowSort = new EquipmentValueLowSort();
		private static readonly EquipmentValueHighSort _equipmentValueHighSort = new EquipmentValueHighSort();
		private static readonly EquipmentTypeSort _equipmentTypeSort = new EquipmentTypeSort();
		private static readonly EquipmentRarityLowSort _equipmentRarityLowSort = new EquipmentRarityLowSort();
		private static readonly EquipmentRarityHighSort _equipmentRarityHighSort = new EquipmentRarityHighSort();
		private static readonly EquipmentStatSort _equipmentStatSort = new EquipmentStatSort();
		private static readonly EquipmentEnchantSort _equipmentEnchantSort = new EquipmentEnchantSort();

		/// <summary>
		/// Fighter comparers; all except the two name comparers end ties in _fighterTypeSort,
		/// directly or through a value comparer.
		/// </summary>
		private static readonly FighterAlphaASort _fighterASort = new FighterAlphaASort();
		private static readonly FighterAlphaZSort _fighterZSort = new FighterAlphaZSort();
		private static readonly FighterLevelLowSort _fighterLevelLowSort = new FighterLevelLowSort();
		private static readonly FighterLevelHighSort _fighterLevelHighSort = new FighterLevelHighSort();
		private static readonly FighterValueLowSort _fighterValueLowSort = new FighterValueLowSort();
		private static readonly FighterValueHighSort _fighterValueHighSort = new FighterValueHighSort();
		private static readonly FighterRarityLowSort _fighterRarityLowSort = new FighterRarityLowSort();
		private static readonly FighterRarityHighSort _fighterRarityHighSort = new FighterRarityHighSort();
		private static readonly FighterPriceLowSort _fighterPriceLowSort = new FighterPriceLowSort();
		private static readonly FighterPriceHighSort _fighterPriceHighSort = new FighterPriceHighSort();
		private static readonly FighterTimeLowSort _fighterTimeLowSort = new FighterTimeLowSort();
		private static readonly FighterTimeHighSort _fighterTimeHighSort = new FighterTimeHighSort();
		private static readonly FighterTypeSort _fighterTypeSort = new FighterTypeSort();
		private static readonly FighterStatSort _fighterStatSort = new FighterStatSort();
		private static readonly FighterResistSort _fighterResistSort = new FighterResistSort();

		/// <summary>
		/// Orders by Name with ordinal comparison of UTF-16 code units, so it is case-sensitive and
		/// ignores culture: "Zed" sorts before "axe" because 'Z' is below 'a'. Equal names return 0
		/// with no further key.
		/// </summary>
		private class ItemAlphaASort : IComparer<PitItem>
		{
			#region IComparer Members

			public int Compare(PitItem x, PitItem y)
			{
				return string.Compare(x.Name, y.Name, System.StringComparison.Ordinal);
			}

			#endregion
		}

		/// <summary>
		/// Reverses the ordinal name order by negating the result; equal names still give 0.
		/// </summary>
		private class ItemAlphaZSort : IComparer<PitItem>
		{
			#region IComparer Members

			public int Compare(PitItem x, PitItem y)
			{
				return -string.Compare(x.Name, y.Name, System.StringComparison.Ordinal);
			}

			#endregion
		}

		/// <summary>
		/// Lower level first, e.g. 3 before 7; equal levels go to _itemTypeSort, so items of one
		/// level are grouped by type.
		/// </summary>
		private class ItemLevelLowSort : IComparer<PitItem>
		{
			#region IComparer Members

			public int Compare(PitItem x, PitItem y)
			{
				if (x.Level == y.Level)
				{
					return _itemTypeSort.Compare(x, y);
				}

				return x.Level < y.Level ? -1 : 1;
			}

			#endregion
		}

		/// <summary>
		/// Higher level first; ties use the same type order as the ascending comparer, so items
		/// within a level appear in the same order either way.
		/// </summary>
		private class ItemLevelHighSort : IComparer<PitItem>
		{
			#region IComparer Members

			public int Compare(PitItem x, PitItem y)
			{
				if (x.Level == y.Level)
				{
					return _itemTypeSort.Compare(x, y);
				}

				return x.Level > y.Level ? -1 : 1;
			}

			#endregion
		}

		/// <summary>
		/// Items with a positive current bid come first, ordered by bid ascending; items with a bid
		/// of zero or less go after them, ordered by value ascending. Example: bids 50, 0 and 20
		/// sort as 20, 50, then the unbid item.
		/// </summary>
		private class ItemPriceLowSort : IComparer<PitItem>
		{
			#region IComparer Members

			public int Compare(PitItem x, PitItem y)
			{
				// x has no bid: it goes after any y that has one, and two unbid items are compared
				// by value.
				if (x.Auction.CurrentBid <= 0)
				{
					if (y.Auction.CurrentBid > 0)
					{
						return 1;
					}

					return _itemValueLowSort.Compare(x, y);
				}

				// Reaching here means x has a positive bid, so a y without one sorts after x.
				if (y.Auction.CurrentBid <= 0)
				{
					if (x.Auction.CurrentBid > 0)
					{
						return -1;
					}

					return _itemValueLowSort.Compare(x, y);
				}

				// Both have bids; an equal bid falls back to the type order, not to value.
				if (x.Auction.CurrentBid == y.Auction.CurrentBid)
				{
					return _itemTypeSort.Compare(x, y);
				}

				return x.Auction.CurrentBid < y.Auction.CurrentBid ? -1 : 1;
			}

			#endregion
		}

		/// <summary>
		/// Same bid gating as the ascending price order, but bids descend and unbid items, still
		/// placed last, are ranked by value descending.
		/// </summary>
		private class ItemPriceHighSort : IComparer<PitItem>
		{
			#region IComparer Members

			public int Compare(PitItem x, PitItem y)
			{
				if (x.Auction.CurrentBid <= 0)
				{
					if (y.Auction.CurrentBid > 0)
					{
						return 1;
					}

					return _itemValueHighSort.Compare(x, y);
				}

				if (y.Auction.CurrentBid <= 0)
				{
					if (x.Auction.CurrentBid > 0)
					{
						return -1;
					}

					return _itemValueHighSort.Compare(x, y);
				}

				// Equal bids fall back to the type order.
				if (x.Auction.CurrentBid == y.Auction.CurrentBid)
				{
					return _itemTypeSort.Compare(x, y);
				}

				return x.Auction.CurrentBid > y.Auction.CurrentBid ? -1 : 1;
			}

			#endregion
		}

		/// <summary>
		/// Only items with a positive bid are ordered by auction end time, earliest first; items
		/// without a bid go last, ranked by value ascending.
		/// </summary>
		private class ItemTimeLowSort : IComparer<PitItem>
		{
			#region IComparer Members

			public int Compare(PitItem x, PitItem y)
			{
				if (x.Auction.CurrentBid <= 0)
				{
					if (y.Auction.CurrentBid > 0)
					{
						return 1;
					}

					return _itemValueLowSort.Compare(x, y);
				}

				if (y.Auction.CurrentBid <= 0)
				{
					if (x.Auction.CurrentBid > 0)
					{
						return -1;
					}

					return _itemValueLowSort.Compare(x, y);
				}

				// Equal end times fall back to the type order.
				if (x.Auction.EndTimeUtc == y.Auction.EndTimeUtc)
				{
					return _itemTypeSort.Compare(x, y);
				}

				return x.Auction.EndTimeUtc < y.Auction.EndTimeUtc ? -1 : 1;
			}

			#endregion
		}

		/// <summary>
		/// Latest end time first among bid items; unbid items still go last and are ranked by value
		/// ascending, while FighterTimeHighSort ranks its unbid fighters by value descending.
		/// </summary>
		private class ItemTimeHighSort : IComparer<PitItem>
		{
			#region IComparer Members

			public int Compare(PitItem x, PitItem y)
			{
				if (x.Auction.CurrentBid <= 0)
				{
					if (y.Auction.CurrentBid > 0)
					{
						return 1;
					}

					return _itemValueLowSort.Compare(x, y);
				}

				if (y.Auction.CurrentBid <= 0)
				{
					if (x.Auction.CurrentBid > 0)
					{
						return -1;
					}

					return _itemValueLowSort.Compare(x, y);
				}

				if (x.Auction.EndTimeUtc == y.Auction.EndTimeUtc)
				{
					return _itemTypeSort.Compare(x, y);
				}

				// An earlier end time for x returns 1, placing x after y.
				return x.Auction.EndTimeUtc < y.Auction.EndTimeUtc ? 1 : -1;
			}

			#endregion
		}

		/// <summary>
		/// Lower rarity first, comparing the enum values numerically; ties use the type order.
		/// </summary>
		private class ItemRarityLowSort : IComparer<PitItem>
		{
			#region IComparer Members

			public int Compare(PitItem x, PitItem y)
			{
				if (x.Rarity == y.Rarity)
				{
					return _itemTypeSort.Compare(x, y);
				}

				return x.Rarity < y.Rarity ? -1 : 1;
			}

			#endregion
		}

		/// <summary>
		/// Higher rarity first; ties use the type order.
		/// </summary>
		private class ItemRarityHighSort : IComparer<PitItem>
		{
			#region IComparer Members

			public int Compare(PitItem x, PitItem y)
			{
				if (x.Rarity == y.Rarity)
				{
					return _itemTypeSort.Compare(x, y);
				}

				return x.Rarity > y.Rarity ? -1 : 1;
			}

			#endregion
		}

		/// <summary>
		/// Lower Value first; equal values fall back to the type order. The ascending price
		/// comparer and both time comparers use this for items with no bid.
		/// </summary>
		private class ItemValueLowSort : IComparer<PitItem>
		{
			#region IComparer Members

			public int Compare(PitItem x, PitItem y)
			{
				if (x.Value == y.Value)
				{
					return _itemTypeSort.Compare(x, y);
				}

				return x.Value < y.Value ? -1 : 1;
			}

			#endregion
		}

		/// <summary>
		/// Higher Value first; used by the descending price comparer for unbid items.
		/// </summary>
		private class ItemValueHighSort : IComparer<PitItem>
		{
			#region IComparer Members

			public int Compare(PitItem x, PitItem y)
			{
				if (x.Value == y.Value)
				{
					return _itemTypeSort.Compare(x, y);
				}

				return x.Value > y.Value ? -1 : 1;
			}

			#endregion
		}

		/// <summary>
		/// Final tiebreak for every item comparer except the name ones. It keys on ItemType
		/// ascending, then TypeSortValue descending, then rarity descending, then level descending.
		/// Two items equal on all four return 0 whatever their names, so an unstable sort such as
		/// List.Sort may place them in either order.
		/// </summary>
		private class ItemTypeSort : IComparer<PitItem>
		{
			#region IComparer<PitItem> Members

			public int Compare(PitItem x, PitItem y)
			{
				if (x.ItemType != y.ItemType)
				{
					return x.ItemType < y.ItemType ? -1 : 1;
				}

				// Only the sign of the difference is used. Example: TypeSortValue 4 against 2
				// gives 2, which returns -1, so the larger sort value comes first.
				int typeVal = x.TypeSortValue - y.TypeSortValue;

				if (typeVal < 0)
				{
					return 1;
				}

				if (typeVal > 0)
				{
					return -1;
				}

				// Higher rarity before lower within the same type and sort value.
				if (x.Rarity != y.Rarity)
				{
					return x.Rarity > y.Rarity ? -1 : 1;
				}

				// Higher level before lower; this is the last key before a tie.
				if (x.Level > y.Level)
				{
					return -1;
				}

				if (x.Level < y.Level)
				{
					return 1;
				}

				return 0;
			}

			#endregion
		}

		/// <summary>
		/// Forwards to the item name comparer, passing the equipment where a PitItem is expected,
		/// so both lists share one name order.
		/// </summary>
		private class EquipmentAlphaASort : IComparer<EquipmentItem>
		{
			#region IComparer Members

			public int Compare(EquipmentItem x, EquipmentItem y)
			{
				return _itemASort.Compare(x, y);
			}

			#endregion
		}

		/// <summary>
		/// Forwards to the reversed item name comparer.
		/// </summary>
		private class EquipmentAlphaZSort : IComparer<EquipmentItem>
		{
			#region IComparer Members

			public int Compare(EquipmentItem x, EquipmentItem y)
			{
				return _itemZSort.Compare(x, y);
			}

			#endregion
		}

		/// <summary>
		/// Ranks equipment by one stat, highest first. Stat is set by GetCompareForEquipment just
		/// before the instance is returned and keeps that value until the next such call.
		/// </summary>
		private class EquipmentStatSort : IComparer<EquipmentItem>
		{
			public StatType Stat;

			#region IComparer Members

			public int Compare(EquipmentItem x, EquipmentItem y)
			{
				float diff = x.GetStat(Stat) - y.GetStat(Stat);

				// Differences that IsNearZero accepts count as a tie, so tiny float gaps between
				// equal stats do not decide order; those items use the type order.
				if (diff.IsNearZero())
				{
					return _itemTypeSort.Compare(x, y);
				}

				// A negative difference means y has more, so x goes after: Defense 10 against 12.5
				// gives -2.5 and returns 1.
				return diff < 0 ? 1 : -1;
			}

			#endregion
		}

		/// <summary>
		/// Item version of the stat comparer, highest first; GetCompareForItems also points it at
		/// resist stats for element orders.
		/// </summary>
		private class ItemStatSort : IComparer<PitItem>
		{
			public StatType Stat;

			#region IComparer Members

			public int Compare(PitItem x, PitItem y)
			{
				float diff = x.GetStat(Stat) - y.GetStat(Stat);

				if (diff.IsNearZero())
				{
					return _itemTypeSort.Compare(x, y);
				}

				return diff < 0 ? 1 : -1;
			}

			#endregion
		}

		/// <summary>
		/// Puts equipment whose enchant equals Enchant ahead of all others; within the matching
		/// group and within the rest, items fall back to the type order. Enchant is written by
		/// GetCompareForEquipment before return.
		/// </summary>
		private class EquipmentEnchantSort : IComparer<EquipmentItem>
		{
			public EnchantType Enchant;

			#region IComparer Members

			public int Compare(EquipmentItem x, EquipmentItem y)
			{
				// Example with Enchant set to Fire: x Fire against y Frost returns -1, and two
				// Fire items go to the type order.
				if (x.Enchant == Enchant)
				{
					return y.Enchant == Enchant ? _itemTypeSort.Compare(x, y) : -1;
				}

				// x does not match: a matching y goes first, and two non-matching items use the
				// type order.
				return y.Enchant == Enchant ? 1 : _itemTypeSort.Compare(x, y);
			}

			#endregion
		}

		/// <summary>
		/// This and the wrappers below adapt one PitItem comparer to IComparer&lt;EquipmentItem&gt;
		/// without changing its rules, so equipment and general items sort identically for these
		/// orders.
		/// </summary>
		private class EquipmentLevelLowSort : IComparer<EquipmentItem>
		{
			#region IComparer Members

			public int Compare(EquipmentItem x, EquipmentItem y)
			{
				return _itemLevelLowSort.Compare(x, y);
			}

			#endregion
		}

		private class EquipmentLevelHighSort : IComparer<EquipmentItem>
		{
			#region IComparer Members

			public int Compare(EquipmentItem x, EquipmentItem y)
			{
				return _itemLevelHighSort.Compare(x, y);
			}

			#endregion
		}

		private class EquipmentPriceLowSort : IComparer<EquipmentItem>
		{
			#region IComparer Members

			public int Compare(EquipmentItem x, EquipmentItem y)
			{
				return _itemPriceLowSort.Compare(x, y);
			}

			#endregion
		}

		/// <summary>
		/// Forwards to the descending price comparer, which keeps bid items ahead of unbid ones.
		/// </summary>
		private class EquipmentPriceHighSort : IComparer<EquipmentItem>
		{
			#region IComparer Members

			public int Compare(EquipmentItem x, EquipmentItem y)
			{
				return _itemPriceHighSort.Compare(x, y);
			}

			#endregion
		}

		private class EquipmentTimeLowSort : IComparer<EquipmentItem>
		{
			#region IComparer Members

			public int Compare(EquipmentItem x, EquipmentItem y)
			{
				return _itemTimeLowSort.Compare(x, y);
			}

			#endregion
		}

		/// <summary>
		/// Forwards to the descending time comparer, whose unbid fallback is ascending value.
		/// </summary>
		private class EquipmentTimeHighSort : IComparer<EquipmentItem>
		{
			#region IComparer Members

			public int Compare(EquipmentItem x, EquipmentItem y)
			{
				return _itemTimeHighSort.Compare(x, y);
			}

			#endregion
		}

		private class EquipmentRarityLowSort : IComparer<EquipmentItem>
		{
			#region IComparer Members

			public int Compare(EquipmentItem x, EquipmentItem y)
			{
				return _itemRarityLowSort.Compare(x, y);
			}

			#endregion
		}

		private class EquipmentRarityHighSort : IComparer<EquipmentItem>
		{
			#region IComparer Members

			public int Compare(EquipmentItem x, EquipmentItem y)
			{
				return _itemRarityHighSort.Compare(x, y);
			}

			#endregion
		}

		private class EquipmentValueLowSort : IComparer<EquipmentItem>
		{
			#region IComparer Members

			public int Compare(EquipmentItem x, EquipmentItem y)
			{
				return _itemValueLowSort.Compare(x, y);
			}

			#endregion
		}

		private class EquipmentValueHighSort : IComparer<EquipmentItem>
		{
			#region IComparer Members

			public int Compare(EquipmentItem x, EquipmentItem y)
			{
				return _itemValueHighSort.Compare(x, y);
			}

			#endregion
		}

		/// <summary>
		/// Forwards to the item type order, the same key the other item comparers use for ties.
		/// </summary>
		private class EquipmentTypeSort : IComparer<EquipmentItem>
		{
			#region IComparer Members

			public int Compare(EquipmentItem x, EquipmentItem y)
			{
				return _itemTypeSort.Compare(x, y);
			}

			#endregion
		}

		/// <summary>
		/// Ordinal, case-sensitive name order for fighters; equal names give 0 with no further key.
		/// </summary>
		private class FighterAlphaASort : IComparer<PitFighter>
		{
			#region IComparer Members

			public int Compare(PitFighter x, PitFighter y)
			{
				return string.Compare(x.Name, y.Name, System.StringComparison.Ordinal);
			}

			#endregion
		}

		/// <summary>
		/// Reversed ordinal name order by negation.
		/// </summary>
		private class FighterAlphaZSort : IComparer<PitFighter>
		{
			#region IComparer Members

			public int Compare(PitFighter x, PitFighter y)
			{
				return -string.Compare(x.Name, y.Name, System.StringComparison.Ordinal);
			}

			#endregion
		}

		/// <summary>
		/// Ranks fighters by Stats.Get(Stat), highest first; near-equal values fall back to the
		/// fighter type order. Stat is set by GetCompareForFighters.
		/// </summary>
		private class FighterStatSort : IComparer<PitFighter>
		{
			public StatType Stat;

			#region IComparer Members

			public int Compare(PitFighter x, PitFighter y)
			{
				float diff = x.Stats.Get(Stat) - y.Stats.Get(Stat);

				if (diff.IsNearZero())
				{
					return _fighterTypeSort.Compare(x, y);
				}

				return diff < 0 ? 1 : -1;
			}

			#endregion
		}

		/// <summary>
		/// Fighters whose race resists Resist, as either a major or a minor resistance, come first.
		/// Major is not ranked above minor, so two resisting fighters fall to the type order.
		/// </summary>
		private class FighterResistSort : IComparer<PitFighter>
		{
			public DamageType Resist;

			#region IComparer Members

			public int Compare(PitFighter x, PitFighter y)
			{
				// x resists: it goes before a non-resisting y, and two resisting fighters use the
				// type order.
				if (x.Visuals.Race.HasMajorResist(Resist) ||
				    x.Visuals.Race.HasMinorResist(Resist))
				{
					return y.Visuals.Race.HasMajorResist(Resist) ||
					       y.Visuals.Race.HasMinorResist(Resist)
						       ? _fighterTypeSort.Compare(x, y)
						       : -1;
				}

				// x does not resist: a resisting y goes first; otherwise both use the type order.
				return y.Visuals.Race.HasMajorResist(Resist) ||
				       y.Visuals.Race.HasMinorResist(Resist)
					       ? 1
					       : _fighterTypeSort.Compare(x, y);
			}

			#endregion
		}

		/// <summary>
		/// Level order for fighters compares raw Xp, lowest first, so two fighters at the same
		/// level are still separated by their Xp; only identical Xp reaches the type order.
		/// </summary>
		private class FighterLevelLowSort : IComparer<PitFighter>
		{
			#region IComparer Members

			public int Compare(PitFighter x, PitFighter y)
			{
				if (x.Xp == y.Xp)
				{
					return _fighterTypeSort.Compare(x, y);
				}

				return x.Xp < y.Xp ? -1 : 1;
			}

			#endregion
		}

		/// <summary>
		/// Highest Xp first; identical Xp uses the type order.
		/// </summary>
		private class FighterLevelHighSort : IComparer<PitFighter>
		{
			#region IComparer Members

			public int Compare(PitFighter x, PitFighter y)
			{
				if (x.Xp == y.Xp)
				{
					return _fighterTypeSort.Compare(x, y);
				}

				return x.Xp > y.Xp ? -1 : 1;
			}

			#endregion
		}

		/// <summary>
		/// Lower rarity first; ties use the fighter type order.
		/// </summary>
		private class FighterRarityLowSort : IComparer<PitFighter>
		{
			#region IComparer Members

			public int Compare(PitFighter x, PitFighter y)
			{
				if (x.Rarity == y.Rarity)
				{
					return _fighterTypeSort.Compare(x, y);
				}

				return x.Rarity < y.Rarity ? -1 : 1;
			}

			#endregion
		}

		/// <summary>
		/// Higher rarity first; ties use the fighter type order.
		/// </summary>
		private class FighterRarityHighSort : IComparer<PitFighter>
		{
			#region IComparer Members

			public int Compare(PitFighter x, PitFighter y)
			{
				if (x.Rarity == y.Rarity)
				{
					return _fighterTypeSort.Compare(x, y);
				}

				return x.Rarity > y.Rarity ? -1 : 1;
			}

			#endregion
		}

		/// <summary>
		/// Same scheme as the item price order: fighters with a positive bid first by bid
		/// ascending, fighters without one after them by value ascending.
		/// </summary>
		private class FighterPriceLowSort : IComparer<PitFighter>
		{
			#region IComparer Members

			public int Compare(PitFighter x, PitFighter y)
			{
				if (x.Auction.CurrentBid <= 0)
				{
					if (y.Auction.CurrentBid > 0)
					{
						return 1;
					}

					return _fighterValueLowSort.Compare(x, y);
				}

				// Reaching here means x has a bid, so an unbid y sorts after x.
				if (y.Auction.CurrentBid <= 0)
				{
					if (x.Auction.CurrentBid > 0)
					{
						return -1;
					}

					return _fighterValueLowSort.Compare(x, y);
				}

				if (x.Auction.CurrentBid == y.Auction.CurrentBid)
				{
					return _fighterTypeSort.Compare(x, y);
				}

				return x.Auction.CurrentBid < y.Auction.CurrentBid ? -1 : 1;
			}

			#endregion
		}

		/// <summary>
		/// Bid fighters first with the highest bid leading; unbid fighters after them by value
		/// descending.
		/// </summary>
		private class FighterPriceHighSort : IComparer<PitFighter>
		{
			#region IComparer Members

			public int Compare(PitFighter x, PitFighter y)
			{
				if (x.Auction.CurrentBid <= 0)
				{
					if (y.Auction.CurrentBid > 0)
					{
						return 1;
					}

					return _fighterValueHighSort.Compare(x, y);
				}

				if (y.Auction.CurrentBid <= 0)
				{
					if (x.Auction.CurrentBid > 0)
					{
						return -1;
					}

					return _fighterValueHighSort.Compare(x, y);
				}

				if (x.Auction.CurrentBid == y.Auction.CurrentBid)
				{
					return _fighterTypeSort.Compare(x, y);
				}

				return x.Auction.CurrentBid > y.Auction.CurrentBid ? -1 : 1;
			}

			#endregion
		}

		/// <summary>
		/// Bid fighters first, earliest auction end time leading; unbid fighters last by value
		/// ascending.
		/// </summary>
		private class FighterTimeLowSort : IComparer<PitFighter>
		{
			#region IComparer Members

			public int Compare(PitFighter x, PitFighter y)
			{
				if (x.Auction.CurrentBid <= 0)
				{
					if (y.Auction.CurrentBid > 0)
					{
						return 1;
					}

					return _fighterValueLowSort.Compare(x, y);
				}

				if (y.Auction.CurrentBid <= 0)
				{
					if (x.Auction.CurrentBid > 0)
					{
						return -1;
					}

					return _fighterValueLowSort.Compare(x, y);
				}

				if (x.Auction.EndTimeUtc == y.Auction.EndTimeUtc)
				{
					return _fighterTypeSort.Compare(x, y);
				}

				return x.Auction.EndTimeUtc < y.Auction.EndTimeUtc ? -1 : 1;
			}

			#endregion
		}

		/// <summary>
		/// Bid fighters first, latest end time leading; unbid fighters last by value descending.
		/// </summary>
		private class FighterTimeHighSort : IComparer<PitFighter>
		{
			#region IComparer Members

			public int Compare(PitFighter x, PitFighter y)
			{
				if (x.Auction.CurrentBid <= 0)
				{
					if (y.Auction.CurrentBid > 0)
					{
						return 1;
					}

					return _fighterValueHighSort.Compare(x, y);
				}

				if (y.Auction.CurrentBid <= 0)
				{
					if (x.Auction.CurrentBid > 0)
					{
						return -1;
					}

					return _fighterValueHighSort.Compare(x, y);
				}

				if (x.Auction.EndTimeUtc == y.Auction.EndTimeUtc)
				{
					return _fighterTypeSort.Compare(x, y);
				}

				// Returns 1 when x ends earlier, so later end times come first.
				return x.Auction.EndTimeUtc < y.Auction.EndTimeUtc ? 1 : -1;
			}

			#endregion
		}

		/// <summary>
		/// Lower Value first; equal values use the fighter type order. The ascending price and time
		/// comparers use it for unbid fighters.
		/// </summary>
		private class FighterValueLowSort : IComparer<PitFighter>
		{
			#region IComparer Members

			public int Compare(PitFighter x, PitFighter y)
			{
				if (x.Value == y.Value)
				{
					return _fighterTypeSort.Compare(x, y);
				}

				return x.Value < y.Value ? -1 : 1;
			}

			#endregion
		}

		/// <summary>
		/// Higher Value first; the descending price and time comparers use it for unbid fighters.
		/// </summary>
		private class FighterValueHighSort : IComparer<PitFighter>
		{
			#region IComparer Members

			public int Compare(PitFighter x, PitFighter y)
			{
				if (x.Value == y.Value)
				{
					return _fighterTypeSort.Compare(x, y);
				}

				return x.Value > y.Value ? -1 : 1;
			}

			#endregion
		}

		/// <summary>
		/// Final tiebreak for fighter comparers: Type ascending, then rarity descending, then Xp
		/// descending. Fighters equal on all three return 0 even when their names differ.
		/// </summary>
		private class FighterTypeSort : IComparer<PitFighter>
		{
			#region IComparer Members

			public int Compare(PitFighter x, PitFighter y)
			{
				if (x.Type != y.Type)
				{
					return x.Type < y.Type ? -1 : 1;
				}

				if (x.Rarity != y.Rarity)
				{
					return x.Rarity > y.Rarity ? -1 : 1;
				}

				if (x.Xp != y.Xp)
				{
					return x.Xp > y.Xp ? -1 : 1;
				}

				return 0;
			}

			#endregion
		}

		#endregion

		#region ChatFilterType

		/// <summary>
		/// True for the four event filters; chat channels, Debug, Server and any other type return
		/// false.
		/// </summary>
		public static bool IsEventType(this ChatFilterType type)
		{
			switch (type)
			{
				case ChatFilterType.MinorEvent:
				case ChatFilterType.MajorEvent:
				case ChatFilterType.BattleEvent:
				case ChatFilterType.DungeonEvent:

					return true;

				default:

					return false;
			}
		}

		/// <summary>
		/// If true then this message will have a timestamp on the user side.
		/// </summary>
		public static bool UseTimestamps(this ChatFilterType type)
		{
			// Only dungeon and battle events go without a timestamp; minor and major events, like
			// every other type, keep one.
			switch (type)
			{
				case ChatFilterType.DungeonEvent:
				case ChatFilterType.BattleEvent:

					return false;

				default:

					return true;
			}
		}

		/// <summary>
		/// If true this message will be scanned by the profanity filter before going out.
		/// </summary>
		public static bool UseProfanityFilter(this ChatFilterType type)
		{
			// Debug, Server and the four event types skip the filter; every other type, including
			// each chat channel, is filtered.
			switch (type)
			{
				case ChatFilterType.Debug:
				case ChatFilterType.Server:
				case ChatFilterType.MinorEvent:
				case ChatFilterType.MajorEvent:
				case ChatFilterType.BattleEvent:
				case ChatFilterType.DungeonEvent:

					return false;

				default:

					return true;
			}
		}

		/// <summary>
		/// If true this is a chat channel.
		/// </summary>
		public static bool IsChatChannel(this ChatFilterType type)
		{
			// Seven player channels; any type not listed, such as the event types, Debug and
			// Server, returns false.
			switch (type)
			{
				case ChatFilterType.World:
				case ChatFilterType.Map:
				case ChatFilterType.Guild:
				case ChatFilterType.Market:
				case ChatFilterType.Battle:
				case ChatFilterType.Team:
				case ChatFilterType.Private:

					return true;

				default:

					return false;
			}
		}

		#endregion

		#region DireFaction

		/// <summary>
		/// Display names do not always follow the member names: TheDarkBrotherhood shows as "Dark
		/// Cabal", TheConstructs as "Constructs" and TheBlackCommunion as "Black Communion", so
		/// names must come from here, not from the enum identifiers. Unknown factions give "NULL".
		/// </summary>
		public static string GetName(this DireFaction faction)
		{
			switch (faction)
			{
				case DireFaction.TheYellowKing:

					return "The Yellow King";

				case DireFaction.EternalLegion:

					return "Eternal Legion";

				case DireFaction.TheBrotherhood:

					return "The Brotherhood";

				case DireFaction.TheDarkBrotherhood:

					return "Dark Cabal";

				case DireFaction.TheBane:

					return "The Bane";

				case DireFaction.TempleofGrace:

					return "Temple of Grace";

				case DireFaction.DarkRegency:

					return "Dark Regency";

				case DireFaction.StormGiants:

					return "Storm Giants";

				case DireFaction.FrostGiants:

					return "Frost Giants";

				case DireFaction.FireGiants:

					return "Fire Giants";

				case DireFaction.StoneGiants:

					return "Stone Giants";

				case DireFaction.HillGiants:

					return "Hill Giants";

				case DireFaction.EmpressofHate:

					return "Empress of Hate";

				case DireFaction.TheOutlaws:

					return "The Outlaws";

				case DireFaction.TheBlackCommunion:

					return "Black Communion";

				case DireFaction.TheDredge:

					return "The Dredge";

				case DireFaction.TheConstructs:

					return "Constructs";

				case DireFaction.TheCoterie:

					return "The Coterie";

				case DireFaction.TheLyraenArmy:

					return "The Lyraen Army";

				case DireFaction.TheExiles:

					return "The Exiles";

				case DireFaction.Highborn:

					return "Highborn";

				case DireFaction.Pirates:

					return "Pirates";

				case DireFaction.TheHerd:

					return "The Herd";

				case DireFaction.DungeonMaster:

					return "Dungeon Master";

				default:

					return "NULL";
			}
		}

		/// <summary>
		/// Race of each faction's leader; several factions share a race, Human for seven of them,
		/// and unknown factions give RaceType.NULL.
		/// </summary>
		public static RaceType GetLeaderRace(this DireFaction faction)
		{
			switch (faction)
			{
				case DireFaction.TheYellowKing:

					return RaceType.Lich;

				case DireFaction.EternalLegion:

					return RaceType.Skeleton;

				case DireFaction.TheBrotherhood:

					return RaceType.Cultist;

				case DireFaction.TheDarkBrotherhood:

					return RaceType.Cultist;

				case DireFaction.TheBane:

					return RaceType.Succubus;

				case DireFaction.TempleofGrace:

					return RaceType.Vampire;

				case DireFaction.DarkRegency:

					return RaceType.DarkElf;

				case DireFaction.StormGiants:

					return RaceType.GiantStorm;

				case DireFaction.FrostGiants:

					return RaceType.GiantFrost;

				case DireFaction.FireGiants:

					return RaceType.GiantFire;

				case DireFaction.StoneGiants:

					return RaceType.GiantStone;

				case DireFaction.HillGiants:

					return RaceType.GiantHill;

				case DireFaction.EmpressofHate:

					return RaceType.Human;

				case DireFaction.TheOutlaws:

					return RaceType.Human;

				case DireFaction.TheBlackCommunion:

					return RaceType.DarkElf;

				case DireFaction.TheDredge:

					return RaceType.GolemEarth;

				case DireFaction.TheConstructs:

					return RaceType.GolemIce;

				case DireFaction.TheCoterie:

					return RaceType.Vampire;

				case DireFaction.TheLyraenArmy:

					return RaceType.Human;

				case DireFaction.TheExiles:

					return RaceType.Human;

				case DireFaction.Highborn:

					return RaceType.Human;

				case DireFaction.Pirates:

					return RaceType.Human;

				case DireFaction.TheHerd:

					return RaceType.Huppopotamus;

				case DireFaction.DungeonMaster:

					return RaceType.Human;

				default:

					return RaceType.NULL;
			}
		}

		/// <summary>
		/// First minion race per faction. For some factions it matches the leader race, such as
		/// Vampire for TempleofGrace and DarkElf for DarkRegency, while others differ, e.g.
		/// TheYellowKing has a Lich leader but Skeleton minions.
		/// </summary>
		public static RaceType GetMinionRaceA(this DireFaction faction)
		{
			switch (faction)
			{
				case DireFaction.TheYellowKing:

					return RaceType.Skeleton;

				case DireFaction.EternalLegion:

					return RaceType.Zombie;

				case DireFaction.TheBrotherhood:

					return RaceType.Cultist;

				case DireFaction.TheDarkBrotherhood:

					return RaceType.Demon;

				case DireFaction.TheBane:

					return RaceType.Demon;

				case DireFaction.TempleofGrace:

					return RaceType.Vampire;

				case DireFaction.DarkRegency:

					return RaceType.DarkElf;

				case DireFaction.StormGiants:

					return RaceType.GolemStorm;

				case DireFaction.FrostGiants:

					return RaceType.GolemIce;

				case DireFaction.FireGiants:

					return RaceType.GolemFire;

				case DireFaction.StoneGiants:

					return RaceType.GolemEarth;

				case DireFaction.HillGiants:

					return RaceType.GiantHill;

				case DireFaction.EmpressofHate:

					return RaceType.Human;

				case DireFaction.TheOutlaws:

					return RaceType.Human;

				case DireFaction.TheBlackCommunion:

					return RaceType.Succubus;

				case DireFaction.TheDredge:

					return RaceType.GolemEarth;

				case DireFaction.TheConstructs:

					return RaceType.GolemFire;

				case DireFaction.TheCoterie:

					return RaceType.Human;

				case DireFaction.TheLyraenArmy:

					return RaceType.Human;

				case DireFaction.TheExiles:

					return RaceType.Human;

				case DireFaction.Highborn:

					return RaceType.Human;

				case DireFaction.Pirates:

					return RaceType.Human;

				case DireFaction.TheHerd:

					return RaceType.Huppopotamus;

				case DireFaction.DungeonMaster:

					return RaceType.Human;

				default:

					return RaceType.NULL;
			}
		}

		/// <summary>
		/// Second minion race; for every faction in this table it returns the same race as
		/// GetMinionRaceA, but the two tables are separate, so editing one leaves the other
		/// unchanged.
		/// </summary>
		public static RaceType GetMinionRaceB(this DireFaction faction)
		{
			switch (faction)
			{
				case DireFaction.TheYellowKing:

					return RaceType.Skeleton;

				case DireFaction.EternalLegion:

					return RaceType.Zombie;

				case DireFaction.TheBrotherhood:

					return RaceType.Cultist;

				case DireFaction.TheDarkBrotherhood:

					return RaceType.Demon;

				case DireFaction.TheBane:

					return RaceType.Demon;

				case DireFaction.TempleofGrace:

					return RaceType.Vampire;

				case DireFaction.DarkRegency:

					return RaceType.DarkElf;

				case DireFaction.StormGiants:

					return RaceType.GolemStorm;

				case DireFaction.FrostGiants:

					return RaceType.GolemIce;

				case DireFaction.FireGiants:

					return RaceType.GolemFire;

				case DireFaction.StoneGiants:

					return RaceType.GolemEarth;

				case DireFaction.HillGiants:

					return RaceType.GiantHill;

				case DireFaction.EmpressofHate:

					return RaceType.Human;

				case DireFaction.TheOutlaws:

					return RaceType.Human;

				case DireFaction.TheBlackCommunion:

					return RaceType.Succubus;

				case DireFaction.TheDredge:

					return RaceType.GolemEarth;

				case DireFaction.TheConstructs:

					return RaceType.GolemFire;

				case DireFaction.TheCoterie:

					return RaceType.Human;

				case DireFaction.TheLyraenArmy:

					return RaceType.Human;

				case DireFaction.TheExiles:

					return RaceType.Human;

				case DireFaction.Highborn:

					return RaceType.Human;

				case DireFaction.Pirates:

					return RaceType.Human;

				case DireFaction.TheHerd:

					return RaceType.Huppopotamus;

				case DireFaction.DungeonMaster:

					return RaceType.Human;

				default:

					return RaceType.NULL;
			}
		}

		/// <summary>
		/// Writes up to two enchant affinities. Equal values, e.g. FireGiants giving Fire and Fire,
		/// name one element twice; NULL in b means a single affinity; and factions without a case,
		/// HillGiants, EmpressofHate, TheOutlaws, TheLyraenArmy and DungeonMaster, receive NULL in
		/// both. Each branch assigns both out parameters before returning, as C# requires.
		/// </summary>
		public static void GetEnchantAffinity(this DireFaction faction, out EnchantType a, out EnchantType b)
		{
			switch (faction)
			{
				case DireFaction.TheYellowKing:
				case DireFaction.EternalLegion:

					a = EnchantType.Disease;
					b = EnchantType.Disease;

					return;

				case DireFaction.TheBrotherhood:

					a = EnchantType.Poison;
					b = EnchantType.NULL;

					return;

				case DireFaction.TheDarkBrotherhood:

					a = EnchantType.Holy;
					b = EnchantType.NULL;

					return;

				case DireFaction.TempleofGrace:

					a = EnchantType.Holy;
					b = EnchantType.Holy;

					return;

				case DireFaction.DarkRegency:

					a = EnchantType.Frost;
					b = EnchantType.Poison;

					return;

				case DireFaction.StormGiants:
				case DireFaction.TheDredge:

					a = EnchantType.Lightning;
					b = EnchantType.Lightning;

					return;

				case DireFaction.StoneGiants:

					a = EnchantType.Lightning;
					b = EnchantType.NULL;

					return;

				case DireFaction.FrostGiants:

					a = EnchantType.Frost;
					b = EnchantType.Frost;

					return;

				case DireFaction.TheBane:
				case DireFaction.FireGiants:

					a = EnchantType.Fire;
					b = EnchantType.Fire;

					return;

				case DireFaction.TheBlackCommunion:

					a = EnchantType.Poison;
					b = EnchantType.Holy;

					return;

				case DireFaction.TheConstructs:

					a = EnchantType.Fire;
					b = EnchantType.Frost;

					return;

				case DireFaction.TheCoterie:

					a = EnchantType.Holy;
					b = EnchantType.NULL;

					return;

				case DireFaction.TheExiles:

					a = EnchantType.Disease;
					b = EnchantType.NULL;

					return;

				case DireFaction.Highborn:

					a = EnchantType.Holy;
					b = EnchantType.NULL;

					return;

				case DireFaction.Pirates:

					a = EnchantType.Poison;
					b = EnchantType.NULL;

					return;

				case DireFaction.TheHerd:

					a = EnchantType.Poison;
					b = EnchantType.NULL;

					return;

				default:

					a = EnchantType.NULL;
					b = EnchantType.NULL;

					return;
			}
		}

		#endregion

		#region StatRankType

		/// <summary>
		/// Leaderboard label for a rank stat; each Player and Guild pair shares one label. Unlike
		/// the other GetName methods, a type without a case throws EnumValueException instead of
		/// returning "NULL".
		/// </summary>
		public static string GetName(this StatRankType type)
		{
			switch (type)
			{
				case StatRankType.PlayerSkullsCollected:
				case StatRankType.GuildSkullsCollected:

					return "Skulls Collected";

				case StatRankType.GuildConquest:

					return "Tiles Captured";

				case StatRankType.PlayerConquest:

					return "Conquest Points";

				case StatRankType.PlayerHardcoreXpEarned:
				case StatRankType.GuildHardcoreXpEarned:

					return "Hardcore Xp Earned";

				case StatRankType.PlayerBattleWins:
				case StatRankType.GuildBattleWins:

					return "Battle Wins";

				case StatRankType.PlayerSilversEarned:
				case StatRankType.GuildSilversEarned:

					return "Silvers Earned";

				case StatRankType.PlayerLifetimeGuildSilversEarned:
				case StatRankType.GuildLifetimeGuildSilversEarned:

					return "Guild Silvers Earned";

				case StatRankType.PlayerLifetimeGuildSilversDonated:
				case StatRankType.GuildLifetimeGuildSilversDonated:

					return "Guild Silvers Donated";

				case StatRankType.PlayerKillsInvaders:
				case StatRankType.GuildKillsInvaders:

					return "Kills: Invaders";

				case StatRankType.PlayerKillsPvP:
				case StatRankType.GuildKillsPvP:

					return "Kills: PvP";

				case StatRankType.PlayerKillsHardcore:
				case StatRankType.GuildKillsHardcore:

					return "Kills: Hardcore";

				case StatRankType.PlayerKillsMinion:
				case StatRankType.GuildKillsMinion:

					return "Kills: Minion";

				case StatRankType.PlayerKillsOfficer:
				case StatRankType.GuildKillsOfficer:

					return "Kills: Officer";

				case StatRankType.PlayerKillsLeader:
				case StatRankType.GuildKillsLeader:

					return "Kills: Leader";

				case StatRankType.PlayerKillsDeity:
				case StatRankType.GuildKillsDeity:

					return "Kills: Deity";

				case StatRankType.PlayerLootR1:
				case StatRankType.GuildLootR1:

					return "Loot: Common";

				case StatRankType.PlayerLootR2:
				case StatRankType.GuildLootR2:

					return "Loot: Uncommon";

				case StatRankType.PlayerLootR3:
				case StatRankType.GuildLootR3:

					return "Loot: Rare";

				case StatRankType.PlayerLootR4:
				case StatRankType.GuildLootR4:

					return "Loot: Heroic";

				case StatRankType.PlayerLootR5:
				case StatRankType.GuildLootR5:

					return "Loot: Legendary";

				case StatRankType.PlayerLootR6:
				case StatRankType.GuildLootR6:

					return "Loot: Ultimate";

				case StatRankType.PlayerCraftingR1:
				case StatRankType.GuildCraftingR1:

					return "Crafting: Common";

				case StatRankType.PlayerCraftingR2:
				case StatRankType.GuildCraftingR2:

					return "Crafting: Uncommon";

				case StatRankType.PlayerCraftingR3:
				case StatRankType.GuildCraftingR3:

					return "Crafting: Rare";

				case StatRankType.PlayerCraftingR4:
				case StatRankType.GuildCraftingR4:

					return "Crafting: Heroic";

				case StatRankType.PlayerCraftingR5:
				case StatRankType.GuildCraftingR5:

					return "Crafting: Legendary";

				case StatRankType.PlayerCraftingR6:
				case StatRankType.GuildCraftingR6:

					return "Crafting: Ultimate";

				case StatRankType.PlayerCraftingSpecial:
				case StatRankType.GuildCraftingSpecial:

					return "Crafting: Masterwork";

				case StatRankType.PlayerTreasureR1:
				case StatRankType.GuildTreasureR1:

					return "Treasure: Common";

				case StatRankType.PlayerTreasureR2:
				case StatRankType.GuildTreasureR2:

					return "Treasure: Uncommon";

				case StatRankType.PlayerTreasureR3:
				case StatRankType.GuildTreasureR3:

					return "Treasure: Rare";

				case StatRankType.PlayerTreasureR4:
				case StatRankType.GuildTreasureR4:

					return "Treasure: Heroic";

				case StatRankType.PlayerTreasureR5:
				case StatRankType.GuildTreasureR5:

					return "Treasure: Legendary";

				case StatRankType.PlayerTreasureR6:
				case StatRankType.GuildTreasureR6:

					return "Treasure: Ultimate";

				case StatRankType.PlayerTreasureSpecial:
				case StatRankType.GuildTreasureSpecial:

					return "Treasure: Masterwork";

				case StatRankType.PlayerSoloQuestR2:
				case StatRankType.GuildSoloQuestR2:

					return "Solo Quest: Uncommon";

				case StatRankType.PlayerSoloQuestR3:
				case StatRankType.GuildSoloQuestR3:

					return "Solo Quest: Rare";

				case StatRankType.PlayerSoloQuestR4:
				case StatRankType.GuildSoloQuestR4:

					return "Solo Quest: Heroic";

				case StatRankType.PlayerSoloQuestR5:
				case StatRankType.GuildSoloQuestR5:

					return "Solo Quest: Legendary";

				case StatRankType.PlayerSoloQuestR6:
				case StatRankType.GuildSoloQuestR6:

					return "Solo Quest: Ultimate";

				case StatRankType.PlayerGuildQuestR2:
				case StatRankType.GuildGuildQuestR2:

					return "Guild Quest: Uncommon";

				case StatRankType.PlayerGuildQuestR3:
				case StatRankType.GuildGuildQuestR3:

					return "Guild Quest: Rare";

				case StatRankType.PlayerGuildQuestR4:
				case StatRankType.GuildGuildQuestR4:

					return "Guild Quest: Heroic";

				case StatRankType.PlayerGuildQuestR5:
				case StatRankType.GuildGuildQuestR5:

					return "Guild Quest: Legendary";

				case StatRankType.PlayerGuildQuestR6:
				case StatRankType.GuildGuildQuestR6:

					return "Guild Quest: Ultimate";

				case StatRankType.PlayerCommunityQuestR2:
				case StatRankType.GuildCommunityQuestR2:

					return "Community Quest: Uncommon";

				case StatRankType.PlayerCommunityQuestR3:
				case StatRankType.GuildCommunityQuestR3:

					return "Community Quest: Rare";

				case StatRankType.PlayerCommunityQuestR4:
				case StatRankType.GuildCommunityQuestR4:

					return "Community Quest: Heroic";

				case StatRankType.PlayerCommunityQuestR5:
				case StatRankType.GuildCommunityQuestR5:

					return "Community Quest: Legendary";

				case StatRankType.PlayerCommunityQuestR6:
				case StatRankType.GuildCommunityQuestR6:

					return "Community Quest: Ultimate";

				case StatRankType.PlayerAscends:
				case StatRankType.GuildAscends:

					return "Ascends";

				case StatRankType.PlayerHardcoreAscends:
				case StatRankType.GuildHardcoreAscends:

					return "Hardcore Ascends";

				case StatRankType.PlayerXpEarned:
				case StatRankType.GuildXpEarned:

					return "Xp Earned";

				case StatRankType.PlayerHarvest:
				case StatRankType.GuildHarvest:

					return "Harvest Resources";

				case StatRankType.PlayerHarvestMagic:
				case StatRankType.GuildHarvestMagic:

					return "Harvest Magic Resources";

				case StatRankType.PlayerCraftingSkill:
				case StatRankType.GuildCraftingSkill:

					return "Crafting Skill";

				case StatRankType.PlayerHoursPlayed:

					return "Hours Played";

				case StatRankType.PlayerTilesExplored:

					return "Tiles Explored";

				case StatRankType.PlayerMapsExplored:

					return "Maps Explored";

				case StatRankType.PlayerQuickTravelExplored:

					return "Quick Travel Explored";

				case StatRankType.PlayerWinningStreak:

					return "Winning Streak";

				case StatRankType.PlayerLongestWinningStreak:

					return "Longest Winning Streak";

				case StatRankType.PlayerLongestDailyChain:

					return "Longest Daily Prize Chain";

				case StatRankType.GuildLevel:

					return "Level";

				case StatRankType.GuildMoney:

					return "Money Total";
			}

			throw new EnumValueException();
		}

		/// <summary>
		/// Reads a rank stat from a player or a guild, tested in that order by runtime type. Any
		/// other PitObject, and null, since the as casts yield null for it, raise
		/// NotSupportedException.
		/// </summary>
		public static long GetStatRank(this PitObject obj, StatRankType type)
		{
			var player = obj as PitPlayer;

			if (player != null)
			{
				return player.GetRankStat(type);
			}

			var guild = obj as PitGuild;

			if (guild != null)
			{
				return guild.GetRankStat(type);
			}

			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Looks the value up in the player's stored stat record by type, without checking
		/// IsPlayerType first; callers pass the matching type.
		/// </summary>
		public static long GetRankStat(this PitPlayer player, StatRankType type)
		{
			return player.Stats.DbObj.Get(type);
		}

		/// <summary>
		/// GuildLevel and GuildMoney come from the guild's current level and money; every other
		/// type is read from the guild's stored stat record.
		/// </summary>
		public static long GetRankStat(this PitGuild guild, StatRankType type)
		{
			switch (type)
			{
				case StatRankType.GuildLevel:

					return guild.Stats.Level;

				case StatRankType.GuildMoney:

					return guild.Money.Value;

				default:

					return guild.Stats.GuildDbObj.Get(type);
			}
		}

		/// <summary>
		/// Lists every player rank type; seven of them, hours played, tiles, maps, quick travel,
		/// the two winning streaks and the daily chain, have no guild counterpart. Types not
		/// listed, including all guild types, return false.
		/// </summary>
		public static bool IsPlayerType(this StatRankType type)
		{
			switch (type)
			{
				case StatRankType.PlayerXpEarned:
				case StatRankType.PlayerHardcoreXpEarned:
				case StatRankType.PlayerBattleWins:
				case StatRankType.PlayerSilversEarned:
				case StatRankType.PlayerLifetimeGuildSilversEarned:
				case StatRankType.PlayerLifetimeGuildSilversDonated:
				case StatRankType.PlayerKillsInvaders:
				case StatRankType.PlayerKillsPvP:
				case StatRankType.PlayerKillsHardcore:
				case StatRankType.PlayerKillsMinion:
				case StatRankType.PlayerKillsOfficer:
				case StatRankType.PlayerKillsLeader:
				case StatRankType.PlayerKillsDeity:
				case StatRankType.PlayerLootR1:
				case StatRankType.PlayerLootR2:
				case StatRankType.PlayerLootR3:
				case StatRankType.PlayerLootR4:
				case StatRankType.PlayerLootR5:
				case StatRankType.PlayerLootR6:
				case StatRankType.PlayerCraftingR1:
				case StatRankType.PlayerCraftingR2:
				case StatRankType.PlayerCraftingR3:
				case StatRankType.PlayerCraftingR4:
				case StatRankType.PlayerCraftingR5:
				case StatRankType.PlayerCraftingR6:
				case StatRankType.PlayerCraftingSpecial:
				case StatRankType.PlayerTreasureR1:
				case StatRankType.PlayerTreasureR2:
				case StatRankType.PlayerTreasureR3:
				case StatRankType.PlayerTreasureR4:
				case StatRankType.PlayerTreasureR5:
				case StatRankType.PlayerTreasureR6:
				case StatRankType.PlayerTreasureSpecial:
				case StatRankType.PlayerSoloQuestR2:
				case StatRankType.PlayerSoloQuestR3:
				case StatRankType.PlayerSoloQuestR4:
				case StatRankType.PlayerSoloQuestR5:
				case StatRankType.PlayerSoloQuestR6:
				case StatRankType.PlayerGuildQuestR2:
				case StatRankType.PlayerGuildQuestR3:
				case StatRankType.PlayerGuildQuestR4:
				case StatRankType.PlayerGuildQuestR5:
				case StatRankType.PlayerGuildQuestR6:
				case StatRankType.PlayerCommunityQuestR2:
				case StatRankType.PlayerCommunityQuestR3:
				case StatRankType.PlayerCommunityQuestR4:
				case StatRankType.PlayerCommunityQuestR5:
				case StatRankType.PlayerCommunityQuestR6:
				case StatRankType.PlayerAscends:
				case StatRankType.PlayerHardcoreAscends:
				case StatRankType.PlayerHoursPlayed:
				case StatRankType.PlayerTilesExplored:
				case StatRankType.PlayerMapsExplored:
				case StatRankType.PlayerQuickTravelExplored:
				case StatRankType.PlayerWinningStreak:
				case StatRankType.PlayerLongestWinningStreak:
				case StatRankType.PlayerLongestDailyChain:
				case StatRankType.PlayerSkullsCollected:
				case StatRankType.PlayerConquest:
				case StatRankType.PlayerHarvest:
				case StatRankType.PlayerHarvestMagic:
				case StatRankType.PlayerCraftingSkill:

					return true;

				default:

					return false;
			}
		}

		/// <summary>
		/// Guild counterpart of IsPlayerType, plus GuildLevel and GuildMoney, which GetRankStat
		/// reads from the guild itself; player types return false.
		/// </summary>
		public static bool IsGuildType(this StatRankType type)
		{
			switch (type)
			{
				case StatRankType.GuildXpEarned:
				case StatRankType.GuildHardcoreXpEarned:
				case StatRankType.GuildBattleWins:
				case StatRankType.GuildSilversEarned:
				case StatRankType.GuildLifetimeGuildSilversEarned:
				case StatRankType.GuildLifetimeGuildSilversDonated:
				case StatRankType.GuildKillsInvaders:
				case StatRankType.GuildKillsPvP:
				case StatRankType.GuildKillsHardcore:
				case StatRankType.GuildKillsMinion:
				case StatRankType.GuildKillsOfficer:
				case StatRankType.GuildKillsLeader:
				case StatRankType.GuildKillsDeity:
				case StatRankType.GuildLootR1:
				case StatRankType.GuildLootR2:
				case StatRankType.GuildLootR3:
				case StatRankType.GuildLootR4:
				case StatRankType.GuildLootR5:
				case StatRankType.GuildLootR6:
				case StatRankType.GuildCraftingR1:
				case StatRankType.GuildCraftingR2:
				case StatRankType.GuildCraftingR3:
				case StatRankType.GuildCraftingR4:
				case StatRankType.GuildCraftingR5:
				case StatRankType.GuildCraftingR6:
				case StatRankType.GuildCraftingSpecial:
				case StatRankType.GuildTreasureR1:
				case StatRankType.GuildTreasureR2:
				case StatRankType.GuildTreasureR3:
				case StatRankType.GuildTreasureR4:
				case StatRankType.GuildTreasureR5:
				case StatRankType.GuildTreasureR6:
				case StatRankType.GuildTreasureSpecial:
				case StatRankType.GuildSoloQuestR2:
				case StatRankType.GuildSoloQuestR3:
				case StatRankType.GuildSoloQuestR4:
				case StatRankType.GuildSoloQuestR5:
				case StatRankType.GuildSoloQuestR6:
				case StatRankType.GuildGuildQuestR2:
				case StatRankType.GuildGuildQuestR3:
				case StatRankType.GuildGuildQuestR4:
				case StatRankType.GuildGuildQuestR5:
				case StatRankType.GuildGuildQuestR6:
				case StatRankType.GuildCommunityQuestR2:
				case StatRankType.GuildCommunityQuestR3:
				case StatRankType.GuildCommunityQuestR4:
				case StatRankType.GuildCommunityQuestR5:
				case StatRankType.GuildCommunityQuestR6:
				case StatRankType.GuildSkullsCollected:
				case StatRankType.GuildConquest:
				case StatRankType.GuildAscends:
				case StatRankType.GuildHardcoreAscends:
				case StatRankType.GuildLevel:
				case StatRankType.GuildMoney:
				case StatRankType.GuildHarvest:
				case StatRankType.GuildHarvestMagic:
				case StatRankType.GuildCraftingSkill:

					return true;

				default:

					return false;
			}
		}

		#endregion

		#region StatType

		/// <summary>
		/// Label for the eight core stats and six resists; StatType.NULL and anything else give
		/// "NULL".
		/// </summary>
		public static string GetName(this StatType stat)
		{
			switch (stat)
			{
				case StatType.MaxHealth:

					return "Max Health";

				case StatType.Defense:

					return "Defense";

				case StatType.Magic:

					return "Magic";

				case StatType.Luck:

					return "Luck";

				case StatType.Attack:

					return "Attack";

				case StatType.Aim:

					return "Aim";

				case StatType.Deflect:

					return "Deflect";

				case StatType.Evasion:

					return "Evasion";

				case StatType.LightningResist:

					return "Lightning Resist";

				case StatType.FireResist:

					return "Fire Resist";

				case StatType.FrostResist:

					return "Frost Resist";

				case StatType.PoisonResist:

					return "Poison Resist";

				case StatType.DiseaseResist:

					return "Disease Resist";

				case StatType.HolyResist:

					return "Holy Resist";
			}

			return "NULL";
		}

		/// <summary>
		/// Damage type to the resist stat of the same element, the reverse of GetDamage on
		/// StatType; Physical and any other unlisted damage type give StatType.NULL.
		/// </summary>
		public static StatType GetResist(this DamageType damage)
		{
			switch (damage)
			{
				case DamageType.Lightning:

					return StatType.LightningResist;

				case DamageType.Fire:

					return StatType.FireResist;

				case DamageType.Frost:

					return StatType.FrostResist;

				case DamageType.Poison:

					return StatType.PoisonResist;

				case DamageType.Disease:

					return StatType.DiseaseResist;

				case DamageType.Holy:

					return StatType.HolyResist;
			}

			return StatType.NULL;
		}

		/// <summary>
		/// True for the six resist stats; check it before calling GetDamage, which throws for any
		/// other stat.
		/// </summary>
		public static bool IsResist(this StatType stat)
		{
			switch (stat)
			{
				case StatType.LightningResist:
				case StatType.FireResist:
				case StatType.FrostResist:
				case StatType.PoisonResist:
				case StatType.DiseaseResist:
				case StatType.HolyResist:

					return true;

				default:

					return false;
			}
		}

		/// <summary>
		/// Resist stat to its element, e.g. FrostResist gives Frost. Non-resist stats, including
		/// StatType.NULL, throw EnumValueException instead of returning a default.
		/// </summary>
		public static DamageType GetDamage(this StatType stat)
		{
			switch (stat)
			{
				case StatType.LightningResist:

					return DamageType.Lightning;

				case StatType.FireResist:

					return DamageType.Fire;

				case StatType.FrostResist:

					return DamageType.Frost;

				case StatType.PoisonResist:

					return DamageType.Poison;

				case StatType.DiseaseResist:

					return DamageType.Disease;

				case StatType.HolyResist:

					return DamageType.Holy;
			}

			throw new EnumValueException();
		}

		#endregion

		#region HexDirection

		/// <summary>
		/// Direction.NULL reads "None"; only a value with no case at all reaches "NULL".
		/// </summary>
		public static string GetName(this Direction dir)
		{
			switch (dir)
			{
				case Direction.NW:

					return "Northwest";

				case Direction.SW:

					return "Southwest";

				case Direction.NE:

					return "Northeast";

				case Direction.SE:

					return "Southeast";

				case Direction.N:

					return "North";

				case Direction.S:

					return "South";

				case Direction.E:

					return "East";

				case Direction.W:

					return "West";

				case Direction.NULL:

					return "None";
			}

			return "NULL";
		}

		/// <summary>
		/// True for the four cardinal directions; QuadLeft and QuadRight throw for any other value,
		/// and GetTaunt returns FighterAction.NULL for them.
		/// </summary>
		public static bool IsQuadDirection(this Direction dir)
		{
			switch (dir)
			{
				case Direction.N:
				case Direction.E:
				case Direction.S:
				case Direction.W:

					return true;

				default:

					return false;
			}
		}

		/// <summary>
		/// Degrees start with East at 0 and grow by 45 per step through SE, S, SW, W, NW and N to
		/// NE at 315. NULL or any unlisted value gives 0, the same as East, so a missing direction
		/// cannot be told apart by its angle.
		/// </summary>
		public static float GetDegrees(this Direction dir)
		{
			switch (dir)
			{
				case Direction.NW:

					return 225;

				case Direction.N:

					return 270;

				case Direction.NE:

					return 315;

				case Direction.E:

					return 0;

				case Direction.SE:

					return 45;

				case Direction.S:

					return 90;

				case Direction.SW:

					return 135;

				case Direction.W:

					return 180;
			}

			return 0;
		}

		/// <summary>
		/// Opposite direction; applying it twice returns the starting value. NULL and unlisted
		/// values throw.
		/// </summary>
		public static Direction Inverse(this Direction dir)
		{
			switch (dir)
			{
				case Direction.NW:

					return Direction.SE;

				case Direction.N:

					return Direction.S;

				case Direction.NE:

					return Direction.SW;

				case Direction.E:

					return Direction.W;

				case Direction.SE:

					return Direction.NW;

				case Direction.S:

					return Direction.N;

				case Direction.SW:

					return Direction.NE;

				case Direction.W:

					return Direction.E;
			}

			throw new EnumValueException();
		}

		/// <summary>
		/// Quarter turn anticlockwise on the compass: N to W, W to S, S to E, E to N. Diagonals and
		/// NULL throw; QuadRight undoes it.
		/// </summary>
		public static Direction QuadLeft(this Direction dir)
		{
			switch (dir)
			{
				case Direction.N:

					return Direction.W;

				case Direction.E:

					return Direction.N;

				case Direction.S:

					return Direction.E;

				case Direction.W:

					return Direction.S;
			}

			throw new EnumValueException();
		}

		/// <summary>
		/// Quarter turn clockwise: N to E, E to S, S to W, W to N. Diagonals and NULL throw.
		/// </summary>
		public static Direction QuadRight(this Direction dir)
		{
			switch (dir)
			{
				case Direction.N:

					return Direction.E;

				case Direction.E:

					return Direction.S;

				case Direction.S:

					return Direction.W;

				case Direction.W:

					return Direction.N;
			}

			throw new EnumValueException();
		}

		/// <summary>
		/// Taunt action for a cardinal direction; diagonals and NULL return FighterAction.NULL
		/// instead of throwing.
		/// </summary>
		public static FighterAction GetTaunt(this Direction dir)
		{
			switch (dir)
			{
				case Direction.N:

					return FighterAction.TauntN;

				case Direction.E:

					return FighterAction.TauntE;

				case Direction.S:

					return FighterAction.TauntS;

				case Direction.W:

					return FighterAction.TauntW;
			}

			return FighterAction.NULL;
		}

		#endregion

		#region RarityType

		/// <summary>
		/// Item rarity labels from Common at R1 to Ultimate at R6; anything else gives "NULL".
		/// </summary>
		public static string GetItemName(this RarityType rarity)
		{
			switch (rarity)
			{
				case RarityType.R1:

					return "Common";

				case RarityType.R2:

					return "Uncommon";

				case RarityType.R3:

					return "Rare";

				case RarityType.R4:

					return "Heroic";

				case RarityType.R5:

					return "Legendary";

				case RarityType.R6:

					return "Ultimate";
			}

			return "NULL";
		}

		/// <summary>
		/// Fighter ranks use their own titles, Initiate at R1 up to Exalted at R6.
		/// </summary>
		public static string GetFighterName(this RarityType rarity)
		{
			switch (rarity)
			{
				case RarityType.R1:

					return "Initiate";

				case RarityType.R2:

					return "Apprentice";

				case RarityType.R3:

					return "Veteran";

				case RarityType.R4:

					return "Champion";

				case RarityType.R5:

					return "Master";

				case RarityType.R6:

					return "Exalted";
			}

			return "NULL";
		}

		/// <summary>
		/// Quest labels mix the item and fighter tables: R2 is "Initiate" here, while fighters use
		/// Initiate for R1 and Apprentice for R2.
		/// </summary>
		public static string GetQuestName(this RarityType rarity)
		{
			switch (rarity)
			{
				case RarityType.R1:

					return "Common";

				case RarityType.R2:

					return "Initiate";

				case RarityType.R3:

					return "Veteran";

				case RarityType.R4:

					return "Heroic";

				case RarityType.R5:

					return "Legendary";

				case RarityType.R6:

					return "Exalted";
			}

			return "NULL";
		}

		/// <summary>
		/// Raises rarity by one step, capped at R6: R3 becomes R4, and both R5 and R6 give R6. Any
		/// value that compares below R5 is incremented numerically.
		/// </summary>
		public static RarityType RankUp(this RarityType rarity)
		{
			if (rarity < RarityType.R5)
			{
				return rarity + 1;
			}

			return RarityType.R6;
		}

		/// <summary>
		/// Lowers rarity by one step, so R4 becomes R3. R1, and anything that compares at or below
		/// it, gives RarityType.NULL rather than staying at R1.
		/// </summary>
		public static RarityType RankDown(this RarityType rarity)
		{
			return rarity > RarityType.R1 ? rarity - 1 : RarityType.NULL;
		}

		#endregion
	}
}
