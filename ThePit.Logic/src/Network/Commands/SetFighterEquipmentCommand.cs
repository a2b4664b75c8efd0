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

/// <summary>
/// Replaces all four equipment slots of a known fighter. Unknown item ids get empty placeholder
/// items of the slot's type.
/// </summary>
public class SetFighterEquipmentCommand : ServerCommand
{
    public int FighterId;
    public int MainHandId;
    public int OffhandId;
    public int ArmorId;
    public int TrinketId;

    public override byte TypeIdentityByte => 13;

    /// <summary>
    /// Five ints make 20 bytes.
    /// </summary>
    protected override int GetCacheBufferSize() => 20;

    public void Set(FighterEquipment value)
    {
        Cache = null;
        FighterId = value.Fighter.Id;
        MainHandId = value.MainHand == null ? int.MinValue : value.MainHand.Id;
        OffhandId = value.Offhand == null ? int.MinValue : value.Offhand.Id;
        ArmorId = value.Armor == null ? int.MinValue : value.Armor.Id;
        TrinketId = value.Trinket == null ? int.MinValue : value.Trinket.Id;
    }

    public override void Serialize(IBinaryBuffer data)
    {
        data.Write(FighterId);
        data.Write(MainHandId);
        data.Write(OffhandId);
        data.Write(ArmorId);
        data.Write(TrinketId);
    }

    public override void Deserialize(IBinaryBuffer data)
    {
        FighterId = data.GetInt();
        MainHandId = data.GetInt();
        OffhandId = data.GetInt();
        ArmorId = data.GetInt();
        TrinketId = data.GetInt();
    }

    public override void Execute(IPitClient client)
    {
        // The fighter must already exist locally, since there is no null check before its
        // equipment is used.
        var value = client.Fighters.Get(FighterId);
        var equipment = value.Equipment;
        // The old slot contents are captured before anything is reassigned, so the change test at
        // the end can compare against them.
        var mainHand = equipment.MainHand;
        var offhand = equipment.Offhand;
        var armor = equipment.Armor;
        var trinket = equipment.Trinket;
        // An id that refers to an item of a different type casts to null, and then a new
        // placeholder is added under the same id.
        var value2 = client.Items.Get(MainHandId) as WeaponItem;
        var value3 = client.Items.Get(OffhandId) as WeaponItem;
        var value4 = client.Items.Get(ArmorId) as ArmorItem;
        var value5 = client.Items.Get(TrinketId) as TrinketItem;
        if (value2 == null && MainHandId != int.MinValue)
        {
            value2 = new WeaponItem
            {
                Id = MainHandId
            };
            client.Items.Add(value2);
        }
        if (value3 == null && OffhandId != int.MinValue)
        {
            value3 = new WeaponItem
            {
                Id = OffhandId
            };
            client.Items.Add(value3);
        }
        if (value4 == null && ArmorId != int.MinValue)
        {
            value4 = new ArmorItem
            {
                Id = ArmorId
            };
            client.Items.Add(value4);
        }
        if (value5 == null && TrinketId != int.MinValue)
        {
            value5 = new TrinketItem
            {
                Id = TrinketId
            };
            client.Items.Add(value5);
        }
        equipment.MainHand = value2;
        equipment.Offhand = value3;
        equipment.Armor = value4;
        equipment.Trinket = value5;
        // The change event fires only for the local player's fighters, and only when at least one
        // slot actually changed.
        if (client.MyPlayer != null && value.Player == client.MyPlayer && 
            (mainHand != equipment.MainHand || offhand != equipment.Offhand || armor != equipment.Armor || trinket != equipment.Trinket))
        {
            var e = new ShowFighterEquipmentChangeEventArgs(value);
            client.FireEvent(e);
        }
    }
}
