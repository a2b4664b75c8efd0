/*
 * Marks a fighter as a recent auction on the client. Set copies the fighter's ID, and Execute
 * flags the fighter and adds it to the local player's RecentAuctionFighters.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Fighters;


namespace ThePit.Logic.Network.Commands
{
	//-------------------------------------------------------------------
	public class RecentAuctionFighterCommand : ServerCommand
	{

		public int FighterId;


		public override byte TypeIdentityByte
		{
			get { return PitCommandType.CommandRecentAuctionFighter; }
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

			// An ID the client has not loaded is dropped, so no flag is set and no list entry is
			// added.
			if(fighter == null)
				return;

			fighter.RecentAuction = true;
			client.MyPlayer.RecentAuctionFighters.Add(fighter);
		}
	}
}
