/*
 * Represents trinket or pet equipment whose category is derived from its TrinketType. It fits only
 * the trinket slot, any fighter type may use it, and it resists only the damage its enchant
 * matches. Clients create it through CreateTrinketItemCommand.
 */
namespace ThePit.Logic.Items
{
	using ThePit.Logic.Network.Commands;
	using NUtility.Shared;
	using NUtility.Shared.Network;
	using System.Collections.Generic;
	using ThePit.Logic.Fighters;


	public class TrinketItem : EquipmentItem
	{
		private TrinketType _type;
		private ItemCategory _category;
		
		private CreateTrinketItemCommand _command;

		public override PitItemType ItemType
		{
			get { return PitItemType.Trinket; }
		}

		public override ItemCategory Category
		{
			get { return _category; }
		}

		public override string IconFileName
		{
			get { return _type.GetIconFileName(); }
		}

		public override int TypeSortValue
		{
			get { return (int)_category; }
		}

		public TrinketType Type
		{
			get { return _type; }
			set
			{
				if (_type == value) return;

				_type = value;
				// This setter is the only place Category is computed, which keeps Category in step
				// with Type.
				_category = _type.GetItemCategory();

				this.OnChanged();
			}
		}

		public override float GetResist(DamageType damage)
		{
			if (this.Enchant.IsMatch(damage) == false) return 0f;
			// Resist scales with rarity: a rarity whose numeric value is 4 gives 6.0 against
			// matching damage. Any other damage gets 0.
			return 1.5f * (int)this.Rarity;
		}

		public override string GetLogDescription()
		{
			return Name + " - Lvl " + Level + " (" + Rarity + ") " + _category + " - " + Durability + "%";
		}

		public override string GetStoryDescription()
		{
			switch (_category)
			{
				// Only these two categories have story text; any other category falls through to
				// an EnumValueException.
				case ItemCategory.Trinket: return "A trinket of " + Rarity.GetItemName() + " quality";
				case ItemCategory.FighterPet: return "A pet of " + Rarity.GetItemName() + " quality";
			}

			throw new EnumValueException();
		}

		public override bool CanGoInSlot(EquipmentSlot slot)
		{
			return slot == EquipmentSlot.Trinket;
		}

		public override IEnumerable<FighterType> GetRequiredFighterType()
		{
			// Returns null, not an empty sequence, so callers must handle null. CanFighterUse
			// accepts every fighter type.
			return null;
		}

		public override bool CanFighterUse(FighterType fighter)
		{
			return true;
		}			

		protected override ISbNetCommand GetNetCommand()
		{
			if (_command == null) _command = new CreateTrinketItemCommand();
			_command.Set(this);

			return _command;
		}
	}
}
