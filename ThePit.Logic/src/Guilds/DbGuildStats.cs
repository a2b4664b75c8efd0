/*
 * Holds per-guild integer counters for bonuses, members, relics and treasures, plus thirteen
 * GuildHallCount fields, on top of the shared stats base.
 */
namespace ThePit.Logic.Guilds
{
    /// <summary>
    /// The base DbStatsShared is given this type as its own type argument.
    /// </summary>
    public class DbGuildStats : DbStatsShared<DbGuildStats>
    {
        public int TotalBonusCount;
        public int MemberCount;
        public int RelicCount;
        public int TreasureCount;
        public int GuildHallCountBarracks;
        public int GuildHallCountCorridor;
        public int GuildHallCountEntrance;
        public int GuildHallCountReliquary;
        public int GuildHallCountForge;
        public int GuildHallCountLibrary;
        public int GuildHallCountGallery;
        public int GuildHallCountCasino;
        public int GuildHallCountArena;
        public int GuildHallCountPrison;
        public int GuildHallCountShrine;
        public int GuildHallCountGauntlet;
        public int GuildHallCountVault;
    }
}
