using System;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using NUtility.Shared.Network;

namespace ThePit.Logic.Client
{
	/// <summary>
        /// A class used by clients to send requests to the server for searching the auction house.
        /// </summary>
	public abstract class AuctionSearchQuery : ISbSerializable
	{
		/// <summary>
		/// Sort, MinLvl and MaxLvl take one byte each and MinPrice, MaxPrice and
		/// ExclusiveGuildContextId take four each: 1+1+1+4+4+4 = 15. Keep this in step with
		/// Serialize.
		/// </summary>
		protected const int BASE_SERIALIZED_BYTE_COUNT = 15;
		
		public SearchSortOrder Sort = SearchSortOrder.PriceLow;

		public byte MinLvl = 1;
		public byte MaxLvl = 20;

		public int MinPrice = 1;
		public int MaxPrice = PitConstants.SILVERS_MAX_AMT;

		/// <summary>
		/// Int32.MinValue means no guild constraint. A listing exclusive to a guild then never
		/// matches, and one with no exclusive guild matches whatever this holds.
		/// </summary>
		public int ExclusiveGuildContextId = Int32.MinValue;

		protected AuctionSearchQuery() { }

		/// <summary>
		/// A fighter matches only if the guild check passes and both CurrentBid and Level fall
		/// inside the inclusive ranges. For example, MinPrice 1 and MaxPrice 9999999 accept a bid
		/// of exactly 9999999.
		/// </summary>
		public virtual bool IsValid(PitFighter value)
		{
			// Check if fighter is in a guild that is exclusive to
			if (value.Auction.ExclusiveGuild != null)
			{
				// If we are constrained to a guild and the guild doesn't match the constraint ID
				if (ExclusiveGuildContextId == Int32.MinValue || ExclusiveGuildContextId != value.Auction.ExclusiveGuild.Id)
				{
					return false;
				}
			}

			// Check price ranges
			if (value.Auction.CurrentBid < MinPrice || value.Auction.CurrentBid > MaxPrice)
			{
				return false;
			}

			if (value.Level < MinLvl || value.Level > MaxLvl)
			{
				return false;
			}

			// All checks were good! Return true
			return true;
		}

		/// <summary>
		/// This applies the same rules as the fighter overload, but checks level before price. Both
		/// checks must pass, so the order does not change the result.
		/// </summary>
		public virtual bool IsValid(PitItem value)
		{
			// Check if item is in a guild that is exclusive to
			if (value.Auction.ExclusiveGuild != null)
			{
				// If we are constrained to a guild and the guild doesn't match the constraint ID
				if (ExclusiveGuildContextId == Int32.MinValue || ExclusiveGuildContextId != value.Auction.ExclusiveGuild.Id)
				{
					return false;
				}
			}

			// Check price ranges
			if (value.Level < MinLvl || value.Level > MaxLvl)
			{
				return false;
			}

			if (value.Auction.CurrentBid < MinPrice || value.Auction.CurrentBid > MaxPrice)
			{
				return false;
			}

			// All checks were good! Return true
			return true;
		}
		
		/// <summary>
		/// Field order here is the wire format. Deserialize must read the same fields in the same
		/// order, and subclasses append their own fields after these.
		/// </summary>
		public virtual void Serialize(IBinaryBuffer data)
		{
			// Sort is cast to a byte, so only the enum's low eight bits go on the wire.
			data.Write((byte)Sort);
			data.Write(MinLvl);
			data.Write(MaxLvl);
			data.Write(MinPrice);
			data.Write(MaxPrice);
			data.Write(ExclusiveGuildContextId);
		}
		public virtual void Deserialize(IBinaryBuffer data)
		{
			Sort = (SearchSortOrder)data.GetByte();
			MinLvl = data.GetByte();
			MaxLvl = data.GetByte();
			MinPrice = data.GetInt();
			MaxPrice = data.GetInt();
			ExclusiveGuildContextId = data.GetInt();
		}
	}

	/// <summary>
        /// A class used by clients to send requests to the server for searching the auction house.
        /// </summary>
	public class FighterAuctionSearchQuery : AuctionSearchQuery
	{
		/// <summary>
		/// Type and Rarity are one byte each and the two bools are counted as one byte each, giving
		/// 15 + 4 = 19.
		/// </summary>
		public const int SERIALIZED_BYTE_COUNT = BASE_SERIALIZED_BYTE_COUNT + 4;

		public FighterType		Type = FighterType.NULL;
		public RarityType		Rarity = RarityType.R1;
        public bool NonHumansOnly = false;
        public bool Hardcore = false;

		public override bool IsValid(PitFighter value)
		{
			// Only bid on specified fighter types
			if (Type != FighterType.NULL && value.Type != Type)
			{
				return false;
			}

			// Only bid on same or higher rarities
			if (value.Rarity < Rarity)
			{
				return false;
			}

			// Only bid on non-human fighters?
			if (NonHumansOnly && value.Race == RaceType.Human)
			{
				return false;
			}

			// Is this fighter hardcore?
			if (Hardcore && !value.IsHardcore)
			{
				return false;
			}

			// Call the base impl, which checks generic aspects - return true unless this fails
			return base.IsValid(value);
		}

		public override void Serialize(IBinaryBuffer data)
		{
			// The base fields come first, and Deserialize reads them back in that same order.
			base.Serialize(data);

			data.Write((byte)Type);
			data.Write((byte)Rarity);
			data.Write(NonHumansOnly);
			data.Write(Hardcore);
		}
		
		public override void Deserialize(IBinaryBuffer data)
		{
			base.Deserialize(data);

			Type = (FighterType)data.GetByte();
			Rarity = (RarityType)data.GetByte();
			NonHumansOnly = data.GetBool();
			Hardcore = data.GetBool();
		}
	}

	/// <summary>
        /// A class used by clients to send requests to the server for searching the auction house.
        /// </summary>
	public class ItemAuctionSearchQuery : AuctionSearchQuery
	{
		/// <summary>
		/// Rarity, Category, Fighter and Stat are one byte each, giving 15 + 4 = 19.
		/// </summary>
		public const int SERIALIZED_BYTE_COUNT = BASE_SERIALIZED_BYTE_COUNT + 4;

		public RarityType		Rarity = RarityType.R1;
		public ItemCategory		Category = ItemCategory.NULL;

		public FighterType		Fighter = FighterType.NULL;
		public StatType			Stat = StatType.NULL;

		public override bool IsValid(PitItem value)
		{
			// Don't match unless the categories are the same
			if (value.Category != Category)
			{
				return false;
			}

			// Don't match if the rarity is lower
			if (value.Rarity < Rarity)
			{
				return false;
			}

			// Only allow a specific fighter equip it?
			if (Fighter != FighterType.NULL && !value.CanFighterUse(Fighter))
			{
				return false;
			}

			// Only match a specific stat bonus?
			if (Stat != StatType.NULL && !value.HasStatBonus(Stat))
			{
				return false;
			}

			// Call the base impl, which checks generic aspects - return true unless this fails
			return base.IsValid(value);
		}

		public override void Serialize(IBinaryBuffer data)
		{
			base.Serialize(data);

			// These writes must stay in the order used by Deserialize below.
			data.Write((byte)Rarity);
			data.Write((byte)Category);
			data.Write((byte)Fighter);
			data.Write((byte)Stat);
		}
		
		public override void Deserialize(IBinaryBuffer data)
		{
			base.Deserialize(data);

			Rarity = (RarityType)data.GetByte();
			Category = (ItemCategory)data.GetByte();
			Fighter = (FighterType)data.GetByte();
			Stat = (StatType)data.GetByte();
		}
	}
}
