/*
 * Sent by the client to put a fighter up for auction with a minimum bid, a buyout, a duration in
 * days and a guild-only flag. On the server, Execute passes the request to the server's handler
 * for this type. Get reuses one shared instance.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Fighters;

namespace ThePit.Logic.Network.Requests
{
	public class AuctionSetFighterRequest : ClientRequest
	{
		public int FighterId;

		public int MinBid;

		public int Buyout;

		public double Days;

		public bool MyGuildOnly;

		private static readonly AuctionSetFighterRequest _cache;

		public override byte TypeIdentityByte
		{
			get
			{
				return 60;
			}
		}

		protected override int GetCacheBufferSize()
		{
			// Three four-byte ints, an eight-byte double and a one-byte flag make 21.
			return 21;
		}

		static AuctionSetFighterRequest()
		{
			AuctionSetFighterRequest._cache = new AuctionSetFighterRequest();
		}

		public AuctionSetFighterRequest()
		{
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			this.FighterId = data.GetInt();
			this.MinBid = data.GetInt();
			this.Buyout = data.GetInt();
			this.Days = data.GetDouble();
			this.MyGuildOnly = data.GetBool();
		}

		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		public static AuctionSetFighterRequest Get(PitFighter fighter, int minBid, int buyout, double days, bool myGuildOnly)
		{
			// Every call overwrites the same object, so the request must be sent before the next
			// Get.
			AuctionSetFighterRequest._cache.Cache = null;
			AuctionSetFighterRequest._cache.FighterId = fighter.Id;
			AuctionSetFighterRequest._cache.MinBid = minBid;
			AuctionSetFighterRequest._cache.Buyout = buyout;
			AuctionSetFighterRequest._cache.Days = days;
			AuctionSetFighterRequest._cache.MyGuildOnly = myGuildOnly;
			return AuctionSetFighterRequest._cache;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(this.FighterId);
			data.Write(this.MinBid);
			data.Write(this.Buyout);
			data.Write(this.Days);
			data.Write(this.MyGuildOnly);
		}
	}
}
