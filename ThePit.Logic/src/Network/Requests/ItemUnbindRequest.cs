/*
 * A client request that names one item by its id only. Execute passes it to the server's matching
 * Execute overload, and Get refills and returns one shared static instance.
 */
using ThePit.Logic.Items;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class ItemUnbindRequest : ClientRequest
	{
		private static readonly ItemUnbindRequest _cache = new ItemUnbindRequest();

		public int ItemId;

		public override byte TypeIdentityByte { get { return 48; } }

		protected override int GetCacheBufferSize() { return 4; }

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

		public static ItemUnbindRequest Get(PitItem item)
		{
			_cache.Cache = null;
			_cache.ItemId = item.Id;
			return _cache;
		}
	}
}
