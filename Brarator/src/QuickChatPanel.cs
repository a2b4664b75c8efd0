/*
 * Shows a short, live chat view for the current channel using a pool of ChatPanelLine rows. Chat
 * events that pass the input bar's filters, channel changes, font changes and showing the panel
 * all set flags that make the next update rebuild the rows; without them, a rebuild still happens
 * every 20th frame. Scroll lock freezes the rows, and auto-scroll to the bottom happens only for
 * new events while the user is not dragging.
 */
using System.Collections.Generic;
using System.Linq;
using Brarator.Unity;
using ThePit.Logic;
using UnityEngine;
using UnityEngine.UI;

public class QuickChatPanel : DirePanelBase
{
    public ChatPanelLine LinePrefab;
    public GameObject LineContainer;
    public UnityEngine.UI.ScrollRect LineScroll;
    public ChatInputBar Input;
    public float DefaultFontSize;
    public Image ScrollLockIcon;

    private bool _newChatEvent;
    private bool _isScrolling;
    private bool _scrollLock;
    private readonly List<ChatPanelLine> _lineElements = new List<ChatPanelLine>();
    private bool _forceRefresh = true;

    private void Reset()
    {
        LineScroll.verticalNormalizedPosition = 0f;
        _isScrolling = false;
        _newChatEvent = false;
        _scrollLock = false;
    }

    protected override void OnPanelAwake()
    {
        Input.OnChannelChanged = OnChannelChanged;
        Input.Channel = ChatFilterType.World;
        MessageManager.Subscribe<DireChatEventArgs>(this, OnChatEvent);
    }

    private void OnChatEvent(DireChatEventArgs e)
    {
        if (!Input.Filters.IsVisible(e.Filter)) return;
                
        _newChatEvent = true;
        _forceRefresh = true;
    }

    private void OnChannelChanged(ChatFilterType filter, ChatFilters filters)
    {
        // Changing channel clears scroll lock so that the new channel's lines are drawn.
        _scrollLock = false;
        _newChatEvent = true;
        _forceRefresh = true;
    }

    protected override void OnPanelStart()
    {

    }

    protected override void OnPanelDestroy()
    {

    }

    protected override void OnPanelShow()
    {
        Reset();
        _newChatEvent = true;
        _forceRefresh = true;
        OnPanelUpdate();
    }

    protected override void OnPanelHide()
    {
        Reset();
    }

    protected override void OnPanelUpdate()
    {
        var me = ClientManager.MyPlayer;
        if (me == null || !me.IsLoaded)
        {
            Hide();
            return;
        }
                
        // _newChatEvent stays set while scroll lock is on, so after unlocking, the next rebuild
        // also jumps to the bottom unless the user is dragging.
        if (_forceRefresh || _newChatEvent || Time.frameCount % 20 == 0)
        {
            _forceRefresh = false;

            if (!_scrollLock)
            {
                var maxEvents = SbConfigManager.IS_MOBILE ? 40 : 100;
                var lastEvents = DireChatManager.GetLastEvents(Input.Filters, maxEvents).ToArray();
                
                var numUpdated = 0;
                var scaledFontSize = DefaultFontSize * SbPanel.FontScale;
                // Rows are filled from the end of the event array, so row 0 holds its last
                // element.
                for (var i = lastEvents.Length - 1; i >= 0; i--)
                {
                    // Only one row is added per frame, and the rebuild restarts on the next frame.
                    // With 5 events and 2 rows, the next three frames each add a row and the
                    // fourth fills all five. The early return also skips the scroll lock icon
                    // colour for that frame.
                    if (numUpdated >= _lineElements.Count)
                    {
                        //create a new line
                        var newElement = Instantiate(LinePrefab);
                        newElement.transform.SetParent(LineContainer.transform, false);
                        _lineElements.Add(newElement);

                        _forceRefresh = true;
                        return;
                    }

                    var existingLine = _lineElements[numUpdated];
                    numUpdated++;

                    existingLine.Set(lastEvents[i], scaledFontSize);
                }

                for (; numUpdated < _lineElements.Count; numUpdated++)
                {
                    _lineElements[numUpdated].Disable();
                }

                if (!_isScrolling && _newChatEvent)
                {
                    // Zero is the bottom of the scroll view.
                    LineScroll.verticalNormalizedPosition = 0f;
                }

                _newChatEvent = false;
            }
        }

        ScrollLockIcon.color = _scrollLock ? Color.red : Color.gray;
    }

    public void OnLineScroll_PointerDown()
    {
        _isScrolling = true;
    }

    public void OnLineScroll_PointerUp()
    {
        _isScrolling = false;
    }

    /// <summary>
    /// Forcing a rebuild reapplies DefaultFontSize times SbPanel.FontScale to every row.
    /// </summary>
    public void OnClick_FontSize()
    {
        ScaleFontSizeUp();
        _isScrolling = false;

        _newChatEvent = true;
        _forceRefresh = true;
    }

    public void OnClick_ToggleScrollLock()
    {
        _scrollLock = !_scrollLock;
        _forceRefresh = true;
    }
}
