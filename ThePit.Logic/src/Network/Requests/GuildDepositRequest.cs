/*
 * Client request carrying one silver amount, written and read as a single int. Get reuses one
 * static instance, resetting Cache and overwriting Silvers, so every call returns the same object.
 */
using NUtility;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class GuildDepositRequest : ClientRequest
	{
		public int Silvers;

		#region Logic

		public override byte TypeIdentityByte { get { return 139; } }

		protected override int GetCacheBufferSize()
		{
			return 4;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(Silvers);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			Silvers = data.GetInt();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			// Passing this as its concrete type lets overload resolution pick the server handler
			// for this request type.
			server.Execute(session, this);
		}

		#endregion

		#region Static

		static readonly GuildDepositRequest _cache = new GuildDepositRequest();
		public static GuildDepositRequest Get(int silvers)
		{
			_cache.Cache = null;
			_cache.Silvers = silvers;
			return _cache;
		}

		#endregion
	}
}
