/*
 * Client request for a squad to teleport a resource; its only payload is the squad id.
 */
using NUtility;
using NUtility.Shared.Network;
using ThePit.Logic.Dungeons;

namespace ThePit.Logic.Network.Requests
{
    public class SquadTeleportResourceRequest : ClientRequest
    {
        static readonly SquadTeleportResourceRequest _cache = new SquadTeleportResourceRequest();

        public int SquadId;

        public override byte TypeIdentityByte => 208;

        protected override int GetCacheBufferSize()
        {
            // The one int field takes 4 bytes.
            return 4;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(SquadId);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            SquadId = data.GetInt();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        public static SquadTeleportResourceRequest Get(PitSquad mySquad)
        {
            _cache.Cache = null;
            // A second Get call before sending replaces this SquadId, because the same static
            // object is returned each time.
            _cache.SquadId = mySquad.Id;
            return _cache;
        }
    }
}
