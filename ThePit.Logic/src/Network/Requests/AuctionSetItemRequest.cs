/*
 * Client request that lists an item with a minimum bid, a buyout, a duration in days and a
 * guild-only flag, under type byte 42. Get refills one shared static instance instead of
 * allocating, so each call returns the same object and overwrites the contents of the previous
 * call.
 */
using ThePit.Logic.Items;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
    public class AuctionSetItemRequest : ClientRequest
    {
        public int ItemId;
        public int MinBid;
        public int Buyout;
        public double Days;
        public bool MyGuildOnly;

        public override byte TypeIdentityByte { get { return 42; } }

        /// <summary>
        /// Single reused instance: a request obtained from Get must be sent before Get is called
        /// again, and concurrent callers would share it.
        /// </summary>
        static readonly AuctionSetItemRequest _cache = new AuctionSetItemRequest();
        /// <summary>
        /// 21 bytes: three ints, one double and one bool, matching the field order that Serialize
        /// writes.
        /// </summary>
        protected override int GetCacheBufferSize()
        {
            // sizeof....
            return 4 + 4 + 4 + 8 + 1;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(ItemId);
            data.Write(MinBid);
            data.Write(Buyout);
            data.Write(Days);
            data.Write(MyGuildOnly);
        }
        public override void Deserialize(IBinaryBuffer data)
        {
            ItemId = data.GetInt();
            MinBid = data.GetInt();
            Buyout = data.GetInt();
            Days = data.GetDouble();
            MyGuildOnly = data.GetBool();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        public static AuctionSetItemRequest Get(PitItem item, int minBid, int buyout, double days, bool myGuildOnly)
        {
            // Cache is reset to null before the fields change, so nothing cached for the earlier
            // contents is kept with the new values; item must be non-null.
            _cache.Cache = null;
            _cache.ItemId = item.Id;
            _cache.MinBid = minBid;
            _cache.Buyout = buyout;
            _cache.Days = days;
            _cache.MyGuildOnly = myGuildOnly;

            return _cache;
        }
    }
}
