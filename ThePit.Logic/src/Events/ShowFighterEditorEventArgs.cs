using ThePit.Logic.Client;
using ThePit.Logic.Fighters;
namespace ThePit.Logic.Events
{
    /// <summary>
    /// Asks the UI to open the fighter editor; the fighter may be null. It writes no log line.
    /// </summary>
    public class ShowFighterEditorEventArgs : GameEventArgs
    {
        public readonly PitFighter Fighter;
        public override ChatFilterType Filter { get { return ChatFilterType.Debug; } }
        
        public ShowFighterEditorEventArgs(PitFighter fighter)
        {
            this.Fighter = fighter;
        }
        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb) { }
    }
}
