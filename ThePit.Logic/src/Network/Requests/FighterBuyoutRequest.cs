/*
 * Client request to buy out a fighter, sending only the fighter's id.
 */
using NUtility;
using NUtility.Shared.Network;
using ThePit.Logic.Fighters;

namespace ThePit.Logic.Network.Requests
{
    public class FighterBuyoutRequest : ClientRequest
    {
        static readonly FighterBuyoutRequest _cache = new FighterBuyoutRequest();

        public int FighterId;

        public override byte TypeIdentityByte => 67;

        protected override int GetCacheBufferSize()
        {
            return 4;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(FighterId);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            FighterId = data.GetInt();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            // Forwards the request and the sender's session to the server overload for
            // FighterBuyoutRequest.
            server.Execute(session, this);
        }

        public static FighterBuyoutRequest Get(PitFighter fighter)
        {
            // Cache is nulled before FighterId changes on the one static instance that all Get
            // calls return.
            _cache.Cache = null;
            _cache.FighterId = fighter.Id;
            return _cache;
        }
    }
}
