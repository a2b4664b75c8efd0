/*
 * Lets the user pick a chat channel. Set stores a callback, and each button passes its
 * ChatFilterType to Select, which invokes the callback and hides the panel. Hiding drops the
 * callback, so each later pick needs a new Set.
 */
using System;
using Brarator.Unity;
using ThePit.Logic;

public class SelectChatChannelPanel : DirePanelBase
{
    private Action<ChatFilterType> _callback;
    
    #region Abstract Methods

    protected override void OnPanelAwake() { }

    protected override void OnPanelStart() { }

    protected override void OnPanelDestroy() { }

    protected override void OnPanelShow() { }

    protected override void OnPanelHide()
    {
        _callback = null;
    }

    protected override void OnPanelUpdate() { }

    #endregion

    public void Set(Action<ChatFilterType> callback)
    {
        _callback = callback;
    }

    #region Event Handlers

    public void OnClick_Battle() => Select(ChatFilterType.Battle);

    public void OnClick_Team() => Select(ChatFilterType.Team);

    public void OnClick_World() => Select(ChatFilterType.World);

    /// <summary>
    /// The Dungeon button maps to the Map filter, and the Events button maps to MinorEvent.
    /// </summary>
    public void OnClick_Dungeon() => Select(ChatFilterType.Map);

    public void OnClick_Guild() => Select(ChatFilterType.Guild);

    public void OnClick_Market() => Select(ChatFilterType.Market);

    public void OnClick_Events() => Select(ChatFilterType.MinorEvent);

    /// <summary>
    /// The callback runs before Hide because Hide clears it through OnPanelHide.
    /// </summary>
    private void Select(ChatFilterType value)
    {
        _callback?.Invoke(value);
        Hide();
    }

    #endregion
}
