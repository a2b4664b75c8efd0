using ThePit.Logic.Client;
namespace ThePit.Logic.Events
{
    /// <summary>
    /// Carries a quest's story text for the story panel. It writes no log line.
    /// </summary>
    public class ShowQuestStoryEventArgs : GameEventArgs
    {
        public readonly string Story;
        public override ChatFilterType Filter { get { return ChatFilterType.Debug; } }
        
        public ShowQuestStoryEventArgs(string story)
        {
            this.Story = story;
        }
        public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb) { }
    }
}
