/*
 * Sends one fighter id as a four-byte payload, written by Serialize and read back by Deserialize
 * in the same form.
 */
namespace ThePit.Logic.Network.Requests {
	using Fighters;

	public class FighterToggleSexRequest : ClientRequest {

		public int FighterId;

		public override byte TypeIdentityByte => 72;

		protected override int GetCacheBufferSize() {
			return 0 + 4;
		}

		public override void Serialize( NUtility.Shared.Network.IBinaryBuffer data ) {
			data.Write( this.FighterId );
		}

		public override void Deserialize( NUtility.Shared.Network.IBinaryBuffer data ) {
			this.FighterId = data.GetInt();
		}

		public override void Execute( IPitServer server, IServerSession session ) {
			server.Execute( session, this );
		}

		/// <summary>
		/// Returns the same static instance every time with FighterId overwritten, so callers
		/// should finish with it before the next Get.
		/// </summary>
		public static FighterToggleSexRequest Get( PitFighter fighter ) {
			_cache.Cache = null;
			_cache.FighterId = fighter.Id;
			return _cache;
		}

		private static readonly FighterToggleSexRequest _cache = new FighterToggleSexRequest();
	}
}
