/*
 * Base for messages a client sends to the server, each handled on the server through Execute with
 * the sender's session.
 */
using NUtility;
using NUtility.Shared.Network;

namespace ThePit.Logic.Network
{
    public abstract class ClientRequest : NUtility.Shared.Network.SbNetCommand
    {
        public abstract void Execute(IPitServer server, IServerSession session);
    }
}
