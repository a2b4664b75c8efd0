/*
 * Asks the server to re-roll one fighter's stats, carrying only the fighter's id as a 4-byte int.
 * Execute dispatches to the server's overload for this type, and Get fills a single shared
 * instance from a PitFighter.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Fighters;

namespace ThePit.Logic.Network.Requests
{
    public class FighterReRollStatsRequest : ClientRequest
    {
        public int FighterId;



        public override byte TypeIdentityByte => PitRequestType.RequestFighterReRollStats;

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
            server.Execute(session, this);
        }

        private static readonly FighterReRollStatsRequest _cache = new FighterReRollStatsRequest();

        /// <summary>
        /// fighter must be non-null because its Id is read. The returned object is the same on
        /// every call, and the next Get overwrites its FighterId.
        /// </summary>
        public static FighterReRollStatsRequest Get(PitFighter fighter)
        {
            _cache.Cache = null;
            _cache.FighterId = fighter.Id;
            return _cache;
        }
    }
}
