/*
 * Maps between experience points and levels: a fixed table gives each level's XP threshold, GetXp
 * raises it by 15% per rebirth, and the two level getters search those thresholds in reverse. Any
 * lookup outside 1 to NPC_MAX_LVL throws.
 */
using System;

namespace ThePit.Logic
{
	//---------------------------------------------------------------
	public static class LevelHelper
	{
		public const int PC_MAX_LVL  = 20,
						 NPC_MAX_LVL = 50,
						 MAP_MAX_LVL = 40,
						 XP_LVL_1    = 500,
						 XP_MAX      = 20000000;

		private static int GetBaseXpByLevel(int level)
		{
			switch(level)
			{
				case 1:  return XP_LVL_1;
				case 2:  return 1000;
				case 3:  return 2000;
				case 4:  return 4000;
				case 5:  return 8000;
				case 6:  return 14000;
				case 7:  return 22000;
				case 8:  return 32000;
				case 9:  return 44000;
				case 10: return 58000;
				case 11: return 74000;
				case 12: return 92000;
				case 13: return 112000;
				case 14: return 134000;
				case 15: return 158000;
				case 16: return 184000;
				case 17: return 212000;
				case 18: return 242000;
				case 19: return 274000;
				case 20: return 308000;
				case 21: return 346000;
				case 22: return 388000;
				case 23: return 434000;
				case 24: return 484000;
				case 25: return 538000;
				case 26: return 596000;
				case 27: return 658000;
				case 28: return 724000;
				case 29: return 794000;
				case 30: return 868000;
			}

			if(level <= 0 || level > NPC_MAX_LVL)
				throw new ArgumentOutOfRangeException("level");

			// Levels 31 to 50 rise by 1,000,000 per level, so level 50 needs 20,000,000.
			return (level - 30) * 1000000;
		}
		//---------------------------------------------------------------
		public static int GetLevelAsInt(int xp, int rebirthCount)
		{
			if(xp <= XP_LVL_1)
				return 1;

			int maxXp = GetXp(NPC_MAX_LVL, rebirthCount);

			if(xp >= maxXp)
				return NPC_MAX_LVL;

			// Returns the first level whose next threshold exceeds xp: xp 3000 with no rebirths
			// stops at i = 3, since GetXp(4) = 4000. Because xp is below maxXp here, the loop
			// returns by i = 49 and never asks for level 51.
			for(int i = 1; i <= NPC_MAX_LVL; ++i)
				if(GetXp(i + 1, rebirthCount) > xp)
					return i;

			return NPC_MAX_LVL;
		}
		//---------------------------------------------------------------
		public static double GetLevelAsDouble(int xp, int rebirthCount)
		{
			if(xp <= XP_LVL_1)
				return 1;

			int intLevel = GetLevelAsInt(xp, rebirthCount);

			if(intLevel >= NPC_MAX_LVL)
				return NPC_MAX_LVL;

			double xpLvlMin = GetXp(intLevel, rebirthCount),
				   xpLvlMax = GetXp(intLevel + 1, rebirthCount);
			double minMaxDiff = xpLvlMax - xpLvlMin;
			double xpDiff = xp - xpLvlMin;
			// For example, xp 3000 gives 3 + (3000 - 2000) / (4000 - 2000) = 3.5.
			double percentOfRange = xpDiff / minMaxDiff;
			double doubleLevel = intLevel + percentOfRange;

			// With one rebirth, level 1 needs 575 XP, so xp 501 yields a negative fraction that is
			// clamped to 1 here.
			if(doubleLevel < 1)
				return 1;

			return doubleLevel;
		}
		//---------------------------------------------------------------
		public static int GetXp(int level, int rebirthCount)
		{
			if(rebirthCount <= 0)
				return GetBaseXpByLevel(level);

			double xp = GetBaseXpByLevel(level);

			// Two rebirths on level 2 give 1000 + 1000 * 2 * 0.15 = 1300, rounded to the nearest
			// int.
			return (int)Math.Round(xp + xp * rebirthCount * 0.15);
		}
	}
}
