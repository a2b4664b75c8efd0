/*
 * Sends a fighter id to the server as a four-byte int. Get reuses one static instance filled from
 * a PitFighter, and Deserialize reads the int written by Serialize.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Fighters;

namespace ThePit.Logic.Network.Requests
{
    public class FighterToggleHelmRequest : ClientRequest
    {
        private static readonly FighterToggleHelmRequest _cache = new FighterToggleHelmRequest();

        public int FighterId;

        public override byte TypeIdentityByte => 0x44;

        /// <summary>
        /// Four bytes, the size of the single Int32 FighterId.
        /// </summary>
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

        public static FighterToggleHelmRequest Get(PitFighter fighter)
        {
            // Resets the inherited Cache member before the shared instance takes a new fighter's
            // id.
            _cache.Cache = null;
            _cache.FighterId = fighter.Id;
            return _cache;
        }
    }
}
