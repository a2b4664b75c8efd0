/*
 * Holds a player's item, fighter and squad slot limits and prices their expansion. Items and
 * fighters grow by 3 per step and record how many steps were bought, while squads grow by 1. The
 * setters clamp values between the starting value and the hard cap and raise OnChanged only on
 * change. The Increase methods write the fields directly and always raise it. GetNetCommand copies
 * the whole object into one reused SetPlayerCapsCommand.
 */
using System.Collections.Generic;
using ThePit.Logic.Network.Commands;
using ThePit.Logic.Players;
using NUtility.Shared.Network;
using NUtility;
using ThePit.Logic;

namespace ThePit.Logic.Players
{
	public class PlayerCaps : SbNetSendable
	{
		public const int FIGHTER_STARTING_MAX = 9;
		public const int ITEM_STARTING_MAX = 15;
		public const int SQUAD_STARTING_MAX = 3;

		public const int ITEM_CAP_MAX = 123;
		public const int FIGHTER_CAP_MAX = 122;
		public const int SQUAD_CAP_MAX = 8;
		
		public readonly PitPlayer Player;

		private int _items = ITEM_STARTING_MAX;
		private int _fighters = FIGHTER_STARTING_MAX;
		private int _squads = SQUAD_STARTING_MAX;

		private byte _increaseCountItems;
		private byte _increaseCountFighters;

		private SetPlayerCapsCommand _command;

		public bool CanIncreaseItems
		{
			// True while another 3-slot step fits under the cap: from 15, the slots go 15, 18, ...
			// up to 123, and at 123 the next cap of 126 is refused.
			get { return this.NextItemsCap <= ITEM_CAP_MAX; }
		}

		public bool CanIncreaseFighters
		{
			// Starting at 9, the steps reach 120; the next cap from there is 123, which exceeds
			// 122, so increments stop at 120 even though the setter accepts values up to 122.
			get { return this.NextFightersCap <= FIGHTER_CAP_MAX; }
		}

		public bool CanIncreaseSquads
		{
			get { return _squads < SQUAD_CAP_MAX; }
		}

		public int IncreaseItemsCost
		{
			get
			{
				// The price switches at 30 slots: 15 through 27 cost the minor amount, and 30 and
				// above cost the major amount.
				if (_items >= 30)
				{
					return SilverCost.EXPAND_SLOTS_MAJOR;
				}

				return SilverCost.EXPAND_SLOTS_MINOR;
			}
		}

		public int IncreaseFightersCost
		{
			get
			{
				if (_fighters >= 30)
				{
					return SilverCost.EXPAND_SLOTS_MAJOR;
				}

				return SilverCost.EXPAND_SLOTS_MINOR;
			}
		}

		public int IncreaseSquadsCost
		{
			get
			{
				// At or above the cap of 8, the price returned is int.MaxValue.
				if (_squads >= SQUAD_CAP_MAX)
				{
					return int.MaxValue;
				}
				// Prices by current squad count: 3 or fewer cost 1000, 4 costs 10000, 5 costs
				// 25000, 6 costs 50000 and 7 costs 100000.
				if (_squads <= SQUAD_STARTING_MAX)
				{
					return 1000;
				}
				if (_squads == 4)
				{
					return 10000;
				}
				if (_squads == 5)
				{
					return 25000;
				}
				if (_squads == 6)
				{
					return 50000;
				}

				return 100000;
			}
		}

		public int NextItemsCap
		{
			get { return _items + 3; }
		}

		public int NextFightersCap
		{
			get { return _fighters + 3; }
		}

		public int NextSquadsCap
		{
			get { return _squads + 1; }
		}

		public int Items
		{
			get { return _items; }
			set
			{
				// Out-of-range values are clamped before the equality check; for example, 10
				// becomes 15 and 200 becomes 123.
				if (value < ITEM_STARTING_MAX)
				{
					value = ITEM_STARTING_MAX;
				}
				else if (value > ITEM_CAP_MAX)
				{
					value = ITEM_CAP_MAX;
				}

				if (_items == value)
				{
					return;
				}

				_items = value;
				this.OnChanged();
			}
		}

		public int Fighters
		{
			get { return _fighters; }
			set
			{
				if (value < FIGHTER_STARTING_MAX)
				{
					value = FIGHTER_STARTING_MAX;
				}
				else if (value > FIGHTER_CAP_MAX)
				{
					value = FIGHTER_CAP_MAX;
				}

				if (_fighters == value)
				{
					return;
				}

				_fighters = value;
				this.OnChanged();
			}
		}

		public int Squads
		{
			get { return _squads; }
			set
			{
				if (value < SQUAD_STARTING_MAX)
				{
					value = SQUAD_STARTING_MAX;
				}
				else if (value > SQUAD_CAP_MAX)
				{
					value = SQUAD_CAP_MAX;
				}

				if (_squads == value)
				{
					return;
				}

				_squads = value;
				this.OnChanged();
			}
		}

		public byte IncreaseCountItems
		{
			get { return _increaseCountItems; }
			set
			{
				if (_increaseCountItems == value)
				{
					return;
				}

				_increaseCountItems = value;
				this.OnChanged();
			}
		}

		public byte IncreaseCountFighters
		{
			get { return _increaseCountFighters; }
			set
			{
				if (_increaseCountFighters == value)
				{
					return;
				}

				_increaseCountFighters = value;
				this.OnChanged();
			}
		}

		public PlayerCaps(PitPlayer player)
		{
			this.Player = player;
		}

		public void IncreaseItems()
		{
			// Skips both CanIncreaseItems and the setter's clamp, and the byte counter wraps to 0
			// after 255.
			_increaseCountItems++;
			_items = this.NextItemsCap;
			this.OnChanged();
		}

		public void IncreaseSquads()
		{
			// Squad increases keep no purchase counter.
			_squads = this.NextSquadsCap;
			this.OnChanged();
		}

		public void IncreaseFighters()
		{
			_increaseCountFighters++;
			_fighters = this.NextFightersCap;
			this.OnChanged();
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
				_command = new SetPlayerCapsCommand();
			}
			
			_command.Set(this);
			return _command;
		}
	}
}
