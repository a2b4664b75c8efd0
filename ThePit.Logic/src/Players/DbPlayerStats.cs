/*
 * Keeps player counters for the rankings, a rolling record of recent rolls as comma-separated
 * text, and daily battle chain data. It builds on the shared stats base: Get answers the player
 * rank types itself and passes any other type to the base class.
 */
using System;
using NUtility.Shared;

namespace ThePit.Logic.Players {
  public class DbPlayerStats : DbStatsShared<DbPlayerStats> {
    public int TutorialStep;

    public int HoursPlayed;
    public int LastOnlineDays;
    public int DaysInGuild;
    public int TotalOrders;
    public int TotalSilversOrdered;
    public int CurrentGuildSilversEarned;
    public int CurrentGuildSilversDonated;
    public int CurrentGuildQuests; // Record this with "Guild" tagged Quest complete
    public int TilesExplored;
    public int MapsExplored;
    public int QuickTravelExplored;
    public int WinningStreak;
    public int LongestWinningStreak;
    
    public string LastRolls;
    public DateTime LastDailyBattleUtc;
    public int DailyBattleChain;
    public int LongestDailyChain;

    public DbPlayerStats() {
      // Seeds the roll history with five entries of 50, so LastRolls is never empty.
      LastRolls = "50,50,50,50,50";
    }

    /// <summary>
    /// Resets only the four per-guild counters; lifetime stats are kept.
    /// </summary>
    public void OnLeaveGuild() {
      CurrentGuildSilversEarned = 0;
      CurrentGuildSilversDonated = 0;
      CurrentGuildQuests = 0;
      DaysInGuild = 0;
    }

    /// <summary>
    /// Appends ", roll". Once the text reaches 400 characters, only the oldest entry, up to and
    /// including the first comma, is dropped. One entry is trimmed per call, so the length stays
    /// near 400.
    /// </summary>
    public void AddRoll(int roll) {
      LastRolls += "," + roll;
      if (LastRolls.Length >= 400) {
        int idx = LastRolls.IndexOf(",", StringComparison.OrdinalIgnoreCase);
        LastRolls = LastRolls.Substring(idx + 1);
      }
    }

    /// <summary>
    /// Zeroes the two order totals, for example before the stats are shown to someone else.
    /// </summary>
    public void ClearPrivateInfo() {
      TotalOrders = 0;
      TotalSilversOrdered = 0;
    }

    /// <summary>
    /// A shallow copy of every field, base fields included. LastRolls is an immutable string, so
    /// the copy and the original cannot change each other's roll text.
    /// </summary>
    public DbPlayerStats Clone() {
      return (DbPlayerStats) MemberwiseClone();
    }

    /// <summary>
    /// The base count is updated first; the guild-only counter then also rises for Guild quests.
    /// </summary>
    public override void IncrementQuest(Quests.PitQuestType type, RarityType rarity) {
      base.IncrementQuest(type, rarity);
      
      if (type == Quests.PitQuestType.Guild) {
        CurrentGuildQuests++;
      }
    }

    /// <summary>
    /// Seven player rank types map to fields here; any other type, such as guild types, falls
    /// through to the base class.
    /// </summary>
    public override long Get(StatRankType type) {
      switch (type) {
        case StatRankType.PlayerHoursPlayed: return HoursPlayed;
        case StatRankType.PlayerTilesExplored: return TilesExplored;
        case StatRankType.PlayerMapsExplored: return MapsExplored;
        case StatRankType.PlayerQuickTravelExplored: return QuickTravelExplored;
        case StatRankType.PlayerWinningStreak: return WinningStreak;
        case StatRankType.PlayerLongestWinningStreak: return LongestWinningStreak;
        case StatRankType.PlayerLongestDailyChain: return LongestDailyChain;
      }

      return base.Get(type);
    }
  }
}
