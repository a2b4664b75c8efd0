/*
 * Sends one player id as a four-byte payload; Get fills one static instance from a PitPlayer,
 * Serialize and Deserialize write and read the id, and Execute passes the request to the server
 * typed as this class.
 */
namespace ThePit.Logic.Network.Requests {
	using Players;

	public class PlayerFriendRequest : ClientRequest {

		public int PlayerId;

		public override byte TypeIdentityByte => 26;

		protected override int GetCacheBufferSize() {
			return 0 + 4;
		}

		public override void Serialize( NUtility.Shared.Network.IBinaryBuffer data ) {
			data.Write( this.PlayerId );
		}

		public override void Deserialize( NUtility.Shared.Network.IBinaryBuffer data ) {
			this.PlayerId = data.GetInt();
		}

		public override void Execute( IPitServer server, IServerSession session ) {
			server.Execute( session, this );
		}

		public static PlayerFriendRequest Get( PitPlayer player ) {
			_cache.Cache = null;
			_cache.PlayerId = player.Id;
			return _cache;
		}

		private static readonly PlayerFriendRequest _cache = new PlayerFriendRequest();
	}
}
