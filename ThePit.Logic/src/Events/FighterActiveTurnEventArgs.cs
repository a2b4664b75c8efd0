/*
 * Debug-filtered battle event marking a fighter's active turn and recording the player who
 * controls that fighter; it always passes 0 as the action time and adds no log text.
 */
using NUtility;
using ThePit.Logic.Battles;
using ThePit.Logic.Fighters;
using ThePit.Logic.Players;

namespace ThePit.Logic.Events
{
	public class FighterActiveTurnEventArgs : FighterBattleActionEventArgs
	{
		public readonly PitPlayer Controller;

		public override ChatFilterType Filter { get { return ChatFilterType.Debug; } }

		#region Logic

		public FighterActiveTurnEventArgs(PitBattle battle, PitFighter fighter, PitPlayer controller)
			: base(battle, fighter, 0)
		{
			Controller = controller;
		}

		public override void GetLogMessage(Client.IPitClient client, IGameEventStringBuilder sb)
		{
		}

		#endregion
	}
}
