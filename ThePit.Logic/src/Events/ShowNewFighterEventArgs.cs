using ThePit.Logic.Client;
using ThePit.Logic.Fighters;
namespace ThePit.Logic.Events
{
    /// <summary>
    /// Asks the UI to show a newly gained fighter; the fighter may be null. It writes no log line.
    /// </summary>
    public class ShowNewFighterEventArgs : GameEventArgs
    {
        public readonly PitFighter Fighter;
        public override ChatFilterType Filter { get { return ChatFilterType.Debug; } }
        
        public ShowNewFighterEventArgs(PitFighter fighter)
        {
            this.Fighter = fighter;
        }
        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb) { }
    }
}
