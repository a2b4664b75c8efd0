/*
 * Tracks which battle a player is in and pushes changes over the network. Setting BattleId raises
 * OnChanged only on an actual change. GetNetCommand refills one reused
 * SetPlayerBattleStatusCommand with the player id and the current battle id.
 */
using System.Collections.Generic;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Players;
using NUtility.Shared.Network;
using NUtility;
using ThePit.Logic;

namespace ThePit.Logic.Players
{
	public class PlayerBattleStatus : SbNetSendable
	{
		public readonly PitPlayer Player;
		/// <summary>
		/// int.MinValue means "not in a battle" and InBattle tests for it, so assigning
		/// int.MinValue to BattleId takes the player out of battle.
		/// </summary>
		private int _battleId = int.MinValue;
		private SetPlayerBattleStatusCommand _command;

		public bool InBattle
		{
			get { return _battleId != int.MinValue; }
		}

		public int BattleId
		{
			get { return _battleId; }
			set
			{
				if (_battleId == value)
				{
					return;
				}

				_battleId = value;
				this.OnChanged();
			}
		}

		public PlayerBattleStatus(PitPlayer player)
		{
			this.Player = player;
		}

		protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
		{
			// The owning player is sent first, through the same tested set.
			this.Player.SendTo(session, tested);
		}

		protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
		{

		}

		protected override ISbNetCommand GetNetCommand()
		{
			if (null == _command)
			{
				_command = new SetPlayerBattleStatusCommand();
			}

			_command.Set(this.Player.Id, _battleId);
			return _command;
		}
	}
}
