/*
 * Game event carrying a MailItem, which ShowMailCommand raises once the mail's body is set. It
 * uses the Debug filter and an empty GetLogMessage.
 */
using ThePit.Logic.Client;
using ThePit.Logic.Players;
namespace ThePit.Logic.Events
{
    public class ShowMailEventArgs : GameEventArgs
    {
        public readonly MailItem Mail;
        public override ChatFilterType Filter { get { return ChatFilterType.Debug; } }
        
        public ShowMailEventArgs(MailItem mail)
        {
            this.Mail = mail;
        }
        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb) { }
    }
}
