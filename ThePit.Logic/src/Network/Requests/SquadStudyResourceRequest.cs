using ThePit.Logic.Dungeons;

namespace ThePit.Logic.Network.Requests
{
    /// <summary>
    /// Request asking the server to have one squad study a resource. Its payload is the squad id
    /// only.
    /// </summary>
    public class SquadStudyResourceRequest : ClientRequest
    {
        public int SquadId;

        /// <summary>Defines the type of request (a unique byte value per class).</summary>
        public override byte TypeIdentityByte => PitRequestType.RequestSquadStudyResource;

        /// <summary>Gets the NetBuffer (cache) size required for this Request instance.</summary>
        protected override int GetCacheBufferSize()
            => 4;

        /// <summary>Serializes the data in the provided BinaryStream so it can be transmitted.</summary>
        public override void Serialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            data.Write(SquadId);
        }

        /// <summary>Deserializes the data in the provided BinaryStream.</summary>
        public override void Deserialize(NUtility.Shared.Network.IBinaryBuffer data)
        {
            // Must read fields in the exact order Serialize writes them.
            SquadId = data.GetInt();
        }

        /// <summary>Called by the Virtual Machine to handle this request</summary>
        /// <param name="server">The shared interface for The Pit Server</param>
        /// <param name="session">The session to which the response must be delivered</param>
        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }

        /// <summary>Gets shared and *cached* instance of this type of ClientRequest</summary>
        private static readonly SquadStudyResourceRequest _cache = new SquadStudyResourceRequest();
        /// <summary>
        /// Reuses a single static instance, and every call overwrites the last. The returned object
        /// is only valid until the next Get.
        /// </summary>
        public static SquadStudyResourceRequest Get(PitSquad mySquad)
        {
            // Drops any cached buffer first, so old SquadId bytes are not sent.
            _cache.Cache = null;
            _cache.SquadId = mySquad.Id;
            return _cache;
        }
    }
}
