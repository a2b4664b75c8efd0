/*
 * Sends a fighter's appearance choices as a fixed twelve-byte payload: a four-byte id followed by
 * eight one-byte fields. Get copies its arguments into one shared instance, and Serialize and
 * Deserialize must keep the same field order, because nothing in the stream labels the fields.
 */
namespace ThePit.Logic.Network.Requests {
	using Fighters;

	public class FighterSetVisualsRequest : ClientRequest {

		public int FighterId;

		public byte SkinColor;

		public byte HairColor;

		public byte HairType;

		public FighterPortraitPedestal Pedestal;

		public byte Pose;

		public byte Voice;

		public bool HideWeapons;

		public byte PortraitBackground;

		public override byte TypeIdentityByte => 64;

		protected override int GetCacheBufferSize() {
			// Four bytes for FighterId plus one each for the seven byte-sized values and
			// HideWeapons: 4 + 8 = 12.
			return 0 + 4 + 1 + 1 + 1 + 1 + 1 + 1 + 1 + 1;
		}

		public override void Serialize( NUtility.Shared.Network.IBinaryBuffer data ) {

			data.Write( this.FighterId );
			data.Write( this.SkinColor );
			data.Write( this.HairColor );
			data.Write( this.HairType );
			// The pedestal enum goes out as a single byte and is cast back on read, so its values
			// must fit in 0 to 255.
			data.Write( (byte)this.Pedestal );
			data.Write( this.Pose );
			data.Write( this.Voice );
			data.Write( this.HideWeapons );
			data.Write( this.PortraitBackground );
		}

		public override void Deserialize( NUtility.Shared.Network.IBinaryBuffer data ) {

			this.FighterId = data.GetInt();
			this.SkinColor = data.GetByte();
			this.HairColor = data.GetByte();
			this.HairType = data.GetByte();
			this.Pedestal = (FighterPortraitPedestal)data.GetByte();
			this.Pose = data.GetByte();
			this.Voice = data.GetByte();
			this.HideWeapons = data.GetBool();
			this.PortraitBackground = data.GetByte();
		}

		public override void Execute( IPitServer server, IServerSession session ) {
			server.Execute( session, this );
		}

		/// <summary>
		/// Every call overwrites the same instance, so a result kept from an earlier call changes
		/// too.
		/// </summary>
		public static FighterSetVisualsRequest Get( PitFighter fighter, byte skinColor, byte hairColor, byte hairType, FighterPortraitPedestal pedestal, byte pose, byte voice, bool hideWeapons, byte portraitBackground ) {
			_cache.Cache = null;
			_cache.FighterId = fighter.Id;
			_cache.SkinColor = skinColor;
			_cache.HairColor = hairColor;
			_cache.HairType = hairType;
			_cache.Pedestal = pedestal;
			_cache.Pose = pose;
			_cache.Voice = voice;
			_cache.HideWeapons = hideWeapons;
			_cache.PortraitBackground = portraitBackground;
			return _cache;
		}

		private static readonly FighterSetVisualsRequest _cache = new FighterSetVisualsRequest();
	}
}
