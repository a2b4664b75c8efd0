/*
 * Sends a fighter id together with a relic's rarity and stat. The relic itself is not sent, only
 * those two enum values, each narrowed to a byte.
 */
using ThePit.Logic.Fighters;
using ThePit.Logic.Dungeons;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class SuperFighterEnhanceRequest : ClientRequest
	{
		public int FighterId;
		public RarityType RelicRarity;
		public StatType RelicStat;

		#region Logic

		public override byte TypeIdentityByte { get { return 166; } }

		protected override int GetCacheBufferSize()
		{
			// Four bytes of id plus one byte each for rarity and stat.
			return 6;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(FighterId);
			data.Write((byte)RelicRarity);
			data.Write((byte)RelicStat);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			FighterId = data.GetInt();
			// Order must match Serialize: rarity before stat.
			RelicRarity = (RarityType)data.GetByte();
			RelicStat = (StatType)data.GetByte();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		#endregion

		#region Static

		static readonly SuperFighterEnhanceRequest _cache = new SuperFighterEnhanceRequest();
		public static SuperFighterEnhanceRequest Get(PitFighter fighter, DungeonRelic relic)
		{
			_cache.Cache = null;
			_cache.FighterId = fighter.Id;
			// The relic's enum values are copied at call time, so later changes to the relic don't
			// reach the request.
			_cache.RelicRarity = relic.Rarity;
			_cache.RelicStat = relic.Stat;
			return _cache;
		}

		#endregion
	}
}
