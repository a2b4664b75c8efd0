/*
 * A set of player option flags, where three default to on and three to off.
 */
using NUtility;

namespace ThePit.Logic.Players {
  public class DbPlayerSettings {
    public bool OfflineAi;
    public bool ProfanityFilter = true;
    public bool DungeonCameraSnapback = true;
    public bool AutoJoinBattles = true;
    public bool ChatTimestamps;
    public bool FullEvents;
  }
}
