/*
 * Sends a player search filter string; Get stores the caller's string on one shared instance.
 */
namespace ThePit.Logic.Network.Requests {

	public class SearchRequestPlayers : ClientRequest {

		public string Filter;

		public override byte TypeIdentityByte => 14;

		protected override int GetCacheBufferSize() {
			// This is one byte more than the character count, so "abc" gives 4; a null Filter
			// throws here.
			return 0 + 1 + this.Filter.Length;
		}

		public override void Serialize( NUtility.Shared.Network.IBinaryBuffer data ) {

			data.Write( this.Filter );
		}

		public override void Deserialize( NUtility.Shared.Network.IBinaryBuffer data ) {

			this.Filter = data.GetString();
		}

		public override void Execute( IPitServer server, IServerSession session ) {

			server.Execute( session, this );
		}

		public static SearchRequestPlayers Get( string filter ) {
			_cache.Cache = null;
			_cache.Filter = filter;
			return _cache;
		}

		private static readonly SearchRequestPlayers _cache = new SearchRequestPlayers();
	}
}
