/*
 * Sends an item id and a target id, four bytes each; Get fills one shared instance from a
 * consumable item and an optional target.
 */
namespace ThePit.Logic.Network.Requests {
	using Items;

	public class ItemConsumeRequest : ClientRequest {

		public int ItemId;

		public int TargetId;

		public override byte TypeIdentityByte => 52;

		protected override int GetCacheBufferSize() {
			return 0 + 4 + 4;
		}

		public override void Serialize( NUtility.Shared.Network.IBinaryBuffer data ) {
			data.Write( this.ItemId );
			data.Write( this.TargetId );
		}

		public override void Deserialize( NUtility.Shared.Network.IBinaryBuffer data ) {
			this.ItemId = data.GetInt();
			this.TargetId = data.GetInt();
		}

		public override void Execute( IPitServer server, IServerSession session ) {
			server.Execute( session, this );
		}

		public static ItemConsumeRequest Get( ConsumableItem item, PitObject target ) {
			_cache.Cache = null;
			_cache.ItemId = item.Id;
			// A null target is encoded as int.MinValue, so that value must not be used as a real
			// object id.
			_cache.TargetId = ( target == null ) ? int.MinValue : target.Id;
			return _cache;
		}

		private static readonly ItemConsumeRequest _cache = new ItemConsumeRequest();
	}
}
