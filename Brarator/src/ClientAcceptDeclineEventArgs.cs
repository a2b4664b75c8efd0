/*
 * Carries a priced accept/decline prompt (cost, title, text and button labels) and the two
 * callbacks to run on the user's choice. PopupManager.ShowAcceptDecline publishes it, and
 * PopupManager routes it to the popup panel.
 */
using System;
using NUtility;
using NUtility.Shared;
using ThePit.Logic;
using ThePit.Logic.Events;
using ThePit.Logic.Client;
using ThePit.Logic.Items;

public class ClientAcceptDeclineEventArgs : GameEventArgs
{
    private readonly Action _onAccept;
    private readonly Action _onDecline;
    public readonly int Cost;
    public readonly string Title;
    public readonly string Text;
    public readonly string AcceptButtonText;
    public readonly string CancelButtonText;

    public ClientAcceptDeclineEventArgs( int cost, string title, string text, Action onAccept, Action onDecline, string acceptButtonText, string cancelButtonText)
    {
        Cost = cost;
        Title = title;
        Text = text;
        _onAccept = onAccept;
        _onDecline = onDecline;
        AcceptButtonText = acceptButtonText;
        CancelButtonText = cancelButtonText;
    }

    /// <summary>
    /// Tagged as debug, and it writes nothing to the event log.
    /// </summary>
    public override ChatFilterType Filter => ChatFilterType.Debug;
    public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb) { }

    /// <summary>
    /// Either callback may be null; the matching call then does nothing.
    /// </summary>
    public void Accept()
    {
        _onAccept?.Invoke();
    }

    public void Decline()
    {
        _onDecline?.Invoke();
    }
}
