/*
 * Sends an item id and a rarity byte. Get accepts any PitItem and fills a single shared instance.
 */
using ThePit.Logic.Items;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class SuperItemModRarityRequest : ClientRequest
	{
		public int ItemId;
		public RarityType Rarity;

		#region Logic

		public override byte TypeIdentityByte { get { return 186; } }

		protected override int GetCacheBufferSize()
		{
			// Id plus one rarity byte.
			return 5;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(ItemId);
			// A RarityType value over 255 would keep only its low byte here.
			data.Write((byte)Rarity);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			ItemId = data.GetInt();
			// Read back in the same order, with no check that the byte names a RarityType member.
			Rarity = (RarityType)data.GetByte();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		#endregion

		#region Static

		static readonly SuperItemModRarityRequest _cache = new SuperItemModRarityRequest();
		public static SuperItemModRarityRequest Get(PitItem item, RarityType rarity)
		{
			_cache.Cache = null;
			_cache.ItemId = item.Id;
			_cache.Rarity = rarity;
			return _cache;
		}

		#endregion
	}
}
