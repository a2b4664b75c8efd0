/*
 * Sends a player's six settings flags as a six-byte payload, one byte per flag. Get copies each
 * flag from a PlayerSettings into one shared instance, and the order in Serialize must match the
 * order in Deserialize because the flags are read back by position alone.
 */
namespace ThePit.Logic.Network.Requests {
	using Players;

	public class SetSettingsRequest : ClientRequest {

		public bool ProfanityFilter;

		public bool ChatTimestamps;

		public bool DungeonCameraSnapback;

		public bool AutoJoinBattles;

		public bool FullLogEvents;

		public bool OfflineAi;

		public override byte TypeIdentityByte => 84;

		protected override int GetCacheBufferSize() {
			// Six bools at one byte each: 1 × 6 = 6.
			return 0 + 1 + 1 + 1 + 1 + 1 + 1;
		}

		public override void Serialize( NUtility.Shared.Network.IBinaryBuffer data ) {
			data.Write( this.ProfanityFilter );
			data.Write( this.ChatTimestamps );
			data.Write( this.DungeonCameraSnapback );
			data.Write( this.AutoJoinBattles );
			data.Write( this.FullLogEvents );
			data.Write( this.OfflineAi );
		}

		public override void Deserialize( NUtility.Shared.Network.IBinaryBuffer data ) {
			this.ProfanityFilter = data.GetBool();
			this.ChatTimestamps = data.GetBool();
			this.DungeonCameraSnapback = data.GetBool();
			this.AutoJoinBattles = data.GetBool();
			this.FullLogEvents = data.GetBool();
			this.OfflineAi = data.GetBool();
		}

		public override void Execute( IPitServer server, IServerSession session ) {
			server.Execute( session, this );
		}

		/// <summary>
		/// Adding a setting means adding a field, a write, a read in the same position, and one
		/// more byte in GetCacheBufferSize.
		/// </summary>
		public static SetSettingsRequest Get( PlayerSettings value ) {
			_cache.Cache = null;
			_cache.ProfanityFilter = value.ProfanityFilter;
			_cache.ChatTimestamps = value.ChatTimestamps;
			_cache.DungeonCameraSnapback = value.DungeonCameraSnapback;
			_cache.AutoJoinBattles = value.AutoJoinBattles;
			_cache.FullLogEvents = value.FullLogEvents;
			_cache.OfflineAi = value.OfflineAi;
			return _cache;
		}

		private static readonly SetSettingsRequest _cache = new SetSettingsRequest();
	}
}
