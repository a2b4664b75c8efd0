/*
 * Sends an item id, a stat byte and a float. The layout matches SuperFighterModStatRequest under a
 * different type byte, and Get requires an EquipmentItem.
 */
using ThePit.Logic.Items;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class SuperItemModStatRequest : ClientRequest
	{
		public int ItemId;
		public StatType Stat;
		public float Value;

		#region Logic

		public override byte TypeIdentityByte { get { return 184; } }

		protected override int GetCacheBufferSize()
		{
			// 4 + 1 + 4 bytes for id, stat and float.
			return 9;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(ItemId);
			data.Write((byte)Stat);
			data.Write(Value);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			ItemId = data.GetInt();
			Stat = (StatType)data.GetByte();
			// Read after the stat byte, as Serialize wrote it.
			Value = data.GetFloat();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		#endregion

		#region Static

		static readonly SuperItemModStatRequest _cache = new SuperItemModStatRequest();
		public static SuperItemModStatRequest Get(EquipmentItem item, StatType stat, float value)
		{
			// Cleared because every field is replaced.
			_cache.Cache = null;
			_cache.ItemId = item.Id;
			_cache.Stat = stat;
			_cache.Value = value;
			return _cache;
		}

		#endregion
	}
}
