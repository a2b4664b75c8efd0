/*
 * Client request for a squad to capture territory, carrying the squad id and a flag for
 * uncapturing with silvers.
 */
using NUtility;
using NUtility.Shared.Network;
using ThePit.Logic.Dungeons;

namespace ThePit.Logic.Network.Requests
{
    public class SquadCaptureTerritoryRequest : ClientRequest
    {
        static readonly SquadCaptureTerritoryRequest _cache = new SquadCaptureTerritoryRequest();

        public int SquadId;
        public bool UncaptureWithSilvers;

        public override byte TypeIdentityByte => 218;

        protected override int GetCacheBufferSize()
        {
            // 5 bytes: 4 for SquadId and 1 for the bool.
            return 5;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(SquadId);
            data.Write(UncaptureWithSilvers);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            SquadId = data.GetInt();
            // Read in the order Serialize used: the id, then the flag.
            UncaptureWithSilvers = data.GetBool();

        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        public static SquadCaptureTerritoryRequest Get(PitSquad mySquad, bool uncaptureWithSilvers)
        {
            _cache.Cache = null;
            _cache.SquadId = mySquad.Id;
            // Both fields of the shared instance are replaced together after Cache is cleared, so
            // no flag from a previous call remains.
            _cache.UncaptureWithSilvers = uncaptureWithSilvers;
            return _cache;
        }
    }
}
