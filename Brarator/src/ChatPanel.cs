/*
 * Drives a chat panel that shows the messages for the selected chat channel, a strip of sticky
 * lines chosen by a second filter, and a paged list of player buttons whose contents depend on the
 * channel. Each frame OnPanelUpdate refreshes cheap indicators. When a flag is set, or on every
 * 20th frame, it calls Refresh, which builds the player list through PlayerListHelper, fills the
 * buttons and then calls RefreshChatLines. Chat events, channel changes, paging, scroll lock and
 * font clicks mostly just set flags such as _forceRefresh and _newChatEvent, and the UI work waits
 * for the next update. Button and line elements are pooled and grow by one instance per pass, and
 * each pass that grows a pool requests another refresh so filling continues on the next frame.
 */
using NUtility.Shared;
using Brarator.Unity;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Guilds;
using ThePit.Logic.Players;
using UnityEngine;
using UnityEngine.UI;

public class ChatPanel : DirePanelBase
{
    /// <summary>
    /// Pool of player buttons reused across refreshes. Refresh adds at most one new button per pass
    /// and disables every pooled button past the last one it filled.
    /// </summary>
    private readonly List<ChatPanelPlayerButton> _playerButtons = new List<ChatPanelPlayerButton>();

    public ChatPanelLine LinePrefab;
    public GameObject LineContainer;
    public ScrollRect LineScroll;
    public GameObject StickyLineContainer;
    public ChatInputBar Input;

    public ScrollRect PlayerButtonScroll;
    public GameObject PlayerButtonContainer;
    public ChatPanelPlayerButton PlayerButtonPrefab;

    public TextMeshProUGUI MyPlayerName;
    public TextMeshProUGUI MyPlayerTitle;
    public TextMeshProUGUI NewMailCount;
    public TextMeshProUGUI PlayerPageText;
    public TextMeshProUGUI OnlinePlayersCountText;

    public GameObject OnlinePlayersFilterButton;
    public TextMeshProUGUI OnlinePlayersFilterButtonText;
    public Image OnlinePlayersFilterButtonForeground;

    /// <summary>
    /// Per-channel tints chosen by GetBackgroundColor and applied to the channel button and
    /// background whenever the channel changes.
    /// </summary>
    public Color32 BackgroundColorWorld;
    public Color32 BackgroundColorDungeon;
    public Color32 BackgroundColorBattle;
    public Color32 BackgroundColorTeam;
    public Color32 BackgroundColorGuild;
    public Color32 BackgroundColorMarket;

    public Image ChannelButtonForeground;
    public Image BackgroundImage;
    public Image BackgroundIcon;
    public Image ScrollLockIcon;

    public GameObject WorldMapOnGraphic;

    /// <summary>
    /// Base size for chat lines, multiplied by SbPanel.FontScale. Sticky lines use 70% of the
    /// result.
    /// </summary>
    public float DefaultFontSize = 44f;
    /// <summary>
    /// Count of events requested for the sticky strip, which also caps how far the sticky line pool
    /// grows.
    /// </summary>
    public int MaxStickyLines = 12;

    /// <summary>
    /// Zero-based page of the player list. The paging clicks change it without bounds, and Refresh
    /// clamps it to 0..maxPage before using it.
    /// </summary>
    private int _playerListPage;
    /// <summary>
    /// NULL means no filter is active, which also makes the default channel branch list friends and
    /// guild members instead of filter matches.
    /// </summary>
    private ChatPanel.NameFilterType _playerNameFilter;

    /// <summary>
    /// Pooled line elements for the main chat view and the sticky strip, grown lazily by
    /// RefreshChatLines.
    /// </summary>
    private readonly List<ChatPanelLine> _lineElements = new List<ChatPanelLine>();
    private readonly List<ChatPanelLine> _stickyLineElements = new List<ChatPanelLine>();
    
    /// <summary>
    /// Filter for the sticky strip, rebuilt in OnChannelChanged on every channel change.
    /// </summary>
    private readonly ChatFilters _stickyChatFilter = new ChatFilters();
    
    /// <summary>
    /// Set when a visible message arrives or the view must be rebuilt. It makes OnPanelUpdate call
    /// Refresh and lets RefreshChatLines snap to the end of the list; RefreshChatLines clears it
    /// only when the scroll lock is off.
    /// </summary>
    private bool _newChatEvent;

    /// <summary>
    /// True while the pointer is held on the chat scroll, so auto-scroll does not fight a user
    /// drag.
    /// </summary>
    private bool _isScrolling;
    /// <summary>
    /// While set, RefreshChatLines leaves the main lines untouched so the text does not shift under
    /// the reader; sticky lines still update.
    /// </summary>
    private bool _scrollLock;

    /// <summary>
    /// Starts true so the first OnPanelUpdate calls Refresh; it is cleared each time it triggers
    /// one.
    /// </summary>
    private bool _forceRefresh = true;

    /// <summary>
    /// Hides the panel and stops when there is no client or the own player isn't loaded. Otherwise
    /// it builds the player list for the current channel, shows one page of it on the buttons, then
    /// refreshes the chat lines and the online count.
    /// </summary>
    private void Refresh()
    {
        var client = ClientManager.Client;
        if (client == null)
        {
            this.Hide();
            return;
        }

        var myPlayer = client.MyPlayer;
        if ((myPlayer == null) || !myPlayer.IsLoaded)
        {
            this.Hide();
            return;
        }

        this.MyPlayerName.text = myPlayer.Name;
        this.MyPlayerTitle.text = myPlayer.MyTitle;

        var newMailCount = myPlayer.ClientMailbox.NewMailCount;
        this.NewMailCount.text = newMailCount > 0
            ? newMailCount.ToString()
            : string.Empty;

        PitGuild myGuild = myPlayer.Guild;
        PitBattle battle = client.MyBattle;

        // The first Add of a player wins, so the order of the Add calls below sets the display
        // order. A player who fits several groups appears only at the first position.
        var helper = new PlayerListHelper(myPlayer);

        // Channels without their own case, such as World, Map or Market, fall to the default
        // branch.
        switch (this.Input.Channel)
        {
            default:
            {
                // Show Online Players Filter Button
                SbBehaviour.Enable(this.OnlinePlayersFilterButton, false);

                // The online and recent lists never share a player, because one requires IsOnline
                // and the other its negation.
                PitPlayer[] onlinePlayers = client.Players.Values
                    .Where(IsPlayerOnline)
                    .OrderBy(o => o.Name)
                    .ToArray();

                PitPlayer[] recentOnlinePlayers = client.Players.Values
                    .Where(IsPlayerRecentOnline)
                    .OrderBy(o => o.Name)
                    .ToArray();

                // Add staff members
                foreach (PitPlayer player in onlinePlayers)
                {
                    // Online staff go first in every default listing, ahead of filter matches or
                    // friends.
                    if (player.StaffMember)
                        helper.Add(player);
                }

                // With a filter chosen, the list holds every matching player the client knows,
                // online before recently online, each group alphabetical. Friends and guild
                // members are not added here unless they match.
                if (_playerNameFilter != NameFilterType.NULL)
                {
                    foreach (PitPlayer player in onlinePlayers)
                    {
                        if (IsPlayerVisible(player, _playerNameFilter))
                            helper.Add(player);
                    }

                    foreach (PitPlayer player in recentOnlinePlayers)
                    {
                        if (IsPlayerVisible(player, _playerNameFilter))
                            helper.Add(player);
                    }
                }
                else
                {
                    // Add friends
                    PlayerSocial social = myPlayer.Social;
                    // Friends are added before guild members, so a friend who is also in the guild
                    // shows up in the friends section.
                    foreach (PitPlayer player in social.Friends)
                    {
                        if (IsPlayerOnline(player))
                            helper.Add(player);
                    }

                    // Online guild members are sorted by highest GuildRank first, then by name.
                    if (myGuild != null)
                    {
                        // Add guild members
                        IOrderedEnumerable<PitPlayer> orderedGuildMembers = myGuild.Members.Values
                            .Where(IsPlayerOnline)
                            .OrderByDescending(o => o.GuildRank)
                            .ThenBy(o => o.Name);
                        foreach (PitPlayer player in orderedGuildMembers)
                            helper.Add(player);
                    }

                    // Add recent friends
                    foreach (var player in social.Friends)
                    {
                        // A second pass repeats the friends-then-guild order for players offline
                        // but seen within the last day, placing all of them after every online
                        // entry.
                        if (IsPlayerRecentOnline(player))
                            helper.Add(player);
                    }

                    if (myGuild != null)
                    {
                        // Add guild members
                        IOrderedEnumerable<PitPlayer> orderedGuildMembers = myGuild.Members.Values
                            .Where(IsPlayerRecentOnline)
                            .OrderByDescending(o => o.GuildRank)
                            .ThenBy(o => o.Name);
                        foreach (PitPlayer player in orderedGuildMembers)
                            helper.Add(player);
                    }
                }

                break;
            }

            // Battle Channel
            case ChatFilterType.Battle:

                // Lists players whose BattleId equals the own battle's Id, online then recently
                // online, each alphabetical. The list stays empty when the own player is not in a
                // battle.
                SbBehaviour.Disable(this.OnlinePlayersFilterButton);

                if (battle != null)
                {
                    IOrderedEnumerable<PitPlayer> onlinePlayers = client.Players.Values
                        .Where(IsPlayerOnline)
                        .OrderBy(o => o.Name);

                    IOrderedEnumerable<PitPlayer> recentOnlinePlayers = client.Players.Values
                        .Where(IsPlayerRecentOnline)
                        .OrderBy(o => o.Name);

                    foreach (PitPlayer player in onlinePlayers)
                    {
                        if (player.BattleStatus.BattleId == battle.Id)
                            helper.Add(player);
                    }

                    foreach (PitPlayer player in recentOnlinePlayers)
                    {
                        if (player.BattleStatus.BattleId == battle.Id)
                            helper.Add(player);
                    }
                }

                break;

            // Team Channel
            case ChatFilterType.Team:

                SbBehaviour.Disable(this.OnlinePlayersFilterButton);

                if (battle != null)
                {
                    // Only teammates from the own battle are listed. If there is no battle or the
                    // team set is null, the list stays empty and every button is disabled below.
                    HashSet<PitPlayer> myTeamMembers = battle.Fighters.GetPlayersOnTeam(myPlayer);
                    if (myTeamMembers != null)
                    {
                        IOrderedEnumerable<PitPlayer> onlinePlayers = client.Players.Values
                            .Where(IsPlayerOnline)
                            .OrderBy(o => o.Name);

                        IOrderedEnumerable<PitPlayer> recentOnlinePlayers = client.Players.Values
                            .Where(IsPlayerRecentOnline)
                            .OrderBy(o => o.Name);

                        foreach (PitPlayer player in onlinePlayers)
                        {
                            if (myTeamMembers.Contains(player))
                                helper.Add(player);
                        }

                        foreach (PitPlayer player in recentOnlinePlayers)
                        {
                            if (myTeamMembers.Contains(player))
                                helper.Add(player);
                        }
                    }
                }

                break;

            // Guild Channel
            case ChatFilterType.Guild:

                SbBehaviour.Disable(this.OnlinePlayersFilterButton);

                if (myGuild != null)
                {
                    // The guild channel lists every loaded member, with no AI or recent-online
                    // check: online first, then higher rank, then name.
                    IOrderedEnumerable<PitPlayer> orderedGuildMembers = myGuild.Members.Values
                        .Where(o => o.IsLoaded)
                        .OrderByDescending(o => o.OnlineStatus.IsOnline)
                        .ThenByDescending(o => o.GuildRank)
                        .ThenBy(o => o.Name);
                    foreach (PitPlayer player in orderedGuildMembers)
                    {
                        helper.Add(player);
                    }
                }

                break;
        }

        // Counts the buttons actually filled this pass. Every pooled button from this index onward
        // gets disabled below.
        int playerButtonIndex = 0;
        List<PitPlayer> playerList = helper.List;
        if ((playerList != null) && (playerList.Count > 0))
        {
            // Pages hold 30 players, and maxPage is the count divided by 30, rounded down. For
            // example, 45 players give 1.5, so maxPage is 1 and the text reads "1 / 2", while 29
            // players give maxPage 0.
            var maxPage = (int) Mathf.Floor(playerList.Count / 30.0f);
            if (_playerListPage < 0)
            {
                _playerListPage = 0;
            }
            else if (_playerListPage > maxPage)
            {
                _playerListPage = maxPage;
            }

            // Page 1, for example, covers indexes 30 to 59 and stops early at the end of the list.
            int playerIndex = _playerListPage * 30;
            int lastPlayerIndex = playerIndex + 30;
            while ((playerIndex < lastPlayerIndex) && (playerIndex < playerList.Count))
            {
                PitPlayer player = playerList[playerIndex];
                if (player != myPlayer)
                {
                    // When the pool runs short, one button is created and parented without keeping
                    // its world position, another refresh is requested, and the loop stops. The
                    // new button is disabled by the cleanup loop below and filled next frame, so a
                    // full page builds up over several frames.
                    if (playerButtonIndex >= _playerButtons.Count)
                    {
                        ChatPanelPlayerButton button = Object.Instantiate(this.PlayerButtonPrefab);
                        button.transform.SetParent(this.PlayerButtonContainer.transform, false);

                        _playerButtons.Add(button);
                        _forceRefresh = true;
                        break;
                    }

                    ChatPanelPlayerButton playerButton = _playerButtons[playerButtonIndex];
                    playerButtonIndex++;

                    playerButton.Set(player);
                }

                playerIndex++;
            }

            // The page text is shown one-based.
            this.PlayerPageText.text = (_playerListPage + 1) + " / " + (maxPage + 1);
        }

        // Disables the leftover buttons. When the list is empty this disables all of them, and
        // PlayerPageText keeps whatever text it had before.
        for (; playerButtonIndex < _playerButtons.Count; playerButtonIndex++)
        {
            _playerButtons[playerButtonIndex].Disable();
        }

        this.RefreshChatLines();

        // Only superusers see the count. It counts every player whose OnlineStatus says online,
        // without IsPlayerOnline's checks for loading or AI.
        if (myPlayer.SuperUser)
        {
            var onlineCount = client.Players.Values.Count(o => o.OnlineStatus.IsOnline);
            this.OnlinePlayersCountText.text = onlineCount + " Online";
        }
        else
        {
            this.OnlinePlayersCountText.text = string.Empty;
        }
    }

    /// <summary>
    /// Works as a toggle. With no filter set, it opens a selection list built from NAME_FILTERS and
    /// labeled by GetNameFilterText, and picking an option stores that option's State as the
    /// filter. With a filter active, a click clears it. No refresh is forced, so the list changes
    /// at the next periodic Refresh.
    /// </summary>
    public void OnClick_OnlinePlayersFilterButton()
    {
        if (_playerNameFilter == NameFilterType.NULL)
        {
            ISelectTextOption[] optionList = new ISelectTextOption[NAME_FILTERS.Length];
            for (var i = 0; i < NAME_FILTERS.Length; i++)
            {
                var value = NAME_FILTERS[i];
                optionList[i] = new SelectTextOption(GetNameFilterText(value), null, value, false);
            }

            SelectTextListPanel panel = PanelManager.ShowPanel<SelectTextListPanel>();
            panel.Set("Online Player Filter", optionList, o => _playerNameFilter = (NameFilterType) o.State, null);
        }
        else
        {
            _playerNameFilter = NameFilterType.NULL;
        }
    }

    /// <summary>
    /// Each toggle forces a refresh. After unlocking, RefreshChatLines reloads the latest lines.
    /// </summary>
    public void OnClick_ToggleScrollLock()
    {
        _scrollLock = !_scrollLock;
        _forceRefresh = true;
    }

    /// <summary>
    /// Scrolls the player list to its top, since 1 is the top for a vertical normalized position,
    /// then steps the page. No upper bound is applied here.
    /// </summary>
    public void OnClick_PageForward()
    {
        this.PlayerButtonScroll.verticalNormalizedPosition = 1f;
        _playerListPage++;
        _forceRefresh = true;
    }

    /// <summary>
    /// The page may go negative here; Refresh clamps it back to 0.
    /// </summary>
    public void OnClick_PageBackward()
    {
        this.PlayerButtonScroll.verticalNormalizedPosition = 1f;
        _playerListPage--;
        _forceRefresh = true;
    }

    /// <summary>
    /// True for players that are loaded, not AI, and currently online.
    /// </summary>
    private static bool IsPlayerOnline(PitPlayer player)
    {
        return player.IsLoaded && !player.IsAI && player.OnlineStatus.IsOnline;
    }

    /// <summary>
    /// True for loaded non-AI players who are offline but whose LastOnlineDays is at most 1. It
    /// never overlaps IsPlayerOnline.
    /// </summary>
    private static bool IsPlayerRecentOnline(PitPlayer player)
    {
        return player.IsLoaded && !player.IsAI && !player.OnlineStatus.IsOnline && (player.Stats.LastOnlineDays <= 1);
    }

    /// <summary>
    /// Returns true when the player matches the filter; NULL and any value without a case give
    /// false. Level bands are inclusive, and NewPlayers needs both level 7 or lower and no guild.
    /// The name buckets test only the first character and accept both cases of the ASCII letters.
    /// </summary>
    private static bool IsPlayerVisible(PitPlayer player, NameFilterType filter)
    {
        string name = player.Name;

        switch (filter)
        {
            default:
                return false;
            case NameFilterType.PlayersLevel_1_5:
                return player.Level <= 5;
            case NameFilterType.PlayersLevel_6_10:
                return (player.Level >= 6) && (player.Level <= 10);
            case NameFilterType.PlayersLevel_11_15:
                return (player.Level >= 11) && (player.Level <= 15);
            case NameFilterType.PlayersLevel_16_20:
                return (player.Level >= 16) && (player.Level <= 20);
            case NameFilterType.GuildLeaders:
                // Depends on GuildRankType ordering: Leader and any rank declared after it count as
                // leaders.
                return player.GuildRank >= GuildRankType.Leader;
            case NameFilterType.PlayersWithoutGuilds:
                return player.Guild == null;
            case NameFilterType.NewPlayers:
                return (player.Level <= 7) && (player.Guild == null);
            // Matches any first character that is not a letter, so punctuation counts as well as
            // digits. Letters outside A to Z, such as accented ones, match neither this nor any
            // letter bucket.
            case NameFilterType.Number:
                return !char.IsLetter(name[0]);
            case NameFilterType.A_C:
                switch (name[0])
                {
                    default:
                        return false;
                    case 'A': case 'a':
                    case 'B': case 'b':
                    case 'C': case 'c':
                        return true;
                }
            case NameFilterType.D_F:
                switch (name[0])
                {
                    default:
                        return false;
                    case 'D': case 'd':
                    case 'E': case 'e':
                    case 'F': case 'f':
                        return true;
                }
            case NameFilterType.G_I:
                switch (name[0])
                {
                    default:
                        return false;
                    case 'G': case 'g':
                    case 'H': case 'h':
                    case 'I': case 'i':
                        return true;
                }
            case NameFilterType.J_L:
                switch (name[0])
                {
                    default:
                        return false;
                    case 'J': case 'j':
                    case 'K': case 'k':
                    case 'L': case 'l':
                        return true;
                }
            case NameFilterType.M_O:
                switch (name[0])
                {
                    default:
                        return false;
                    case 'M': case 'm':
                    case 'N': case 'n':
                    case 'O': case 'o':
                        return true;
                }
            case NameFilterType.P_R:
                switch (name[0])
                {
                    default:
                        return false;
                    case 'P': case 'p':
                    case 'Q': case 'q':
                    case 'R': case 'r':
                        return true;
                }
            // This bucket holds only two letters, because P_R takes R and U_W takes U.
            case NameFilterType.S_T:
                switch (name[0])
                {
                    default:
                        return false;
                    case 'S': case 's':
                    case 'T': case 't':
                        return true;
                }
            case NameFilterType.U_W:
                switch (name[0])
                {
                    default:
                        return false;
                    case 'U': case 'u':
                    case 'V': case 'v':
                    case 'W': case 'w':
                        return true;
                }
            case NameFilterType.X_Z:
                switch (name[0])
                {
                    default:
                        return false;
                    case 'X': case 'x':
                    case 'Y': case 'y':
                    case 'Z': case 'z':
                        return true;
                }
        }
    }

    /// <summary>
    /// Built once when the class loads, with NULL passed to EnumUtil.GetValues. Its order is the
    /// order of the options in the selection list.
    /// </summary>
    private static readonly NameFilterType[] NAME_FILTERS = EnumUtil
        .GetValues<NameFilterType>(NameFilterType.NULL)
        .ToArray();

    /// <summary>
    /// Supplies the labels for both the toggle button and the selection options. The default "None"
    /// covers NULL.
    /// </summary>
    private static string GetNameFilterText(NameFilterType filter)
    {
        switch (filter)
        {
            default: return "None";

            case NameFilterType.NewPlayers: return "New Players";
            case NameFilterType.GuildLeaders: return "Guild Leaders";
            case NameFilterType.PlayersWithoutGuilds: return "Without Guilds";

            case NameFilterType.PlayersLevel_1_5: return "Level: 1 - 5";
            case NameFilterType.PlayersLevel_6_10: return "Level: 6 - 10";
            case NameFilterType.PlayersLevel_11_15: return "Level: 11 - 15";
            case NameFilterType.PlayersLevel_16_20: return "Level: 16 - 20";

            case NameFilterType.Number: return "Name: 0 - 9";
            case NameFilterType.A_C: return "Name: A - C";
            case NameFilterType.D_F: return "Name: D - F";
            case NameFilterType.G_I: return "Name: G - I";
            case NameFilterType.J_L: return "Name: J - L";
            case NameFilterType.M_O: return "Name: M - O";
            case NameFilterType.P_R: return "Name: P - R";
            case NameFilterType.S_T: return "Name: S - T";
            case NameFilterType.U_W: return "Name: U - W";
            case NameFilterType.X_Z: return "Name: X - Z";
        }
    }

    /// <summary>
    /// An ordered, duplicate-free accumulator that Refresh fills from several groups in priority
    /// order.
    /// </summary>
    private class PlayerListHelper
    {
        public readonly PitPlayer MyPlayer;
        /// <summary>
        /// Stays null until the first player is accepted, so callers must check for null, as
        /// Refresh does.
        /// </summary>
        public List<PitPlayer> List { get; private set; }
        private HashSet<PitPlayer> _hash;

        public PlayerListHelper(PitPlayer myPlayer)
        {
            this.MyPlayer = myPlayer;
        }

        public void Add(PitPlayer player)
        {
            // The own player is always rejected, so it never gets a button.
            if (player == this.MyPlayer)
                return;

            if (_hash == null)
                _hash = new HashSet<PitPlayer>();
            // HashSet.Add returns false for a player already present, so repeat Adds are ignored
            // and the first position is kept.
            if (!_hash.Add(player))
                return;

            if (this.List == null)
                this.List = new List<PitPlayer>();
            this.List.Add(player);
        }
    }

    /// <summary>
    /// Restores defaults on show and hide: player list scrolled to the top, chat scrolled to the
    /// bottom, page 0, the scroll and lock flags off, and the filter cleared. The pools and
    /// _forceRefresh are left as they are.
    /// </summary>
    private void Reset()
    {
        this.PlayerButtonScroll.verticalNormalizedPosition = 1f;
        this.LineScroll.verticalNormalizedPosition = 0f;
        _playerListPage = 0;
        _isScrolling = false;
        _newChatEvent = false;
        _scrollLock = false;
        _playerNameFilter = NameFilterType.NULL;
    }

    /// <summary>
    /// Clears the labels, hooks the channel callback, selects World and subscribes to chat events.
    /// The handler is assigned before Channel, so any notification the assignment raises already
    /// reaches OnChannelChanged.
    /// </summary>
    protected override void OnPanelAwake()
    {
        this.MyPlayerName.text = string.Empty;
        this.MyPlayerTitle.text = string.Empty;
        this.NewMailCount.text = string.Empty;
        this.PlayerPageText.text = string.Empty;
        this.OnlinePlayersCountText.text = string.Empty;

        this.Input.OnChannelChanged = this.OnChannelChanged;
        this.Input.Channel = ChatFilterType.World;
        
        MessageManager.Subscribe<DireChatEventArgs>(this, OnChatEvent);
    }

    /// <summary>
    /// Messages not visible under the current channel's filters are ignored; the rest flag a
    /// refresh and a scroll to the newest line.
    /// </summary>
    private void OnChatEvent(DireChatEventArgs e)
    {
        if (!this.Input.Filters.IsVisible(e.Filter))
            return;

        _newChatEvent = true;
        _forceRefresh = true;
    }

    /// <summary>
    /// Drops the scroll lock and requests a rebuild that scrolls to the newest line. The sticky
    /// filter is rebuilt by calling Invert with the new channel's filters, then BattleEvent is
    /// turned off whatever Invert set. Finally the panel is tinted with the channel's color and
    /// icon.
    /// </summary>
    private void OnChannelChanged(ChatFilterType filter, ChatFilters filters)
    {
        _scrollLock = false;
        _newChatEvent = true;
        _forceRefresh = true;

        _stickyChatFilter.Invert(filters);
        _stickyChatFilter.BattleEvent = false;

        Color32 backgroundColor = this.GetBackgroundColor(filter);
        this.ChannelButtonForeground.color = backgroundColor;
        this.BackgroundImage.color = backgroundColor;
        this.BackgroundIcon.sprite = DireSpriteManager.Get(filter);
    }

    protected override void OnPanelStart()
    {
    }

    protected override void OnPanelDestroy()
    {
    }

    /// <summary>
    /// After the reset, the flags are set and an update runs at once, so the panel is filled on the
    /// frame it appears.
    /// </summary>
    protected override void OnPanelShow()
    {
        this.Reset();
        _newChatEvent = true;
        _forceRefresh = true;
        this.OnPanelUpdate();
    }

    protected override void OnPanelHide()
    {
        this.Reset();
    }

    /// <summary>
    /// Cheap indicators update every frame. The full Refresh runs only when forced, on a new chat
    /// event, or on every 20th frame, which is about three times a second at 60 fps.
    /// </summary>
    protected override void OnPanelUpdate()
    {
        this.WorldMapOnGraphic.SetEnabled(WorldMapManager.WorldMapIsVisible);
        this.ScrollLockIcon.color = _scrollLock ? Color.red : Color.gray;

        UiManager.SetUiToggleButton(
            this.OnlinePlayersFilterButtonForeground,
            this.OnlinePlayersFilterButtonText,
            _playerNameFilter != NameFilterType.NULL,
            false);
        if (_playerNameFilter == NameFilterType.NULL)
        {
            this.OnlinePlayersFilterButtonText.text = "Find Online Players";
        }
        else
        {
            this.OnlinePlayersFilterButtonText.text = GetNameFilterText(_playerNameFilter);
        }

        if (_forceRefresh || _newChatEvent || (Time.frameCount % 20 == 0))
        {
            _forceRefresh = false;
            this.Refresh();
        }
    }

    /// <summary>
    /// Unless the scroll lock is on, refills the main lines from the last 40 events on mobile or
    /// 100 otherwise, as passed by Input.Filters. The sticky strip is refreshed afterwards either
    /// way.
    /// </summary>
    private void RefreshChatLines()
    {
        if (!_scrollLock)
        {
            DireChatEventArgs[] args = DireChatManager
                .GetLastEvents(this.Input.Filters, SbConfigManager.IS_MOBILE ? 40 : 100)
                .ToArray();

            var index = 0;
            var fontSize = this.DefaultFontSize * SbPanel.FontScale;
            // Walks the array backwards, so the first pooled element gets the last returned event.
            for (var i = args.Length - 1; i >= 0; i--)
            {
                // Grows the pool by one and returns, which also skips the sticky strip for this
                // pass. _newChatEvent stays set, so the next pass still scrolls to the end.
                if (index >= _lineElements.Count)
                {
                    ChatPanelLine line = Object.Instantiate(this.LinePrefab);
                    line.transform.SetParent(this.LineContainer.transform, false);
                    _lineElements.Add(line);
                    _forceRefresh = true;
                    return;
                }

                ChatPanelLine element = _lineElements[index];
                index++;

                DireChatEventArgs arg = args[i];
                element.Set(arg, fontSize);
            }

            for (; index < _lineElements.Count; index++)
            {
                _lineElements[index].Disable();
            }

            // Snaps to the bottom only for new content, and only when the user isn't dragging the
            // scroll.
            if (!_isScrolling && _newChatEvent)
            {
                LineScroll.verticalNormalizedPosition = 0f;
            }

            _newChatEvent = false;
        }

        DireChatEventArgs[] stickyArgs = DireChatManager
            .GetLastEvents(_stickyChatFilter, this.MaxStickyLines)
            .ToArray();

        var stickyIndex = 0;
        // For example, a size of 44 with FontScale 1 gives 44 for main lines and 30.8 for sticky
        // lines.
        var stickyFontSize = (this.DefaultFontSize * SbPanel.FontScale) * 0.7f;
        for (var i = stickyArgs.Length - 1; i >= 0; i--)
        {
            // Sticky elements grow by the same one-per-pass rule, with word wrapping off. Because
            // this uses break rather than return, the disable loop below still runs and hides the
            // new element until the next pass fills it.
            if (stickyIndex >= _stickyLineElements.Count)
            {
                ChatPanelLine line = Object.Instantiate(this.LinePrefab);
                line.transform.SetParent(this.StickyLineContainer.transform, false);
                line.SetWordWrapping(false);
                _stickyLineElements.Add(line);
                _forceRefresh = true;
                break;
            }

            ChatPanelLine element = _stickyLineElements[stickyIndex];
            stickyIndex++;

            DireChatEventArgs arg = stickyArgs[i];
            element.Set(arg, stickyFontSize);
        }

        for (; stickyIndex < _stickyLineElements.Count; stickyIndex++)
        {
            _stickyLineElements[stickyIndex].Disable();
        }
    }

    /// <summary>
    /// Pointer down and up on the chat scroll mark the start and end of a drag.
    /// </summary>
    public void OnLineScroll_PointerDown()
    {
        _isScrolling = true;
    }

    public void OnLineScroll_PointerUp()
    {
        _isScrolling = false;
    }

    /// <summary>
    /// After ScaleFontSizeUp, the flags re-set every line at the new size and jump to the bottom,
    /// even if a drag flag was still set.
    /// </summary>
    public void OnClick_FontSize()
    {
        this.ScaleFontSizeUp();
        _isScrolling = false;
        _newChatEvent = true;
        _forceRefresh = true;
    }

    public void OnClick_WorldMap()
    {
        // Opens the world map for the client's selected dungeon.
        WorldMapManager.ShowWorldMap(ClientManager.SelectedDungeon, true);
    }

    /// <summary>
    /// World, and any channel not listed below, uses the world color.
    /// </summary>
    public Color32 GetBackgroundColor(ChatFilterType value)
    {
        switch (value)
        {
            // World
            default:
                return this.BackgroundColorWorld;

            // Dungeon
            case ChatFilterType.Map:
                return this.BackgroundColorDungeon;

            // Battle
            case ChatFilterType.Battle:
                return this.BackgroundColorBattle;

            // Team
            case ChatFilterType.Team:
                return this.BackgroundColorTeam;

            // Guild
            case ChatFilterType.Guild:
                return this.BackgroundColorGuild;

            // Market
            case ChatFilterType.Market:
                return this.BackgroundColorMarket;
        }
    }

    /// <summary>
    /// NULL means no filter. The declared order of the other members sets the option order through
    /// NAME_FILTERS.
    /// </summary>
    private enum NameFilterType
    {
        NULL,

        PlayersLevel_1_5,
        PlayersLevel_6_10,
        PlayersLevel_11_15,
        PlayersLevel_16_20,

        GuildLeaders,
        PlayersWithoutGuilds,
        NewPlayers,

        Number,
        A_C,
        D_F,
        G_I,
        J_L,
        M_O,
        P_R,
        S_T,
        U_W,
        X_Z,
    }
}
