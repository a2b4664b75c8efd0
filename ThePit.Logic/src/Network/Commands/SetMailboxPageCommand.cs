/*
 * Server command, type byte 22, that delivers one page of mail items. Serialize writes the page
 * number, a one-byte count and each item. Execute links every item to the client's player and item
 * objects and carries over any body the mailbox already holds. It then hands the page to the
 * mailbox.
 */
using System.Linq;
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
namespace ThePit.Logic.Network.Commands
{
    public class SetMailboxPageCommand : ServerCommand
    {
        public byte Page;
        public MailItem[] Values;
        public override byte TypeIdentityByte { get { return 22; } }
        
        protected override int GetCacheBufferSize() 
        {
            // 1 byte for the page number, 1 for the count, plus each MailItem's own
            // SerializedByteCount.
            return 2 + this.Values.Sum((MailItem value) =>
            {
                return value.SerializedByteCount;
            });
        }
        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(this.Page);
            // The count is a single byte, so a page round-trips only with up to 255 items.
            data.Write((byte)this.Values.Length);
            MailItem[] values = this.Values;
            for (int i = 0; i < values.Length; i++)
            {
                MailItem mailItem = values[i];
                mailItem.Serialize(data);
            }
        }
        public override void Deserialize(IBinaryBuffer data)
        {
            this.Page = data.GetByte();
            this.Values = new MailItem[data.GetByte()];
            for (int i = 0; i < this.Values.Length; i++)
            {
                this.Values[i] = new MailItem(data);
            }
        }
        public override void Execute(IPitClient client)
        {
            var player = client.MyPlayer;
            var clientMailbox = player.ClientMailbox;
            MailItem[] values = this.Values;
            for (int i = 0; i < values.Length; i++)
            {
                MailItem mailItem = values[i];
                PitPlayer sender = client.Players.Get(mailItem.SenderId);
                // A sender or item the client does not know is recorded as int.MinValue, the id
                // these commands use for none, and SetSender then receives null.
                if (sender == null)
                {
                    mailItem.SenderId = int.MinValue;
                }
                mailItem.SetSender(sender);
                PitItem pitItem = client.Items.Get(mailItem.ItemId);
                if (pitItem == null)
                {
                    mailItem.ItemId = int.MinValue;
                }
                else
                {
                    // A known attached item has its location switched to the mailbox before it is
                    // attached.
                    pitItem.Location.SetInMailbox();
                }
                mailItem.SetAttachedItem(pitItem);
                // Reattaches whatever body the mailbox holds under this mail id. SetPage runs only
                // after every item is linked.
                mailItem.SetBody(clientMailbox.GetBody(mailItem.Id));
            }
            clientMailbox.SetPage(this.Page, this.Values);
        }
    }
}
