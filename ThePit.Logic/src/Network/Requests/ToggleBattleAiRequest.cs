/*
 * Empty client request to toggle battle AI. Nothing is serialized, so the session is the only
 * context the server receives with it.
 */
using NUtility;
using NUtility.Shared.Network;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Players;

namespace ThePit.Logic.Network.Requests
{
    public class ToggleBattleAiRequest : ClientRequest
    {
        static readonly ToggleBattleAiRequest _cache = new ToggleBattleAiRequest();

        public override byte TypeIdentityByte => 11;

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

        public static ToggleBattleAiRequest Get()
        {
            // Hands out the same static object on each call, with no fields to set.
            return _cache;
        }
    }
}
