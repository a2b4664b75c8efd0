/*
 * Sends a guild's statistics object together with its member, relic and treasure counts, thirteen
 * per-room guild-hall counts and a total bonus count. Set reads a GuildStats and narrows each
 * count to a byte. Serialize writes the guild id and then the stats object via its own Serialize,
 * followed by the byte counts, and Deserialize reads them back in the same order. Execute looks up
 * the guild on the client and overwrites every field of its Stats, including the DbObj.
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

public class SetGuildStatsCommand : ServerCommand
{
    public int GuildId;
    /// <summary>
    /// Written and read by its own Serialize and Deserialize, placed between the guild id and the
    /// counts.
    /// </summary>
    public DbPitStats Stats;

    public byte MemberCount;
    public byte RelicCount;
    public byte TreasureCount;
    public byte GuildHallCountBarracks;
    public byte GuildHallCountCorridor;
    public byte GuildHallCountEntrance;
    public byte GuildHallCountReliquary;
    public byte GuildHallCountForge;
    public byte GuildHallCountLibrary;
    public byte GuildHallCountGallery;
    public byte GuildHallCountCasino;
    public byte GuildHallCountArena;
    public byte GuildHallCountPrison;
    public byte GuildHallCountShrine;
    public byte GuildHallCountGauntlet;
    public byte GuildHallCountVault;
    public byte TotalBonusCount;

    public override byte TypeIdentityByte => 53;

    /// <summary>
    /// The guild id and the seventeen count bytes take 21 bytes; the other 32 must hold whatever
    /// Stats.Serialize writes.
    /// </summary>
    protected override int GetCacheBufferSize() => 53;

    public void Set(GuildStats value)
    {
        Cache = null;
        GuildId = value.Guild.Id;
        Stats = value.DbObj;
        // Each count is cast to a byte, so in the default unchecked context values above 255 wrap
        // around; for example 300 arrives as 44.
        MemberCount = (byte) value.MemberCount;
        RelicCount = (byte) value.RelicCount;
        TreasureCount = (byte) value.TreasureCount;
        GuildHallCountBarracks = (byte) value.GuildHallCountBarracks;
        GuildHallCountCorridor = (byte) value.GuildHallCountCorridor;
        GuildHallCountEntrance = (byte) value.GuildHallCountEntrance;
        GuildHallCountReliquary = (byte) value.GuildHallCountReliquary;
        GuildHallCountForge = (byte) value.GuildHallCountForge;
        GuildHallCountLibrary = (byte) value.GuildHallCountLibrary;
        GuildHallCountGallery = (byte) value.GuildHallCountGallery;
        GuildHallCountCasino = (byte) value.GuildHallCountCasino;
        GuildHallCountArena = (byte) value.GuildHallCountArena;
        GuildHallCountPrison = (byte) value.GuildHallCountPrison;
        GuildHallCountShrine = (byte) value.GuildHallCountShrine;
        GuildHallCountGauntlet = (byte) value.GuildHallCountGauntlet;
        GuildHallCountVault = (byte) value.GuildHallCountVault;
        TotalBonusCount = (byte) value.TotalBonusCount;
    }

    public override void Serialize(IBinaryBuffer data)
    {
        data.Write(GuildId);
        // The stats object sits between the guild id and the counts, so the reader must consume it
        // fully before the first count byte.
        Stats.Serialize(data);
        data.Write(MemberCount);
        data.Write(RelicCount);
        data.Write(TreasureCount);
        data.Write(GuildHallCountBarracks);
        data.Write(GuildHallCountCorridor);
        data.Write(GuildHallCountEntrance);
        data.Write(GuildHallCountReliquary);
        data.Write(GuildHallCountForge);
        data.Write(GuildHallCountLibrary);
        data.Write(GuildHallCountGallery);
        data.Write(GuildHallCountCasino);
        data.Write(GuildHallCountArena);
        data.Write(GuildHallCountPrison);
        data.Write(GuildHallCountShrine);
        data.Write(GuildHallCountGauntlet);
        data.Write(GuildHallCountVault);
        data.Write(TotalBonusCount);
    }

    public override void Deserialize(IBinaryBuffer data)
    {
        GuildId = data.GetInt();
        // A fresh stats object is built for each read and then filled from the buffer.
        Stats = new DbPitStats();
        Stats.Deserialize(data);
        MemberCount = data.GetByte();
        RelicCount = data.GetByte();
        TreasureCount = data.GetByte();
        GuildHallCountBarracks = data.GetByte();
        GuildHallCountCorridor = data.GetByte();
        GuildHallCountEntrance = data.GetByte();
        GuildHallCountReliquary = data.GetByte();
        GuildHallCountForge = data.GetByte();
        GuildHallCountLibrary = data.GetByte();
        GuildHallCountGallery = data.GetByte();
        GuildHallCountCasino = data.GetByte();
        GuildHallCountArena = data.GetByte();
        GuildHallCountPrison = data.GetByte();
        GuildHallCountShrine = data.GetByte();
        GuildHallCountGauntlet = data.GetByte();
        GuildHallCountVault = data.GetByte();
        TotalBonusCount = data.GetByte();
    }

    public override void Execute(IPitClient client)
    {
        // The guild must already exist on the client; its Stats is used without a null check.
        var guild = client.Guilds.Get(GuildId);
        var stats = guild.Stats;
        // The received stats object replaces the guild's DbObj whole instead of being merged into
        // it.
        stats.DbObj = Stats;
        stats.MemberCount = MemberCount;
        stats.RelicCount = RelicCount;
        stats.TreasureCount = TreasureCount;
        stats.GuildHallCountBarracks = GuildHallCountBarracks;
        stats.GuildHallCountCorridor = GuildHallCountCorridor;
        stats.GuildHallCountEntrance = GuildHallCountEntrance;
        stats.GuildHallCountReliquary = GuildHallCountReliquary;
        stats.GuildHallCountForge = GuildHallCountForge;
        stats.GuildHallCountLibrary = GuildHallCountLibrary;
        stats.GuildHallCountGallery = GuildHallCountGallery;
        stats.GuildHallCountCasino = GuildHallCountCasino;
        stats.GuildHallCountArena = GuildHallCountArena;
        stats.GuildHallCountPrison = GuildHallCountPrison;
        stats.GuildHallCountShrine = GuildHallCountShrine;
        stats.GuildHallCountGauntlet = GuildHallCountGauntlet;
        stats.GuildHallCountVault = GuildHallCountVault;
        stats.TotalBonusCount = TotalBonusCount;
    }
}
