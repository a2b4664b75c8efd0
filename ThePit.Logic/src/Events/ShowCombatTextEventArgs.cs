using ThePit.Logic.Client;
namespace ThePit.Logic.Events
{
    /// <summary>
    /// A ready-made dungeon log line, such as a squad beginning to guard or joining a battle. The
    /// text is written to the log as it is.
    /// </summary>
    public class ShowCombatTextEventArgs : GameEventArgs
    {
        public readonly string Text;
        public override ChatFilterType Filter { get { return ChatFilterType.DungeonEvent; } }
        
        public ShowCombatTextEventArgs(string text)
        {
            this.Text = text;
        }
        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
        {
            sb.Append(this.Text);
        }
    }
}
