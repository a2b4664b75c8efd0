/*
 * Carries a dungeon's name, level, owning guild, region, gate key, map position and world-map
 * visuals to the client. Set fills the fields from a PitDungeon. Serialize and Deserialize must
 * keep the same field order. Execute either updates the client's existing dungeon with that id or
 * adds a new one, and then marks it loaded. Because it works that way, it also completes the
 * "LOADING" placeholders that other commands create for dungeons they don't know yet.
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

public class CreateDungeonCommand : ServerCommand
{
    public int Id;
    public string? Name;
    public byte Level;
    public int GuildId;
    public string? Region;
    public string? GateKey;
    public float MapX;
    public float MapY;
    public MapType WorldMapVisualMap;
    public MapWeather WorldMapVisualWeather;
    public int InvasionQuestId;

    public override byte TypeIdentityByte => 35;

    /// <summary>
    /// The fixed fields take 25 bytes of the 28: four ints, two floats, three single bytes and one
    /// bool. Each string character adds one more, so all three strings must be non-null by the time
    /// this runs.
    /// </summary>
    protected override int GetCacheBufferSize() => 28 + Name!.Length + Region!.Length + GateKey!.Length;

    public void Set(PitDungeon value)
    {
        Cache = null;
        Id = value.Id;
        Name = value.Name;
        Level = value.Level;
        // int.MinValue marks "no guild"; InvasionQuestId below uses the same marker.
        GuildId = value.Guild == null ? int.MinValue : value.Guild.Id;
        Region = value.Region;
        GateKey = value.GateKey;
        MapX = value.MapX;
        MapY = value.MapY;
        WorldMapVisualMap = value.WorldMapVisualMap;
        WorldMapVisualWeather = value.WorldMapVisualWeather;
        InvasionQuestId = value.InvasionQuest == null ? int.MinValue : value.InvasionQuest.Id;
    }

    public override void Serialize(IBinaryBuffer data)
    {
        data.Write(Id);
        data.Write(Name!);
        data.Write(Level);
        data.Write(GuildId);
        data.Write(Region!);
        // A constant zero byte and, further down, a constant false are part of the layout;
        // Deserialize reads both and discards them to stay aligned.
        data.Write((byte) 0);
        data.Write(GateKey!);
        data.Write(MapX);
        data.Write(MapY);
        data.Write((byte) WorldMapVisualMap);
        data.Write((byte) WorldMapVisualWeather);
        data.Write(false);
        data.Write(InvasionQuestId);
    }

    public override void Deserialize(IBinaryBuffer data)
    {
        Id = data.GetInt();
        Name = data.GetString();
        Level = data.GetByte();
        GuildId = data.GetInt();
        Region = data.GetString();
        data.GetByte();
        GateKey = data.GetString();
        MapX = data.GetFloat();
        MapY = data.GetFloat();
        WorldMapVisualMap = (MapType) data.GetByte();
        WorldMapVisualWeather = (MapWeather) data.GetByte();
        data.GetBool();
        InvasionQuestId = data.GetInt();
    }

    public override void Execute(IPitClient client)
    {
        // Looking the dungeon up by id lets this overwrite a placeholder made by a squad or item
        // command, keeping the same object other references already hold.
        if (!client.Dungeons.TryGetValue(Id, out var dungeon))
        {
            dungeon = new PitDungeon(false)
            {
                Id = Id
            };
            client.Dungeons.Add(dungeon);
        }
        dungeon.Name = Name;
        dungeon.Level = Level;
        // Guild and quest come from the client's collections without building placeholders, unlike
        // the squad and item commands.
        dungeon.Guild = client.Guilds.Get(GuildId);
        dungeon.Region = Region;
        dungeon.GateKey = GateKey;
        dungeon.MapX = MapX;
        dungeon.MapY = MapY;
        dungeon.WorldMapVisualMap = WorldMapVisualMap;
        dungeon.WorldMapVisualWeather = WorldMapVisualWeather;
        dungeon.InvasionQuest = client.Quests.Get(InvasionQuestId);
        dungeon.IsLoaded = true;
    }
}
