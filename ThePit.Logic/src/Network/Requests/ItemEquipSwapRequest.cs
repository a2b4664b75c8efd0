/*
 * Client request naming an item, a fighter and an equipment slot, sent as two ints and a slot
 * byte. Get copies the ids from the given objects into one shared static instance, so each call
 * overwrites the last.
 */
using NUtility;
using ThePit.Logic.Items;
using ThePit.Logic.Fighters;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
	public class ItemEquipSwapRequest : ClientRequest
	{
		public int ItemId;
		public int FighterId;
		public EquipmentSlot Slot;

		#region Logic

		public override byte TypeIdentityByte { get { return 40; } }

		protected override int GetCacheBufferSize()
		{
			// 4 + 4 + 1: the two int ids and the slot byte.
			return 9;
		}

		public override void Serialize(IBinaryBuffer data)
		{
			data.Write(ItemId);
			data.Write(FighterId);
			data.Write((byte)Slot);
		}
		public override void Deserialize(IBinaryBuffer data)
		{
			ItemId = data.GetInt();
			FighterId = data.GetInt();
			Slot = (EquipmentSlot)data.GetByte();
		}
		public override void Execute(IPitServer server, IServerSession session)
		{
			server.Execute(session, this);
		}

		#endregion

		#region Static

		static readonly ItemEquipSwapRequest _cache = new ItemEquipSwapRequest();
		public static ItemEquipSwapRequest Get(PitFighter fighter, EquipmentItem item, EquipmentSlot slot)
		{
			_cache.Cache = null;
			_cache.ItemId = item.Id;
			_cache.FighterId = fighter.Id;
			_cache.Slot = slot;
			return _cache;
		}

		#endregion
	}
}
