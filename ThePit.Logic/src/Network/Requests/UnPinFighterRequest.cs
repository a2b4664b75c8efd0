using ThePit.Logic.Fighters;

namespace ThePit.Logic.Network.Requests
{
    /// <summary>
    /// Request asking the server to unpin one fighter, identified by its id.
    /// </summary>
    public class UnPinFighterRequest : ClientRequest
    {
        public int FighterId;

        /// <summary>Defines the type of request (a unique byte value per class).</summary>
        public override byte TypeIdentityByte => PitRequestType.RequestUnPinFighter;

        /// <summary>Gets the NetBuffer (cache) size required for this Request instance.</summary>
        protected override int GetCacheBufferSize()
            => 4;

        /// <summary>Serializes the data in the provided BinaryStream so it can be transmitted.</summary>
        public override void Serialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            data.Write(FighterId);
        }

        /// <summary>Deserializes the data in the provided BinaryStream.</summary>
        public override void Deserialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            // Reads fields in the order Serialize writes them.
            FighterId = data.GetInt();
        }

        /// <summary>Called by the Virtual Machine to handle this request</summary>
        /// <param name="server">The shared interface for The Pit Server</param>
        /// <param name="session">The session to which the response must be delivered</param>
        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        /// <summary>Gets shared and *cached* instance of this type of ClientRequest</summary>
        private static readonly UnPinFighterRequest _cache = new UnPinFighterRequest();
        /// <summary>
        /// Reuses one static object, and each call overwrites FighterId. Send it before the next
        /// Get.
        /// </summary>
        public static UnPinFighterRequest Get(PitFighter fighter)
        {
            // Drops the previously cached buffer so stale bytes are not sent.
            _cache.Cache = null;
            _cache.FighterId = fighter.Id;
            return _cache;
        }
    }
}
