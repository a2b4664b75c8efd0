using ThePit.Logic.Client;
using ThePit.Logic.Items;
namespace ThePit.Logic.Events
{
    /// <summary>
    /// Fired for looted items, to show the new item. It writes no log line.
    /// </summary>
    public class ShowNewItemEventArgs : GameEventArgs
    {
        public readonly PitItem Item;
        public override ChatFilterType Filter { get { return ChatFilterType.Debug; } }
        
        public ShowNewItemEventArgs(PitItem item)
        {
            this.Item = item;
        }
        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb) { }
    }
}
