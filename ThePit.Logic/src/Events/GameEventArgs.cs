/*
 * Defines the base types for game events: each event supplies a chat filter and writes its log
 * text into a builder, and battle events also carry their battle.
 */
using ThePit.Logic.Battles;
using ThePit.Logic.Client;

namespace ThePit.Logic.Events
{
	public abstract class GameEventArgs
	{
		public bool DelayPrint;

		public abstract void GetLogMessage(IPitClient client, IGameEventStringBuilder sb);
		public abstract ChatFilterType Filter { get; }
	}

	public abstract class BattleEventArgs: GameEventArgs
	{
		public readonly PitBattle Battle;

		protected BattleEventArgs(PitBattle battle)
		{
			Battle = battle;
		}
	}
}
