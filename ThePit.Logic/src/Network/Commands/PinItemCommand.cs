/*
 * Tells the client to pin an item by ID. Set copies the item's ID and clears Cache, and Execute
 * gives that item a new pin sort value.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Items;


namespace ThePit.Logic.Network.Commands
{
	//-------------------------------------------------------------------
	public class PinItemCommand : ServerCommand
	{

		public int ItemId;


		public override byte TypeIdentityByte
		{
			get { return PitCommandType.CommandPinItem; }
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

			// An item that is already pinned keeps its PinnedOrder, and an unknown ID does
			// nothing.
			if(item != null && item.PinnedOrder <= 0)
				item.PinnedOrder = PitConstants.GetNextPinSortValue();
		}
	}
}
