/*
 * Sends a single guild id. Get reads it from the given PitGuild and stores it in a shared instance
 * after clearing Cache.
 */
using ThePit.Logic.Guilds;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class SuperJoinGuildRequest : ClientRequest
	{
		public int GuildId;

		#region Logic

		public override byte TypeIdentityByte { get { return 148; } }

		protected override int GetCacheBufferSize()
		{
			// The four-byte GuildId only.
			return 4;
		}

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
			// Because this has this class's static type, the server overload for it is chosen at
			// compile time.
			server.Execute(session, this);
		}

		#endregion

		#region Static

		static readonly SuperJoinGuildRequest _cache = new SuperJoinGuildRequest();
		public static SuperJoinGuildRequest Get(PitGuild guild)
		{
			_cache.Cache = null;
			_cache.GuildId = guild.Id;
			return _cache;
		}

		#endregion
	}
}
