/*
 * Applies the main hand, offhand, armor and trinket a fighter has equipped, each sent as an item
 * id with int.MinValue meaning empty. Execute resolves each id against the client's items and
 * makes bare placeholder items for ids it hasn't seen. It then assigns all four slots. When the
 * fighter belongs to the local player and any slot object changed, it raises an equipment-change
 * event.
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

public class SetFighterEquipmentCommand : ServerCommand
{
    public int FighterId;
    public int MainHandId;
    public int OffhandId;
    public int ArmorId;
    public int TrinketId;

    public override byte TypeIdentityByte => 13;

    /// <summary>
    /// Five ints of four bytes each.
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
        // The fighter must already exist on the client; its Equipment is used without a null
        // check.
        var fighter = client.Fighters.Get(FighterId);
        var equipment = fighter.Equipment;
        // The old slot objects are kept so they can be compared after the new ones are assigned.
        var mainHand = equipment.MainHand;
        var offhand = equipment.Offhand;
        var armor = equipment.Armor;
        var trinket = equipment.Trinket;
        // The `as` casts give null when an id is unknown or is int.MinValue; the checks below then
        // tell an empty slot from a missing item.
        var newMainHand = client.Items.Get(MainHandId) as WeaponItem;
        var newOffhand = client.Items.Get(OffhandId) as WeaponItem;
        var newArmor = client.Items.Get(ArmorId) as ArmorItem;
        var newTrinket = client.Items.Get(TrinketId) as TrinketItem;
        // Placeholders carry only the id; a later create-item command for that id fills in the
        // rest.
        if (newMainHand == null && MainHandId != int.MinValue)
        {
            newMainHand = new WeaponItem
            {
                Id = MainHandId
            };
            client.Items.Add(newMainHand);
        }
        if (newOffhand == null && OffhandId != int.MinValue)
        {
            newOffhand = new WeaponItem
            {
                Id = OffhandId
            };
            client.Items.Add(newOffhand);
        }
        if (newArmor == null && ArmorId != int.MinValue)
        {
            newArmor = new ArmorItem
            {
                Id = ArmorId
            };
            client.Items.Add(newArmor);
        }
        if (newTrinket == null && TrinketId != int.MinValue)
        {
            newTrinket = new TrinketItem
            {
                Id = TrinketId
            };
            client.Items.Add(newTrinket);
        }
        equipment.MainHand = newMainHand;
        equipment.Offhand = newOffhand;
        equipment.Armor = newArmor;
        equipment.Trinket = newTrinket;
        // The comparison is by reference, so the event fires only when a slot now holds a
        // different item object. For example, if only the armor id changed, just that slot differs
        // and one event fires. Resending the same ids fires none.
        if (client.MyPlayer != null && fighter.Player == client.MyPlayer && 
            (mainHand != equipment.MainHand || offhand != equipment.Offhand || armor != equipment.Armor || trinket != equipment.Trinket))
        {
            var e = new ShowFighterEquipmentChangeEventArgs(fighter);
            client.FireEvent(e);
        }
    }
}
