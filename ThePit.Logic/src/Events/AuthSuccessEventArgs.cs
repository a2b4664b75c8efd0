/*
 * Event raised when authentication succeeds. It carries the server's message, is filtered to the
 * debug channel, and logs as a prefixed line.
 */
using ThePit.Logic.Client;

namespace ThePit.Logic.Events
{
    public class AuthSuccessEventArgs : GameEventArgs
    {
        public readonly string Message;

        public override ChatFilterType Filter
        {
            get
            {
                return ChatFilterType.Debug;
            }
        }

        public AuthSuccessEventArgs(string message)
        {
            Message = message;
        }

        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            // A null Message leaves only the prefix, because string concatenation treats null as
            // empty.
            sb.Append("Authentication Success: " + Message);
        }
    }
}
