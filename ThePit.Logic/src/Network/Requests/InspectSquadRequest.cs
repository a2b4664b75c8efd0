/*
 * Sends a single squad id as a four-byte payload; Get fills one static instance from the given
 * squad, Serialize writes the id, Deserialize reads it back, and Execute routes the request to the
 * server typed as this class.
 */
namespace ThePit.Logic.Network.Requests {
	using Dungeons;

	public class InspectSquadRequest : ClientRequest {

		public int SquadId;

		public override byte TypeIdentityByte => 32;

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

		public static InspectSquadRequest Get( PitSquad squad ) {
			_cache.Cache = null;
			_cache.SquadId = squad.Id;
			return _cache;
		}

		private static readonly InspectSquadRequest _cache = new InspectSquadRequest();
	}
}
