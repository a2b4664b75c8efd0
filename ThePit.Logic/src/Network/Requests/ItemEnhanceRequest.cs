/*
 * Sends an equipment item id plus a relic's rarity and stat for a six-byte payload; Get copies
 * these from the item and the relic into one shared instance.
 */
namespace ThePit.Logic.Network.Requests {
	using Dungeons;
	using Items;

	public class ItemEnhanceRequest : ClientRequest {

		public int ItemId;

		public RarityType RelicRarity;

		public StatType RelicStat;

		public override byte TypeIdentityByte => 54;

		protected override int GetCacheBufferSize() {
			return 0 + 4 + 1 + 1;
		}

		public override void Serialize( NUtility.Shared.Network.IBinaryBuffer data ) {
			data.Write( this.ItemId );
			// Both enums are narrowed to one byte each, which matches the 4 + 1 + 1 size, and
			// Deserialize must read them in this same order.
			data.Write( (byte)this.RelicRarity );
			data.Write( (byte)this.RelicStat );
		}

		public override void Deserialize( NUtility.Shared.Network.IBinaryBuffer data ) {
			this.ItemId = data.GetInt();
			this.RelicRarity = (RarityType)data.GetByte();
			this.RelicStat = (StatType)data.GetByte();
		}

		public override void Execute( IPitServer server, IServerSession session ) {
			server.Execute( session, this );
		}

		public static ItemEnhanceRequest Get( EquipmentItem item, DungeonRelic relic ) {
			_cache.Cache = null;
			_cache.ItemId = item.Id;
			_cache.RelicRarity = relic.Rarity;
			_cache.RelicStat = relic.Stat;
			return _cache;
		}

		private static readonly ItemEnhanceRequest _cache = new ItemEnhanceRequest();
	}
}
