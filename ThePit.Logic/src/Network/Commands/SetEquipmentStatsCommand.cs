/*
 * Client command that replaces an item's stats and relic bonus. Set captures the stats and the
 * relic's rarity and stat, writing NULL for both when there is no relic. Execute rebuilds the
 * relic with DungeonRelic.Get.
 */
namespace ThePit.Logic.Network.Commands
{
	using ThePit.Logic.Dungeons;
	using ThePit.Logic.Items;
	using ThePit.Logic.Client;
	using NUtility.Shared.Network;

	public class SetEquipmentStatsCommand : ServerCommand
	{
		public int ItemId;
		public DbPitStats Stats;
		public RarityType RelicRarity;
		public StatType RelicStat;
		
		public override byte TypeIdentityByte
		{
			get { return PitCommandType.CommandSetEquipmentStats; }
		}

		protected override int GetCacheBufferSize()
		{
			// Of the 38 bytes, the 4-byte id and the two relic bytes take 6, leaving 32 for the
			// serialized stats; SetFighterStatsCommand leaves the same 32.
			return 38;
		}

		public void Set(EquipmentStats value)
		{
			this.Cache = null;

			this.ItemId = value.Item.Id;
			this.Stats = value.DbObj;

			if (value.RelicBonus == null)
			{
				this.RelicRarity = RarityType.NULL;
				this.RelicStat = StatType.NULL;
			}
			else
			{
				this.RelicRarity = value.RelicBonus.Rarity;
				this.RelicStat = value.RelicBonus.Stat;
			}
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(this.ItemId);
			this.Stats.Serialize(data);

			// The relic fields travel as single bytes, so their enum values must fit in the range
			// 0 to 255.
			data.Write((byte)this.RelicRarity);
			data.Write((byte)this.RelicStat);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			this.ItemId = data.GetInt();
			this.Stats = new DbPitStats();
			this.Stats.Deserialize(data);

			this.RelicRarity = (RarityType)data.GetByte();
			this.RelicStat = (StatType)data.GetByte();
		}

		public override void Execute(IPitClient client)
		{
			// Expects the item to already be on the client as equipment; EquipmentStats ensures
			// this by sending the item before its stats.
			EquipmentItem item = (EquipmentItem)client.Items.Get(this.ItemId);
			var stats = item.Stats;

			stats.DbObj = this.Stats;
			stats.RelicBonus = DungeonRelic.Get(this.RelicRarity, this.RelicStat);
		}
	}
}
