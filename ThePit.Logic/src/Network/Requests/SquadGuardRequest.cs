/*
 * Carries a single squad id, written and read as four bytes; Get overwrites one shared instance
 * and returns it, so the request must be sent before the next Get call reuses it.
 */
namespace ThePit.Logic.Network.Requests {
	using Dungeons;

	public class SquadGuardRequest : ClientRequest {

		public int SquadId;

		public override byte TypeIdentityByte => 92;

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

		public static SquadGuardRequest Get( PitSquad mySquad ) {
			_cache.Cache = null;
			_cache.SquadId = mySquad.Id;
			return _cache;
		}

		private static readonly SquadGuardRequest _cache = new SquadGuardRequest();
	}
}
