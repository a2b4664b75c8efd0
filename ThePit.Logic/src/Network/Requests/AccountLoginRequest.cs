/*
 * Client request with type byte 2 that carries a protocol version and a byte blob. Both are
 * written and read in that order, and Execute dispatches the request to the server's overload for
 * this type.
 */
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
    public class AccountLoginRequest : ClientRequest
    {
        /// <summary>
        /// Sent first, so the receiver reads the version before it touches the blob; new instances
        /// start at 59.
        /// </summary>
        public short ServerNetworkVersion = 59;
        public byte[] Blob;

        public override byte TypeIdentityByte { get { return 2; } }

        /// <summary>
        /// Counts 2 bytes for the short, 4 more and the blob's length; a null Blob makes this
        /// throw.
        /// </summary>
        protected override int GetCacheBufferSize()
        {
            // sizeof....
            return 2 + 4 + Blob.Length;
        }

        public override void Serialize(IBinaryBuffer data)
        {
            data.Write(ServerNetworkVersion);
            data.Write(Blob);
        }
        public override void Deserialize(IBinaryBuffer data)
        {
            ServerNetworkVersion = data.GetShort();
            Blob = data.GetBytes();
        }

        public override void Execute(IPitServer server, IServerSession session)
        {
            server.Execute(session, this);
        }
    }
}
