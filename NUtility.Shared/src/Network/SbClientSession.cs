/*
 * Client-side session base: passes isServer false, so the session waits for the server's 16-byte
 * IV and answers pings instead of sending them.
 */
using System.Net.Sockets;
using NUtility.Shared.Logging;

namespace NUtility.Shared.Network
{
    public abstract class SbClientSession : SbNetSession
    {
        protected SbClientSession(IBraratorLogger logger, Socket socket, bool sendHeaders, int maxCommandSize = 40960)
            : base(logger, socket, sendHeaders, isServer: false, maxCommandSize: maxCommandSize)
        {
        }
    }
}
