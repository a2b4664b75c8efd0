/*
 * Keeps marker asterisks in fighter and treasure map names in step with their flags, and checks a
 * chosen squad of fighters before it is used. ValidateSquad counts the non-null fighters and
 * passes each one through ValidateFighterForSquad. It stops at the first failure and hands back
 * that fighter's error text through the out parameter.
 */
using System;
using System.Collections.Generic;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Players;

namespace ThePit.Logic {
  public static class PitUtility {
    /// <summary>
    /// A hardcore fighter gets one trailing "*" ("Rex" becomes "Rex*"; "Rex*" is left alone). A
    /// non-hardcore fighter has every "*" removed, wherever it appears.
    /// </summary>
    public static void AssertHardcoreFighterName(PitFighter fighter) {
      if (fighter.IsHardcore) {
        if (!fighter.Name.EndsWith("*")) {
          fighter.Name = fighter.Name + "*";
        }
      } else if (fighter.Name.Contains("*")) {
        fighter.Name = fighter.Name.Replace("*", "");
      }
    }

    /// <summary>
    /// Uses the same "*" rule as fighters, but the marker goes on maps flagged NoDrop or BasicItem.
    /// </summary>
    public static void AssertTreasureMapName(ConsumableItem map) {
      if (map.NoDrop || map.BasicItem) {
        if (!map.Name.EndsWith("*")) {
          map.Name = map.Name + "*";
        }
      } else if (map.Name.Contains("*")) {
        map.Name = map.Name.Replace("*", "");
      }
    }

    /// <summary>
    /// Null entries are skipped and not counted. Fighter checks run during the loop, so with min 1
    /// and max 3, four fighters where one is busy reports the busy fighter, not the size. With min
    /// 3 and two valid fighters, it reports "at least 3". An empty selection always fails with its
    /// own message, even if minSquadSize is 0.
    /// </summary>
    public static bool ValidateSquad(int minSquadSize, int maxSquadSize, bool testFighterStatus, PitPlayer leader, IEnumerable<PitFighter> fighters, out string errorMsg) {
      if (leader == null) {
        errorMsg = "Player leader is null!";
        return false;
      }

      var count = 0;
      foreach (var fighter in fighters) {
        if (fighter == null) {
          continue;
        }

        count++;

        if (!ValidateFighterForSquad(leader, fighter, testFighterStatus, out errorMsg)) {
          return false;
        }
      }
      
      if (count == 0) {
        errorMsg = "You must select a fighter!";
        return false;
      }
      
      if (count < minSquadSize) {
        errorMsg = $"You must select at least {minSquadSize} fighters!";
        return false;
      }

      if (count > maxSquadSize) {
        errorMsg = $"You may only select {maxSquadSize} fighters!";
        return false;
      }

      errorMsg = null;
      return true;
    }
    
    /// <summary>
    /// Checks run in order: busy status (only when testStatus is set; NULL status means idle), then
    /// ownership by reference equality with leader, then a pending sale. The first check that fails
    /// sets the message.
    /// </summary>
    public static bool ValidateFighterForSquad(PitPlayer leader, PitFighter fighter, bool testStatus, out string errorMsg) {
      if (testStatus && fighter.Status != FighterStatusType.NULL) {
        errorMsg = $"{fighter.Name} is busy! ({fighter.Status.GetName()})";
        return false;
      }

      if (fighter.Player != leader) {
        errorMsg = $"{leader.Name} does not control {fighter.Name}!";
        return false;
      }

      if (fighter.IsForSale) {
        errorMsg = $"{fighter.Name} is for sale!\nCancel the fighter's auction first!";
        return false;
      }

      errorMsg = null;
      return true;
    }
  }
}
