/*
 * Builds the request that sends one fighter id to the server. Get loads a shared static instance
 * from a PitFighter, Serialize and Deserialize move the id as one int, and Execute hands the
 * object to the server.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Fighters;

namespace ThePit.Logic.Network.Requests 
{ 
 public class FighterRandomNameRequest : ClientRequest
    {
        /// <summary>
        /// Every Get call returns this single instance, so the next call overwrites a request the
        /// caller still holds.
        /// </summary>
        private static readonly FighterRandomNameRequest _cache = new FighterRandomNameRequest();

        public int FighterId;

        public override byte TypeIdentityByte => 0x4C;

        protected override int GetCacheBufferSize() { return 4; }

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
            server.Execute(session, this);
        }

        public static FighterRandomNameRequest Get(PitFighter fighter)
        {
            // Cleared on each call because the reused instance is about to carry a different id.
            _cache.Cache = null;
            _cache.FighterId = fighter.Id;
            return _cache;
        }
    }
}
