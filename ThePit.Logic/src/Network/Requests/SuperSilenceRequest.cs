/*
 * A client request naming a target player by id, for the server's matching Execute overload to
 * handle. Get refills one shared static instance, so each returned request must be sent before the
 * next Get.
 */
using ThePit.Logic.Items;
using NUtility.Shared.Network;
using ThePit.Logic.Players;

namespace ThePit.Logic.Network.Requests
{
	public class SuperSilenceRequest : ClientRequest
	{
		private static readonly SuperSilenceRequest _cache = new SuperSilenceRequest();

		public int PlayerId;

		public override byte TypeIdentityByte { get { return 144; } }

		protected override int GetCacheBufferSize() { return 4; }

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(this.PlayerId);
		}

		public override void Deserialize(IBinaryBuffer data)
		{	
			this.PlayerId = data.GetInt();
		}

		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		public static SuperSilenceRequest Get(PitPlayer player)
		{
			_cache.Cache = null;
			_cache.PlayerId = player.Id;
			return _cache;
		}
	}
}
