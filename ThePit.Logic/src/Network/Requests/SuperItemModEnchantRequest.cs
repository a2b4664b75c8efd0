/*
 * Sends an item id and an enchant narrowed to one byte. Get takes an EquipmentItem and refills one
 * shared instance.
 */
using ThePit.Logic.Items;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class SuperItemModEnchantRequest : ClientRequest
	{
		public int ItemId;
		public EnchantType Enchant;

		#region Logic

		public override byte TypeIdentityByte { get { return 190; } }

		protected override int GetCacheBufferSize()
		{
			// Four-byte id plus the enchant byte.
			return 5;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(ItemId);
			data.Write((byte)Enchant);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			ItemId = data.GetInt();
			// The byte becomes an EnchantType without a check, so unknown values pass through.
			Enchant = (EnchantType)data.GetByte();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		#endregion

		#region Static

		static readonly SuperItemModEnchantRequest _cache = new SuperItemModEnchantRequest();
		public static SuperItemModEnchantRequest Get(EquipmentItem item, EnchantType enchant)
		{
			// Cleared before the two fields change.
			_cache.Cache = null;
			_cache.ItemId = item.Id;
			_cache.Enchant = enchant;
			return _cache;
		}

		#endregion
	}
}
