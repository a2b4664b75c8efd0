/*
 * Client command that announces loot: a silver amount and an item id, shown as a popup and a
 * ShowNewItem event. Get refills one shared instance.
 */
namespace ThePit.Logic.Network.Commands
{
	using ThePit.Logic.Client;
	using ThePit.Logic.Events;
	using ThePit.Logic.Items;
	using NUtility.Shared;
	using NUtility.Shared.Network;

	public class ShowNewItemCommand : ServerCommand
	{
		private static readonly ShowNewItemCommand _cache = new ShowNewItemCommand();

		public int ItemId;
		public int Silvers;

		public override byte TypeIdentityByte
		{
			get { return PitCommandType.CommandShowNewItem; }
		}

		protected override int GetCacheBufferSize()
		{
			return 8;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(this.ItemId);
			data.Write(this.Silvers);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			this.ItemId = data.GetInt();
			this.Silvers = data.GetInt();
		}

		public override void Execute(IPitClient client)
		{
			if (this.Silvers > 0)
			{
				// The "#,0" format adds group separators, so 12345 shows as "+12,345 Silvers!"
				// under a comma-grouping culture. Zero or negative amounts skip the popup.
				string coinMessage = "+" + this.Silvers.ToString("#,0") + " Silvers!";
				client.ShowPopup("Loot Silvers", coinMessage);
			}

			PitItem item = client.Items.Get(this.ItemId);
			// The event fires only if the client holds an item with this id.
			if (item != null)
			{
				ShowNewItemEventArgs e = new ShowNewItemEventArgs(item);
				client.FireEvent(e);
			}
		}

		public static ShowNewItemCommand Get(PitItem item, int silvers)
		{
			_cache.Cache = null;
			// A null item is sent as int.MinValue, which the client looks up like any other id.
			_cache.ItemId = (item == null ? int.MinValue : item.Id);
			_cache.Silvers = silvers;

			return _cache;
		}
	}
}
