/*
 * Game event carrying a deleted PitItem. Its chat filter is Debug, and GetLogMessage appends
 * nothing to the builder.
 */
using ThePit.Logic.Client;
using ThePit.Logic.Items;
namespace ThePit.Logic.Events
{
    public class ItemDeletedEventArgs : GameEventArgs
    {
        public readonly PitItem Item;
        public override ChatFilterType Filter
        {
            get
            {
                return ChatFilterType.Debug;
            }
        }
        public ItemDeletedEventArgs(PitItem item)
        {
            this.Item = item;
        }
        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
        }
    }
}
