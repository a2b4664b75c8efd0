/*
 * Client command that creates or updates a trinket. It carries the base equipment fields followed
 * by one byte for the trinket type.
 */
namespace ThePit.Logic.Network.Commands
{
	using ThePit.Logic.Client;
	using ThePit.Logic.Items;
	using NUtility.Shared.Network;

	public class CreateTrinketItemCommand : CreateEquipmentItemCommand
	{
		public TrinketType MyType;

		public override byte TypeIdentityByte
		{
			get { return PitCommandType.CommandCreateTrinketItem; }
		}

		public void Set(TrinketItem value)
		{
			base.Set(value);

			this.MyType = value.Type;

		}

		public override void Serialize(IBinaryBuffer data)
		{
			base.Serialize(data);

			data.Write((byte)this.MyType);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			base.Deserialize(data);

			// Reads the type byte after the base fields, in the same order Serialize writes them.
			this.MyType = (TrinketType)data.GetByte();
		}

		public override void Execute(IPitClient client)
		{
			var item = client.Items.Get(this.ItemId) as TrinketItem;
			if (item == null)
			{
				// An id the client does not hold yet creates a new trinket and registers it before
				// the base fields are applied.
				item = new TrinketItem() { Id = this.ItemId };
				client.Items.Add(item);
			}

			this.Execute(client, item);

			// Type is set last because its setter also derives Category.
			item.Type = this.MyType;
		}
	}
}
