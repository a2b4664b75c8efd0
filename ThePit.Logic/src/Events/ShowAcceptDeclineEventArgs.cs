/*
 * Carries an accept/decline prompt: a title, text, two button labels, a cost, and a prepared
 * request for each choice. Whoever shows the prompt calls Accept or Decline. That method sends the
 * matching request through the client's network connection, so the choice travels as an ordinary
 * client request.
 */
using ThePit.Logic.Client;
using ThePit.Logic.Network;

namespace ThePit.Logic.Events
{
    public class ShowAcceptDeclineEventArgs : GameEventArgs
    {
        public readonly int Cost;
        public readonly string Title;
        public readonly string Text;
        public readonly string AcceptButtonText;
        public readonly string DeclineButtonText;
        public readonly ClientRequest AcceptRequest;
        public readonly ClientRequest DeclineRequest;

        public override ChatFilterType Filter
        {
            get
            {
                return ChatFilterType.Debug;
            }
        }

        public ShowAcceptDeclineEventArgs(int cost, string title, string text, string acceptButtonText, string declineButtonText, ClientRequest acceptRequest, ClientRequest declineRequest)
        {
            Cost = cost;
            Title = title;
            Text = text;
            AcceptRequest = acceptRequest;
            DeclineRequest = declineRequest;
            AcceptButtonText = acceptButtonText;
            DeclineButtonText = declineButtonText;
        }

        public void Accept(IPitClient client)
        {
            // Does nothing when there is no client or no accept request, so a prompt may leave out
            // either action.
            if (client != null && AcceptRequest != null)
            {
                client.Net.Send(AcceptRequest);
            }
        }

        public void Decline(IPitClient client)
        {
            // Same guard, applied to the decline request.
            if (client != null && DeclineRequest != null)
            {
                client.Net.Send(DeclineRequest);
            }
        }

        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            // Only the title and text are logged; the cost and button labels are left out.
            sb.Append("[ACCEPT/DECLINE] ");
            sb.Append(Title);
            sb.Append(": ");
            sb.Append(Text);
        }
    }
}
