/*
 * Client request that carries a byte blob and a protocol version to the server, identified on the
 * wire by type byte 4. Serialize writes the version short before the blob, and Deserialize reads
 * them back in that order. Execute then hands the request to the server's overload for this type.
 */
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
    public class AccountCreateRequest : ClientRequest
    {
        /// <summary>
        /// Starts at 59 on each new instance; Deserialize replaces it with whatever the sender
        /// wrote.
        /// </summary>
        public short ServerNetworkVersion = 59;
        public byte[] Blob;

        public override byte TypeIdentityByte { get { return 4; } }

        /// <summary>
        /// Size estimate of 2 bytes for the short, 4 more, plus the blob's length. Blob must be set
        /// before this runs, since a null blob throws here.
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
