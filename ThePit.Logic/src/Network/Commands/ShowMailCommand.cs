/*
 * Server command, type byte 20, that delivers one mail's body. Execute passes the body to the
 * client mailbox. If the mailbox returns a mail item for that id, Execute clears IsNew, gives the
 * item the body and raises ShowMailEventArgs.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using ThePit.Logic.Players;
namespace ThePit.Logic.Network.Commands
{
    public class ShowMailCommand : ServerCommand
    {
        private static readonly ShowMailCommand _cache = new ShowMailCommand();
        public int MailId;
        public string Body;
        public override byte TypeIdentityByte { get { return 20; } }
        
        protected override int GetCacheBufferSize() 
        {
            // 4 bytes for MailId, plus 4 and Body.Length for the body written with
            // WriteLongString.
            return 8 + this.Body.Length;
        }
        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(this.MailId);
            data.WriteLongString(this.Body);
        }
        public override void Deserialize(IBinaryBuffer data)
        {
            this.MailId = data.GetInt();
            this.Body = data.GetLongString();
        }
        public override void Execute(IPitClient client)
        {
            var player = client.MyPlayer;
            var clientMailbox = player.ClientMailbox;
            var mailItem = clientMailbox.SetBody(this.MailId, this.Body);
            // When no mail item comes back for the id, IsNew is left as it is and no event fires.
            if (mailItem == null)
            {
                return;
            }
            mailItem.IsNew = false;
            mailItem.SetBody(this.Body);
            client.FireEvent(new ShowMailEventArgs(mailItem));
        }
        public static ShowMailCommand Get(int mailId, string body)
        {
            // Refills and returns one shared static instance, so each call overwrites the previous
            // result.
            ShowMailCommand._cache.Cache = null;
            ShowMailCommand._cache.MailId = mailId;
            ShowMailCommand._cache.Body = body;
            return ShowMailCommand._cache;
        }
    }
}
