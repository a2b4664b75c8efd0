/*
 * Client request to bid on an item, sent as the item id followed by the maximum bid, 4 bytes each.
 * Execute forwards it to the server's matching overload. Get refills one shared instance.
 */
namespace ThePit.Logic.Network.Requests
{
	using ThePit.Logic.Items;
	using NUtility.Shared;
	using NUtility.Shared.Network;

	public class ItemBidRequest : ClientRequest
	{
		private static readonly ItemBidRequest _cache = new ItemBidRequest();

		public int ItemId;
		public int MaxBid;

		public override byte TypeIdentityByte
		{
			get { return PitRequestType.RequestItemBid; }
		}

		protected override int GetCacheBufferSize()
		{
			return 8;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(this.ItemId);
			// The bid follows the id, and Deserialize reads them back in this same order.
			data.Write(this.MaxBid);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			this.ItemId = data.GetInt();
			this.MaxBid = data.GetInt();
		}

		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		public static ItemBidRequest Get(PitItem item, int maxBid)
		{
			_cache.Cache = null;
			_cache.ItemId = item.Id;
			_cache.MaxBid = maxBid;

			return _cache;
		}
	}
}
