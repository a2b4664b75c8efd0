/*
 * Sends a checkpoint position and three fighter ids as an eighteen-byte payload. The checkpoint
 * travels as a dungeon id plus a one-byte X and Y, and Get flattens a DungeonNode and three
 * PitFighter objects into one shared instance.
 */
namespace ThePit.Logic.Network.Requests {
	using Fighters;
	using Dungeons;

	public class SquadDeployRequest : ClientRequest {

		public int CheckpointDungeonId;

		public byte CheckpointX;

		public byte CheckpointY;

		public int FighterIdA;

		public int FighterIdB;

		public int FighterIdC;

		public override byte TypeIdentityByte => 88;

		protected override int GetCacheBufferSize() {
			// Four bytes for the dungeon id, one each for X and Y, and four for each fighter: 4 +
			// 2 + 12 = 18.
			return 0 + 4 + 1 + 1 + 4 + 4 + 4;
		}

		public override void Serialize( NUtility.Shared.Network.IBinaryBuffer data ) {
			data.Write( this.CheckpointDungeonId );
			data.Write( this.CheckpointX );
			data.Write( this.CheckpointY );
			data.Write( this.FighterIdA );
			data.Write( this.FighterIdB );
			data.Write( this.FighterIdC );
		}

		public override void Deserialize( NUtility.Shared.Network.IBinaryBuffer data ) {
			this.CheckpointDungeonId = data.GetInt();
			this.CheckpointX = data.GetByte();
			this.CheckpointY = data.GetByte();
			this.FighterIdA = data.GetInt();
			this.FighterIdB = data.GetInt();
			this.FighterIdC = data.GetInt();
		}

		public override void Execute( IPitServer server, IServerSession session ) {
			server.Execute( session, this );
		}

		/// <summary>
		/// All four arguments, and the checkpoint's Dungeon, must be non-null; no value here marks
		/// a missing fighter.
		/// </summary>
		public static SquadDeployRequest Get( DungeonNode checkpoint, PitFighter fighterA, PitFighter fighterB, PitFighter fighterC ) {
			_cache.Cache = null;
			_cache.CheckpointDungeonId = checkpoint.Dungeon.Id;
			_cache.CheckpointX = checkpoint.X;
			_cache.CheckpointY = checkpoint.Y;
			_cache.FighterIdA = fighterA.Id;
			_cache.FighterIdB = fighterB.Id;
			_cache.FighterIdC = fighterC.Id;
			return _cache;
		}

		private static readonly SquadDeployRequest _cache = new SquadDeployRequest();
	}
}
