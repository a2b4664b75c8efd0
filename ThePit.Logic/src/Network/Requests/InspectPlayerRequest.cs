/*
 * Client request to inspect a player by id, serialized as a single int. Execute forwards it to the
 * server's overload for this request type. Get reuses one shared instance, overwriting earlier
 * values.
 */
namespace ThePit.Logic.Network.Requests
{
	using ThePit.Logic.Players;
	using NUtility.Shared;
	using NUtility.Shared.Network;

	public class InspectPlayerRequest : ClientRequest
	{
		private static readonly InspectPlayerRequest _cache = new InspectPlayerRequest();

		public int PlayerId;

		public override byte TypeIdentityByte
		{
			get { return PitRequestType.RequestInspectPlayer; }
		}
		
		protected override int GetCacheBufferSize()
		{
			return 4;
		}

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

		public static InspectPlayerRequest Get(PitPlayer player)
		{
			_cache.Cache = null;
			// Needs a non-null player; only the player's id is stored.
			_cache.PlayerId = player.Id;

         return _cache;
		}
	}
}
