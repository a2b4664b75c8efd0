/*
 * Client request that bids on a fighter by sending its id and a maximum bid as two ints under type
 * byte 66. Get copies the fighter's Id into a shared static instance, so the object it returns is
 * overwritten by the next call.
 */
using ThePit.Logic.Fighters;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
    public class FighterBidRequest : ClientRequest
    {
        public int FighterId;
        public int MaxBid;

        public override byte TypeIdentityByte { get { return 66; } }

        static readonly FighterBidRequest _cache = new FighterBidRequest();
        /// <summary>
        /// 8 bytes: FighterId and then MaxBid, the order that both Serialize and Deserialize use.
        /// </summary>
        protected override int GetCacheBufferSize()
        {
            // sizeof....
            return 4 + 4;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(FighterId);
            data.Write(MaxBid);
        }
        public override void Deserialize(IBinaryBuffer data)
        {
            FighterId = data.GetInt();
            MaxBid = data.GetInt();
        }
        
        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        public static FighterBidRequest Get(PitFighter fighter, int maxBid)
        {
            // Resetting Cache first keeps earlier cached contents from travelling with the new id
            // and bid; fighter must be non-null.
            _cache.Cache = null;
            _cache.FighterId = fighter.Id;
            _cache.MaxBid = maxBid;

            return _cache;
        }
    }
}
