/*
 * Records which battle a player is in. Execute finds the player by id, or adds a placeholder named
 * "?LOADING?" if none is known, and sets its battle status to the sent battle id. Set fills this
 * instance's two fields.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Players;

namespace ThePit.Logic.Network.Commands
{
	public class SetPlayerBattleStatusCommand : ServerCommand
	{
		public int PlayerId;

		public int BattleId;

		public override byte TypeIdentityByte
		{
			get
			{
				return 27;
			}
		}

		protected override int GetCacheBufferSize()
		{
			// Two four-byte ints make 8.
			return 8;
		}

		public SetPlayerBattleStatusCommand()
		{
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			this.PlayerId = data.GetInt();
			this.BattleId = data.GetInt();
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
			player.BattleStatus.BattleId = this.BattleId;
		}

		public void Set(int playerId, int battleId)
		{
			this.Cache = null;
			this.PlayerId = playerId;
			this.BattleId = battleId;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(this.PlayerId);
			data.Write(this.BattleId);
		}
	}
}
