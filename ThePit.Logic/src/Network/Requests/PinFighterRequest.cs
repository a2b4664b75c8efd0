/*
 * Client request to pin a fighter, identified by id.
 */
using NUtility;
using NUtility.Shared.Network;
using ThePit.Logic.Fighters;

namespace ThePit.Logic.Network.Requests
{
    public class PinFighterRequest : ClientRequest
    {
        static readonly PinFighterRequest _cache = new PinFighterRequest();

        public int FighterId;

        public override byte TypeIdentityByte => 191;

        protected override int GetCacheBufferSize()
        {
            return 4;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            // FighterId is the whole payload, which matches the 4-byte size above.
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

        public static PinFighterRequest Get(PitFighter fighter)
        {
            _cache.Cache = null;
            // The returned object is the shared static one and stays valid only until the next Get
            // changes its FighterId.
            _cache.FighterId = fighter.Id;
            return _cache;
        }
    }
}
