/*
 * Tells the client to pin a fighter by ID. Set copies the fighter's ID and clears Cache, and
 * Execute gives that fighter a new pin sort value.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Fighters;


namespace ThePit.Logic.Network.Commands
{
	//-------------------------------------------------------------------
	public class PinFighterCommand : ServerCommand
	{

		public int FighterId;


		public override byte TypeIdentityByte
		{
			get { return PitCommandType.CommandPinFighter; }
		}

		protected override int GetCacheBufferSize()
		{
			return sizeof(int);
		}

		public void Set(PitFighter value)
		{
			this.Cache = null;
			this.FighterId = value.Id;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(FighterId);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			this.FighterId = data.GetInt();
		}

		public override void Execute(IPitClient client)
		{
			var fighter = client.Fighters.Get(FighterId);

			// Only an unpinned fighter (PinnedOrder 0 or less) gets a value, so repeated commands
			// keep the original order. An unknown ID is ignored.
			if(fighter != null && fighter.PinnedOrder <= 0)
				fighter.PinnedOrder = PitConstants.GetNextPinSortValue();
		}
	}
}
