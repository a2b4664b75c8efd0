/*
 * Shows a paged list of players from a query supplied by the caller, with pinned players listed
 * ahead of the query's results and refreshed periodically. Callers configure it through Set,
 * either directly or through the friends, ignore and guild presets, which store the query and
 * selection callback and force an immediate rebuild. OnPanelUpdate rebuilds the pooled buttons
 * when forced or on every sixtieth frame. The paging and clear-pins handlers only adjust state and
 * raise the force flag, so the next update redraws. Hiding the panel resets all of this state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NUtility.Shared;
using Brarator.Unity;
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Client;
using ThePit.Logic.Guilds;
using ThePit.Logic.Players;
using UnityEngine;
using UnityEngine.UI;

public class PlayerListPanel : DirePanelBase
{
    /// <summary>
    /// Number of unpinned players per page; pinned players are shown on every page in addition to
    /// these.
    /// </summary>
    private const int MAX_PER_PAGE = 20;
    
    //---------
    // Fields
    //---------

    public TextMeshProUGUI TitleText;
    public ScrollRect PlayerListScroll;
    public GameObject PlayerListContainer;
    public GameObject QueryEmptyWarning;
    public GameObject ClearPinsButton;
    public TextMeshProUGUI PageText;
    public PlayerButton PlayerButtonPrefab;

    private PitPlayerQuery _query;
    /// <summary>
    /// When null, clicking a player opens the inspect view; otherwise the callback receives the
    /// player and this panel.
    /// </summary>
    private Action<PitPlayer, PlayerListPanel> _onSelectCallback;

    /// <summary>
    /// Buttons are pooled and reused across refreshes; surplus ones are disabled rather than
    /// destroyed.
    /// </summary>
    private readonly List<PlayerButton> _buttons = new List<PlayerButton>();
    private int _page;
    /// <summary>
    /// Set by anything that changes what should be shown, so the next update rebuilds at once
    /// instead of waiting for the 60-frame throttle.
    /// </summary>
    private bool _forceRefresh;
    /// <summary>
    /// Highest zero-based page index from the last rebuild, used to bound forward paging.
    /// </summary>
    private int _lastMaxPage;

    //-------------------
    // Panel / UI Methods
    //-------------------

    public void SetMyFriendsList()
    {
        var myPlayer = ClientManager.MyPlayer;
        // The query is a deferred delegate that is re-evaluated on each refresh, so changes in
        // online status or list membership appear without calling Set again. Online players sort
        // first, then by name.
        var query = new PitPlayerQuery(() => myPlayer.Social.Friends
            .OrderByDescending(o => o.OnlineStatus.IsOnline)
            .ThenBy(o => o.Name));
        Set("My Friends List", query, null);
    }

    public void SetMyIgnoreList()
    {
        var myPlayer = ClientManager.MyPlayer;
        var query = new PitPlayerQuery(() => myPlayer.Social.Ignored
            .OrderByDescending(o => o.OnlineStatus.IsOnline)
            .ThenBy(o => o.Name));
        Set("My Ignore List", query, null);
    }

    public void SetGuild(PitGuild guild)
    {
        var client = ClientManager.Client;
        // Requests the guild's member data; the query reads guild.Members lazily, so members that
        // arrive later appear on a later refresh.
        client.InspectGuildMembers(guild);
        var query = new PitPlayerQuery(() => guild.Members.Values
            .OrderByDescending(o => o.OnlineStatus.IsOnline)
            .ThenByDescending(o => o.GuildRank)
            .ThenBy(o => o.Name));
        Set("Members of " + guild.Name, query, null);
    }

    public void Set(string title, PitPlayerQuery query, Action<PitPlayer, PlayerListPanel> onSelectCallback)
    {
        TitleText.text = title;
        _query = query;
        _onSelectCallback = onSelectCallback;
        _page = 0;
        _forceRefresh = true;
        // Scroll back to the top so a newly set list does not open partway down.
        PlayerListScroll.verticalNormalizedPosition = 1;
        OnPanelUpdate();
    }

    private void Reset()
    {
        TitleText.text = string.Empty;
        PageText.text = string.Empty;

        SbBehaviour.Disable(QueryEmptyWarning);
        SbBehaviour.Disable(ClearPinsButton);
        PlayerListScroll.verticalNormalizedPosition = 1;

        _buttons.ForEach(o => o.Disable());
        _query = null;
        _onSelectCallback = null;
        _page = 0;
        _forceRefresh = true;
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
        Reset();
    }

    protected override void OnPanelUpdate()
    {
        var client = ClientManager.Client;
        if (client == null)
        {
            Hide();
            return;
        }

        var player = client.MyPlayer;
        if (player == null || !player.IsLoaded)
        {
            Hide();
            return;
        }

        // Without a forced refresh, rebuild only on frames whose count is a multiple of 60.
        if (!_forceRefresh && Time.frameCount % 60 != 0)
        {
            return;
        }

        _forceRefresh = false;
        var anyPinnedPlayers = false;

        // setup player buttons
        var i = 0;
        var start = _page * MAX_PER_PAGE;
        var end = start + MAX_PER_PAGE;
        var matches = GetPlayers(client).ToArray();
        // Integer division truncates toward zero, so 45 matches give 44/20 = 2 (three pages) and
        // zero matches give -1/20 = 0, leaving one page. The count covers all matches, pinned ones
        // included.
        _lastMaxPage = (matches.Length - 1) / MAX_PER_PAGE;
        if (_page > _lastMaxPage)
        {
            _page = _lastMaxPage;
        }

        var unpinnedIndex = -1;
        foreach (var otherPlayer in matches)
        {
            // Only unpinned players advance the page window; pinned players fall through and take
            // a button on every page. On page 1, unpinned entries 20 to 39 are shown.
            if (otherPlayer.PinnedOrder <= 0) // skip on page
            {
                unpinnedIndex++;
                if (unpinnedIndex < start)
                {
                    continue;
                }

                if (unpinnedIndex >= end)
                {
                    break;
                }
            }

            if (i >= _buttons.Count)
            {
                // Only one button is created per pass: the loop stops and forces another refresh,
                // so the pool grows by one per update until it covers the page.
                var buttonObj = Instantiate(PlayerButtonPrefab);
                buttonObj.transform.SetParent(PlayerListContainer.transform, false);
                _buttons.Add(buttonObj);
                _forceRefresh = true;
                break;
            }

            var button = _buttons[i];
            i++;
            button.Set(otherPlayer, OnClickCallback, _onSelectCallback != null, true);

            anyPinnedPlayers = anyPinnedPlayers || otherPlayer.PinnedOrder > 0;
        }

        // final control updates
        SbBehaviour.SetEnabled(QueryEmptyWarning, i <= 0);
        SbBehaviour.SetEnabled(ClearPinsButton, anyPinnedPlayers);
        PageText.text = "Page " + (_page + 1) + "/" + (_lastMaxPage + 1);
        // Disable any pooled buttons beyond those filled in this pass.
        for (; i < _buttons.Count; i++)
        {
            _buttons[i].Disable();
        }
    }

    private IEnumerable<PitPlayer> GetPlayers(IPitClient client)
    {
        // Pinned players come from every player the client knows, not only the query, and are
        // ordered by PinnedOrder. The query's results then skip pinned players, so none appears
        // twice.
        var pinned = client.Players.Values.Where(o => o.PinnedOrder > 0)
            .OrderBy(o => o.PinnedOrder);
        foreach (var player in pinned)
        {
            yield return player;
        }

        foreach (var player in _query())
        {
            if (player.PinnedOrder <= 0)
            {
                yield return player;
            }
        }
    }

    private void OnClickCallback(PitPlayer player)
    {
        if (_onSelectCallback == null)
        {
            UiManager.Inspect(player);
        }
        else
        {
            _onSelectCallback(player, this);
        }
    }

    public void OnClick_PageForward()
    {
        // Bounded by the page count from the last rebuild; the rebuild also clamps _page if the
        // list shrinks.
        if (_page >= _lastMaxPage)
        {
            return;
        }

        _page++;
        _forceRefresh = true;
        PlayerListScroll.verticalNormalizedPosition = 1;
    }

    public void OnClick_PageBack()
    {
        if (_page <= 0)
        {
            return;
        }

        _page--;
        _forceRefresh = true;
        PlayerListScroll.verticalNormalizedPosition = 1;
    }

    public void OnClick_ClearAllPins()
    {
        // Clears pins on every known player, not only those in this list, then forces a rebuild so
        // they return to their query positions.
        foreach (var player in ClientManager.Client.Players.Values)
        {
            player.PinnedOrder = 0;
        }

        _forceRefresh = true;
    }
}
