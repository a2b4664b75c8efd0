/*
 * Adds the item's enchantment to the shared item fields for equipment items. It appends one byte
 * after the base fields on the wire. Concrete subclasses call its protected Set and Execute.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Players;
using ThePit.Logic.Battles;
using ThePit.Logic.Events;
using ThePit.Logic.Items;
using ThePit.Logic.Guilds;
using ThePit.Logic.Crafting;

namespace ThePit.Logic.Network.Commands;

public abstract class CreateEquipmentItemCommand : CreateItemCommand
{
    /// <summary>
    /// Private, so subclasses can reach it only through Set, Serialize, Deserialize and Execute
    /// here.
    /// </summary>
    private EnchantType Enchant;

    protected void Set(EquipmentItem value)
    {
        base.Set(value);
        Enchant = value.Enchant;
    }

    public override void Serialize(IBinaryBuffer data)
    {
        base.Serialize(data);
        // Written last so it sits right after the base fields; any subclass fields follow it.
        data.Write((byte) Enchant);
    }

    public override void Deserialize(IBinaryBuffer data)
    {
        base.Deserialize(data);
        Enchant = (EnchantType) data.GetByte();
    }

    protected void Execute(IPitClient client, EquipmentItem value)
    {
        base.Execute(client, value);
        value.Enchant = Enchant;
    }
}
