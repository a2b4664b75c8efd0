/*
 * Marks an item as a recent auction. Set copies the item's ID, and Execute flags the client's item
 * and adds it to the player's RecentAuctionItems.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Items;


namespace ThePit.Logic.Network.Commands
{
	//-------------------------------------------------------------------
	public class RecentAuctionItemCommand : ServerCommand
	{

		public int ItemId;


		public override byte TypeIdentityByte
		{
			get { return PitCommandType.CommandRecentAuctionItem; }
		}

		protected override int GetCacheBufferSize()
		{
			return sizeof(int);
		}

		public void Set(PitItem value)
		{
			this.Cache = null;
			this.ItemId = value.Id;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(ItemId);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			this.ItemId = data.GetInt();
		}

		public override void Execute(IPitClient client)
		{
			var item = client.Items.Get(ItemId);

			// Unknown item IDs are ignored, so nothing is flagged or added.
			if(item == null)
				return;

			item.RecentAuction = true;
			client.MyPlayer.RecentAuctionItems.Add(item);
		}
	}
}
