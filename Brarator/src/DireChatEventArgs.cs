/// <summary>
/// Carries a game event with its chat text and link objects; Filter reads the event's filter, and
/// GetLinkObject returns null for any index outside the array.
/// </summary>
public class DireChatEventArgs : Brarator.Unity.SbUnityEventArgs
{
    public readonly ThePit.Logic.Events.GameEventArgs Args;
    public readonly string Text;
    public readonly object[] LinkObjects;

    public DireChatEventArgs(ThePit.Logic.Events.GameEventArgs args, string text, object[] linkObjects)
    {
        Args = args;
        Text = text;
        LinkObjects = linkObjects;
    }

    public ThePit.Logic.ChatFilterType Filter => Args.Filter;


    public object GetLinkObject(int index)
    {
        return index < 0 || index >= LinkObjects.Length ? null : LinkObjects[index];
    }
}
