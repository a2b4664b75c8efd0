/*
 * Lets the user pick one of six rarities, or optionally none, and passes the choice to a callback
 * given in Set. Set decides whether the Null button shows and whether labels use fighter or item
 * names. OnPanelStart colors the labels by rarity. Each click handler routes through Select, which
 * hides the panel and then calls back.
 */
using System;
using ThePit.Logic;
using TMPro;
using UnityEngine;

public class SelectRarityTypePanel : DirePanelBase {
    public GameObject NullButton;
    public TextMeshProUGUI R1;
    public TextMeshProUGUI R2;
    public TextMeshProUGUI R3;
    public TextMeshProUGUI R4;
    public TextMeshProUGUI R5;
    public TextMeshProUGUI R6;

    /// <summary>
    /// Cleared in OnPanelHide, so it only lasts for one opening of the panel.
    /// </summary>
    private Action<RarityType> _callback;

    /// <summary>
    /// allowNull decides whether the Null button is shown, so callers that need a real rarity never
    /// receive RarityType.NULL.
    /// </summary>
    public void Set(Action<RarityType> callback, bool allowNull = false, bool useFighterNames = false) {
        _callback = callback;
        Brarator.Unity.SbBehaviour.SetEnabled(NullButton, allowNull);

        // Labels are rewritten on every Set, so the same panel can switch between fighter and item
        // wording between openings.
        R1.text = useFighterNames ? RarityType.R1.GetFighterName() : RarityType.R1.GetItemName();
        R2.text = useFighterNames ? RarityType.R2.GetFighterName() : RarityType.R2.GetItemName();
        R3.text = useFighterNames ? RarityType.R3.GetFighterName() : RarityType.R3.GetItemName();
        R4.text = useFighterNames ? RarityType.R4.GetFighterName() : RarityType.R4.GetItemName();
        R5.text = useFighterNames ? RarityType.R5.GetFighterName() : RarityType.R5.GetItemName();
        R6.text = useFighterNames ? RarityType.R6.GetFighterName() : RarityType.R6.GetItemName();
    }

    protected override void OnPanelAwake() {}

    /// <summary>
    /// Colors depend only on the rarity and not on Set's arguments, so they are applied at start
    /// rather than on each Set.
    /// </summary>
    protected override void OnPanelStart() {
        R1.color = UiManager.GetColor(RarityType.R1);
        R2.color = UiManager.GetColor(RarityType.R2);
        R3.color = UiManager.GetColor(RarityType.R3);
        R4.color = UiManager.GetColor(RarityType.R4);
        R5.color = UiManager.GetColor(RarityType.R5);
        R6.color = UiManager.GetColor(RarityType.R6);
    }

    protected override void OnPanelDestroy() {}

    protected override void OnPanelShow() {}

    protected override void OnPanelHide() {
        _callback = null;
    }

    protected override void OnPanelUpdate() {}

    #region Click Methods
    /// <summary>
    /// Only reachable when Set enabled the Null button through allowNull.
    /// </summary>
    public void OnClick_Null() {
        Select(RarityType.NULL);
    }

    public void OnClick_R1() {
        Select(RarityType.R1);
    }

    public void OnClick_R2() {
        Select(RarityType.R2);
    }

    public void OnClick_R3() {
        Select(RarityType.R3);
    }

    public void OnClick_R4() {
        Select(RarityType.R4);
    }

    public void OnClick_R5() {
        Select(RarityType.R5);
    }

    public void OnClick_R6() {
        Select(RarityType.R6);
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Copies the callback into a local first because OnPanelHide clears the field.
    /// </summary>
    private void Select(RarityType type) {
        var callback = _callback;
        Hide();
        callback?.Invoke(type);
    }
    #endregion
}
