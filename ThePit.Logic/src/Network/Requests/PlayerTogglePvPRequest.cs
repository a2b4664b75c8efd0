/*
 * Body-less client request to toggle PvP. No player id is sent, so the server has only the session
 * to go on.
 */
using NUtility;
using NUtility.Shared.Network;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Players;

namespace ThePit.Logic.Network.Requests
{
    public class PlayerTogglePvPRequest : ClientRequest
    {
        static readonly PlayerTogglePvPRequest _cache = new PlayerTogglePvPRequest();

        public override byte TypeIdentityByte => 7;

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

        public static PlayerTogglePvPRequest Get()
        {
            // Returns the one static instance without touching it.
            return _cache;
        }
    }
}
