/*
 * Adds the weapon type to the shared equipment-item create command and sends it as one byte after
 * the base fields. On the client, Execute reuses the WeaponItem with the matching id or adds a new
 * one, applies the base fields and then sets the type.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Items;

namespace ThePit.Logic.Network.Commands
{
    public class CreateWeaponItemCommand : CreateEquipmentItemCommand
    {
        public WeaponType MyType;

        public override byte TypeIdentityByte
        {
            get { return PitCommandType.CommandCreateWeaponItem; }
        }

        public void Set(WeaponItem value)
        {
            // The base equipment fields are copied before the weapon type.
            base.Set(value);
            MyType = value.Type;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            base.Serialize(data);
            // The weapon type is written after the base fields, and Deserialize reads it from the
            // same position.
            data.Write((byte)MyType);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            base.Deserialize(data);
            MyType = (WeaponType)data.GetByte();
        }

        public override void Execute(IPitClient client)
        {
            // If the id is unknown or belongs to a non-weapon item, the as cast yields null and a
            // new WeaponItem is created.
            var item = client.Items.Get(ItemId) as WeaponItem;

            if (item == null)
            {
                item = new WeaponItem
                {
                    Id = ItemId
                };
                client.Items.Add(item);
            }

            Execute(client, item);

            // The type is applied after the base Execute has run.
            item.Type = MyType;
        }
    }
}
