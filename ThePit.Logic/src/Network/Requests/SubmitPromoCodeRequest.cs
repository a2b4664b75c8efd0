/*
 * Sends a promo code string, which Serialize and Deserialize write and read as one string; Get
 * stores the caller's string on one shared instance.
 */
namespace ThePit.Logic.Network.Requests {

	public class SubmitPromoCodeRequest : ClientRequest {

		public string PromoCode;

		public override byte TypeIdentityByte => 8;

		protected override int GetCacheBufferSize() {
			// This is one byte plus the code's character count, so an eight-character code gives
			// 9; PromoCode must be non-null.
			return 0 + 1 + this.PromoCode.Length;
		}

		public override void Serialize( NUtility.Shared.Network.IBinaryBuffer data ) {

			data.Write( this.PromoCode );
		}

		public override void Deserialize( NUtility.Shared.Network.IBinaryBuffer data ) {

			this.PromoCode = data.GetString();
		}

		public override void Execute( IPitServer server, IServerSession session ) {

			server.Execute( session, this );
		}

		public static SubmitPromoCodeRequest Get( string promoCode) {
			_cache.Cache = null;
			_cache.PromoCode = promoCode;
			return _cache;
		}

		private static readonly SubmitPromoCodeRequest _cache = new SubmitPromoCodeRequest();
	}
}
