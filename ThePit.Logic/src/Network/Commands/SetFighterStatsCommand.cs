/*
 * Client command that replaces a fighter's stats, relic bonus and win streak. Set reads them from
 * FighterStats, and Execute writes them back onto the client's fighter, rebuilding the relic
 * through DungeonRelic.Get.
 */
namespace ThePit.Logic.Network.Commands
{
	using ThePit.Logic.Dungeons;
	using ThePit.Logic.Fighters;
	using ThePit.Logic.Client;
	using NUtility.Shared.Network;

	public class SetFighterStatsCommand : ServerCommand
	{
		public int FighterId;
		public DbPitStats Stats;

		public RarityType RelicRarity;
		public StatType RelicStat;

		public int WinStreak;

		public override byte TypeIdentityByte
		{
			get { return PitCommandType.CommandSetFighterStats; }
		}

		protected override int GetCacheBufferSize()
		{
			// Adds up as 4 for the id, 32 for the stats, 1 and 1 for the relic bytes, and 4 for
			// the win streak: 4 + 32 + 1 + 1 + 4 = 42.
			return 42;
		}

		public void Set(FighterStats value)
		{
			this.Cache = null;

			this.FighterId = value.Fighter.Id;
			this.Stats = value.DbObj;

			var relic = value.RelicBonus;
			// A missing relic is sent as NULL rarity and NULL stat.
			this.RelicRarity = (relic == null ? RarityType.NULL : relic.Rarity);
			this.RelicStat = (relic == null ? StatType.NULL : relic.Stat);

			this.WinStreak = value.WinStreak;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(this.FighterId);
			this.Stats.Serialize(data);

			data.Write((byte)this.RelicRarity);
			data.Write((byte)this.RelicStat);
			// The win streak is written last, and Deserialize reads the fields in exactly this
			// order.
			data.Write(this.WinStreak);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			this.FighterId = data.GetInt();
			this.Stats = new DbPitStats();
			this.Stats.Deserialize(data);

			this.RelicRarity = (RarityType)data.GetByte();
			this.RelicStat = (StatType)data.GetByte();
			this.WinStreak = data.GetInt();
		}

		public override void Execute(IPitClient client)
		{
			// Expects the fighter to be present already, which FighterStats.PreSendTo arranges by
			// sending the fighter first.
			var fighter = client.Fighters.Get(this.FighterId);
			var stats = fighter.Stats;

			stats.DbObj = this.Stats;
			stats.RelicBonus = DungeonRelic.Get(this.RelicRarity, this.RelicStat);
			stats.WinStreak = this.WinStreak;
		}
	}
}
