/*
 * Event for a successful connection that keeps the connected client for handlers. It is filtered
 * to the debug channel and logs a fixed line.
 */
using NUtility.Shared.Network;
using ThePit.Logic.Client;

namespace ThePit.Logic.Events
{
    public class ConnectionSuccessEventArgs : GameEventArgs
    {
        public readonly IPitClient Client;

        public override ChatFilterType Filter
        {
            get
            {
                return ChatFilterType.Debug;
            }
        }

        public ConnectionSuccessEventArgs(IPitClient client)
        {
            Client = client;
        }

        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            // Neither the passed-in client nor the stored one affects the text.
            sb.Append("Connection Success!");
        }
    }
}
