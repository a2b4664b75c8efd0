/*
 * Edits a FighterListFilterQuery in place. Set provides the query and the accept callback. Each
 * class or toggle click changes one field on that same object, and each update redraws every
 * control from it. Accept passes the same object to the callback and hides the panel. Hiding
 * clears both fields, and an update with no query hides the panel. FilterPanelBase reads the query
 * through Query, and its Refresh runs before this one.
 */
using System;
using TMPro;
using UnityEngine.UI;
using Brarator.Unity;
using ThePit.Logic;
using ThePit.Logic.Fighters;
using ThePit.Logic.Items;

public class FilterFightersPanel:FilterPanelBase
{
    public TextMeshProUGUI  RarityText;
    public Image            RarityForeground;

    public TextMeshProUGUI  ClassMageText;
    public TextMeshProUGUI  ClassRogueText;
    public TextMeshProUGUI  ClassPaladinText;
    public TextMeshProUGUI  ClassArcherText;
    public TextMeshProUGUI  ClassWarriorText;
    public TextMeshProUGUI  ClassHealerText;

    public TextMeshProUGUI  ToggleNonHumansText;
    public TextMeshProUGUI  ToggleHardcoreText;

    public Image            ClassMageForeground;
    public Image            ClassRogueForeground;
    public Image            ClassPaladinForeground;
    public Image            ClassArcherForeground;
    public Image            ClassWarriorForeground;
    public Image            ClassHealerForeground;

    public Image            ToggleNonHumansForeground;
    public Image            ToggleHardcoreForeground;

    private FighterListFilterQuery      _query;
    private Action<FighterListFilterQuery> _onAccept;

    /// <summary>
    /// Gives the base class the same object this panel edits.
    /// </summary>
    protected override ListFilterQuery Query => _query;

    public void Set( FighterListFilterQuery query, Action<FighterListFilterQuery> onAccept )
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
        // Both fields are cleared, so a panel shown again without Set hides itself on its next
        // update.
        _query      = null;
        _onAccept   = null;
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

        // NULL means any rarity. Any other rarity is labelled with its fighter name followed by
        // "+".
        RarityText.text     = _query.Rarity == RarityType.NULL ? "Any Rarity" : $"{_query.Rarity.GetFighterName()}+";
        RarityText.color    = _query.Rarity == RarityType.NULL ? uiManager.UiTextTogglesOff : UiManager.GetColor(_query.Rarity);
        // The foreground uses the on colour whenever a rarity is chosen.
        RarityForeground.color  = _query.Rarity == RarityType.NULL ? uiManager.UiForegroundTogglesOff : uiManager.UiForegroundTogglesOn;

        // Only one class can match _query.Type, so at most one class toggle is lit.
        UiManager.SetUiToggleButton(ClassMageForeground,   ClassMageText,  _query.Type == FighterType.Mage);
        UiManager.SetUiToggleButton(ClassRogueForeground,  ClassRogueText, _query.Type == FighterType.Rogue);
        UiManager.SetUiToggleButton(ClassPaladinForeground,ClassPaladinText, _query.Type == FighterType.Paladin);
        UiManager.SetUiToggleButton(ClassArcherForeground, ClassArcherText, _query.Type == FighterType.Archer);
        UiManager.SetUiToggleButton(ClassWarriorForeground,ClassWarriorText, _query.Type == FighterType.Warrior);
        UiManager.SetUiToggleButton(ClassHealerForeground, ClassHealerText, _query.Type == FighterType.Healer);

        UiManager.SetUiToggleButton(ToggleNonHumansForeground, ToggleNonHumansText, _query.NonHumansOnly);
        // Hardcore turns red when active, unlike the plain class toggles.
        UiManager.SetUiToggleButton(ToggleHardcoreForeground, ToggleHardcoreText, _query.Hardcore, useRedForActiveForeground:true);
    }

    public void OnClick_Accept()
    {
        // The callback gets the edited object itself, not a copy. If there is no callback, the
        // panel just hides.
        _onAccept?.Invoke(_query);
        Hide();
    }

    public void OnClick_ToggleNonHumanOnly()
    {
        // The toggles only flip the flag. The next OnPanelUpdate redraws them.
        _query.NonHumansOnly = !_query.NonHumansOnly;
    }

    public void OnClick_ToggleHardcore()
    {
        _query.Hardcore     = !_query.Hardcore;
    }

    public void OnClick_Mage()
    {
        // Classes are mutually exclusive. Clicking the active class resets the filter to NULL,
        // meaning any class.
        _query.Type     = _query.Type == FighterType.Mage ? FighterType.NULL : FighterType.Mage;
    }

    public void OnClick_Rogue()
    {
        // Same toggle rule as Mage: picking the active class sets it back to NULL.
        _query.Type     = _query.Type == FighterType.Rogue ? FighterType.NULL : FighterType.Rogue;
    }

    public void OnClick_Paladin()
    {
        _query.Type     = _query.Type == FighterType.Paladin ? FighterType.NULL : FighterType.Paladin;
    }

    public void OnClick_Archer()
    {
        _query.Type     = _query.Type == FighterType.Archer ? FighterType.NULL : FighterType.Archer;
    }

    public void OnClick_Warrior()
    {
        _query.Type     = _query.Type == FighterType.Warrior ? FighterType.NULL : FighterType.Warrior;
    }

    public void OnClick_Healer()
    {
        _query.Type     = _query.Type == FighterType.Healer ? FighterType.NULL : FighterType.Healer;
    }
}
