/*
 * Sends one squad id as a four-byte payload; Get fills one static instance from the given squad,
 * and Execute hands the request to the server typed as this class.
 */
namespace ThePit.Logic.Network.Requests {
	using Dungeons;

	public class SquadExitRequest : ClientRequest {

		public int SquadId;

		public override byte TypeIdentityByte => 98;

		protected override int GetCacheBufferSize() {
			return 0 + 4;
		}

		public override void Serialize( NUtility.Shared.Network.IBinaryBuffer data ) {

			data.Write( this.SquadId );
		}

		public override void Deserialize( NUtility.Shared.Network.IBinaryBuffer data ) {

			this.SquadId = data.GetInt();
		}

		public override void Execute( IPitServer server, IServerSession session ) {
			server.Execute( session, this );
		}

		public static SquadExitRequest Get( PitSquad mySquad ) {
			_cache.Cache = null;
			_cache.SquadId = mySquad.Id;
			return _cache;
		}

		private static readonly SquadExitRequest _cache = new SquadExitRequest();
	}
}
