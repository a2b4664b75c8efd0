/*
 * Client request for a squad to destroy a resource, sending only the squad id.
 */
using NUtility;
using NUtility.Shared.Network;
using ThePit.Logic.Dungeons;

namespace ThePit.Logic.Network.Requests
{
    public class SquadDestroyResourceRequest : ClientRequest
    {
        static readonly SquadDestroyResourceRequest _cache = new SquadDestroyResourceRequest();

        public int SquadId;

        public override byte TypeIdentityByte => 216;

        protected override int GetCacheBufferSize()
        {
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
            // Handed to the server overload for SquadDestroyResourceRequest along with the session
            // that sent it.
            server.Execute(session, this);
        }

        public static SquadDestroyResourceRequest Get(PitSquad mySquad)
        {
            _cache.Cache = null;
            _cache.SquadId = mySquad.Id;
            // mySquad must be non-null; Get returns the shared instance with SquadId replaced.
            return _cache;
        }
    }
}
