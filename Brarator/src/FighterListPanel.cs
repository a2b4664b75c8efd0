/*
 * Shows a paged list of fighters from a supplied sequence, and is reused for a player's roster, a
 * battle's participants and a squad. Set stores the sequence and display flags, goes back to page
 * 0 and forces a redraw. OnPanelUpdate then rebuilds the buttons from GetFighters, either on that
 * forced pass or on every 30th frame. When pins are shown, the client's pinned fighters come first
 * and don't count toward paging. The filter, sort, paging and pin handlers change state and set
 * _forceRefresh so the next update redraws. Hiding the panel runs Reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using Brarator.Unity;

using ThePit.Logic;
using ThePit.Logic.Fighters;
using ThePit.Logic.Battles;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Players;
using ThePit.Logic.Items;

public class FighterListPanel:DirePanelBase
{
    /// <summary>
    /// Page size. With 45 unpinned fighters, _lastMaxPage is 44/20 = 2, so there are three pages, 0
    /// to 2.
    /// </summary>
    private const int MAX_PER_PAGE = 20;


    public TextMeshProUGUI TitleText;
    public TextMeshProUGUI CapText;
    public TextMeshProUGUI SortButtonText;
    public TextMeshProUGUI PageText;

    public ScrollRect       FighterListScroll;
    public GameObject       FighterListContainer;
    
    public GameObject       CapButton;
    public GameObject       SortButton;
    public GameObject       HireFighterButton;
    public GameObject       CreateSquadButton;
    public GameObject       EmptyQueryWarning;
    public GameObject       ClearPinsButton;

    public FighterButton    FighterButtonPrefab;
    
    public TextMeshProUGUI  FilterText;
    public Image            FilterForeground;
    public GameObject       FilterButton;

    /// <summary>
    /// Called with the chosen fighter and this panel. Set replaces it, and Reset clears it.
    /// </summary>
    private Action<PitFighter,FighterListPanel>     _onSelectCallback;
    /// <summary>
    /// The source sequence. While it is null, OnPanelUpdate hides the panel.
    /// </summary>
    private IEnumerable<PitFighter>                 _query;
    /// <summary>
    /// A pool of buttons reused across redraws. Buttons not needed are disabled, not destroyed.
    /// </summary>
    private readonly List<FighterButton>            _buttons = new List<FighterButton>();
    private SearchSortOrder                         _sort   = SearchSortOrder.RarityHigh;
    /// <summary>
    /// When true, the next OnPanelUpdate redraws at once instead of waiting for a frame count
    /// divisible by 30.
    /// </summary>
    private bool                                    _forceRefresh = true;
    private int                                     _page = 0;
    /// <summary>
    /// Zero-based index of the last page, as of the last redraw. OnClick_PageForward checks against
    /// it.
    /// </summary>
    private int                                     _lastMaxPage;
    private FighterListFilterQuery                  _filter;
    /// <summary>
    /// Every fighter from the last redraw, on all pages and including pinned ones.
    /// OnClick_SeeItemsOnFighters reads it.
    /// </summary>
    private PitFighter[]                            _lastValues;

    /// <summary>
    /// If true, pinned fighters are displayed before all other fighters.
    /// </summary>
    public bool ShowPinned      { get; set; }

    /// <summary>
    /// If true, the fighter list supports changing the sort order.
    /// </summary>
    public bool AllowSorting    { get; set; }

    /// <summary>
    /// If true, the fighter list supports filters.
    /// </summary>
    public bool AllowFilters    { get; set; }

    /// <summary>
    /// If true, the cap, hire fighter and create squad buttons will be shown.
    /// </summary>
    public bool ShowMyFighterListOptions { get; set; }

    /// <summary>
    /// If true, fighters are sorted by having heroes first.
    /// </summary>
    public bool ShowHeroesFirst { get; set; }

    public void SetMyFighters( Action<PitFighter,FighterListPanel> onSelectCallback )
    {
        SetPlayerFighters(ClientManager.MyPlayer, onSelectCallback);
    }

    public void SetPlayerFighters( PitPlayer player, Action<PitFighter,FighterListPanel> onSelectCallback )
    {
        IPitClient client = ClientManager.Client;
        client.InspectPlayer(player);

        // Only the viewer's own roster shows the cap, hire and create-squad buttons.
        bool isMine         = (client.MyPlayer == player);
        string query        = "Fighters Owned by " + player.Name;
        // clearFilters is false, so an active filter stays on when a roster is opened again.
        Set(query, player.Fighters.Values, allowSorting:true, showMyFighterListOptions:isMine, showPinnedFighters:true, showHeroesFirst:true, clearFilters:false, allowFilters:true, onSelectCallback:onSelectCallback);
    }

    public void SetBattle( PitBattle battle )
    {
        // A battle view has no sorting, pins, hero grouping, filters or select callback. Any
        // existing filter is dropped.
        Set(battle.Name, GetBattleFighters(battle), allowSorting:false, showMyFighterListOptions:false, showPinnedFighters:false, showHeroesFirst:false, clearFilters:true, allowFilters:false, onSelectCallback:null);
    }


    public void SetSquad( PitSquad squad )
    {
        IPitClient client   = ClientManager.Client;
        client.InspectSquad(squad);

        // The title is the squad's display name for the viewer, followed by the owner's name in
        // brackets.
        Set($"{squad.GetDisplayName(client.MyPlayer)} ({squad.Player.Name})", squad.Fighters, allowSorting:false, showMyFighterListOptions:false, showPinnedFighters:false, showHeroesFirst:false, clearFilters:true, allowFilters:false, onSelectCallback:null);
    }

    /// <summary>
    /// Every Set* entry point ends here. It resets the page and scroll, then draws at once.
    /// </summary>
    public void Set( string title, IEnumerable<PitFighter> query, bool allowSorting, bool showMyFighterListOptions, bool showPinnedFighters, bool showHeroesFirst, bool clearFilters, bool allowFilters, Action<PitFighter,FighterListPanel> onSelectCallback)
    {
        ShowPinned                  = showPinnedFighters;
        AllowSorting                = allowSorting;
        AllowFilters                = allowFilters;
        ShowMyFighterListOptions    = showMyFighterListOptions;
        ShowHeroesFirst             = showHeroesFirst;

        TitleText.text              = title;
        _query                      = query;
        _onSelectCallback           = onSelectCallback;
        _page                       = 0;
        _forceRefresh               = true;

        FighterListScroll.verticalNormalizedPosition = 1f;

        // If filters are not allowed, the filter is dropped, because a filter the user can't see
        // would still narrow the list.
        if(!AllowFilters || clearFilters) _filter = null;

        // _forceRefresh was just set, so this call redraws right away and skips the 30-frame
        // throttle.
        OnPanelUpdate();
    }

    /// <summary>
    /// Restores defaults, and the chained assignment sets all five flags to true. _sort and _filter
    /// are not touched here, so they carry over to the next time the panel is shown.
    /// </summary>
    private void Reset()
    {
        TitleText.text      = string.Empty;
        CapText.text        = string.Empty;
        SortButtonText.text = string.Empty;
        PageText.text       = string.Empty;
        
        FighterListScroll.verticalNormalizedPosition = 1f;

        ShowPinned      =
        AllowSorting    =
        AllowFilters    = 
        ShowMyFighterListOptions =
        ShowHeroesFirst = true;

        _buttons.ForEach(o=>o.Disable());

        _query          = null;
        _lastValues     = null;
        _onSelectCallback = null;
        _page = 0;
        _forceRefresh   = true;

        SbBehaviour.Disable(EmptyQueryWarning);
        SbBehaviour.Disable(ClearPinsButton);
        SbBehaviour.Disable(HireFighterButton);
        SbBehaviour.Disable(CapButton);
        SbBehaviour.Disable(SortButton);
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
        IPitClient client   = ClientManager.Client;
        // The panel hides itself if no sequence has been set or the local player isn't loaded yet.
        if(_query == null || client == null || client.MyPlayer == null || !client.MyPlayer.IsLoaded)
        {
            Hide();
            return;
        }

        // Without a forced refresh, the list is rebuilt only on every 30th frame.
        if(!_forceRefresh && Time.frameCount % 30 != 0) return;
        _forceRefresh = false;

        bool hasPinned  = false;
        int buttonIndex = 0;
        int validIndex  = -1;

        int startIndex  = _page * MAX_PER_PAGE;
        int stopIndex   = startIndex + MAX_PER_PAGE;

        _lastValues     = GetFighters(client).ToArray();
        // C# integer division truncates toward zero, so an empty list gives (-1)/20 = 0, a single
        // page. 20 fighters give 0, and 21 give 1.
        _lastMaxPage    = (_lastValues.Length-1) / MAX_PER_PAGE;

        // If the list shrank, the page is clamped so it isn't left past the end.
        if(_page > _lastMaxPage) _page = _lastMaxPage;

        foreach(PitFighter fighter in _lastValues)
        {
            // validIndex counts only fighters that are not shown as pinned. Pinned ones skip the
            // page window and appear on every page. On page 1 the window is 20 to 39.
            if(!ShowPinned || fighter.PinnedOrder <= 0)
            {
                validIndex++;
                if(validIndex < startIndex) continue;
                if(validIndex >= stopIndex) break;
            }

            // When the pool runs out, one button is created and this pass stops. The forced
            // refresh repeats the pass next frame, so a long page fills in one button per frame.
            if(buttonIndex >= _buttons.Count)
            {
                FighterButton btn   = Instantiate(FighterButtonPrefab);
                btn.transform.SetParent(FighterListContainer.transform, false);

                _buttons.Add(btn);
                _forceRefresh = true;
                break;
            }

            FighterButton button = _buttons[buttonIndex];
            buttonIndex++;

            // The wrapper adds this panel as the second argument to the stored callback.
            if(_onSelectCallback == null) button.Set(fighter, null, true);
            else button.Set(fighter, o=>_onSelectCallback.Invoke(o, this), true);

            if(fighter.PinnedOrder > 0) hasPinned = true;
        }
        
        // The empty warning shows when no button was filled on this pass.
        SbBehaviour.SetEnabled(EmptyQueryWarning, buttonIndex <= 0);
        SbBehaviour.SetEnabled(ClearPinsButton, ShowPinned && hasPinned);
        SbBehaviour.SetEnabled(FilterButton, AllowFilters);

        // Buttons left over from a longer earlier page are disabled.
        for(; buttonIndex < _buttons.Count; buttonIndex++) _buttons[buttonIndex].Disable();

        if(ShowMyFighterListOptions)
        {
            SbBehaviour.Enable(CapButton,               false);
            SbBehaviour.Enable(HireFighterButton,       false);
            SbBehaviour.Enable(CreateSquadButton,       false);

            PitPlayer player    = client.MyPlayer;

            // The counts come from the local player. This only runs for the local player's own
            // roster, since Set gets showMyFighterListOptions from isMine.
            CapText.text                = $"{player.Fighters.Count} Fighters\n{player.Caps.Fighters} Max";
        }
        else
        {
            SbBehaviour.Disable(CapButton);
            SbBehaviour.Disable(HireFighterButton);
            SbBehaviour.Disable(CreateSquadButton);
        }

        if(AllowSorting)
        {
            SbBehaviour.Enable(SortButton,              false);
            SortButtonText.text         = $"Sort By\n{_sort.GetShortName()}";
        }
        else
        {
            SbBehaviour.Disable(SortButton);
        }

        // Pages are shown to the user counting from 1.
        PageText.text               = $"Page {(_page+1)}/{_lastMaxPage+1}";
        // The filter button looks active while a filter is set.
        UiManager.SetUiToggleButton(FilterForeground, FilterText, _filter != null);
    }

    /// <summary>
    /// Gets an ordered list of fighters that will be sorted and matched against the fighter filter
    /// </summary>
    private IEnumerable<PitFighter> GetFighters( IPitClient client )
    {
        // A lazy iterator. Pinned fighters come from all of the client's fighters, not from
        // _query, and are ordered by PinnedOrder before the filter is applied.
        if(ShowPinned)
        {
            IOrderedEnumerable<PitFighter> pinned   = client.Fighters.Values.Where(o => o.PinnedOrder > 0).OrderBy(o => o.PinnedOrder);
            foreach(PitFighter value in pinned)
            {
                if(_filter != null && !_filter.IsValid(value)) continue;
                yield return value;
            }
        }
        
        // The sequence is copied, so sorting never reorders _query itself.
        List<PitFighter> list = _query.ToList();
        if(AllowSorting)
        {
            // NULL keeps the sequence's own order.
            if(_sort != SearchSortOrder.NULL)
            {
                list.Sort(_sort.GetCompareForFighters());
            }
        }

        // Two passes over the sorted list. The first gives non-AI heroes, the second gives
        // everything else. Each pass keeps the sort order.
        if(ShowHeroesFirst)
        {
            bool heroPass = true;
            while(true)
            {
                foreach(PitFighter value in list)
                {
                    if(heroPass)
                    {
                        if(value.Type != FighterType.Hero || value.IsAI) continue;
                    }
                    else
                    {
                        if(value.Type == FighterType.Hero && !value.IsAI) continue;
                    }

                    // Pinned fighters were already yielded above, so they are skipped here to
                    // avoid duplicates.
                    if(ShowPinned && value.PinnedOrder > 0) continue;
                    if(_filter != null && !_filter.IsValid(value)) continue;

                    yield return value;
                }
                if(!heroPass) break;
                heroPass = false;
            }
            // Ends the iterator so the plain loop below doesn't yield everything a second time.
            yield break;
        }
        
        foreach(PitFighter value in list)
        {
            if(ShowPinned && value.PinnedOrder > 0) continue;
            if(_filter != null && !_filter.IsValid(value)) continue;

            yield return value;
        }
    }
    
    /// <summary>
    /// Works as a toggle. With no filter it opens the filter panel on a fresh query. With a filter
    /// active, the click clears it.
    /// </summary>
    public void OnClick_Filter()
    {
        if(_filter == null)
        {
            FilterFightersPanel panel = PanelManager.ShowPanel<FilterFightersPanel>();
            panel.Set(new FighterListFilterQuery(), OnChangeFilter);
        }
        else
        {
            OnChangeFilter(null);
        }
    }

    /// <summary>
    /// Shows a list of the items equipped on the listed fighters.
    /// </summary>
    public void OnClick_SeeItemsOnFighters()
    {
        ItemListPanel list = PanelManager.ShowPanel<ItemListPanel>();
        // Covers every fighter from the last redraw, on all pages, not only the visible page.
        var query = _lastValues.SelectMany(o => o.Equipment.GetAll()).Cast<PitItem>();
        list.Set("Items On Fighters", query, null, true, false, false, true, true, true, null);
    }

    /// <summary>
    /// Called by FilterFightersPanel when the user accepts, or from OnClick_Filter with null to
    /// clear the filter.
    /// </summary>
    private void OnChangeFilter( FighterListFilterQuery filter )
    {
        _filter = filter;
        _forceRefresh = true;
        FighterListScroll.verticalNormalizedPosition = 1f;
    }

    public void OnClick_SortOrder()
    {
        SortOptionsPanel panel  = PanelManager.ShowPanel<SortOptionsPanel>();
        panel.Set("Fighter Type", SortChangeCallback);
    }

    private void SortChangeCallback( SearchSortOrder sort )
    {
        _sort   = sort;
        _forceRefresh = true;
        FighterListScroll.verticalNormalizedPosition = 1f;
    }

    public void OnClick_PageForward()
    {
        // _lastMaxPage comes from the last redraw, so this stops paging past the end.
        if(_page >= _lastMaxPage) return;

        _page++;
        _forceRefresh = true;
        FighterListScroll.verticalNormalizedPosition = 1f;
    }

    public void OnClick_PageBack()
    {
        if(_page <= 0) return;

        _page--;
        _forceRefresh = true;
        FighterListScroll.verticalNormalizedPosition = 1f;
    }

    public void OnClick_IncreaseCap()
    {
        IPitClient client   = ClientManager.Client;
        client.DoIncreaseCapFighters(false);
    }

    public void OnClick_ClearAllPins()
    {
        IPitClient client   = ClientManager.Client;
        foreach(PitFighter fighter in client.Fighters.Values)
        {
            // Only pinned fighters are unpinned. The redraw then hides the Clear Pins button,
            // because hasPinned is false.
            if(fighter.PinnedOrder > 0) client.UnPinFighter(fighter);
        }

        _forceRefresh = true;
        FighterListScroll.verticalNormalizedPosition = 1f;
    }

    /// <summary>
    /// Collects fighters from teams 0 to 4 inclusive. Missing teams are skipped, as are null
    /// entries and entries with no MyFighter.
    /// </summary>
    private static IEnumerable<PitFighter> GetBattleFighters( PitBattle battle )
    {
        for(int teamId = 0; teamId <= 4; teamId++)
        {
            HashSet<FighterInstance> team   = battle.Fighters.GetFightersOnTeam(teamId);
            if(team == null) continue;

            foreach(FighterInstance fighter in team)
            {
                if(fighter?.MyFighter == null) continue;
                yield return fighter.MyFighter;
            }
        }
    }
}
