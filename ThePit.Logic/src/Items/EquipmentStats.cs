/*
 * Holds the stats of one equipment item plus an optional relic bonus, and sends them to clients as
 * a SetEquipmentStatsCommand. The bonus setter calls OnChanged only when the relic actually
 * changes.
 */
namespace ThePit.Logic.Items
{
	using ThePit.Logic.Dungeons;
	using ThePit.Logic.Network.Commands;
	using NUtility.Shared.Network;
	using System.Collections.Generic;

	public class EquipmentStats : PitStats
	{
		public readonly EquipmentItem Item;

		private DungeonRelic _relicBonus;
		private SetEquipmentStatsCommand _command;

		public DungeonRelic RelicBonus
		{
			get { return _relicBonus; }
			set
			{
				if (_relicBonus == value) return;

				_relicBonus = value;
				this.OnChanged();
			}
		}

		public EquipmentStats(EquipmentItem item)
		{
			this.Item = item;
		}

		protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
		{
			// The item is sent first because SetEquipmentStatsCommand.Execute fetches it by id on
			// the client and casts it to equipment.
			this.Item.SendTo(session, tested);
		}

		protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
		{
		}

		protected override ISbNetCommand GetNetCommand()
		{
			// Each stats object keeps one command, which is refilled on every call.
			if (_command == null) _command = new SetEquipmentStatsCommand();
			_command.Set(this);

			return _command;
		}
	}
}
