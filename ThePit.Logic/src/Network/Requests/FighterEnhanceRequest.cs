/*
 * Sends a fighter id plus the rarity and stat of a relic, each enum packed into one byte, for a
 * six-byte payload; Get copies these from a fighter and a relic into one shared instance, and
 * Execute passes the typed request to the server.
 */
namespace ThePit.Logic.Network.Requests {
	using Fighters;
	using Dungeons;

	public class FighterEnhanceRequest : ClientRequest {

		public int FighterId;

		public RarityType RelicRarity;

		public StatType RelicStat;

		public override byte TypeIdentityByte => 80;

		protected override int GetCacheBufferSize() {
			return 0 + 4 + 1 + 1;
		}

		public override void Serialize( NUtility.Shared.Network.IBinaryBuffer data ) {
			data.Write( this.FighterId );
			data.Write( (byte)this.RelicRarity );
			data.Write( (byte)this.RelicStat );
		}

		public override void Deserialize( NUtility.Shared.Network.IBinaryBuffer data ) {
			this.FighterId = data.GetInt();
			// The casts do not check the byte against the enum's defined members, so any value
			// from 0 to 255 comes through.
			this.RelicRarity = (RarityType)data.GetByte();
			this.RelicStat = (StatType)data.GetByte();
		}

		public override void Execute( IPitServer server, IServerSession session ) {
			server.Execute( session, this );
		}

		public static FighterEnhanceRequest Get( PitFighter fighter, DungeonRelic relic ) {
			_cache.Cache = null;
			_cache.FighterId = fighter.Id;
			_cache.RelicRarity = relic.Rarity;
			_cache.RelicStat = relic.Stat;
			return _cache;
		}

		private static readonly FighterEnhanceRequest _cache = new FighterEnhanceRequest();
	}
}
