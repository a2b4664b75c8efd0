/*
 * Carries a guild id to the server as a single int. Deserialize mirrors Serialize, and Execute
 * passes the request to the server overload that takes this type.
 */
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
    public class GuildInviteAcceptRequest : ClientRequest
    {
        public int GuildId;

        public override byte TypeIdentityByte => 0x78;

        protected override int GetCacheBufferSize() { return 4; }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(GuildId);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            GuildId = data.GetInt();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }
    }
}
