/*
 * Sends an item id with a relic's rarity and stat as two bytes. Get accepts only an EquipmentItem,
 * while the wire keeps just its id.
 */
using ThePit.Logic.Items;
using ThePit.Logic.Dungeons;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class SuperItemEnhanceRequest : ClientRequest
	{
		public int ItemId;
		public RarityType RelicRarity;
		public StatType RelicStat;

		#region Logic

		public override byte TypeIdentityByte { get { return 172; } }

		protected override int GetCacheBufferSize()
		{
			// Id 4 + rarity 1 + stat 1 = 6.
			return 6;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(ItemId);
			data.Write((byte)RelicRarity);
			data.Write((byte)RelicStat);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			ItemId = data.GetInt();
			RelicRarity = (RarityType)data.GetByte();
			// Stat is read second, as written, and swapping these reads would mix up the two
			// enums.
			RelicStat = (StatType)data.GetByte();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		#endregion

		#region Static

		static readonly SuperItemEnhanceRequest _cache = new SuperItemEnhanceRequest();
		public static SuperItemEnhanceRequest Get(EquipmentItem item, DungeonRelic relic)
		{
			_cache.Cache = null;
			_cache.ItemId = item.Id;
			// Enum values are copied at call time, so later relic changes don't affect this
			// request.
			_cache.RelicRarity = relic.Rarity;
			_cache.RelicStat = relic.Stat;
			return _cache;
		}

		#endregion
	}
}
