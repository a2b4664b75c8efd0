/*
 * Client request to scrap an item, serialized as its 4-byte id. Execute passes it to the server's
 * overload for this type. Get refills one shared instance, so each call replaces the previous id.
 */
namespace ThePit.Logic.Network.Requests
{
	using ThePit.Logic.Items;
	using NUtility.Shared;
	using NUtility.Shared.Network;

	public class ItemScrapRequest : ClientRequest
	{
		private static readonly ItemScrapRequest _cache = new ItemScrapRequest();

		public int ItemId;

		public override byte TypeIdentityByte
		{
			get { return PitRequestType.RequestItemScrap; }
		}

		protected override int GetCacheBufferSize()
		{
			return 4;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(this.ItemId);
		}

		public override void Deserialize(IBinaryBuffer data)
		{
			this.ItemId = data.GetInt();
		}

		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		public static ItemScrapRequest Get(PitItem item)
		{
			_cache.Cache = null;
			// Needs a non-null item; only its id is sent.
			_cache.ItemId = item.Id;
			
			return _cache;
		}
	}
}
