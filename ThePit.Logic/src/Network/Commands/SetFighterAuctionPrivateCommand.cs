/*
 * Sends a fighter auction's MaxBid by fighter ID. Set copies it from a FighterAuction, and Execute
 * stores it on the client's fighter.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Fighters;


namespace ThePit.Logic.Network.Commands
{
	//-------------------
	public class SetFighterAuctionPrivateCommand : ServerCommand
	{

		public int FighterId;
		/// <summary>
		/// Holds int.MinValue until Set or Deserialize assigns it.
		/// </summary>
		public int MaxBid = int.MinValue;


		public override byte TypeIdentityByte
		{
			get { return PitCommandType.CommandSetFighterAuctionPrivate; }
		}

		protected override int GetCacheBufferSize()
		{
			// Two ints, 8 bytes.
			return sizeof(int) * 2;
		}

		public void Set(FighterAuction value)
		{
			this.Cache = null;
			this.FighterId = value.Parent.Id;
			this.MaxBid = value.MaxBid;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(FighterId);
			data.Write(MaxBid);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			FighterId = data.GetInt();
			MaxBid = data.GetInt();
		}

		public override void Execute(IPitClient client)
		{
			var fighter = client.Fighters.Get(FighterId);

			// An unknown fighter ID is ignored.
			if(fighter != null)
				fighter.Auction.MaxBid = MaxBid;
		}
	}
}
