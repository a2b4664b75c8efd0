/*
 * Tracks where a single item currently sits: with a fighter, a player, a quest reward, the
 * mailbox, or nowhere (NULL). The Set overloads and SetInMailbox all go through Remove first,
 * which detaches the item from its previous owner and raises OnChanged, so at most one owner field
 * is non-null at a time. SaveToDatabase and IsAI are derived from whichever owner is set. For the
 * network, the item and its current owner are sent first, then a reused SetItemLocationCommand
 * carries the item id, location type and owner id.
 */
namespace ThePit.Logic.Items
{
    using System;
    using System.Collections.Generic;

    using ThePit.Logic.Fighters;
    using ThePit.Logic.Network.Commands;
    using ThePit.Logic.Players;
    using ThePit.Logic.Quests;
    using NUtility;
    using NUtility.Shared;

    /// <summary>
    /// Encapsulates location information.
    /// </summary>
    public class ItemLocation : NUtility.Shared.Network.SbNetSendable
    {
        #region Members (8)

        public bool IsAI
        {
            get
            {
                // True when either the holding player or the holding fighter is AI; quest and
                // mailbox locations always give false.
                return _player != null && this._player.IsAI ||
                    _fighter != null && this._fighter.IsAI;
            }
        }

        public bool SaveToDatabase
        {
            get
            {
                // Mailbox items are always persisted, whatever their previous owner was.
                if (this._inMailbox)
                    return true;

                // A player-held item is saved if the player is not AI, or if an AI player's item
                // is listed for sale; an AI player's unlisted item is not saved.
                if (this._player != null)
                    return !this._player.IsAI ||
                        this.Item.Auction.IsForSale;

                if (this._fighter != null)
                    return !this._fighter.IsAI;

                if (this._quest != null)
                    return !this._quest.IsExpired;

                // With no owner (NULL) the item is not persisted.
                return false;
            }
        }

        private ItemLocationType _loc;
        public ItemLocationType Value
        {
            get
            {
                return this._loc;
            }
        }

        private PitFighter _fighter;
        public PitFighter Fighter
        {
            get
            {
                return this._fighter;
            }
        }

        private PitPlayer _player;
        public PitPlayer Player
        {
            get
            {
                return this._player;
            }
        }

        private PitQuest _quest;
        public PitQuest Quest
        {
            get
            {
                return this._quest;
            }
        }

        private bool _inMailbox;
        public bool InMailbox
        {
            get
            {
                return this._inMailbox;
            }
        }

        public readonly PitItem Item;

        private SetItemLocationCommand _command;

        #endregion Fields

        #region Constructors (1)

        public ItemLocation(PitItem item)
        {
            Item = item;
        }

        #endregion Constructors

        #region Methods (5)

        // Public Methods (5) 

        public void Set(PitFighter value)
        {
            // A null fighter throws; setting the same fighter again is a no-op and raises no
            // change.
            if (value == null)
                throw new ArgumentNullException("value");

            if (this._fighter == value)
                return;

            // Remove clears the old owner and raises OnChanged before the new fighter is stored;
            // only the fighter reference is recorded here, not an Equipment entry.
            this.Remove();
            this._loc = ItemLocationType.Fighter;
            this._fighter = value;
        }
        public void Set(PitPlayer value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            if (this._player == value)
                return;

            this.Remove();
            this._loc = ItemLocationType.Player;
            this._player = value;
            // Unlike the fighter case, the player's Items collection is updated to include the
            // item.
            this._player.Items.Add(this.Item);
        }
        public void Set(PitQuest value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            if (this._quest == value)
                return;

            this.Remove();
            this._loc = ItemLocationType.Quest;
            this._quest = value;
            // The quest's reward slot is pointed at this item.
            this._quest.RewardItem = this.Item;
        }
        public void SetInMailbox()
        {
            // A second mailbox call does nothing, so OnChanged does not fire twice.
            if (this._inMailbox)
                return;

            this.Remove();
            this._loc = ItemLocationType.Mailbox;
            this._inMailbox = true;
        }

        public void Remove()
        {
            this._loc = ItemLocationType.NULL;

            // Owners are copied to locals and the fields cleared first, so the location already
            // reads as NULL while the old owners' collections are being updated.
            PitFighter fighter = this._fighter;
            PitPlayer player = this._player;
            PitQuest quest = this._quest;

            this._fighter = null;
            this._player = null;
            this._quest = null;

            this._inMailbox = false;

            // An item held by a fighter must be an EquipmentItem, or this cast throws.
            if (fighter != null)
                fighter.Equipment.Remove((EquipmentItem)this.Item);

            if (player != null)
                player.Items.Remove(this.Item);

            // The reward is cleared only if it still points at this item, so a different reward
            // set on the quest meanwhile is left alone.
            if (quest != null && quest.RewardItem == this.Item)
                quest.RewardItem = null;
                
            // Raised even when nothing was attached, such as a Remove on an already empty
            // location.
            OnChanged();
        }
        #endregion Methods

        #region Network (1)

        // Protected Methods (3) 

        protected override void PreSendTo(NUtility.Shared.Network.ISbServerSession session, HashSet<NUtility.Shared.Network.ISbNetSendable> tested)
        {
            // The item and the current owner go to the session before this object, all sharing the
            // same tested set.
            Item.SendTo(session, tested);

            if (this._fighter != null)
                this._fighter.SendTo(session, tested);

            if (this._player != null)
                this._player.SendTo(session, tested);

            if (this._quest != null)
                this._quest.SendTo(session, tested);
        }
        protected override void PostSendTo(NUtility.Shared.Network.ISbServerSession session, HashSet<NUtility.Shared.Network.ISbNetSendable> tested)
        {
        }
        protected override NUtility.Shared.Network.ISbNetCommand GetNetCommand()
        {
            // A single command per location is reused and refilled from the current fields on
            // every call.
            if (this._command == null)
                this._command = new SetItemLocationCommand(); ;

            this._command.Set(this);
            return this._command;
        }

        #endregion //Network
    }
}
