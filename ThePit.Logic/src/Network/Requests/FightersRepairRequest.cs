/*
 * Client request to repair a set of fighters, sent as one int array of their ids.
 */
using NUtility;
using NUtility.Shared.Network;
using ThePit.Logic.Fighters;
using System.Linq;

namespace ThePit.Logic.Network.Requests
{
    public class FightersRepairRequest : ClientRequest
    {
        public int[] FighterIds = new int[0];

        public override byte TypeIdentityByte => 53;

        protected override int GetCacheBufferSize()
        {
            // The size is 4 plus 4 per id, so three fighters give 4 + 12 = 16; the empty default
            // array gives 4.
            return 4 + 4 * FighterIds.Length;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(FighterIds);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            FighterIds = data.GetIntArray();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        public static FightersRepairRequest Get(PitFighter[] fighters)
        {
            // Unlike the cached requests, Get builds a new instance on each call, so returned
            // objects are independent. A null fighters array throws in Select.
            return new FightersRepairRequest
            {
                FighterIds = fighters.Select(o => o.Id).ToArray(),
            };
        }
    }
}
