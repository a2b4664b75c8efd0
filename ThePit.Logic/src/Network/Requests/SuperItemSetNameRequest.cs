/*
 * Sends an item id and a name string. Get writes both into one shared instance, so a reference
 * from an earlier call sees the new values.
 */
using ThePit.Logic.Items;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class SuperItemSetNameRequest : ClientRequest
	{
		public int ItemId;
		public string Name;

		#region Logic

		public override byte TypeIdentityByte { get { return 162; } }

		protected override int GetCacheBufferSize()
		{
			// Four id bytes and one length byte, plus a byte per character of Name.
			return 5 + Name.Length;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(ItemId);
			data.Write(Name);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			ItemId = data.GetInt();
			// The string comes after the int.
			Name = data.GetString();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		#endregion

		#region Static

		static readonly SuperItemSetNameRequest _cache = new SuperItemSetNameRequest();
		public static SuperItemSetNameRequest Get(PitItem item, string name)
		{
			_cache.Cache = null;
			_cache.ItemId = item.Id;
			_cache.Name = name;
			return _cache;
		}

		#endregion
	}
}
