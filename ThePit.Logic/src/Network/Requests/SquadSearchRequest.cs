/*
 * Sends one squad id as a four-byte payload; Get reuses a single static instance, Deserialize
 * reads the id back in the same form Serialize wrote it, and Execute passes the typed request to
 * the server.
 */
namespace ThePit.Logic.Network.Requests {
	using Dungeons;

	public class SquadSearchRequest : ClientRequest {

		public int SquadId;

		public override byte TypeIdentityByte => 94;

		protected override int GetCacheBufferSize() {
			return 0 + 4;
		}

		public override void Serialize( NUtility.Shared.Network.IBinaryBuffer data ) {

			data.Write( this.SquadId );
		}

		public override void Deserialize( NUtility.Shared.Network.IBinaryBuffer data) {

			this.SquadId = data.GetInt();
		}

		public override void Execute( IPitServer server, IServerSession session ) {

			server.Execute( session, this );
		}

		public static SquadSearchRequest Get( PitSquad mySquad ) {
			_cache.Cache = null;
			_cache.SquadId = mySquad.Id;
			return _cache;
		}

		private static readonly SquadSearchRequest _cache = new SquadSearchRequest();
	}
}
