/*
 * Sends an item id and a level as two ints, id first. Get overwrites a shared instance and takes
 * any PitItem.
 */
using ThePit.Logic.Items;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class SuperItemModLevelRequest : ClientRequest
	{
		public int ItemId;
		public int Level;

		#region Logic

		public override byte TypeIdentityByte { get { return 188; } }

		protected override int GetCacheBufferSize()
		{
			// Two four-byte ints.
			return 8;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(ItemId);
			data.Write(Level);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			ItemId = data.GetInt();
			// Read after ItemId, matching the write order.
			Level = data.GetInt();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		#endregion

		#region Static

		static readonly SuperItemModLevelRequest _cache = new SuperItemModLevelRequest();
		public static SuperItemModLevelRequest Get(PitItem item, int level)
		{
			_cache.Cache = null;
			_cache.ItemId = item.Id;
			// No range check happens, so the level is sent as given.
			_cache.Level = level;
			return _cache;
		}

		#endregion
	}
}
