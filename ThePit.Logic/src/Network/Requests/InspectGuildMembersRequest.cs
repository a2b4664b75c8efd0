/*
 * Sends a guild id to the server. Get fills a shared static instance from a PitGuild, Serialize
 * writes the id as an int, Deserialize reads it back, and Execute routes the request to the
 * server.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Guilds;

namespace ThePit.Logic.Network.Requests
{
    public class InspectGuildMembersRequest : ClientRequest
    {
        /// <summary>
        /// Shared by all Get calls, so each call overwrites the guild id of the object returned
        /// before.
        /// </summary>
        private static readonly InspectGuildMembersRequest _cache = new InspectGuildMembersRequest();
        
        public int GuildId;

        public override byte TypeIdentityByte => 0x1E;

        protected override int GetCacheBufferSize() { return 4; }
        
        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(GuildId);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            GuildId = data.GetInt();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        public static InspectGuildMembersRequest Get(PitGuild guild)
        {
            // Cleared on every Get so the reused instance starts fresh before its new GuildId is
            // set.
            _cache.Cache = null;
            _cache.GuildId = guild.Id;
            return _cache;
        }
    }
}
