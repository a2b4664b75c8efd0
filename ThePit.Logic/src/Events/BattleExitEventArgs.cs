/*
 * Debug-filtered game event raised on leaving a battle; its log line is the fixed text "Exit
 * Battle".
 */
using System.Linq;
using NUtility;
using ThePit.Logic.Client;

namespace ThePit.Logic.Events
{
	public class BattleExitEventArgs : GameEventArgs
	{
		public override ChatFilterType Filter { get { return ChatFilterType.Debug; } }

		#region Logic

		public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
		{
			sb.Append("Exit Battle");
		}

		#endregion
	}
}
