using ThePit.Logic.Dungeons;
using ThePit.Logic.Network.Requests;

namespace ThePit.Logic.Network.Requests {

    /// <summary>
    /// Request to make a squad follow another squad. The target may be absent.
    /// </summary>
    public class SquadFollowRequest : ClientRequest {

        public int SquadId, TargetId;

        /// <summary>Defines the type of request (a unique byte value per class).</summary>
        public override byte TypeIdentityByte => PitRequestType.RequestSquadFollow;

        /// <summary>Gets the NetBuffer (cache) size required for this Request instance.</summary>
        protected override int GetCacheBufferSize()
            => 8;

        /// <summary>Serializes the data in the provided BinaryStream so it can be transmitted.</summary>
        public override void Serialize(NUtility.Shared.Network.IBinaryBuffer data) {
            data.Write(SquadId);
            data.Write(TargetId);
        }

        /// <summary>Deserializes the data in the provided BinaryStream.</summary>
        public override void Deserialize(NUtility.Shared.Network.IBinaryBuffer data) {
            // Reads SquadId first and TargetId second, exactly as Serialize writes them.
            SquadId  = data.GetInt();
            TargetId = data.GetInt();
        }

        /// <summary>Called by the Virtual Machine to handle this request</summary>
        /// <param name="server">The shared interface for The Pit Server</param>
        /// <param name="session">The session to which the response must be delivered</param>
        public override void Execute(IPitServer server, IServerSession session) {
            server.Execute(session, this);
        }

        /// <summary>Gets shared and cached instance of this type of ClientRequest</summary>
        private static readonly SquadFollowRequest _cache = new SquadFollowRequest();
        /// <summary>
        /// Shared static instance, so each call replaces the previous values. A null target is
        /// allowed.
        /// </summary>
        public static SquadFollowRequest Get(PitSquad mySquad, PitSquad target) {
            // Clears the cached buffer before the ids are rewritten.
            _cache.Cache = null;
            _cache.SquadId = mySquad.Id;
            // int.MinValue marks "no target" on the wire. The cast to object compares the
            // reference only, with no overloaded equality.
            _cache.TargetId = ((object)target == null ? int.MinValue : target.Id);
            return _cache;
        }
    }
}
