/*
 * Client request to pin an item by its id.
 */
using NUtility;
using NUtility.Shared.Network;
using ThePit.Logic.Items;

namespace ThePit.Logic.Network.Requests
{
    public class PinItemRequest : ClientRequest
    {
        static readonly PinItemRequest _cache = new PinItemRequest();

        public int ItemId;

        public override byte TypeIdentityByte => 192;

        protected override int GetCacheBufferSize()
        {
            return 4;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(ItemId);
        }

        public override void Deserialize(IBinaryBuffer data)
        {
            // Reads back the one int that Serialize wrote.
            ItemId = data.GetInt();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            // Lets the server's overload for PinItemRequest handle it with the sender's session.
            server.Execute(session, this);
        }

        public static PinItemRequest Get(PitItem item)
        {
            _cache.Cache = null;
            // Overwrites ItemId on the shared instance, so an earlier result of Get now carries
            // this id too.
            _cache.ItemId = item.Id;
            return _cache;
        }
    }
}
