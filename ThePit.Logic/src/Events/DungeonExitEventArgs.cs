/*
 * Debug-filtered game event for leaving a dungeon; it appends the fixed text "Exit Dungeon" to the
 * given builder.
 */
using System.Linq;
using NUtility;
using ThePit.Logic.Client;

namespace ThePit.Logic.Events
{
	public class DungeonExitEventArgs : GameEventArgs
	{
		public override ChatFilterType Filter { get { return ChatFilterType.Debug; } }

		#region Logic

		public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
		{
			sb.Append("Exit Dungeon");
		}

		#endregion
	}
}
