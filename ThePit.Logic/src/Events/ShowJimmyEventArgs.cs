/*
 * Game event carrying a float Seconds value. It uses the Debug filter, and GetLogMessage writes
 * nothing.
 */
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
namespace ThePit.Logic.Events
{
    public class ShowJimmyEventArgs : GameEventArgs
    {
        public readonly float Seconds;
        public override ChatFilterType Filter { get { return ChatFilterType.Debug; } }
        
        public ShowJimmyEventArgs(float seconds)
        {
            this.Seconds = seconds;
        }
        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb) { }
    }
}
