/*
 * Represents a piece of armor whose ArmorType decides its category, icon, sort order, move speed
 * and which fighter types may equip it. Changing Type refreshes the cached move speed and raises a
 * change notification. Resistance is granted only against damage that the item's enchant matches,
 * and it scales with rarity. For network sync, one CreateArmorItemCommand per item is reused and
 * refilled from the item each time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NUtility.Shared.Network;
using ThePit.Logic.Fighters;
using ThePit.Logic.Network.Commands;

namespace ThePit.Logic.Items
{
    public class ArmorItem : EquipmentItem
    {
        /// <summary>
        /// Created on first use by GetNetCommand and then reused for this item, being refilled from
        /// the item on every call.
        /// </summary>
        private CreateArmorItemCommand _command;
        private ArmorType _type;
        /// <summary>
        /// Filled only by the Type setter, so it keeps its default 0 until Type is set to a value
        /// that differs from the current one.
        /// </summary>
        private int _moveSpeed;

        public override PitItemType ItemType
        {
            get { return PitItemType.Armor; }
        }

        public override ItemCategory Category
        {
            get { return _type.GetItemCategory(); }
        }

        public override string IconFileName
        {
            get { return _type.GetIconFileName(); }
        }

        public override int TypeSortValue
        {
            get { return (int)_type; }
        }

        public int MoveSpeed
        {
            get { return _moveSpeed; }
        }

        public ArmorType Type
        {
            get { return _type; }
            set
            {
                // Returning early on an equal type skips both the move speed lookup and the change
                // notification.
                if (_type == value)
                    return;

                _type = value;
                _moveSpeed = _type.GetMoveSpeed();
                OnChanged();
            }
        }

        public override float GetResist(DamageType damage)
        {
            // Armor resists nothing against damage that its enchant does not match.
            if (!Enchant.IsMatch(damage))
                return 0f;

            // Rarity's numeric value times 2.5, so a rarity whose value is 4 gives a resistance of
            // 10.
            return (int)Rarity * 2.5f;
        }

        public override string GetLogDescription()
        {
            return Name + " - Lvl " + Level + " (" + Rarity + ") " + Type + " Armor - " + Durability + "%";
        }

        public override string GetStoryDescription()
        {
            return _type + " armor of " + Rarity.GetItemName() + " quality";
        }

        public override bool CanGoInSlot(EquipmentSlot slot)
        {
            return slot == EquipmentSlot.Armor;
        }

        public override IEnumerable<FighterType> GetRequiredFighterType()
        {
            return PitConstants.FighterTypes.Where(o => o.CanUse(_type));
        }

        public override bool CanFighterUse(FighterType fighter)
        {
            return fighter.CanUse(_type);
        }

        public override void GetDisplayInfo(out string damageInfo, out string specialInfo, out string speedInfo, out string dpsInfo)
        {
            damageInfo = null;
            // Only Plate armor reports a special effect line, and the damage and DPS lines are
            // always null.
            specialInfo = _type == ArmorType.Plate ? "Push & Knockback Immunity" : null;
            speedInfo = MoveSpeed + " Move Speed";
            dpsInfo = null;
        }

        protected override ISbNetCommand GetNetCommand()
        {
            // The command is created lazily once, and Set then copies the item's current state
            // into it before each send.
            if (_command == null)
                _command = new CreateArmorItemCommand();

            _command.Set(this);
            return _command;
        }
    }
}
