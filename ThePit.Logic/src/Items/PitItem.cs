/*
 * Models a game item and the state every item kind shares: rarity, level, durability and several
 * flags. Setters skip equal values and otherwise call OnChanged, which drops the cached silver
 * value and related recipes before notifying the base class. Each item owns an ItemLocation and an
 * ItemAuction built in the constructor, and network sends push both after the item; EquipmentItem
 * adds its stats the same way. EquipmentItem derives stats and resists from EquipmentStats and its
 * enchant. ConsumableItem maps a ConsumableType to a category, target and descriptions, and keeps
 * treasure maps registered on their dungeon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NUtility.Shared;
using NUtility.Shared.Network;
using ThePit.Logic.Crafting;
using ThePit.Logic.Events;
using ThePit.Logic.Fighters;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Players;

namespace ThePit.Logic.Items
{
    public abstract class PitItem : PitObject
    {
        public abstract PitItemType ItemType { get; }
        /// <summary>
        /// Built in the constructor and never replaced. CanRepair, IsAI, SaveToDatabase and the see
        /// checks all read the item's owner from it.
        /// </summary>
        public readonly ItemLocation Location;
        /// <summary>
        /// Built in the constructor alongside Location; IsForSale reads its DbObj flag.
        /// </summary>
        public readonly ItemAuction Auction;

        public bool RecentAuction;
        public abstract ItemCategory Category { get; }
        public string IconUrl { get { return ArmoryUrlHelper.GetIconUrl(this); } }
        public abstract string IconFileName { get; }
        public abstract bool IsEquipment { get; }
        public abstract bool IsConsumable { get; }
        public abstract int TypeSortValue { get; }
        public abstract string GetLogDescription();
        public abstract string GetStoryDescription();
        public abstract bool CanFighterUse(FighterType fighter);
        public bool IsForSale { get { return Auction.DbObj.IsForSale; } }
        /// <summary>
        /// Looked up once through ItemRecipe.GetRelatedRecipe and kept until OnChanged clears the
        /// field, so any property change forces a fresh lookup on the next read.
        /// </summary>
        public ItemRecipe[] RelatedRecipes
        {
            get
            {
                if (_relatedRecipes != null) {
                    return _relatedRecipes;
                }
                _relatedRecipes = ItemRecipe.GetRelatedRecipe(this).ToArray();
                return _relatedRecipes;
            }
        }

        /// <summary>
        /// Like the other setters here, an equal value returns early, so OnChanged and the cache
        /// resets it triggers only run on a real change.
        /// </summary>
        public RarityType Rarity
        {
            get { return _rarity; }
            set
            {
                if (_rarity == value) {
                    return;
                }
                _rarity = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Starts at 100 from the field initializer. CanRepair and GetRepairDurabilityCost treat
        /// 100 or more as fully intact.
        /// </summary>
        public byte Durability
        {
            get { return _durability; }
            set
            {
                if (_durability == value) {
                    return;
                }
                _durability = value;
                OnChanged();
            }
        }

        public byte Level {
            get { return _level; }
            set {
                if (_level == value) {
                    return;
                }
                _level = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Computed lazily by SilverCost.GetItemValue. The int.MinValue sentinel marks an empty
        /// cache, and OnChanged puts the sentinel back.
        /// </summary>
        public int Value
        {
            get
            {
                if (_value == int.MinValue) {
                    _value = SilverCost.GetItemValue(this);
                }
                return _value;
            }
        }

        /// <summary>
        /// Unlike Value, this and UnbindCost are recomputed on every read.
        /// </summary>
        public int ScrapValue
        {
            get { return SilverCost.GetItemScrapValue(this); }
        }

        public int UnbindCost
        {
            get { return SilverCost.GetUnbindCost(this); }
        }

        /// <summary>
        /// True only when durability is below 100, the type is neither NULL nor Consumable, and the
        /// item sits with a player or a fighter.
        /// </summary>
        public bool CanRepair
        {
            get {
                if (_durability >= 100) {
                    return false;
                }
                switch (ItemType) {
                    case PitItemType.NULL:
                    case PitItemType.Consumable:
                        return false;
                }
                return (Location.Player != null || Location.Fighter != null);
            }
        }

        /// <summary>
        /// A fully intact item reports int.MaxValue as its cost and 0 points, so callers comparing
        /// the cost against silver will never afford it.
        /// </summary>
        public void GetRepairDurabilityCost(out int totalCost, out int totalDurabilityRepaired)
        {
            if (_durability >= 100) {
                totalCost = int.MaxValue;
                totalDurabilityRepaired = 0;
                return;
            }
            // Example: durability 60, Value 1200, level 10, rarity R3 (mod 22). This repairs 40
            // points, perPoint is 1200 / 32 = 37 after truncation, and the cost is 40 * 37 / 100 =
            // 14.
            totalDurabilityRepaired = 100 - _durability;
            // The divisor is at least 20 because every mod is 20 or more and level is a byte, so
            // it cannot be zero. A rarity outside R1–R6 throws here.
            var perPoint = Value / (_level + GetRepairCostFormulaMod(_rarity));
            totalCost = (totalDurabilityRepaired * perPoint) / 100;
            // Each repair costs at least 10, even when the formula truncates to less.
            if (totalCost < 10) {
                totalCost = 10;
            }
        }
		
        /// <summary>
        /// A larger return shrinks the per-point cost, so R1 and R2 pay the least relative to
        /// Value. Any other rarity throws EnumValueException.
        /// </summary>
        private static int GetRepairCostFormulaMod(RarityType rarity)
        {
            switch (rarity) {
                case RarityType.R1: return 24;
                case RarityType.R2: return 24;
                case RarityType.R3: return 22;
                case RarityType.R4: return 22;
                case RarityType.R5: return 20;
                case RarityType.R6: return 20;
            }
            throw new EnumValueException();
        }

        public bool IsAI
        {
            get { return Location.IsAI; }
        }

        public bool SaveToDatabase
        {
            get { return Location.SaveToDatabase; }
        }

        public bool NoDrop
        {
            get { return _noDrop; }
            set
            {
                if (_noDrop == value) {
                    return;
                }
                _noDrop = value;
                OnChanged();
            }
        }

        public bool IsMasterwork
        {
            get { return _isMasterwork; }
            set
            {
                if (_isMasterwork == value) {
                    return;
                }
                _isMasterwork = value;
                OnChanged();
            }
        }

        public bool BasicItem
        {
            get { return _basicItem; }
            set
            {
                if (_basicItem == value) {
                    return;
                }
                _basicItem = value;
                OnChanged();
            }
        }

        public string CrafterStamp
        {
            get { return _crafterStamp; }
            set
            {
                // Null is stored as an empty string, so the field and the comparison below never
                // see null.
                if (value == null) {
                    value = string.Empty;
                }
                if (_crafterStamp == value) {
                    return;
                }
                _crafterStamp = value;
                OnChanged();
            }
        }

        private int _value = int.MinValue;
        private byte _durability = 100;
        private string _crafterStamp = string.Empty;

        private RarityType _rarity;
        private byte _level;
        private bool _noDrop;
        private bool _basicItem;
        private bool _isMasterwork;

        private ItemRecipe[] _relatedRecipes;

        /// <summary>
        /// Location and Auction receive this item as their owner before any subclass constructor
        /// runs.
        /// </summary>
        protected PitItem()
        {
            Location = new ItemLocation(this);
            Auction = new ItemAuction(this);
        }

        #region See Private

        /// <summary>
        /// Only a consumable held directly by that player counts; items held by the player's
        /// fighters do not.
        /// </summary>
        public bool CanSeeConsumeItem(PitPlayer player)
        {
            if (player == null)
            {
                return false;
            }
            if (!IsConsumable)
            {
                return false;
            }
            return (Location.Player == player);
        }

        /// <summary>
        /// The player sees the item if they hold it directly or if the fighter holding it belongs
        /// to them.
        /// </summary>
        public bool CanSeeScrapItem(PitPlayer player)
        {
            if (player == null)
            {
                return false;
            }
            if (Location.Player == player)
            {
                return true;
            }
            if (Location.Fighter != null && 
                Location.Fighter.Player == player)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region Stats

        /// <summary>
        /// These base versions report no stats, resists, bonuses or display text; subclasses
        /// override the ones they support.
        /// </summary>
        public virtual float GetStat(StatType stat)
        {
            return 0;
        }

        public virtual float GetResist(DamageType damage)
        {
            return 0;
        }

        public virtual void GetResistStat(out StatType stat, out float value)
        {
            stat = StatType.NULL;
            value = 0;
        }

        public virtual string GetCategoryDescription()
        {
            return Category.GetName();
        }

        public virtual bool HasStatBonus(StatType stat)
        {
            return false;
        }

        public virtual void GetDisplayInfo(out string damageInfo, out string specialInfo, out string speedInfo, out string dpsInfo)
        {
            damageInfo = null;
            specialInfo = null;
            speedInfo = null;
            dpsInfo = null;
        }

        #endregion

        #region Network

        /// <summary>
        /// Built and Set once on the first call, then returned unchanged.
        /// ConsumableItem.GetNetCommand, by contrast, calls Set on every call.
        /// </summary>
        public ISbNetCommand GetPinItemCommand()
        {
            if (_pinCommand != null)
            {
                return _pinCommand;
            }
            _pinCommand = new PinItemCommand();
            _pinCommand.Set(this);
            return _pinCommand;
        }

        public ISbNetCommand GetRecentAuctionItemCommand()
        {
            if (_recentAuctionCommand != null)
            {
                return _recentAuctionCommand;
            }
            _recentAuctionCommand = new RecentAuctionItemCommand();
            _recentAuctionCommand.Set(this);
            return _recentAuctionCommand;
        }

        private PinItemCommand _pinCommand;
        private RecentAuctionItemCommand _recentAuctionCommand;

        protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
        }

        /// <summary>
        /// After the item itself, pushes Location and then Auction to the same session, passing the
        /// same tested set.
        /// </summary>
        protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            Location.SendTo(session, tested);
            Auction.SendTo(session, tested);
        }

        #endregion

        #region Change Events

        /// <summary>
        /// Clears both lazy caches so the next read of Value or RelatedRecipes recomputes them.
        /// </summary>
        protected override void OnChanged()
        {
            _relatedRecipes = null;
            _value = int.MinValue;
            base.OnChanged();
        }

        #endregion
    }

    public abstract class EquipmentItem : PitItem
    {
        public override bool IsEquipment { get { return true; } }
        public override bool IsConsumable { get { return false; } }

        public abstract bool CanGoInSlot(EquipmentSlot slot);

        /// <summary>
        /// Created with this item as owner. HasStatBonus and GetStat read non-resist stats from it,
        /// and PostSendTo sends it.
        /// </summary>
        public readonly EquipmentStats Stats;

        protected EquipmentItem()
        {
            Stats = new EquipmentStats(this);
        }

        #region Enchantments

        /// <summary>
        /// This setter has no equality check, so every assignment calls OnChanged and clears the
        /// caches, even when the value is the same.
        /// </summary>
        public EnchantType Enchant
        {
            get { return _enchant; }
            set
            {
                _enchant = value;
                OnChanged();
            }
        }

        private EnchantType _enchant;

        #endregion

        #region Stats

        /// <summary>
        /// A non-resist stat is a bonus when its value is above zero; a resist stat is a bonus only
        /// when the enchant matches it.
        /// </summary>
        public override bool HasStatBonus(StatType stat)
        {
            if (!stat.IsResist())
            {
                return (Stats.Get(stat) > 0);
            }
            return (_enchant.IsMatch(stat));
        }

        /// <summary>
        /// Resist stats are routed to GetResist for the stat's damage type, which returns 0 unless
        /// a subclass overrides it.
        /// </summary>
        public override float GetStat(StatType stat)
        {
            if (!stat.IsResist())
            {
                return Stats.Get(stat);
            }
            return GetResist(stat.GetDamage());
        }

        /// <summary>
        /// A NULL enchant reports no resist stat. Otherwise it reports the enchant's resist stat
        /// with the value GetResist gives for that stat's damage type.
        /// </summary>
        public override void GetResistStat(out StatType stat, out float value)
        {
            if (_enchant == EnchantType.NULL)
            {
                stat = StatType.NULL;
                value = 0;
            }
            else
            {
                stat = _enchant.GetResist();
                value = GetResist(stat.GetDamage());
            }
        }

        #endregion

        #region Fighter Type

        public abstract IEnumerable<FighterType> GetRequiredFighterType();

        public string GetRequiredFightersText()
        {
            return GetRequiredFightersText(GetRequiredFighterType());
        }
        /// <summary>
        /// Example: types A and B give " - A - B - ". An empty sequence gives an empty string and
        /// null gives null. Names always use the Human race form. The pooled builder is recycled in
        /// finally, after ToString has taken the result.
        /// </summary>
        public string GetRequiredFightersText(IEnumerable<FighterType> types)
        {
            if (types == null)
            {
                return null;
            }
            var sb = StringBuilderPool.Pop(256);
            try {
                foreach (var type in types)
                {
                    sb.Append(" - ");
                    sb.Append(type.GetName(RaceType.Human));
                }
                if (sb.Length > 0)
                {
                    sb.Append(" - ");
                }
                return sb.ToString();
            } finally {
                StringBuilderPool.Recycle(sb);
            }
        }

        #endregion

        #region Network

        /// <summary>
        /// Base runs first, so Location and Auction reach the session before Stats.
        /// </summary>
        protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            base.PostSendTo(session, tested);
            Stats.SendTo(session, tested);
        }

        #endregion
    }

    public class ConsumableItem : PitItem
    {
		/// <summary>
		/// CountMeta flag values that GetSpecialInfo reads for transmute types. For XP potions and
		/// crafting items, CountMeta is instead an amount.
		/// </summary>
		public const int COUNT_FLAG_XMUTE_ITEM_PET = 90;
        public const int COUNT_FLAG_XMUTE_FIGHTER_HARDCORE = 110;
        public const int COUNT_FLAG_XMUTE_FIGHTER_NONHARDCORE = 111;
        
        public override PitItemType ItemType { get { return PitItemType.Consumable; } }
        public override ItemCategory Category { get { return _category; }}
        public override bool IsEquipment { get { return false; } }
        public override bool IsConsumable  { get { return true; } }

        /// <summary>
        /// Derived from the category. Chests, maps and any unlisted category fall back to Self.
        /// </summary>
        public ConsumableTarget Target
        {
            get
            {
                switch (_category)
                {
                    case ItemCategory.XpPotion: return ConsumableTarget.Fighter;
                    case ItemCategory.TreasureChest:
                    case ItemCategory.TreasureMap:
                        return ConsumableTarget.Self;
                    case ItemCategory.TransmuteItem:
                    case ItemCategory.RepairKit:
                        return ConsumableTarget.Item;
                    case ItemCategory.TransmuteFighter:
                        return ConsumableTarget.Fighter;
                }
                return ConsumableTarget.Self;
            }
        }

        public override string IconFileName
        {
            get
            {
                return _type.GetIconFileName(_petMeta, _raceMeta, _craftingMeta);
            }
        }

        public override int TypeSortValue { get { return (int)_type; } }

        #region Consumable Type

        /// <summary>
        /// Setting Type also recomputes _category, so Category and Target follow the type; this is
        /// the only place _category is assigned.
        /// </summary>
        public ConsumableType Type
        {
            get { return _type; }
            set
            {
                if (_type == value)
                {
                    return;
                }
                _type = value;
                _category = _type.GetItemCategory();
                OnChanged();
            }
        }

        private ConsumableType _type;
        private ItemCategory _category;

        #endregion

        #region Meta

        public RaceType RaceMeta
        {
            get { return _raceMeta; }
            set
            {
                if (_raceMeta == value)
                {
                    return;
                }
                _raceMeta = value;
                OnChanged();
            }
        }
        private RaceType _raceMeta;

        public PetType PetMeta
        {
            get { return _petMeta; }
            set
            {
                if (_petMeta == value)
                {
                    return;
                }
                _petMeta = value;
                OnChanged();
            }
        }
        private PetType _petMeta;

        public CraftingMaterial CraftingMeta
        {
            get { return _craftingMeta; }
            set
            {
                if (_craftingMeta == value)
                {
                    return;
                }
                _craftingMeta = value;
                OnChanged();
            }
        }
        private CraftingMaterial _craftingMeta;

        /// <summary>
        /// Holds the XP amount for potions, the stack count for crafting items, or one of the
        /// COUNT_FLAG values for transmutes.
        /// </summary>
        public int CountMeta
        {
            get { return _countMeta; }
            set
            {
                if (_countMeta == value)
                {
                    return;
                }
                _countMeta = value;
                OnChanged();
            }
        }
        private int _countMeta;

        /// <summary>
        /// For treasure maps, a new dungeon moves this item from the old dungeon's
        /// AllTreasureHuntMaps to the new one's. Other types only store the reference. The check
        /// uses _type as it is at the moment of assignment.
        /// </summary>
        public Dungeons.PitDungeon TreasureHuntDungeon {
            get { return _treasureHuntDungeon; }
            set {
                if (_treasureHuntDungeon == value) {
                    return;
                }
                var oldValue = _treasureHuntDungeon;
                _treasureHuntDungeon = value;
                switch (_type)
                {
                    case ConsumableType.TreasureMap:
                        if (oldValue != null) {
                            oldValue.AllTreasureHuntMaps.Remove(this);
                        }
                        if (_treasureHuntDungeon != null)
                        {
                            _treasureHuntDungeon.AllTreasureHuntMaps.Add(this);
                        }
                        break;
                }
                OnChanged();
            }
        }
        private Dungeons.PitDungeon _treasureHuntDungeon;

        #endregion

        #region Easy

        /// <summary>
        /// Example: level 5, rarity R2 and durability 100 give "&lt;Name&gt; - Lvl 5 (R2)
        /// Consumable - 100%".
        /// </summary>
        public override string GetLogDescription()
        {
            return Name + " - Lvl " + Level + " (" + Rarity + ") Consumable - " + Durability + "%";
        }

        public override string GetStoryDescription()
        {
            switch (_type)
            {
                case ConsumableType.XpPotion:
                    return "An XP potion of " + Rarity.GetItemName() + " quality";
                case ConsumableType.TreasureChest:
                    return "A treasure chest of " + Rarity.GetItemName() + " quality";
                case ConsumableType.TreasureMap:
                    return "A treasure map of " + Rarity.GetItemName() + " quality";
                case ConsumableType.RepairKit:
                    return "An item repair kit of " + Rarity.GetItemName() + " quality";
                case ConsumableType.GateKey:
                    return "A '" + Name + "' gate key";
                case ConsumableType.TransmuteItem:
                case ConsumableType.TransmuteFighter:
                    return "A potion of '" + Name + "'";
                case ConsumableType.Crafting:
                    return _countMeta + " " + _craftingMeta.GetName(_countMeta);
            }
            // Types not listed above throw here, whereas GetSpecialInfo returns "NULL" for them.
            throw new EnumValueException();
        }

        /// <summary>
        /// The fighter argument is not used. The result is true when Target is Fighter, that is,
        /// for XP potions and fighter transmutes.
        /// </summary>
        public override bool CanFighterUse(FighterType fighter)
        {
            return Target == ConsumableTarget.Fighter;
        }

        #endregion

        #region Stats

        /// <summary>
        /// Consumables only fill the special line; the damage, speed and DPS lines stay null.
        /// </summary>
        public override void GetDisplayInfo(out string damageInfo, out string specialInfo, out string speedInfo, out string dpsInfo)
        {
            damageInfo = null;
            speedInfo = null;
            dpsInfo = null;
            specialInfo = GetSpecialInfo();
        }

        private string GetSpecialInfo()
        {
            switch (_type)
            {
                case ConsumableType.XpPotion:
                    // "#,0" adds the current culture's group separators, so 12500 prints as
                    // "12,500" under an English culture.
                    return "Gives " + _countMeta.ToString("#,0") + " XP to a fighter!";
                case ConsumableType.TreasureChest:
                    return "Contains a treasure!";
                case ConsumableType.TreasureMap:
                    return "Reveals a secret!";
                case ConsumableType.RepairKit:
                    return GetRepairKitDescription(Rarity);
                case ConsumableType.GateKey:
                    return "Grants access to a locked area!";
                case ConsumableType.TransmuteItem:
                    switch (_countMeta)
                    {
                        case COUNT_FLAG_XMUTE_ITEM_PET:
                            return "Change any trinket into a pet!";
                        default:
                            return "Change an item!";
                    }
                case ConsumableType.TransmuteFighter:
                    switch (_countMeta)
                    {
                        case COUNT_FLAG_XMUTE_FIGHTER_HARDCORE:
                            return "Change a fighter to HARDCORE!";
                        case COUNT_FLAG_XMUTE_FIGHTER_NONHARDCORE:
                            return "Remove HARDCORE from any fighter!";
                        default:
                            return "Change any fighter's race!";
                    }
                case ConsumableType.Crafting:
                    return "Adds " + _countMeta + " " + _craftingMeta.GetName(_countMeta) + " to your supplies!";
            }
            return "NULL";
        }

        /// <summary>
        /// Durability points restored per rarity. For example, an R4 kit restores 20, and its
        /// description reads "Repairs +20% Item Durability". Any other rarity throws.
        /// </summary>
        public static int GetRepairKitDurabilityRecovery(RarityType rarity)
        {
            switch (rarity)
            {
                case RarityType.R1: return 3;
                case RarityType.R2: return 5;
                case RarityType.R3: return 10;
                case RarityType.R4: return 20;
                case RarityType.R5: return 50;
                case RarityType.R6: return 100;
            }
            throw new EnumValueException();
        }

        private static string GetRepairKitDescription(RarityType rarity)
        {
            return "Repairs +" + GetRepairKitDurabilityRecovery(rarity) + "% Item Durability";
        }

        #endregion

        #region Network

        /// <summary>
        /// Sends the linked treasure-hunt dungeon, when there is one, to the same session with the
        /// same tested set.
        /// </summary>
        protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
        {
            base.PreSendTo(session, tested);
            if (_treasureHuntDungeon != null)
            {
                _treasureHuntDungeon.SendTo(session, tested);
            }
        }

        private CreateConsumableItemCommand _command;
        /// <summary>
        /// One command object is kept per item, but Set runs on every call, so the command reflects
        /// the item's current state.
        /// </summary>
        protected override ISbNetCommand GetNetCommand()
        {
            if (_command == null)
            {
                _command = new CreateConsumableItemCommand();
            }
            _command.Set(this);
            return _command;
        }

        #endregion
    }
}
