using ThePit.Logic.Items;

namespace ThePit.Logic.Network.Requests
{

    /// <summary>
    /// Request asking the server to unpin one item, identified by its id.
    /// </summary>
    public class UnPinItemRequest : ClientRequest
    {
        public int ItemId;

        /// <summary>Defines the type of request (a unique byte value per class).</summary>
        public override byte TypeIdentityByte => PitRequestType.RequestUnPinItem;

        /// <summary>Gets the NetBuffer (cache) size required for this Request instance.</summary>
        protected override int GetCacheBufferSize()
            => 4;

        /// <summary>Serializes the data in the provided BinaryStream so it can be transmitted.</summary>
        public override void Serialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            data.Write(ItemId);
        }

        /// <summary>Deserializes the data in the provided BinaryStream.</summary>
        public override void Deserialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            // Field order must mirror Serialize.
            ItemId = data.GetInt();
        }

        /// <summary>Called by the Virtual Machine to handle this request</summary>
        /// <param name="server">The shared interface for The Pit Server</param>
        /// <param name="session">The session to which the response must be delivered</param>
        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }
    
        /// <summary>Gets shared and *cached* instance of this type of ClientRequest</summary>
        private static readonly UnPinItemRequest _cache = new UnPinItemRequest();
        /// <summary>
        /// Shared static instance, and each call replaces ItemId. Use the result before calling
        /// again.
        /// </summary>
        public static UnPinItemRequest Get(PitItem item)
        {
            // Resets Cache before the new id is set.
            _cache.Cache = null;
            _cache.ItemId = item.Id;
            return _cache;
        }
    }
}
