/*
 * Lets the player pick up to three fighters from a paged, optionally filtered pool and deploy them
 * as a squad at a dungeon checkpoint. Set stores the checkpoint and requests a redraw.
 * OnPanelUpdate then rebuilds the three slot widgets and the pool buttons, but only when
 * _forceRefresh is set or on every 60th frame. Clicks go through OnSelectFighter, which validates
 * and may ask for confirmation before FinalSelectFighter fills slots A, B and C in order; filling
 * C deploys at once. The Remove methods shift later slots down so the filled slots stay packed
 * from A.
 */
using System;
using System.Linq;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Client;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Fighters;
using ThePit.Logic.Players;
using UnityEngine;


public class BuildSquadPanel : DirePanelBase
{
    /// <summary>
    /// Page size for unpinned fighters. Pinned fighters skip the paging checks in OnPanelUpdate, so
    /// they get buttons on every page.
    /// </summary>
    private const int MAX_PER_PAGE = 20;

    public TMPro.TextMeshProUGUI TitleText;
    public FighterButton FighterButtonPrefab;
    public GameObject EmptyQueryWarning;
    public UnityEngine.UI.ScrollRect FighterPoolScroll;
    public GameObject FighterPoolContainer;

    public TMPro.TextMeshProUGUI FighterANameText;
    public TMPro.TextMeshProUGUI FighterBNameText;
    public TMPro.TextMeshProUGUI FighterCNameText;
    public TMPro.TextMeshProUGUI CapText;
    public UnityEngine.UI.Image FighterAPortraitImage;
    public UnityEngine.UI.Image FighterBPortraitImage;
    public UnityEngine.UI.Image FighterCPortraitImage;
    public UnityEngine.UI.Image FighterAClassIconImage;
    public UnityEngine.UI.Image FighterBClassIconImage;
    public UnityEngine.UI.Image FighterCClassIconImage;
    public GameObject FighterAContainer;
    public GameObject FighterBContainer;
    public GameObject FighterCContainer;
    public GameObject NoFightersSelectedBanner;
    public GameObject ClearPinsButton;

    public TMPro.TextMeshProUGUI FilterText;
    public UnityEngine.UI.Image FilterForeground;
    public TMPro.TextMeshProUGUI PageText;

    /// <summary>
    /// Reusable pool of pool buttons, grown on demand and never shrunk. Buttons beyond the ones in
    /// use are disabled rather than destroyed.
    /// </summary>
    private readonly System.Collections.Generic.List<FighterButton> _buttons = new System.Collections.Generic.List<FighterButton>();
    private DungeonNode _checkpoint;
    private PitFighter _fighterA;
    private PitFighter _fighterB;
    private PitFighter _fighterC;
    /// <summary>
    /// Snapshot of the player's squads taken on the first refresh after Reset. A squad missing from
    /// it is treated as newly created.
    /// </summary>
    private System.Collections.Generic.HashSet<PitSquad> _mySquadsOnShow;
    private int _page;
    private int _lastMaxPage;
    private FighterListFilterQuery _filter;
    
    /// <summary>
    /// Starts true so the first update after Set or Reset redraws without waiting for the 60-frame
    /// tick.
    /// </summary>
    private bool _forceRefresh = true;


    /// <summary>
    /// Reset runs first, so a previous checkpoint's selection and filter never carry over.
    /// OnPanelUpdate then draws immediately.
    /// </summary>
    public void Set(DungeonNode checkpoint)
    {
        Reset();
        _checkpoint = checkpoint;
        OnPanelUpdate();
    }

    private void Reset()
    {
        TitleText.text = string.Empty;
        FighterANameText.text = string.Empty;
        FighterBNameText.text = string.Empty;
        FighterCNameText.text = string.Empty;
        CapText.text = string.Empty;
        PageText.text = string.Empty;

        FighterPoolScroll.verticalNormalizedPosition = 1.0f;
        FighterAContainer.Disable();
        FighterBContainer.Disable();
        FighterCContainer.Disable();
        EmptyQueryWarning.Disable();
        ClearPinsButton.Disable();
        _fighterA = null;
        _fighterB = null;
        _fighterC = null;
        // Clearing the checkpoint makes the next OnPanelUpdate hide the panel unless Set supplies
        // a new one.
        _checkpoint = null;
        _mySquadsOnShow = null;
        _filter = null;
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
        PitPlayer myPlayer = ClientManager.MyPlayer;
        // Hides the panel when there is no loaded player or no checkpoint; without this check
        // _checkpoint.Dungeon would be dereferenced on null.
        if (myPlayer == null || !myPlayer.IsLoaded || _checkpoint == null)
        {
            Hide();
            return;
        }

        // Throttles redraws to one in 60 frames unless an action set _forceRefresh.
        if (!_forceRefresh && Time.frameCount % 60 != 0) return;
        _forceRefresh = false;

        TitleText.text = "Send Fighters to " + _checkpoint.Dungeon.Name;

        CapText.text = string.Format(
            "{0} Squads\n{1} Max"
          , myPlayer.Squads.Count
          , myPlayer.Caps.Squads
          );

        NoFightersSelectedBanner.SetEnabled(_fighterA == null && _fighterB == null && _fighterC == null);

        SetFighterButton(_fighterA, FighterAContainer, FighterANameText, FighterAPortraitImage, FighterAClassIconImage);
        SetFighterButton(_fighterB, FighterBContainer, FighterBNameText, FighterBPortraitImage, FighterBClassIconImage);
        SetFighterButton(_fighterC, FighterCContainer, FighterCNameText, FighterCPortraitImage, FighterCClassIconImage);

        var hasPins = false;

        // Init buttons
        var buttonIndex = 0;
        var firstIndex = _page * MAX_PER_PAGE;
        var nextIndex = firstIndex + MAX_PER_PAGE;
        var allList = GetFighters(myPlayer).ToArray();
        // Integer division truncates toward zero. With 45 fighters, (45 - 1) / 20 = 2, giving
        // pages 0 to 2 and "Page x/3". With 0 fighters, -1 / 20 = 0, so there is still one page.
        _lastMaxPage = (allList.Length - 1) / MAX_PER_PAGE;
        // Clamps the page when the list shrinks, for example after selecting or filtering. The
        // page buttons rely on _lastMaxPage from this pass.
        if (_page > _lastMaxPage) _page = _lastMaxPage;

        var unpinnedIndex = -1;
        foreach (var fighter in allList)
        {
            // Only unpinned fighters count toward the page window. With _page = 1, unpinned
            // entries 0 to 19 are skipped and the loop stops at entry 40.
            if (fighter.PinnedOrder <= 0)
            {
                unpinnedIndex++;
                if (unpinnedIndex < firstIndex) continue;
                if (unpinnedIndex >= nextIndex) break;
            }

            // When the pool runs out, adds one button and aborts this pass. The forced refresh
            // repeats the pass next frame, so the pool grows by one button per frame until every
            // visible fighter has one. The disable loop below hides the new button in the
            // meantime.
            if (buttonIndex >= _buttons.Count)
            {
                // Create new 
                var newButton = Instantiate(FighterButtonPrefab);
                newButton.transform.SetParent(FighterPoolContainer.transform, false);
                _buttons.Add(newButton);

                _forceRefresh = true;
                break; // Force refresh sorting
            }

            var b = _buttons[buttonIndex];
            buttonIndex++;
            b.Set(fighter, OnSelectFighter, true);
            if (fighter.PinnedOrder > 0) hasPins = true;
        }

        // The warning appears when nothing is shown, including when the pass aborted before
        // filling any button.
        EmptyQueryWarning.SetEnabled(buttonIndex <= 0);
        ClearPinsButton.SetEnabled(hasPins);

        UiManager.SetUiToggleButton(FilterForeground, FilterText, _filter != null);

        // Disable buttons
        for (; buttonIndex < _buttons.Count; buttonIndex++)
            _buttons[buttonIndex].Disable();

        // Page
        PageText.text = "Page " + (_page + 1) + "/" + (_lastMaxPage + 1);

        var sq = myPlayer.Squads;
        // Takes the snapshot only once per Reset, so squads already present when the panel opened
        // are not auto-selected.
        if (_mySquadsOnShow == null)
            _mySquadsOnShow = new System.Collections.Generic.HashSet<PitSquad>(sq.Values);

        // Selects the first squad that is missing from the snapshot, such as one just created by
        // OnClick_Submit, and stops after it.
        foreach (var squad in sq.Values)
            if (!_mySquadsOnShow.Contains(squad))
            {
                DireDungeonManager.TrySelectSquad(squad, true, true);
                break;
            }
    }

    /// <summary>
    /// Also returns true for null whenever any slot is empty.
    /// </summary>
    private bool IsSelected(PitFighter fighter)
    {
        return _fighterA == fighter || _fighterB == fighter || _fighterC == fighter;
    }

    private void OnSelectFighter(PitFighter fighter)
    {
        // Forces a refresh even when the click is ignored or rejected, so the pool redraws either
        // way.
        _forceRefresh = true;

        if (IsSelected(fighter))
        {
            return;
        }

        PitPlayer myPlayer = ClientManager.MyPlayer;
        string reason;
        // PitUtility supplies the rejection text, which is shown as-is.
        if (!PitUtility.ValidateFighterForSquad(myPlayer, fighter, true, out reason))
        {
            PopupManager.Show("Invalid Fighter", reason);
            return;
        }

        var d = _checkpoint.Dungeon;
        var maxItemLevel = d.MaxItemLevel;
        // A fighter above the dungeon's item-level cap can still be added, but only through the
        // popup's accept callback. Declining does nothing.
        if (!PitPlayer.TestMaxItemLevel(maxItemLevel, fighter, out reason, "\nThey cannot join battles here! Select them anyway?"))
        {
            PopupManager.ShowAcceptDecline(
                (int)CurrencyType.None
              , "Item Too Powerful", reason
              , () => FinalSelectFighter(fighter)
              , null
              );
            return;
        }

        FinalSelectFighter(fighter);
    }

    /// <summary>
    /// Fills the first empty slot. Because the Remove methods keep slots packed, this is always the
    /// next free position.
    /// </summary>
    private void FinalSelectFighter(PitFighter fighter)
    {
        _forceRefresh = true;

        if (_fighterA == null)
        {
            _fighterA = fighter;
        }
        else if (_fighterB == null)
        {
            _fighterB = fighter;
        }
        else if (_fighterC == null)
        {
            _fighterC = fighter;

            // Filling the third slot deploys the squad right away; there is no separate confirm
            // step.
            OnClick_Submit();
        }
        else
        {
            // Reached only when all three slots are already set.
            PopupManager.Show("Too Many Fighters", "Squads cannot have more than 3 fighters!\nSelect a portrait to remove one first!");
        }
    }

    /// <summary>
    /// A lazy iterator, materialised with ToArray in OnPanelUpdate. The hero comes first and
    /// bypasses the sale and filter checks. Pinned fighters follow in PinnedOrder. Then come all
    /// fighters by XP descending, and at equal XP those without a squad come first, since false
    /// sorts before true. Union drops repeats, so a pinned fighter appears only at its pinned
    /// position.
    /// </summary>
    private System.Collections.Generic.IEnumerable<PitFighter> GetFighters(PitPlayer myPlayer)
    {
        var myFighters = myPlayer.Fighters;

        // Always include my hero
        var myHero = myFighters.MyHero;
        if (!IsSelected(myHero) && myHero.Status == FighterStatusType.NULL)
        {
            yield return myHero;
        }

        // Pinned fighters
        var pinned = myFighters.Values
            .Where(o => o.PinnedOrder > 0)
            .OrderBy(o => o.PinnedOrder)
            ;

        // All fighters
        var query = myFighters.Values
            .OrderByDescending(o => o.Xp)
            .ThenBy(o => o.Squad != null)
            ;

        var select = pinned.Union(query);
        foreach (var fighter in select)
        {
            // Status, hero, selection, sale and filter checks run after Union, so they apply to
            // both pinned and unpinned fighters.
            if (fighter.Status != FighterStatusType.NULL) continue;
            if (fighter == myHero) continue;
            if (IsSelected(fighter)) continue;
            if (fighter.IsForSale) continue;
            if (!(_filter == null || _filter.IsValid(fighter))) continue;

            yield return fighter;
        }
    }

    /// <summary>
    /// Acts as a toggle. With no filter it opens the filter panel seeded with a new query, and that
    /// panel reports back through OnChangeFilter. With a filter active it clears it.
    /// </summary>
    public void OnClick_Filter()
    {
        if (_filter == null)
        {
            var panel = PanelManager.ShowPanel<FilterFightersPanel>();
            panel.Set(new FighterListFilterQuery(), OnChangeFilter);
        }
        else
        {
            OnChangeFilter(null);
        }
    }

    /// <summary>
    /// Leaves _page as it is; the next refresh clamps it if the filtered list is shorter.
    /// </summary>
    private void OnChangeFilter(FighterListFilterQuery filter)
    {
        _filter = filter;
        _forceRefresh = true;
        FighterPoolScroll.verticalNormalizedPosition = 1.0f;
    }

    public void OnClick_IncreaseCap()
    {
        IPitClient client = ClientManager.Client;

        client.DoIncreaseCapSquads(false);
    }

    public void OnClick_Submit()
    {
        ClientManager.Client.DoDeploySquad(_checkpoint, _fighterA, _fighterB, _fighterC);
    }
    
    /// <summary>
    /// Shifts B into A and then runs RemoveFighterB, which shifts C into B. For example, A=x, B=y,
    /// C=z becomes A=y, B=z, C=null.
    /// </summary>
    public void RemoveFighterA()
    {
        _forceRefresh = true;

        if (_fighterB != null)
        {
            _fighterA = _fighterB;
            RemoveFighterB();
        }
        else
        {
            _fighterA = null;
        }
    }
    
    public void RemoveFighterB()
    {
        _forceRefresh = true;

        if (_fighterC != null)
        {
            _fighterB = _fighterC;
            _fighterC = null;
        }
        else
        {
            _fighterB = null;
        }
    }
    
    public void RemoveFighterC()
    {
        _forceRefresh = true;
        _fighterC = null;
    }

    /// <summary>
    /// Unpins through the client for each fighter with PinnedOrder above zero.
    /// </summary>
    public void OnClick_ClearAllPins()
    {
        _forceRefresh = true;
        IPitClient client = ClientManager.Client;
        foreach (var fighter in client.Fighters.Values)
            if (fighter.PinnedOrder > 0)
            {
                client.UnPinFighter(fighter);
            }
    }

    public void OnClick_PageForward()
    {
        // Bounded by _lastMaxPage from the last refresh, which may be up to 60 frames old.
        if (_page >= _lastMaxPage) return;

        _page++;
        _forceRefresh = true;
        FighterPoolScroll.verticalNormalizedPosition = 1.0f;
    }

    public void OnClick_PageBack()
    {
        if (_page <= 0) return;

        _page--;
        _forceRefresh = true;
        FighterPoolScroll.verticalNormalizedPosition = 1.0f;
    }

    /// <summary>
    /// Shows a slot with name, portrait and class icon, tinting the icon with the fighter's UI
    /// colour. It hides the slot when the fighter is null.
    /// </summary>
    private static void SetFighterButton(PitFighter fighter
      , GameObject container
      , TMPro.TextMeshProUGUI nameText
      , UnityEngine.UI.Image portraitImage
      , UnityEngine.UI.Image classIconImage)
    {
        if (fighter != null)
        {
            container.Enable(false);
            nameText.text = fighter.Name;
            portraitImage.sprite = DirePortraitManager.Get(fighter);
            classIconImage.sprite = DireSpriteManager.Get(fighter.Type);
            classIconImage.color = UiManager.GetUiColor(fighter);
        }
        else
        {
            container.Disable();
        }
    }
}
