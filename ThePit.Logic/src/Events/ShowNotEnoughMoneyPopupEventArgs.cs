/*
 * Game event carrying a popup's title, its text and the cost involved. It uses the Debug filter,
 * and GetLogMessage appends nothing.
 */
using ThePit.Logic.Client;
namespace ThePit.Logic.Events
{
    public class ShowNotEnoughMoneyPopupEventArgs : GameEventArgs
    {
        public readonly string Title;
        public readonly string Text;
        public readonly int Cost;
        public override ChatFilterType Filter { get { return ChatFilterType.Debug; } }
        
        public ShowNotEnoughMoneyPopupEventArgs(string title, string text, int cost)
        {
            this.Title = title;
            this.Text = text;
            this.Cost = cost;
        }
        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb) { }
    }
}
