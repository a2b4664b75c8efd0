/*
 * Sends a guild id and a new name. Get takes the id from the given PitGuild and stores both in one
 * shared instance.
 */
using ThePit.Logic.Guilds;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class SuperGuildSetNameRequest : ClientRequest
	{
		public int GuildId;
		public string Name;

		#region Logic

		public override byte TypeIdentityByte { get { return 158; } }

		protected override int GetCacheBufferSize()
		{
			// Four id bytes, a length byte and the characters: Raiders gives 12.
			return 5 + Name.Length;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(GuildId);
			data.Write(Name);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			GuildId = data.GetInt();
			// Reads the id, then the string, as Serialize wrote them.
			Name = data.GetString();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		#endregion

		#region Static

		static readonly SuperGuildSetNameRequest _cache = new SuperGuildSetNameRequest();
		public static SuperGuildSetNameRequest Get(PitGuild guild, string name)
		{
			_cache.Cache = null;
			_cache.GuildId = guild.Id;
			_cache.Name = name;
			return _cache;
		}

		#endregion
	}
}
