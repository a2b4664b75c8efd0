using System.Collections.Generic;
using System.Linq;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Events;

/// <summary>
/// Turns game events into chat lines and keeps the latest lines of every channel for the chat
/// panels. Each line is published as a DireChatEventArgs once its event may print; a battle event
/// waits until DireBattleManager plays it and clears DelayPrint.
/// </summary>
public class DireChatManager : SbManager<DireChatManager>
{
    /// <summary>
    /// Counted per channel, so a busy channel never pushes the others out.
    /// </summary>
    private const int MAX_LINES_PER_CHANNEL = 100;

    private readonly GameEventStringBuilder _builder = new GameEventStringBuilder();
    private readonly List<GameEventArgs> _pending = new List<GameEventArgs>();
    private readonly List<DireChatEventArgs> _lines = new List<DireChatEventArgs>();

    protected override void OnManagerAwake()
    {
        MessageManager.Subscribe<GameEventArgs>(this, OnGameEvent);
    }

    protected override void OnManagerStart() { }

    protected override void OnManagerDestroy() { }

    /// <summary>
    /// Lines are built here rather than when the event arrives, after every subscriber has seen
    /// the event and set DelayPrint.
    /// </summary>
    protected override void OnManagerUpdate()
    {
        foreach (var e in _pending.Where(o => !o.DelayPrint).ToArray())
        {
            _pending.Remove(e);
            Print(e);
        }
    }

    private void OnGameEvent(GameEventArgs e)
    {
        // Debug events are the client's own signals and have no chat channel.
        if (e.Filter != ChatFilterType.Debug)
        {
            _pending.Add(e);
        }
    }

    private void Print(GameEventArgs e)
    {
        object[] linkObjects;
        var text = _builder.Parse(ClientManager.Client, e, out linkObjects);
        var line = new DireChatEventArgs(e, text, linkObjects);

        _lines.Add(line);
        if (_lines.Count(o => o.Filter == line.Filter) > MAX_LINES_PER_CHANNEL)
        {
            _lines.Remove(_lines.First(o => o.Filter == line.Filter));
        }

        MessageManager.Publish(line);
    }

    /// <summary>
    /// The newest count lines that the filters show, newest first.
    /// </summary>
    public static IEnumerable<DireChatEventArgs> GetLastEvents(ChatFilters filters, int count)
    {
        if (Instance == null)
        {
            return Enumerable.Empty<DireChatEventArgs>();
        }

        return Enumerable.Reverse(Instance._lines).Where(o => filters.IsVisible(o.Filter)).Take(count);
    }

    /// <summary>
    /// The names of the players who sent me private messages, the latest first, each once.
    /// </summary>
    public static string[] GetChatReplyList()
    {
        if (Instance == null)
        {
            return new string[0];
        }

        var myPlayer = ClientManager.MyPlayer;
        return Enumerable.Reverse(Instance._lines)
            .Select(o => o.Args as ShowChatEventArgs)
            .Where(o => o != null && o.Channel == ChatFilterType.Private && o.Source != null && o.Source != myPlayer)
            .Select(o => o.Source.Name)
            .Distinct()
            .ToArray();
    }
}
