/*
 * Holds one auction's prices, end time and bidder restrictions. The ids start at int.MinValue
 * rather than zero. Clone makes a memberwise copy and, when clearPrivateData is set, zeroes MaxBid
 * on the copy only.
 */
using System;

namespace ThePit.Logic
{
	public class DbAuction
	{
		//	shared
		public int Buyout;
		public int CurrentBid;
		public int MaxBid;

		public DateTime EndTimeUtc;

		public int BidderId = int.MinValue;
		public int ExclusiveGuildId = int.MinValue;
		public int ExclusivePlayerId = int.MinValue;


		public bool IsForSale { get { return CurrentBid > 0; } }
		public bool IsBuyoutOnly { get { return Buyout > 0 && (CurrentBid >= Buyout); } }

		//	client
		public double RemainingMinutes
		{
			get
			{
				var now = DateTime.UtcNow;
				// Returns 0 once EndTimeUtc has passed, so an expired auction never reports
				// negative minutes.
				return now < EndTimeUtc ? (EndTimeUtc - now).TotalMinutes : 0;
			}
		}


		public DbAuction Clone(bool clearPrivateData)
		{
			var copy = (DbAuction) MemberwiseClone();

			if(clearPrivateData)
				copy.MaxBid = 0;

			return copy;
		}
	}
}
