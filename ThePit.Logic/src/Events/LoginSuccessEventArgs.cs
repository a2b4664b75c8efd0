/*
 * Event for a completed login, carrying the logged-in player. It uses the minor-event filter and
 * logs a greeting.
 */
using ThePit.Logic.Client;
using ThePit.Logic.Players;

namespace ThePit.Logic.Events
{
    public class LoginSuccessEventArgs : GameEventArgs
    {
        public readonly PitPlayer MyPlayer;

        public override ChatFilterType Filter
        {
            get
            {
                return ChatFilterType.MinorEvent;
            }
        }

        public LoginSuccessEventArgs(PitPlayer myPlayer)
        {
            MyPlayer = myPlayer;
        }

        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            sb.Append("Login Success!");
            sb.Append(" Welcome ");
            // Uses the builder's PitPlayer overload, so the builder decides how the player
            // appears; SimpleEventStringBuilder prints the name, or ? for null.
            sb.Append(MyPlayer);
            sb.Append("!");
        }
    }
}
