/*
 * Represents a consumable item on the wire by adding its kind, race, pet, crafting and count
 * fields, plus a treasure-hunt dungeon id, to the base item fields. The server side fills it from
 * a ConsumableItem with Set and writes it with Serialize. The client reads it with Deserialize and
 * applies it with Execute. Execute creates the item if needed, lets the base class copy the shared
 * fields, then copies the consumable-only ones.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Players;
using System;
using ThePit.Logic.Battles;
using ThePit.Logic.Events;
using ThePit.Logic.Items;
using ThePit.Logic.Guilds;
using ThePit.Logic.Crafting;

namespace ThePit.Logic.Network.Commands;

public class CreateConsumableItemCommand : CreateItemCommand
{
    /// <summary>
    /// Each enum below travels as a single byte, so each of these enums must fit in 0–255 to
    /// round-trip.
    /// </summary>
    public ConsumableType Type;
    public RaceType RaceMeta;
    public PetType PetMeta;
    public CraftingMaterial CraftingMeta;
    public int CountMeta;
    public int TreasureHuntDungeonId;

    public override byte TypeIdentityByte => 61;

    public void Set(ConsumableItem value)
    {
        base.Set(value);
        Type = value.Type;
        RaceMeta = value.RaceMeta;
        PetMeta = value.PetMeta;
        CraftingMeta = value.CraftingMeta;
        CountMeta = value.CountMeta;
        // int.MinValue is the marker for "no dungeon"; Execute checks for it so it doesn't build a
        // placeholder.
        TreasureHuntDungeonId = value.TreasureHuntDungeon == null ? int.MinValue : value.TreasureHuntDungeon.Id;
    }

    public override void Serialize(IBinaryBuffer data)
    {
        // The base fields must come first on both sides, because Deserialize reads them back in
        // this same order.
        base.Serialize(data);
        data.Write((byte) Type);
        data.Write((byte) RaceMeta);
        data.Write((byte) PetMeta);
        data.Write((byte) CraftingMeta);
        data.Write(CountMeta);
        data.Write(TreasureHuntDungeonId);
    }

    public override void Deserialize(IBinaryBuffer data)
    {
        base.Deserialize(data);
        Type = (ConsumableType) data.GetByte();
        RaceMeta = (RaceType) data.GetByte();
        PetMeta = (PetType) data.GetByte();
        CraftingMeta = (CraftingMaterial) data.GetByte();
        CountMeta = data.GetInt();
        TreasureHuntDungeonId = data.GetInt();
    }

    public override void Execute(IPitClient client)
    {
        // A missing item and an item that exists but isn't a ConsumableItem both take this branch
        // and get a fresh ConsumableItem.
        if (!(client.Items.Get(ItemId) is ConsumableItem item))
        {
            item = new ConsumableItem
            {
                Id = ItemId
            };
            client.Items.Add(item);
        }
        // The base overload copies the shared item fields and marks the item loaded before the
        // consumable fields are applied.
        Execute(client, item);
        item.Type = Type;
        item.RaceMeta = RaceMeta;
        item.PetMeta = PetMeta;
        item.CraftingMeta = CraftingMeta;
        item.CountMeta = CountMeta;
        var treasureHuntDungeon = client.Dungeons.Get(TreasureHuntDungeonId);
        // An unknown dungeon gets a placeholder with a loading name; the next CreateDungeonCommand
        // for that id finds it and fills it in.
        if (treasureHuntDungeon == null && TreasureHuntDungeonId != int.MinValue)
        {
            treasureHuntDungeon = new PitDungeon(false)
            {
                Id = TreasureHuntDungeonId,
                Name = "??LOADING??"
            };
            client.Dungeons.Add(treasureHuntDungeon);
        }
        item.TreasureHuntDungeon = treasureHuntDungeon;
    }
}
