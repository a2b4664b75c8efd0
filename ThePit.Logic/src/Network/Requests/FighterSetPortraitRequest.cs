/*
 * Sends a fighter id and raw image bytes; Deserialize throws unless the array is 1000 to 20000
 * bytes long and starts with the JPEG bytes HasJpegHeader expects, and Get points one shared
 * instance at the caller's array.
 */
namespace ThePit.Logic.Network.Requests {
	using System;
	using System.IO;
	using Fighters;

	public class FighterSetPortraitRequest : ClientRequest {

		public int FighterId;

		public byte[] Data;

		public override byte TypeIdentityByte => 62;

		protected override int GetCacheBufferSize() {
			// A 5000-byte image gives 4 + 4 + 5000 = 5008.
			return 0 + 4 + 4 + this.Data.Length;
		}

		public override void Serialize( NUtility.Shared.Network.IBinaryBuffer data ) {
			data.Write( this.FighterId );
			data.Write( this.Data );
		}

		public override void Deserialize( NUtility.Shared.Network.IBinaryBuffer data ) {
			this.FighterId = data.GetInt();
			this.Data = data.GetBytes();

			// This is checked first, so HasJpegHeader always has at least four bytes to read.
			if ( this.Data.Length < 1000 || this.Data.Length > 20000 ) {
				throw new Exception( "Bad jpeg data size" );
			}
			if ( !HasJpegHeader(this.Data) ) {
				throw new Exception( "Bad jpeg headers" );
			}
		}

		public override void Execute( IPitServer server, IServerSession session ) {
			server.Execute( session, this );
		}

		public static FighterSetPortraitRequest Get( PitFighter fighter, byte[] data ) {
			_cache.Cache = null;
			_cache.FighterId = fighter.Id;
			_cache.Data = data;
			return _cache;
		}

		private static bool HasJpegHeader( byte[] data ) {
			using ( var reader = new BinaryReader( new MemoryStream( data ) ) ) {
				ushort magicBytes = reader.ReadUInt16();
				ushort jfifMarker = reader.ReadUInt16();

				// BinaryReader is little-endian, so this needs bytes FF D8 first, then FF, then a
				// byte with its top three bits set (E0 to FF).
				return magicBytes == 0xD8FF && ( jfifMarker & 0xE0FF ) == 0xE0FF;
			}
		}

		private static readonly FighterSetPortraitRequest _cache = new FighterSetPortraitRequest();
	}
}
