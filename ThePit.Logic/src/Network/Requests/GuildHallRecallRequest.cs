/*
 * A request with no payload: Serialize and Deserialize write and read nothing, and Get returns the
 * one shared instance unchanged because there are no fields to fill.
 */
namespace ThePit.Logic.Network.Requests {

	public class GuildHallRecallRequest : ClientRequest {

		public override byte TypeIdentityByte => 130;

		protected override int GetCacheBufferSize() {
			return 0 + 1;
		}

		public override void Serialize( NUtility.Shared.Network.IBinaryBuffer data ) {
			// no-op
		}

		public override void Deserialize( NUtility.Shared.Network.IBinaryBuffer data ) {
			// no-op
		}

		public override void Execute( IPitServer server, IServerSession session ) {
			server.Execute( session, this );
		}

		public static GuildHallRecallRequest Get() {
			return _cache;
		}

		private static readonly GuildHallRecallRequest _cache = new GuildHallRecallRequest();
	}
}
