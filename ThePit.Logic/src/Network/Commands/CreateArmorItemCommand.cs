/*
 * Extends the shared equipment-item create command with the armor type, which is written as one
 * byte after the base fields. On the client, Execute looks up the item by id or creates an
 * ArmorItem, applies the base fields and then the type.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Items;

namespace ThePit.Logic.Network.Commands
{
    public class CreateArmorItemCommand : CreateEquipmentItemCommand
    {
        public ArmorType MyType;

        public override byte TypeIdentityByte
        {
            get { return PitCommandType.CommandCreateArmorItem; }
        }

        public void Set(ArmorItem value)
        {
            // Base fields are copied first, and then the armor-specific type is copied.
            base.Set(value);
            MyType = value.Type;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            base.Serialize(data);
            // The type goes on the wire after the base fields, and Deserialize reads it back in
            // the same position.
            data.Write((byte)MyType);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            base.Deserialize(data);
            MyType = (ArmorType)data.GetByte();
        }

        public override void Execute(IPitClient client)
        {
            // A missing id and an id held by an item that is not an ArmorItem both give null here,
            // and both lead to a new ArmorItem being created.
            var item = client.Items.Get(ItemId) as ArmorItem;

            if (item == null)
            {
                item = new ArmorItem
                {
                    Id = ItemId
                };
                client.Items.Add(item);
            }

            Execute(client, item);

            // The type is set after the base fields, and the Type setter recomputes move speed and
            // notifies only when the type actually changes.
            item.Type = MyType;
        }
    }
}
