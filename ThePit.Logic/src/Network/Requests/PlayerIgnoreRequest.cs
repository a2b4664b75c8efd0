/*
 * Sends a player id to the server. Get loads a shared static instance from a PitPlayer, and the id
 * travels as one int that Deserialize reads in the order Serialize wrote it.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Players;

namespace ThePit.Logic.Network.Requests
{
    public class PlayerIgnoreRequest : ClientRequest
    {
        /// <summary>
        /// Returned by every Get call, so holding a result across calls sees its PlayerId replaced.
        /// </summary>
        private static readonly PlayerIgnoreRequest _cache = new PlayerIgnoreRequest();
        
        public int PlayerId;
        
        public override byte TypeIdentityByte => 0x18;

        protected override int GetCacheBufferSize() => 4;

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(PlayerId);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            PlayerId = data.GetInt();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        public static PlayerIgnoreRequest Get(PitPlayer player)
        {
            // Resets the inherited Cache member each time the shared instance is reused for
            // another player.
            _cache.Cache = null;
            _cache.PlayerId = player.Id;
            return _cache;
        }
    }
}
