/*
 * Records which battle a squad is in. Execute finds the squad by id, adding an unnamed placeholder
 * if none is known, and sets its battle status. Set takes the values from a SquadBattleStatus and
 * its squad.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;

namespace ThePit.Logic.Network.Commands
{
	public class SetSquadBattleStatusCommand : ServerCommand
	{
		public int SquadId;

		public int BattleId;

		public override byte TypeIdentityByte
		{
			get
			{
				return 9;
			}
		}

		protected override int GetCacheBufferSize()
		{
			// Two four-byte ints make 8.
			return 8;
		}

		public SetSquadBattleStatusCommand()
		{
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			this.SquadId = data.GetInt();
			this.BattleId = data.GetInt();
		}

		public override void Execute(IPitClient client)
		{
			PitSquad squad = client.Squads.Get(this.SquadId);
			if (squad == null)
			{
				squad = new PitSquad(false)
				{
					Id = this.SquadId
				};
				client.Squads.Add(squad);
			}
			squad.BattleStatus.BattleId = this.BattleId;
		}

		public void Set(SquadBattleStatus value)
		{
			this.Cache = null;
			// Set needs the status's Squad to be non-null.
			this.SquadId = value.Squad.Id;
			this.BattleId = value.BattleId;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(this.SquadId);
			data.Write(this.BattleId);
		}
	}
}
