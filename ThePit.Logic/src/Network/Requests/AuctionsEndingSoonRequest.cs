/*
 * Payload-free client request about auctions ending soon; Serialize and Deserialize have nothing
 * to write or read.
 */
using NUtility;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
    public class AuctionsEndingSoonRequest : ClientRequest
    {
        static readonly AuctionsEndingSoonRequest _cache = new AuctionsEndingSoonRequest();

        public override byte TypeIdentityByte => 16;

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
            server.Execute(session, this);
        }

        public static AuctionsEndingSoonRequest Get()
        {
            // The shared instance is returned unchanged, since there are no fields to set and no
            // Cache to reset.
            return _cache;
        }
    }
}
