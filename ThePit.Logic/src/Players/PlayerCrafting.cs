/*
 * Holds a player's crafting materials, skill levels and craft cooldown times, and syncs them to
 * clients as a network sendable. Material and skill values live in the DbObj record; every setter
 * clamps negatives to zero, ignores unchanged values and raises OnChanged otherwise. The two
 * cooldown times are kept in private fields instead. Sending first sends the owning player, then
 * fills a reused SetPlayerCraftingCommand from this object.
 */
namespace ThePit.Logic.Players
{
    using System;
    using System.Collections.Generic;

    using ThePit.Logic.Crafting;
    using ThePit.Logic.Network.Commands;

    public class PlayerCrafting : NUtility.Shared.Network.SbNetSendable, ICraftingObj
    {
        #region Members (7)

        /// <summary>
        /// Every material and skill property below follows this pattern: the getter reads DbObj,
        /// and the setter clamps, compares and only then writes and raises OnChanged.
        /// </summary>
        public int Wood
        {
            get => DbObj.Wood;
            set
            {
                // Setting Wood to -5 stores 0; if Wood was already 0, nothing changes and no
                // OnChanged fires.
                if (value < 0)
                    value = 0;

                if (DbObj.Wood == value)
                    return;

                DbObj.Wood = value;
                OnChanged();
            }
        }
        public int Metal
        {
            get => DbObj.Metal;
            set
            {
                if (value < 0)
                    value = 0;

                // Setting Metal to its current value, say 12 to 12, returns before OnChanged.
                if (DbObj.Metal == value)
                    return;

                DbObj.Metal = value;
                OnChanged();
            }
        }
        public int Leather
        {
            get => DbObj.Leather;
            set
            {
                if (value < 0)
                    value = 0;

                // Subtracting 10 from 4 Leather gives -6, which is stored as 0.
                if (DbObj.Leather == value)
                    return;

                DbObj.Leather = value;
                OnChanged();
            }
        }
        public int Water
        {
            get => DbObj.Water;
            set
            {
                if (value < 0)
                    value = 0;

                if (DbObj.Water == value)
                    return;

                DbObj.Water = value;
                OnChanged();
            }
        }
        public int Stone
        {
            get => DbObj.Stone;
            set
            {
                if (value < 0)
                    value = 0;

                // Stone at 3 set to 7 stores 7 and raises one OnChanged.
                if (DbObj.Stone == value)
                    return;

                DbObj.Stone = value;
                OnChanged();
            }
        }
        public int Parchment
        {
            get => DbObj.Parchment;
            set
            {
                if (value < 0)
                    value = 0;

                if (DbObj.Parchment == value)
                    return;

                DbObj.Parchment = value;
                OnChanged();
            }
        }
        public int Cloth
        {
            get => DbObj.Cloth;
            set
            {
                if (value < 0)
                    value = 0;

                if (DbObj.Cloth == value)
                    return;

                DbObj.Cloth = value;
                OnChanged();
            }
        }
        public int Crystal
        {
            get => DbObj.Crystal;
            set
            {
                if (value < 0)
                    value = 0;

                // Crystal is written to DbObj before OnChanged, so listeners read the new value.
                if (DbObj.Crystal == value)
                    return;

                DbObj.Crystal = value;
                OnChanged();
            }
        }
        public int Fire
        {
            get => DbObj.Fire;
            set
            {
                if (value < 0)
                    value = 0;

                if (DbObj.Fire == value)
                    return;

                DbObj.Fire = value;
                OnChanged();
            }
        }
        public int Ice
        {
            get => DbObj.Ice;
            set
            {
                if (value < 0)
                    value = 0;

                if (DbObj.Ice == value)
                    return;

                DbObj.Ice = value;
                OnChanged();
            }
        }
        public int Voltic
        {
            get => DbObj.Voltic;
            set
            {
                if (value < 0)
                    value = 0;

                // A negative result is stored as 0 like the other materials, so Voltic cannot go
                // below zero.
                if (DbObj.Voltic == value)
                    return;

                DbObj.Voltic = value;
                OnChanged();
            }
        }
        public int Ichor
        {
            get => DbObj.Ichor;
            set
            {
                if (value < 0)
                    value = 0;

                if (DbObj.Ichor == value)
                    return;

                DbObj.Ichor = value;
                OnChanged();
            }
        }
        public int Blood
        {
            get => DbObj.Blood;
            set
            {
                if (value < 0)
                    value = 0;

                // Blood at 0 set to -1 is clamped to 0, equal to the stored value, so no change is
                // raised.
                if (DbObj.Blood == value)
                    return;

                DbObj.Blood = value;
                OnChanged();
            }
        }
        public int Spirit
        {
            get => DbObj.Spirit;
            set
            {
                if (value < 0)
                    value = 0;

                if (DbObj.Spirit == value)
                    return;

                DbObj.Spirit = value;
                OnChanged();
            }
        }
        public int Skull
        {
            get => DbObj.Skull;
            set
            {
                if (value < 0)
                    value = 0;

                if (DbObj.Skull == value)
                    return;

                DbObj.Skull = value;
                OnChanged();
            }
        }
        /// <summary>
        /// The skill values from here on use the same clamp and change check as the materials.
        /// </summary>
        public int Tailoring
        {
            get => DbObj.Tailoring;
            set
            {
                if (value < 0)
                    value = 0;

                if (DbObj.Tailoring == value)
                    return;

                DbObj.Tailoring = value;
                OnChanged();
            }
        }
        public int Armorcraft
        {
            get => DbObj.Armorcraft;
            set
            {
                if (value < 0)
                    value = 0;

                // Armorcraft at 20 set to 25 stores 25 and raises OnChanged; set to -2 it stores
                // 0.
                if (DbObj.Armorcraft == value)
                    return;

                DbObj.Armorcraft = value;
                OnChanged();
            }
        }
        public int Weaponcraft
        {
            get => DbObj.Weaponcraft;
            set
            {
                if (value < 0)
                    value = 0;

                if (DbObj.Weaponcraft == value)
                    return;

                DbObj.Weaponcraft = value;
                OnChanged();
            }
        }
        public int Spellcraft
        {
            get => DbObj.Spellcraft;
            set
            {
                if (value < 0)
                    value = 0;

                // A Spellcraft update to an equal value, say 9 to 9, raises nothing.
                if (DbObj.Spellcraft == value)
                    return;

                DbObj.Spellcraft = value;
                OnChanged();
            }
        }
        public int Leathercraft
        {
            get => DbObj.Leathercraft;
            set
            {
                if (value < 0)
                    value = 0;

                if (DbObj.Leathercraft == value)
                    return;

                DbObj.Leathercraft = value;
                OnChanged();
            }
        }
        public int Metalcraft
        {
            get => DbObj.Metalcraft;
            set
            {
                if (value < 0)
                    value = 0;

                if (DbObj.Metalcraft == value)
                    return;

                DbObj.Metalcraft = value;
                OnChanged();
            }
        }
        public int Woodcraft
        {
            get => DbObj.Woodcraft;
            set
            {
                if (value < 0)
                    value = 0;

                if (DbObj.Woodcraft == value)
                    return;

                DbObj.Woodcraft = value;
                OnChanged();
            }
        }
        public int Alchemy
        {
            get => DbObj.Alchemy;
            set
            {
                if (value < 0)
                    value = 0;

                // Alchemy set from 1 to -100 is stored as 0.
                if (DbObj.Alchemy == value)
                    return;

                DbObj.Alchemy = value;
                OnChanged();
            }
        }
        public int Masonry
        {
            get => DbObj.Masonry;
            set
            {
                if (value < 0)
                    value = 0;

                if (DbObj.Masonry == value)
                    return;

                DbObj.Masonry = value;
                OnChanged();
            }
        }
        public int Enchanting
        {
            get => DbObj.Enchanting;
            set
            {
                if (value < 0)
                    value = 0;

                if (DbObj.Enchanting == value)
                    return;

                DbObj.Enchanting = value;
                OnChanged();
            }
        }
        public int Engineering
        {
            get => DbObj.Engineering;
            set
            {
                if (value < 0)
                    value = 0;

                // Engineering is written straight into DbObj; no other copy of the value is kept.
                if (DbObj.Engineering == value)
                    return;

                DbObj.Engineering = value;
                OnChanged();
            }
        }
        public int Inscription
        {
            get => DbObj.Inscription;
            set
            {
                if (value < 0)
                    value = 0;

                if (DbObj.Inscription == value)
                    return;

                DbObj.Inscription = value;
                OnChanged();
            }
        }
        public int Fletching
        {
            get => DbObj.Fletching;
            set
            {
                if (value < 0)
                    value = 0;

                // Fletching follows the same clamp-to-zero and change-check rules as every other
                // skill.
                if (DbObj.Fletching == value)
                    return;

                DbObj.Fletching = value;
                OnChanged();
            }
        }
        /// <summary>
        /// Cooldown times are not clamped; any different DateTime, earlier or later, is stored and
        /// raises OnChanged.
        /// </summary>
        public DateTime NextMasterworkCraftTimeUtc
        {
            get { return this._nextMasterworkCraftTimeUtc; }
            set
            {
                if (this._nextMasterworkCraftTimeUtc == value)
                    return;

                this._nextMasterworkCraftTimeUtc = value;
                this.OnChanged();
            }
        }
        public DateTime NextCraftTimeUtc
        {
            get { return this._nextCraftTimeUtc; }
            set
            {
                if (this._nextCraftTimeUtc == value)
                    return;

                this._nextCraftTimeUtc = value;
                this.OnChanged();
            }
        }

        #endregion Fields

        public readonly PitPlayer Player;

        /// <summary>
        /// Public and reassignable: every material and skill getter reads this record, and
        /// assigning a new record raises no OnChanged by itself.
        /// </summary>
        public DbCraftingObj DbObj = new DbCraftingObj(1);

        /// <summary>
        /// Backing fields for the two cooldown properties, kept outside DbObj.
        /// </summary>
        private DateTime _nextMasterworkCraftTimeUtc;
        private DateTime _nextCraftTimeUtc;

        private SetPlayerCraftingCommand _command;

        #region Constructors (1)

        public PlayerCrafting(PitPlayer player)
        {
            this.Player = player;
        }

        #endregion Constructors

        #region Methods (3)

        // Protected Methods (3) 

        protected override void PreSendTo(NUtility.Shared.Network.ISbServerSession session, HashSet<NUtility.Shared.Network.ISbNetSendable> tested)
        {
            // The owning player is sent to the session before this object, sharing the tested set.
            this.Player.SendTo(session, tested);
        }
        protected override void PostSendTo(NUtility.Shared.Network.ISbServerSession session, HashSet<NUtility.Shared.Network.ISbNetSendable> tested)
        {

        }
        protected override NUtility.Shared.Network.ISbNetCommand GetNetCommand()
        {
            // One command is created lazily and refilled with the current values on every call.
            if (this._command == null)
                this._command = new SetPlayerCraftingCommand();

            this._command.Set(this);
            return this._command;
        }

        #endregion Methods
    }
}
