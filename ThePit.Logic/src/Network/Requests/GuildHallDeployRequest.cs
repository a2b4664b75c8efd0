/*
 * Sends a dungeon node position as a six-byte payload: the dungeon id in four bytes, then the
 * node's X and Y in one byte each.
 */
namespace ThePit.Logic.Network.Requests {
	using Dungeons;


	public class GuildHallDeployRequest : ClientRequest {

		public int DungeonId;

		public byte NodeX;

		public byte NodeY;

		public override byte TypeIdentityByte => 128;

		protected override int GetCacheBufferSize() {
			return 0 + 4 + 1 + 1;
		}

		public override void Serialize( NUtility.Shared.Network.IBinaryBuffer data ) {

			data.Write( this.DungeonId );
			data.Write( this.NodeX );
			data.Write( this.NodeY );
		}

		public override void Deserialize( NUtility.Shared.Network.IBinaryBuffer data ) {

			this.DungeonId = data.GetInt();
			this.NodeX = data.GetByte();
			this.NodeY = data.GetByte();
		}

		public override void Execute( IPitServer server, IServerSession session ) {

			server.Execute( session, this );
		}

		/// <summary>
		/// Only the node's dungeon id and its X and Y are kept; node and node.Dungeon must not be
		/// null, since both are dereferenced.
		/// </summary>
		public static GuildHallDeployRequest Get( DungeonNode node ) {
			_cache.Cache = null;
			_cache.DungeonId = node.Dungeon.Id;
			_cache.NodeX = node.X;
			_cache.NodeY = node.Y;
			return _cache;
		}

		private static readonly GuildHallDeployRequest _cache = new GuildHallDeployRequest();
	}
}
