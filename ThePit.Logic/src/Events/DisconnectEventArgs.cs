/*
 * Event for a lost connection, carrying the client and the network layer's reason. It is filtered
 * to the debug channel.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;

namespace ThePit.Logic.Events
{
    public class DisconnectEventArgs : GameEventArgs
    {
        public readonly IPitClient Client;
        public readonly SbNetDisconnectReason Reason;

        public override ChatFilterType Filter
        {
            get
            {
                return ChatFilterType.Debug;
            }
        }

        public DisconnectEventArgs(IPitClient client, SbNetDisconnectReason reason)
        {
            Client = client;
            Reason = reason;
        }

        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            // The reason is formatted through its ToString by string concatenation.
            sb.Append("Disconnected: " + Reason);
        }
    }
}
