/*
 * Holds a seconds counter, one integer per Last...Id property and a UTC save time as plain
 * settable properties, with no logic of its own.
 */
using System;

namespace ThePit.Logic
{
	public class GameVariables
	{
		public int ElapsedSeconds { get; set; }
		public int LastDungeonId { get; set; }
		public int LastItemId { get; set; }
		public int LastPlayerId { get; set; }
		public int LastFighterId { get; set; }
		public int LastGuildId { get; set; }
		public int LastBattleId { get; set; }
		public int LastSquadId { get; set; }
		public int LastMailId { get; set; }
		public int LastQuestId { get; set; }
		public DateTime LastSaveTimeUtc { get; set; }
	}
}
