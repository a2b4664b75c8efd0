/*
 * Client request with no body, for a guild lockdown.
 */
using NUtility;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
    public class GuildLockdownRequest : ClientRequest
    {
        static readonly GuildLockdownRequest _cache = new GuildLockdownRequest();

        public override byte TypeIdentityByte => 127;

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
            // Handled by the server overload for GuildLockdownRequest together with the requesting
            // session.
            server.Execute(session, this);
        }

        public static GuildLockdownRequest Get()
        {
            // With no fields to set, no Cache reset is done before the shared object is returned.
            return _cache;
        }
    }
}
