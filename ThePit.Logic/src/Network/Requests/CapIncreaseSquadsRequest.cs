/*
 * Empty client request for a squad cap increase; it carries no data of its own.
 */
using NUtility;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
    public class CapIncreaseSquadsRequest : ClientRequest
    {
        static readonly CapIncreaseSquadsRequest _cache = new CapIncreaseSquadsRequest();

        public override byte TypeIdentityByte => 143;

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
            // Dispatches to the server overload taking CapIncreaseSquadsRequest, which also
            // receives the caller's session.
            server.Execute(session, this);
        }

        public static CapIncreaseSquadsRequest Get()
        {
            // The static instance is handed out without reset because it has no state.
            return _cache;
        }
    }
}
