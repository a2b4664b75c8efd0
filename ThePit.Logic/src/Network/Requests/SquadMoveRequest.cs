/*
 * Sends a squad id, a target node's X and Y, and a move option, for a seven-byte payload; Get
 * fills one shared instance and allows the node to be absent.
 */
namespace ThePit.Logic.Network.Requests {
	using Dungeons;

	public class SquadMoveRequest : ClientRequest {

		public int SquadId;

		public byte NodeX;

		public byte NodeY;

		public SquadMoveOption Option;

		public override byte TypeIdentityByte => 96;

		protected override int GetCacheBufferSize() {
			return 0 + 4 + 1 + 1 + 1;
		}

		public override void Serialize( NUtility.Shared.Network.IBinaryBuffer data ) {

			data.Write( this.SquadId );
			data.Write( this.NodeX );
			data.Write( this.NodeY );
			// Option is narrowed to one byte, the last 1 in 4 + 1 + 1 + 1.
			data.Write( (byte)this.Option );
		}

		public override void Deserialize( NUtility.Shared.Network.IBinaryBuffer data ) {

			this.SquadId = data.GetInt();
			this.NodeX = data.GetByte();
			this.NodeY = data.GetByte();
			this.Option = (SquadMoveOption)data.GetByte();
		}

		public override void Execute( IPitServer server, IServerSession session ) {
			server.Execute( session, this );
		}

		public static SquadMoveRequest Get( PitSquad mySquad, DungeonNode node, SquadMoveOption option ) {
			_cache.Cache = null;
			_cache.SquadId = mySquad.Id;
			// A null node is encoded as 255 (byte.MaxValue) for both X and Y; the option is still
			// sent as given.
			_cache.NodeX = ( node == null ) ? byte.MaxValue : node.X;
			_cache.NodeY = ( node == null ) ? byte.MaxValue : node.Y;
			_cache.Option = option;
			return _cache;
		}

		private static readonly SquadMoveRequest _cache = new SquadMoveRequest();
	}
}
