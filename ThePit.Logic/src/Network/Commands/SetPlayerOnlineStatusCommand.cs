/*
 * Records whether a player is online. Execute finds the player by id, or adds a "?LOADING?"
 * placeholder when the id is unknown, and sets its online flag. The command has no Set or Get
 * helper, so callers fill the fields directly.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Players;

namespace ThePit.Logic.Network.Commands
{
	public class SetPlayerOnlineStatusCommand : ServerCommand
	{
		public int PlayerId;

		public bool IsOnline;

		public override byte TypeIdentityByte
		{
			get
			{
				return 29;
			}
		}

		protected override int GetCacheBufferSize()
		{
			// A four-byte id plus a one-byte flag make 5.
			return 5;
		}

		public SetPlayerOnlineStatusCommand()
		{
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			this.PlayerId = data.GetInt();
			this.IsOnline = data.GetBool();
		}

		public override void Execute(IPitClient client)
		{
			PitPlayer player = client.Players.Get(this.PlayerId);
			if (player == null)
			{
				player = new PitPlayer(false)
				{
					Id = this.PlayerId,
					Name = "?LOADING?"
				};
				client.Players.Add(player);
			}
			player.OnlineStatus.IsOnline = this.IsOnline;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(this.PlayerId);
			data.Write(this.IsOnline);
		}
	}
}
