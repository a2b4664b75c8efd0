/*
 * Sends an item auction's MaxBid by item ID. Set copies it from an ItemAuction, and Execute stores
 * it on the client's item.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Items;


namespace ThePit.Logic.Network.Commands
{
	//-------------------
	public class SetItemAuctionPrivateCommand : ServerCommand
	{

		public int ItemId;
		/// <summary>
		/// Holds int.MinValue until Set or Deserialize assigns it.
		/// </summary>
		public int MaxBid = int.MinValue;


		public override byte TypeIdentityByte
		{
			get { return PitCommandType.CommandSetItemAuctionPrivate; }
		}

		protected override int GetCacheBufferSize()
		{
			return sizeof(int) * 2;
		}

		public void Set(ItemAuction value)
		{
			this.Cache = null;
			this.ItemId = value.Parent.Id;
			this.MaxBid = value.MaxBid;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(ItemId);
			data.Write(MaxBid);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			ItemId = data.GetInt();
			MaxBid = data.GetInt();
		}

		public override void Execute(IPitClient client)
		{
			var item = client.Items.Get(ItemId);

			// Unknown item IDs leave the client unchanged.
			if(item != null)
				item.Auction.MaxBid = MaxBid;
		}
	}
}
