/*
 * Sends a squad's name, owner, dungeon, AI type, leader looks, display name and battle flags to
 * the client. Set reads a PitSquad, and Serialize and Deserialize keep one field order. Execute
 * finds or adds the squad by id. For a player or dungeon id the client doesn't have yet, it builds
 * a "LOADING" placeholder. Later create commands for those ids then complete the same object. The
 * display-name override is only applied when the client's squad has none yet.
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

public class CreateSquadCommand : ServerCommand
{
    public int Id;
    public string? Name;
    public int PlayerId;
    public int DungeonId;
    public FighterAiType AiType;
    public RaceType LeaderRace;
    public SexType LeaderSex;
    public string? DisplayNameOverride;
    public bool IsSkullReady;
    public byte CombatPriority;
    public bool InvasionNpc;

    public override byte TypeIdentityByte => 39;

    /// <summary>
    /// Fixed fields: 4+4+4 ints, 3 enum bytes, 2 bools and 1 byte make 21, plus one per string
    /// character. Set leaves Name non-null only if the squad's name is, so it must not be null
    /// here; Set always leaves DisplayNameOverride non-null.
    /// </summary>
    protected override int GetCacheBufferSize() => 21 + Name!.Length + DisplayNameOverride!.Length;

    public void Set(PitSquad value)
    {
        Cache = null;
        Id = value.Id;
        Name = value.Name;
        // Player and MyDungeon are dereferenced directly, so the squad must have both before Set
        // is called.
        PlayerId = value.Player.Id;
        DungeonId = value.MyDungeon.Id;
        AiType = value.AiType;
        LeaderRace = value.LeaderRace;
        LeaderSex = value.LeaderSex;
        // Mapping null to an empty string keeps the override writable and its length countable in
        // GetCacheBufferSize.
        DisplayNameOverride = value.DisplayNameOverride ?? string.Empty;
        IsSkullReady = value.IsSkullReady;
        CombatPriority = value.CombatPriority;
        InvasionNpc = value.InvasionNpc;
    }

    public override void Serialize(IBinaryBuffer data)
    {
        data.Write(Id);
        data.Write(Name!);
        data.Write(PlayerId);
        data.Write(DungeonId);
        data.Write((byte) AiType);
        data.Write((byte) LeaderRace);
        data.Write((byte) LeaderSex);
        data.Write(DisplayNameOverride!);
        data.Write(IsSkullReady);
        data.Write(CombatPriority);
        data.Write(InvasionNpc);
    }

    public override void Deserialize(IBinaryBuffer data)
    {
        Id = data.GetInt();
        Name = data.GetString();
        PlayerId = data.GetInt();
        DungeonId = data.GetInt();
        AiType = (FighterAiType) data.GetByte();
        LeaderRace = (RaceType) data.GetByte();
        LeaderSex = (SexType) data.GetByte();
        DisplayNameOverride = data.GetString();
        IsSkullReady = data.GetBool();
        CombatPriority = data.GetByte();
        InvasionNpc = data.GetBool();
    }

    public override void Execute(IPitClient client)
    {
        // Reusing an existing squad keeps references held by fighters or other objects pointing at
        // the updated object.
        if (!client.Squads.TryGetValue(Id, out var squad))
        {
            squad = new PitSquad(false)
            {
                Id = Id
            };
            client.Squads.Add(squad);
        }
        var player = client.Players.Get(PlayerId);
        // int.MinValue means "no player"; any other unknown id gets a placeholder that a later
        // player command can fill in.
        if (player == null && PlayerId != int.MinValue)
        {
            player = new PitPlayer(false)
            {
                Id = PlayerId,
                Name = "?LOADING?"
            };
            client.Players.Add(player);
        }
        var dungeon = client.Dungeons.Get(DungeonId);
        // Same rule as for the player: only a real, unknown dungeon id produces a placeholder.
        if (dungeon == null && DungeonId != int.MinValue)
        {
            dungeon = new PitDungeon(false)
            {
                Id = DungeonId,
                Name = "?LOADING?"
            };
            client.Dungeons.Add(dungeon);
        }
        squad.Name = Name;
        squad.Player = player;
        squad.MyDungeon = dungeon;
        squad.AiType = AiType;
        squad.LeaderRace = LeaderRace;
        squad.LeaderSex = LeaderSex;
        // A display name the client already holds wins over the received one. For example, a squad
        // holding a non-empty override keeps it, while a squad whose override is empty or null
        // takes the sent value.
        if (string.IsNullOrEmpty(squad.DisplayNameOverride))
        {
            squad.DisplayNameOverride = DisplayNameOverride;
        }
        squad.IsSkullReady = IsSkullReady;
        squad.CombatPriority = CombatPriority;
        squad.InvasionNpc = InvasionNpc;
        squad.IsLoaded = true;
    }
}
