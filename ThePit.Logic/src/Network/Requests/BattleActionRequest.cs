/*
 * Client request carrying one action for one fighter, written as a 4-byte id then a 1-byte action,
 * which matches the 5-byte cache size. Get reuses one static instance, setting its Cache to null
 * and overwriting its fields, so each call changes the object returned by the previous call.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Battles;

namespace ThePit.Logic.Network.Requests
{
    public class BattleActionRequest : ClientRequest
    {
        private static readonly BattleActionRequest _cache = new BattleActionRequest();

        public int FighterId;
        public FighterAction Action;

        public override byte TypeIdentityByte { get { return 34; } }
        protected override int GetCacheBufferSize() { return sizeof(int) + sizeof(byte); }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(FighterId);
            data.Write((byte)Action);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            FighterId = data.GetInt();
            Action = (FighterAction) data.GetByte();
        }

        public override void Execute(IPitServer server, IServerSession session) 
        {
            server.Execute(session, this);
        }

        public static BattleActionRequest Get(FighterInstance fighter, FighterAction action)
        {
            _cache.Cache = null;
            _cache.FighterId = fighter.Id;
            _cache.Action = action;
            return _cache;
        }
    }
}
