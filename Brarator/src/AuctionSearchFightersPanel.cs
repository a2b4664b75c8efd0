/*
 * Fighter search filters for the auction house, built on AuctionSearchPanelBase. Click handlers
 * only flip fields on one reused FighterAuctionSearchQuery, and Refresh, called on show and every
 * frame from OnPanelUpdate, repaints the toggles from that query. Showing or hiding the panel
 * resets the query to no filters. OnSubmit sends the query to the server and opens a fighter list
 * filtered and sorted by the same query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Brarator.Unity;
using UnityEngine.UI;
using TMPro;
using ThePit.Logic;
using ThePit.Logic.Client;
using ThePit.Logic.Players;
using ThePit.Logic.Fighters;
using ThePit.Logic.Dungeons;
using ThePit.Logic.Items;
using ThePit.Logic.Guilds;
using NUtility;

public class AuctionSearchFightersPanel : AuctionSearchPanelBase
{
    public TextMeshProUGUI ClassMageText;
    public TextMeshProUGUI ClassRogueText;
    public TextMeshProUGUI ClassPaladinText;
    public TextMeshProUGUI ClassArcherText;
    public TextMeshProUGUI ClassWarriorText;
    public TextMeshProUGUI ClassHealerText;
    public TextMeshProUGUI ToggleNonHumansText;
    public TextMeshProUGUI ToggleHardcoreText;
    public TextMeshProUGUI RarityText;

    public Image RarityForeground;
    public Image ClassMageForeground;
    public Image ClassRogueForeground;
    public Image ClassPaladinForeground;
    public Image ClassArcherForeground;
    public Image ClassWarriorForeground;
    public Image ClassHealerForeground;
    public Image ToggleNonHumansForeground;
    public Image ToggleHardcoreForeground;

    /// <summary>
    /// One query instance lives for the panel's lifetime; Query hands it to the base class so
    /// shared filters and the fighter-specific ones are sent together.
    /// </summary>
    readonly FighterAuctionSearchQuery _query = new FighterAuctionSearchQuery();

    protected override string TypeDescription => "Fighter Type";

    protected override AuctionSearchQuery Query => _query;

    protected override void OnPanelAwake()
    {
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
        Refresh();
    }
    protected override void OnPanelHide()
    {
        Reset();
    }


    /// <summary>
    /// The base filters are reset first, then each fighter filter is set to its "no filter" value
    /// (NULL or false).
    /// </summary>
    protected override void Reset()
    {
        base.Reset();
        _query.Type = FighterType.NULL;
        _query.NonHumansOnly = false;
        _query.Hardcore = false;
        _query.Rarity = RarityType.NULL;
    }
    protected override void OnPanelUpdate()
    {
        PitPlayer myPlayer = ClientManager.MyPlayer;
        if (myPlayer == null || !myPlayer.IsLoaded)
        {
            Hide();
            return;
        }
        // The panel redraws every frame, so toggle clicks only need to change _query and show up
        // on the next frame.
        Refresh();
    }
    protected override void Refresh()
    {
        base.Refresh();
        UiManager ui = UiManager.Instance;

        // With no rarity chosen the label reads "Any Rarity" in the off colours; otherwise it
        // shows the rarity's fighter name with a "+" in that rarity's colour.
        RarityText.text = _query.Rarity == RarityType.NULL ? "Any Rarity" : _query.Rarity.GetFighterName() + "+";
        RarityText.color = _query.Rarity == RarityType.NULL ? ui.UiTextTogglesOff : UiManager.GetColor(_query.Rarity);
        RarityForeground.color = _query.Rarity == RarityType.NULL ? ui.UiForegroundTogglesOff : ui.UiForegroundTogglesOn;

        // Type holds a single value, so at most one class toggle can appear on at a time.
        UiManager.SetUiToggleButton(ClassMageForeground, ClassMageText, _query.Type == FighterType.Mage, false);
        UiManager.SetUiToggleButton(ClassRogueForeground, ClassRogueText, _query.Type == FighterType.Rogue, false);
        UiManager.SetUiToggleButton(ClassPaladinForeground, ClassPaladinText, _query.Type == FighterType.Paladin, false);
        UiManager.SetUiToggleButton(ClassArcherForeground, ClassArcherText, _query.Type == FighterType.Archer, false);
        UiManager.SetUiToggleButton(ClassWarriorForeground, ClassWarriorText, _query.Type == FighterType.Warrior, false);
        UiManager.SetUiToggleButton(ClassHealerForeground, ClassHealerText, _query.Type == FighterType.Healer, false);
        UiManager.SetUiToggleButton(ToggleNonHumansForeground, ToggleNonHumansText, _query.NonHumansOnly, false);
        UiManager.SetUiToggleButton(ToggleHardcoreForeground, ToggleHardcoreText, _query.Hardcore, true);
    }


    public void OnClick_BackToMainSearchPanel()
    {
        PanelManager.ShowPanel<AuctionSearchPanel>();
        Hide();
    }
    public void OnClick_ToggleNonHumanOnly()
    {
        _query.NonHumansOnly = !_query.NonHumansOnly;
    }

    public void OnClick_ToggleHardcore()
    {
        _query.Hardcore= !_query.Hardcore;
    }
    public void OnClick_SelectRarity()
    {
        // A first click opens the rarity picker, whose callback writes the chosen rarity into
        // _query; a click while a rarity is set clears it instead of reopening the picker.
        if (_query.Rarity == RarityType.NULL)
        {
            var panel = PanelManager.ShowPanel<SelectRarityTypePanel>();
            panel.Set(type => _query.Rarity = type, true, true);
        }
        else
            _query.Rarity = RarityType.NULL;
    }
    public void OnClick_Mage()
    {
        // Clicking the selected class clears the filter: Mage becomes NULL. Clicking any other
        // class switches to it: Rogue becomes Mage. The five handlers below follow the same rule.
        _query.Type = _query.Type == FighterType.Mage ? FighterType.NULL : FighterType.Mage;
    }
    public void OnClick_Rogue()
    {
        _query.Type = _query.Type == FighterType.Rogue ? FighterType.NULL : FighterType.Rogue;
    }
    public void OnClick_Paladin()
    {
        _query.Type = _query.Type == FighterType.Paladin ? FighterType.NULL : FighterType.Paladin;
    }
    public void OnClick_Archer()
    {
        _query.Type = _query.Type == FighterType.Archer ? FighterType.NULL : FighterType.Archer;
    }
    public void OnClick_Warrior()
    {
        _query.Type = _query.Type == FighterType.Warrior ? FighterType.NULL : FighterType.Warrior;
    }
    public void OnClick_Healer()
    {
        _query.Type = _query.Type == FighterType.Healer ? FighterType.NULL : FighterType.Healer;
    }
    /// <summary>
    /// Sends the search to the server, then opens the list with the fighters cached locally that
    /// match the query, read each time the list is drawn, so the server's matches show.
    /// </summary>
    protected override void OnSubmit()
    {
        ClientManager.Client.DoShopFighterSearch(_query);
        var panel = PanelManager.ShowPanel<FighterListPanel>();
        var fighters = GetQueryFighters();
        panel.Set("Fighter Auction Search", fighters, false, false, true, false, true, false, null);
    }
    /// <summary>
    /// As an iterator method, the body runs only when the list enumerates it, so each enumeration
    /// filters and sorts the current client cache again.
    /// </summary>
    IEnumerable<PitFighter> GetQueryFighters()
    {
        var client = ClientManager.Client;

        // Only fighters for sale that pass the query's own checks are kept; ToList is needed
        // because Sort works on a List.
        var fighters = client.Fighters.Values.Where(o => o.IsForSale && _query.IsValid(o)).ToList();
        fighters.Sort(_query.Sort.GetCompareForFighters());
        foreach (var fighter in fighters)
            yield return fighter;
    }
}
