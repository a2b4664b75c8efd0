/*
 * Client request with type byte 6 that carries a protocol version and a byte blob. Serialize and
 * Deserialize must keep the same order, short then bytes, and Execute passes the request to the
 * server's overload for this type.
 */
using NUtility.Shared.Network;

namespace ThePit.Logic.Network.Requests
{
    public class AccountResetPasswordRequest : ClientRequest
    {
        /// <summary>
        /// Defaults to 59 and is overwritten by Deserialize with the value that was received.
        /// </summary>
        public short ServerNetworkVersion = 59;
        public byte[] Blob;

        public override byte TypeIdentityByte { get { return 6; } }

        /// <summary>
        /// Estimate of 2 bytes for the version, 4 more and the blob's bytes; Blob must be non-null
        /// here.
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
