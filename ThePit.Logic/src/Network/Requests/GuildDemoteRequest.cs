/*
 * Sends one player id to the server as an int, read back in the same order and dispatched through
 * the server's Execute overload for this type.
 */
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
    public class GuildDemoteRequest : ClientRequest
    {
        public int PlayerId;

        public override byte TypeIdentityByte => 0x86;

        protected override int GetCacheBufferSize() { return 4; }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(PlayerId);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            PlayerId = data.GetInt();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }
    }
}
