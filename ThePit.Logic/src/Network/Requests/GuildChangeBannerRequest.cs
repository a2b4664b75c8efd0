/*
 * Client request to change a guild's banner, sent as the guild id followed by the banner's own
 * serialized form.
 */
using NUtility;
using NUtility.Shared.Network;
using ThePit.Logic.Guilds;

namespace ThePit.Logic.Network.Requests
{
    public class GuildChangeBannerRequest : ClientRequest
    {
        static readonly GuildChangeBannerRequest _cache = new GuildChangeBannerRequest();

        public int GuildId;
        public GuildBanner Banner;

        public override byte TypeIdentityByte => 87;

        protected override int GetCacheBufferSize()
        {
            return 19;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(GuildId);
            Banner.Serialize(data);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            GuildId = data.GetInt();
            // A fresh GuildBanner is built from the buffer on each read, so the previous Banner
            // object is not modified.
            Banner = new GuildBanner(data);
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        public static GuildChangeBannerRequest Get(PitGuild guild, GuildBanner value)
        {
            _cache.Cache = null;
            _cache.GuildId = guild.Id;
            // Stores the caller's banner reference, so Banner must be non-null by the time
            // Serialize runs.
            _cache.Banner = value;
            return _cache;
        }
    }
}
