/*
 * Debug-filtered game event that carries the battle being entered. Its log line is always the
 * fixed text "Battle Enter" and does not use the battle.
 */
namespace ThePit.Logic.Events
{
	using ThePit.Logic.Battles;
	using ThePit.Logic.Client;

	public class BattleEnterEventArgs : GameEventArgs
	{
		public readonly PitBattle Battle;

		public override ChatFilterType Filter
		{
			get { return ChatFilterType.Debug; }
		}

		public BattleEnterEventArgs(PitBattle battle)
		{
			this.Battle = battle;
		}

		public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
		{
			sb.Append("Battle Enter");
		}
	}
}
