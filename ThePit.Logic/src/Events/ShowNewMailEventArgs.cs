/*
 * Carries no data and logs the fixed new-mail text under the MinorEvent filter.
 * ClearMailboxCommand raises it when the new-mail count rises.
 */
using System.Linq;
using ThePit.Logic.Client;
using ThePit.Logic.Players;
namespace ThePit.Logic.Events
{
    public class ShowNewMailEventArgs : GameEventArgs
    {
        public override ChatFilterType Filter { get { return ChatFilterType.MinorEvent; } }
        
        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            sb.Append("You have new mail!");
        }
    }
}
