using ThePit.Logic.Client;
using ThePit.Logic.Fighters;
namespace ThePit.Logic.Events
{
    /// <summary>
    /// Fired when one of the local player's fighters goes up a level. The level-up popup is shown
    /// separately, so it writes no log line.
    /// </summary>
    public class ShowFighterLevelEventArgs : GameEventArgs
    {
        public readonly PitFighter Fighter;
        public readonly int Level;
        public override ChatFilterType Filter { get { return ChatFilterType.Debug; } }
        
        public ShowFighterLevelEventArgs(PitFighter fighter, int level)
        {
            this.Fighter = fighter;
            this.Level = level;
        }
        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb) { }
    }
}
