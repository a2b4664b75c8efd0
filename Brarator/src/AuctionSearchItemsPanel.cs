/*
 * Drives the item auction search screen. It holds one ItemAuctionSearchQuery, which the shared
 * base fills with level, price and sort limits, and this panel adds rarity, fighter, stat and
 * category filters to it. Showing or hiding the panel resets every filter. Each update redraws the
 * labels from the query, so the picker callbacks only write into the query and the next update
 * shows the change. Submitting sends the query to the server and opens an item list over the
 * client's cached items that pass the same query locally; the panel hides itself while no loaded
 * player exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Client;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;
using ThePit.Logic.Players;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
public class AuctionSearchItemsPanel : AuctionSearchPanelBase
{
    /// <summary>
    /// Label and background pairs for the four filter buttons; Refresh recolours and relabels them
    /// from the query on every update.
    /// </summary>
    public TextMeshProUGUI RarityText;
    public Image RarityForeground;
    
    public TextMeshProUGUI FighterText;
    public Image FighterForeground;
    
    public TextMeshProUGUI StatText;
    public Image StatForeground;
    
    public TextMeshProUGUI CategoryText;
    public Image CategoryForeground;

    /// <summary>
    /// The single query this panel edits, created with the panel and handed to the base through
    /// Query, so the base limits and these filters live in one object.
    /// </summary>
    private readonly ItemAuctionSearchQuery _query = new ItemAuctionSearchQuery();

    protected override string TypeDescription
    {
        get { return "Item Type"; }
    }

    protected override AuctionSearchQuery Query
    {
        get { return _query; }
    }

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
        // Resetting on both show and hide means a reopened panel starts from default filters, not
        // those of the previous visit.
        Reset();
    }

    protected override void OnPanelHide()
    {
        Reset();
    }

    protected override void Reset()
    {
        base.Reset();

        // NULL in each enum means no filter on that field; Refresh and the click handlers both
        // test for it.
        _query.Fighter = FighterType.NULL;
        _query.Stat = StatType.NULL;
        _query.Rarity = RarityType.NULL;
        _query.Category = ItemCategory.NULL;

        // Redraws at once so the labels match the cleared query without waiting for the next
        // update.
        Refresh();
    }

    protected override void OnPanelUpdate()
    {
        // Closes the panel when the player is missing or not yet loaded, before the query or
        // labels are touched.
        var player = ClientManager.MyPlayer;
        if (player == null || !player.IsLoaded)
        {
            Hide();
            return;
        }

        Refresh();
    }

    protected override void Refresh()
    {
        base.Refresh();

        var uiManager = SbManager<UiManager>.Instance;

        // A chosen rarity reads as a minimum: for a rarity whose item name is X the label is "X+",
        // drawn in that rarity's colour.
        RarityText.text = _query.Rarity == RarityType.NULL ? "Any Rarity" : (_query.Rarity.GetItemName() + "+");
        RarityText.color = _query.Rarity == RarityType.NULL ? uiManager.UiTextTogglesOff : UiManager.GetColor(_query.Rarity);
        RarityForeground.color = _query.Rarity == RarityType.NULL ? uiManager.UiForegroundTogglesOff : uiManager.UiForegroundTogglesOn;

        FighterText.text = _query.Fighter == FighterType.NULL ? "Any Fighter Type" : (_query.Fighter + " Only");
        CategoryText.text = _query.Category == ItemCategory.NULL ? "Select Item Type" : _query.Category.GetName();
        
        // Category is required to submit, so its button stays red until one is chosen and turns
        // green after.
        CategoryForeground.color = _query.Category == ItemCategory.NULL ? SbManager<UiManager>.Instance.UiButtonForegroundRed : SbManager<UiManager>.Instance.UiButtonForegroundGreen;

        // Fighter and stat use the shared toggle styling, shown as on while a filter is set.
        UiManager.SetUiToggleButton(FighterForeground, FighterText, _query.Fighter != FighterType.NULL);
        UiManager.SetUiToggleButton(StatForeground, StatText, _query.Stat != StatType.NULL);

        // For weapons a resist stat is labelled by its damage name; all other categories show
        // the stat's own name.
        switch (_query.Category)
        {
            case ItemCategory.MagicWeapon:
            case ItemCategory.HealingWeapon:
            case ItemCategory.RangedWeapon:
            case ItemCategory.MeleeWeapon:
                StatText.text = _query.Stat == StatType.NULL ? "All Stats" : (_query.Stat.IsResist() ? (_query.Stat.GetDamage() + " Damage") : _query.Stat.GetName());
                break;

            default:
                StatText.text = _query.Stat == StatType.NULL ? "All Stats" : _query.Stat.GetName();
                break;
        }
    }

    public void OnClick_BackToMainSearchPanel()
    {
        PanelManager.ShowPanel<AuctionSearchPanel>();
        Hide();
    }

    public void OnClick_SelectCategory()
    {
        // Each category becomes an option carrying the enum value as its state, with the current
        // category marked selected; the callback casts that state back.
        var options = new List<ISelectTextOption>();
        foreach (var o in PitConstants.ItemCategories)
            options.Add(new SelectTextOption(o.GetName(), null, o, o == _query.Category));

        var panel = PanelManager.ShowPanel<SelectTextListPanel>();
        panel.Set("Select Item Type", options, (o) =>
        {
            // Only the query changes here; the label catches up on the next update's Refresh.
            _query.Category = (ItemCategory)o.State;
        });
    }

    /// <summary>
    /// Clicking an active filter clears it to NULL instead of reopening the picker; the same
    /// toggle pattern is used for stat and rarity.
    /// </summary>
    public void OnClick_SelectFighter()
    {
        if (_query.Fighter == FighterType.NULL)
        {
            var panel = PanelManager.ShowPanel<SelectFighterTypePanel>();
            // Only the chosen type is kept; the hardcore flag passed back by the picker is
            // ignored.
            panel.Set(true, false, false, (type, isHardcore) =>
            {
                _query.Fighter = type;
            });
        }
        else
            _query.Fighter = FighterType.NULL;
    }

    public void OnClick_SelectStat()
    {
        if (_query.Stat == StatType.NULL)
        {
            var panel = PanelManager.ShowPanel<SelectStatTypePanel>();
            panel.Set(true, (type) =>
            {
                _query.Stat = type;
            });
        }
        else
            _query.Stat = StatType.NULL;
    }

    public void OnClick_SelectRarity()
    {
        if (_query.Rarity == RarityType.NULL)
        {
            var panel = PanelManager.ShowPanel<SelectRarityTypePanel>();
            panel.Set((type) =>
            {
                _query.Rarity = type;
            }, true);
        }
        else
            _query.Rarity = RarityType.NULL;
    }

    /// <summary>
    /// The server search is requested before the list is built; the list reads the items the
    /// client holds each time it is drawn, so the server's matches show as they arrive.
    /// </summary>
    protected override void OnSubmit()
    {
        // Without a category no request is sent and a popup explains why.
        if (_query.Category != ItemCategory.NULL)
        {
            ClientManager.Client.DoShopItemSearch(_query);

            var panel = PanelManager.ShowPanel<ItemListPanel>();
            // Sorting and filters are off in the list, so the query's own order and conditions are
            // the only ones applied.
            panel.Set("Item Auction Search", GetQueryItems(), targetItem: null, allowSorting: false, showAddCapButton: false, showCraftItemButton: false, showPinnedItems: true, clearFilters: true, allowFilters: false, onSelectCallback: null);
        }
        else
        {
            PopupManager.Show("Item Search Failed", "You must select an item type first!");
        }
    }

    /// <summary>
    /// Filters client-side to items for sale that pass the query, then sorts by the chosen order;
    /// materialised so the sort is applied in place, anew on each enumeration.
    /// </summary>
    private IEnumerable<PitItem> GetQueryItems()
    {
        var client = ClientManager.Client;
        // IsValid receives the whole query, so the base's level and price limits apply here as
        // well as this panel's filters.
        var items = client.Items.Values.Where(o => o.IsForSale && _query.IsValid(o)).ToList();
        // The comparer comes from the query's sort order, which the base resets to lowest price
        // first.
        items.Sort(_query.Sort.GetCompareForItems());
        foreach (var item in items)
            yield return item;
    }
}
