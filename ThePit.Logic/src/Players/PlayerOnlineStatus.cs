/*
 * Tracks whether a player is online and pushes changes over the network. The setter raises
 * OnChanged only on a real change. GetNetCommand hands out one of two commands, each built on
 * first need and kept from then on.
 */
using System.Collections.Generic;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Players;
using NUtility.Shared.Network;
using NUtility;
using ThePit.Logic;

namespace ThePit.Logic.Players
{
	public class PlayerOnlineStatus : SbNetSendable
	{
		public readonly PitPlayer Player;

		private bool _isOnline;
		private SetPlayerOnlineStatusCommand _onlineCommand;
		private SetPlayerOnlineStatusCommand _offlineCommand;

		public bool IsOnline
		{
			get { return _isOnline; }
			set
			{
				if (_isOnline == value)
				{
					return;
				}

				_isOnline = value;
				this.OnChanged();
			}
		}

		public PlayerOnlineStatus(PitPlayer player)
		{
			this.Player = player;
		}

		protected override void PreSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
		{
			this.Player.SendTo(session, tested);
		}

		protected override void PostSendTo(ISbServerSession session, HashSet<ISbNetSendable> tested)
		{

		}

		protected override ISbNetCommand GetNetCommand()
		{
			if (_isOnline)
			{
				// Each command's player id and flag are fixed when it is built and never
				// refreshed, unlike the other status classes, which refill a single command on
				// each call.
				return _onlineCommand ?? (_onlineCommand = new SetPlayerOnlineStatusCommand() { PlayerId = this.Player.Id, IsOnline = true });
			}

			return _offlineCommand ?? (_offlineCommand = new SetPlayerOnlineStatusCommand() { PlayerId = this.Player.Id, IsOnline = false });
		}
	}
}
