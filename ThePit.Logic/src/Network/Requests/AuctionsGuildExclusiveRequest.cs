/*
 * Field-less client request for guild-exclusive auctions; its body is empty, so Serialize and
 * Deserialize do nothing.
 */
using NUtility;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
    public class AuctionsGuildExclusiveRequest : ClientRequest
    {
        static readonly AuctionsGuildExclusiveRequest _cache = new AuctionsGuildExclusiveRequest();

        public override byte TypeIdentityByte => 13;

        protected override int GetCacheBufferSize()
        {
            return 1;
        }

        public override void Serialize(IBinaryBuffer data)
        {
        }

        public override void Deserialize(IBinaryBuffer data)
        {
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            // server.Execute receives the request typed as AuctionsGuildExclusiveRequest, which
            // selects the overload for it.
            server.Execute(session, this);
        }

        public static AuctionsGuildExclusiveRequest Get()
        {
            // Every call yields the same static object.
            return _cache;
        }
    }
}
