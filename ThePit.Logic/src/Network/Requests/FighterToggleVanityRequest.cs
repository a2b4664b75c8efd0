/*
 * Carries one fighter id from client to server. A static instance is filled by Get, written by
 * Serialize, rebuilt by Deserialize in the same order and passed by Execute to the server overload
 * for this type.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Fighters;

namespace ThePit.Logic.Network.Requests
{
    public class FighterToggleVanityRequest : ClientRequest
    {
        private static readonly FighterToggleVanityRequest _cache = new FighterToggleVanityRequest();
        
        public int FighterId;

        public override byte TypeIdentityByte => 0x46;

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

        public static FighterToggleVanityRequest Get(PitFighter fighter)
        {
            // Reset every time because the same object is handed out again with a new FighterId.
            _cache.Cache = null;
            _cache.FighterId = fighter.Id;
            return _cache;
        }
    }
}
