/*
 * Client request naming a fighter and one of its equipment slots, under type byte 38. The slot
 * travels as a single byte after the fighter id, and Get fills a shared static instance that the
 * next call overwrites.
 */
using ThePit.Logic.Items;
using ThePit.Logic.Fighters;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
    public class ItemUnequipRequest : ClientRequest
    {
        public int FighterId;
        public EquipmentSlot Slot;

        public override byte TypeIdentityByte { get { return 38; } }

        static readonly ItemUnequipRequest _cache = new ItemUnequipRequest();
        /// <summary>
        /// 5 bytes: the int fighter id plus the one-byte slot.
        /// </summary>
        protected override int GetCacheBufferSize()
        {
            // sizeof....
            return 4 + 1;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(FighterId);
            // Slot is narrowed to a byte, so each EquipmentSlot value must fit in 0 to 255 for
            // Deserialize to read it back.
            data.Write((byte)(int)Slot);
        }
        public override void Deserialize(IBinaryBuffer data)
        {
            FighterId = data.GetInt();
            Slot = (EquipmentSlot)data.GetByte();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        public static ItemUnequipRequest Get(PitFighter fighter, EquipmentSlot slot)
        {
            // Cache is cleared before the new id and slot are stored; fighter must be non-null,
            // since its Id is read.
            _cache.Cache = null;
            _cache.FighterId = fighter.Id;
            _cache.Slot = slot;

            return _cache;
        }
    }
}
