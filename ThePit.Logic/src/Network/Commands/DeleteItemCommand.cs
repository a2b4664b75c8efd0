/*
 * Client command that removes an item by id. Get refills one shared instance, so each call
 * overwrites the command returned before.
 */
namespace ThePit.Logic.Network.Commands
{
	using ThePit.Logic.Client;
	using ThePit.Logic.Events;
	using NUtility.Shared.Network;

	public class DeleteItemCommand : ServerCommand
	{
		private static readonly DeleteItemCommand _cache = new DeleteItemCommand();

		public int ItemId;

		public override byte TypeIdentityByte
		{
			get { return PitCommandType.CommandDeleteItem; }
		}

		protected override int GetCacheBufferSize()
		{
			// Four bytes for the single int id.
			return 4;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(this.ItemId);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			this.ItemId = data.GetInt();
		}

		public override void Execute(IPitClient client)
		{
			var item = client.Items.Remove(this.ItemId);
			// An id the client does not hold is ignored.
			if (item == null) return;
			
			var consume = item as Items.ConsumableItem;
			// The item is detached from treasure hunts, its auction and its location before the
			// deleted event fires, so listeners see it already unlinked.
			if (consume != null) consume.TreasureHuntDungeon = null;

			item.Auction.Clear();
			item.Location.Remove();

			var e = new ItemDeletedEventArgs(item);
			client.FireEvent(e);
		}

		public static DeleteItemCommand Get(int itemId)
		{
			_cache.Cache = null;
			_cache.ItemId = itemId;

			return _cache;
		}
	}
}
