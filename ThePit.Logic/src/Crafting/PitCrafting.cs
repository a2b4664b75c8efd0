/*
 * Maps crafting material and skill enum values to display names, a magic flag, map affinity, and
 * the matching int properties of an ICraftingObj. Get and Set switch on the enum to reach the
 * named property, so other helpers can loop over the PitConstants lists instead of naming each
 * property. RemoveMaterials and AddMaterials read both objects through Get and write only the
 * target through Set. DbCraftingObj is a plain holder of those ints, and its skill constructor
 * uses Set on every listed skill. Unlisted enum values yield "NULL" or false from the name and
 * classification helpers but throw EnumValueException from Get and Set.
 */
using ThePit.Logic.Items;
using ThePit.Logic.Fighters;
using ThePit.Logic.Battles;
using NUtility.Shared;

namespace ThePit.Logic.Crafting
{
	public static class Extensions
	{
		//
		// Return a name for the specified material, adjusting whether it is singular or plural depending on the second arg
		public static string GetName(this CraftingMaterial material, int count = 99)
		{
			// Only the counted materials change form. A count of 0 or above 1 gives the plural and
			// a count of exactly 1 gives the singular. A negative count such as -2 also falls to
			// the singular, and the default of 99 gives the plural. Bulk materials like Wood
			// return one name for any count.
			switch (material)
			{
				case CraftingMaterial.Skull:
					return count > 1 || count == 0 ? "PvP Skulls" : "PvP Skull";
				case CraftingMaterial.Wood: return "Wood";
				case CraftingMaterial.Metal: return "Metal";
				case CraftingMaterial.Leather: return "Leather";
				case CraftingMaterial.Water: return "Water";
				case CraftingMaterial.Stone: return "Stone";
				case CraftingMaterial.Parchment: return "Parchment";
				case CraftingMaterial.Cloth: return "Cloth";
				case CraftingMaterial.Crystal:
					return count > 1 || count == 0 ? "Crystals" : "Crystal";
				case CraftingMaterial.Fire:
					return count > 1 || count == 0 ? "Fire Gems" : "Fire Gem";
				case CraftingMaterial.Ice:
					return count > 1 || count == 0 ? "Ice Gems" : "Ice Gem";
				case CraftingMaterial.Voltic:
					return count > 1 || count == 0 ? "Voltic Gems" : "Voltic Gem";
				case CraftingMaterial.Ichor:
					return count > 1 || count == 0 ? "Ichor Gems" : "Ichor Gem";
				case CraftingMaterial.Blood:
					return count > 1 || count == 0 ? "Blood Gems" : "Blood Gem";
				case CraftingMaterial.Spirit:
					return count > 1 || count == 0 ? "Spirit Gems" : "Spirit Gem";
				// Unlisted values return the text "NULL" instead of throwing, unlike Get and Set
				// below.
				default: return "NULL";
			}
		}

		//
		// Return true if this material is harvested with magicks
		public static bool IsMagic(this CraftingMaterial material)
		{
			// Only these six gem-type materials count as magic. Crystal, Skull and the bulk
			// materials fall through to false.
			switch (material)
			{
				case CraftingMaterial.Fire:
				case CraftingMaterial.Ice:
				case CraftingMaterial.Voltic:
				case CraftingMaterial.Blood:
				case CraftingMaterial.Ichor:
				case CraftingMaterial.Spirit:
					return true;
				default:
					return false;
			}
		}

		//
		// Return true if this material can be found in plentiful amount in the map and weather, false otherwise
		public static bool GetHasMapAffinity(this CraftingMaterial material, MapType map, MapWeather weather)
		{
			// Each material is decided by one MapType predicate evaluated under the given weather,
			// and several materials share one. Metal, Stone and Crystal all use IsRocky, and
			// Parchment and Cloth both use IsInhabited. Skull has no case, so it always gets
			// false.
			switch (material)
			{
				case CraftingMaterial.Wood: return map.IsForested(weather);
				case CraftingMaterial.Metal: return map.IsRocky(weather);
				case CraftingMaterial.Stone: return map.IsRocky(weather);
				case CraftingMaterial.Leather: return map.IsWilderness(weather);
				case CraftingMaterial.Water: return map.IsWet(weather);
				case CraftingMaterial.Parchment: return map.IsInhabited(weather);
				case CraftingMaterial.Cloth: return map.IsInhabited(weather);
				case CraftingMaterial.Crystal: return map.IsRocky(weather);
				case CraftingMaterial.Fire: return map.IsHot(weather);
				case CraftingMaterial.Ice: return map.IsCold(weather);
				case CraftingMaterial.Voltic: return map.IsStormy(weather);
				case CraftingMaterial.Ichor: return map.IsEvil(weather);
				case CraftingMaterial.Blood: return map.IsBloody(weather);
				case CraftingMaterial.Spirit: return map.IsSpiritual(weather);
				default: return false;
			}
		}

		//
		// Return a name of the specified skill
		public static string GetName(this CraftingSkill skill)
		{
			switch (skill)
			{
				case CraftingSkill.Tailoring: return "Tailoring";
				case CraftingSkill.Armorcraft: return "Armorcraft";
				case CraftingSkill.Weaponcraft: return "Weaponcraft";
				case CraftingSkill.Spellcraft: return "Spellcraft";
				case CraftingSkill.Leathercraft: return "Leathercraft";
				case CraftingSkill.Metalcraft: return "Metalcraft";
				case CraftingSkill.Woodcraft: return "Woodcraft";
				case CraftingSkill.Alchemy: return "Alchemy";
				case CraftingSkill.Masonry: return "Masonry";
				case CraftingSkill.Enchanting: return "Enchanting";
				case CraftingSkill.Engineering: return "Engineering";
				case CraftingSkill.Inscription: return "Inscription";
				case CraftingSkill.Fletching: return "Fletching";
				default: return "NULL";
			}
		}

		// 
		// Getting / setting using type-safe 'member getters'
		public static int	Get(this ICraftingObj obj, CraftingMaterial material)
		{
			// Each case ties an enum value to the property of the same name. A new material needs
			// a case here and in Set; otherwise any loop over PitConstants.CraftingMaterials that
			// includes it throws EnumValueException.
			switch (material)
			{
				case CraftingMaterial.Wood: return obj.Wood;
				case CraftingMaterial.Metal: return obj.Metal;
				case CraftingMaterial.Leather: return obj.Leather;
				case CraftingMaterial.Water: return obj.Water;
				case CraftingMaterial.Stone: return obj.Stone;
				case CraftingMaterial.Parchment: return obj.Parchment;
				case CraftingMaterial.Cloth: return obj.Cloth;
				case CraftingMaterial.Crystal: return obj.Crystal;
				case CraftingMaterial.Fire: return obj.Fire;
				case CraftingMaterial.Ice: return obj.Ice;
				case CraftingMaterial.Voltic: return obj.Voltic;
				case CraftingMaterial.Ichor: return obj.Ichor;
				case CraftingMaterial.Blood: return obj.Blood;
				case CraftingMaterial.Spirit: return obj.Spirit;
				case CraftingMaterial.Skull: return obj.Skull;
				default: throw new EnumValueException();
			}
		}
		/// <summary>
		/// Same pattern for skills, and it must stay in step with the skill Set and
		/// GetName(CraftingSkill).
		/// </summary>
		public static int	Get(this ICraftingObj obj, CraftingSkill skill)
		{
			switch (skill)
			{
				case CraftingSkill.Tailoring: return obj.Tailoring;
				case CraftingSkill.Armorcraft: return obj.Armorcraft;
				case CraftingSkill.Weaponcraft: return obj.Weaponcraft;
				case CraftingSkill.Spellcraft: return obj.Spellcraft;
				case CraftingSkill.Leathercraft: return obj.Leathercraft;
				case CraftingSkill.Metalcraft: return obj.Metalcraft;
				case CraftingSkill.Woodcraft: return obj.Woodcraft;
				case CraftingSkill.Alchemy: return obj.Alchemy;
				case CraftingSkill.Masonry: return obj.Masonry;
				case CraftingSkill.Enchanting: return obj.Enchanting;
				case CraftingSkill.Engineering: return obj.Engineering;
				case CraftingSkill.Inscription: return obj.Inscription;
				case CraftingSkill.Fletching: return obj.Fletching;
				default: throw new EnumValueException();
			}
		}

		//
		// Setter
		public static void	Set(this ICraftingObj obj, CraftingMaterial material, int value)
		{
			// Mirror of the material Get; the two switches must list the same materials.
			switch (material)
			{
				case CraftingMaterial.Wood: obj.Wood = value; break;
				case CraftingMaterial.Metal: obj.Metal = value; break;
				case CraftingMaterial.Leather: obj.Leather = value; break;
				case CraftingMaterial.Water: obj.Water = value; break;
				case CraftingMaterial.Stone: obj.Stone = value; break;
				case CraftingMaterial.Parchment: obj.Parchment = value; break;
				case CraftingMaterial.Cloth: obj.Cloth = value; break;
				case CraftingMaterial.Crystal: obj.Crystal = value; break;
				case CraftingMaterial.Fire: obj.Fire = value; break;
				case CraftingMaterial.Ice: obj.Ice = value; break;
				case CraftingMaterial.Voltic: obj.Voltic = value; break;
				case CraftingMaterial.Ichor: obj.Ichor = value; break;
				case CraftingMaterial.Blood: obj.Blood = value; break;
				case CraftingMaterial.Spirit: obj.Spirit = value; break;
				case CraftingMaterial.Skull: obj.Skull = value; break;
				default: throw new EnumValueException();
			}
		}
		/// <summary>
		/// Used by the DbCraftingObj skill constructor, so a skill listed in
		/// PitConstants.CraftingSkills but missing here makes that constructor throw.
		/// </summary>
		public static void Set(this ICraftingObj obj, CraftingSkill skill, int value)
		{
			switch (skill)
			{
				case CraftingSkill.Tailoring: obj.Tailoring = value; break;
				case CraftingSkill.Armorcraft: obj.Armorcraft = value; break;
				case CraftingSkill.Weaponcraft: obj.Weaponcraft = value; break;
				case CraftingSkill.Spellcraft: obj.Spellcraft = value; break;
				case CraftingSkill.Leathercraft: obj.Leathercraft = value; break;
				case CraftingSkill.Metalcraft: obj.Metalcraft = value; break;
				case CraftingSkill.Woodcraft: obj.Woodcraft = value; break;
				case CraftingSkill.Alchemy: obj.Alchemy = value; break;
				case CraftingSkill.Masonry: obj.Masonry = value; break;
				case CraftingSkill.Enchanting: obj.Enchanting = value; break;
				case CraftingSkill.Engineering: obj.Engineering = value; break;
				case CraftingSkill.Inscription: obj.Inscription = value; break;
				case CraftingSkill.Fletching: obj.Fletching = value; break;
				default: throw new EnumValueException();
			}
		}

		//
		// Subtract materials from another ICraftingObj
		public static void RemoveMaterials(this ICraftingObj target, ICraftingObj other)
		{
			// Each material is subtracted and clamped at zero. Target Wood 3 minus other Wood 5
			// gives -2, which is stored as 0; Wood 7 minus 5 stores 2. Only the target is written.
			// If both arguments are the same object, each material is read before it is written,
			// so every listed material becomes 0.
			foreach (CraftingMaterial m in PitConstants.CraftingMaterials)
			{
				int val = target.Get(m) - other.Get(m);
				target.Set(m, val <= 0 ? 0 : val);
			}
		}

		//
		// Add materials from another ICraftingObj
		public static void AddMaterials(this ICraftingObj target, ICraftingObj other)
		{
			// The sum is stored without clamping, so target 3 plus other 5 stores 8. Passing the
			// same object as both arguments doubles every listed material.
			foreach (CraftingMaterial m in PitConstants.CraftingMaterials)
			{
				int val = target.Get(m) + other.Get(m);
				target.Set(m, val);
			}
		}
		
	}

	/// <summary>
	/// Stores every ICraftingObj count as an auto property, so the Get and Set extensions and the
	/// material loops work on it directly.
	/// </summary>
	public class DbCraftingObj : ICraftingObj
	{
		//
		// Materials
		public int Wood { get; set; }
		public int Metal { get; set; }
		public int Leather { get; set; }
		public int Water { get; set; }
		public int Stone { get; set; }
		public int Parchment { get; set; }
		public int Cloth { get; set; }
		public int Crystal { get; set; }
		public int Fire { get; set; }
		public int Ice { get; set; }
		public int Voltic { get; set; }
		public int Ichor { get; set; }
		public int Blood { get; set; }
		public int Spirit { get; set; }
		public int Skull { get; set; }

		//
		// Skills
		public int Tailoring { get; set; }
		public int Armorcraft { get; set; }
		public int Weaponcraft { get; set; }
		public int Spellcraft { get; set; }
		public int Leathercraft { get; set; }
		public int Metalcraft { get; set; }
		public int Woodcraft { get; set; }
		public int Alchemy { get; set; }
		public int Masonry { get; set; }
		public int Enchanting { get; set; }
		public int Engineering { get; set; }
		public int Inscription { get; set; }
		public int Fletching { get; set; }

		/// <summary>
		/// Leaves every material and skill at the int default of 0.
		/// </summary>
		public DbCraftingObj() { }
		/// <summary>
		/// Sets only skills; materials stay 0. For example, new DbCraftingObj(1) gives every skill
		/// in PitConstants.CraftingSkills the value 1.
		/// </summary>
		public DbCraftingObj(int defaultSkillValue)
		{
			foreach (CraftingSkill skill in PitConstants.CraftingSkills)
			{
				this.Set(skill, defaultSkillValue);
			}
		}

		// Just a typed convenience over MemberwiseClone
		public DbCraftingObj Clone()
		{
			// Every member is an int auto property, so the shallow copy shares no state; changing
			// the clone leaves the original as it was.
			return (DbCraftingObj)this.MemberwiseClone();
		}
	}
}
