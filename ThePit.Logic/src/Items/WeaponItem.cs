/*
 * Describes a weapon item whose stats come from its WeaponType combined with the item's enchant,
 * rarity and level. Most properties forward to WeaponType extension methods. Category and maximum
 * damage are cached in fields with sentinel values; OnChanged clears them, and the Type setter
 * runs it whenever the type changes. GetDisplayInfo builds tooltip strings from these properties,
 * and GetNetCommand refills one reused command with the item's data.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using NUtility;
using NUtility.Shared;
using NUtility.Shared.Network;
using ThePit.Logic.Fighters;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Network.Commands;

namespace ThePit.Logic.Items
{
	public class WeaponItem : EquipmentItem
	{
		private WeaponType _type;

		/// <summary>
		/// Cached category; ItemCategory.NULL means not computed yet.
		/// </summary>
		private ItemCategory _category;

		/// <summary>
		/// Cached max damage; int.MinValue means not computed yet.
		/// </summary>
		private int _maxDamage = int.MinValue;

		private CreateWeaponItemCommand _command;


		public override PitItemType ItemType
		{
			get { return PitItemType.Weapon; }
		}

		public override string IconFileName
		{
			get { return _type.GetIconFileName(Enchant); }
		}

		public override ItemCategory Category
		{
			get { return _category != ItemCategory.NULL ? _category : (_category = _type.GetItemCategory(Enchant)); }
		}

		public override int TypeSortValue
		{
			get { return (int) _type; }
		}


		public int AttackMissTimeReduction
		{
			// Integer division: attack speed 10 gives 3.
			get { return AttackSpeed / 3; }
		}

		public int AttackSpeed
		{
			get { return _type.GetAttackSpeed(Enchant); }
		}

		public bool CanCounterAttack
		{
			// Melee weapons can always counter; ranged ones only with point blank.
			get { return !_type.IsRanged() || _type.CanPointBlank(); }
		}

		public bool UsesMagicStat
		{
			get { return _type.UsesMagicStat(); }
		}

		public bool IsRanged
		{
			get { return _type.IsRanged(); }
		}

		public bool CanVolley
		{
			get { return _type.CanVolley(); }
		}

		public bool CanPointBlank
		{
			get { return _type.CanPointBlank(); }
		}

		public bool IsTwoHanded
		{
			get { return _type.IsTwoHanded(); }
		}

		public bool IsOffhand
		{
			get { return _type.IsOffhand(); }
		}

		public bool IsShield
		{
			get { return _type.IsShield(); }
		}

		public int StunBonus
		{
			get { return _type.GetStunBonus(Enchant); }
		}

		public bool CanKnockback
		{
			get { return _type.CanKnockback(); }
		}

		public int MaxHealing
		{
			// Twice max damage, e.g. 40 damage gives 80 healing.
			get { return MaxDamage*2; }
		}

		public int RestBonus
		{
			get { return _type.GetRestBonus(Enchant, Rarity); }
		}
		public int GuardBonus
		{
			get { return _type.GetGuardBonus(Rarity); }
		}

		public int MaxDamage
		{
			get {
				return _maxDamage != int.MinValue ?
					_maxDamage :
					(_maxDamage = _type.GetMaxDamage(Rarity, Level, Enchant));
			}
		}

		public bool CanHeal
		{
			get { return _type.CanHeal(Enchant); }
		}
		public bool CanHaste
		{
			get { return _type.CanHaste(Enchant); }
		}
		public bool CanCombatDash
		{
			get { return _type.CanCombatDash(Enchant); }
		}

		public bool CanDualWield
		{
			get { return _type.CanDualWield(); }
		}

		public bool IsTwoTileRange
		{
			get { return _type.IsTwoTileRange(); }
		}


		public WeaponType Type
		{
			get { return _type; }
			set
			{
				// Setting the same type skips OnChanged, so the caches survive.
				if(_type == value)
					return;

				_type = value;
				
				OnChanged();
			}
		}



		protected override ISbNetCommand GetNetCommand()
		{
			// One command per item, refilled from current state on every call.
			if (_command == null)
				_command = new CreateWeaponItemCommand();

			_command.Set(this);

			return _command;
		}

		public override float GetResist(DamageType damage)
		{
			return 0;
		}

		public override string GetLogDescription()
		{
			return
				Name + " - Lvl " + Level + " (" + Rarity + ") " +
				_type.GetName(Enchant) + " - " + Durability + "%";
		}

		public override string GetStoryDescription()
		{
			var typeName = _type.GetName(Enchant);

			// Forms "<type> of <rarity> quality", lowercases it and prefixes the article
			// upper-cased.
			var str =
				typeName + " of " +
				ThePit.Logic.Extensions.GetItemName(Rarity) + " quality";

			var article = Grammar.GetIndefinateArticle(typeName);

			return article.ToUpper() + " " + str.ToLower();
		}

		public override string GetCategoryDescription()
		{
			return _type.GetWeaponCategory(Enchant).GetName();
		}

		public override bool CanGoInSlot(EquipmentSlot slot)
		{
			// The offhand slot refuses two-handed types, the main hand refuses offhand-only types,
			// and other slots refuse all weapons.
			switch(slot)
			{
				default:
					return false;

				case EquipmentSlot.OffhandWeapon:
					return !_type.IsTwoHanded();

				case EquipmentSlot.MainHandWeapon:
					return !_type.IsOffhand();
			}
		}


		public override IEnumerable<FighterType> GetRequiredFighterType()
		{
			// Null means any fighter type may use it; the filtered sequence is lazy and reruns on
			// each enumeration.
			if(_type.IsNotClassSpecific(Enchant))
				return null;

			return PitConstants.FighterTypes.Where(o => o.CanUse(_type, Enchant));
		}

		public override bool CanFighterUse(FighterType fighter)
		{
			return fighter.CanUse(_type, Enchant);
		}

		public override void GetDisplayInfo(
			out string damageInfo,
			out string specialInfo,
			out string speedInfo,
			out string dpsInfo)
		{
			var dmgType = Enchant.GetDamage();
			var attackSpeed = AttackSpeed;
			var maxDmg = MaxDamage;
			// Float division: 120 damage at speed 8 gives 15, shown as "15.0"; the "#.0" format
			// drops a leading zero, so 0.5 shows as ".5".
			var dps = (float) maxDmg/attackSpeed;

			speedInfo = attackSpeed + " Attack Speed";
			dpsInfo = "(" + dps.ToString("#.0") + " DPS)";

			var dStr = maxDmg.ToString("#,0") + " " + dmgType + " Damage";

			if (CanHeal)
				damageInfo = MaxHealing.ToString("#,0") + " Healing & " + dStr;
			else
				damageInfo = dStr;

			// The finally block returns the pooled builder even if a property throws.
			var sb = StringBuilderPool.Pop(256);

			try {
				if (CanHaste)
				{
					sb.Append("Haste vs Ally");
				}

				// Each entry after the first is preceded by " | ", so the list has no leading
				// separator.
				var stun = StunBonus;
				if (stun > 0)
				{
					if(sb.Length > 0)
						sb.Append(" | ");
					sb.Append("+" + stun + " Critical Stun");
				}

				var guard = GuardBonus;
				if(guard > 0)
				{
					if(sb.Length > 0)
						sb.Append(" | ");
					sb.Append("+" + guard + "% Guard");
				}

				var rest = RestBonus;
				if(rest > 0)
				{
					if(sb.Length > 0)
						sb.Append(" | ");
					sb.Append("+" + rest + "% Rest Heal");
				}

				if (CanKnockback)
				{
					if(sb.Length > 0)
						sb.Append(" | ");
					sb.Append("Knockback");
				}

				if (CanVolley)
				{
					if(sb.Length > 0)
						sb.Append(" | ");
					sb.Append("Volley");
				}

				if (CanPointBlank)
				{
					if(sb.Length > 0)
						sb.Append(" | ");
					sb.Append("Point Blank Attack");
				}

				if(IsTwoTileRange)
				{
					if(sb.Length > 0)
						sb.Append(" | ");
					sb.Append("2-Tile Range");
				}

				// Null, not empty, when the weapon has no special traits.
				specialInfo = sb.Length == 0 ? null : sb.ToString();
			}
			finally {
				StringBuilderPool.Recycle(sb);
			}
		}


		protected override void OnChanged()
		{
			// Clearing both caches makes the next Category and MaxDamage reads recompute from
			// current values.
			_category = ItemCategory.NULL;
			_maxDamage = int.MinValue;

			base.OnChanged();
		}
	}
}
