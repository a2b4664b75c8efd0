/*
 * Sends a player id to the server. Get fills a shared static instance from a PitPlayer, Serialize
 * writes the id as an int, Deserialize reads it back, and Execute hands the request to the server.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Players;

namespace ThePit.Logic.Network.Requests
{
    public class GuildInviteRequest : ClientRequest
    {
        /// <summary>
        /// One instance serves every Get call, so a previously returned request changes when Get
        /// runs again.
        /// </summary>
        private static readonly GuildInviteRequest _cache = new GuildInviteRequest();
        
        public int PlayerId;

        public override byte TypeIdentityByte => 0x7C;

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(PlayerId);
        }

        protected override int GetCacheBufferSize() { return 4; }

        public override void Deserialize(IBinaryBuffer data)
        {
            PlayerId = data.GetInt();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        public static GuildInviteRequest Get(PitPlayer player)
        {
            // Cleared before the new player id replaces the old one on the reused object.
            _cache.Cache = null;
            _cache.PlayerId = player.Id;
            return _cache;
        }
    }
}
