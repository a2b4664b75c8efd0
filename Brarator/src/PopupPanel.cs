/*
 * Shows queued popup events one at a time. Each becomes an informational message, an
 * accept/decline prompt, a not-enough-silvers notice, or a hand-off to the new-fighter or new-item
 * panel. Callers push objects through Enqueue; OnPanelUpdate keeps the panel on top and, when
 * nothing is current, TryNextPopup dequeues the next object and tries each TrySet overload in
 * turn, each returning false when the object is not its type. Button, Enter and Escape handlers
 * act on the current object and then advance the queue. Popup titles the user chooses to hide are
 * stored in lower case in the saved config and shown as toasts instead.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Brarator.Unity;
using Brarator.Unity.Purchasing;
using TMPro;
using ThePit.Logic.Events;
using ThePit.Logic.Players;
using UnityEngine;

public class PopupPanel : DirePanelBase
{
    //---------
    // Fields
    //---------

    public TextMeshProUGUI Title;
    public TextMeshProUGUI Text;
    public TextMeshProUGUI SilverCostText;
    public TextMeshProUGUI AcceptButtonText;
    public TextMeshProUGUI CancelButtonText;

    public GameObject OkayButton;
    public GameObject AcceptButton;
    public GameObject GetSilversButton;
    public GameObject CancelButton;
    public GameObject SilverCostContainer;
    public GameObject HideSimilarPopupsButton;

    /// <summary>
    /// The event object being shown; null means the panel is idle and the next update will pull
    /// from the queue.
    /// </summary>
    private object _current;
    /// <summary>
    /// Recorded only for standard popups, so the hide-similar action has a title and text to store
    /// and toast.
    /// </summary>
    private string _lastTitle;
    private string _lastText;

    // NOTE: ClientAcceptDeclineEventArgs is an event data class defined in some random class.
    //       There's really no need to make it a proper defined class because it is not persistent
    //       (i.e. when we restart the client the Ui will forget about this event so we don't really
    //       need to share that data between machines or restarts). So we can use the type of that
    //       event to distinguish between accept decline events coming from the server rather than
    //       adding a second queue (well we could make a second queue but let's save that memory just
    //       in case).
    //       However, in case we do add a second queue for it then make sure to fix the ProcessPopups
    //       method in the ClientManager class as it checks the general queue before holding onto
    //       packets acquired from the server when we are not ready (i.e. due to a page transition).
    private readonly Queue<object> _queue = new Queue<object>();

    //--------------
    // Queue methods
    //--------------

    public void Enqueue(object obj)
    {
        // Only queues the object; it is shown once an update finds no current popup or the current
        // one is dismissed.
        _queue.Enqueue(obj);
    }

    internal override void OnEscapePressed()
    {
        // Prompts treat Escape as declining; any other popup is simply dismissed and the next one
        // is shown.
        if ((_current is ShowAcceptDeclineEventArgs) || (_current is ClientAcceptDeclineEventArgs))
        {
            OnClick_Cancel();
        }
        else
        {
            TryNextPopup(true);
        }
    }

    internal override void OnEnterPressed()
    {
        // Enter accepts prompts and dismisses anything else.
        if ((_current is ShowAcceptDeclineEventArgs) || (_current is ClientAcceptDeclineEventArgs))
        {
            OnClick_Accept();
        }
        else
        {
            TryNextPopup(true);
        }
    }

    internal override void OnTabPressed(SbTextInput activeInput)
    {
        // do nothing
    }

    //-------------
    // Panel Methods
    //-------------

    private void Reset()
    {
        // Clears only the current popup and its controls; the queue is left intact.
        _current = null;
        Title.text = string.Empty;
        Text.text = string.Empty;
        SilverCostText.text = string.Empty;

        SbBehaviour.Disable(OkayButton);
        SbBehaviour.Disable(AcceptButton);
        SbBehaviour.Disable(GetSilversButton);
        SbBehaviour.Disable(CancelButton);
        SbBehaviour.Disable(SilverCostContainer);
    }

    protected override void OnPanelAwake()
    {
        Reset();
    }

    protected override void OnPanelStart()
    {
    }

    protected override void OnPanelDestroy()
    {
    }

    protected override void OnPanelShow()
    {
    }

    protected override void OnPanelHide()
    {
        // Forgets the hide-similar target and moves to the next queued object without hiding
        // again. That call shows the panel again when more objects remain.
        _lastTitle = null;
        _lastText = null;
        TryNextPopup(false);
    }

    protected override void OnPanelUpdate()
    {
        if (UiManager.IsLoadPending || UiManager.IsModeChangePending)
        {
            // do not make popups while swapping scenes, this is to prevent packets arriving before scene changes
            return;
        }

        // Keep this panel in front of any panel opened after it while it is active.
        var topPanel = PanelManager.GetTopPanel(false);
        if (topPanel != this)
        {
            BringToFront();
        }

        if (_current == null)
        {
            TryNextPopup(true);
        }
    }

    //----------
    // UI Methods
    //----------

    public void OnClick_HideSimilarPopups()
    {
        // Only a standard popup sets both values, so the action does nothing for other popup kinds
        // or after the panel was hidden.
        if (string.IsNullOrEmpty(_lastTitle) || string.IsNullOrEmpty(_lastText))
        {
            return;
        }

        UiManager.ShowToast(_lastTitle, _lastText);
        var config = SbConfigManager.GetConfig();
        if (config == null)
        {
            return;
        }

        // Titles are stored in lower case to match the lookup in TrySet, so later popups with the
        // same title in any case become toasts.
        config.HiddenPopups.Add(_lastTitle.ToLower());
        SbConfigManager.Save();
        Hide();
    }

    private void TryNextPopup(bool hideIfNone)
    {
        // Disabled for every popup; only the standard-popup TrySet turns it back on.
        SbBehaviour.Disable(HideSimilarPopupsButton);

        // An empty queue gives null, which falls through to Reset.
        _current = _queue.Count <= 0 ? null : _queue.Dequeue();
        if (_current != null)
        {
            PanelManager.ShowPanel<PopupPanel>();
            // Each overload receives null unless the object has its type, so the first matching
            // overload handles it. An object of any other type falls through to Reset and is
            // dropped.
            if (TrySet(_current as ShowPopupEventArgs)
                || TrySet(_current as ShowAcceptDeclineEventArgs)
                || TrySet(_current as ClientAcceptDeclineEventArgs)
                || TrySet(_current as ShowNotEnoughMoneyPopupEventArgs)
                || TrySet(_current as ShowNewFighterEventArgs)
                || TrySet(_current as ShowNewItemEventArgs)
                || TrySet(_current as PurchasingPopupEventArgs)
               )
            {
                return;
            }
        }

        Reset();
        if (hideIfNone)
        {
            Hide();
        }
    }

    private bool TrySet(ShowPopupEventArgs e)
    {
        if (e == null)
        {
            return false;
        }

        var config = SbConfigManager.GetConfig();
        // A missing config means nothing is hidden.
        var hidden = config != null && config.HiddenPopups.Contains(e.Title.ToLower());
        if (hidden)
        {
            // A hidden title is shown as a toast, and the panel hides instead of showing the
            // popup.
            UiManager.ShowToast(e.Title, e.Text);
            Hide();
            return true;
        }

        _lastTitle = e.Title;
        _lastText = e.Text;

        SbBehaviour.Enable(HideSimilarPopupsButton, false);

        SetStandardPopup(e.Title, e.Text);
        return true;
    }

    private bool TrySet(PurchasingPopupEventArgs e)
    {
        if (e == null)
        {
            return false;
        }

        // Purchase notices reuse the single-button layout, with a title built from the message
        // type.
        SetStandardPopup("Purchase " + e.MessageType, e.Message);

        return true;
    }

    /// <summary>
    /// Single-button layout: only Okay is shown, and all cost and prompt controls are hidden.
    /// </summary>
    private void SetStandardPopup(string title, string text)
    {
        SbBehaviour.Enable(OkayButton, false);
        SbBehaviour.Disable(AcceptButton);
        SbBehaviour.Disable(GetSilversButton);
        SbBehaviour.Disable(CancelButton);
        SbBehaviour.Disable(SilverCostContainer);
        Title.text = title;
        Text.text = text;
    }

    private bool TrySet(ShowAcceptDeclineEventArgs e)
    {
        if (e == null)
        {
            return false;
        }

        SetAcceptDecline(e.Cost, e.Title, e.Text, e.AcceptButtonText, e.DeclineButtonText);
        return true;
    }

    private bool TrySet(ClientAcceptDeclineEventArgs e)
    {
        if (e == null)
        {
            return false;
        }

        // HACK: See comment on _queue for details.
        SetAcceptDecline(e.Cost, e.Title, e.Text, e.AcceptButtonText, e.CancelButtonText);
        return true;
    }

    private void SetAcceptDecline(int cost, string title, string text, string acceptButtonText, string cancelButtonText)
    {
        SbBehaviour.Disable(OkayButton);
        SbBehaviour.Enable(AcceptButton, true);
        SbBehaviour.Disable(GetSilversButton);
        SbBehaviour.Enable(CancelButton, false);
        // Empty or null button labels fall back to Accept and Cancel.
        AcceptButtonText.text = string.IsNullOrEmpty(acceptButtonText) ? "Accept" : acceptButtonText;
        CancelButtonText.text = string.IsNullOrEmpty(cancelButtonText) ? "Cancel" : cancelButtonText;
        // The sign of the cost picks the line: 1500 shows "Costs 1,500 Silvers", -250 shows "+250
        // Silvers" as a gain, and zero hides the cost row.
        if (cost > 0)
        {
            SbBehaviour.Enable(SilverCostContainer, false);
            SilverCostText.text = "Costs " + cost.ToString("#,0") + " Silvers";
        }
        else if (cost < 0)
        {
            SbBehaviour.Enable(SilverCostContainer, false);
            SilverCostText.text = "+" + (-cost).ToString("#,0") + " Silvers";
        }
        else
        {
            SbBehaviour.Disable(SilverCostContainer);
        }

        Title.text = title;
        Text.text = text;
    }

    private bool TrySet(ShowNotEnoughMoneyPopupEventArgs e)
    {
        if (e == null)
        {
            return false;
        }

        var cost = e.Cost;
        var player = ClientManager.MyPlayer;
        // With no player the balance counts as zero, which gives the "don't have any" line.
        var money = player == null ? 0 : player.Money.Value;
        var text = new StringBuilder();
        text.Append("That costs ");
        text.Append(cost.ToString("#,0"));
        // A cost of exactly 1 uses the singular, as in "That costs 1 Silver!"; 2500 gives "That
        // costs 2,500 Silvers!".
        text.Append(cost == 1 ? " Silver!\n" : " Silvers!\n");
        if (money > 0)
        {
            text.Append("(You only have ");
            text.Append(money.ToString("#,0"));
            text.Append(")");
        }
        else
        {
            text.Append("(You don't have any)");
        }

        if (!string.IsNullOrEmpty(e.Text))
        {
            text.Append("\n");
            text.Append(e.Text);
        }

        SbBehaviour.Disable(AcceptButton);
        // When buying silvers is offered the user gets Get Silvers and Cancel; otherwise only
        // Okay.
        if (ClientManager.ShowBuySilvers)
        {
            SbBehaviour.Disable(OkayButton);
            SbBehaviour.Enable(GetSilversButton, true);
            SbBehaviour.Enable(CancelButton, false);
        }
        else
        {
            SbBehaviour.Enable(OkayButton, true);
            SbBehaviour.Disable(GetSilversButton);
            SbBehaviour.Disable(CancelButton);
        }

        SbBehaviour.Enable(SilverCostContainer, false);
        SilverCostText.text = "Costs " + cost.ToString("#,0") + " Silvers";
        Title.text = e.Title;
        Text.text = text.ToString();
        return true;
    }

    private bool TrySet(ShowNewFighterEventArgs e)
    {
        if (e == null)
        {
            return false;
        }

        // Reuses the new-fighter panel if it is already open, so consecutive fighters go to the
        // same panel instead of reopening it.
        var panel = PanelManager.GetPanel<NewFighterPanel>();
        if (panel == null || !panel.gameObject.activeSelf)
        {
            panel = PanelManager.ShowPanel<NewFighterPanel>();
        }

        panel.Set(e.Fighter);
        // Clears this panel's current popup at once, so the next update moves on to the next
        // queued object.
        Reset();
        return true;
    }

    private bool TrySet(ShowNewItemEventArgs e)
    {
        if (e == null)
        {
            return false;
        }

        var panel = PanelManager.GetPanel<NewItemPanel>();
        if (panel == null || !panel.gameObject.activeSelf)
        {
            panel = PanelManager.ShowPanel<NewItemPanel>();
        }

        panel.Set(e.Item);
        Reset();
        return true;
    }

    public void OnClick_Okay()
    {
        TryNextPopup(true);
    }

    public void OnClick_GetSilvers()
    {
        // Opens the silvers panel and dismisses this notice.
        PanelManager.ShowPanel<NotEnoughSilversPanel>();
        TryNextPopup(true);
    }

    public void OnClick_Accept()
    {
        // HACK: See comment on _queue for details.
        var serverPrompt = _current as ShowAcceptDeclineEventArgs;
        if (serverPrompt == null)
        {
            var clientPrompt = _current as ClientAcceptDeclineEventArgs;
            // Client-side prompts run their own accept action; any other object is ignored here.
            clientPrompt?.Accept();
        }
        else
        {
            // Server prompts reply through the client connection.
            serverPrompt.Accept(ClientManager.Client);
        }

        // Advances the queue whether or not the current object was a prompt.
        TryNextPopup(true);
    }

    public void OnClick_Cancel()
    {
        // HACK: See comment on _queue for details.
        var serverPrompt = _current as ShowAcceptDeclineEventArgs;
        if (serverPrompt == null)
        {
            var clientPrompt = _current as ClientAcceptDeclineEventArgs;
            clientPrompt?.Decline();
        }
        else
        {
            serverPrompt.Decline(ClientManager.Client);
        }

        TryNextPopup(true);
    }
}
