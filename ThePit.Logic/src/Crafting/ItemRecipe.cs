using System.Collections.Generic;
using System.Linq;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;

namespace ThePit.Logic.Crafting
{
	/// <summary>
	/// One craftable item: what it makes (item type, meta, rarity) and, through its ICraftingObj
	/// members, the skills and materials it requires. The table is built from the game's enums:
	/// every weapon, armor and standard trinket with no enchant or one enchant, each as a standard
	/// and a Masterwork recipe; a few consumables; and a stack of each crafting material.
	/// Ids are built from the recipe's content, so they stay the same when enums gain members.
	/// </summary>
	public class ItemRecipe : DbCraftingObj
	{
		public const RarityType STANDARD_RARITY = RarityType.R3;
		public const RarityType MASTERWORK_RARITY = RarityType.R5;
		public const int STANDARD_COOLDOWN_MINUTES = 60;
		public const int MASTERWORK_COOLDOWN_MINUTES = 24 * 60;

		public int Id;
		public string Name;
		public string Subtitle;
		public int PinnedOrder;

		public PitItemType ItemType;
		public RarityType Rarity;
		public bool IsMasterwork;
		public bool CanSelectLevel;
		public int CraftingCooldownMinutes;

		public WeaponType WeaponMeta;
		public ArmorType ArmorMeta;
		public TrinketType TrinketMeta;
		public EnchantType EnchantMeta;
		public ConsumableType ConsumableMeta;
		public CraftingMaterial CraftingMeta;
		public RaceType RaceMeta;
		public PetType PetMeta;

		private ItemCategory _category;

		public static readonly ItemRecipe[] AllRecipe = CreateAll().ToArray();

		public bool IsCategory(ItemCategory category)
		{
			return _category == category;
		}

		//
		// The fighter classes that can use the item, joined with " - "; empty when any fighter can
		public string GetRequiredClassText()
		{
			IEnumerable<FighterType> types;
			switch (ItemType)
			{
				case PitItemType.Weapon: types = PitConstants.FighterTypes.Where(o => o.CanUse(WeaponMeta, EnchantMeta)); break;
				case PitItemType.Armor: types = PitConstants.FighterTypes.Where(o => o.CanUse(ArmorMeta)); break;
				default: return string.Empty;
			}
			return string.Join(" - ", types.Select(o => o.GetName(RaceType.Human)));
		}

		//
		// The recipes that make the same kind of item as the one given
		public static IEnumerable<ItemRecipe> GetRelatedRecipe(PitItem item)
		{
			var weapon = item as WeaponItem;
			if (weapon != null)
				return AllRecipe.Where(o => o.WeaponMeta == weapon.Type && o.EnchantMeta == weapon.Enchant);
			var armor = item as ArmorItem;
			if (armor != null)
				return AllRecipe.Where(o => o.ArmorMeta == armor.Type && o.EnchantMeta == armor.Enchant);
			var trinket = item as TrinketItem;
			if (trinket != null)
				return AllRecipe.Where(o => o.TrinketMeta == trinket.Type && o.EnchantMeta == trinket.Enchant);
			var consumable = item as ConsumableItem;
			if (consumable != null)
				return AllRecipe.Where(o => o.ConsumableMeta == consumable.Type && o.CraftingMeta == consumable.CraftingMeta);
			return Enumerable.Empty<ItemRecipe>();
		}

		#region Table

		private static IEnumerable<ItemRecipe> CreateAll()
		{
			var enchants = new[] { EnchantType.NULL }.Concat(PitConstants.EnchantTypes).ToArray();

			foreach (var masterwork in new[] { false, true })
			{
				foreach (var enchant in enchants)
				{
					foreach (var weapon in PitConstants.WeaponTypes)
					{
						if (enchant == EnchantType.NULL && weapon.RequiresEnchant())
							continue;
						var recipe = Equipment(PitItemType.Weapon, (int)weapon, enchant, masterwork, weapon.GetName(enchant), weapon.GetItemCategory(enchant));
						recipe.WeaponMeta = weapon;
						yield return recipe;
					}
					foreach (var armor in PitConstants.ArmorTypes)
					{
						var recipe = Equipment(PitItemType.Armor, (int)armor, enchant, masterwork, armor.GetName(), armor.GetItemCategory());
						recipe.ArmorMeta = armor;
						yield return recipe;
					}
					foreach (var trinket in PitConstants.StandardTrinkets)
					{
						var recipe = Equipment(PitItemType.Trinket, (int)trinket, enchant, masterwork, trinket.GetName(), trinket.GetItemCategory());
						recipe.TrinketMeta = trinket;
						yield return recipe;
					}
				}
			}

			foreach (var type in new[] { ConsumableType.XpPotion, ConsumableType.RepairKit, ConsumableType.TreasureMap })
			{
				var recipe = Create(PitItemType.Consumable, (int)type, 0, STANDARD_RARITY, false, type.GetItemCategory());
				recipe.ConsumableMeta = type;
				recipe.Name = type == ConsumableType.RepairKit ? type.GetName(STANDARD_RARITY, PetType.NULL, RaceType.NULL, CraftingMaterial.NULL, 0) : recipe._category.GetName();
				recipe.CanSelectLevel = true;
				AddRequirement(recipe, recipe._category);
				yield return recipe;
			}

			// Material stacks need no skill or material: their price is SilverCost.GetCraftingCost.
			// PvP Skulls are only won, never crafted.
			foreach (var material in PitConstants.CraftingMaterials.Where(o => o != CraftingMaterial.Skull))
			{
				var recipe = Create(PitItemType.Consumable, (int)ConsumableType.Crafting, (int)material, RarityType.R1, false, ItemCategory.Crafting);
				recipe.ConsumableMeta = ConsumableType.Crafting;
				recipe.CraftingMeta = material;
				recipe.Name = material.GetName();
				yield return recipe;
			}
		}

		private static ItemRecipe Equipment(PitItemType itemType, int meta, EnchantType enchant, bool masterwork, string name, ItemCategory category)
		{
			var recipe = Create(itemType, meta, (int)enchant, masterwork ? MASTERWORK_RARITY : STANDARD_RARITY, masterwork, category);
			recipe.EnchantMeta = enchant;
			recipe.Name = name;
			recipe.CanSelectLevel = true;
			recipe.CraftingCooldownMinutes = masterwork ? MASTERWORK_COOLDOWN_MINUTES : STANDARD_COOLDOWN_MINUTES;
			if (enchant != EnchantType.NULL)
			{
				recipe.Subtitle += " - " + enchant.GetName();
				recipe.Enchanting = (int)recipe.Rarity * PitConstants.CRAFT_SKILL_PER_RANK;
				recipe.Set(GetGem(enchant), 2 * (int)recipe.Rarity);
			}
			AddRequirement(recipe, category);
			if (masterwork)
				recipe.Skull = (int)recipe.Rarity;
			return recipe;
		}

		//
		// Id: item type, then meta (weapon, armor, trinket or consumable type), then enchant or
		// crafting material, then 1 for Masterwork. Example: a Masterwork Fire Dagger is 1003021.
		private static ItemRecipe Create(PitItemType itemType, int meta, int sub, RarityType rarity, bool masterwork, ItemCategory category)
		{
			return new ItemRecipe
			{
				Id = (int)itemType * 1000000 + meta * 1000 + sub * 10 + (masterwork ? 1 : 0),
				ItemType = itemType,
				Rarity = rarity,
				IsMasterwork = masterwork,
				Subtitle = rarity.GetItemName() + " " + category.GetName(),
				_category = category
			};
		}

		//
		// The skill and main material for the kind of item: rarity rank * CRAFT_SKILL_PER_RANK skill
		// and 10 per rarity rank of material
		private static void AddRequirement(ItemRecipe recipe, ItemCategory category)
		{
			CraftingSkill skill;
			CraftingMaterial material;
			switch (category)
			{
				case ItemCategory.ClothArmor: skill = CraftingSkill.Tailoring; material = CraftingMaterial.Cloth; break;
				case ItemCategory.LeatherArmor: skill = CraftingSkill.Leathercraft; material = CraftingMaterial.Leather; break;
				case ItemCategory.MailArmor: skill = CraftingSkill.Metalcraft; material = CraftingMaterial.Metal; break;
				case ItemCategory.PlateArmor: skill = CraftingSkill.Armorcraft; material = CraftingMaterial.Metal; break;
				case ItemCategory.Shield: skill = CraftingSkill.Woodcraft; material = CraftingMaterial.Wood; break;
				case ItemCategory.MeleeWeapon: skill = CraftingSkill.Weaponcraft; material = CraftingMaterial.Metal; break;
				case ItemCategory.RangedWeapon: skill = CraftingSkill.Fletching; material = CraftingMaterial.Wood; break;
				case ItemCategory.MagicWeapon:
				case ItemCategory.HealingWeapon: skill = CraftingSkill.Spellcraft; material = CraftingMaterial.Crystal; break;
				case ItemCategory.Trinket: skill = CraftingSkill.Engineering; material = CraftingMaterial.Crystal; break;
				case ItemCategory.XpPotion: skill = CraftingSkill.Alchemy; material = CraftingMaterial.Water; break;
				case ItemCategory.RepairKit: skill = CraftingSkill.Tailoring; material = CraftingMaterial.Cloth; break;
				case ItemCategory.TreasureMap: skill = CraftingSkill.Inscription; material = CraftingMaterial.Parchment; break;
				default: throw new NUtility.Shared.EnumValueException();
			}
			var rank = (int)recipe.Rarity;
			recipe.Set(skill, rank * PitConstants.CRAFT_SKILL_PER_RANK);
			recipe.Set(material, 10 * rank);
		}

		//
		// The magic gem that matches an enchant, by the names the enchanted weapons carry
		// (Voltic, Flame, Frost, Venom, Ichor, Holy)
		private static CraftingMaterial GetGem(EnchantType enchant)
		{
			switch (enchant)
			{
				case EnchantType.Lightning: return CraftingMaterial.Voltic;
				case EnchantType.Fire: return CraftingMaterial.Fire;
				case EnchantType.Frost: return CraftingMaterial.Ice;
				case EnchantType.Poison: return CraftingMaterial.Blood;
				case EnchantType.Disease: return CraftingMaterial.Ichor;
				case EnchantType.Holy: return CraftingMaterial.Spirit;
				default: throw new NUtility.Shared.EnumValueException();
			}
		}

		#endregion
	}
}
