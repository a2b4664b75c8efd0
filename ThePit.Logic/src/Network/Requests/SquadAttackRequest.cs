/*
 * Sends the acting squad's id and an enemy squad's id, four bytes each, for an eight-byte payload;
 * Execute routes it to the server.
 */
namespace ThePit.Logic.Network.Requests {
	using Dungeons;

	public class SquadAttackRequest : ClientRequest {

		public int SquadId;

		public int EnemySquadId;

		public override byte TypeIdentityByte => 90;

		protected override int GetCacheBufferSize() {
			return 0 + 4 + 4;
		}

		public override void Serialize( NUtility.Shared.Network.IBinaryBuffer data ) {

			data.Write( this.SquadId );
			data.Write( this.EnemySquadId );
		}

		public override void Deserialize( NUtility.Shared.Network.IBinaryBuffer data ) {

			this.SquadId = data.GetInt();
			this.EnemySquadId = data.GetInt();
		}

		public override void Execute( IPitServer server, IServerSession session ) {

			server.Execute( session, this );
		}

		/// <summary>
		/// Both squads must be non-null, since their ids are read directly; the result is the
		/// shared instance, overwritten on each call.
		/// </summary>
		public static SquadAttackRequest Get( PitSquad squad, PitSquad enemy ) {
			_cache.Cache = null;
			_cache.SquadId = squad.Id;
			_cache.EnemySquadId = enemy.Id;
			return _cache;
		}

		private static readonly SquadAttackRequest _cache = new SquadAttackRequest();
	}
}
