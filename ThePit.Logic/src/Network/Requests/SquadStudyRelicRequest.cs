using ThePit.Logic.Dungeons;

namespace ThePit.Logic.Network.Requests
{
    /// <summary>
    /// Request asking the server to have one squad study a relic. Its payload is just the squad id.
    /// </summary>
    public class SquadStudyRelicRequest : ClientRequest
    {
        public int SquadId;

        /// <summary>Defines the type of request (a unique byte value per class).</summary>
        public override byte TypeIdentityByte => PitRequestType.RequestSquadStudyRelic;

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
            // Reads the same fields in the same order Serialize writes them.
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
        private static readonly SquadStudyRelicRequest _cache = new SquadStudyRelicRequest();
        /// <summary>
        /// Returns one shared static instance, so each call overwrites the previous one. Send the
        /// result before calling Get again, and don't keep a reference to it.
        /// </summary>
        public static SquadStudyRelicRequest Get(PitSquad mySquad)
        {
            // Clears Cache before the fields change, so no buffer built from earlier values goes
            // out.
            _cache.Cache = null;
            _cache.SquadId = mySquad.Id;
            return _cache;
        }
    }
}
