/*
 * Client request to rename a fighter, made up of the fighter id followed by the new name string.
 */
using NUtility;
using NUtility.Shared.Network;
using ThePit.Logic.Fighters;

namespace ThePit.Logic.Network.Requests
{
    public class FighterSetNameRequest : ClientRequest
    {
        static readonly FighterSetNameRequest _cache = new FighterSetNameRequest();

        public int FighterId;
        public string Name;

        public override byte TypeIdentityByte => 63;

        protected override int GetCacheBufferSize()
        {
            // 5 + Name.Length is 4 bytes for FighterId plus one more plus the name's character
            // count; for example, a 6-character name gives 11. Name must not be null here.
            return 5 + Name.Length;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(FighterId);
            data.Write(Name);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            // Read order matches Serialize: the id first, then the string.
            FighterId = data.GetInt();
            Name = data.GetString();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        public static FighterSetNameRequest Get(PitFighter fighter, string name)
        {
            _cache.Cache = null;
            _cache.FighterId = fighter.Id;
            _cache.Name = name;
            return _cache;
        }
    }
}
