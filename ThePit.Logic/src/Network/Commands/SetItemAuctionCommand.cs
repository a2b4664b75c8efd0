using System;
using NUtility.Shared.Network;
using ThePit.Logic.Client;
using ThePit.Logic.Items;


namespace ThePit.Logic.Network.Commands
{
	//-------------------------------------------------------------------
	public class SetItemAuctionCommand : ServerCommand
	{

		public int ItemId;

		public bool IsForSale;

		public int Buyout, CurrentBid;  //buyout and currentBid are sent only if IsForSale is true, otherwise they keep their values

		public DateTime EndTimeUtc;  //buyout and currentBid are sent only if IsForSale is true, otherwise they keep their values

		public int BidderId, ExclusiveGuildId, ExclusivePlayerId;  //all bidder and exclusivities are set by default to int.MinValue if IsForSale == false (but are actually only null if IsForSale is true)


		public override byte TypeIdentityByte
		{
			get { return PitCommandType.CommandSetItemAuction; }
		}

		protected override int GetCacheBufferSize()
		{
			// Full size when IsForSale is true; otherwise only the ID and flag are written.
			return sizeof(int) * 6 + sizeof(long) + 1; //sizeof(bool) = 1
		}

		/// <summary>
		/// When not for sale, the other fields keep earlier values here, but Serialize never writes
		/// them.
		/// </summary>
		public void Set(ItemAuction value)
		{
			this.Cache = null;
			this.ItemId = value.Parent.Id;
			this.IsForSale = value.IsForSale;

			if(this.IsForSale)
			{
				this.Buyout = value.Buyout;
				this.CurrentBid = value.CurrentBid;
				this.EndTimeUtc = value.EndTimeUtc;
				this.BidderId = value.Bidder == null ? int.MinValue : value.Bidder.Id;
				this.ExclusiveGuildId = value.ExclusiveGuild == null ? int.MinValue : value.ExclusiveGuild.Id;
				this.ExclusivePlayerId = value.ExclusivePlayer == null ? int.MinValue : value.ExclusivePlayer.Id;
			}
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(ItemId);
			data.Write(IsForSale);

			if(IsForSale)
			{
				data.Write(Buyout);
				data.Write(CurrentBid);
				data.Write(EndTimeUtc.Ticks);
				data.Write(BidderId);
				data.Write(ExclusiveGuildId);
				data.Write(ExclusivePlayerId);
			}
		}

		/// <summary>
		/// The not-for-sale branch resets every field, so Execute clears the auction and no stale
		/// values remain.
		/// </summary>
		public override void Deserialize(IBinaryBuffer data)
		{
			ItemId = data.GetInt();
			IsForSale = data.GetBool();

			if(IsForSale)
			{
				Buyout = data.GetInt();
				CurrentBid = data.GetInt();
				EndTimeUtc = new DateTime(data.GetLong(), DateTimeKind.Utc);
				BidderId = data.GetInt();
				ExclusiveGuildId = data.GetInt();
				ExclusivePlayerId = data.GetInt();
			}
			else
			{
				Buyout = 0;   //we set things to zero or null so they can be set in Execute (it'll be fine since we know IsForSale == false, otherwise these values will be overwritten)
				CurrentBid = 0;
				EndTimeUtc = DateTime.MinValue;
				BidderId = int.MinValue;
				ExclusiveGuildId = int.MinValue;
				ExclusivePlayerId = int.MinValue;
			}
		}

		public override void Execute(IPitClient client)
		{
			// There is no null check, so an unknown item ID throws at item.Auction.
			var item = client.Items.Get(this.ItemId);
			var bidder = client.Players.Get(this.BidderId);

			// An unknown bidder or exclusive owner gets a placeholder. int.MinValue leaves the
			// reference null.
			if(bidder == null && this.BidderId != int.MinValue)
			{
				bidder = new Players.PitPlayer(false) { Id = this.BidderId, Name = "?LOADING?" };
				client.Players.Add(bidder);
			}
			var exclusiveGuild = client.Guilds.Get(this.ExclusiveGuildId);

			if(exclusiveGuild == null && this.ExclusiveGuildId != int.MinValue)
			{
				exclusiveGuild = new Guilds.PitGuild { Id = this.ExclusiveGuildId, Name = "?LOADING?" };
				client.Guilds.Add(exclusiveGuild);
			}
			var exclusivePlayer = client.Players.Get(this.ExclusivePlayerId);

			if(exclusivePlayer == null && this.ExclusivePlayerId != int.MinValue)
			{
				exclusivePlayer = new Players.PitPlayer(false) { Id = this.ExclusivePlayerId, Name = "?LOADING?" };
				client.Players.Add(exclusivePlayer);
			}
			// IsForSale itself is never copied to the auction; only its dependent fields are.
			var auction = item.Auction;
			auction.Buyout = Buyout;
			auction.CurrentBid = CurrentBid;
			auction.EndTimeUtc = EndTimeUtc;
			auction.Bidder = bidder;
			auction.ExclusiveGuild = exclusiveGuild;
			auction.ExclusivePlayer = exclusivePlayer;
		}
	}
}
