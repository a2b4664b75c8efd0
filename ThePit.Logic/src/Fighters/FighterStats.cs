/*
 * Holds the stats of one fighter, extending the shared stats with a relic bonus and a win streak,
 * and sends them to clients as a SetFighterStatsCommand. Each setter calls OnChanged only when the
 * new value differs from the stored one.
 */
namespace ThePit.Logic.Fighters
{
	using ThePit.Logic.Dungeons;
	using ThePit.Logic.Network.Commands;
	using NUtility.Shared.Network;
	using System.Collections.Generic;

	public class FighterStats : PitStats
	{
		public readonly PitFighter Fighter;

		private DungeonRelic _relicBonus;
		private int _winStreak;

		private SetFighterStatsCommand _command;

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

		public int WinStreak
		{
			get { return _winStreak; }
			set
			{
				if (_winStreak == value) return;

				_winStreak = value;
				this.OnChanged();
			}
		}

		public FighterStats(PitFighter fighter)
		{
			this.Fighter = fighter;
		}

		protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
		{
			// The fighter is sent before its stats because the client's
			// SetFighterStatsCommand.Execute looks the fighter up by id and reads its Stats.
			this.Fighter.SendTo(session, tested);
		}

		protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
		{
		}

		protected override ISbNetCommand GetNetCommand()
		{
			// Each stats object keeps one command, which is refilled from the current values on
			// every call.
			if (_command == null) _command = new SetFighterStatsCommand();
			_command.Set(this);

			return _command;
		}
	}
}
