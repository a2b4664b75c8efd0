using ThePit.Logic.Client;
using ThePit.Logic.Players;
namespace ThePit.Logic.Events
{
    /// <summary>
    /// Fired when the local player's silvers change. It writes no log line.
    /// </summary>
    public class ShowPlayerMoneyChangeEventArgs : GameEventArgs
    {
        public readonly PitPlayer Player;
        public override ChatFilterType Filter { get { return ChatFilterType.Debug; } }
        
        public ShowPlayerMoneyChangeEventArgs(PitPlayer player)
        {
            this.Player = player;
        }
        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb) { }
    }
}
