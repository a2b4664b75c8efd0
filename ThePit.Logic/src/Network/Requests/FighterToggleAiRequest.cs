/*
 * Sends one fighter id as a four-byte payload; Get reuses a single static instance, and Execute
 * passes this request to the server typed as its own class.
 */
namespace ThePit.Logic.Network.Requests {

	public class FighterToggleAiRequest : ClientRequest {

		public int FighterId;

		public override byte TypeIdentityByte => 74;

		protected override int GetCacheBufferSize() {
			return 4;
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

		public static FighterToggleAiRequest Get( Fighters.PitFighter fighter ) {
			_cache.Cache = null;
			_cache.FighterId = fighter.Id;
			return _cache;
		}

		private static readonly FighterToggleAiRequest _cache = new FighterToggleAiRequest();
	}
}
