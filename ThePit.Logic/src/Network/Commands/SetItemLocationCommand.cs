/*
 * Network command that mirrors an ItemLocation to a client: the item id, the location type, and
 * for player, fighter and quest locations the owner's id. Set fills it from a server-side
 * location, Serialize and Deserialize move it as 5 or 9 bytes, and Execute applies it to the
 * client's item, creating placeholder owners when the id is not yet known.
 */
namespace ThePit.Logic.Network.Commands
{
    using System.Collections.Generic;

    using ThePit.Logic.Client;
    using ThePit.Logic.Fighters;
    using ThePit.Logic.Items;
    using ThePit.Logic.Players;
    using ThePit.Logic.Quests;

    using NUtility;
    using NUtility.Shared;
    using NUtility.Shared.Network;

    public class SetItemLocationCommand : ServerCommand
    {
        #region Members (3)

        // Public Fields (3) 

        public int ItemId;

        public ItemLocationType Value;

        public int LocId;

        #endregion Fields

        #region Properties (2)

        // Public Properties (2) 

        public override byte TypeIdentityByte
        {
            get
            {
                return (byte)'8';
            }
        }

        // protected Properties (1) 

        protected override int GetCacheBufferSize()
        {
            // The largest case: 4 bytes item id, 1 byte type, 4 bytes owner id.
            return 9;
        }
        #endregion Properties

        #region Methods (4)

        // Public Methods (4) 

        public void Set(ItemLocation value)
        {
            this.Cache = null;

            ItemId = value.Item.Id;
            Value = value.Value;
            switch (Value)
            {
                default:
                    // Locations without an owner id (NULL, Mailbox and any other value) get
                    // int.MinValue as LocId.
                    LocId = int.MinValue;
                    return;

                case ItemLocationType.Player:
                    LocId = value.Player.Id;
                    return;
                case ItemLocationType.Fighter:
                    LocId = value.Fighter.Id;
                    return;
                case ItemLocationType.Quest:
                    LocId = value.Quest.Id;
                    return;
            }
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(this.ItemId);
            data.Write((byte)this.Value);
            switch (Value)
            {
                // For ownerless types only the 5-byte header is written, so no LocId is read back
                // for them.
                default: return;
                case ItemLocationType.Player:
                case ItemLocationType.Fighter:
                case ItemLocationType.Quest:

                    data.Write(this.LocId);
                    return;
            }
        }
        public override void Deserialize(IBinaryBuffer data)
        {
            this.ItemId = data.GetInt();
            this.Value = (ItemLocationType)data.GetByte();
            switch (Value)
            {
                default:
                    // Matches Set's marker value for ownerless types, so both sides hold
                    // int.MinValue.
                    LocId = int.MinValue;
                    return;

                case ItemLocationType.Player:
                case ItemLocationType.Fighter:
                case ItemLocationType.Quest:
                    LocId = data.GetInt();
                    break;
            }
        }
        public override void Execute(IPitClient client)
        {
            PitItem item = client.Items.Get(this.ItemId);
            // Updates for items the client does not hold are ignored.
            if (item == null)
            {
                return;
            }

            ItemLocation loc = item.Location;
            switch (Value)
            {
                default:
                    // A type byte outside the handled values throws instead of leaving the
                    // location unchanged.
                    throw new EnumValueException();

                case ItemLocationType.NULL:
                    loc.Remove();
                    return;

                case ItemLocationType.Mailbox:
                    loc.SetInMailbox();
                    return;

                case ItemLocationType.Player:
                    PitPlayer player = client.Players.Get(this.LocId);
                    // An unknown player id gets a non-AI placeholder player with that id, added to
                    // the client so later updates find it.
                    if (player == null)
                    {
                        player = new PitPlayer(false);
                        player.Id = this.LocId;
                        client.Players.Add(player);
                    }

                    // This also adds the item to the player's Items collection, via
                    // ItemLocation.Set.
                    loc.Set(player);
                    return;

                case ItemLocationType.Quest:
                    PitQuest quest = client.Quests.Get(this.LocId);
                    if (quest == null)
                    {
                        // Unknown quests likewise get a bare placeholder with the received id.
                        quest = new PitQuest();
                        quest.Id = this.LocId;
                        client.Quests.Add(quest);
                    }

                    loc.Set(quest);
                    return;

                case ItemLocationType.Fighter:
                    PitFighter fighter = client.Fighters.Get(this.LocId);
                    if (fighter == null)
                    {
                        // Same placeholder pattern for fighters, created with false as for
                        // players.
                        fighter = new PitFighter(false);
                        fighter.Id = this.LocId;
                        client.Fighters.Add(fighter);
                    }
                    loc.Set(fighter);
                    return;
            }
        }
        #endregion Methods
    }
}
