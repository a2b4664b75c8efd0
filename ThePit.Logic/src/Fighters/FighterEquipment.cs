/*
 * Holds the four equipment slots of one fighter (main hand, offhand, armor, trinket) and answers
 * questions about them: combined stats and resists, level checks, damage, hardcore death options
 * and whether a weapon may be equipped. Each slot setter keeps the item's own Location in step
 * with the slot and then calls OnChanged. RemoveAll and Remove clear slots the same way. When this
 * object is sent to a session, the equipped items and the owning fighter are sent first. Then a
 * single reused SetFighterEquipmentCommand is refilled from this object.
 */
using NUtility.Shared;
using NUtility.Shared.Network;
using System.Collections.Generic;
using ThePit.Logic.Items;
using ThePit.Logic.Network.Commands;

namespace ThePit.Logic.Fighters
{
    public class FighterEquipment : SbNetSendable
    {
        public readonly PitFighter Fighter;

        /// <summary>
        /// Slot fields are read directly by every query below. Only the setters and RemoveAll write
        /// them, so the item Location bookkeeping always goes with a write.
        /// </summary>
        private WeaponItem _mainHand;
        private WeaponItem _offhand;
        private ArmorItem _armor;
        private TrinketItem _trinket;
        /// <summary>
        /// Created on first use in GetNetCommand and then reused. Each send refills it rather than
        /// allocating a new one.
        /// </summary>
        private SetFighterEquipmentCommand _command;

        public WeaponItem MainHand
        {
            get => _mainHand;
            // The field is written before the Location calls, so during them this slot already
            // reports the new item. The old item is detached only if its Location still points at
            // this fighter, so an item that has already moved to another fighter keeps its place.
            set
            {
                if (_mainHand == value)
                    return;

                var previous = _mainHand;

                _mainHand = value;

                if (previous != null && previous.Location.Fighter == Fighter)
                    previous.Location.Remove();

                if (_mainHand != null)
                    _mainHand.Location.Set(Fighter);

                OnChanged();
            }
        }

        public WeaponItem Offhand
        {
            get => _offhand;
            set
            {
                if (_offhand == value)
                    return;

                var previous = _offhand;

                _offhand = value;

                if (previous != null && previous.Location.Fighter == Fighter)
                    previous.Location.Remove();

                if (_offhand != null)
                    _offhand.Location.Set(Fighter);

                OnChanged();
            }
        }

        public ArmorItem Armor
        {
            get => _armor;
            set
            {
                if (_armor == value)
                    return;

                var previous = _armor;

                _armor = value;

                if (previous != null && previous.Location.Fighter == Fighter)
                    previous.Location.Remove();

                if (_armor != null)
                    _armor.Location.Set(Fighter);

                OnChanged();
            }
        }

        public TrinketItem Trinket
        {
            get => _trinket;
            set
            {
                if (_trinket == value)
                    return;

                var previous = _trinket;

                _trinket = value;

                if (previous != null && previous.Location.Fighter == Fighter)
                    previous.Location.Remove();

                if (_trinket != null)
                    _trinket.Location.Set(Fighter);

                OnChanged();
            }
        }

        public FighterEquipment(PitFighter fighter)
        {
            Fighter = fighter;
        }

        /// <summary>
        /// Adds the (int)Rarity of each equipped item whose Durability is above 0, and a two-handed
        /// main hand counts twice. Example: a two-handed weapon of rarity 3 (6), armor of rarity 2
        /// and a trinket of rarity 2 total 10, which meets the threshold. If any of them is broken,
        /// the total falls short.
        /// </summary>
        public bool GetIsSkullReady()
        {
            int total = (_mainHand != null && _mainHand.Durability > 0 ? ((_mainHand.IsTwoHanded ? (int)_mainHand.Rarity * 2 : (int)_mainHand.Rarity)) : 0) +
                        (_armor != null && _armor.Durability > 0 ? (int)_armor.Rarity : 0) +
                        (_trinket != null && _trinket.Durability > 0 ? (int)_trinket.Rarity : 0) +
                        (_offhand != null && _offhand.Durability > 0 ? (int)_offhand.Rarity : 0);

            return total >= 10;
        }

        /// <summary>
        /// Matches by reference, not by equality of contents. An item that is not equipped here, or
        /// a null item, gives EquipmentSlot.NULL.
        /// </summary>
        public EquipmentSlot GetSlot(EquipmentItem item)
        {
            if (item == null)
                return EquipmentSlot.NULL;
            if (item == _mainHand)
                return EquipmentSlot.MainHandWeapon;
            if (item == _offhand)
                return EquipmentSlot.OffhandWeapon;
            if (item == _armor)
                return EquipmentSlot.Armor;
            if (item == _trinket)
                return EquipmentSlot.Trinket;
            return EquipmentSlot.NULL;
        }

        /// <summary>
        /// Unlike GetSlot, this has no NULL result. EquipmentSlot.NULL or any unlisted value throws
        /// EnumValueException, and an empty slot returns null.
        /// </summary>
        public EquipmentItem Get(EquipmentSlot slot)
        {
            switch (slot)
            {
                case EquipmentSlot.MainHandWeapon: return _mainHand;
                case EquipmentSlot.OffhandWeapon: return _offhand;
                case EquipmentSlot.Armor: return _armor;
                case EquipmentSlot.Trinket: return _trinket;

                default:
                    throw new EnumValueException();
            }
        }

        /// <summary>
        /// Strictly greater than: an item exactly at level is not counted. Empty slots are ignored.
        /// </summary>
        public bool HasItemOverLevel(int level)
        {
            if (_mainHand != null && _mainHand.Level > level)
                return true;
            if (_armor != null && _armor.Level > level)
                return true;
            if (_offhand != null && _offhand.Level > level)
                return true;
            return _trinket != null && _trinket.Level > level;
        }

        /// <summary>
        /// The range is inclusive at both ends. With minLevel 5 and maxLevel 10, items at levels 5
        /// and 10 pass, and items at 4 or 11 make this return true.
        /// </summary>
        public bool HasItemOutsideLevels(int minLevel, int maxLevel)
        {
            if (_mainHand != null && (_mainHand.Level < minLevel || _mainHand.Level > maxLevel))
                return true;
            if (_armor != null && (_armor.Level < minLevel || _armor.Level > maxLevel))
                return true;
            if (_offhand != null && (_offhand.Level < minLevel || _offhand.Level > maxLevel))
                return true;
            if (_trinket != null && (_trinket.Level < minLevel || _trinket.Level > maxLevel))
                return true;
            return false;
        }

        public bool Contains(EquipmentItem item)
        {
            if (item == null)
                return false;

            return item == _mainHand || item == _offhand || item == _armor || item == _trinket;
        }

        /// <summary>
        /// True when at least one slot holds an item.
        /// </summary>
        public bool GetHasAny()
        {
            return _mainHand != null || _offhand != null || _armor != null || _trinket != null;
        }

        /// <summary>
        /// An item counts as damaged once its Durability is zero or below. These are the same items
        /// that GetStat, GetResist and GetIsSkullReady treat as inactive.
        /// </summary>
        public bool GetHasDamaged()
        {
            if (_mainHand != null && _mainHand.Durability <= 0 == true)
                return true;
            if (_offhand != null && _offhand.Durability <= 0)
                return true;
            if (_armor != null && _armor.Durability <= 0)
                return true;
            if (_trinket != null && _trinket.Durability <= 0)
                return true;
            
            return false;
        }

        /// <summary>
        /// The item must not be null, since IsTwoHanded is read at once. Only the weapon slots are
        /// checked, and the target slot is not chosen here. On failure, errorMsg names the slot to
        /// clear first; on success it is null.
        /// </summary>
        internal bool CanEquipNow(WeaponItem item, out string errorMsg)
        {
            // A two-handed weapon needs both weapon slots empty.
            if (item.IsTwoHanded)
            {
                if (_mainHand != null)
                {
                    errorMsg = "Must unequip main weapon first!";
                    return false;
                }

                if (_offhand != null)
                {
                    errorMsg = "Must unequip offhand weapon first!";
                    return false;
                }
            }
            else
            {
                // A one-handed weapon is refused while any two-handed weapon occupies either slot.
                if (_mainHand != null && _mainHand.IsTwoHanded)
                {
                    errorMsg = "Must unequip main weapon first!";
                    return false;
                }

                if (_offhand != null && _offhand.IsTwoHanded)
                {
                    errorMsg = "Must unequip offhand weapon first!";
                    return false;
                }

                // An offhand-only weapon needs the offhand slot itself to be free, even if the
                // main hand is empty.
                if (item.IsOffhand && _offhand != null)
                {
                    errorMsg = "Must unequip offhand weapon first!";
                    return false;
                }

                //Trying to place either weapon onto main-hand or offhand. However, we already have a full set of weapons in those slots.
                if (_mainHand != null && _offhand != null)
                {
                    errorMsg = "Must unequip a weapon first!";
                    return false;
                }
            }

            errorMsg = null;
            return true;
        }

        /// <summary>
        /// Sums the stat over all equipped items. A negative value always applies, but a positive
        /// one only applies while the item's Durability is above 0. Example: broken armor giving +5
        /// to one stat and -2 to another contributes 0 and -2.
        /// </summary>
        public float GetStat(StatType stat)
        {
            float result = 0;

            if (_mainHand != null )
            {
                float v = _mainHand.Stats.Get(stat);

                if (v < 0 || _mainHand.Durability > 0)
                    result += v;
            }

            if (_offhand != null)
            {
                float v = _offhand.Stats.Get(stat);

                if (v < 0 || _offhand.Durability > 0)
                    result += v;
            }

            if (_armor != null)
            {
                float v = _armor.Stats.Get(stat);

                if (v < 0 || _armor.Durability > 0)
                    result += v;
            }

            if (_trinket != null)
            {
                float v = _trinket.Stats.Get(stat);

                if (v < 0 || _trinket.Durability > 0)
                    result += v;
            }

            return result;
        }

        /// <summary>
        /// Uses the same rule as GetStat: broken items lose their positive resists but keep their
        /// negative ones.
        /// </summary>
        public float GetResist(DamageType damage)
        {
            float result = 0;

            if (_mainHand != null)
            {
                float v = _mainHand.GetResist(damage);

                if (v < 0 || _mainHand.Durability > 0)
                    result += v;
            }

            if (_offhand != null)
            {
                float v = _offhand.GetResist(damage);

                if (v < 0 || _offhand.Durability > 0)
                    result += v;
            }

            if (_armor != null)
            {
                float v = _armor.GetResist(damage);

                if (v < 0 || _armor.Durability > 0)
                    result += v;
            }

            if (_trinket != null)
            {
                float v = _trinket.GetResist(damage);

                if (v < 0 || _trinket.Durability > 0)
                    result += v;
            }

            return result;
        }

        /// <summary>
        /// Every equipped item is detached from its Location, without the ownership check the
        /// setters make. The fields are then cleared directly, so one OnChanged fires instead of
        /// one per slot.
        /// </summary>
        public void RemoveAll()
        {
            // This runs before the fields are nulled, because GetAll reads them lazily and would
            // yield nothing afterwards.
            foreach (var item in GetAll())
                item.Location.Remove();

            _mainHand = null;
            _offhand = null;
            _armor = null;
            _trinket = null;

            OnChanged();
        }

        /// <summary>
        /// Goes through the slot setter, so Location cleanup and the change notification happen as
        /// for any assignment. Returns false for null or an item not equipped here.
        /// </summary>
        public bool Remove(EquipmentItem item)
        {
            if (item == null)
                return false;

            if (item == _mainHand)
                MainHand = null;
            else if (item == _offhand)
                Offhand = null;
            else if (item == _armor)
                Armor = null;
            else if (item == _trinket)
                Trinket = null;

            else return false;

            return true;
        }

        /// <summary>
        /// Yields only occupied slots, in fixed order: main hand, offhand, armor, trinket. The
        /// fields are read while the caller enumerates.
        /// </summary>
        public IEnumerable<EquipmentItem> GetAll()
        {
            if (_mainHand != null)
                yield return _mainHand;

            if (_offhand != null)
                yield return _offhand;

            if (_armor != null)
                yield return _armor;

            if (_trinket != null)
                yield return _trinket;
        }

        /// <summary>
        /// Yields equipped items that pass IsHardcoreDeathOption, in the same slot order as GetAll.
        /// </summary>
        public IEnumerable<EquipmentItem> GetHardcoreDeathOptions()
        {
            if (IsHardcoreDeathOption(_mainHand))
                yield return _mainHand;

            if (IsHardcoreDeathOption(_offhand))
                yield return _offhand;

            if (IsHardcoreDeathOption(_armor))
                yield return _armor;

            if (IsHardcoreDeathOption(_trinket))
                yield return _trinket;
        }

        /// <summary>
        /// Each equipped item and the owning fighter are sent to the session before this object's
        /// own command. All of them share the same tested set.
        /// </summary>
        protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            if (_mainHand != null)
                _mainHand.SendTo(session, tested);

            if (_offhand != null)
                _offhand.SendTo(session, tested);

            if (_armor != null)
                _armor.SendTo(session, tested);

            if (_trinket != null)
                _trinket.SendTo(session, tested);

            Fighter.SendTo(session, tested);
        }

        protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
        }

        /// <summary>
        /// Returns the same command instance every time, after refilling it from the current slots.
        /// </summary>
        protected override ISbNetCommand GetNetCommand()
        {
            if (_command == null)
                _command = new SetFighterEquipmentCommand();

            _command.Set(this);
            return _command;
        }

        /// <summary>
        /// An item qualifies when its (int)Rarity is above 1 or it is not a BasicItem. So a basic
        /// item of rarity 0 or 1 never qualifies, and a null slot never qualifies.
        /// </summary>
        private static bool IsHardcoreDeathOption(PitItem item)
        {
            return item != null && ((int)item.Rarity > 1 || !item.BasicItem);
        }
    }
}
