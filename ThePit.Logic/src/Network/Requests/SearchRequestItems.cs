/*
 * Sends an auction search query and leaves its byte layout to ItemAuctionSearchQuery's own
 * Serialize and Deserialize.
 */
namespace ThePit.Logic.Network.Requests {
	using Client;

	public class SearchRequestItems : ClientRequest {

		public ItemAuctionSearchQuery Query;

		public override byte TypeIdentityByte => 12;

		protected override int GetCacheBufferSize() {
			// A fixed 19 bytes is reported, whatever the query holds.
			return 0 +
				19;
		}

		public override void Serialize( NUtility.Shared.Network.IBinaryBuffer data ) {

			this.Query.Serialize( data );
		}

		public override void Deserialize( NUtility.Shared.Network.IBinaryBuffer data ) {

			// An existing Query object is reused and overwritten; a new one is created only when
			// none is held.
			if ( this.Query == null ) {
				this.Query = new ItemAuctionSearchQuery();
			}
			this.Query.Deserialize( data );
		}

		public override void Execute( IPitServer server, IServerSession session ) {

			server.Execute( session, this );
		}

		public static SearchRequestItems Get( ItemAuctionSearchQuery query ) {
			_cache.Cache = null;
			_cache.Query = query;
			return _cache;
		}

		private static readonly SearchRequestItems _cache = new SearchRequestItems();
	}
}
