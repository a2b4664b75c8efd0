using ThePit.Logic.Client;
using ThePit.Logic.Fighters;
namespace ThePit.Logic.Events
{
    /// <summary>
    /// Fired when one of the local player's fighters changes equipment. It writes no log line.
    /// </summary>
    public class ShowFighterEquipmentChangeEventArgs : GameEventArgs
    {
        public readonly PitFighter Fighter;
        public override ChatFilterType Filter { get { return ChatFilterType.Debug; } }
        
        public ShowFighterEquipmentChangeEventArgs(PitFighter fighter)
        {
            this.Fighter = fighter;
        }
        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb) { }
    }
}
