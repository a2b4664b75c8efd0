/*
 * Shows a paged list of guilds, with the player's own guild in a fixed first row, and the controls
 * to create or leave a guild, page through the list, filter to guilds holding treasures and clear
 * pins. OnPanelUpdate rebuilds the rows on every 30th frame or whenever _forceRefresh is set. The
 * click handlers only change _page, the filter or the pins, and set that flag where needed. Rows
 * come from a pool of GuildButton instances that grows on demand. SetOverride swaps the computed
 * list for a fixed one, and Reset, run on awake and on hide, clears it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using ThePit.Logic.Guilds;
using UnityEngine;
using UnityEngine.UI;
using Brarator.Unity;
using ThePit.Logic.Client;
using ThePit.Logic.Players;

public class GuildListPanel : DirePanelBase
{
    /// <summary>
    /// Rows per page, not counting the player's own guild row.
    /// </summary>
    private const int MAX_PER_PAGE = 20;


    public TextMeshProUGUI TitleText;
    public ScrollRect GuildListScroll;
    public GameObject GuildListContainer;
    public GameObject CreateGuildButton;
    public GameObject LeaveGuildButton;
    public GameObject EmptyQueryWarning;
    public GameObject ClearPinsButton;
    public TextMeshProUGUI CreateGuildCostText;
    public TextMeshProUGUI PageText;
    public GuildButton GuildButtonPrefab;
    public TextMeshProUGUI TreasuresOnlyText;
    public Image TreasuresOnlyForeground;

    private int _page;
    private int _lastMaxPage;
    private bool _showTreasuresOnly;
    private GuildButton _myGuildButton;
    /// <summary>
    /// When not null, this list is shown instead of the pinned and filtered one. Reset clears it,
    /// so it has to be set again after each hide.
    /// </summary>
    private PitGuild[] _listOverride;

    private readonly List<GuildButton> _buttons = new List<GuildButton>();

    /// <summary>
    /// Starts true so the first update builds the list at once instead of waiting for a 30th frame.
    /// </summary>
    private bool _forceRefresh = true;



    public void SetOverride(
        string titleOverride,
        PitGuild[] listOverride)
    {
        TitleText.text = titleOverride;
        _listOverride = listOverride;
    }

    private void Reset()        
    {
        TitleText.text = "Guilds";
        PageText.text = string.Empty;
        CreateGuildButton.Disable();
        LeaveGuildButton.Disable();
        EmptyQueryWarning.Disable();
        ClearPinsButton.Disable();
        GuildListScroll.verticalNormalizedPosition = 1f;
        _buttons.ForEach(o => o.Disable());
        _page = 0;
        _showTreasuresOnly = false;
        _forceRefresh = true;
        _listOverride = null;
    }


    protected override void OnPanelAwake()
    {
        // Created before any pooled button and parented first, so the player's guild sits at the
        // top of the container.
        _myGuildButton = Instantiate(GuildButtonPrefab);
        _myGuildButton.transform.SetParent(GuildListContainer.transform, false);
        Reset();
        CreateGuildCostText.text = ThePit.Logic.SilverCost.CREATE_GUILD.ToString("#,0") + " Silvers";        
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
        if (player == null
            || !player.IsLoaded)
        {
            Hide();
            return;
        }

        // Unless a refresh is forced, the list is rebuilt only on frames divisible by 30.
        if (!_forceRefresh
            && Time.frameCount % 30 != 0)
        {
            return;
        }

        var clientGuild = player.Guild;
        CreateGuildButton.SetEnabled(clientGuild == null);
        LeaveGuildButton.SetEnabled(clientGuild != null);
        UiManager.SetUiToggleButton(TreasuresOnlyForeground, TreasuresOnlyText,
            _showTreasuresOnly, false);        

        PitGuild[] guilds;
        if (_listOverride == null)
        {
            // Pinned guilds come from every guild, ignoring the loaded, AI and treasure filters
            // that GetGuilds applies to the rest.
            var pinned = client.Guilds.Values
                .Where(o => o.PinnedOrder > 0)
                .OrderBy(o => o.PinnedOrder);

            var unpinned = GetGuilds(client)
                .OrderByDescending(o => o.Stats.Level)
                .ThenByDescending(o => o.Stats.MemberCount);

            // Union drops duplicates and keeps the first occurrence, so a pinned guild stays in
            // its pinned slot and is not listed again among the unpinned ones.
            guilds = pinned.Union(unpinned).ToArray();
        }
        else
        {
            guilds = _listOverride;
        }

        // Integer division truncates toward zero. For example, 45 guilds give 44 / 20 = 2, which
        // is three pages, and an empty list gives -1 / 20 = 0, which shows page 1/1.
        _lastMaxPage = (guilds.Length - 1) / MAX_PER_PAGE;
        if (_page > _lastMaxPage)
        {
            _page = _lastMaxPage;
        }

        var foundPinned = false;
        var position = 0;
        if (clientGuild != null)
        {
            _myGuildButton.Set(clientGuild, null, false, true);
        }
        else
        {
            _myGuildButton.Disable();
        }

        // The index walks the full list from the page start while position counts filled rows, so
        // skipping the player's guild lets the page take one more guild.
        for (var i = _page * MAX_PER_PAGE; position < MAX_PER_PAGE && i < guilds.Length; i++)
        {
            var guild = guilds[i];
            if (guild == clientGuild)
            {
                // we already add this in the first slot always
                continue;
            }

            // Only one button is added per pass. The loop then stops, and the forced refresh makes
            // the next frame continue filling.
            if (position >= _buttons.Count)
            {
                // ran out of space, add more buttons
                var button = Instantiate(GuildButtonPrefab);
                button.transform.SetParent(GuildListContainer.transform, false);
                _buttons.Add(button);
                _forceRefresh = true;
                break;
            }

            var b = _buttons[position];
            b.Set(guild, null, false, true);
            position++;

            if (guild.PinnedOrder > 0)
            {
                foundPinned = true;
            }
        }

        EmptyQueryWarning.SetEnabled(position <= 0);
        ClearPinsButton.SetEnabled(foundPinned);

        for (; position < _buttons.Count; position++)
        {
            _buttons[position].Disable();
        }

        PageText.text = "Page " + (_page + 1) + "/" + (_lastMaxPage + 1);
    }

    /// <summary>
    /// Lazily yields loaded, non-AI guilds. With the treasures filter on, a guild also needs at
    /// least one relic or treasure.
    /// </summary>
    private IEnumerable<PitGuild> GetGuilds(IPitClient client)
    {
        foreach (var guild in client.Guilds.Values)
        {
            if (!guild.IsLoaded
                || guild.IsAI)
            {
                continue;
            }

            if (_showTreasuresOnly
                && guild.Stats.RelicCount <= 0
                && guild.Stats.TreasureCount <= 0)
            {
                continue;
            }

            yield return guild;
        }
    }




    public void OnClick_TreasuresOnlyToggle()
    {
        _page = 0;
        _showTreasuresOnly = !_showTreasuresOnly;
        _forceRefresh = true;
    }

    public void OnClick_LeaveGuild()
    {
        ClientManager.Client.DoGuildLeave();
    }

    public void OnClick_CreateGuild()
    {
        var client = ClientManager.Client;
        var player = client.MyPlayer;
        if (player.Guild == null)
        {
            var panel = PanelManager.ShowPanel<TextEntryPanel>();
            panel.SetGuildName("Enter Guild Name", "Guild Name",
                o => client.DoGuildCreate(o));
        }
        else
        {
            PopupManager.Show("Create Guild", "You are already in a guild!");
        }
    }

    public void OnClick_PageForward()
    {
        if (_page >= _lastMaxPage)
        {
            return;
        }

        _page++;
        _forceRefresh = true;

        GuildListScroll.verticalNormalizedPosition = 1f;
    }

    public void OnClick_PageBack()
    {
        if (_page <= 0)
        {
            return;
        }

        _page--;
        _forceRefresh = true;

        GuildListScroll.verticalNormalizedPosition = 1f;
    }

    public void OnClick_ClearAllPins()
    {
        foreach (var o in ClientManager.Client.Guilds.Values)
        {
            // No refresh is forced here, so the cleared pins appear on the next 30th-frame
            // rebuild.
            o.PinnedOrder = 0;
        }
    }
}
