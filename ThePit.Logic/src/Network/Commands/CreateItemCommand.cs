/*
 * Holds the fields shared by all item commands: id, name, rarity, durability, level, three flags
 * and the crafter stamp. Set and Execute are protected, so only subclasses call them. Each
 * subclass serializes these fields first and then appends its own, and Execute overloads in
 * subclasses copy these fields onto the client item before their own.
 */
using System.Text;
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

public abstract class CreateItemCommand : ServerCommand
{
    public int ItemId;
    private string? _name;
    private RarityType _rarity;
    private byte _durability;
    private byte _level;
    private bool _noDrop;
    private bool _isMasterwork;
    private bool _basicItem;
    private string? _crafterStamp;

    /// <summary>
    /// Subclasses don't override this, so the constant has to cover their fields too. The base
    /// fixed fields take 10 bytes, and the consumable command adds 12 more. The name and crafter
    /// stamp must be non-null when this runs.
    /// </summary>
    protected override int GetCacheBufferSize() => 31 + _name!.Length + _crafterStamp!.Length;

    protected void Set(PitItem value)
    {
        // Resetting Cache first happens on every Set in these commands, before any field takes a
        // new value.
        Cache = null;
        ItemId = value.Id;
        _name = value.Name;
        _rarity = value.Rarity;
        _durability = value.Durability;
        _level = value.Level;
        _noDrop = value.NoDrop;
        _isMasterwork = value.IsMasterwork;
        _basicItem = value.BasicItem;
        _crafterStamp = value.CrafterStamp;
    }

    public override void Serialize(IBinaryBuffer data)
    {
        // The write order here is the read order in Deserialize; moving a field on one side only
        // would shift every later field.
        data.Write(ItemId);
        data.Write(_name!);
        data.Write((byte) _rarity);
        data.Write(_durability);
        data.Write(_level);
        data.Write(_noDrop);
        data.Write(_isMasterwork);
        data.Write(_basicItem);
        data.Write(_crafterStamp!);
    }

    public override void Deserialize(IBinaryBuffer data)
    {
        ItemId = data.GetInt();
        _name = data.GetString();
        _rarity = (RarityType) data.GetByte();
        _durability = data.GetByte();
        _level = data.GetByte();
        _noDrop = data.GetBool();
        _isMasterwork = data.GetBool();
        _basicItem = data.GetBool();
        _crafterStamp = data.GetString();
    }

    protected void Execute(IPitClient client, PitItem value)
    {
        value.Name = _name;
        value.Rarity = _rarity;
        value.Durability = _durability;
        value.Level = _level;
        value.NoDrop = _noDrop;
        value.IsMasterwork = _isMasterwork;
        value.BasicItem = _basicItem;
        value.CrafterStamp = _crafterStamp;
        // Marking the item loaded here means that an item first made as a bare placeholder becomes
        // complete once this runs.
        value.IsLoaded = true;
    }
}
