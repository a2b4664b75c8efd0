/*
 * Client request carrying a public and a private message of the day as two strings, with Get
 * refilling one shared static instance on every call.
 */
using System.Text;
using NUtility;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class GuildSetMotdRequest : ClientRequest
	{
		public string PublicMotd;
		public string PrivateMotd;

		#region Logic

		public override byte TypeIdentityByte { get { return 115; } }

		protected override int GetCacheBufferSize()
		{
			// Sized as 2 plus both strings' character counts, so "Hi" and "Hello" give 9. Both
			// strings must be non-null, or Length throws.
			return 2 + PublicMotd.Length + PrivateMotd.Length;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(PublicMotd);
			data.Write(PrivateMotd);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			PublicMotd = data.GetString();
			PrivateMotd = data.GetString();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		#endregion

		#region Static

		static readonly GuildSetMotdRequest _cache = new GuildSetMotdRequest();
		public static GuildSetMotdRequest Get(string publicMotd, string privateMotd)
		{
			_cache.Cache = null;
			_cache.PublicMotd = publicMotd;
			_cache.PrivateMotd = privateMotd;
			return _cache;
		}

		#endregion
	}
}
