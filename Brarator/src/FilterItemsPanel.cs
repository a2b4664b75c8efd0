/*
 * Edits an ItemListFilterQuery in place for item lists. Set provides the query and the accept
 * callback. Category, fighter type and stat are chosen in picker panels, and their callbacks write
 * directly into the query. Each update redraws the labels and toggles from it. Accept passes the
 * same object to the callback and hides the panel. Hiding clears only the query, so an update with
 * no query hides the panel.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Items;
using ThePit.Logic.Fighters;


/// <summary>
/// Filter query panel for item lists.
/// </summary>
public class FilterItemsPanel:FilterPanelBase
{
    public TextMeshProUGUI RarityText;
    public Image RarityForeground;

    public TextMeshProUGUI FighterText;
    public Image FighterForeground;
    
    public TextMeshProUGUI StatText;
    public Image StatForeground;
    
    public TextMeshProUGUI CategoryText;
    public Image CategoryForeground;

    private ItemListFilterQuery _query;
    private Action<ItemListFilterQuery> _onAccept;

    protected override ListFilterQuery Query => _query;

    /// <summary>
    /// Sets the initial query values for the panel.
    /// </summary>
    /// <param name="query">Query values</param>
    /// <param name="onAccept">Called if/when the query values are accepted.</param>
    public void Set( ItemListFilterQuery query, Action<ItemListFilterQuery> onAccept )
    {
        _query      = query;
        _onAccept   = onAccept;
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
    }

    protected override void OnPanelHide()
    {
        // Only the query is cleared. _onAccept stays until the next Set replaces it.
        _query      = null;
    }

    protected override void OnPanelUpdate()
    {
        if(_query == null)
        {
            Hide();
            return;
        }
        
        Refresh();
    }

    protected override void Refresh()
    {
        base.Refresh();
        UiManager uiManager    = UiManager.Instance;

        RarityText.text     = _query.Rarity == RarityType.NULL ? "Any Rarity" : $"{_query.Rarity.GetItemName()}+";
        RarityText.color    = _query.Rarity == RarityType.NULL ? uiManager.UiTextTogglesOff : UiManager.GetColor(_query.Rarity);
        RarityForeground.color  = _query.Rarity == RarityType.NULL ? uiManager.UiForegroundTogglesOff : uiManager.UiForegroundTogglesOn;

        // A chosen fighter type is shown by its enum name, for example "Mage Only".
        FighterText.text    = _query.Fighter == FighterType.NULL ? "Any Fighter Type" : $"{_query.Fighter} Only";
        CategoryText.text   = _query.Category == ItemCategory.NULL ? "Any Category" : _query.Category.GetName();

        // Each toggle is lit whenever its field is anything other than NULL.
        UiManager.SetUiToggleButton(FighterForeground, FighterText, _query.Fighter != FighterType.NULL);
        UiManager.SetUiToggleButton(StatForeground, StatText, _query.Stat != StatType.NULL);
        UiManager.SetUiToggleButton(CategoryForeground, CategoryText, _query.Category != ItemCategory.NULL);

        // For weapons, a resist stat is labelled by its damage type
        // instead of the stat name.
        switch(_query.Category)
        {
            // Non-weapon categories, including NULL, always show the plain stat name.
            default:
            {
                StatText.text = _query.Stat == StatType.NULL ? "All Stats" : _query.Stat.GetName();
                break;
            }
            case ItemCategory.MeleeWeapon:
            case ItemCategory.RangedWeapon:
            case ItemCategory.MagicWeapon:
            case ItemCategory.HealingWeapon:
            {
                // For a weapon category, a resist stat is labelled with its damage type followed
                // by "Damage". Other stats keep their name.
                StatText.text = _query.Stat == StatType.NULL ? "All Stats" : _query.Stat.IsResist() ? $"{_query.Stat.GetDamage()} Damage" : _query.Stat.GetName();
                break;
            }
        }
    }

    public void OnClick_Accept()
    {
        _onAccept?.Invoke(_query);
        Hide();
    }

    public void OnClick_SelectCategory()
    {
        List<ISelectTextOption> options = new List<ISelectTextOption>();
        foreach(ItemCategory category in PitConstants.ItemCategories)
        {
            // The category already chosen is preselected.
            options.Add(new SelectTextOption(category.GetName(), null, category, category == _query.Category));
        }

        SelectTextListPanel listPanel   = PanelManager.ShowPanel<SelectTextListPanel>();
        // Writes the chosen category straight into the query, and the next update shows it.
        listPanel.Set("Select Item Type", options, o=>_query.Category = (ItemCategory)o.State, null);
    }

    public void OnClick_SelectFighter()
    {
        SelectFighterTypePanel panel    = PanelManager.ShowPanel<SelectFighterTypePanel>();
        // The hardcore flag from the picker is ignored. Only the fighter type is stored.
        panel.Set(true, false, false, (type,isHardcore)=>
        {
            _query.Fighter              = type;
        });
    }

    public void OnClick_SelectStat()
    {
        SelectStatTypePanel panel   = PanelManager.ShowPanel<SelectStatTypePanel>();
        // The chosen stat replaces any earlier one. The label format depends on the current
        // category.
        panel.Set(true, type=>_query.Stat = type);
    }
}
