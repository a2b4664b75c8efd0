/// <summary>
/// One entry of a SelectTextListPanel: its text, an optional subtitle, the value handed back to
/// the callback, and whether it is drawn as the current choice.
/// </summary>
public interface ISelectTextOption {
    string Text { get; }
    string Subtitle { get; }
    object State { get; }
    bool IsSelected { get; }
}
