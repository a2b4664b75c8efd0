/*
 * Lets the user pick a fighter type together with a hardcore flag. Set chooses which optional
 * buttons show, stores the callback and turns the flag off. The hardcore toggle only flips a
 * field; each update redraws the toggle button and shows the warning while the flag is on. Every
 * type button calls Select, which hides the panel and passes the type and the current flag to the
 * callback.
 */
using System;
using NUtility.Shared;
using Brarator.Unity;
using ThePit.Logic.Fighters;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SelectFighterTypePanel : DirePanelBase
{
    public GameObject NoneButton;
    public GameObject HeroButton;
    public GameObject HardcoreButton;
    public GameObject HardcoreWarning;
    public TextMeshProUGUI HardcoreWarningText;
    public TextMeshProUGUI ToggleHardcoreText;
    public Image ToggleHardcoreForeground;

    private bool _hardcoreFilter;
    private Action<FighterType, bool> _callback;
    
    public void Set(bool allowNull, bool allowHero, bool allowHardcore, Action<FighterType, bool> callback)
    {
        NoneButton.SetEnabled(allowNull);
        HeroButton.SetEnabled(allowHero);
        HardcoreButton.SetEnabled(allowHardcore);
        _callback = callback;
        // Turning the flag off on every Set stops an earlier choice from carrying over.
        _hardcoreFilter = false;
    }
    
    #region Abstract Methods

    protected override void OnPanelAwake()
    {
        // The warning text is written once on awake; afterwards it is only shown or hidden.
        HardcoreWarningText.text = "Hardcore fighters LOSE UP TO 10% XP on death!\n" +
                                   "Hardcore fighters might LOSE ONE ITEM on death!\n" +
                                   "Hardcore fighters GAIN PRIMARY STAT and LUCK BONUS!\n" +
                                   "Hardcore fighters require PvP is turned ON!\n" +
                                   "!! YOU PLAY HARDCORE FIGHTERS AT YOUR OWN RISK !!";
    }

    protected override void OnPanelStart() { }

    protected override void OnPanelDestroy() { }

    protected override void OnPanelShow() { }

    protected override void OnPanelHide()
    {
        _callback = null;
    }

    protected override void OnPanelUpdate()
    {
        UiManager.SetUiToggleButton(ToggleHardcoreForeground, ToggleHardcoreText, _hardcoreFilter, true);
        HardcoreWarning.SetEnabled(_hardcoreFilter);
    }

    #endregion

    #region Event Handlers

    public void OnClick_ToggleHardcore()
    {
        // The visible change waits for the next OnPanelUpdate.
        _hardcoreFilter = !_hardcoreFilter;
    }

    public void OnClick_None() => Select(FighterType.NULL);

    public void OnClick_Hero() => Select(FighterType.Hero);

    public void OnClick_Mage() => Select(FighterType.Mage);

    public void OnClick_Rogue() => Select(FighterType.Rogue);

    public void OnClick_Paladin() => Select(FighterType.Paladin);

    public void OnClick_Archer() => Select(FighterType.Archer);

    public void OnClick_Warrior() => Select(FighterType.Warrior);

    public void OnClick_Healer() => Select(FighterType.Healer);

    private void Select(FighterType type)
    {
        // The callback is copied because hiding clears _callback. Hiding leaves _hardcoreFilter
        // unchanged, so the flag can still be read after Hide.
        var callback = _callback;
        Hide();
        callback?.Invoke(type, _hardcoreFilter);
    }

    #endregion
}
