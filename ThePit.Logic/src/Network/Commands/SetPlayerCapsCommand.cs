/*
 * Carries a player's item, fighter and squad caps and upgrade counts over the network, and on
 * execution writes them into that player's caps. Serialize and Deserialize must keep the same
 * field order.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Players;

namespace ThePit.Logic.Network.Commands
{
	/// <summary>
	/// Sets a player's item, fighter and squad caps and upgrade counts, creating a placeholder
	/// player if none is known.
	/// </summary>
	public class SetPlayerCapsCommand : ServerCommand
	{
		public int PlayerId;

		public int Items;

		public int Fighters;

		public int Squads;

		public byte IncreaseCountItems;

		public byte IncreaseCountFighters;

		/// <summary>
		/// The value 31 identifies this command type in the stream.
		/// </summary>
		public override byte TypeIdentityByte
		{
			get
			{
				return 31;
			}
		}

		/// <summary>
		/// Four 4-byte ints plus two single bytes, matching what Serialize writes.
		/// </summary>
		protected override int GetCacheBufferSize()
		{
			return 18;
		}

		public SetPlayerCapsCommand()
		{
		}

		public void Set(PlayerCaps value)
		{
			// Cache is reset before the fields take new values.
			this.Cache = null;
			this.PlayerId = value.Player.Id;
			this.Items = value.Items;
			this.Fighters = value.Fighters;
			this.Squads = value.Squads;
			this.IncreaseCountItems = value.IncreaseCountItems;
			this.IncreaseCountFighters = value.IncreaseCountFighters;
		}

		/// <summary>
		/// Reads in the order Serialize writes: player id, items, fighters, squads, then the two
		/// upgrade counts.
		/// </summary>
		public override void Deserialize(IBinaryBuffer data)
		{
			this.PlayerId = data.GetInt();
			this.Items = data.GetInt();
			this.Fighters = data.GetInt();
			this.Squads = data.GetInt();
			this.IncreaseCountItems = data.GetByte();
			this.IncreaseCountFighters = data.GetByte();
		}

		public override void Execute(IPitClient client)
		{
			PitPlayer player = client.Players.Get(this.PlayerId);
			// A player not yet known is added with the placeholder name "?LOADING?", so the caps
			// can be stored before the player's own data arrives.
			if (player == null)
			{
				player = new PitPlayer(false)
				{
					Id = this.PlayerId,
					Name = "?LOADING?"
				};
				client.Players.Add(player);
			}
			// The received values overwrite every cap field of the player.
			PlayerCaps caps = player.Caps;
			caps.Items = this.Items;
			caps.Fighters = this.Fighters;
			caps.Squads = this.Squads;
			caps.IncreaseCountItems = this.IncreaseCountItems;
			caps.IncreaseCountFighters = this.IncreaseCountFighters;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(this.PlayerId);
			data.Write(this.Items);
			data.Write(this.Fighters);
			data.Write(this.Squads);
			data.Write(this.IncreaseCountItems);
			data.Write(this.IncreaseCountFighters);
		}
	}
}
