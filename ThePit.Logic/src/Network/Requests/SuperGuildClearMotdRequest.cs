/*
 * Client request naming a guild by id, sent as one int. Get copies the id into a single shared
 * static instance after resetting Cache, so all callers receive the same object.
 */
using NUtility;
using ThePit.Logic.Guilds;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class SuperGuildClearMotdRequest : ClientRequest
	{
		public int GuildId;

		#region Logic

		public override byte TypeIdentityByte { get { return 159; } }

		protected override int GetCacheBufferSize()
		{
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
			server.Execute(session, this);
		}

		#endregion

		#region Static

		static readonly SuperGuildClearMotdRequest _cache = new SuperGuildClearMotdRequest();
		public static SuperGuildClearMotdRequest Get(PitGuild guild)
		{
			_cache.Cache = null;
			_cache.GuildId = guild.Id;
			return _cache;
		}

		#endregion
	}
}
