/*
 * Holds a player's moderation flags and reward tier and pushes changes over the network. Each
 * setter raises OnChanged only when the value actually changes. GetNetCommand copies the whole
 * object into one reused SetPlayerModStatusCommand, and PreSendTo sends the owning player first.
 */
using System.Collections.Generic;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Players;
using NUtility.Shared.Network;
using NUtility;
using ThePit.Logic;

namespace ThePit.Logic.Players
{
	public class PlayerModStatus : SbNetSendable
	{
		public readonly PitPlayer Player;

		/// <summary>
		/// Both flags start false, and the reward tier starts at the enum's default value.
		/// </summary>
		private bool _banned = false;
		private bool _echoed = false;
		private DireRewardTier _rewardTier;

		private SetPlayerModStatusCommand _command;

		public bool Banned
		{
			get { return _banned; }
			set
			{
				if (_banned == value)
				{
					return;
				}
				_banned = value;
				this.OnChanged();
			}
		}

		public bool Echoed
		{
			get { return _echoed; }
			set
			{
				if (_echoed == value)
				{
					return;
				}

				_echoed = value;
				this.OnChanged();
			}
		}

		public DireRewardTier RewardTier
		{
			get { return _rewardTier; }
			set
			{
				if (_rewardTier == value)
				{
					return;
				}

				_rewardTier = value;
				this.OnChanged();
			}
		}

		public PlayerModStatus(PitPlayer player)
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
			if (null == _command)
			{
				_command = new SetPlayerModStatusCommand();
			}
			
			// The command is refilled on every call, so it carries the current values rather than
			// those at the time it was created.
			_command.Set(this);
			return _command;
		}
	}
}
