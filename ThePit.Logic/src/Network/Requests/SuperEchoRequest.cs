using ThePit.Logic.Players;

namespace ThePit.Logic.Network.Requests
{

    /// <summary>
    /// Echo request carrying one player id, sent to check the round trip with the server.
    /// </summary>
    public class SuperEchoRequest : ClientRequest
    {
        public int PlayerId;

        /// <summary>Defines the type of request (a unique byte value per class).</summary>
        public override byte TypeIdentityByte => PitRequestType.RequestSuperEcho;

        /// <summary>Gets the NetBuffer (cache) size required for this Request instance.</summary>
        protected override int GetCacheBufferSize()
            => 4;

        /// <summary>Serializes the data in the provided BinaryStream so it can be transmitted.</summary>
        public override void Serialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            data.Write(PlayerId);
        }
    
        /// <summary>Deserializes the data in the provided BinaryStream.</summary>
        public override void Deserialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            // Must stay in step with Serialize's field order.
            PlayerId = data.GetInt();
        }
    
        /// <summary>Called by the Virtual Machine to handle this request</summary>
        /// <param name="server">The shared interface for The Pit Server</param>
        /// <param name="session">The session to which the response must be delivered</param>
        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        /// <summary>Gets shared and *cached* instance of this type of ClientRequest</summary>
        private static readonly SuperEchoRequest _cache = new SuperEchoRequest();
        /// <summary>
        /// Returns the one static instance with PlayerId overwritten. Each call invalidates the
        /// previous result.
        /// </summary>
        public static SuperEchoRequest Get(PitPlayer player)
        {
            // Clears any buffer built from an earlier PlayerId.
            _cache.Cache = null;
            _cache.PlayerId = player.Id;
            return _cache;
        }
    }
}
