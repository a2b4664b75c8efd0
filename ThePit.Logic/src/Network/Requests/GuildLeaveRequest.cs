/*
 * Sends a request with no payload to the server. Get hands out one shared instance, and Execute
 * dispatches it to the server's handler for this type.
 */
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
    public class GuildLeaveRequest : ClientRequest
    {
        private static readonly GuildLeaveRequest _cache = new GuildLeaveRequest();
        
        public override byte TypeIdentityByte => 0x7E;

        /// <summary>
        /// Reserves one byte even though Serialize writes nothing.
        /// </summary>
        protected override int GetCacheBufferSize() { return 1; }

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

        /// <summary>
        /// No reset is done here because the request has no fields to change between uses.
        /// </summary>
        public static GuildLeaveRequest Get() => _cache;
    }
}
