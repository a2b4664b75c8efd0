/*
 * Server command, type byte 26, that empties the client's mailbox and sets its new-mail count from
 * one serialized byte. Get hands out one shared instance per count value. Execute raises a
 * new-mail event only when the count grows.
 */
using NUtility.Shared.Network;
using System.Collections.Generic;
using ThePit.Logic.Client;
using ThePit.Logic.Events;
using ThePit.Logic.Players;
namespace ThePit.Logic.Network.Commands
{
    public class ClearMailboxCommand : ServerCommand
    {
        /// <summary>
        /// Holds one instance per count value, and a byte key allows at most 256 entries.
        /// </summary>
        private static readonly Dictionary<byte, ClearMailboxCommand> _cache = new Dictionary<byte, ClearMailboxCommand>();
        
        public byte NewMailCount;
        public override byte TypeIdentityByte { get { return 26; } }
        
        protected override int GetCacheBufferSize() 
        {
            return 1;
        }
        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(this.NewMailCount);
        }
        public override void Deserialize(IBinaryBuffer data)
        {
            this.NewMailCount = data.GetByte();
        }
        public override void Execute(IPitClient client)
        {
            PitPlayer player = client.MyPlayer;
            var clientMailbox = player.ClientMailbox;
            clientMailbox.Clear();
            // The old count is read before it is overwritten. Going from 2 to 3 fires the new-mail
            // event, while 3 staying 3 or dropping to 0 does not.
            var newMailCount = clientMailbox.NewMailCount;
            clientMailbox.NewMailCount = this.NewMailCount;
            if (this.NewMailCount > newMailCount)
            {
                client.FireEvent(new ShowNewMailEventArgs());
            }
        }
        public static ClearMailboxCommand Get(byte newMailCount)
        {
            ClearMailboxCommand clearMailboxCommand;
            if (ClearMailboxCommand._cache.TryGetValue(newMailCount, out clearMailboxCommand))
            {
                return clearMailboxCommand;
            }
            if (ClearMailboxCommand._cache.Count > 1024)
            {
                ClearMailboxCommand._cache.Clear();
            }
            clearMailboxCommand = new ClearMailboxCommand() { NewMailCount = newMailCount };
            ClearMailboxCommand._cache[newMailCount] = clearMailboxCommand;
            return clearMailboxCommand;
        }
    }
}
