/*
 * Sends one item id, the request's only field. Get fills a single static instance from the given
 * PitItem after clearing Cache.
 */
using ThePit.Logic.Items;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class SuperItemCloneRequest : ClientRequest
	{
		public int ItemId;

		#region Logic

		public override byte TypeIdentityByte { get { return 170; } }

		protected override int GetCacheBufferSize()
		{
			// Just the four-byte ItemId.
			return 4;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(ItemId);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			ItemId = data.GetInt();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			// Overload resolution on this chooses the server's handler for this request.
			server.Execute(session, this);
		}

		#endregion

		#region Static

		static readonly SuperItemCloneRequest _cache = new SuperItemCloneRequest();
		public static SuperItemCloneRequest Get(PitItem item)
		{
			_cache.Cache = null;
			_cache.ItemId = item.Id;
			return _cache;
		}

		#endregion
	}
}
