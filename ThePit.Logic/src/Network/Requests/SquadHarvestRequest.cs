using ThePit.Logic.Dungeons;

namespace ThePit.Logic.Network.Requests {

    /// <summary>
    /// Request asking the server to make one squad harvest. The payload is the squad id.
    /// </summary>
    public class SquadHarvestRequest : ClientRequest {

        public int SquadId;

        /// <summary>Defines the type of request (a unique byte value per class).</summary>
        public override byte TypeIdentityByte => PitRequestType.RequestSquadHarvest;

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
            // Field order here must mirror Serialize.
            SquadId = data.GetInt();
        }

        /// <summary>Called by the Virtual Machine to handle this request</summary>
        /// <param name="server">The shared interface for The Pit Server</param>
        /// <param name="session">The session to which the response must be delivered</param>
        public override void Execute(IPitServer server, IServerSession session) {
            server.Execute(session, this);
        }

        /// <summary>Gets shared and *cached* instance of this type of ClientRequest</summary>
        private static readonly SquadHarvestRequest _cache = new SquadHarvestRequest();
        /// <summary>
        /// Hands back the same static object on every call, overwriting its fields. Send it before
        /// requesting another.
        /// </summary>
        public static SquadHarvestRequest Get(PitSquad squad) {
            // Resets Cache so a buffer from an earlier call is not reused.
            _cache.Cache = null;
            _cache.SquadId = squad.Id;
            return _cache;
        }
    }
}
