/*
 * Debug-filtered game event that carries the squad chosen when entering a dungeon, fixed at
 * construction; its log message adds no text.
 */
using NUtility;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;

namespace ThePit.Logic.Events
{
	public class DungeonEnterEventArgs : GameEventArgs
	{
		public readonly PitSquad SelectedSquad;

		#region Logic

		public override ChatFilterType Filter { get { return ChatFilterType.Debug; } }

		public DungeonEnterEventArgs(PitSquad selectedSquad)
		{
			SelectedSquad = selectedSquad;
		}

		public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
		{
		}

		#endregion
	}
}
